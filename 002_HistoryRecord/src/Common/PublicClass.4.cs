/*
 * Static helpers for the history views. They grade a conversation by comparing visitor and
 * operator character counts against configured thresholds. They open a URL by probing the registry
 * and known install paths for a browser. They rewrite the first <Data>…</Data> segment of chat or
 * visitor-name text depending on whether phone numbers may be shown. They also build start and end
 * strings for a preset date range and map a colour index to a hex string. Grading and masking read
 * PublicData.Instance.HistoryInitData, so those settings must be loaded before these calls, and
 * OpenBrowser falls back to OpenNewIEUrl, which falls back to the clipboard.
 */
using Microsoft.Win32;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static HistoryRecord.Common.CommonEnum;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace HistoryRecord.Common
{
    /// <summary>
    /// 封装基础性的公共方法（就是一个工具类）
    /// </summary>
    public static partial class PublicClass
    {
        #region 更改对话类型
        /// <summary>
        /// 更改对话类型(根据访客发言字符数和坐席发言字符数来)
        /// </summary>
        /// <param name="o">类型</param>
        /// <param name="vwordscount">访客发言字符数</param>
        /// <param name="owordscount">坐席发言字符数</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ChatkindToText(object o, int vwordscount, int owordscount)
        {
            string text = string.Empty;
            try
            {
                // Tiers are tested from the highest down, and each needs both counts strictly
                // above its visitor and operator thresholds. Suppose the JiJia thresholds are
                // 100/100 and the JiaoHao ones are 50/50: visitor 80 with operator 60 fails the
                // first test and returns ChatKind.较好对话 at the second. A count equal to a threshold
                // does not pass that tier.
                if (vwordscount > PublicData.Instance.HistoryInitData.historyChatType.JiJiaVisitor && owordscount > PublicData.Instance.HistoryInitData.historyChatType.JiJiaOperator)
                {
                    text = ChatKind.极佳对话.ToString();
                    return text;
                }
                if (vwordscount > PublicData.Instance.HistoryInitData.historyChatType.JiaoHaoVisitor && owordscount > PublicData.Instance.HistoryInitData.historyChatType.JiaoHaoOperator)
                {
                    text = ChatKind.较好对话.ToString();
                    return text;
                }
                if (vwordscount > PublicData.Instance.HistoryInitData.historyChatType.YiBanVisitor && owordscount > PublicData.Instance.HistoryInitData.historyChatType.YiBanOperator)
                {
                    text = ChatKind.一般对话.ToString();
                    return text;
                }
                // Reached only when no configured tier matched; any positive count from both sides
                // still gives ChatKind.有效对话.
                if (vwordscount > 0 && owordscount > 0)
                {
                    text = ChatKind.有效对话.ToString();
                    return text;
                }
                else 
                {
                    // If either count is zero or negative, the label comes from the one-argument
                    // overload applied to the original kind object.
                    return ChatkindToText(o);
                }
                
            }
            catch
            {
                // Any exception while reading the threshold settings, including from the overload
                // call, yields ChatKind.未分类 instead of propagating.
                text = ChatKind.未分类.ToString();
            }
            return text;
        }
        /// <summary>
        /// 更改对话类型(根据访客发言字符数和坐席发言字符数来)
        /// </summary>
        /// <param name="o">类型</param>
        /// <param name="vwordscount">访客发言字符数</param>
        /// <param name="owordscount">坐席发言字符数</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetChatkindToInt(int kind, int vwordscount, int owordscount)
        {
            try
            {
                // Uses the same threshold ladder and order as ChatkindToText but returns fixed
                // integer codes: 7, 6 and 5 for the three configured tiers.
                if (vwordscount > PublicData.Instance.HistoryInitData.historyChatType.JiJiaVisitor && owordscount > PublicData.Instance.HistoryInitData.historyChatType.JiJiaOperator)
                {
                    return 7;
                }
                if (vwordscount > PublicData.Instance.HistoryInitData.historyChatType.JiaoHaoVisitor && owordscount > PublicData.Instance.HistoryInitData.historyChatType.JiaoHaoOperator)
                {
                    return 6;
                }
                if (vwordscount > PublicData.Instance.HistoryInitData.historyChatType.YiBanVisitor && owordscount > PublicData.Instance.HistoryInitData.historyChatType.YiBanOperator)
                {
                    return 5;
                }
                // Code 10 means both sides spoke but no configured tier was passed.
                if (vwordscount > 0 && owordscount > 0)
                {
                    return 10;
                }
                // Unlike the string version, this does not fall back to the incoming kind when a
                // side is silent; it returns 9.
                return 9;

            }
            catch
            {
                // The incoming kind is used only here, as the result when reading the settings
                // throws.
                return kind;
            }
        }
        #endregion

        #region 打开浏览器
        // 打开默认浏览器
        /// <summary>
        /// 打开默认浏览器
        /// </summary>
        /// <param name="sUrl"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool OpenBrowser(string sUrl)
        {
            try
            {
                string sPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                sPath = sPath.Replace(@"Documents", "");
                try
                {
                    // Reads the unnamed default value of the per-user http UserChoice key; null
                    // means that value is absent.
                    string strFilePath = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice", null, null) as string;
                    if (strFilePath != null)
                    {
                        // Takes the text between the first pair of double quotes as the working
                        // directory; with fewer than two pieces the directory is null.
                        string[] strFilePath2 = strFilePath.Split('\"');
                        strFilePath = strFilePath2.Length >= 2 ? strFilePath2[1] : null;
                        // Whatever the registry value holds, chrome.exe is what gets launched; the
                        // using block only releases the process handle and does not wait for the
                        // browser.
                        using (Process p = System.Diagnostics.Process.Start(new ProcessStartInfo()
                        {
                            FileName = "chrome.exe",
                            Arguments = sUrl,
                            WindowStyle = ProcessWindowStyle.Normal,
                            WorkingDirectory = strFilePath
                        }))
                        { }
                        // Any exception in this first attempt is swallowed below and the next
                        // probe runs.
                        return true;
                    }
                    else if (File.Exists(sPath + "AppData\\Local\\Google\\Chrome\\Application\\Chrome.exe"))
                    {
                        Process.Start("chrome.exe", sUrl);
                        return true;
                    }
                }
                catch { }
                try
                {
                    // Checks the machine-wide ChromeHTML open command; GetValueKind throws when
                    // the default value is missing, which the empty catch absorbs.
                    using (RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\ChromeHTML\shell\open\command", false))
                    {
                        if (registryKey != null)
                        {
                            string valueName = string.Empty;
                            object valueData = registryKey.GetValue(valueName);
                            // The value must be a plain String kind before chrome.exe is started.
                            RegistryValueKind valueKind = registryKey.GetValueKind(valueName);
                            if (valueKind == RegistryValueKind.String)
                            {
                                Process.Start("chrome.exe", sUrl);
                                return true;
                            }
                        }
                    }
                }
                catch { }
                try
                {
                    // Falls back to a per-user install under the profile folder derived above.
                    if (File.Exists(sPath + @"AppData\Local\Google\Chrome\Application\Chrome.exe"))
                    {
                        Process.Start(@"Chrome.exe", sUrl);
                        return true;
                    }
                }
                catch { }
                try
                {
                    // Same check with a folder name containing a space instead of a path
                    // separator.
                    if (File.Exists(sPath + @"AppData\Local\Google Chrome\Application\Chrome.exe"))
                    {
                        Process.Start(@"Chrome.exe", sUrl);
                        return true;
                    }
                }
                catch { }
                try
                {
                    // Launches msedge.exe by its full profile path rather than by bare name.
                    if (File.Exists(sPath + @"AppData\Local\Microsoft\Edge\Application\msedge.exe"))
                    {
                        Process.Start(sPath + @"AppData\Local\Microsoft\Edge\Application\msedge.exe", sUrl);
                        return true;
                    }
                }
                catch { }
                try
                {
                    if (File.Exists(sPath + @"AppData\Local\Microsoft\Edge\Application\msedge.exe"))
                    {
                        Process.Start(sPath + @"AppData\Local\Microsoft\Edge\Application\msedge.exe", sUrl);
                        return true;
                    }
                }
                catch { }
                try
                {
                    if (File.Exists(sPath + @"BROWSER_PATH_PLACEHOLDER"))
                    {
                        Process.Start(sPath + @"BROWSER_PATH_PLACEHOLDER", sUrl);
                        return true;
                    }
                }
                catch { }
                try
                {
                    // Presence of this machine key is taken as the signal to look for msedge.exe
                    // under the 32-bit, then the 64-bit Program Files folder.
                    using (RegistryKey registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Edge\BLBeacon", false))
                    {
                        if (registryKey != null)
                        {
                            if (File.Exists(@"C:\Program Files (x86)\Microsoft\Edge\Application\msedge.exe"))
                            {
                                Process.Start(@"C:\Program Files (x86)\Microsoft\Edge\Application\msedge.exe", sUrl);
                                return true;
                            }
                            else if (File.Exists(@"C:\Program Files\Microsoft\Edge\Application\msedge.exe"))
                            {
                                Process.Start(@"C:\Program Files\Microsoft\Edge\Application\msedge.exe", sUrl);
                                return true;
                            }
                        }
                    }
                }
                catch { }
                try
                {
                    if (sUrl.Contains("http://"))
                    {
                        sUrl = sUrl.Replace("http://", "https://");
                        Process.Start("chrome.exe", sUrl);
                    }
                    else
                        OpenNewIEUrl(sUrl);
                }
                catch
                {
                    // If the last launch attempt throws, the URL is put on the clipboard so the
                    // user can paste it.
                    Clipboard.SetDataObject(sUrl);
                }
                // This fallback path returns false even when the final launch succeeded; only the
                // earlier probes report true.
                return false;
            }
            catch (Exception ex)
            {
                // Errors outside the inner try blocks, such as from reading the Personal folder,
                // are logged and reported as false.
                Logger.debug("日志打印错误", ex);
                return false;
            }
        }
        #endregion

        #region OpenNewIEUrl 打开一个IE窗体
        //打开一个IE窗体
        /// <summary>
        /// 打开一个IE窗体
        /// </summary>
        /// <param name="url">网址</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool OpenNewIEUrl(string url)
        {
            bool b = false;

            // A URL containing ".pdf" anywhere tries chrome.exe first and the bare URL second;
            // other URLs try the reverse order.
            if (url.IndexOf(".pdf") != -1)
            {
                try
                {
                    Process.Start("chrome.exe", url);
                    b = true;
                }
                catch
                {
                    try
                    {
                        //打开默认浏览器
                        Process.Start(url);
                        b = true;
                    }
                    catch
                    {
                        // Both launch attempts failed, so the URL is copied to the clipboard and b
                        // stays false.
                        Clipboard.SetDataObject(url);
                    }
                }
            }
            else
            {
                // Passes the URL itself to Process.Start so the system decides what handles it.
                try
                {
                    //打开默认浏览器
                    Process.Start(url);
                    b = true;
                }
                catch
                {
                    try
                    {
                        Process.Start("chrome.exe", url);
                        b = true;
                    }
                    catch
                    {
                        Clipboard.SetDataObject(url);
                    }
                }
            }
            // True when either launch attempt returned without throwing.
            return b;
        }
        #endregion

        #region HidePhoneNumberForChatContent 隐藏敏感数据
        /// <summary>
        /// 隐藏隐私数据
        /// </summary>
        /// <param name="num_text">对话内容</param>
        /// <param name="vend_time">结束时间</param>
        /// <param name="sid">SID</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string HidePhoneNumberForChatContent(string num_text, DateTime vend_time, string sid)
        {
            try
            {
                // Content that carries both the QAPI marker and a judge field is replaced
                // wholesale by a fixed offline notice, with no masking.
                if (num_text.Contains("\"N\":\"QAPI\"") && num_text.Contains("\"judge\":")) return @"[系统消息]对话已离线";

                string sPhoneNum = string.Empty;
                // The lazy .*? stops at the first closing tag, and without a Singleline option a
                // <Data> block that spans lines is not matched.
                Regex re = new Regex(@"<Data>.*?</Data>");
                MatchCollection mc = re.Matches(num_text);
                if (mc.Count > 0)
                {
                    // Only the first match feeds the replacement, but the Regex.Replace below
                    // rewrites every match with that same string.
                    string item = mc[0].Value;
                    if (item.Length > 50)
                    {
                        // For a match longer than 50 characters, takes 36 characters starting 12
                        // past the start of the _OP":{ marker (6 characters past its end). If that
                        // range runs off the string, Substring throws and the original text is
                        // returned via the catch. Matches of 50 characters or fewer leave the
                        // phone value empty.
                        item = item.Substring(item.IndexOf("_OP\":{") + 12, 36);
                        sPhoneNum = item;
                    }
                    // Format "N" gives 32 hex digits, so sGUID is 33 characters with the leading
                    // underscore.
                    string sGUID = "_" + Guid.NewGuid().ToString("N");
                    // The end time, after passing through CheckData.Check_DateTime, is embedded as
                    // its tick count.
                    string date = CheckData.Check_DateTime(vend_time).Ticks.ToString();

                    string sHideName = string.Empty;
                    // With phone viewing allowed, the segment is rebuilt as phone, ticks and GUID
                    // joined by ￠, followed by keyed _OP/_DATA fields carrying the sid. Otherwise
                    // a fixed privacy placeholder is used.
                    if (PublicData.Instance.HistoryInitData.canViewPhoneNum)
                        sHideName =
                                        "<Data>" + sPhoneNum + "￠" + date
                                        + "￠" + sGUID + "\",_WH_VISITOR_GUID:{_OP:\"《客户档案》\",_DATA:\"" + sid + "\"},_WH_CUSTOMER_NAME:{_OP:\"" + sGUID + "\",_DATA:\""
                                        + sPhoneNum + "\"},_WH_CONVERSION_DATE:{_OP:\"" + date + "\",_DATA:\""
                                        + sid + "\"}}</Data>"
                                        ;
                    else
                        sHideName = @"<Data>[隐私数据]客户线索隐藏</Data>"; ;
                    // Replaces all <Data> segments, not just the first, with the one string built
                    // above.
                    num_text = Regex.Replace(num_text, @"<Data>.*?</Data>", sHideName);
                }
            }
            catch (Exception ex)
            {
                Logger.debug(@"报错！隐藏首页客户数据信息:", ex);
            }
            // On any exception the text is returned unchanged, so callers always get a string
            // back.
            return num_text;
        }
        /// <summary>
        ///隐藏首页客户数据信息
        /// </summary>
        /// <param name="num_text">访客名称</param>
        /// <param name="vend_time">结束时间</param>
        /// <param name="sid">SID</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string HidePhoneNumberForVisitorName(string num_text, string vend_time, string sid)
        {
            try
            {
                // The visitor-name variant applies no length test: the whole inner text of the
                // first <Data> match becomes the phone value.
                Regex re = new Regex(@"<Data>.*?</Data>");
                MatchCollection mc = re.Matches(num_text);
                if (mc.Count > 0)
                {
                    string sPhoneNum = mc[0].Value.Replace("<Data>", "").Replace("</Data>", "");
                    string sGUID = "_" + Guid.NewGuid().ToString("N");
                    // The end time arrives as a string here and is converted by
                    // CheckData.Check_DateTime before taking ticks.
                    long date = CheckData.Check_DateTime(vend_time).Ticks;
                    string sHideName = string.Empty;
                    // The keyed fields are ordered differently from the chat-content variant: the
                    // sid and GUID sit in the visitor fields and the phone and ticks in the name
                    // field.
                    if (PublicData.Instance.HistoryInitData.canViewPhoneNum)
                        sHideName = "<Data>" + sPhoneNum + "￠" + date.ToString() + "￠" + sGUID + "\",_WH_VISITOR_GUID:{_OP:\"" + sid + "\",_DATA:\"" + sGUID + "\"},_WH_CUSTOMER_NAME:{_OP:\"" + sPhoneNum + "\",_DATA:\"" + date.ToString()
                                        + "\"},_WH_CONVERSION_DATE:{_OP:\""
                                        + sid + "\"}}</Data>"
                                        ;
                    else
                        sHideName = @"<Data>[隐私数据]客户线索隐藏</Data>"; ;
                    // As in the chat variant, every <Data> match is replaced with the single
                    // string built from the first one.
                    num_text = Regex.Replace(num_text, @"<Data>.*?</Data>", sHideName);
                }
            }
            catch (Exception ex)
            {
                Logger.debug(@"报错！隐藏首页客户数据信息:", ex);
            }
            return num_text;
        }
        #endregion

        #region GetSearchDateType 获取时间范围
        /// <summary>
        /// 获取时间范围
        /// </summary>
        /// <param name="search_date_type"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JObject GetSearchDateType(int search_date_type)
        {
            JObject data = new JObject();
            string sday = string.Empty;
            string eday = string.Empty;
            // Any type other than 1 to 4 leaves both strings empty, though the type is still
            // recorded in the result.
            switch (search_date_type)
            {
                case 1://今日
                    sday = DateTime.Now.ToString("yyyy-MM-dd 00:00:00");
                    eday = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                // The end is yesterday's date at the current time of day, not the end of
                // yesterday.
                case 2://昨日
                    sday = (DateTime.Now.AddDays(-1)).ToString("yyyy-MM-dd 00:00:00");
                    eday = (DateTime.Now.AddDays(-1)).ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                // Starts at midnight seven days back and ends now, so it covers eight calendar
                // dates including today.
                case 3://7天内
                    sday = (DateTime.Now.AddDays(-7)).ToString("yyyy-MM-dd 00:00:00");
                    eday = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    break;
                // The digits in "yyyy-01-01" are copied literally by the formatter, so the start
                // is always the first of January of the current year.
                case 4://今年
                    sday = DateTime.Now.ToString("yyyy-01-01 00:00:00");
                    eday = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    break;
            }
            // The result always holds the keys search_date_type, sday and eday, in that order.
            data.Add("search_date_type", search_date_type);
            data.Add("sday", sday);
            data.Add("eday", eday);
            return data;
        }
        #endregion

        #region GetChatTypeColorByIndex 获取颜色下标
        //获取颜色下标
        /// <summary>
        /// 获取颜色下标
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetChatTypeColorByIndex(string index)
        {
            // Any index outside "0" to "25", including null, keeps this white default.
            string attUrl = "#FFFFFF";
            // Matching is on exact strings, so values such as "01" or " 1" fall through to the
            // default.
            switch (index)
            {
                case "0":
                    attUrl = "#FFFFFF";
                    break;
                case "1":
                    attUrl = "#EA8010";
                    break;
                case "2":
                    attUrl = "#228B22";
                    break;
                case "3":
                    attUrl = "#2E8B57";
                    break;
                case "4":
                    attUrl = "#008080";
                    break;
                case "5":
                    attUrl = "#008B8B";
                    break;
                case "6":
                    attUrl = "#2F4F4F";
                    break;
                case "7":
                    attUrl = "#00008B";
                    break;
                case "8":
                    attUrl = "#800000";
                    break;
                case "9":
                    attUrl = "#8B008B";
                    break;
                case "10":
                    attUrl = "#191970";
                    break;
                case "11":
                    attUrl = "#640inta00";
                    break;
                case "12":
                    attUrl = "#E9967A";
                    break;
                case "13":
                    attUrl = "#9370D8";
                    break;
                case "14":
                    attUrl = "#C71585";
                    break;
                case "15":
                    attUrl = "#BC8F8F";
                    break;
                case "16":
                    attUrl = "#BDB76B";
                    break;
                case "17":
                    attUrl = "#5F9EA0";
                    break;
                case "18":
                    attUrl = "#B8860B";
                    break;
                case "19":
                    attUrl = "#A0522D";
                    break;
                case "20":
                    attUrl = "#808080";
                    break;
                case "21":
                    attUrl = "#556B2F";
                    break;
                case "22":
                    attUrl = "#CD853F";
                    break;
                case "23":
                    attUrl = "#D8BFD8";
                    break;
                case "24":
                    attUrl = "#A0522D";
                    break;
                case "25":
                    attUrl = "#A0522D";
                    break;
            }
            // Some indexes share a colour: "19", "24" and "25" all map to #A0522D, and "0" equals
            // the default.
            return attUrl;
        }
        #endregion
    }
}
