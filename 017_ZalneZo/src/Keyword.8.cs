using Net.HtmlUI.ChromiumCore;

namespace ZalneZo
{
    internal partial class Keyword : JSObject
    {
    }
}
