/*
 * Numbers the message senders with Customer at 0 and Visiter at 1, the reverse of the Bdma and Wkb
 * enums.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumLkbMsgSourceType
    {
        Customer = 0,
        Visiter = 1,
        System = 2,
        BaiduAIMsg = 100,
    }
}
