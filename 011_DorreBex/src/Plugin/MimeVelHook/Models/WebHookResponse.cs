/*
 * Holds the data shapes for webhook calls. WebHookResponse records one request's URL, payload, raw
 * reply and outcome. Three small classes hold the error code and message returned by WeCom,
 * DingTalk and Feishu robots, with Feishu using code/msg instead of errcode/errmsg.
 */
namespace DorreBex.Plugin.MimeVelHook.Models
{
    /// <summary>
    /// WebHook响应结果
    /// </summary>
    public class WebHookResponse
    {
        public string ReqUrl { get; set; }
        public string ReqData { get; set; }
        public string Content { get; set; }
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMsg { get; set; }
        /// <summary>
        /// Strings start empty rather than null, so callers can log or concatenate them without
        /// checks; Success stays false until set.
        /// </summary>
        public WebHookResponse()
        {
            ReqUrl = "";
            ReqData = "";
            Content = "";
            Success = false;
            ErrorCode = 0;
            ErrorMsg = "";
        }
    }

    /// <summary>
    /// 企业微信机器人API响应
    /// </summary>
    public class WxWorkApiResponse
    {
        public int errcode { get; set; }
        public string errmsg { get; set; }
    }

    /// <summary>
    /// 钉钉机器人API响应
    /// </summary>
    public class DingTalkApiResponse
    {
        public int errcode { get; set; }
        public string errmsg { get; set; }
    }

    /// <summary>
    /// 飞书机器人API响应
    /// </summary>
    public class FeiShuApiResponse
    {
        public int code { get; set; }
        public string msg { get; set; }
    }
}
