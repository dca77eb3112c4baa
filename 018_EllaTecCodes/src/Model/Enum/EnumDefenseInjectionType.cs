/*
 * Numbers the three script actions from 0, so JS_FilterKeyWord is the default value.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumDefenseInjectionType
    {
        JS_FilterKeyWord =0,
        JS_ReplaceKeyWord=1,
        JS_ReplaceChat=2
    }
}
