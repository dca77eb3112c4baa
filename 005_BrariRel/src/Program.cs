/*
 * Runs the program only when it is launched through a link. It initializes Chromium, points the
 * error log at the data folder, decodes the second argument into JSON and copies its fields into
 * AsApplication. It then registers the embedded scheme, calls Init and runs frmMain. Any failure
 * while reading the link is logged and shown, and ends the program before a form opens.
 */
using BrariRel.Codes;
using BrariRel.Codes.Common;
using BelnoRix = DorreBex.Code.BelnoRix;
using ErrorLog = DorreBex.Code.ErrorLog;
using System;
using System.Linq;
using System.Windows.Forms;

namespace BrariRel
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

            // If Chromium cannot start, Main returns before logging or argument checks.
            if (!Net.HtmlUI.HtmlUILauncher.InitializeChromium(null, null))
                return;

            // ErrorLog (011's) writes only once it has a folder: the program's data folder.
            ErrorLog.FilePath = AsApplication.LocalDataPath;
            ErrorLog.AddLog("程序启动");

            try
            {
                if (AsApplication.IsDebug)
                {
                    // With IsDebug set, the command line is replaced by a fixed list split on
                    // spaces.
                    string debugArgs = "lr_link <DEBUG_LINK_DATA>";
                    args = debugArgs.Split(' ');
                }

                //校验方式
                bool isLink = args != null && args.Length > 1 && string.Compare(args[0], "lr_link") == 0;
                if (!isLink)
                {
                    MessageBox.Show("请通过系统链接打开本程序", "提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    Application.Exit();
                    return;
                }

                // The payload is decoded by LrPoint.DeString with a fixed key, then URL-decoded,
                // then parsed as JSON.
                string Data = System.Web.HttpUtility.UrlDecode(BrariRel.Codes.Common.LrPoint.DeString(args[1], "<LINK_KEY>"));
                var res = BelnoRix.ToJObject(Data, true);

                AsApplication.SendAppid = BelnoRix.ToObjectString(res["SendAppid"]);
                AsApplication.Siteid = BelnoRix.ToObjectString(res["Siteid"]);
                AsApplication.Userid = BelnoRix.ToObjectString(res["Userid"]);
                AsApplication.SN = BelnoRix.ToObjectString(res["SN"]);
                AsApplication.Host = BelnoRix.ToObjectString(res["Host"]);

                var sendAppidList = BelnoRix.ToObjectString(res["SendAppid"]).Split(',').ToList();
                // Visitors is a comma list parallel to SendAppid: "a,b" with "x,y" maps a to x and
                // b to y; if the counts differ, nothing is added.
                var visitorTypeList = BelnoRix.ToObjectString(res["Visitors"]).Split(',').ToList();
                if (sendAppidList.Count > 0 && visitorTypeList.Count > 0 && visitorTypeList.Count == sendAppidList.Count)
                {
                    for (int i = 0; i < sendAppidList.Count; i++)
                    {
                        string visitorid = sendAppidList[i];
                        // True when the id is not yet a key, so a repeated SendAppid keeps its
                        // first visitor type.
                        bool isExists = !AsApplication.DicVisitorType.ContainsKey(visitorid);
                        if (isExists)
                            AsApplication.DicVisitorType.Add(visitorid, System.Web.HttpUtility.UrlDecode(visitorTypeList[i]));
                    }
                }

                // Required fields are checked after the dictionary is filled; throwing here
                // reaches the same catch as parse errors.
                if (string.IsNullOrEmpty(AsApplication.SendAppid)
                    || string.IsNullOrEmpty(AsApplication.Siteid)
                    || string.IsNullOrEmpty(AsApplication.Userid))
                    throw new Exception("参数错误");
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "解析启动参数时出现异常");
                MessageBox.Show("启动参数错误，程序无法运行", "提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                Application.Exit();
                return;
            }

            // Reached only after the arguments pass, and done before Init and the main form.
            Net.HtmlUI.HtmlUILauncher.RegisterEmbeddedScheme(System.Reflection.Assembly.GetExecutingAssembly(), "BrariRel", null);

            AsApplication.Init();
            System.Windows.Forms.Application.Run(new frmMain());
        }
    }
}
