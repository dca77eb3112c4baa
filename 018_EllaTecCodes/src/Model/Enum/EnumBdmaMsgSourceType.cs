/*
 * Numbers the senders of these messages. Visiter is 0 and Customer is 1, which is the reverse of
 * EnumLkbMsgSourceType.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumBdmaMsgSourceType
    {
        Customer = 1,
        Visiter = 0,
        System = 2,
        BaiduAIMsg = 100,
    }
}
