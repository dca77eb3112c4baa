/*
 * Declares the Win32 interop used to send a WM_COPYDATA message to another window. The
 * COPYDATASTRUCT layout is passed by reference to SendMessage, and FindWindow and GetConsoleWindow
 * are also imported.
 */
using System;
using System.Runtime.InteropServices;
using System.Web;
using Newtonsoft.Json;

namespace ObviNo.Codes.Common
{
    public class ImportFromDLL
    {
        public struct COPYDATASTRUCT
        {
            public int dwData;
            public int cbData;
            /// <summary>
            /// Marshals lpData as a pointer to a null-terminated ANSI string.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
        /// <summary>
        /// 0x004A is the standard Windows WM_COPYDATA message id.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;
        [DllImport("User32.dll")]
        public static extern int SendMessage(
                        IntPtr hWnd, 	// handle of destination window
                        int Msg,
                        IntPtr wParam, 	// first message parameter
                        ref COPYDATASTRUCT pcd); // second message parameter
        [DllImport("User32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("Kernel32.dll")]
        public static extern IntPtr GetConsoleWindow();  // 调用Win32API函数.

        public static int WM_MOVE = 0x0003;
    }
}
