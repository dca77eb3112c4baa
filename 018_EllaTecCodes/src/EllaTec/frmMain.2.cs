/*
 * Sizes the main form and registers its global hotkeys. Each hotkey is bound to the form's handle
 * under a fixed id (500 for screenshot, 600 for force chat), with its modifier and key read from
 * the system settings.
 */
using System.Drawing;
using System.Windows.Forms;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using Dapper;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;
using System.Management;

namespace EllaTec
{
    public partial class frmMain : HtmlUIForm
    {
        public void SetMax()
        {
            isMaximized = true;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            Rectangle workingArea = Screen.GetWorkingArea(this);
            this.Size = new Size(workingArea.Width, workingArea.Height);
            this.Location = new Point(0, 0);
            // The working-area size set above is overwritten here, so the form ends up covering
            // the full primary screen bounds, taskbar area included.
            Rectangle screenBounds = Screen.PrimaryScreen.Bounds;
            this.Size = new Size(screenBounds.Width, screenBounds.Height);
        }


        public void RegisterScreenShotHotKey()
        {
            // Unregistering id 500 first lets this run again after the settings change, replacing
            // the earlier binding.
            HotKey.UnregisterHotKey(this.Handle, 500);
            HotKey.RegisterHotKey(this.Handle, 500, (HotKey.Modifiers)AsApplication.SystemSettingInfo.ScreenShotConfig.Add, (Keys)AsApplication.SystemSettingInfo.ScreenShotConfig.Key);

        }

        public void RegisterForceChatHotKey()
        {
            // A zero or negative key or modifier counts as not configured. Returning here leaves
            // any earlier binding under id 600 in place.
            if (AsApplication.SystemSettingInfo.ForceChatConfig.Key <= 0 || AsApplication.SystemSettingInfo.ForceChatConfig.Add <= 0)
            {
                return;
            }
            HotKey.UnregisterHotKey(this.Handle, 600);
            HotKey.RegisterHotKey(this.Handle, 600, (HotKey.Modifiers)AsApplication.SystemSettingInfo.ForceChatConfig.Add, (Keys)AsApplication.SystemSettingInfo.ForceChatConfig.Key);
        }

        public void RegisterCommonHotKey()
        {

        }
    }
}
