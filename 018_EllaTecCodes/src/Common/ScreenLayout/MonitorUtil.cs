using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EllaTec.Codes.Common.ScreenLayout
{
    /// <summary>One display: its device name, whether it is the primary one, and its scaling (1.0 = 96 dpi).</summary>
    public class MonitorInfo
    {
        public string DeviceName { get; set; }
        public bool IsPrimary { get; set; }
        public double Scaling { get; set; } = 1.0;
    }

    /// <summary>Process DPI awareness (shcore) and the list of displays.</summary>
    public static class MonitorUtil
    {
        public enum ProcessDpiAwareness
        {
            ProcessDPIUnaware = 0,
            ProcessSystemDPIAware = 1,
            ProcessPerMonitorDPIAware = 2
        }

        [DllImport("shcore.dll")]
        private static extern int SetProcessDpiAwareness(ProcessDpiAwareness value);

        public static void SetProcessDpiAwarenessFunc(ProcessDpiAwareness value)
        {
            try { SetProcessDpiAwareness(value); }
            catch (System.Exception) { }
        }

        [DllImport("user32.dll")]
        private static extern bool IsProcessDPIAware();

        /// <summary>
        /// Whether the process runs DPI-aware (frmLogin and frmMain lay out again on another monitor only then); the
        /// ImportFromDLL of the other parts has no such import. Where user32 is missing (Mono), false.
        /// </summary>
        public static bool IsRuntimeDpiAwareness()
        {
            try { return IsProcessDPIAware(); }
            catch (System.Exception) { return false; }
        }

        public static List<MonitorInfo> EnumerateMonitors()
        {
            return Screen.AllScreens.Select(s => new MonitorInfo { DeviceName = s.DeviceName, IsPrimary = s.Primary }).ToList();
        }
    }
}
