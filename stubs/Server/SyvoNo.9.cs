// 012 (SyvoNo, settings), ninth part: an operator changes the own password (oc/EditPWD.aspx: siteid, oname, newpwd),
// kept in the site's operator list (syvono_operators, the DataSet XML that OperatorTB loads). "ok", or why not.
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class SyvoNo9
    {
        [Route("/oc/EditPWD.aspx")]
        static string EditPwd(Request r)
        {
            var all = (JObject)Store.Read("syvono_operators", new JObject());
            var siteid = r["siteid"] ?? "";
            var data = XElement.Parse((string)all[siteid] ?? "<OperatorsDS1 />");
            var row = data.Elements("Operators").FirstOrDefault(o => (string)o.Element("name") == r["oname"]);
            if (row == null) { r.ReplyHeaders["r"] = "no operator"; return ""; }
            if (string.IsNullOrEmpty(r["newpwd"])) { r.ReplyHeaders["r"] = "empty password"; return ""; }
            row.SetElementValue("password", r["newpwd"]);
            all[siteid] = data.ToString(SaveOptions.DisableFormatting);
            Store.Write("syvono_operators", all);
            r.ReplyHeaders["r"] = "ok";
            return "";
        }
    }
}
