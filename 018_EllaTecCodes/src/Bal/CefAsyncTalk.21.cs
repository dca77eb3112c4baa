using Net.HtmlUI;

namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// 异步聊天类
    /// </summary>
    public partial class CefAsyncTalk : JSObject
    {
    }
}
