using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;


namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// 首页对应的齿轮。（异步的方式处理本地数据。）
    /// </summary>
    public partial class CefAsyncHome : JSObject
    {
    }
}
