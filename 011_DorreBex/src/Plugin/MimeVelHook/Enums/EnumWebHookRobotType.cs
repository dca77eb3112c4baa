using System.ComponentModel;

namespace DorreBex.Plugin.MimeVelHook.Enums
{
    /// <summary>
    /// Values start at 1 and are fixed per platform. The Description text is the display name, and
    /// WxWork covers both WeChat and WeCom groups even though its label names only WeChat.
    /// </summary>
    public enum EnumWebHookRobotType
    {
        /// <summary>
        /// 微信群、企微群
        /// </summary>
        [Description("微信群")]
        WxWork = 1,

        /// <summary>
        /// 钉钉
        /// </summary>
        [Description("钉钉")]
        DingTalk = 2,

        /// <summary>
        /// 飞书
        /// </summary>
        [Description("飞书")]
        FeiShu = 3,
    }
}
