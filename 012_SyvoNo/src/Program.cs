/*
 * Starts the desktop client: it initializes the Chromium-based HtmlUI, reads launch parameters
 * into the static LRPara and SystemPara settings, then runs frmMain. Parameters come either from a
 * second command-line argument after "lr", which LRPoint.DeString decodes and which is then
 * URL-decoded, or, in debug mode only, from DebugArgs\debugArgs.json. Both paths pass the same
 * kind of JSON text to LRParaInit, so the settings are filled before the form is created. Any
 * exception raised inside the try block is logged through MyDeBug.debug and Main returns.
 */
using ObdaNor;
using SyvoNo.Properties;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security.Policy;
using System.Web;
using System.Windows.Forms;

#pragma warning restore CS0168 // 声明了变量，但从未使用过

namespace SyvoNo
{
    static class Program
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [STAThread]
        static void Main(string[] args)
        {
            // If Chromium cannot be initialized, Main returns before any parameters are read or
            // any window is shown.
            if (!HtmlUILauncher.InitializeChromium(null, null))
            {
                return;
            }

            try
            {
                /**
                正常启动的标志：解析参数为 lr 开头 
                **/
                if (args != null && args.Length > 1 && String.Compare(args[0], "lr") == 0)
                {
                    //参数解析
                    string strPara = LRPoint.DeString(args[1], Application.ProductName, EnumLrPointKey.NewSwtKey);
                    // URL decoding runs after LRPoint.DeString, so the JSON is only readable once
                    // both steps are done.
                    strPara = System.Web.HttpUtility.UrlDecode(strPara);
                    LRParaInit(strPara);
                }
                else
                {
                    //判断是否为调试模式
                    if (!LRPara.isDebugMode)
                    {
                        // Without an "lr" launch, and outside debug mode, the user is told to
                        // start the program from its host application and nothing else runs.
                        MessageBox.Show("请在智能云客中启动程序", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        Application.Exit();
                        return;
                    }

                    /**
                     * 开发模式则读取配置文件
                     **/
                    if (File.Exists("DebugArgs\\debugArgs.json"))
                    {
                        // The relative path is resolved against the current working directory. If
                        // the file is missing, LRParaInit is skipped and LRPara keeps its existing
                        // values.
                        var debugJsonFile = new FileInfo("DebugArgs\\debugArgs.json");
                        var text = debugJsonFile.OpenText().ReadToEnd();
                        LRParaInit(text);
                    }
                }

                // The key is derived after the parameters are loaded and before any UI exists,
                // from the current SystemPara.EncryptKey.
                SystemPara.EncryptKey = LRPoint.Decrypt("ENCRYPT_KEY_PLACEHOLDER", SystemPara.EncryptKey);

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                // The "embedded" scheme is registered before frmMain is built, so its pages can
                // load from this assembly's resources.
                HtmlUILauncher.RegisterEmbeddedScheme(Assembly.GetExecutingAssembly(), "embedded", null);
                Application.Run(new frmMain());
            }
            catch (Exception ex) 
            {
                MyDeBug.debug(ex.ToString());
            }

        }



        /// <summary>
        /// 参数初始化
        /// </summary>
        /// <param name="strPata"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void LRParaInit(object strPata)
        {
            if (LRPara.isDebugMode)
            {
                MessageBox.Show("请注意：当前为调试模式！！！");
            }

            MyDeBug.debug("LRParaInit()=>" + (string)strPata);

            JObject jObject = JObject.Parse((string)strPata);

            // Every key read from here through "userpurviewnew" is required. A missing key gives a
            // null token, so ToString throws, and Main's catch logs the error.
            LRPara.SITEID = jObject["siteid"].ToString().ToUpper();
            LRPara.USERID = jObject["userid"].ToString();
            LRPara.ISADMIN = jObject["isadmin"].ToString();
            LRPara.LRDATAPATH = jObject["lrdata"].ToString();
            LRPara.SWT_SERVER_HOST = jObject["host"].ToString();
            LRPara.SWT_WEBSHOWHOST = jObject["webShowHost"].ToString();
            LRPara.LRPATH = jObject["lrstartpath"].ToString();
            LRPara.SN = jObject["sn"].ToString();
            // An empty "lng" falls back to "cn".
            LRPara.LNG = string.IsNullOrEmpty(jObject["lng"].ToString()) ? "cn" : jObject["lng"].ToString();
            LRPara.SITEPV = long.Parse(jObject["sitepv"].ToString());
            // These flags are true only for the exact string "1", so "true" gives false.
            LRPara.CDNHTTP = jObject["cdn"].ToString() == "1";
            LRPara.ISBRILADORUSER = jObject["isyiaitaouser"].ToString() == "1";
            LRPara.OPERATOR_PURVIEW = long.Parse(jObject["operatorpurview"].ToString());
            LRPara.SWT_APPID = int.Parse(jObject["sendappid"].ToString());
            LRPara.SWT_WXVERIFY_APPID = jObject["wxverify_appid"].ToString();
            LRPara.SWT_INTERNAL_SERVER = jObject["swt_internal_server"].ToString();
            LRPara.SWT_WXVERIFY_SERVER_HOST = jObject["swt_wxverify_server_host"].ToString();
            LRPara.ACCOUNTSN = jObject["accountsn"].ToString();
            LRPara.ACCOUNTUSERID = jObject["accountuserid"].ToString();
            LRPara.ISFORCEWXBIND = jObject["isforcewxbind"].ToString() == "1";
            LRPara.KFVERISON = jObject["kfverison"].ToString();
            // Unlike the flags above, this uses Convert.ToBoolean, which accepts "True" or "false"
            // but throws on "1".
            LRPara.ISMORESITE = Convert.ToBoolean(jObject["ismoresite"].ToString());
            LRPara.PAGETYPE = jObject["pagetype"].ToString();
            LRPara.SWT_ARCHIVES_SERVER_HOST = jObject["swt_archives_server_host"].ToString();
            LRPara.SWT_SecurityProtection_HOST = jObject["swt_securityprotection_host"].ToString();
            LRPara.UserPurview = long.Parse(jObject["userpurview"].ToString());
            LRPara.UserPurview_new = jObject["userpurviewnew"].ToString();

            // "MainAppVersion" is optional, and LRPara keeps its previous value when the key is
            // absent.
            if (jObject.ContainsKey("MainAppVersion"))
            {
                LRPara.MainAppVersion = jObject["MainAppVersion"].ToString();
            }

            // A version such as "7.10.2" matches this prefix, while "7.9" does not.
            if (LRPara.MainAppVersion.StartsWith("7.10"))
            {
                LRPara.LRDataName = "LR_Fans_Data";
            }

            // Without "newrobotserverdomain", SystemPara.RobotSettings_URL is left unchanged.
            if (!jObject.ContainsKey("newrobotserverdomain"))
            {
                return;
            }

            string robotServerDomain = jObject["newrobotserverdomain"].ToString();
            if (!robotServerDomain.StartsWith("https"))
            {
                SystemPara.RobotSettings_URL = "https://" + robotServerDomain;
            }
            else
            {
                SystemPara.RobotSettings_URL = robotServerDomain;
            }

            if (!robotServerDomain.EndsWith("/"))
            {
                SystemPara.RobotSettings_URL = SystemPara.RobotSettings_URL + "/";
            }
        }
    }
}
