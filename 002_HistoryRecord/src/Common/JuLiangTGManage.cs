/*
 * Holds one public string constant that serves as an identity prefix.
 */
namespace HistoryRecord.Common
{
    public class JuLiangTGManage
    {
        public const string TGIdentityPrefix = "LRJULIANG_";
    }
}
