using System;
using System.Runtime.InteropServices;

namespace ObviNor.Common
{
    /// <summary>
    /// The user32 calls of the window messages with the host client. Where user32 is not there (Mono
    /// on Linux), no window is found and no message is sent.
    /// </summary>
    public class ImportFromDLL
    {
        public const int WM_COPYDATA = 0x004A;

        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        private static extern IntPtr FindWindowNative(string lpClassName, string lpWindowName);

        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessageNative(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

        public static IntPtr FindWindow(string lpClassName, string lpWindowName)
        {
            try { return FindWindowNative(lpClassName, lpWindowName); }
            catch (EntryPointNotFoundException) { return IntPtr.Zero; }
            catch (DllNotFoundException) { return IntPtr.Zero; }
        }

        public static int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam)
        {
            try { return SendMessageNative(hWnd, Msg, wParam, ref lParam); }
            catch (EntryPointNotFoundException) { return 0; }
            catch (DllNotFoundException) { return 0; }
        }
    }
}
