/*
 * Starts the desktop client. It initializes the application and embedded Chromium, and exits early
 * if initialization fails or an update is required. It then shows a modal login dialog and
 * continues only once a user ID is set. After login it sets up hotkeys and the tray, notes whether
 * the product version changed, and passes startup state to the main form's page as a script.
 * Finally it starts background work and runs the message loop on the main form.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Net.HtmlUI;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.ScreenLayout;
using EllaTec.Codes.Pool;
using System.Windows.Forms;
using QoCqgXCa54BvGANvuai;
using EllaTec.Codes.Dal;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace EllaTec;
// inside the namespace, so that this alias wins over the global StringDecryptor class of the stand-in
using StringDecryptor = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z;
internal static class Program
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	[STAThread]
	private static void Main(string[] args)
	{
		Application.EnableVisualStyles();
		Application.SetCompatibleTextRenderingDefault(false);
		WcUDqECQubBHMLEqbUb.yn0ZXrWzArOxm();
		if (!AsApplication.Init())
		{
			MessageBox.Show(StringDecryptor.vws40V4hwNo(39500));
			AsApplication.Exit();
			return;
		}
		if (!HtmlUILauncher.InitializeChromium(null, null))
		{
			return;
		}
		HtmlUILauncher.RegisterEmbeddedScheme(Assembly.GetExecutingAssembly(), StringDecryptor.vws40V4hwNo(39518), null);
		MonitorUtil.ProcessDpiAwareness processDpiAwareness;
		// The stored DPI setting is parsed through its string form, and high-DPI support is
		// enabled only when parsing succeeds and the value is non-zero.
		if (Enum.TryParse(AsApplication.SystemSettingInfo.GlobalParaSetting_DpiAwareness.ToString(), out processDpiAwareness) && processDpiAwareness != 0)
		{
			Chromium.CfxRuntime.EnableHighDpiSupport();
		}
		if (VersionUpdateUtil.VerifyNeedUpdate())
		{
			AsApplication.Exit();
			return;
		}
		string account = "";
		string password = "";
		// Arguments are used only when there are exactly two. If the first matches the marker
		// string, the second configures the watcher link; otherwise they prefill account and
		// password.
		if (args != null && args.Length == 2)
		{
			if (args[0] == StringDecryptor.vws40V4hwNo(39538))
			{
				AsApplication.ellatecWatcherUtil = new EllatecWatcherUtil(args[1]);
			}
			else
			{
				account = args[0];
				password = args[1];
			}
		}
		bool createdNew;
		Mutex mutex = new Mutex(true, StringDecryptor.vws40V4hwNo(39568), out createdNew);
		frmMain frmMain = new frmMain();
		frmLogin frmLogin = new frmLogin(account, password);
		frmLogin.ShowDialog();
		// An empty AccountUserID after the dialog closes means no login took place, so the program
		// exits before any main-form setup.
		if (string.IsNullOrEmpty(AsApplication.UserInfo.AccountUserID))
		{
			AsApplication.Exit();
			return;
		}
		if (AsApplication.ellatecWatcherUtil != null)
		{
			JObject src = JObject.FromObject(AsApplication.UserInfo);
			AsApplication.ellatecWatcherUtil.SendMsgToWatcher(EllatecWatcherUtil.EnumAction.login_success, src);
		}
		// Next(5, 15) excludes 15, so this is now plus 5 to 14 minutes.
		SystemPara.Account_InsertActionTime = DateTime.Now.AddMinutes(new Random().Next(5, 15));
		frmMain.RegisterScreenShotHotKey();
		frmMain.RegisterForceChatHotKey();
		frmMain.SetTrayMenuCurrentState(AsApplication.UserInfo.LoginStatus);
		frmMain.ShowNiTray();
		CommonTask.InitTask(frmMain);
		bool versionChanged = false;
		// ProductVersion must have at least 13 characters or Substring throws. On a mismatch the
		// new prefix is saved, so the next start sees no change.
		if (Application.ProductVersion.Substring(0, 13) != AsApplication.SystemSettingInfo.GlobalParaSetting_OldVersion)
		{
			versionChanged = true;
			AsApplication.SystemSettingInfo.GlobalParaSetting_OldVersion = Application.ProductVersion.Substring(0, 13);
			AppConfigClass.SaveGlobalPara();
		}
		JObject jObject = new JObject();
		jObject[StringDecryptor.vws40V4hwNo(5756)] = AsApplication.UserInfo.LoginStatus;
		jObject[StringDecryptor.vws40V4hwNo(39596)] = AsApplication.SystemSettingInfo.Others_Chat_VisitorInfo_IsOpend ? 1 : 0;
		jObject[StringDecryptor.vws40V4hwNo(39630)] = AsApplication.SystemSettingInfo.SystemParaSetting_IsTopMost;
		jObject[StringDecryptor.vws40V4hwNo(39652)] = AsApplication.SystemSettingInfo.SystemParaSetting_IsShowNewYearWarn;
		jObject[StringDecryptor.vws40V4hwNo(39690)] = versionChanged;
		// The state is serialized without whitespace and wrapped in two fixed strings to form the
		// script.
		frmMain.ExecuteJavascript(StringDecryptor.vws40V4hwNo(39740) + jObject.ToString(Formatting.None) + StringDecryptor.vws40V4hwNo(5840));
		AsApplication.StartTask(frmMain);
		DaoLoginServer.AsyncLoginServer(frmMain);
		DaoLocalSendMsg.InitCache();
		SwtDebugUtil.ClearExpiredNoticeFiles(2);
		frmMain.SetTrayIcon();
		// Blocks until the main form closes.
		Application.Run(frmMain);
	}
}
