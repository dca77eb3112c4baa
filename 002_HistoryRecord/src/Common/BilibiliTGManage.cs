/*
 * Holds one public string constant used as an identity prefix.
 */
namespace HistoryRecord.Common
{
    public class BilibiliTGManage
    {
        public const string TGIdentityPrefix = "BILI_";
    }
}
