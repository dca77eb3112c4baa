using System.IO;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// The texts and keys the background jobs of CommonTask.4 read (VarTool, moved out of the repo like the hidden strings):
    /// log and message texts answer a placeholder made from their name; the JSON key names (Var*Key) hold their own name
    /// (ruling 7: the callers use them as key names); VarSiteSplit is "," (CommonTask.4 splits on ','
    /// and says the two must match).
    /// </summary>
    public static class VarTool
    {
        public const string VarClearClickFile = "#VarClearClickFile";
        public const string VarFunctionFlag = "#VarFunctionFlag";
        public const string VarSyncFunctionData = "#VarSyncFunctionData";
        public const string VarSyncFunctionDataError = "#VarSyncFunctionDataError";
        public const string VarSyncAuthorityData = "#VarSyncAuthorityData";
        public const string VarSyncAuthorityData2 = "#VarSyncAuthorityData2";
        public const string VarSyncTimeLimitPayBackNoticeError = "#VarSyncTimeLimitPayBackNoticeError";
        public const string VarClientInfo = "#VarClientInfo";
        public const string VarClientInfoSplit = "#VarClientInfoSplit";
        public const string VarLogEnd = "#VarLogEnd";
        public const string VarSyncClientInfoError = "#VarSyncClientInfoError";
        public const string VarSyncKeepSiteList = "#VarSyncKeepSiteList";
        public const string VarSyncKeepSiteListError = "#VarSyncKeepSiteListError";
        public const string VarSiteSplit = ",";
        public const string VarSiteIdKey = "VarSiteIdKey";
        public const string VarAppTypeKey = "VarAppTypeKey";
        public const string VarSiteStatusKey = "VarSiteStatusKey";
        public const string VarSiteIdsKey = "VarSiteIdsKey";
        public const string VarSiteListKey = "VarSiteListKey";
    }
}
