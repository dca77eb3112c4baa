/*
 * Checks for, fetches and launches a newer build of the application. VerifyServiceVersion reads
 * Compare.xml from the version service and, when it finds a higher version, stores it in the
 * static fields and in SystemPara along with a download time and URL. DownLoadUpdatePackage then
 * writes the installer from that URL into UpdateZip. VerifyNeedUpdate uses that file as the sign
 * that an update is waiting: it asks the user and starts the installer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Http;

namespace EllaTec.Codes.Common
{
	/// <summary>
	/// ЛёШЁАцБОИэ
	/// </summary>
	public class VersionUpdateUtil
	{
		/// <summary>
		/// УшЪіЃКзюаТАцБО
		/// </summary>
		private static string newVersion = "";

		/// <summary>
		/// УшЪіЃКзюаТАцБОИэЕФзжЗћДЎ
		/// </summary>
		private static string versionInfo = "";
		/// <summary>
		/// УшЪіЃКзюаТАцБО
		/// </summary>
		public static string NewVersion
		{
			// Stays empty until VerifyServiceVersion finds a server version higher than the
			// running one.
			get { return newVersion; }
		}

		/// <summary>
		/// УшаПЃКзюаТАцБОИэЕФзжЗћДЎ
		/// </summary>
		public static string NewVersionInfo
		{
			// Holds the text fetched from SiteUpdateLog.txt when a new version is recorded;
			// otherwise empty.
			get { return versionInfo; }
		}

		/// <summary>
		/// дкГЁОАЃКПЭЛЇЖЫ,ЗўЮёЖЫ
		/// </summary>
		/// <returns></returns>
		public static bool VerifyNeedUpdate()
		{
			// Returns true only when the installer was started; a missing installer, a "No" answer
			// or any exception gives false.
			try
			{
				ErrorLog.AddLog(string.Format("# Checking Update! ProcessID:{0} -version:{1}-OSVersion:{2}", System.Diagnostics.Process.GetCurrentProcess().Id, System.Windows.Forms.Application.ProductVersion, EllaTec.Codes.Pool.AsApplication.OSVersion));
				ErrorLog.ClearLog(-30);
				CustomLog.ClearLog(-30);

				string filePath = Application.StartupPath + "/UpdateZip/AutoZoosLRepairSetup.exe";
				// The downloaded installer is the only trigger here; without it the method falls
				// through to return false.
				if (File.Exists(filePath))//ЫЕУїФмИќаТ
				{
					bool isFind = false;
					System.Diagnostics.Process[] startProcessList = System.Diagnostics.Process.GetProcesses();
					System.Diagnostics.Process currentprocess = Process.GetCurrentProcess();
					ErrorLog.AddLogOneDay("currentprocess:" + currentprocess.ProcessName + "==" + currentprocess.Id.ToString());
					ErrorLog.AddLogOneDay(string.Format("currentprocess:{0}=={1}=={2}", currentprocess.ProcessName, currentprocess.Id, currentprocess.MainWindowHandle.ToString()));
					foreach (System.Diagnostics.Process itemProcess in startProcessList)
					{
						
						// Matching is by MainWindowHandle, not Id, because the current process
						// also matches by name. Only an instance whose handle differs sets isFind;
						// two windowless processes both show 0 and so compare equal.
						if (itemProcess.ProcessName == "AutoEllaTec"||itemProcess.ProcessName == "Zoos")
						{
							ErrorLog.AddLogOneDay(string.Format("Other:{0}=={1}=={2}", itemProcess.ProcessName, itemProcess.Id, itemProcess.MainWindowHandle.ToString()));
							//ЗчМКЕФГЬађЗЯГ§
							if (itemProcess.MainWindowHandle.ToString() != currentprocess.MainWindowHandle.ToString())
							{
								isFind = true;
								break;
							}
						}
					}
					bool isDoUpdate = false;
					if (isFind)
					{
						ErrorLog.AddLogOneDay("isFind");
                        
						// isFind only chooses which prompt text is shown; both prompts are Yes/No.
						DialogResult result2 = MessageBox.Show("МьВтЕНвбЯТдиИќаТАцБОЃЌгываўЯБЦєгУЃЁЪЧЗёПДЌКЗѓШзгЬэИќаТЃП", "AutoEllaTec", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
						if (result2 == DialogResult.Yes)
							isDoUpdate = true;
						else
							isDoUpdate = false;
					}
					else
					{
						DialogResult result2 = MessageBox.Show("МьВтЕНвбЯТдиИќаТАцБОЃЌЪЧЗёПДЌКЗѓШзгЬэИќаТЃП", "AutoEllaTec", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
						if (result2 == DialogResult.Yes)
							isDoUpdate = true;
						else
						{
							// The installer is deleted only when auto-download is off, so with
							// auto-download on the file stays and the prompt comes back on the
							// next check.
							isDoUpdate = false;
							//ЗжЮіЭуЭЌЗژЫЙЭЌАќЃЌШЅГ§вбЯТдиАќ
							if (!EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.SystemParaSetting_autoDownloadUpdatePack)
							{
								try
								{
									File.Delete(filePath);
								}
								catch (Exception ex)
								{
									ErrorLog.AddErrorLog(ex, "");
								}
							}
						}
					}

					if (isDoUpdate)
					{
						// The startup path is quoted so that a path with spaces reaches the
						// installer as a single argument.
						string cpath = "\"" + Application.StartupPath + "\"";
						Process.Start(Application.StartupPath + "/UpdateZip/AutoZoosLRepairSetup.exe", cpath);
						return true;
					}
					return false;
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "ЧыЩ§ЕєгрЛсЛАИќаТАќЧАШЗБЃЪЕЦЗЙЄМўЮЛЛКДцЮч");
			}
			return false;
		}

		/// <summary>
		/// ЛёШЁ
		/// </summary>
		public static void VerifyServiceVersion(object obj)
		{
			try
			{
				List<string> siteIdList = new List<string>();
				// The site ids are used below to pick a site-specific UpdateUrl element.
				List<ModSwtPoolSyncItem> itemList = EllaTec.Codes.Pool.AsApplication.SwtTaskList.GetList();
				if (itemList != null && itemList.Count > 0)
				{
					siteIdList = itemList.Select(o => o.SiteId).ToList();
				}
				string url = EllaTec.Codes.Pool.SystemPara.Version_ServiceUrl + "/Compare.xml";
				//ЛёЕУЗўЮёЦїЩЯЕФАцБОаХЯЂ
				XmlReaderSettings settings = new XmlReaderSettings();
				// A document that contains a DTD makes the load throw, and the catch below logs
				// it.
				settings.DtdProcessing = DtdProcessing.Prohibit;
				settings.IgnoreWhitespace = true;
				XDocument doc;
				using (XmlReader reader = XmlReader.Create(url, settings))
				{
					doc = XDocument.Load(reader);
				}
				// Flattens elements at every depth. A later Version, UpdateText or interval
				// element overwrites an earlier one, but the first matching UpdateUrl element
				// wins.
				var docList = from e in doc.Descendants() where e.NodeType == System.Xml.XmlNodeType.Element select new { ElementName = e.Name.ToString(), ElementValue = e.Value };
				string version = ""; string updateText = ""; string updateUrl = "";
				int forceStartMinterval = 0; int forceStartMinterval_max = 0; int forceUpdate = 0;
				foreach (var item in docList)
				{
					if (item.ElementName == "Version")    //НоЃКетЪЧЗўЮёЦїЩЯАцБО
						version = item.ElementValue;
					if (item.ElementName == "UpdateText")
						updateText = item.ElementValue;
					if (item.ElementName == "forceStartMinterval")
						forceStartMinterval = BelnoRix.ToInt(item.ElementValue);
					if (item.ElementName == "forceStartMinterval_max")
						forceStartMinterval_max = BelnoRix.ToInt(item.ElementValue);
					if (item.ElementName == "ForceUpdate")
						forceUpdate = BelnoRix.ToInt(item.ElementValue);
					if (item.ElementName.StartsWith("UpdateUrl") && string.IsNullOrEmpty(updateUrl))
					{
						// Example: "UpdateUrlABC_DEF" becomes "_ABC_DEF_", and site id "abc123"
						// gives "_abc_", which is found. A site id shorter than three characters
						// makes Substring throw and ends the whole method through the catch.
						string siteId = item.ElementName.Replace("UpdateUrl", "_") + "_";
						foreach (string id in siteIdList)
						{
							if (siteId.ToLower().Contains("_" + id.Substring(0, 3).ToLower() + "_"))
							{
								updateUrl = item.ElementValue;
								break;
							}
						}
					}
				}

				// The newVersion check stops repeated polls from rescheduling the same version.
				// The -99 that CompareTo returns for a different number of parts is never greater
				// than 0, so it counts as no update.
				if (!string.IsNullOrEmpty(version) && CompareTo(version, Application.ProductVersion) > 0 && newVersion != version)
				{
					ErrorLog.AddLog(string.Format("VersionUpdate  LoadServerInfo {0} ---> {1}", version, Application.ProductVersion));
					newVersion = version;
					// Random.Next excludes its upper bound: with 10 and 30 the delay is 10–29
					// minutes. Equal bounds give exactly that value, and a maximum below the
					// minimum throws.
					EllaTec.Codes.Pool.SystemPara.Version_LoadUpdateRarTime = System.DateTime.Now.AddMinutes(new Random().Next(forceStartMinterval, forceStartMinterval_max));
					ErrorLog.AddLog("Version_LoadUpdateRarTime:" + EllaTec.Codes.Pool.SystemPara.Version_LoadUpdateRarTime.ToDateTimeFormat_YMDHMS_String());
					// Falls back to the UpdateText value when no UpdateUrl element matched a site.
					EllaTec.Codes.Pool.SystemPara.Version_UpdateUrl = (string.IsNullOrEmpty(updateUrl)) ? updateText : updateUrl;
					EllaTec.Codes.Pool.SystemPara.Version_ForceUpdate = (forceUpdate == 1);
					versionInfo = EllaTec.Codes.Http.HttpUtil.SendHttpGet(EllaTec.Codes.Pool.SystemPara.Version_ServiceUrl + "/SiteUpdateLog.txt", null, 3000);
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "LoadServerInfo");
			}
		}


		public static bool DownLoadUpdatePackage()
		{
			bool isdownload = false;
			try
			{
				string fileDownLoadFullPath = "";
				// Depends on VerifyServiceVersion having set Version_UpdateUrl first; with it
				// empty, nothing is downloaded and false is returned.
				bool isDownLoad = !string.IsNullOrEmpty(EllaTec.Codes.Pool.SystemPara.Version_UpdateUrl);
				if (isDownLoad)
				{
					string url = EllaTec.Codes.Pool.SystemPara.Version_UpdateUrl;
					fileDownLoadFullPath = Application.StartupPath + "/UpdateZip/AutoZoosLRepairSetup.exe";
					if (File.Exists(fileDownLoadFullPath))
					{
						// The old installer is removed before the request, so a failed download
						// leaves no file for VerifyNeedUpdate to offer.
						File.Delete(fileDownLoadFullPath);
					}
					HttpWebRequest req = (HttpWebRequest)HttpWebRequest.Create(url);
					// HttpWebRequest.Timeout is in milliseconds, so GetResponse may wait up to one
					// hour.
					req.Timeout = 3600000;
					HttpWebResponse res = (HttpWebResponse)req.GetResponse();
					Stream resStream = res.GetResponseStream();
					Stream fs = new FileStream(fileDownLoadFullPath, FileMode.Create);
					byte[] buf = new byte[1024];
					int len = 0;
					// Copies in 1024-byte chunks until Read returns 0 at the end of the stream.
					while ((len = resStream.Read(buf, 0, buf.Length)) > 0)
					{
						fs.Write(buf, 0, len);
					}
					fs.Close();
					resStream.Close();
					isdownload = true;
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "ЖдЗўЮёЦїЩЯЕФб№ЫЈЮФМўЪЧetgameX86.zipJjЪЧЯТдиЃЌЧыЯШЪЖЧѓетЮФМўШЁЯћвЛЯТЃЌдйжиаТЩњГЩясбЙЮФМў]");
			}
			// True only after the whole response was copied to disk.
			return isdownload;
		}


		/// <summary>
		/// Compares two dotted version strings part by part.
		/// </summary>
		/// <param name="v1"></param>
		/// <param name="v2"></param>
		/// <returns>
		/// -1: v1 is lower than v2
		/// 0 : both are equal
		/// 1 : v1 is higher than v2
		/// -99: the versions have a different number of parts
		/// </returns>
		private static int CompareTo(string v1, string v2)
		{
			// Stays -99 when the two strings split into different numbers of parts.
			int result = -99;
			string[] v1a = v1.Split('.');
			string[] v2b = v2.Split('.');

			// Example: "1.2.10" against "1.2.9" gives 0, then 0, then 10 > 9, so the result is 1.
			// "1.2" against "1.2.0" gives -99.
			bool equal = v1a.Length == v2b.Length;
			if (equal)
			{
				for (int i = 0; i < v1a.Length; i++)
				{
					// A part that is not a number makes Convert.ToInt32 throw; when called from
					// VerifyServiceVersion, its catch logs the error.
					int v1i = Convert.ToInt32(v1a[i]);
					int v2i = Convert.ToInt32(v2b[i]);


					if (v1i == v2i)
					{
						result = 0;
						continue;
					}
					else if (v1i > v2i)
					{
						result = 1;
						break;
					}
					else
					{
						result = -1;
						break;
					}
				}
			}
			// Split always returns at least one part, so strings with the same number of parts run
			// the loop at least once and yield 0, 1 or -1.
			return result;
		}
	}
}
