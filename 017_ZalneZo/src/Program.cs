/*
 * Starts the desktop client. It initializes the Chromium host and requires a two-part launch
 * argument. The second part is decoded into a JSON start object, and its fields are copied into
 * the shared PublicData, PublicClass and SystemPara state. It then checks two database files for
 * the site before running frmMain. An exception while reading the start data shows a message and
 * returns before any UI starts, while missing or expired licence data only sets
 * SystemPara.ErrorType and startup continues.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Text;
using System.Reflection;
using Net.HtmlUI;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;

namespace ZalneZo
{
    /// <summary>
    /// Holds only Main; all state it sets lives in the static and singleton objects it writes to.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [STAThread]
        static void Main(string[] args)
        {
            //初始化Chromium
            var initflag = HtmlUILauncher.InitializeChromium(null, null);
            // If Chromium cannot be initialized, Main returns at once, before any data is read or
            // any message is shown.
            if (!initflag)
            {
                return;
            }

            try
            {
                // InitData is created first so that the assignments below have an object to fill;
                // if parsing fails, its fields keep their defaults.
                PublicData.Instance.InitData = new RobotInitData();
                if (PublicData.Instance.IsDebug)
                {
                    // In debug mode the real command line is replaced by a fixed string split on
                    // single spaces, so the same argument checks below still apply.
                    string debugArgs = EncryptedStrings.Get(92262);
                    args = debugArgs.Split(new char[] { ' ' });
                }

                // At least two arguments are needed, and the first must equal a fixed marker under
                // string.Compare, which is case-sensitive and culture-aware.
                if (args == null || args.Length <= 1
                    || string.Compare(args[0], EncryptedStrings.Get(96398)) != 0)
                {
                    MessageBox.Show(EncryptedStrings.Get(96882), EncryptedStrings.Get(96908),
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // No message loop is running yet, so the return that follows is what actually
                    // ends Main.
                    Application.Exit();
                    return;
                }

                // The second argument is decoded with the product name and a key selector, then
                // URL-decoded into JSON text; a failure in any of these steps goes to the catch
                // block.
                string startData = PublicClass.DeString(args[1], Application.ProductName, EnumLrPointKey.NewSwtKey);
                startData = HttpUtility.UrlDecode(startData);
                // The new EncryptKey is decrypted using the previous key value, so running this
                // line a second time would decrypt with the already replaced key.
                PublicClass.EncryptKey = LRPoint.Decrypt(EncryptedStrings.Get(96412), PublicClass.EncryptKey);
                JObject startInfo = JObject.Parse(startData);

                // Required keys are read with the JObject indexer; a missing key gives null, and
                // the ToString or int.Parse call then throws into the catch block.
                PublicData.Instance.InitData.Siteid = startInfo[EncryptedStrings.Get(2848)].ToString().ToUpper();
                PublicData.Instance.InitData.Userid = startInfo[EncryptedStrings.Get(53180)].ToString();
                PublicData.Instance.InitData.Sendappid = int.Parse(startInfo[EncryptedStrings.Get(96480)].ToString());
                PublicData.Instance.InitData.customerTypeList =
                    JsonConvert.DeserializeObject<List<CustomerColorType>>(startInfo[EncryptedStrings.Get(96502)].ToString());
                PublicData.Instance.sn = startInfo[EncryptedStrings.Get(87814)].ToString();
                PublicData.Instance.serverurl = startInfo[EncryptedStrings.Get(96538)].ToString();
                PublicData.Instance.InitData.swtArchivesServerurl = startInfo[EncryptedStrings.Get(96550)].ToString();
                // cdnhttp is true only when the value equals the same marker string that isadmin
                // is compared against below.
                PublicClass.cdnhttp = startInfo[EncryptedStrings.Get(96594)].ToString() == EncryptedStrings.Get(7678);
                PublicData.Instance.lng = startInfo[EncryptedStrings.Get(69460)].ToString();
                PublicData.Instance.leavingmessagecount = int.Parse(startInfo[EncryptedStrings.Get(91290)].ToString());
                PublicData.Instance.issuccessopenfunction = int.Parse(startInfo[EncryptedStrings.Get(91350)].ToString());
                PublicData.Instance.isadmin = startInfo[EncryptedStrings.Get(91332)].ToString();
                PublicData.Instance.UserPurview_new = startInfo[EncryptedStrings.Get(96604)].ToString();

                if (startInfo.ContainsKey(EncryptedStrings.Get(96636)))
                {
                    if (!startInfo[EncryptedStrings.Get(96636)].ToString().StartsWith(EncryptedStrings.Get(96680)))
                    {
                        SystemPara.WTBotUrl = EncryptedStrings.Get(84728) + startInfo[EncryptedStrings.Get(96636)].ToString();
                    }
                    if (!startInfo[EncryptedStrings.Get(96636)].ToString().EndsWith(EncryptedStrings.Get(60166)))
                    {
                        SystemPara.WTBotUrl += EncryptedStrings.Get(60166);
                    }
                }

                if (startInfo.ContainsKey(EncryptedStrings.Get(96694)))
                {
                    PublicData.Instance.MainAppVersion = startInfo[EncryptedStrings.Get(96694)].ToString();
                    // A main-app version that begins with a given prefix switches LRDataName and
                    // APPName to alternate values.
                    if (PublicData.Instance.MainAppVersion.StartsWith(EncryptedStrings.Get(96726)))
                    {
                        PublicData.Instance.LRDataName = EncryptedStrings.Get(96738);
                        PublicData.Instance.APPName = EncryptedStrings.Get(18086);
                    }
                }

                if (startInfo.ContainsKey(EncryptedStrings.Get(96766)))
                {
                    // The URL is nested: it is read from an object held under one key, using a
                    // second key inside that object.
                    SystemPara.Bilibili_URL = startInfo[EncryptedStrings.Get(96766)][EncryptedStrings.Get(96798)].ToString();
                }

                // Non-admin users get ErrorType set here, but the licence checks below can
                // overwrite it.
                if (PublicData.Instance.isadmin != EncryptedStrings.Get(7678))
                {
                    SystemPara.ErrorType = EncryptedStrings.Get(7678);
                }

                // The auth data arrives as JSON text inside the start object, so it is parsed a
                // second time; an empty object is treated the same as no licence.
                JObject authInfo = JObject.Parse(startInfo[EncryptedStrings.Get(96822)].ToString());
                if (authInfo != null && authInfo.Count > 0)
                {
                    if (authInfo.Property(EncryptedStrings.Get(96856)) != null)
                    {
                        SystemPara.AuthMaxTime = authInfo[EncryptedStrings.Get(96856)].ToString();
                    }
                    int authId = 0;
                    if (authInfo.Property(EncryptedStrings.Get(58954)) != null)
                    {
                        authId = StringUtil.Check_Int(authInfo[EncryptedStrings.Get(58954)].ToString());
                    }
                    // An expiry earlier than now sets one error code, and an id of zero then
                    // overwrites it. For example, an expired licence whose id is 0 ends with the
                    // id error code.
                    if (DateTime.Now > StringUtil.Check_DateTime(authInfo[EncryptedStrings.Get(96856)]))
                    {
                        SystemPara.ErrorType = EncryptedStrings.Get(59740);
                    }
                    if (authId == 0)
                    {
                        SystemPara.ErrorType = EncryptedStrings.Get(86546);
                    }
                }
                else
                {
                    SystemPara.ErrorType = EncryptedStrings.Get(86546);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                MessageBox.Show(EncryptedStrings.Get(96920));
                return;
            }

            // These calls come after data parsing but before any form is created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The database checks run only when a site id was read. Each check receives the site
            // id, a file selector and a text built from fixed pieces, and a false result ends Main
            // without a message.
            if (!string.IsNullOrEmpty(PublicData.Instance.InitData.Siteid))
            {
                PublicClass.currentSiteId = PublicData.Instance.InitData.Siteid;

                StringBuilder firstDbCheck = new StringBuilder();
                firstDbCheck.Append(EncryptedStrings.Get(96958));
                firstDbCheck.Append(EncryptedStrings.Get(97754));
                firstDbCheck.Append(EncryptedStrings.Get(98362));
                firstDbCheck.Append(EncryptedStrings.Get(99018));
                firstDbCheck.Append(EncryptedStrings.Get(99100));
                firstDbCheck.Append(EncryptedStrings.Get(99176));
                firstDbCheck.Append(EncryptedStrings.Get(99268));
                firstDbCheck.Append(EncryptedStrings.Get(99348));

                StringBuilder secondDbCheck = new StringBuilder();
                secondDbCheck.Append(EncryptedStrings.Get(99444));
                secondDbCheck.Append(EncryptedStrings.Get(100208));
                secondDbCheck.Append(EncryptedStrings.Get(100322));

                if (!PublicClass.CheckDbFile(PublicClass.currentSiteId,
                    EncryptedStrings.Get(1728), firstDbCheck.ToString()))
                {
                    return;
                }
                if (!PublicClass.CheckDbFile(PublicClass.currentSiteId,
                    EncryptedStrings.Get(50696), secondDbCheck.ToString()))
                {
                    return;
                }
            }

            PublicClass.InitDefaultReport();

            // The executing assembly is registered under a scheme name before frmMain is created
            // and the message loop starts.
            HtmlUILauncher.RegisterEmbeddedScheme(Assembly.GetExecutingAssembly(),
                EncryptedStrings.Get(100416), null);

            Application.Run(new frmMain());
        }
    }
}
