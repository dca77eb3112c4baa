/*
 * Submits a support ticket to the configured host and reports whether the server accepted it. The
 * ticket carries the product, site, title, content, contact details, OS and application version,
 * and two image files, and is signed with an MD5 digest built from a tick timestamp. The server's
 * JSON reply decides the result: a "code" of 0 means success. Any exception is logged and turns
 * into a false result.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public class DaoGongDan
    {
        /// <summary>The host: appSettings GongDan_Host (App.config: the server stand-in), else the code's own.</summary>
        static readonly string Host = System.Configuration.ConfigurationManager.AppSettings["GongDan_Host"] ?? "http://bbs.example";

        /// <summary>
        /// Returns true only when the reply's code is 0. A non-zero code copies the reply's content
        /// field into errormsg, while an empty reply or an exception returns false with errormsg
        /// left empty.
        /// </summary>
        public static bool SendGongDan(int product_id, string siteid, int gdtype, string title, string content, string contact_name, string contact_phone, string contact_weixin, string img1, string img2, out string errormsg)
        {
            bool functionReturnValue = default(bool);
            functionReturnValue = false;
            // errormsg is an out parameter, so it is assigned here before any path can return.
            errormsg = "";

            try
            {
                string site_id = siteid;
                var app = System.Environment.OSVersion;
                string osVersion = app.VersionString;
                string productVersion = Application.ProductVersion;
                long timeStamp = 0;
                string strSign = "";

                DateTime dt = DateTime.Now;
                timeStamp = dt.Ticks;
                // For product 5, site "a", ticks 100, title "hi", content "x" and version "1.0",
                // the sign input starts "5a1006", where 6 is the length of "hix1.0", followed by
                // the fixed key.
                strSign = product_id + "" + site_id + "" + timeStamp + "" + (title + content + productVersion).Length + "SIGN_KEY_PLACEHOLDER";
                HashAlgorithm hash = (HashAlgorithm)CryptoConfig.CreateFromName("MD5");
                // Strips BitConverter's dashes and lowercases the digest, giving 32 hex
                // characters.
                strSign = BitConverter.ToString(hash.ComputeHash(Encoding.UTF8.GetBytes(strSign))).Replace("-", "").ToLower();

                wwHttp http = new wwHttp();
                string url_zoosfans = Host + "/lr_briretro.aspx?MODE=send_gongdan&type=server";
                http.PostMode = 2;
                http.AddPostKey("product_id", product_id.ToString());
                http.AddPostKey("handtype", "2");
                http.AddPostKey("siteid", site_id);
                http.AddPostKey("title", title);
                http.AddPostKey("content", content);
                http.AddPostKey("os", osVersion);
                http.AddPostKey("ver", productVersion);
                http.AddPostKey("contact_name", contact_name);
                http.AddPostKey("contact_phone", contact_phone);
                http.AddPostKey("contact_weixin", contact_weixin);
                http.AddPostKey("sign", strSign);
                // The server needs the same ticks that went into the signature, so both come from
                // the one timeStamp value.
                http.AddPostKey("times", timeStamp.ToString());
                http.AddPostFile("img1", img1);
                http.AddPostFile("img2", img2);
                string strResult = "";
                strResult = http.GetUrl(url_zoosfans);
                if (!string.IsNullOrEmpty(strResult))
                {
                    JObject obj = BelnoRix.ToJObject(strResult, true);
                    // Only a code of exactly 0 counts as success.
                    if (BelnoRix.ToInt(obj["code"]) == 0)
                    {
                        functionReturnValue = true;
                    }
                    else
                    {
                        errormsg = BelnoRix.ToObjectString(obj["content"]);
                    }
                }
            }
            catch (Exception ex)
            {
                functionReturnValue = false;
                // The exception is logged under a fixed label, and the method still returns
                // normally.
                ErrorLog.AddErrorLog(ex, "发送跟单");
            }
            return functionReturnValue;
        }
    }
}
