/*
 * Declares P/Invoke entry points into two Windows system DLLs: GetShortPathName, which yields the
 * short (8.3) form of a path, and mciSendString, which sends Media Control Interface command
 * strings.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ObviNor.Common
{
    public class APIClass
    {
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName(string lpszLongPath, string shortFile, int cchBuffer);

        [DllImport("winmm.dll", CharSet = CharSet.Auto)]
        public static extern int mciSendString(string lpstrCommand, string lpstrReturnString, int uReturnLength, int hwndCallback);
    }
}
