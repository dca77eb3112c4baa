/*
 * Ten version strings, one per app name, all equal. Being const, each value is copied at build
 * time into any assembly that reads it, so such assemblies must be rebuilt to see a change.
 */
namespace HistoryRecord.Common
{
    static public class VersionInfo
    {
        public const string TecentTTVersionNum = "1.26.07.24";
        public const string ALiOcpcTTVersionNum = "1.26.07.24";
        public const string OcpcTG360VersionNum = "1.26.07.24";
        public const string SouGouTTVersionNum = "1.26.07.24";
        public const string TouTiaoTTVersionNum = "1.26.07.24";
        public const string BaiduNMVersionNum = "1.26.07.24";
        public const string HisVersionNum = "1.26.07.24";
        public const string PeldetraRevisit = "1.26.07.24";
        public const string LeaveMsg = "1.26.07.24";
        public const string BilibiliTGVersionNum = "1.26.07.24";
    }
}
