using System;
using EllaTec.Codes.JsonEntity.Chat;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.JsonEntity._63522_360;
using EllaTec.Codes.Common;
using EllaTec.Codes.JsonEntity.ShenMaTG;
using System.Web;
using EllaTec.Codes.Common.Chat;
using EllaTec.Codes.JsonEntity.ChatSetting;
using EllaTec.Codes.Common.SwtBusiness;
using EllaTec.Codes.Common.XianShiTian;
using EllaTec.Codes.JsonEntity.Enum;
using EllaTec.Codes.JsonEntity.Robot;
using EllaTec.Codes.Common.SwtServer;
using EllaTec.Codes.JsonEntity.BilibiliTG;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.Dal;
using EllaTec.Codes.DingZhi.VELNENO;
using EllaTec.Codes.Model.Interface;
using EllaTec.Codes.JsonEntity.MiddleData;
using EllaTec.Codes.Common.PriveVio;
using EllaTec.Codes.Common.QQKF;
using EllaTec.Codes.DingZhi.SOLRARIO;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 聊天会话
    /// </summary>
    public partial class ModChatItem
    {
        /// <summary>
        /// 离开电话时间
        /// </summary>
        /// <param name="poolSite"></param>
        /// <param name="kind"></param>
        /// <param name="sessionid"></param>
        /// <param name="visitorid"></param>
        public void VisirorLeavingPhone(ModSwtPoolSyncItem poolSite, int kind, string sessionid, string visitorid, DateTime time)
        {
            // Only the flag is set. poolSite, kind, sessionid, visitorid and time are not used, so
            // calling this twice has the same effect as once.
            this.IsLeavingPhoneTurely = true;
        }
    }
}
