/*
 * Hosts a Chromium browser in the main window and connects it to native features and to another
 * application. Script-bound handlers copy text, open links and send authorization data back into
 * the page by running script. When the form is first shown it sends a start notice and three data
 * requests through AppSendParaUtil. The replies arrive as WM_COPYDATA messages, which WndProc
 * decodes and either stores in PublicData or passes to the page, matching each reply by the same
 * type text used in its request. Closing the form sends a matching notice, and most strings are
 * looked up through GetText by numeric id.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Web;
using System.Windows.Forms;
using Chromium;
using Chromium.Event;
using Chromium.Remote.Event;
using ObviNo.Codes.Common;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using static DorreBex.Code.BelnoRix;
using BelnoRix = DorreBex.Code.BelnoRix;
namespace ObviNo
{
	public partial class frmMain : HtmlUIForm
	{
		public void CopentyCont(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			// Exactly one argument is accepted; any other count runs an error script in the main
			// page and stops.
			if(e.Arguments.Length != 1)
			{
				ExecuteJavascript(GetText(534));
				return;
			}
			string text = e.Arguments[0].ToString();
			try
			{
				// Passing true keeps the copied text on the clipboard after the process exits; the
				// frame script that runs next differs for success and for a thrown exception.
				Clipboard.SetDataObject(text, true);
				this.Chromium.Browser.GetFrame(GetText(274)).ExecuteJavaScript(GetText(590));
			}
			catch(Exception)
			{
				this.Chromium.Browser.GetFrame(GetText(274)).ExecuteJavaScript(GetText(680));
			}
		}

		public void OpenBrowser(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			if(e.Arguments.Length != 1)
			{
				ExecuteJavascript(GetText(534));
				return;
			}
			string text = e.Arguments[0].ToString();
			try
			{
				ObviNo.Codes.Common.PublicClass.OpenBrowser(text);
			}
			catch(Exception)
			{
				this.Chromium.Browser.GetFrame(GetText(274)).ExecuteJavaScript(GetText(770));
			}
		}

		private void RequestHandler_OnResourceResponse(object sender, CfxOnResourceResponseEventArgs e)
		{
			// The script runs only for responses whose URL starts with the looked-up prefix and
			// whose status is 200, so failed or redirected loads are ignored.
			if(e.Request.Url.StartsWith(GetText(870)) && e.Response.Status == 200)
			{
				this.Chromium.Browser.GetFrame(GetText(274)).ExecuteJavaScript(GetText(998));
			}
		}

		private void ContextMenuHandler_OnBeforeContextMenu(object sender, CfxOnBeforeContextMenuEventArgs e)
		{
			// Clearing removes every default Chromium entry, so the menu shows only the items
			// added below, or nothing.
			e.Model.Clear();
			if(ObviNo.Codes.AsApplication.IsDebug)
			{
				if(e.Model.Count > 0)
				{
					e.Model.AddSeparator();
				}
				e.Model.AddItem(300003, GetText(1154));
			}
			// The comparison lower-cases only the source URL, so the prefix text must itself be
			// lower case to match.
			if(e.Params.MediaType == CfxContextMenuMediaType.Image && e.Params.SourceUrl.ToLower().StartsWith(GetText(1166)))
			{
				e.Model.AddItem(300004, GetText(1232));
			}
		}

		private void ContextMenuHandler_OnContextMenuCommand(object sender, CfxOnContextMenuCommandEventArgs e)
		{
			try
			{
				int commandId = e.CommandId;
				// These ids must match the ones given to AddItem in
				// ContextMenuHandler_OnBeforeContextMenu.
				if(commandId == 300003)
				{
					ShowDevTools();
				}
				else if(commandId == 300004)
				{
					NetUtil.OpenBrowser(e.Params.SourceUrl);
				}
			}
			catch(Exception ex)
			{
				ErrorLog.AddErrorLog(ex, GetText(1244));
			}
		}

		private void GetAuthMaxTime(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			PublicData.isSitePastDue = false;
			JObject jobject = (JObject)PublicData.JoAuthInfo;
			string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			string maxDate = jobject[GetText(1272)].ToObjectString();
			// An empty expiry is replaced with yesterday's date, so it always fails the check
			// below and marks the site past due; for example, a run on the 10th parses as the 9th,
			// which is earlier than now.
			if(BelnoRix.IsEmpty(maxDate))
			{
				maxDate = DateTime.Now.AddDays(-1.0).ToString(GetText(1298));
			}
			DateTime dateTime = DateTime.Parse(maxDate);
			if(dateTime < DateTime.Now)
			{
				maxDate = GetText(1322);
				PublicData.isSitePastDue = true;
			}
			// JObject.Add throws if the property already exists on the object.
			jobject.Add(GetText(1344), maxDate);
			jobject.Add(GetText(1356), PublicData.SiteID);
			jobject.Add(GetText(1372), version);
			jobject.Add(GetText(1390), PublicData.IsAdmin);
			ExecuteJavascript(GetText(1408) + (jobject == null ? null : jobject.ToString()) + GetText(1446));
		}

		private void frmMain_Load(object sender, EventArgs e)
		{
		}

		private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
		{
		}

		protected override void WndProc(ref Message m)
		{
			// 74 is the Windows WM_COPYDATA message, which is used to receive replies to the
			// requests sent in frmMain_Shown.
			if(m.Msg == 74)
			{
				ImportFromDLL.COPYDATASTRUCT copyData = (ImportFromDLL.COPYDATASTRUCT)m.GetLParam(typeof(ImportFromDLL.COPYDATASTRUCT));
				try
				{
					// The payload is decoded and then URL-decoded before JSON parsing, and its
					// content field is parsed again as a separate JSON object.
					JObject message = JObject.Parse(HttpUtility.UrlDecode(LrPoint.DeString(copyData.lpData, GetText(1452), 0)));
					JObject content = BelnoRix.ToJObject(message[GetText(1486)].ToObjectString(), true);
					string type = content[GetText(1504)].ToString();
					string data = content[GetText(1520)].ToString();
					// Each branch has its own try block, so a malformed reply of one type is
					// logged without affecting the others.
					if(type == GetText(1584))
					{
						try
						{
							JObject result = JObject.Parse(data);
							PublicData.Operators = result[GetText(1774)].ToObjectString();
						}
						catch(Exception ex)
						{
							ErrorLog.AddErrorLog(ex, GetText(1584));
						}
					}
					else if(type == GetText(1630))
					{
						try
						{
							JObject result = JObject.Parse(data);
							ExecuteJavascript(GetText(1796) + result.ToString() + GetText(1446));
						}
						catch(Exception ex)
						{
							ErrorLog.AddErrorLog(ex, GetText(1630));
						}
					}
					else if(type == GetText(1690))
					{
						try
						{
							JObject result = BelnoRix.ToJObject(data, true);
							if(BelnoRix.ToBool(result[GetText(1866)]))
							{
								PublicData.TagInfo = BelnoRix.ToJObject(result[GetText(1884)].ToObjectString(), false);
							}
							else
							{
								ErrorLog.AddLog(GetText(1902) + data);
							}
						}
						catch(Exception ex)
						{
							ErrorLog.AddErrorLog(ex, GetText(1902) + data);
						}
					}
					else if(type == GetText(1732))
					{
						try
						{
							JObject result = BelnoRix.ToJObject(data, true);
							if(BelnoRix.ToBool(result[GetText(1866)]))
							{
								PublicData.ChatTypeInfo = BelnoRix.ToJArray(result[GetText(1966)].ToObjectString(), true);
							}
							else
							{
								ErrorLog.AddLog(GetText(1902) + data);
							}
						}
						catch(Exception ex)
						{
							ErrorLog.AddErrorLog(ex, GetText(1994) + data);
						}
					}
					// A handled copy-data message returns without reaching base.WndProc; if it
					// fails to parse, the outer catch logs the error and the message then falls
					// through to base handling.
					return;
				}
				catch(Exception ex)
				{
					ErrorLog.AddErrorLog(ex, GetText(2038));
				}
			}
			else if(m.Msg == ImportFromDLL.WM_MOVE)
			{
				// Telling the browser host that a move has started lets Chromium update the
				// position of its popups and overlays.
				if(this.Chromium.BrowserHost != null)
				{
					this.Chromium.BrowserHost.NotifyMoveOrResizeStarted();
				}
			}
			try
			{
				base.WndProc(ref m);
			}
			catch(Exception ex)
			{
				ErrorLog.AddErrorLog(ex, GetText(2062));
			}
		}

		private void frmMain_Shown(object sender, EventArgs e)
		{
			try
			{
				IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;
				PublicData.CurrentAppid = handle.ToString();
				// If the process handle is empty or matches the stored text, the window is found
				// by its title instead, which is the same text InitializeComponent assigns to
				// Text.
				if(PublicData.CurrentAppid == GetText(2080) || BelnoRix.IsEmpty(PublicData.CurrentAppid))
				{
					handle = ImportFromDLL.FindWindow(null, GetText(524));
					PublicData.CurrentAppid = handle.ToString();
				}
				JObject startInfo = new JObject();
				startInfo[GetText(1356)] = PublicData.SiteID;
				startInfo[GetText(2086)] = PublicData.UserID;
				startInfo[GetText(2102)] = GetText(2120);
				startInfo[GetText(2146)] = (int)Process.GetCurrentProcess().MainWindowHandle;
				AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, GetText(2162), startInfo.ToString(Formatting.None));
				JObject jobject = new JObject();
				jobject.Add(GetText(1356), PublicData.SiteID);
				jobject.Add(GetText(2086), PublicData.UserID);
				// The last argument of each request is the type text that WndProc compares against
				// when the reply comes back.
				AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, GetText(2196), jobject.ToString(Formatting.None), GetText(1584));
				AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, GetText(2224), jobject.ToString(Formatting.None), GetText(1732));
				AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, GetText(2250), jobject.ToString(Formatting.None), GetText(1690));
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}

		private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
		{
			JObject jobject = new JObject();
			jobject.Add(GetText(1356), PublicData.SiteID);
			jobject.Add(GetText(2086), PublicData.UserID);
			jobject.Add(GetText(2102), GetText(2120));
			// The closing notice carries the same site, user and fixed field as the start notice
			// sent in frmMain_Shown.
			AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, GetText(2274), jobject.ToString(Formatting.None));
		}

		public JObject SelectLocalImage()
		{
			JObject jobject = new JObject();
			string value = GetText(2080);
			// Both returned fields keep their initial values if the dialog is cancelled or reading
			// the image throws.
			string empty = "";
			try
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Title = GetText(2310);
				openFileDialog.Filter = GetText(2328);
				if(openFileDialog.ShowDialog() == DialogResult.OK)
				{
					empty = openFileDialog.FileName;
					// GetBase64Image returns the encoded image and writes a second value through
					// its out parameter; both are placed into the result object.
					empty = ImageUtil.GetBase64Image(empty, out value);
				}
			}
			catch(Exception ex)
			{
				ErrorLog.AddErrorLog(ex, GetText(2386));
			}
			jobject.Add(GetText(2424), empty);
			jobject.Add(GetText(2444), value);
			return jobject;
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets up the form's size and icon and hooks up its lifecycle events; the window starts
		/// maximized and cannot be resized below 1229 by 706.
		/// </summary>
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMain));
			SuspendLayout();
			AutoScaleDimensions = new SizeF(8f, 15f);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new Size(1540, 706);
			Icon = (Icon)resources.GetObject(GetText(2464));
			Margin = new Padding(3, 2, 3, 2);
			MinimumSize = new Size(1229, 706);
			Name = GetText(2488);
			StartPosition = FormStartPosition.CenterScreen;
			Text = GetText(524);
			WindowState = FormWindowState.Maximized;
			FormClosing += frmMain_FormClosing;
			FormClosed += frmMain_FormClosed;
			Load += frmMain_Load;
			Shown += frmMain_Shown;
			ResumeLayout(false);
		}

		/// <summary>
		/// Returns the string stored under the given id, casting the lookup result to string.
		/// </summary>
		internal static string GetText(int id)
		{
			return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
		}
	}
}
