// 012 (SyvoNo, settings), fifth part: visitor tags (SWT_ARCHIVES_SERVER_HOST api/tag.ashx) and the landing page
// (Landingpage_URL Repository/*LandingPageInfo.ashx). Tag calls are {act, info}: info is the request JSON encoded as
// the client's LRPoint does (DES, key the act name, IV the ArchivesServer key of 006's LRPoint, then Base64); the
// answer is {resultcode, info} with info encoded under the site id. Data: syvono_tags ({siteid: {taggroup:[], tag:[]}}),
// syvono_landingpages ({LRID: page JSON}).
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class SyvoNo5
    {
        static readonly byte[] ArchivesIV = Eight("swt87654367812345rs11python");   // 006 LRPoint: every key but NewSwtKey takes the old key

        static byte[] Eight(string s)
        {
            var r = new byte[8];
            var b = Encoding.UTF8.GetBytes(s);
            Array.Copy(b, r, Math.Min(8, b.Length));
            return r;
        }

        static byte[] Des(byte[] data, string key, bool encrypt)
        {
            using (var des = new DESCryptoServiceProvider { Key = Eight(key), IV = ArchivesIV })
            using (var t = encrypt ? des.CreateEncryptor() : des.CreateDecryptor())
                return t.TransformFinalBlock(data, 0, data.Length);
        }

        static string Answer(string code, JToken info, string siteid) => new JObject
        {
            ["resultcode"] = code,
            ["info"] = info == null ? "" : Convert.ToBase64String(Des(Encoding.UTF8.GetBytes(info.ToString(Formatting.None)), siteid, true))
        }.ToString(Formatting.None);

        [Route("/api/tag.ashx")]
        static string Tag(Request r)
        {
            var act = r["act"];
            JObject info;
            try { info = JObject.Parse(Encoding.UTF8.GetString(Des(Convert.FromBase64String(r["info"]), act, false))); }
            catch (Exception) { return Answer("10001", null, ""); }   // not readable with this act's key
            var siteid = (string)info["siteid"];
            var all = (JObject)Store.Read("syvono_tags", new JObject());
            var site = all[siteid] as JObject ?? new JObject { ["taggroup"] = new JArray(), ["tag"] = new JArray() };
            var groups = (JArray)site["taggroup"];
            var tags = (JArray)site["tag"];
            switch (act)
            {
                case "gettaginfo":
                    return Answer("0", site, siteid);
                case "addtaggroup":
                    groups.Add(new JObject { ["gid"] = info["gid"], ["name"] = info["name"], ["type"] = info["type"], ["order"] = groups.Count, ["ordertype"] = info["ordertype"] });
                    break;
                case "addtag":
                    if (groups.All(g => (string)g["gid"] != (string)info["gid"])) return Answer("10002", null, siteid);   // no such group
                    if (tags.Any(t => (string)t["name"] == (string)info["name"] && (string)t["gid"] == (string)info["gid"])) return Answer("10012", null, siteid);
                    tags.Add(new JObject { ["id"] = Guid.NewGuid().ToString("N").Substring(0, 16), ["gid"] = info["gid"], ["name"] = info["name"], ["remark"] = info["remark"], ["color"] = info["color"] });
                    break;
                default:
                    return Answer("10003", null, siteid);
            }
            all[siteid] = site;
            Store.Write("syvono_tags", all);
            return Answer("0", null, siteid);
        }

        [Route("/Repository/GetLandingPageInfo.ashx")]
        static string GetLandingPage(Request r)
        {
            var page = ((JObject)Store.Read("syvono_landingpages", new JObject()))[r["LRID"] ?? ""];
            return page == null ? new JObject { ["code"] = "0", ["msg"] = "No Data" }.ToString(Formatting.None)
                                : new JObject { ["code"] = "1", ["data"] = page.ToString(Formatting.None) }.ToString(Formatting.None);
        }

        /// <summary>The body is the page JSON, URL-encoded; it must name its LRID.</summary>
        [Route("/Repository/SetLandingPageInfo.ashx")]
        static string SetLandingPage(Request r)
        {
            JObject page;
            try { page = JObject.Parse(HttpUtility.UrlDecode(r.Body)); }
            catch (JsonException) { return new JObject { ["code"] = "0", ["msg"] = "not JSON" }.ToString(Formatting.None); }
            var lrid = (string)page["LRID"];
            if (string.IsNullOrEmpty(lrid)) return new JObject { ["code"] = "0", ["msg"] = "LRID" }.ToString(Formatting.None);
            var all = (JObject)Store.Read("syvono_landingpages", new JObject());
            all[lrid] = page;
            Store.Write("syvono_landingpages", all);
            return new JObject { ["code"] = "1", ["msg"] = "" }.ToString(Formatting.None);
        }
    }
}
