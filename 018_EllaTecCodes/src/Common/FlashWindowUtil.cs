/*
 * Makes a WinForms window flash its caption and taskbar button through the user32 FlashWindowEx
 * call. Start fills a FLASHWINFO for the form's handle and passes it by reference, and any
 * exception is written to ErrorLog instead of being thrown on.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using gccu99CTqi8xkKAlDLS;

namespace EllaTec.Codes.Common
{
    public class FlashWindowUtil
    {
        public const uint FLASHW_STOP = 0u;

        public const uint FLASHW_CAPTION = 1u;

        public const uint FLASHW_TRAY = 2u;

        public const uint FLASHW_ALL = 3u;

        public const uint FLASHW_TIMER = 4u;

        public const uint FLASHW_TIMERNOFG = 12u;

        [DllImport("user32.dll", EntryPoint = "FlashWindowEx")]
        private static extern bool FlashWindowEx(ref FLASHWINFO info);

        [DllImport("user32.dll", EntryPoint = "FlashWindow")]
        private static extern bool FlashWindow(IntPtr hWnd, bool invert);

        public static void Start(Form form, int count, int timeout)
        {
            try
            {
                FLASHWINFO info = default(FLASHWINFO);
                // FlashWindowEx reads cbSize to learn the structure's size, so it is set from the
                // marshaled size before the call.
                info.cbSize = (uint)Marshal.SizeOf(info);
                info.hwnd = form.Handle;
                // Combines caption and tray flashing (3) with the timer bit (4), giving 7.
                info.dwFlags = FLASHW_ALL | FLASHW_TIMER;
                // Unchecked cast, so a negative count such as -1 becomes 4294967295.
                info.uCount = (uint)count;
                info.dwTimeOut = (uint)timeout;
                FlashWindowEx(ref info);
            }
            catch (Exception exception)
            {
                ErrorLog.AddErrorLog(exception, GetString(522632));
            }
        }

        private static string GetString(int id)
        {
            return (string)eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
        }

        public struct FLASHWINFO
        {
            public uint cbSize;

            public IntPtr hwnd;

            public uint dwFlags;

            public uint uCount;

            public uint dwTimeOut;
        }
    }
}
