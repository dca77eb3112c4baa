// 018 (EllaTec): stands in for the vendor's download server of the update kit (frmMain.12 _UpdateKit: GET
// {Url}?Model=..&GUID=..&fileName=WeekTools\WeekTools.zip&down=down, the page gives Url). The kit packages are files of the
// data folder's "kits" subfolder under their file name (WeekTools.zip, WeekTools88.zip, WeekTools-Test.zip); each download
// is stored in kitdownloads.json. A package that is not there is a refusal (empty body), as a server without the kit.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class EllaTecUpdateKit
    {
        [Route("/updatekit")]
        static string Kit(Request r)
        {
            string name = Path.GetFileName((r["fileName"] ?? "").Replace('\\', '/'));
            string file = Path.Combine(Store.Folder, "kits", name);
            bool found = name.Length > 0 && File.Exists(file);
            var all = (JArray)Store.Read("kitdownloads");
            all.Add(new JObject { ["Model"] = r["Model"], ["GUID"] = r["GUID"], ["fileName"] = r["fileName"], ["found"] = found, ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
            Store.Write("kitdownloads", all);
            if (!found) return "";
            r.ReplyBody = File.ReadAllBytes(file);
            r.ReplyHeaders["Content-Type"] = "application/zip";
            return null;
        }
    }
}
