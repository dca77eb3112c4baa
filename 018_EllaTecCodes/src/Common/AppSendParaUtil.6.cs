/*
 * Stops running processes of companion applications whose names match either decrypted name IDs or
 * the site application enum names. Entries in AsApplication.DicOtherAppOpenInfo decide which
 * matching processes are killed. Both methods log an exception through ErrorLog and end at the
 * first one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
	public partial class AppSendParaUtil
	{
		/// <summary>
		/// Encrypted name IDs passed to DecryptString; 122996 is also checked on its own below.
		/// </summary>
		private static readonly int[] OtherAppNameIds = new int[]
		{
			408956, 408988, 409016, 409058, 409086, 409116, 409146, 409176, 122996,
			409200, 409226, 409258, 409284, 409306, 409338, 409384, 409424, 409460, 409476
		};

		private static readonly EnumOtherAppName[] SiteAppNames = new EnumOtherAppName[]
		{
			EnumOtherAppName.HistoryRecord,
			EnumOtherAppName.CymeRia,
			EnumOtherAppName.ObdaNor,
			EnumOtherAppName.IxreDor,
			EnumOtherAppName.ZalneZo,
			EnumOtherAppName.SyvoNo,
			EnumOtherAppName.TalleRel,
			EnumOtherAppName.ZenteTo
		};

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ExitAllOtherApplication()
		{
			try
			{
				// Items without a login result are skipped, and the process list is fetched again
				// for each remaining item.
				List<ModSwtPoolSyncItem> list = AsApplication.SwtTaskList.GetList();
				foreach (ModSwtPoolSyncItem item in list)
				{
					if (item.SwtLoginResult == null)
					{
						continue;
					}
					Process[] processes = Process.GetProcesses();
					for (int i = 0; i < processes.Length; i++)
					{
						Process process = processes[i];
						bool isOtherApp = false;
						foreach (int nameId in OtherAppNameIds)
						{
							if (process.ProcessName == (string)DecryptString(nameId))
							{
								isOtherApp = true;
								break;
							}
						}
						if (!isOtherApp)
						{
							continue;
						}
						// A process with this name is killed whatever the recorded open info says.
						if (process.ProcessName == (string)DecryptString(122996))
						{
							process.Kill();
							continue;
						}
						// The key joins process name, site ID and user ID, so name "A", site "3"
						// and user "7" give "A37".
						string key = process.ProcessName + item.SiteId + item.UserID;
						if (!AsApplication.DicOtherAppOpenInfo.ContainsKey(key))
						{
							continue;
						}
						// A positive stored value is read as a main window handle, so only the
						// process owning that window is killed; zero or a negative value kills any
						// match.
						if (Convert.ToInt32(AsApplication.DicOtherAppOpenInfo[key]) > 0)
						{
							IntPtr handle = new IntPtr(Convert.ToInt32(AsApplication.DicOtherAppOpenInfo[key]));
							if (process.MainWindowHandle == handle)
							{
								process.Kill();
							}
						}
						else
						{
							process.Kill();
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, (string)DecryptString(409496));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ExitAllOtherBySiteid(string siteid, string userid)
		{
			try
			{
				Process[] processes = Process.GetProcesses();
				for (int i = 0; i < processes.Length; i++)
				{
					Process process = processes[i];
					foreach (EnumOtherAppName appName in SiteAppNames)
					{
						string name = appName.ToString();
						if (process.ProcessName != name)
						{
							continue;
						}
						// Here the key is the bare name, and the stored value must equal siteid
						// followed by userid.
						if (AsApplication.DicOtherAppOpenInfo.ContainsKey(name) && AsApplication.DicOtherAppOpenInfo[name] == siteid + userid)
						{
							process.Kill();
						}
						// Names are distinct, so checking stops once one equals the process name.
						break;
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, (string)DecryptString(409496));
			}
		}
	}
}
