/*
 * Opens a URL in a web browser by trying a fixed series of launch candidates and reporting whether
 * any launch call went through. OpenBrowser probes per-user executable and shortcut paths, a
 * registry association value, and an App Paths registry key. It returns true at the first
 * Process.Start that does not throw. If none of those candidates is present, it hands the URL to
 * OpenNewIEUrl, which falls back between IExplore and shell execution and finally copies the URL
 * to the clipboard. No state is shared between calls; each call probes everything again from the
 * start.
 */
using Microsoft.Win32;
using System;



using System.Data;

using System.Diagnostics;


using System.Linq;


using System.Windows.Forms;



namespace ObdaRa.Code

{
    /// <summary>
    /// Stateless helpers; the checks use only the file system and the registry, and each launch is
    /// a separate process start.
    /// </summary>
    public static class NetUtil
    {
        #region 调用系统网页browse

        /// <summary>
        /// 依次尝试多个浏览器打开URL
        /// </summary>
        /// <param name="sUrl">URL地址</param>
        /// <returns>返回打开成功与否</returns>
        public static bool OpenBrowser(String sUrl)
        {
            // 1.自动查找本机浏览器位置
            // 2.否则使用跳转、。
            #region
            bool isOpen = false;
            try
            {
                // 用户目录（去掉路径中的Documents）
                string userDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal).Replace(@"Documents", "");
                try
                {
                    string stbFileName = userDir + @"AppData\Local\DalvaRel\chrome.exe";

                    // An existence check comes before each launch. A missing file moves on to the
                    // next candidate without an exception, and any exception thrown here is
                    // swallowed by the empty catch.
                    if (System.IO.File.Exists(stbFileName))
                    {
                        Process.Start(stbFileName, sUrl);
                        isOpen = true;
                        return isOpen;
                    }
                }
                catch
                {
                    //找不到浏览器，不进行任何处理
                }

                #region 读取注册表中的浏览器

                try
                {
                    // Opened read-only under HKLM. A missing key returns null and this step is
                    // skipped.
                    using (RegistryKey browserKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\WIndows\Shell\Associations\UrlAssociations\http\UserChoice", false))
                    {
                        if (browserKey != null)
                        {
                            string appName = string.Empty;

                            try
                            {
                                // Reads the value named by appName. If that value is absent,
                                // GetValueKind throws, and the empty catch moves on to the next
                                // candidate.
                                var resetApp = browserKey.GetValue(appName);
                                var resetValueKind = browserKey.GetValueKind(appName);
                                // Only a string value is used as the program to start. Other value
                                // kinds fall through to the file-based candidates.
                                if (resetValueKind == Microsoft.Win32.RegistryValueKind.String)
                                {
                                    Process.Start(resetApp.ToString(), sUrl);
                                    isOpen = true;
                                    return isOpen;
                                }
                            }
                            catch
                            {

                            }
                        } // end of 读取注册表
                    }
                }
                catch
                {
                    ;
                }
                #endregion
                #region 查询是Chrome
                // 查询目标启动器（1）：先尝试chrome
                try
                {
                    // This checks for a shortcut file rather than an executable. Process.Start
                    // with a file path uses shell execution by default on .NET Framework, so the
                    // shortcut is resolved by the shell.
                    bool isExist = System.IO.File.Exists(userDir + @"AppData\Local\DalvaRel\chrome.lnk");
                    if (isExist)
                    {
                        Process.Start(userDir + @"AppData\Local\DalvaRel\chrome.lnk", sUrl);
                        isOpen = true;
                        return isOpen;
                    }
                }
                catch
                {
                    //找不到Google浏览器，不进行任何处理
                }
                #endregion

                #region 查询是Google chrome
                // 查询目标启动器（2）
                try
                {
                    bool isExist = System.IO.File.Exists(userDir + @"Google\Chrome\Application\chrome.exe");
                    if (isExist)
                    {
                        // The existence check on the path under userDir only gates this step. The
                        // launch itself passes the bare executable name, so it depends on the
                        // system resolving "chrome.exe".
                        Process.Start("chrome.exe", sUrl);
                        isOpen = true;
                        return isOpen;
                    }
                }
                catch
                {
                    //找不到Google浏览器，不进行任何处理
                }
                #endregion


                // 使用 Google Chrome 浏览器打开
                try
                {
                    string stbFileName1 = userDir + @"AppData\Local\Google\Chrome\Application\chrome.exe";

                    bool isExist = System.IO.File.Exists(stbFileName1);
                    if (isExist)
                    {
                        Process.Start(stbFileName1, sUrl);
                        isOpen = true;
                        return isOpen;
                    }
                }
                catch
                {
                    //找不到Google浏览器，不进行任何处理
                }

                // 查找360浏览器
                try
                {
                    // The paths in this step and the next are relative to the user directory
                    // computed above, under a "software" subfolder.
                    bool isExist = System.IO.File.Exists(userDir + @"software\360se\360se.exe");
                    if (isExist)
                    {
                        #region 打开360浏览器
                        Process.Start(userDir + @"software\360se\360se.exe", sUrl);

                        // 指定网页打开成功即认为成功
                        isOpen = true;
                        return isOpen;
                        #endregion
                    }
                }
                catch
                {
                    // 什么都不用管，继续下一步
                }

                // 查找chrome浏览器
                try
                {
                    bool isExist = System.IO.File.Exists(userDir + @"software\chrome\chrome.exe");
                    if (isExist)
                    {
                        #region 打开chrome浏览器
                        Process.Start(userDir + @"software\chrome\chrome.exe", sUrl);

                        // 指定网页打开成功即认为成功
                        isOpen = true;
                        return isOpen;
                        #endregion
                    }
                }
                catch
                {
                    // 什么都不用管，继续下一步
                }

                // 读取chrome487的安装路径
                try
                {
                    // The presence of this App Paths key only decides whether the two fixed paths
                    // below are checked. No value is read from the key.
                    using (RegistryKey rekSecore = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\App Paths\chrome487.exe", false))
                    {
                        if (rekSecore != null)
                        {
                            try
                            {
                                bool isExist1 = System.IO.File.Exists(@"C:\demouser\新建文件夹\Chrome487Portable\App\Chrome-bin\chrome487.exe");
                                bool isExist2 = System.IO.File.Exists(@"C:\demouser\新建文件夹\Chrome487Portable\Start_Chrome487Portable.exe");

                                // The inner executable is preferred. The launcher in the parent
                                // folder is used only when the inner one is absent.
                                if (isExist1)
                                {
                                    #region 打开Chrome487
                                    Process.Start(@"C:\demouser\新建文件夹\Chrome487Portable\App\Chrome-bin\chrome487.exe", sUrl);

                                    // 指定网页打开成功即认为成功
                                    isOpen = true;
                                    return isOpen;
                                    #endregion
                                }
                                else if (isExist2)
                                {
                                    #region 打开Chrome487
                                    Process.Start(@"C:\demouser\新建文件夹\Chrome487Portable\Start_Chrome487Portable.exe", sUrl);

                                    // 指定网页打开成功即认为成功
                                    isOpen = true;
                                    return isOpen;
                                    #endregion
                                }
                            }
                            catch
                            {
                                // 什么都不用管，继续下一步
                            }
                        }
                    }
                }
                catch
                {
                    // 未找到chrome487浏览器
                }

                // 使用IE或系统默认方式打开
                try
                {
                    // URLs containing the marker text have it replaced and are sent to IExplore
                    // directly. All other URLs are delegated to OpenNewIEUrl, whose result is
                    // returned as is.
                    if (sUrl.Contains("URL_MARKER"))
                    {
                        sUrl = sUrl.Replace("URL_MARKER", "URL_REPLACEMENT");
                        Process.Start("IExplore", sUrl);
                    }
                    else
                    {
                        isOpen = OpenNewIEUrl(sUrl);
                        return isOpen;
                    }
                }
                catch
                {
                    // Any exception from the final launch leaves the URL on the clipboard, so the
                    // user can paste it by hand. The Windows Forms clipboard needs an STA thread;
                    // otherwise this call throws and the outer catch reports false.
                    Clipboard.SetDataObject(sUrl);
                }

                isOpen = false;
            }
            #region 如果不能打开默认浏览器（按照回退操作，先调用默认浏览器，没有在调用IE）

            catch (Exception)
            {
                // Catches anything the inner handlers did not, such as a failure in the clipboard
                // fallback, and reports false instead of throwing.
                isOpen = false;
            }
            #endregion  // end of 如果不能打开默认浏览器（按照回退操作，先调用默认浏览器，没有在调用IE）
            return isOpen;
            #endregion
        } // end of 打开URL
        #endregion

        #region 使用系统默认浏览器打开网页
        /// <summary>
        /// Tries two launch methods in an order chosen by the URL text, and returns true if either
        /// starts without an exception. If both fail, it copies the URL to the clipboard and
        /// returns false.
        /// </summary>
        public static bool OpenNewIEUrl(string url)
        {
            #region  使用系统浏览器跳转

            bool isOpen = false; // 标志是否打开，默认不打开，若打开，则返回true


            // 如果URL中包含http，则先使用IE打开，反则，先使用默认浏览器打开
            if (url.IndexOf("http") != -1) // 包含http
            {
                // 使用IE跳转
                #region 使用IE打开连接部分
                try
                {
                    Process.Start("IExplore", url);        // 使用IE浏览器进行跳转
                    isOpen = true;
                }
                catch // 如果没有启动成功，则使用默认浏览
                {
                    // 如果没有启动成功，则使用默认浏览
                    try
                    {
                        // Passing only the URL relies on shell execution to pick the program
                        // registered for it.
                        Process.Start(url);
                        isOpen = true;
                    }
                    catch // 如果还是无法启动成功，则复制URL到剪贴板
                    {
                        // The clipboard is the last resort, and isOpen stays false. An exception
                        // from this call is not caught inside this method.
                        Clipboard.SetDataObject(url);
                    }
                }
                #endregion
            }
            else
            {
                // 使用默认浏览器跳转
                #region 使用默认浏览器打开连接部分
                try
                {
                    // For text without "http", the shell decides how to open it, for example a
                    // bare domain or a file path. IExplore is tried only if this throws.
                    Process.Start(url);        // 使用默认浏览器进行跳转
                    isOpen = true;
                }
                catch // 如果没有启动成功，则使用IE
                {
                    try
                    {
                        Process.Start("IExplore", url);
                        isOpen = true;
                    }
                    catch // 如果还是无法启动成功，则复制URL到剪贴板
                    {
                        Clipboard.SetDataObject(url);
                    }
                }
                #endregion
            }
            #endregion
            // True exactly when one of the two Process.Start calls returned without throwing.
            return isOpen;
        } // end of 使用系统默认浏览器打开网页
        #endregion
    } // end of class

}
