using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Model.Enum;

// Small model types that the pieces of ModChatItem and ModSwtPoolSyncItem declare members of but that stood in no
// file: each has only the members that its callers use.
namespace EllaTec.Codes.Model.Mod
{
    /// <summary>A chat as a message-broker item (ModChatItem).</summary>
    public interface IMsgBrokerItem { }

    public class BaiduRobotIco { }

    public class ModMarketExtendInfo { }

    public enum ModBaiduClientFlag { Unknow = 0 }

    public class ModLTTGInfo { }

    public class ModSwtHuaShuDao { }

    public class ModSwtTravelRouteInfo { }

    public class ModSwtPromotionManageItem { }

    /// <summary>A notice template of the service centre (DaoServiceCenter downloads the list at login).</summary>
    public class ModServiceCenterNoticeInfoItem
    {
        /// <summary>通知内容（JSON）</summary>
        public string ContentJoject { get; set; }

        /// <summary>模板的发送字段（JSON）</summary>
        public string SendWhere { get; set; }

        public string ID { get; set; }
        public string ReceiveOperator { get; set; }
        public string SourceOperator { get; set; }
        public string Data { get; set; }
        public string PushSite { get; set; }
        public string notice_key { get; set; }
        public string NoticeTypes { get; set; }
    }

    /// <summary>The service-centre notice templates of one account.</summary>
    public class ModServiceCenterNoticeInfoList
    {
        private readonly List<ModServiceCenterNoticeInfoItem> items = new List<ModServiceCenterNoticeInfoItem>();

        public void Add(ModServiceCenterNoticeInfoItem item)
        {
            lock (items) items.Add(item);
        }

        public ModServiceCenterNoticeInfoItem GetItem(Func<ModServiceCenterNoticeInfoItem, bool> match)
        {
            lock (items) return items.FirstOrDefault(match);
        }
    }

    /// <summary>One notice sent to the service centre (CommonTask.AddServiceCenterNoticeLog).</summary>
    public class ModServiceCenterNoticeLog
    {
        /// <summary>通知对象（如 "坐席账户"）</summary>
        public string NoticeObject { get; set; }

        /// <summary>通知标题</summary>
        public string Title { get; set; }

        public string Nid { get; set; }
        public EnumServiceCenterNoticeType NoticeType { get; set; }
        public DateTime Time { get; set; }
        public string Data { get; set; }
    }

    /// <summary>How a robot script changes its step (ModChatItem.BuildChangeHuaShuDataByHuanJie_Single stores it as int).</summary>
    public enum ChangeHuaShuHuanJieModeEnum { AutoPoolTaoDian = 1 }

    /// <summary>Source of a 360 promotion chat (Mod360TGInfo.QuDaoSource).</summary>
    public enum EnumTG360Sources { null_360 = 0 }
}
