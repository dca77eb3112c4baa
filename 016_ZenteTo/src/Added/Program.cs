using System;
using System.IO;
using System.Windows.Forms;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using ZenteTo.Common;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("ZenteTo.Tests")]

namespace ZenteTo
{
    // Main is not in the first commit. EllaTec (AppSendParaUtil.RunWBForm) writes the start data as the file
    // WeiBoManage.chat, LrPoint.EnString(json, "ZenteTo", CurrentSystemKey); its path is the one argument.
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            if (args.Length < 1 || !File.Exists(args[0]) || !ReadStartData(args[0]))
            {
                MessageBox.Show("初始化参数为空！");
                return;
            }
            if (!HtmlUILauncher.InitializeChromium())
            {
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }

        /// <summary>Sets PublicData from the start file; false when it cannot be read.</summary>
        internal static bool ReadStartData(string file)
        {
            try
            {
                JObject para = JObject.Parse(LrPoint.DeString(File.ReadAllText(file), "ZenteTo", EnumLrPointKey.CurrentSystemKey));
                PublicData.LrDataPath = Path.GetDirectoryName(Path.GetFullPath(file));
                PublicData.LrID = ConvertTo.ToObjectString(para["datakey"]);
                PublicData.LoginName = ConvertTo.ToObjectString(para["userid"]);
                PublicData.SendAppid = ConvertTo.ToObjectString(para["bbsid"]);
                PublicData.IsAdminPermission = ConvertTo.ToObjectString(para["isadmin"]);
                PublicData.Chatkind = ConvertTo.ToObjectString(para["colorlist"]);
                PublicData.Permission = para["funauthresult"] != null && para["funauthresult"].ToObject<bool>();
                // The Weibo right's expiry; without one the licence counts as expired.
                PublicData.AuthMaxtime = ConvertTo.ToDateTime(para["funauth"]?["AuthMaxTime"], DateTime.MinValue);
                return !string.IsNullOrEmpty(PublicData.LrID);
            }
            catch (Exception ex)
            {
                Loger.ErrLog("启动参数错误", ex.ToString());
                return false;
            }
        }
    }
}
