/*
 * Opens a URL in the first browser it finds, trying candidates in a fixed order, and falls back to
 * a shell open or the clipboard. OpenBrowser runs a chain of attempts, each in its own try/catch,
 * so an exception only moves control on to the next attempt. The first launch that does not throw
 * ends the chain. OpenNewIEUrl decides the launch order for text that none of the earlier checks
 * handled.
 */
using System;
using System.Data;
using System.Web.Security;
using Microsoft.Win32;
using System.Diagnostics;
using System.Windows.Forms;

namespace ObviNo.Codes.Common
{
    public class NetUtil
    {
        /// <summary>
        /// Returns true right after a launch that did not throw, or passes on OpenNewIEUrl's
        /// result. The outer catch turns any exception that escapes the inner handlers into false.
        /// </summary>
        public static bool OpenBrowser(String sUrl)
        {
            bool bReturn = false;
            try
            {
                // Removes that one path segment from the user's Personal folder path. If the
                // segment is absent, Replace leaves the path unchanged, and the shortcut checks
                // below look in the Personal folder itself.
                String wow6432NodePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal).Replace("\\浏览器映射.rd", "");
                try
                {
                    // A shortcut file in that folder is taken to mean the browser is installed.
                    // The launch itself uses the bare executable name, which Process.Start
                    // resolves through the shell.
                    if (System.IO.File.Exists(wow6432NodePath + "\\Microsoft Edge.lnk"))
                    {
                        Process.Start("msedge.exe", sUrl);
                        bReturn = true;
                        return bReturn;
                    }
                }
                catch
                {
                }
                // Edge
                try
                {
                    using (RegistryKey hklm = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\Microsoft Edge.exe"))
                    {
                        if (hklm != null)
                        {
                            String tmp = "";
                            RegistryValueKind Regvalue = RegistryValueKind.None;
                            bool datatype = false;
                            // An empty value name addresses the key's default value. The value
                            // read here is discarded, and only its kind is checked next.
                            hklm.GetValue(tmp);
                            // If the key has no default value, GetValueKind throws, and the catch
                            // moves the search on to the shortcut checks.
                            Regvalue = hklm.GetValueKind(tmp);
                            if (Regvalue == RegistryValueKind.String)
                            {
                                datatype = true;
                            }
                            if (datatype)
                            {
                                Process.Start("msedge.exe", sUrl);
                                bReturn = true;
                                return bReturn;
                            }
                        }
                    }
                }
                catch
                {
                }

                // 360极速
                try
                {
                    if (System.IO.File.Exists(wow6432NodePath + "\\360极速浏览器.lnk"))
                    {
                        // The .lnk file itself is started, so the shell opens the shortcut and
                        // passes sUrl on as its argument.
                        System.Diagnostics.Process.Start(wow6432NodePath + "\\360极速浏览器.lnk", sUrl);
                        bReturn = true;
                        return bReturn;
                    }
                }
                catch
                {
                }
                // 360安全
                try
                {
                    if (System.IO.File.Exists(wow6432NodePath + "\\360安全浏览器.lnk"))
                    {
                        System.Diagnostics.Process.Start(wow6432NodePath + "\\360安全浏览器.lnk", sUrl);
                        bReturn = true;
                        return bReturn;
                    }
                }
                catch
                {
                }
                // QQ浏览器
                try
                {
                    if (System.IO.File.Exists(wow6432NodePath + "\\QQ浏览器.lnk"))
                    {
                        System.Diagnostics.Process.Start(wow6432NodePath + "\\QQ浏览器.lnk", sUrl);
                        bReturn = true;
                        return bReturn;
                    }
                }
                catch
                {
                }

                // 搜狗
                try
                {
                    if (System.IO.File.Exists(wow6432NodePath + "\\搜狗高速浏览器.lnk"))
                    {
                        System.Diagnostics.Process.Start(wow6432NodePath + "\\搜狗高速浏览器.lnk", sUrl);
                        bReturn = true;
                        return bReturn;
                    }
                }
                catch
                {
                }

                // 迅雷
                try
                {
                    if (System.IO.File.Exists(wow6432NodePath + "\\迅雷影音.lnk"))
                    {
                        System.Diagnostics.Process.Start(wow6432NodePath + "\\迅雷影音.lnk", sUrl);
                        bReturn = true;
                        return bReturn;
                    }
                }
                catch
                {
                }
                // 谷歌浏览器
                try
                {
                    using (RegistryKey hklm = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\App Paths\\Chrome.exe"))
                    {
                        if (hklm != null)
                        {
                            // This is a relative path, so the check looks for the executable in
                            // the process's current working directory, not in the location stored
                            // under the registry key.
                            if (System.IO.File.Exists("chrome.exe"))
                            {
                                Process.Start("chrome.exe", sUrl);
                                bReturn = true;
                                return bReturn;
                            }
                            if (System.IO.File.Exists(""))
                            {
                                Process.Start("", sUrl);
                                bReturn = true;
                                return bReturn;
                            }
                        }
                    }
                }
                catch
                {
                }

                // 打开浏览器
                try
                {
                    if (sUrl.Contains("http"))
                    {
                        sUrl = sUrl.Replace("http://", "https://");
                        System.Diagnostics.Process.Start("iexplore.exe", sUrl);
                    }
                    else
                    {
                        bReturn = OpenNewIEUrl(sUrl);
                        return bReturn;
                    }
                }
                catch
                {
                    // Reached when the launch throws. The URL is left on the clipboard so the user
                    // can paste it by hand, and a failure of the clipboard call is caught by the
                    // outer handler.
                    Clipboard.SetDataObject(sUrl);
                }
                bReturn = false;
            }
            catch (Exception)
            {
                bReturn = false;
            }
            return bReturn;
        }

        /// <summary>
        /// Returns true if either of two launch attempts does not throw. When both throw, the URL
        /// is copied to the clipboard and false is returned. A null url makes IndexOf throw, and
        /// this method does not catch that.
        /// </summary>
        public static bool OpenNewIEUrl(String url)
        {
            bool bReturn = false;

            bool b = url.IndexOf("://") != -1;
            if (b)
            {
                try
                {
                    Process.Start("iexplore.exe", url);
                    bReturn = true;
                }
                catch
                {
                    try
                    {
                        Process.Start(url);
                        bReturn = true;
                    }
                    catch
                    {
                        Clipboard.SetDataObject(url);
                    }
                }
            }
            else
            {
                try
                {
                    // Text without a scheme is opened by the shell first, so a file or folder path
                    // opens with its associated program.
                    Process.Start(url);
                    bReturn = true;
                }
                catch
                {
                    try
                    {
                        System.Diagnostics.Process.Start("iexplore.exe", url);
                        bReturn = true;
                    }
                    catch
                    {
                        Clipboard.SetDataObject(url);
                    }
                }
            }
            return bReturn;
        }
    }
}
