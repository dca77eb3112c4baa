/*
 * Numbers these message kinds with Text at 0, Image at 1 and Audio at 2, so Text is the default.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumWkbMsgType
    {
        Text = 0,
        Image = 1,
        Audio = 2,
    }
}
