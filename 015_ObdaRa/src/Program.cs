/*
 * Starts the desktop app: it sets up the embedded Chromium UI, reads start-up parameters from an
 * "Auth" command-line argument into the shared AsApplication.Config, and may confirm authorization
 * with the main server. It then initializes the application, checks the local database structure
 * and runs the main form. Each failed early step shows an error or exits before any form opens.
 */
using EllaTec.Codes;
using System;
using System.Windows.Forms;
using ObdaRa.Code;
using ObdaRa.Code.Common;
using Net.HtmlUI;
using System.Web;
using Newtonsoft.Json.Linq;
using System.Reflection;


namespace ObdaRa
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Chromium must initialize before the embedded scheme or any HTML UI is used; on
            // failure the app exits at once.
            bool inited = HtmlUILauncher.InitializeChromium(null, null);
            if (!inited)
            {
                AsApplication.Exit();
                return;
            }
            HtmlUILauncher.RegisterEmbeddedScheme(Assembly.GetExecutingAssembly(), "ObdaRa", null);
            if (AsApplication.Config.IsDebug)
            {
                // In debug builds the real command line is replaced by this fixed two-part
                // argument list.
                string debugArgs = "Auth DEBUG_PARAMETER_PLACEHOLDER";
                args = debugArgs.Split(new char[] { ' ' });
            }
            JObject jObject = null;
            // Needs at least two arguments, the first exactly "Auth" (case-sensitive); otherwise
            // jObject stays null and start-up stops below.
            if (args != null && args.Length > 1 && string.Compare(args[0], "Auth") == 0)
            {
                // The second argument goes through MainExeDeString with the key, is URL-decoded,
                // then parsed as JSON.
                jObject = HttpUtility.UrlDecode(MyPoint.MainExeDeString(args[1], StaticConst.LrStaticConst.EncryptKey)).ToJObject(false);
            }
            // A missing or empty SiteID is treated the same as no parameters at all.
            if (jObject == null || !jObject[nameof(AsApplication.Config.SiteID)].ToObjectString().IsNotEmpty())
            {
                MessageBox.Show(StaticConst.LrStaticConst.ErrorCode, StaticConst.LrStaticConst.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
                return;
            }
            // SiteID is stored upper-cased, e.g. "ab12" becomes "AB12".
            AsApplication.Config.SiteID = jObject[nameof(AsApplication.Config.SiteID)].ToObjectString().ToUpper();
            AsApplication.Config.UserID = jObject[nameof(AsApplication.Config.UserID)].ToObjectString();
            AsApplication.Config.SN = jObject[nameof(AsApplication.Config.SN)].ToObjectString();
            AsApplication.Config.SendAppid = jObject[nameof(AsApplication.Config.SendAppid)].ToObjectString();
            AsApplication.Config.IsAdmin = jObject[nameof(AsApplication.Config.IsAdmin)].ToBool();
            AsApplication.Config.MainServerHost = jObject[nameof(AsApplication.Config.MainServerHost)].ToObjectString();//主服务器域名   
            AsApplication.Config.ArchivesHost = jObject[nameof(AsApplication.Config.ArchivesHost)].ToObjectString();
            // AuthInfo holds a JSON string nested inside the parameters and is parsed separately;
            // if it yields nothing, the authorization fields are left untouched.
            JObject jAuth = jObject["AuthInfo"].ToObjectString().ToJObject(false);

            if (jAuth != null)
            {
                AsApplication.Config.AuthMaxTime = jAuth[nameof(AsApplication.Config.AuthMaxTime)].ToDateTime();
                // The server is asked only when the flag is set and AuthMaxTime is still in the
                // future; otherwise IsAuth keeps its prior value.
                if (jAuth[nameof(AsApplication.Config.IsAuth)].ToBool() && AsApplication.Config.AuthMaxTime > DateTime.Now)
                {
                    // IsAuth is set before the server call and cleared again if the call fails or
                    // its Info does not parse.
                    AsApplication.Config.IsAuth = true;
                    var r = MainServer.IsAuth();
                    var jResult = r.Code == 0 ? r.Info.ToJObject(false) : null;
                    if (r.Code == 0 && jResult != null)
                    {
                        AsApplication.Config.AppList = (jResult["AppList"].ToObjectString()).ToJArray(false);
                        AsApplication.Config.OpenTime = jResult[nameof(AsApplication.Config.OpenTime)].ToDateTime();
                        AsApplication.Config.IsAuth = true;
                    }
                    else
                    {
                        AsApplication.Config.IsAuth = false;
                    }
                }
            }

            // Runs only after Config has been filled from the parameters above.
            if (!AsApplication.Init())
            {
                MessageBox.Show(StaticConst.LrStaticConst.ErrorCode);
                AsApplication.Exit();
                return;
            }
            try
            {
                // A failure here is only logged, so the main form still opens.
                UpdateLocalTempDBStructure.CheckAndDealLocalDB();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CheckAndDealLocalDB");
            }
            Application.Run(new frmMain());
        }
    }
}
