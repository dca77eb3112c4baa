/*
 * Entry point that starts WinForms and the Chromium UI host and accepts only a "runmode" launch
 * whose second argument decodes to a JSON object of session settings. Those settings are copied
 * into PublicData, the local SQLite data is prepared, embedded resources are registered,
 * AsApplication.Init runs, and frmMain is shown. ExecOtherFunction builds its database path from
 * LrDataPath and SiteID, so it must run after they are assigned.
 */
using System;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using System.Reflection;
using Net.HtmlUI;
using ObviNo.Codes.Common;
using ObviNo.Codes;
using System.Data;
using ObviNo.Codes.Dal;
using Newtonsoft.Json.Linq;

using static DorreBex.Code.BelnoRix;
namespace ObviNo
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                //允许嵌入javscript调用c#代码
                bool ret = HtmlUILauncher.InitializeChromium();
                // If Chromium fails to initialize, the process exits silently without any message.
                if (!ret)
                {
                    return;
                }
                AsApplication.IsDebug = false;
                // Needs at least two arguments with the first exactly "runmode" (a case-sensitive
                // compare); anything else shows the parameter error below.
                if (args != null && args.Length > 1 && string.Compare(args[0], "runmode") == 0)
                {
                    String para = HttpUtility.UrlDecode(LrPoint.DeString(args[1], "YOUR_PARAM_KEY", EnumLrPointKey.OldSwtKey));
                    // The decoded text is URL-decoded a second time before parsing, so the
                    // argument must carry two layers of URL encoding.
                    JObject json = JObject.Parse(HttpUtility.UrlDecode(para));
                    PublicData.Serverurl = json["ServerUrl"].ToObjectString();
                    PublicData.SN = json["SN"].ToObjectString();
                    PublicData.UserID = json["UserID"].ToObjectString();
                    PublicData.IsAdmin = json["IsAdmin"].ToBool();
                    PublicData.IsAdminPermission = json["IsAdmin"].ToObjectString();
                    PublicData.VisitorType = json["IsAdmin"].ToObjectString();
                    PublicData.LrDataPath = json["LrDataPath"].ToObjectString();
                    PublicData.SendAppid = json["SendAppid"].ToObjectString();
                    // Upper-cased because SiteID names both the data folder and the database
                    // checked in ExecOtherFunction.
                    PublicData.SiteID = json["SiteID"].ToObjectString().ToUpper();
                    PublicData.IsSuccessOpenFunction = json["IsSuccessOpenFunction"].ToIntZero();
                    PublicData.IsSeeHistory = json["IsSeeHistory"].ToObjectString();
                    PublicData.SwtArchivesHost = json["SwtArchivesHost"].ToObjectString();
                    // A missing AuthInfo key makes ToString throw a NullReferenceException, which
                    // ends startup through the catch below.
                    PublicData.JoAuthInfo = JObject.Parse(json["AuthInfo"].ToString());
                    ExecOtherFunction();
                    HtmlUILauncher.RegisterEmbeddedScheme(Assembly.GetExecutingAssembly(), "cached", null);
                    // A failed Init shows a message and exits before the main form is created.
                    if (!AsApplication.Init())
                    {
                        MessageBox.Show("初始化失败！");
                        Application.Exit();
                        return;
                    }
                    Application.Run(new frmMain());
                }
                else
                {
                    MessageBox.Show("启动参数错误！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Application.Exit();
                }
            }
            catch (Exception ex)
            {
                // Any startup exception only shows its message, and Main then returns, ending the
                // process.
                MessageBox.Show(ex.Message);
            }
        }

        //特殊公共用途
        public static void ExecOtherFunction()
        {
            //sqlite
            string strPath;

            // For example, LrDataPath "D:\Data" and SiteID "AB12" give "D:\Data\AB12".
            strPath = PublicData.LrDataPath + @"\" + PublicData.SiteID;
            // If the database check fails, all column checks below are skipped.
            if (!PublicClass.CheckDbFile(PublicData.SiteID, "LWCfg", strPath))
            {
                return;
            }

            // Lightweight schema migration: when a query returns a table without a sendaddress
            // column, that column is added; a null table skips the check.
            DataTable dt = DaoChat.GetSessionid("");
            if (dt != null)
            {
                if (dt.Columns.Contains("sendaddress") == false)
                {
                    DaoChat.AddColoums("sendaddress");
                }
            }
            dt = DaoChat.GetMsgInfoBySessionid("");
            if (dt != null)
            {
                if (dt.Columns.Contains("sendaddress") == false)
                {
                    DaoChat.AddColoums("sendaddress");
                }
            }

            // The same check is repeated for the max-ticks table.
            dt = DaoMaxTicks.GetColumns();
            if(dt!=null)
            {
                if (dt.Columns.Contains("sendaddress") == false)
                {
                    DaoMaxTicks.AddColoums("");
                }
            }

        }
    }
}
