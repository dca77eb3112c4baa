/*
 * Holds one constant visitor-identity prefix and two public static channel-name strings; the two
 * strings are not const, so they can be reassigned at runtime.
 */
namespace HistoryRecord.Common
{
    public class QuDao360TGManage
    {
        public const string TG360ZNZXNewVisitorIdentityPrefix = "360znzx_";

        public static string qudaoAutoMsgName = "360E6A4E";//渠道_360授权（360E6A4E）此渠道，自动发送的消息
        public static string qudaoRobotZhiNengTiMsgName = "360i360cio_360"; //渠道_360智言智问（360i360cio_360）这个渠道的机器人会话
    }
}
