using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// SWT完整消息通知 部分
    /// </summary>
    public class ModSwtNoticeMsgItem : System.IEquatable<ModSwtNoticeMsgItem>
    {
        /// <summary>
        /// 网点ID
        /// </summary>
        public string SiteID
        {
            get;
            set;
        }

        /// <summary>
        /// 会话ID
        /// </summary>
        public string SessionID
        {
            get;
            set;
        }

        /// <summary>
        /// 消息ID
        /// </summary>
        public string MsgId
        {
            get; set;
        } = string.Empty;

        /// <summary>
        /// 消息发生时间
        /// </summary>
        public System.DateTime MsgTime
        {
            // MinValue marks a time not yet set.
            get; set;
        } = System.DateTime.MinValue;

        /// <summary>
        /// 消息类型
        /// </summary>
        public EnumSwtNoticeMsgType NoticeType
        {
            get; set;
        }

        /// <summary>
        /// 是否新会话通知
        /// </summary>
        public bool IsNew
        {
            get;
            set;
        }

        /// <summary>
        /// 是否是通知
        /// </summary>
        public bool IsNotice
        {
            get;
            set;
        }

        /// <summary>
        /// 是否是机器人回复
        /// </summary>
        public bool IsRobot
        {
            get;
            set;
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime CreateTime
        {
            get;
            // Local time, taken when the item is built.
            set;
        } = System.DateTime.Now;

        /// <summary>
        /// 显示时间
        /// </summary>
        public System.DateTime DisplayTime
        {
            get; set;
        } = System.DateTime.MinValue;

        /// <summary>
        /// 事件说明
        /// </summary>
        public string EventDescription
        {
            get;
            set;
        }

        /// <summary>
        /// 事件显示的描述
        /// </summary>
        public string DisplayDescription
        {
            get; set;
        } = string.Empty;

        /// <summary>
        /// 创建副本
        /// </summary>
        /// <returns></returns>
        public ModSwtNoticeMsgItem Clone()
        {
            // Shallow copy, but every member is a string, enum, bool or DateTime, so changing the
            // copy's properties leaves the source unchanged. The copy keeps the source's
            // CreateTime.
            return (ModSwtNoticeMsgItem)MemberwiseClone();
        }

        /// <summary>
        /// 判断是否相同
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(ModSwtNoticeMsgItem other)
        {
            // Only session, message and kind count, so items that differ in site, times, flags or
            // descriptions still match and collapse to one in a set or dictionary. Two null
            // SessionIDs match.
            return other != null && SessionID == other.SessionID && MsgId == other.MsgId && NoticeType == other.NoticeType;
        }

        /// <summary>
        /// 生成HashCode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Joins the same three fields Equals compares, so equal items always hash alike; null
            // parts join as empty text and NoticeType joins as its enum name. Different splits
            // such as "ab"+"c" and "a"+"bc" share a hash, which only slows lookups.
            return (SessionID + MsgId + NoticeType).GetHashCode();
        }

        /// <summary>
        /// 判断是否相同
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Null or any other type gives false.
            return Equals(obj as ModSwtNoticeMsgItem);
        }
    }
}
