/*
 * Starts the desktop client. Chromium is initialized first, and nothing else runs unless that
 * succeeds. Launch settings are then loaded into SystemPara and the licence data is checked, which
 * can set SystemPara.Error. If no error is set, the local launch database and its table are
 * prepared. Finally the embedded "app" scheme is registered and frmMain is run.
 */
using System;
using System.Windows.Forms;
using ObviNor.Common;
using Chromium;
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Web;
using ObviNor.Model;

using System.Reflection;
using Net.HtmlUI;

namespace ObviNor
{
	static class Program
	{
		/// <summary>
		/// 应用程序的主入口点。
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			// Both callbacks passed to the initializer are empty, so only its boolean result
			// matters; false ends Main without a window.
			if (HtmlUILauncher.InitializeChromium(
				 (arguments) =>
				 {
				 },
				(arguments) =>
				{
				}))
			{
				// InitData is assigned before argument parsing, so it exists even when parsing
				// throws and only a message box is shown.
				PublicData.Instance.InitData = new FastAppInitData();
				try
				{
					//从Launch接受参数
					if (args == null || args.Length == 0)
					{
						// With no arguments, fixed defaults are used and the licence block below
						// is skipped entirely.
						SystemPara.Siteid = "<site-id>";
						SystemPara.SN = "<serial-number>";
						SystemPara.UserName = "示例医院";
						SystemPara.SwtArchivesServerurl = "";
					}
					if (args.Length != 0)
					{
						// The payload in args[1] is decrypted with SystemPara.Key, URL-decoded,
						// then parsed as JSON. A missing key makes the indexer return null and
						// ToString throw, which lands in the outer catch.
						JObject Po = JObject.Parse(HttpUtility.UrlDecode(LrPoint.DeString(args[1], SystemPara.Key)));
						SystemPara.Siteid = Po["siteid"].ToString();
						SystemPara.SN = Po["sn"].ToString();
						SystemPara.SendappId = Po["sendappid"].ToString();
						SystemPara.UserName = Po["from"].ToString();
						SystemPara.ErrorPath = Po["error"].ToString().Trim();
						// Only the exact lowercase text "true" enables this flag.
						SystemPara.CDNHTTP = Po["cdnhttp"].ToString() == "true";
						SystemPara.SWT_SERVER_HOST = Po["SWT_SERVER_HOST"].ToString();
						SystemPara.CustomerTypeList = JsonConvert.DeserializeObject<List<CustomerColorType>>(Po["CustomerTypeList"].ToString());
						SystemPara.SwtArchivesServerurl = Po["SwtArchivesServerurl"].ToString();

						// Without a Medicinestation entry no licence check happens and Error keeps
						// its prior value.
						if (Po["Medicinestation"] != null)
						{
							try
							{
								string sqarrbay = Po["Medicinestation"].ToString();
								if (sqarrbay.Length > 0)
								{
									JObject Jcy = JObject.Parse(sqarrbay);
									if (Jcy.Count > 0)
									{
										// This value comes from the outer payload Po, not from the
										// Medicinestation object Jcy.
										int isMfjgMzfz = Convert.ToInt32(Po["isMfjgMzfz"].ToString());//1.报到即挂号    0.分诊再挂号
										int isjk = Convert.ToInt32(Jcy["isjk"].ToString());
										//0表示不展示页面  1表示展示
										SystemPara.CompanyMsxTime = Jcy["expdate"].ToString();
										if (isMfjgMzfz == 0)
										{
											SystemPara.Error = "死程序卡单";
										}
										// The checks run in order and each overwrites Error. For
										// example, isMfjgMzfz 0 with a past expdate ends as
										// "单位许可码已过期", so the marker test below does not clear it.
										if (DateTime.Now > Convert.ToDateTime(Jcy["expdate"].ToString()))
										{
											SystemPara.Error = "单位许可码已过期";
										}

										if (isjk == 0)
										{ 
											SystemPara.Error = "单位许可码已过期";
										}

									}
									else
									{
										SystemPara.Error = "单位许可码已过期";
									}
								}
								else
								{
									SystemPara.Error = "单位许可码已过期";
								}
								//遇到错误码区分过期与死函数卡单
								if (SystemPara.Error.StartsWith("死程序卡单"))
								{
									SystemPara.BisSuccessOpenFunction = Po["isMfjgMzfz"].ToString();

									SystemPara.Error = "";

								}
							}
							catch (Exception up)
							{
								// Any parse or conversion failure in the licence data, such as a
								// bad date, is not treated as expiry: the function flag becomes
								// "0" and Error is cleared.
								SystemPara.BisSuccessOpenFunction = "0";
								SystemPara.Error = "";
							}
						}

					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
				#region 路径存储
				// Database setup runs only without an error; with an error the form still opens
				// below.
				if (SystemPara.Error.Length == 0)
				{
					//读取系统数据文件路径
					string DbPath = @"\..\LRDatabase\LRLunch.db";

					//判断文件是否存在
					if (PublicClass.CheckDbFile(SystemPara.Siteid, DbPath, "", "Error"))
					{
					}

					else
					{
						// A failed file check ends Main before any window is shown.
						return;
					}

					//判断表是否存在
					try
					{
						string lruchdbPath = "create table TordeLioLunchDbPath(id INTEGER PRIMARY KEY AUTOINCREMENT,Siteid varchar(50),SN varchar(50),ProcessId varchar(50),PId varchar(50),PName varchar(50),DbPath varchar(250),TaskCode binary(32),Task varchar(250));";
						string TordeLioDataPath = PublicClass.GetTordeLioDataPath("Node");
						// The table is created only if missing, so repeated launches don't fail on
						// an existing table.
						if (!PublicClass.CheckExistsTable(TordeLioDataPath, "TordeLioLunchDbPath"))
						{
							PublicClass.NewTable(TordeLioDataPath, lruchdbPath);
						}
					}
					catch (Exception ex)
					{
						return;
					}

				}
				#endregion
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);

				// The scheme is registered before frmMain is created so its pages can resolve
				// resources from this assembly.
				HtmlUILauncher.RegisterEmbeddedScheme(Assembly.GetExecutingAssembly(), "app");

				Application.Run(new frmMain());
			}
		}

	}
}
