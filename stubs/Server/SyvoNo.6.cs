// 012 (SyvoNo, settings), sixth part: the accounts of the main account (SWT_INTERNAL_SERVER, LM/loginM.aspx):
// getuser, adduser, deleteuser, updateuser. Calls are {act, info}, info encoded as the client's LRPoint does with the
// act name as key (NewSwtKey); the answer is {resultcode, info}, getuser's list encoded under "getuser".
// resultcode 0 is done; 10009 an account that is there already, 10008 no such account.
// Data: syvono_users ([{phone, pwd, uname, adminphone}]).
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIn
{
    public static class SyvoNo6
    {
        static readonly byte[] NewSwtIV = Eight("12345678");

        static byte[] Eight(string s)
        {
            var r = new byte[8];
            var b = Encoding.UTF8.GetBytes(s);
            Array.Copy(b, r, Math.Min(8, b.Length));
            return r;
        }

        static byte[] Des(byte[] data, string key, bool encrypt)
        {
            using (var des = new DESCryptoServiceProvider { Key = Eight(key), IV = NewSwtIV })
            using (var t = encrypt ? des.CreateEncryptor() : des.CreateDecryptor())
                return t.TransformFinalBlock(data, 0, data.Length);
        }

        static string Code(int code) => new JObject { ["resultcode"] = code.ToString() }.ToString(Formatting.None);

        [Route("/LM/loginM.aspx")]
        static string Accounts(Request r)
        {
            var act = (string)(r.Json as JObject)?["act"];   // the address itself carries act=ref
            var users = (JArray)Store.Read("syvono_users");
            if (act == "getuser")
            {
                var list = new JArray(users.Children<JObject>().Select(u => new JObject { ["phone"] = u["phone"], ["uname"] = u["uname"] }));
                return new JObject { ["resultcode"] = "0", ["info"] = Convert.ToBase64String(Des(Encoding.UTF8.GetBytes(list.ToString(Formatting.None)), "getuser", true)) }.ToString(Formatting.None);
            }
            JObject info;
            try { info = JObject.Parse(Encoding.UTF8.GetString(Des(Convert.FromBase64String((string)r.Json["info"]), act, false))); }
            catch (Exception) { return Code(10001); }   // not readable with this act's key
            var user = users.Children<JObject>().FirstOrDefault(u => (string)u["phone"] == (string)info["phone"]);
            switch (act)
            {
                case "adduser":
                    if (user != null) return Code(10009);
                    users.Add(new JObject { ["phone"] = info["phone"], ["pwd"] = info["pwd"], ["uname"] = info["uname"], ["adminphone"] = info["adminphone"] });
                    break;
                case "deleteuser":
                    if (user == null) return Code(10008);
                    user.Remove();
                    break;
                case "updateuser":
                    user = users.Children<JObject>().FirstOrDefault(u => (string)u["phone"] == (string)info["oldphone"]);
                    if (user == null) return Code(10008);
                    if ((string)info["phone"] != (string)info["oldphone"] && users.Any(u => (string)u["phone"] == (string)info["phone"])) return Code(10009);
                    user["phone"] = info["phone"];
                    user["uname"] = info["uname"];
                    break;
                default:
                    return Code(10003);
            }
            Store.Write("syvono_users", users);
            return Code(0);
        }
    }
}
