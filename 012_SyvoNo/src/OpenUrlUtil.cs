/*
 * Opens a URL in a browser through a chain of fallbacks. OpenURL checks chrome and then firefox
 * with CheckBrowserExist, which looks in the machine-wide App Paths registry key, and launches the
 * first one found with the URL as its argument. If neither is found, or a launch throws, it hands
 * the URL to OpenNewIEUrl. That method tries Internet Explorer by process, the SHDocVw automation
 * object and the shell's default handler, in an order set by the URL's text. If every attempt
 * fails, it copies the URL to the clipboard and shows a message box.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using SHDocVw;
using Microsoft.Win32;

namespace SyvoNo
{
    class OpenUrlUtil
    {
        /// <summary>
        /// 检测能否找到指定浏览器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckBrowserExist(object softName)
        {
            bool checkflag = false;
            try
            {
                // The key path is App Paths plus the name plus ".exe", so "chrome" opens ...\App
                // Paths\chrome.exe read-only, and the result is null when that key is absent.
                using (RegistryKey rkRegKey = (RegistryKey)Registry.LocalMachine
                    .OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\" + softName.ToString() + ".exe", false))
                {
                    if (rkRegKey != null)
                    {
                        string strRegString = string.Empty;
                        // An empty name addresses the key's default value. If that value is
                        // missing, GetValueKind throws, and the catch turns it into false.
                        object obj = rkRegKey.GetValue(strRegString);
                        RegistryValueKind rvkValueKind = rkRegKey.GetValueKind(strRegString);
                        // Only a plain String default value counts. ExpandString or any other kind
                        // leaves the flag false.
                        if (rvkValueKind == RegistryValueKind.String)
                        {
                            checkflag = true;
                        }
                    }
                }
            }
            catch
            {
                checkflag = false;
            }
            return checkflag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenURL(object url)
        {
            try
            {
                string BrowserSoftwareName = "chrome";

                if (CheckBrowserExist(BrowserSoftwareName))
                {
                    // Only the bare executable name is passed, so the shell has to resolve it, for
                    // example through the same App Paths entry.
                    Process.Start("chrome.exe", url.ToString());
                    return;
                }

                BrowserSoftwareName = "firefox";
                if (CheckBrowserExist(BrowserSoftwareName))
                {
                    Process.Start("firefox.exe", url.ToString());
                    return ;
                }
            }
            catch
            {
                // An exception from either launch also falls back to the Internet Explorer chain.
                OpenNewIEUrl(url);
                return ;
            }

            // Reached when neither browser is registered.
            OpenNewIEUrl(url);
        }

        //要使用IE念打开网页 需要 using System.Diagnostics; 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenNewIEUrl(object url)
        {
            // URLs containing "zoos" try the IExplore process first. All other URLs try the
            // default handler first.
            bool flag = (url.ToString().IndexOf("zoos") != -1);

            if (flag)
            {
                try
                {
                    Process.Start("IExplore.exe", url.ToString());
                }
                catch
                {
                    try
                    {
                        // Navigate2 takes every argument by ref object, so the URL and the four
                        // empty optional arguments are boxed into locals.
                        InternetExplorerClass ie = new InternetExplorerClass();
                        ie.Visible = true;
                        object obj = url;
                        object str4 = "";
                        object str3 = "";
                        object str2 = "";
                        object str1 = "";
                        ie.Navigate2(ref obj, ref str4, ref str3, ref str2, ref str1); }
                    catch
                    {
                        try
                        {
                            // Passing only the URL lets the shell choose whatever handler is
                            // registered for it.
                            Process.Start(url.ToString());
                        }
                        catch
                        {
                            // Last resort: the URL is left on the clipboard before the message
                            // appears.
                            Clipboard.SetDataObject(url);
                            MessageBox.Show("站点ID为11位字符,请重新输入！");
                        }
                    }
                }

                return ;
            }

            try
            {
                // Default-handler launch first for URLs that don't match.
                Process.Start(url.ToString());
            }
            catch
            {
                try
                {
                    InternetExplorerClass ie = new InternetExplorerClass();
                    ie.Visible = true;
                    object obj = url;
                    object str4 = "";
                    object str3 = "";
                    object str2 = "";
                    object str1 = "";
                    ie.Navigate2(ref obj, ref str4, ref str3, ref str2, ref str1); }
                catch
                {
                    try
                    {
                        // IExplore by process is the final attempt in this branch.
                        Process.Start("IExplore.exe", url.ToString());
                    }
                    catch
                    {
                        Clipboard.SetDataObject(url);
                        MessageBox.Show("站点ID为11位字符,请重新输入！");
                    }
                }
            }
        }
    }
}
