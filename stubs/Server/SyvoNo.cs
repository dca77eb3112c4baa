// 012 (SyvoNo, settings): the site server's settings, page-title, operator, broadcast, force-logout, end-all and
// distribution pages, over the data folder: syvono_settings ({siteid: {key: value}}), syvono_pagetitles
// ({siteid: text}), syvono_operators ({siteid: DataSet XML}), syvono_commands, syvono_logouts, syvono_endall.
// The client posts multipart fields and reads its result from header "r" ("load ok", "ok"); values come back
// URL-encoded in headers (SiteSetting, SetDistribute) or as a deflated body: "key value" lines (SiteSetting1),
// the operators DataSet XML (OperatorTB, SetDistribute), the page-title lines (PageTitle).
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class SyvoNo
    {
        static readonly string[] NotSettings = { "sn", "RESET" };

        static JObject Site(string store, string siteid)
        {
            var all = (JObject)Store.Read(store, new JObject());
            return all[siteid] as JObject ?? new JObject();
        }

        static void SaveSite(string store, string siteid, JToken value)
        {
            var all = (JObject)Store.Read(store, new JObject());
            all[siteid] = value;
            Store.Write(store, all);
        }

        static void Deflated(Request r, string text)
        {
            var ms = new MemoryStream();
            using (var z = new DeflateStream(ms, CompressionLevel.Optimal, true))
            {
                var b = Encoding.UTF8.GetBytes(text);
                z.Write(b, 0, b.Length);
            }
            r.ReplyBody = ms.ToArray();
        }

        static string Inflate(byte[] data)
        {
            using (var z = new DeflateStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var sr = new StreamReader(z, Encoding.UTF8)) return sr.ReadToEnd();
        }

        static string[] Keys(Request r) => r.Values.AllKeys.Where(k => k != null && !NotSettings.Contains(k) && k != "siteid" && k != "act").ToArray();

        static string Act(Request r) => (r.Values.GetValues("act") ?? new string[0]).LastOrDefault() ?? "";

        /// <summary>Site settings: act=load answers the asked keys in headers; act=save... stores the posted keys.</summary>
        [Route("/oc/SiteSetting.aspx")]
        static string SiteSetting(Request r)
        {
            var siteid = r["siteid"];
            var settings = Site("syvono_settings", siteid);
            if (Act(r).StartsWith("save"))
            {
                foreach (var k in Keys(r)) settings[k] = r.Values[k];
                SaveSite("syvono_settings", siteid, settings);
                r.ReplyHeaders["r"] = "ok";
                return "";
            }
            foreach (var k in Keys(r))
                if (settings[k] != null) r.ReplyHeaders[k] = HttpUtility.UrlEncode((string)settings[k]);
            r.ReplyHeaders["r"] = "load ok";
            return "";
        }

        /// <summary>Site settings read as a deflated body of "key value" lines (value URL-encoded), the asked keys only.</summary>
        [Route("/oc/SiteSetting1.aspx")]
        static string SiteSetting1(Request r)
        {
            var settings = Site("syvono_settings", r["siteid"]);
            var lines = Keys(r).Where(k => settings[k] != null).Select(k => k + " " + HttpUtility.UrlEncode((string)settings[k]));
            r.ReplyHeaders["r"] = "load ok";
            Deflated(r, string.Join("\n", lines));
            return "";
        }

        /// <summary>Page titles: act=save stores the posted (deflated) file "pagetitle", act=load sends it back.</summary>
        [Route("/oc/PageTitle.aspx")]
        static string PageTitle(Request r)
        {
            var siteid = r["siteid"];
            if (Act(r) == "save")
            {
                if (!r.Files.TryGetValue("pagetitle", out var file)) { r.ReplyHeaders["r"] = "err"; return ""; }
                SaveSite("syvono_pagetitles", siteid, Encoding.UTF8.GetString(file));
                r.ReplyHeaders["r"] = "save ok";
                return "";
            }
            var all = (JObject)Store.Read("syvono_pagetitles", new JObject());
            r.ReplyHeaders["r"] = "load ok";
            Deflated(r, (string)all[siteid] ?? "");
            return "";
        }

        static string OperatorsXml(string siteid)
        {
            var all = (JObject)Store.Read("syvono_operators", new JObject());
            return (string)all[siteid] ?? "<OperatorsDS1 />";
        }

        /// <summary>Operators: act=load sends the site's DataSet XML deflated; act=save takes the posted DiffGram
        /// ("operator", deflated) and keeps its current rows.</summary>
        [Route("/oc/OperatorTB.aspx")]
        static string OperatorTB(Request r)
        {
            var siteid = r["siteid"];
            if (Act(r) == "save")
            {
                if (!r.Files.TryGetValue("operator", out var file)) { r.ReplyHeaders["r"] = "err"; return ""; }
                var diffgram = XElement.Parse(Inflate(file));
                var data = diffgram.Elements().FirstOrDefault(e => e.Name.LocalName != "before" && e.Name.LocalName != "errors")
                           ?? new XElement("OperatorsDS1");
                foreach (var row in data.Elements()) row.Attributes().Where(a => a.IsNamespaceDeclaration || a.Name.Namespace != XNamespace.None).Remove();
                data.Attributes().Remove();
                SaveSite("syvono_operators", siteid, data.ToString(System.Xml.Linq.SaveOptions.DisableFormatting));
                r.ReplyHeaders["r"] = "save ok";
                return "";
            }
            r.ReplyHeaders["r"] = "load ok";
            Deflated(r, OperatorsXml(siteid));
            return "";
        }

        /// <summary>Distribution: the asked site settings in headers and the operators DataSet as the deflated body.</summary>
        [Route("/oc/SetDistribute.aspx")]
        static string SetDistribute(Request r)
        {
            var siteid = r["siteid"];
            var settings = Site("syvono_settings", siteid);
            foreach (var k in Keys(r))
                if (settings[k] != null) r.ReplyHeaders[k] = HttpUtility.UrlEncode((string)settings[k]);
            r.ReplyHeaders["r"] = "load ok";
            Deflated(r, OperatorsXml(siteid));
            return "";
        }

        /// <summary>A broadcast command to the site's clients (msg), kept in syvono_commands.</summary>
        [Route("/nr/o_addcommandmsg.aspx")]
        static string AddCommandMsg(Request r)
        {
            if (string.IsNullOrEmpty(r["msg"])) { r.ReplyHeaders["r"] = "err"; return ""; }
            var all = (JArray)Store.Read("syvono_commands");
            all.Add(new JObject { ["siteid"] = r["siteid"], ["oname"] = r["oname"], ["msgkind"] = r["msgkind"], ["msg"] = r["msg"] });
            Store.Write("syvono_commands", all);
            r.ReplyHeaders["r"] = "ok";
            return "";
        }

        /// <summary>An administrator logs an operator out: known operators only (in the site's operator list).</summary>
        [Route("/oc/logoutbyadmin.aspx")]
        static string LogoutByAdmin(Request r)
        {
            var known = XElement.Parse(OperatorsXml(r["siteid"])).Elements("Operators").Any(o => (string)o.Element("name") == r["oname"]);
            if (!known) { r.ReplyHeaders["r"] = "no operator"; return ""; }
            var all = (JArray)Store.Read("syvono_logouts");
            all.Add(new JObject { ["siteid"] = r["siteid"], ["oname"] = r["oname"], ["by"] = r["aname"] });
            Store.Write("syvono_logouts", all);
            r.ReplyHeaders["r"] = "ok";
            return "";
        }

        /// <summary>Ends all chats of the site (b: the mode), kept in syvono_endall.</summary>
        [Route("/oc/end_all.aspx")]
        static string EndAll(Request r)
        {
            var all = (JArray)Store.Read("syvono_endall");
            all.Add(new JObject { ["siteid"] = r["siteid"], ["oname"] = r["oname"], ["mode"] = r["b"] });
            Store.Write("syvono_endall", all);
            r.ReplyHeaders["r"] = "ok";
            return "";
        }
    }
}
