/*
 * Declares the Win32 calls used to find a window, show it, bring it to the front and get the
 * console window, plus SendMessage with COPYDATASTRUCT for passing a string to another process's
 * window through WM_COPYDATA.
 */
using System;
using System.Runtime.InteropServices;

namespace CymeRia.Code
{
    public class ImportFromDLL
    {


        [DllImport("User32.dll")]
        public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT pcd);

        [DllImport("user32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("Kernel32.dll")]
        public static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        public static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        // 使用 COPYDATASTRUCT 传递字符串
        public const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// Layout marshaled with SendMessage: dwData, the byte count in cbData, and lpData passed
        /// as a pointer to an ANSI string.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public int dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
    }
}
