using System;
using System.Runtime.InteropServices;

namespace HistoryRecord.Common
{
    /// <summary>
    /// The Win32 calls that the code makes through ImportFromDLL (the class is not in this part): window lookup and
    /// WM_COPYDATA to EllaTec's window.
    /// </summary>
    public static class ImportFromDLL
    {
        public enum WmEnum
        {
            WM_COPYDATA = 0x004A
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        // Under Mono (no Win32 window manager) the calls answer as if no other window were there: no window is found,
        // nothing is sent, and only a form of this process can be brought to the front.
        static bool OnWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public static IntPtr FindWindow(string lpClassName, string lpWindowName) => OnWindows ? NativeMethods.FindWindow(lpClassName, lpWindowName) : IntPtr.Zero;

        public static bool IsWindow(IntPtr hWnd) => OnWindows ? NativeMethods.IsWindow(hWnd) : System.Windows.Forms.Control.FromHandle(hWnd) != null;

        public static int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam) => OnWindows ? NativeMethods.SendMessage(hWnd, Msg, wParam, ref lParam) : 0;

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            if (OnWindows) return NativeMethods.SetForegroundWindow(hWnd);
            var form = System.Windows.Forms.Control.FromHandle(hWnd) as System.Windows.Forms.Form;
            form?.Activate();
            return form != null;
        }

        static class NativeMethods
        {
            [DllImport("User32.dll", EntryPoint = "FindWindow")]
            public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

            [DllImport("User32.dll")]
            public static extern bool IsWindow(IntPtr hWnd);

            [DllImport("User32.dll", EntryPoint = "SendMessage")]
            public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);

            [DllImport("User32.dll")]
            public static extern bool SetForegroundWindow(IntPtr hWnd);
        }
    }

    /// <summary>The state of the external history load that the page's button shows.</summary>
    public enum ExternalHisLoadStatus
    {
        DataLoaded = 1
    }

    /// <summary>
    /// Unpacks the zlib-packed text that EllaTec sends (the IP list in LRHisSiteList_Return).
    /// </summary>
    public static class ZipClass
    {
        public static string ExpandString(byte[] buffer)
        {
            using (var packed = new System.IO.MemoryStream(buffer, 2, buffer.Length - 2)) // zlib header
            using (var inflate = new System.IO.Compression.DeflateStream(packed, System.IO.Compression.CompressionMode.Decompress))
            using (var reader = new System.IO.StreamReader(inflate))
                return reader.ReadToEnd();
        }
    }
}
