/*
 * Declares Win32 calls for finding a window by class or title and sending it a WM_COPYDATA message
 * carrying a string, plus the console window handle and message constants.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ObdaRa.Code
{
    public class ImportFromDLL
    {
        // 引用到的wm_copydata消息
        public const int WM_COPYDATA = 0x004A;

        // 传递的数据
        public struct COPYDATASTRUCT
        {
            public int dwData;
            public int cbData;
            /// <summary>
            /// The string is marshaled as an ANSI, null-terminated pointer, so cbData should hold
            /// its byte length.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(
                    IntPtr hWnd,
                    int Msg,
                    IntPtr wParam,
                    ref COPYDATASTRUCT pcd);

        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("Kernel32.dll", EntryPoint = "GetConsoleWindow")]
        public static extern IntPtr GetConsoleWindow();

        //Windows窗体被拖动的消息标志
        public static int WM_MOVE = 0x0003;
    }
}
