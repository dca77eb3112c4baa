/*
 * Groups fixed Chinese error texts: empty parameter, missing chat or chat content, missing site
 * data, and a generic retry failure.
 */
using global::System;

namespace ObdaRa.Code
{
    /// <summary>
    /// 错误信息
    /// </summary>
    public static class LrErrorMsg
    {
        public const string ParamerEmpty = "参数不能为空";
        public const string NoChat = "对话不存在或者已被清理";
        public const string NoChatMsg = "对话消息内容不存在";
        public const string NoSite = "未找到站点数据：";
        public const string Error = "操作失败，请重试，如多次失败请与服务商联系";
    }
}
