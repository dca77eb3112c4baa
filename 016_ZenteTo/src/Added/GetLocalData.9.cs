using System.Diagnostics;
using System.Linq;

namespace ZenteTo.Common
{
    // A member of GetLocalData that GetLocalData.2 calls and that the first commit lacks.
    partial class GetLocalData
    {
        /// <summary>The user id of the first Weibo account in the domain settings (PublicData.ConfigWeibo), or "".</summary>
        private static string GetDefaultUserId()
        {
            var first = PublicData.ConfigWeibo.FirstOrDefault(c => !string.IsNullOrEmpty(ConvertTo.ToObjectString(c["userid"])));
            return first == null ? "" : ConvertTo.ToObjectString(first["userid"]);
        }
    }
}

namespace ZenteTo.Common
{
    partial class GetLocalData
    {
        // Stopwatch of the per-update timing that GetLocalData.3 reads and the static constructor (GetLocalData.8) creates.
        static Stopwatch _watchForEveryUpdate;
    }
}
