using System.Runtime.CompilerServices;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
    /// <summary>
    /// The site check of the customer DRAVONIA, the one member of DRAVONIABusinessUtil that the client calls
    /// (DaoSwtSetting.GetLoginSettingDRAVONIA, CommonTask.isSiteMatch). It stands as written in DRAVONIABusinessUtil.cs,
    /// which is out of the build with the other pieces of that class (another version's chat-transfer service).
    /// </summary>
    public static partial class DRAVONIABusinessUtil
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsSiteMatch(string siteId)
        {
            // A match also switches on saving of visit tracking to the database as a side effect.
            // The flag is only ever set to true here and never cleared.
            if ("120886" == siteId || "182394" == siteId || ppx7qXmc1oRPs2mivpNt(187744) == siteId)
            {
                if (!EllaTec.Codes.Pool.SystemPara.IsSaveHttpTrackerToDB)
                {
                    EllaTec.Codes.Pool.SystemPara.IsSaveHttpTrackerToDB = true;
                }
                return true;
            }
            return false;
        }
    }
}
