using System;
using System.Windows.Forms;

namespace EllaTec
{
    /// <summary>
    /// The real resolution of the screen a window stands on, taken by frmMain.callH5GetScreenLayout
    /// after it gave the page the saved layout (SetRealWH with the main window's handle).
    /// </summary>
    public static class ResolutionUtil
    {
        public static int RealWidth { get; private set; }

        public static int RealHeight { get; private set; }

        public static void SetRealWH(IntPtr handle)
        {
            Screen screen = Screen.FromHandle(handle);
            RealWidth = screen.Bounds.Width;
            RealHeight = screen.Bounds.Height;
        }
    }
}
