using System;

namespace ZalneZo
{
    // MisaTo.41 (robot template and voice-script calls to the Baidu/landing channel servers) posts three account fields
    // from PublicData that the first commit lacks: a 13-digit timestamp (milliseconds since 1970, UTC, as the name
    // "HTTP13Now" says), the unit key and the robot id. The part's account is the one login gives it: its serial (sn,
    // the key the other channel calls post as their token) and its robot site (InitData.Siteid).
    public partial class PublicData
    {
        public static string getHTTP13Now() => ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();

        public static string UnitKey => Instance.sn;

        public static string getRobotid() => Instance.InitData.Siteid;
    }
}
