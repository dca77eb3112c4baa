using DorreBex.Plugin.MimeVelHook.Enums;

namespace DorreBex.Plugin.MimeVelHook.Models
{
    /// <summary>
    /// One configured chat robot; RobotType selects which platform's request and reply format
    /// applies to WebHookUrl and Secret.
    /// </summary>
    public class WebHookRobot
    {
        /// <summary>
        /// 机器人类型
        /// </summary>
        public EnumWebHookRobotType RobotType { get; set; }
        /// <summary>
        /// 机器人名称
        /// </summary>
        public string RobotName { get; set; }
        /// <summary>
        /// 机器人描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 机器人Webhook Url
        /// </summary>
        public string WebHookUrl { get; set; }
        /// <summary>
        /// 机器人签名密钥
        /// </summary>
        public string Secret { get; set; }
    }
}
