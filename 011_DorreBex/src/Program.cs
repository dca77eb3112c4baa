using System;
using System.Text;
using System.Windows.Forms;
using DorreBex.Code;
using Newtonsoft.Json.Linq;

namespace DorreBex
{
    static class Program
    {
        /// <summary>
        /// EllaTec starts this program as "EllaTec.SystemServiceCenter.exe -p ARG" (AppSendParaUtil.RunServiceCenterForm):
        /// ARG is the start data as JSON, Base64-encoded, then DES-encoded with the key "DorreBex" and EllaTec's
        /// CurrentSystemKey IV "12345678". "UserId" carries EllaTec's window handle, "ProcessId" its process id.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (!Net.HtmlUI.HtmlUILauncher.InitializeChromium())
                return;
            JObject data = args.Length > 1 && args[0] == "-p" ? ReadStartData(args[1]) : null;
            if (data == null)
                return;

            AsApplication.SendAppid = BelnoRix.ToObjectString(data["UserId"]);
            AsApplication.SiteID = BelnoRix.ToObjectString(data["SiteId"]);
            AsApplication.UserID = BelnoRix.ToObjectString(data["UserName"]);
            AsApplication.ParentProcessId = BelnoRix.ToObjectString(data["ProcessId"]);
            AsApplication.SN = BelnoRix.ToObjectString(data["SN"]);
            AsApplication.IsAdmin = BelnoRix.ToBool(data["IsAdmin"]);
            AsApplication.LrDataPath = BelnoRix.ToObjectString(data["LrDataPath"]);
            AsApplication.MainAppVersion = BelnoRix.ToObjectString(data["MainAppVersion"]);

            AsApplication.Init();
            Application.Run(new frmMain());
        }

        /// <summary>The start data, or null when the argument does not decode.</summary>
        static JObject ReadStartData(string arg)
        {
            byte[] json = DESCodex.Decrypt(Encoding.UTF8.GetBytes("DorreBex"), Encoding.UTF8.GetBytes("12345678"), Base64Codex.Decode(arg));
            return json == null ? null : BelnoRix.ToJObject(Encoding.UTF8.GetString(Base64Codex.Decode(Encoding.UTF8.GetString(json)) ?? new byte[0]));
        }
    }
}
