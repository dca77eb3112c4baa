/*
 * Restores the main window's saved position and size for the current account on load. It maximizes
 * instead when no layout is stored, when the saved state is not normal, when the saved top-left
 * corner lies off the primary screen, or when loading throws. A timer tick adds a message through
 * DaoACT_COMMON.O_AddMsg, but only when sync tasks exist and no chat is active. When the form
 * moves onto a different monitor, that monitor's stored layout resizes it and sets the embedded
 * browser's zoom, with currentScreen tracking the monitor last applied.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.ScreenLayout;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec
{
	public partial class frmMain : global::Net.HtmlUI.HtmlUIForm
	{
		/// <summary>
		/// Only the top-left corner is tested, and the edges count as inside. With a working area
		/// spanning X 0 to 1920, X=1920 is inside and X=1921 is outside.
		/// </summary>
		private bool IsOutOfScreen(Point point)
		{
			Screen screen = Screen.PrimaryScreen;
			if (point.X < screen.WorkingArea.Left)
			{
				return true;
			}
			if (point.X > screen.WorkingArea.Right)
			{
				return true;
			}
			if (point.Y < screen.WorkingArea.Top)
			{
				return true;
			}
			return point.Y > screen.WorkingArea.Bottom;
		}

		private void CenterToWorkingArea()
		{
			Rectangle rectangle = Screen.PrimaryScreen.WorkingArea;
			// The working area's Left and Top offsets are ignored. A 1920x1040 area and an 800x600
			// form give the location (560, 220).
			int x = rectangle.Width / 2 - this.Width / 2;
			int y = rectangle.Height / 2 - this.Height / 2;
			this.Location = new Point(x, y);
		}

		private void frmMain_Load(object sender, EventArgs e)
		{
			try
			{
				FormLayoutInfo layoutInfo = ScreenLayoutUtil.GetConfig(AsApplication.UserInfo.AccountSiteID, AsApplication.UserInfo.AccountUserID);
				if (layoutInfo == null)
				{
					this.WindowState = FormWindowState.Maximized;
					ErrorLog.AddLog("");
				}
				else if (!layoutInfo.IsNormal)
				{
					this.WindowState = FormWindowState.Maximized;
					ErrorLog.AddLog("");
				}
				else if (IsOutOfScreen(new Point(layoutInfo.FormLeft, layoutInfo.FormTop)))
				{
					this.WindowState = FormWindowState.Maximized;
					ErrorLog.AddLog("");
				}
				else
				{
					this.StartPosition = FormStartPosition.Manual;
					this.WindowState = FormWindowState.Normal;
					this.Size = new Size(layoutInfo.FormWidth, layoutInfo.FormHeight);
					this.Location = new Point(layoutInfo.FormLeft, layoutInfo.FormTop);
					ErrorLog.AddLog("");
				}
				// timer3 starts only if sync tasks are already queued when the form loads.
				if (AsApplication.SwtTaskList.GetList().Count > 0)
				{
					timer3.Enabled = true;
					ErrorLog.AddLog("");
				}
			}
			catch (Exception ex)
			{
				// The stored layout for this account is deleted, so the next load takes the
				// no-layout branch.
				ErrorLog.AddErrorLog(ex, "");
				this.WindowState = FormWindowState.Maximized;
				ScreenLayoutUtil.DelConfig(AsApplication.UserInfo.AccountSiteID, AsApplication.UserInfo.AccountUserID);
				ErrorLog.AddLog("");
			}
		}

		private void syncTimer_Tick(object sender, EventArgs e)
		{
			if (AsApplication.SwtTaskList.GetList().Count == 0)
			{
				return;
			}
			try
			{
				EnumChatState[] states = new EnumChatState[3]
				{
					EnumChatState.Chating,
					EnumChatState.Visiting,
					EnumChatState.WaitResponse
				};
				// Any chat in one of these three states skips the tick, so a message is added only
				// while every chat is idle.
				int count = AsApplication.ChatList.GetCountByExpression((ModChatItem item) => states.Contains(item.Status));
				if (count != 0)
				{
					return;
				}
				string companyId = AsApplication.UserInfo.AccountSiteID;
				string userId = AsApplication.UserInfo.AccountUserID;
				ModSwtPoolSyncItem syncItem = AsApplication.SwtTaskList.Get(companyId, userId);
				if (syncItem == null)
				{
					return;
				}
				string content = "";
				string result = DaoACT_COMMON.O_AddMsg(companyId, userId, "", content + DateTime.Now.ToString(""), -8);
				ErrorLog.AddLog("" + result);
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "");
			}
		}

		private void frmMain_LocationChanged(object sender, EventArgs e)
		{
			try
			{
				// Per-screen layouts apply only in DPI-awareness mode 2 (per monitor, as in
				// frmLogin_Move) and with more than one monitor.
				if (AsApplication.SystemSettingInfo.GlobalParaSetting_DpiAwareness != 2 || Screen.AllScreens.Length < 2)
				{
					return;
				}
				Screen screen = Screen.FromControl(this);
				// Screens are compared by DeviceName, so currentScreen must already hold a screen
				// before the first move.
				if (screen.DeviceName != currentScreen.DeviceName)
				{
					ApplyScreenLayout(screen);
					currentScreen = screen;
				}
				Size size = this.Size;
				// If the form is larger than the new working area in either dimension, it falls
				// back to MinimumSize.
				if (size.Width > currentScreen.WorkingArea.Width || size.Height > currentScreen.WorkingArea.Height)
				{
					this.Size = this.MinimumSize;
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "");
			}
		}

		private void ApplyScreenLayout(Screen screen)
		{
			try
			{
				FormLayoutInfo layoutInfo = AsApplication.psScreenLayout[screen.DeviceName];
				if (layoutInfo == null)
				{
					// A null entry leaves both the size and the zoom unchanged.
					return;
				}
				this.Size = new Size(layoutInfo.FormWidth, layoutInfo.FormHeight);
				// Zoom is applied only to a live browser, and NotifyScreenInfoChanged follows it
				// so the browser picks up the new screen metrics.
				if (this.Chromium != null && !this.Chromium.IsDisposed)
				{
					this.Chromium.BrowserHost.ZoomLevel = layoutInfo.CefZoomLevel;
					this.Chromium.BrowserHost.NotifyScreenInfoChanged();
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "");
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
