// Stand-in endpoints that only 013 (SolmeRel.exe, the Toutiao/Douyin version of the TalleRel console) calls; its
// ServerHost setting moves them under /tallerel as TalleRel's (stubs/Server/TalleRel.cs).
// Data: tr_companyapps ([{siteid, appid}], the company's mini-program appid as the platform registered it, by hand);
// voice/NAME (a voice file that the mini-program uploaded, put there by hand); DYAppletsSDK.rar (the Douyin mini-program
// SDK that the console offers for download, put there by hand).
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class SolmeRelServer
    {
        // Client.ashx?action=getcompanyappid {siteid}: the site's appid (called from TalleRelServer.Client)
        public static string CompanyAppid(Request r)
        {
            var site = r["siteid"];
            var app = ((JArray)Store.Read("tr_companyapps")).FirstOrDefault(x => (string)x["siteid"] == site);
            if (app == null) return new JObject { ["success"] = false, ["error"] = "no appid for site " + site }.ToString();
            return new JObject { ["success"] = true, ["error"] = "", ["appid"] = app["appid"] }.ToString();
        }

        // a voice message's file (DownLoadVoice), read back from the data folder's voice/ subfolder
        [Route("/tallerel/voice/")]
        static string Voice(Request r)
        {
            var file = Path.Combine(Store.Folder, "voice", Path.GetFileName(r.Path));
            if (!File.Exists(file)) return "no voice " + Path.GetFileName(r.Path);
            r.ReplyBody = File.ReadAllBytes(file);
            return null;
        }

        // Toutiao's mini-program code (third-party platform, SolmeRel's binding QR code): a PNG; no token, Toutiao's error
        [Route("/tallerel/api/apps/qrcode")]
        static string TtQrCode(Request r)
        {
            if (string.IsNullOrEmpty(r["access_token"])) return new JObject { ["errcode"] = 40002, ["errmsg"] = "bad access_token" }.ToString();
            r.ReplyBody = System.Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
            return null;
        }

        // DownLoadSDK (https://sdk.vendor.example/DYAppletsSDK.rar), read back from the data folder
        [Route("/tallerel/DYAppletsSDK.rar")]
        static string Sdk(Request r)
        {
            var file = Path.Combine(Store.Folder, "DYAppletsSDK.rar");
            if (!File.Exists(file)) return "no DYAppletsSDK.rar in the data folder";
            r.ReplyBody = File.ReadAllBytes(file);
            return null;
        }
    }
}
