/*
 * Holds text helpers for messages, URLs and file names. Most helpers catch their own exceptions
 * and return a fallback, usually the input or an empty string, so callers get no exceptions from
 * them. CheckFaceUrl depends on ChecKServerUrlOnlyDomain, which reads the server table from
 * ServerPara.ini, and caches its result in SystemPara.FaceDomainInfo, so that file is read only
 * until a non-blank domain has been stored.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using EllaTec.Codes.Common.SwtHost;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Common
{
    public partial class CheckDataUtil
    {

        /// <summary>
        /// 获取A标签refer的实际URL
        /// </summary>
        /// <param name="info">The info.</param>
        /// <returns>System.String.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetAMarkUrl(string info)
        {
            // Starts empty so that the blank check below swaps in the input whenever no value is
            // taken from the match.
            var temp = "";
            try
            {
                var _Regex = "(?:\\?|&)__refer=([^&]+)";
                var _Match = Regex.Match(info, _Regex, RegexOptions.IgnoreCase);

                if (_Match != null && _Match.Groups.Count > 2)
                {
                    temp = _Match.Groups[2].Value;
                }
            }
            catch
            {
                // A regex failure, such as null input, also falls back to the input.
                temp = info;
            }

            if (string.IsNullOrWhiteSpace(temp))
            {
                temp = info;
            }

            return temp;
        }


        /// <summary>
        /// 获取UA
        /// </summary>
        /// <param name="info">The info.</param>
        /// <returns>System.String.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetUserAgent(string info)
        {
            string temp;
            try
            {
                string[] _ValuesArray;
                bool _Find = !string.IsNullOrWhiteSpace(info);

                if (_Find)
                {
                    // The line is split on single spaces before decoding. An encoded space
                    // therefore decodes inside one field and does not change the field count.
                    _ValuesArray = info.Split(' ');
                    for (int i = 0; i < _ValuesArray.Length; i++)
                    {
                        _ValuesArray[i] = System.Web.HttpUtility.UrlDecode(_ValuesArray[i]);
                    }

                    // The user agent is taken to be the 18th space-separated field (index 17). For
                    // example, a line of 20 fields returns field 18, and a line of 17 fields
                    // returns an empty string.
                    bool _Is_Invalid_UserAgent = _ValuesArray.Length < 18;
                    if (_Is_Invalid_UserAgent)
                    {
                        temp = "";
                    }
                    else
                    {
                        temp = _ValuesArray[17];
                    }
                }
                else
                {
                    temp = "";
                }
            }
            catch
            {
                temp = "";
            }

            return temp;
        }

        /// <summary>
        /// 检查文件名是不是正常的文件名
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns><c>true</c> if valid file name; otherwise, <c>false</c>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsValidFileName(string fileName)
        {
            var temp = true;
            try
            {
                // The forbidden characters are the pipe, backslash, question mark, asterisk, angle
                // brackets, double quote and colon. For example, "a:b.txt" is rejected and
                // "a_b.txt" passes.
                var _InvalidChars = "|\\?*<\":>";
                // A null or blank name starts with _Find set to true, so it is reported as invalid
                // without scanning.
                var _Find = string.IsNullOrWhiteSpace(fileName);

                if (_Find == false)
                {
                    for (int i = 0; i < _InvalidChars.Length; i++)
                    {
                        var _Char = _InvalidChars[i];
                        if (fileName.Contains(_Char.ToString()))
                        {
                            _Find = true;
                            break;
                        }
                    }
                }

                temp = !_Find;
            }
            catch
            {
                temp = false;
            }

            return temp;
        }

        /// <summary>
        /// 从ServerPara.ini新增后主界面URL也由配置文件读取
        /// </summary>
        /// <param name="_ServerKind"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ChecKServerUrlOnlyDomain(string _ServerKind)
        {
            string temp = "";

            try
            {
                // Null input throws here. The catch logs it, and the method returns an empty
                // string.
                _ServerKind = _ServerKind.Trim();

                MemoryStream _ms = new MemoryStream();

                string CacheXmlPath = System.Windows.Forms.Application.StartupPath + @"\Yiling\ServerPara.ini";

                if (File.Exists(CacheXmlPath) == false)
                {
                    // The ini under the startup folder takes priority. The copy under the roaming
                    // application data folder is used only when the first one is absent.
                    CacheXmlPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\Zoos\ServerPara.ini";
                }

                if (File.Exists(CacheXmlPath))
                {
                    string[] _Lines1 = System.IO.File.ReadAllLines(CacheXmlPath);
                    int _Length1 = _Lines1.Length;

                    string xml = string.Format(@"<ServerKindDS xmlns=""http://tempuri.org/ServerKindDS.xsd"">");

                    // The file's first and last lines are skipped and the rest are wrapped in a
                    // ServerKindDS root with the dataset's namespace. ReadXml can then load the
                    // rows into the typed tables.
                    for (int i = 1; i < _Length1 - 1; i++)
                    {
                        xml += _Lines1[i];
                    }

                    xml += "</ServerKindDS>";

                    byte[] _Bytes = System.Text.Encoding.UTF8.GetBytes(xml);
                    _ms.Write(_Bytes, 0, _Bytes.Length);
                    _ms.Position = 0;

                    ServerKindDS _DS = new ServerKindDS();
                    _DS.ReadXml(_ms);

                    _ms.Close();

                    // Only the first three characters identify the server. For example, "ABCD"
                    // becomes "ABC" and is matched against Description 'ABC_外'. Input shorter than
                    // three characters throws here and is logged.
                    _ServerKind = _ServerKind.Substring(0, 3);

                    // Single quotes are doubled so that the value stays one string literal inside
                    // the DataTable filter expression.
                    DataRow[] _DrArray = _DS.ServerKind.Select("Description='" + (_ServerKind.Replace("'", "''") + "_外") + "'");
                    bool _Is_Empty_Ds = _DrArray.Length == 0;
                    if (_Is_Empty_Ds == false)
                    {
                        // When several rows match, only the first is used, and the returned URL
                        // keeps the "_外" suffix.
                        temp = (Convert.ToString(_DrArray[0]["Url"])) + "_外";
                    }
                }
            }
            catch (Exception E)
            {
                ErrorLog.AddErrorLog(E, "CheckDataUtil-ChecKServerUrlOnlyDomain");
            }

            return temp;
        }

        /// <summary>
        /// 检查文本中是否存在企业表情URL，如果存在则改动为自己的URL
        /// </summary>
        /// <param name="msgText">原始信息</param>
        /// <returns>修改后信息</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CheckFaceUrl(string msgText)
        {
            string temp;
            string oldStr = msgText;
            try
            {
                bool _Is_Empty_MsgText = string.IsNullOrWhiteSpace(oldStr);
                if (_Is_Empty_MsgText)
                {
                    temp = msgText;
                }
                else
                {
                    // The domain lookup and the rewrite happen only when the text contains the
                    // literal "2016/". Any other text is returned unchanged.
                    bool _Find = oldStr.Contains(@"2016/");
                    if (_Find)
                    {
                        // SystemPara.FaceDomainInfo acts as a shared cache. Once it holds a
                        // non-blank value, later calls skip the ini file entirely.
                        if (string.IsNullOrWhiteSpace(EllaTec.Codes.Pool.SystemPara.FaceDomainInfo))
                        {
                            if (!string.IsNullOrWhiteSpace(ChecKServerUrlOnlyDomain(EllaTec.Codes.Pool.SystemPara.ServerKind)))
                            {
                                EllaTec.Codes.Pool.SystemPara.FaceDomainInfo = ChecKServerUrlOnlyDomain(EllaTec.Codes.Pool.SystemPara.ServerKind).Trim();
                            }
                        }

                        bool _Is_Empty_FaceDomainInfo = string.IsNullOrWhiteSpace(EllaTec.Codes.Pool.SystemPara.FaceDomainInfo);
                        if (_Is_Empty_FaceDomainInfo == false)
                        {
                            // Every "2016/" is replaced with "Image/" followed by the domain. For
                            // example, "x/2016/a.gif" with domain "D_外" becomes
                            // "x/Image/D_外a.gif".
                            oldStr = Regex.Replace(oldStr, @"2016/", @"Image/" + EllaTec.Codes.Pool.SystemPara.FaceDomainInfo, RegexOptions.IgnoreCase);
                        }
                    }

                    temp = oldStr;
                }
            }
            catch
            {
                // On any failure, the caller receives the original text, not a partially rewritten
                // copy.
                temp = msgText;
            }

            return temp;
        }

        /// <summary>
        /// 普通的URL解码方法
        /// </summary>
        /// <param name="text">需要解码的字符</param>
        /// <param name="maxDecodeCount">最大解码次数</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CommonUrlDecodeFunction(string text, int maxDecodeCount)
        {
            string temp;

            try
            {
                var _Temp = text;

                var _IsNotEmptyString = !string.IsNullOrWhiteSpace(_Temp);
                if (_IsNotEmptyString)
                {
                    // A count of zero or less still allows one decoding pass.
                    if (maxDecodeCount <= 0)
                    {
                        maxDecodeCount = 1;
                    }

                    if (_Temp.Contains("%"))
                    {
                        int _CurrCount = 0;
                        // Decoding repeats only while a percent sign remains, which undoes
                        // multi-level encoding. For example, "%2541" becomes "%41" after one pass
                        // and "A" after two. With a limit of 1, the result is "%41".
                        while (_Temp.Contains("%") && _CurrCount < maxDecodeCount)
                        {
                            // UrlDecode also turns '+' into a space, but only in text that
                            // contains a percent sign.
                            _Temp = System.Web.HttpUtility.UrlDecode(_Temp);
                            _CurrCount = _CurrCount + 1;
                        }
                    }
                }

                temp = _Temp;
            }
            catch
            {
                temp = text;
            }

            return temp;
        }

        /// <summary>
        /// 文本内容如果不需要显示Label之间的空格时使用。
        /// </summary>
        /// <param name="itemContent"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CleanSpaceBetweenLabel(string itemContent)
        {
            var temp = "";

            try
            {
                var _Temp = string.Empty;

                // Null or blank input returns an empty string, not the original text.
                if (!string.IsNullOrWhiteSpace(itemContent))
                {
                    _Temp = itemContent;

                    // The pattern matches only an attribute-free opening tag directly followed by
                    // whitespace and a closing tag. The two tag names need not be the same. For
                    // example, "<b>  </b>" becomes "<b></b>", while "<b>x </b>" is left as it is.
                    _Temp = Regex.Replace(_Temp, "(<[A-Za-z0-9]+>)(\\s+)(</[A-Za-z0-9]+>)", "$1$3", RegexOptions.IgnoreCase);
                }

                temp = _Temp;
            }
            catch
            {
                temp = itemContent;
            }

            return temp;
        }

        /// <summary>
        /// 处理消息内容：去除不需要显示的消息子元素，将&lt;prop&gt;、&lt;script&gt;、&lt;style&gt;及其子元素删除
        /// </summary>
        /// <param name="itemContent"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CleanMsgWithoutNoteAndStyleAndAcript(string itemContent)
        {
            string temp;

            try
            {
                var _Temp = string.Empty;

                // Null or blank input returns an empty string, like CleanSpaceBetweenLabel.
                if (string.IsNullOrWhiteSpace(itemContent) == false)
                {
                    _Temp = itemContent;

                    // Declarations and comments starting with "<!" are removed first, up to the
                    // nearest '>'.
                    _Temp = Regex.Replace(_Temp, @"<!(.*?)>", @"");
                    // Each prop, script or style element is first replaced by its own marker
                    // token. The final Replace calls strip those markers, so each element and its
                    // content disappear from the text. Without RegexOptions.Singleline, ".*?" does
                    // not cross a line break, so an element that spans lines is not matched.
                    _Temp = Regex.Replace(_Temp, @"<prop.*?(/>|</prop>)", @"SKCNIPSWTYLCNTSY_Q3BKKw2G", RegexOptions.IgnoreCase);
                    _Temp = Regex.Replace(_Temp, @"<script.*?(/>|</script>)", @"SKCNIPSWTYLCNTSY_hRRCHuXTlI9qQmj4", RegexOptions.IgnoreCase);
                    _Temp = Regex.Replace(_Temp, @"<style.*?(/>|</style>)", @"SKCNIPSWTYLCNTSY_ZTlKbCFXB3J13csq", RegexOptions.IgnoreCase);
                    _Temp = Regex.Replace(_Temp, @"SKCNIPSWTYLCNTSY_k5C3Vm8pPJdI4FNP(.*?)SKCNIPSWTYLCNTSY_Q3BKKw2G", @"SKCNIPSWTYLCNTSY_w7g1woAxDCZHkVe5", RegexOptions.IgnoreCase);
                    _Temp = Regex.Replace(_Temp, @"SKCNIPSWTYLCNTSY_uxHO0wlvFgYdvY5L(.*?)SKCNIPSWTYLCNTSY_ZTlKbCFXB3J13csq", @"", RegexOptions.IgnoreCase);
                    _Temp = Regex.Replace(_Temp, @"SKCNIPSWTYLCNTSY_FRb8WCLnLAocDgQB(.*?)SKCNIPSWTYLCNTSY_hRRCHuXTlI9qQmj4", @"", RegexOptions.IgnoreCase);
                    // These two Replace calls remove every marker that the steps above can leave
                    // behind.
                    _Temp = _Temp.Replace(@"SKCNIPSWTYLCNTSY_Q3BKKw2G", @"").Replace(@"SKCNIPSWTYLCNTSY_hRRCHuXTlI9qQmj4", @"");
                    _Temp = _Temp.Replace(@"SKCNIPSWTYLCNTSY_ZTlKbCFXB3J13csq", @"").Replace(@"SKCNIPSWTYLCNTSY_w7g1woAxDCZHkVe5", @"");
                }

                temp = _Temp;
            }
            catch
            {
                temp = itemContent;
            }

            return temp;
        }
    }
}
