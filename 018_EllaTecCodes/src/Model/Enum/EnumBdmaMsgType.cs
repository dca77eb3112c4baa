/*
 * Numbers these message kinds, with Text at 0 as the default. Image is 1 here but 2 in
 * EnumMsgType.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumBdmaMsgType 
    {
        Text = 0,
        Image = 1,
        Audio = 2,
    }
}
