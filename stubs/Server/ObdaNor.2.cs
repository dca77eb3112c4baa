// 006 (ObdaNor) DownLoadSDK: the mini-program SDK archive that the console offers for download
// (https://miniapp.example/MiniAppSDK.rar), read back from the data folder (file MiniAppSDK.rar, put there by hand).
using System.IO;

namespace StandIn
{
    public static class ObdaNorSdkServer
    {
        [Route("/MiniAppSDK.rar")]
        static string MiniAppSdk(Request r)
        {
            var file = Path.Combine(Store.Folder, "MiniAppSDK.rar");
            if (!File.Exists(file)) return "no MiniAppSDK.rar in the data folder";
            r.ReplyBody = File.ReadAllBytes(file);
            return null;
        }
    }
}
