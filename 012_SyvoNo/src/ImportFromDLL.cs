using System;
using System.Runtime.InteropServices;

namespace SyvoNo
{
    public class ImportFromDLL
    {

        /// <summary>
        /// WM_COPYDATA lets the receiving process read the sender's data only while SendMessage
        /// blocks, so the data must stay valid until the call returns.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;//WM_COPYDATA为系统定义消息
        public static int WM_MOVE = 3;

        //窗口消息结构
        public struct COPYDATASTRUCT
        {
            public int dwData;
            public int cbData;
            /// <summary>
            /// lpData is marshalled as an ANSI string, so the receiver gets single-byte text no
            /// matter how cbData was measured.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
        /// <summary>
        /// 导入动态链接库.发送数据
        /// </summary>
        /// <param name="hWnd">目标窗口句柄</param>
        /// <param name="pcd">数据C/C++结构</param>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage
        (
            IntPtr hWnd, // handle to destination window 
            int Msg, // message
            IntPtr wParam, // first message parameter
            ref COPYDATASTRUCT pcd // second message parameter
         );

        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        ///<summary>  
        ///  获取控制台窗口对象的句柄  
        ///</summary>  
        ///<returns>返回控制台的句柄</returns>  
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetConsoleWindow();

    }
}
