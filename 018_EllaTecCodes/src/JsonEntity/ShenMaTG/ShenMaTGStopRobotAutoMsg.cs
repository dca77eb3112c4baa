namespace EllaTec.Codes.JsonEntity.ShenMaTG
{
    /// <summary>
    /// Request body that pauses the robot's automatic replies for one question type. Every field is
    /// a string, so stopautomsgtype carries the type code as text ("1", "2" or "3" per its remark)
    /// rather than as a number. The lowercase property names match the field names this object is
    /// serialized under.
    /// </summary>
    public class ShenMaTGStopRobotAutoMsg
    {
        /// <summary>
        /// 网站id
        /// </summary>
        /// <remarks>
        /// 可通过 <a href="https://www.sobot.com/setting/channel">http://www.sobot.com/setting/channel</a> 获取。
        /// </remarks>
        public string siteid { get; set; }

        /// <summary>
        /// 登录名
        /// </summary>
        /// <remarks>
        /// 若不传，会生成一个随机用户名。限30个字符。
        /// </remarks>
        public string loginname { get; set; }

        /// <summary>
        /// 访客唯一标识
        /// </summary>
        /// <remarks>
        /// 一般使用登录到客户帐号标识，限30位字符。
        /// </remarks>
        public string visitorid { get; set; }

        /// <summary>
        /// 会话id
        /// </summary>
        /// <remarks>
        /// 当sessionid为不为空时会续接会话，否则新建会话。 限30个字符。
        /// </remarks>
        public string sessionid { get; set; }

        /// <summary>
        /// 在线客服阿里旺旺ID
        /// </summary>
        /// <remarks>
        /// cntaobao后面跟着的字符串，长度不超过128
        /// </remarks>
        public string aliuid { get; set; }

        /// <summary>
        /// 在线客服分流标识
        /// </summary>
        public string alisid { get; set; }

        /// <summary>
        /// 暂停自动的问题类型
        /// </summary>
        /// <remarks>
        /// 1咨询问题 | 2投诉问题 | 3情感问题。
        /// </remarks>
        public string stopautomsgtype { get; set; }
    }
}
