/*
 * Static pass-through helpers for frmMain. Each one casts its object-typed arguments to a concrete
 * type: Windows Forms, expression trees, reflection, resources, or the application's layout and
 * model types. It then performs exactly one property read, property write, event subscription or
 * library call on that object. No helper keeps state or calls another, so their order is set only
 * by the wrapped API, such as pairing SuspendLayout with ResumeLayout. NoInlining keeps every
 * helper a distinct method at run time. A wrong argument type throws InvalidCastException at the
 * cast, and a null target throws NullReferenceException at the member access.
 */
using Net.HtmlUI;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq.Expressions;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using EllaTec.Codes.Common.ScreenLayout;
using EllaTec.Codes.DingZhi.ZENNETEC;
using EllaTec.Codes.DingZhi.PELVIFEN;
using EllaTec.Codes.Model.Mod;
using EllaTec.Properties;

namespace EllaTec
{
	public partial class frmMain : HtmlUIForm
	{
		/// <summary>
		/// Reads the window-class style bits from a CreateParams. A caller can OR extra bits into
		/// this value and write the result back with SetClassStyle.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetClassStyle(object a)
		{
			return ((CreateParams)a).ClassStyle;
		}
		/// <summary>
		/// CreateParams is a class, so the new style is seen by every holder of this same instance,
		/// including the code that later creates the window handle.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetClassStyle(object a, int c)
		{
			((CreateParams)a).ClassStyle = c;
		}
		/// <summary>
		/// Builds a ParameterExpression of type a; the name in c may be null, which gives an
		/// unnamed parameter.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateParameterExpression(Type a, object c)
		{
			return Expression.Parameter(a, (string)c);
		}
		/// <summary>
		/// Returns a MethodBase. CreatePropertyExpression and CreateCallExpression cast it to
		/// MethodInfo, so a constructor handle here would fail those casts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetMethodFromHandle(RuntimeMethodHandle a)
		{
			return MethodBase.GetMethodFromHandle(a);
		}
		/// <summary>
		/// The MethodInfo must be a property accessor, or Expression.Property throws
		/// ArgumentException; pass a null instance for a static property.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreatePropertyExpression(object a, object c)
		{
			return Expression.Property((Expression)a, (MethodInfo)c);
		}
		/// <summary>
		/// The argument array in e must match the method's parameters in count and assignable
		/// types, or Expression.Call throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateCallExpression(object a, object c, object e)
		{
			return Expression.Call((Expression)a, (MethodInfo)c, (Expression[])e);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCacheAccount(object a, object c)
		{
			return PELVIFENBusinessUtil.GetCacheAccount((string)a, (string)c);
		}
		/// <summary>
		/// The helper's name differs from the method it forwards to; the string is passed and the
		/// bool returned unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsLanvoZa(object a)
		{
			return ZENNETECBusinessUtil.IsLvChongChong((string)a);
		}
		/// <summary>
		/// Argument order is kept as given: two strings, then the form whose layout is stored.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetScreenLayoutConfig(object a, object c, object e)
		{
			ScreenLayoutUtil.SetConfig((string)a, (string)c, (Form)e);
		}
		/// <summary>
		/// The Screen[] comes back boxed as object and must be cast back before indexing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetAllScreens()
		{
			return Screen.AllScreens;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetControlWidth(object a)
		{
			return ((Control)a).Width;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetControlHeight(object a)
		{
			return ((Control)a).Height;
		}
		/// <summary>
		/// The result is fed to IsScreenPrimary, GetFormLeft and GetFormTop, which all cast it to
		/// FormLayoutInfo; a null result makes those helpers throw.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetScreenLayoutConfig(object a, object c)
		{
			return ScreenLayoutUtil.GetConfig((string)a, (string)c);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsScreenPrimary(object a)
		{
			return ((FormLayoutInfo)a).ScreenPrimary;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetWindowState(object a, FormWindowState c)
		{
			((Form)a).WindowState = c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetFormLeft(object a)
		{
			return ((FormLayoutInfo)a).FormLeft;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetFormTop(object a)
		{
			return ((FormLayoutInfo)a).FormTop;
		}
		/// <summary>
		/// StartPosition is used only when the form is first shown, so setting it later has no
		/// visible effect.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetStartPosition(object a, FormStartPosition c)
		{
			((Form)a).StartPosition = c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DeleteScreenLayoutConfig(object a, object c)
		{
			ScreenLayoutUtil.DelConfig((string)a, (string)c);
		}
		/// <summary>
		/// The value in a must be assignable to type c, otherwise Expression.Constant throws
		/// ArgumentException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateConstantExpression(object a, Type c)
		{
			return Expression.Constant(a, c);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetFieldFromHandle(RuntimeFieldHandle a)
		{
			return FieldInfo.GetFieldFromHandle(a);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object CreateFieldExpression(object a, object c)
		{
			return Expression.Field((Expression)a, (FieldInfo)c);
		}
		/// <summary>
		/// Returns the monitor's device name string, which tells monitors apart where an index from
		/// AllScreens alone would not.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetScreenDeviceName(object a)
		{
			return ((Screen)a).DeviceName;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static bool IsControlDisposed(object a)
		{
			return ((Control)a).IsDisposed;
		}
		/// <summary>
		/// Casts to frmMain rather than Form because Dispose(bool) is protected and reachable only
		/// from inside this class; true also releases managed resources.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DisposeForm(object a, bool c)
		{
			((frmMain)a).Dispose(c);
		}
		/// <summary>
		/// Same body as SuspendFormLayout; each suspend must be matched by a ResumeLayout call,
		/// because WinForms counts nested suspends.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SuspendControlLayout(object a)
		{
			((Control)a).SuspendLayout();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SuspendFormLayout(object a)
		{
			((Control)a).SuspendLayout();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetNotifyIconContextMenu(object a, object c)
		{
			((NotifyIcon)a).ContextMenuStrip = (ContextMenuStrip)c;
		}
		/// <summary>
		/// ResourceManager.GetObject returns null when no resource has that name, so callers must
		/// cope with null before casting.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetResourceObject(object a, object c)
		{
			return ((ResourceManager)a).GetObject((string)c);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetNotifyIconText(object a, object c)
		{
			((NotifyIcon)a).Text = (string)c;
		}
		/// <summary>
		/// Uses += to subscribe; calling this twice with the same handler makes it run twice per
		/// double-click.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddNotifyIconDoubleClick(object a, object c)
		{
			((NotifyIcon)a).DoubleClick += (EventHandler)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddNotifyIconMouseClick(object a, object c)
		{
			((NotifyIcon)a).MouseClick += (MouseEventHandler)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddNotifyIconMouseMove(object a, object c)
		{
			((NotifyIcon)a).MouseMove += (MouseEventHandler)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetImageScalingSize(object a, Size c)
		{
			((ToolStrip)a).ImageScalingSize = c;
		}
		/// <summary>
		/// Returns the live item collection, which AddToolStripItems then fills in one AddRange
		/// call.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetToolStripItems(object a)
		{
			return ((ToolStrip)a).Items;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddToolStripItems(object a, object c)
		{
			((ToolStripItemCollection)a).AddRange((ToolStripItem[])c);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlName(object a, object c)
		{
			((Control)a).Name = (string)c;
		}
		/// <summary>
		/// Sets the control's outer size, border included; SetClientSize is the helper to use when
		/// only the inner area should be sized.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlSize(object a, Size c)
		{
			((Control)a).Size = c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetOnlineImage()
		{
			return Resources.state_online;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetItemImage(object a, object c)
		{
			((ToolStripItem)a).Image = (Image)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetItemName(object a, object c)
		{
			((ToolStripItem)a).Name = (string)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetItemSize(object a, Size c)
		{
			((ToolStripItem)a).Size = c;
		}
		/// <summary>
		/// Tag accepts any object with no cast, so click handlers can read back whatever was stored
		/// here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetItemTag(object a, object c)
		{
			((ToolStripItem)a).Tag = c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetItemText(object a, object c)
		{
			((ToolStripItem)a).Text = (string)c;
		}
		/// <summary>
		/// Uses +=, so every call adds another subscription of the handler.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddItemClick(object a, object c)
		{
			((ToolStripItem)a).Click += (EventHandler)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetBusyImage()
		{
			return Resources.state_busy;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLeaveImage()
		{
			return Resources.state_leave;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetItemToolTipText(object a, object c)
		{
			((ToolStripItem)a).ToolTipText = (string)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetLogoutImage()
		{
			return Resources.state_logout;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCheckoutImage()
		{
			return Resources.state_checkout;
		}
		/// <summary>
		/// Interval is in milliseconds and must be greater than zero, or the Timer throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTimerInterval(object a, int c)
		{
			((System.Windows.Forms.Timer)a).Interval = c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddTimerTick(object a, object c)
		{
			((System.Windows.Forms.Timer)a).Tick += (EventHandler)c;
		}
		/// <summary>
		/// Together with AutoScaleMode this sets the scale factor, which is the current dimensions
		/// divided by these design dimensions. For example, 6x13 at design time on a system that
		/// reports 7x15 scales width by about 1.17 and height by about 1.15.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetAutoScaleDimensions(object a, SizeF c)
		{
			((ContainerControl)a).AutoScaleDimensions = c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetAutoScaleMode(object a, AutoScaleMode c)
		{
			((ContainerControl)a).AutoScaleMode = c;
		}
		/// <summary>
		/// ClientSize excludes the border and title bar, so the outer window ends up larger than
		/// this value.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetClientSize(object a, Size c)
		{
			((Form)a).ClientSize = c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormIcon(object a, object c)
		{
			((Form)a).Icon = (Icon)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormMargin(object a, Padding c)
		{
			((Form)a).Margin = c;
		}
		/// <summary>
		/// Same body as SetControlName; it sets Control.Name, not the window caption.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetFormName(object a, object c)
		{
			((Control)a).Name = (string)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetShowIcon(object a, bool c)
		{
			((Form)a).ShowIcon = c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetControlText(object a, object c)
		{
			((Control)a).Text = (string)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddFormClosing(object a, object c)
		{
			((Form)a).FormClosing += (FormClosingEventHandler)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddFormClosed(object a, object c)
		{
			((Form)a).FormClosed += (FormClosedEventHandler)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddFormLoad(object a, object c)
		{
			((Form)a).Load += (EventHandler)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddFormShown(object a, object c)
		{
			((Form)a).Shown += (EventHandler)c;
		}
		/// <summary>
		/// LocationChanged and Move (wired by AddMove) are both raised for the same position
		/// change, so a handler on both runs twice.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddLocationChanged(object a, object c)
		{
			((Control)a).LocationChanged += (EventHandler)c;
		}
		/// <summary>
		/// SizeChanged and Resize (wired by AddResize) likewise both fire on one size change.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddSizeChanged(object a, object c)
		{
			((Control)a).SizeChanged += (EventHandler)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddMove(object a, object c)
		{
			((Control)a).Move += (EventHandler)c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AddResize(object a, object c)
		{
			((Control)a).Resize += (EventHandler)c;
		}
		/// <summary>
		/// The bool chooses whether pending layout runs immediately on resume (true) or waits for
		/// the next layout pass (false).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeControlLayout(object a, bool c)
		{
			((Control)a).ResumeLayout(c);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void ResumeFormLayout(object a, bool c)
		{
			((Control)a).ResumeLayout(c);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetTopMost(object a, bool c)
		{
			((Form)a).TopMost = c;
		}
		/// <summary>
		/// Process.GetCurrentProcess returns a new Process component each call, which
		/// GetMainWindowHandle then reads.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetCurrentProcess()
		{
			return Process.GetCurrentProcess();
		}
		/// <summary>
		/// MainWindowHandle is IntPtr.Zero when the process has no visible main window.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static IntPtr GetMainWindowHandle(object a)
		{
			return ((Process)a).MainWindowHandle;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetVisible(object a, bool c)
		{
			((Control)a).Visible = c;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void SetItemEnabled(object a, bool c)
		{
			((ToolStripItem)a).Enabled = c;
		}
		/// <summary>
		/// LoginStatus is a plain int, so callers compare it against numeric values themselves.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetLoginStatus(object a)
		{
			return ((ModLoginUserInfo)a).LoginStatus;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetEvmelioLogo()
		{
			return Resources.evmelio_logo;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetSelritraLogo()
		{
			return Resources.selritra_logo;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static int GetPoolSyncState(object a)
		{
			return ((ModSwtPoolSyncItem)a).State;
		}
		/// <summary>
		/// Environment.NewLine is "\r\n" on Windows, the platform this Forms code runs on.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static object GetNewLine()
		{
			return Environment.NewLine;
		}
	}
}
