/*
 * Declares Win32 imports and message constants for sending WM_COPYDATA messages between windows.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DorreBex.Code
{
    public class ImportFromDLL
    {
        public const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// The field order mirrors the Win32 COPYDATASTRUCT layout; lpData is marshalled as a
        /// pointer to an ANSI copy of the string.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public int dwData;
            public int cbData;

            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("User32.dll")]
        public static extern int SendMessage(System.IntPtr hWnd, int Msg, System.IntPtr wParam, ref COPYDATASTRUCT pcd);  // 慜偺儃僞儞
        [DllImport("User32.dll")]
        public static extern System.IntPtr FindWindow(string lpClassName, string lpWindowName);
        // 僠儔僢僙
        [DllImport("Kernel32.dll")]
        public static extern System.IntPtr GetConsoleWindow();

        /// <summary>
        /// This is the Win32 message number for a moved window.
        /// </summary>
        public static int WM_MOVE = 3;

    }


}
