/*
 * Numbers these message kinds the same way as EnumBdmaMsgType: Text 0, Image 1, Audio 2.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumLkbMsgType
    {
        Text = 0,
        Image = 1,
        Audio = 2,
    }

    
}
