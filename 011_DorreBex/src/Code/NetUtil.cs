using System.Diagnostics;

namespace DorreBex.Code
{
    /// <summary>
    /// Opens a help page in the user's browser (CefAsyncHome, robot help). 007 and 015 have fuller versions that look
    /// for particular Windows browsers first; 007 references this program (a reference back would be a cycle) and 015
    /// has no project, so 011 has this one member.
    /// </summary>
    public static class NetUtil
    {
        public static bool OpenBrowser(string sUrl)
        {
            try
            {
                Process.Start(sUrl);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
