/*
 * Declares a field in the partial class MisaTo, which extends JSObject.
 */
using Net.HtmlUI;

namespace ZalneZo
{
    partial class MisaTo:JSObject
    {
        /// <summary>
        /// Typed as object, so readers must cast it before use.
        /// </summary>
        object pForm;
    }
}
