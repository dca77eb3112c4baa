/*
 * Holds one chat user's record as a flat set of public string properties with no logic; every
 * value, including age, gender and ticks, is text that callers must parse themselves.
 */
namespace EllaTec.Codes.JsonEntity.XiaoHS
{
    public class XiaoHSChatUserdoc
    {
        /// <summary>
        /// These two identifier properties are independent; nothing here links or checks them.
        /// </summary>
        public string open_id { get; set; }
        public string dy_open_id { get; set; }

        public string nickname { get; set; }
        public string avatar { get; set; }
        public string gender { get; set; }
        public string age { get; set; }
        public string telephone { get; set; }
        public string wechat { get; set; }
        public string city { get; set; }
        public string leads_level { get; set; }
        public string tag_list { get; set; }
        public string is_follow { get; set; }
        public string s_remarkname { get; set; }
        /// <summary>
        /// The s_-prefixed members are separate from telephone, wechat and tag_list; this class
        /// never copies or syncs values between them.
        /// </summary>
        public string s_mobile { get; set; }
        public string s_wechat { get; set; }
        public string s_customer { get; set; }
        public string s_tags { get; set; }
        public string s_remark { get; set; }
        public string ticks { get; set; }
    }
}
