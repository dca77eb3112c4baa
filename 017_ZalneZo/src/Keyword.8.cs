using Net.HtmlUI;

namespace ZalneZo
{
    internal partial class Keyword : JSObject
    {
    }
}
