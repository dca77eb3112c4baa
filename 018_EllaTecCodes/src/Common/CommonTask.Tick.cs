using System;
using System.Runtime.InteropServices;

namespace EllaTec.Codes.Common
{
    public partial class CommonTask
    {
        /// <summary>
        /// Whether the login-error state has already raised the main window and told the page (Tick); cleared once no seat
        /// reports an error.
        /// </summary>
        private static bool isLoginErrorShown = false;

        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// Seconds since the user's last keyboard or mouse input (Tick's automatic away state); 0 where the system does not
        /// tell it.
        /// </summary>
        private static uint GetIdleSeconds()
        {
            try
            {
                LASTINPUTINFO info = new LASTINPUTINFO();
                info.cbSize = (uint)Marshal.SizeOf(info);
                if (!GetLastInputInfo(ref info))
                {
                    return 0;
                }
                return ((uint)Environment.TickCount - info.dwTime) / 1000;
            }
            catch (Exception)
            {
                // user32 is missing (Mono on Linux): the user counts as active.
                return 0;
            }
        }
    }
}
