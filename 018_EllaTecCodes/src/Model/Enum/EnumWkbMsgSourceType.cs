/*
 * Numbers the message senders the same way as EnumBdmaMsgSourceType: Visiter 0, Customer 1, System
 * 2, BaiduAIMsg 100.
 */
namespace EllaTec.Codes.Model.Enum
{
    public enum EnumWkbMsgSourceType
    {
        Customer = 1,
        Visiter = 0,
        System = 2,
        BaiduAIMsg = 100,
    }
}
