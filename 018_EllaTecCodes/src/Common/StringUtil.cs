/*
 * Static helpers for chat messages. They validate and classify input, rewrite message HTML for
 * display and word filtering, turn codes into display text and produce random demo values. Literal
 * strings and patterns come from gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo by number,
 * and display texts come from nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm, so methods passing the same
 * number share one string; pattern 441142 in particular decides what every image-tag method treats
 * as a tag. GetShowLastMsg chains GetNewGuid and RemoveHtmlTag, and ConvertBigImgToAtag depends on
 * GetHtmlImgTagAndUrl and HttpUtil.GetHeadInfo. The only shared state is one static Random and a
 * time zone Hashtable built on first use; many methods catch their own exceptions and return a
 * fallback such as false, an empty string or the input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml;

namespace EllaTec.Codes.Common
{
public partial class StringUtil
{
    /// <summary>
    /// Every random helper below draws from this one instance, created once when the class
    /// initializes, so consecutive calls continue one sequence instead of reseeding each time.
    /// </summary>
    private static Random random = new Random();
    /// <summary>
    /// 获取枚举字段的描述信息
    /// </summary>
    /// <param name="enumValue"></param>
    /// <returns></returns>
    public static string GetEnumDescription(Enum enumValue)
    {
        // ToString on an enum value gives the member name, which is then looked up as a field of
        // the enum type. For a value with no single named member, such as a number outside the
        // enum or a combined flags value shown as "A, B", GetField finds nothing, field is null
        // and the next line throws NullReferenceException.
        string str = enumValue.ToString();
 
        System.Reflection.FieldInfo field = enumValue.GetType().GetField(str);
        object[] objs = field.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
 
        // Only the first DescriptionAttribute is used; a member without one gives back its own
        // name, so a defined value always yields some text.
        if (objs == null || objs.Length == 0)
            return str;
        else
        {
            System.ComponentModel.DescriptionAttribute da = (System.ComponentModel.DescriptionAttribute)objs[0];
            return da.Description;
        }
    }
    #region Base64
    /// <summary>
    /// Bas464编码
    /// </summary>
    /// <param name="data">待编码数据</param>
    /// <returns></returns>
    public static string Base64Encode(string data)
    {
        string result;
        try
        {
            // Null and empty input both return an empty string without encoding anything.
            if (string.IsNullOrEmpty(data))
            {
                result = string.Empty;
            }
            else
            {
                // Convert produces standard Base64 of the UTF-8 bytes, then '+' becomes '.' and
                // '/' becomes '*'; '=' padding is left as it is. Example: "??>" has bytes 3F 3F
                // 3E, which encode to "Pz8+", returned as "Pz8.".
                result = Convert.ToBase64String(Encoding.UTF8.GetBytes(data)).Replace("+", ".").Replace("/", "*");
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return result;
    }
    /// <summary>
    /// Base64解码
    /// </summary>
    /// <param name="data">已编码数据</param>
    /// <returns></returns>
    public static string Base64Decode(string data)
    {
        string result;
        try
        {
            // A null argument raises ArgumentNullException and text that is not valid Base64
            // raises FormatException; the catch below passes both on to the caller. The bytes are
            // read back as UTF-8, the same encoding Base64Encode writes.
            byte[] bytes = Convert.FromBase64String(data);
            result = Encoding.UTF8.GetString(bytes);
        }
        catch (Exception ex)
        {
            throw ex;
        }
        return result;
    }
    #endregion
    /// <summary>
    /// 获取一个随机数guid
    /// </summary>
    /// <returns></returns>
    public static string GetNewGuid()
    {
        // The format specifier comes from the lookup table. GetShowLastMsg uses these strings as
        // temporary placeholder tokens, so their text has to pass through RemoveHtmlTag and
        // HtmlEncode unchanged.
        return Guid.NewGuid().ToString(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(157418));
    }
    /// <summary>
    /// 随机生成顾客昵称
    /// </summary>
    /// <param name="length"></param>
    /// <returns></returns>
    public static string GetRandomNickName(int length)
    {
        string nickName = "";
        Encoding charSet = Encoding.GetEncoding(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(484504));
        int i;
        byte[] byteArray;
        // Each pass appends one character decoded from a two-byte pair in the encoding named by
        // lookup 484504. A length of zero or less gives "". The nickname grows by string
        // concatenation, so the cost rises with length.
        for (int j = 0; j < length; j++)
        {
            // k runs from 16 to 55, so the first byte k+160 runs from 176 to 215. When k is 55
            // (first byte 215), i is 1 to 89 and the second byte is 161 to 249. Otherwise i is 1
            // to 94 and the second byte is 161 to 254.
            int k= random.Next(16,56);
            if(k==55)
            {
                i = random.Next(1,90);
            }
            else
                i = random.Next(1,95);
            byteArray = new byte[] { (byte)(k+160), (byte)(i+160) };
            nickName+=charSet.GetString(byteArray);
        }
        return nickName;
    }
    /// <summary>
    /// 获取随机聊天状态
    /// </summary>
    /// <returns></returns>
    public static int GetRandomChatStatus()
    {
        // Next excludes its upper bound, so the status is 0 to 7.
        return StringUtil.random.Next(0, 8);
    }
    /// <summary>
    /// 获取顾客是否新顾客
    /// </summary>
    /// <returns></returns>
    public static string GetRandomChatCustomer()
    {
        // Returns "0", "1" or "2" as text.
        return StringUtil.random.Next(0, 3).ToString();
    }
    /// <summary>
    /// 获取随机聊天的未读消息数量
    /// </summary>
    /// <returns></returns>
    public static string GetRandomChatNoReadCount()
    {
        // Returns "1" to "4" as text; never "0".
        return StringUtil.random.Next(1, 5).ToString();
    }
    /// <summary>
    /// 获取随机聊天类型
    /// </summary>
    /// <returns></returns>
    public static List<int> GetRandomChatTypes()
    {
        List<int> list = new List<int>();
        // num is 0, 1 or 2, so the list may be empty. Each entry is 0 to 5, and repeats are
        // allowed.
        int num = StringUtil.random.Next(0, 3);
        for (int i = 0; i < num; i++)
        {
            list.Add(StringUtil.random.Next(0, 6));
        }
        return list;
    }
    /// <summary>
    /// 检验用户名是否合法
    /// </summary>
    /// <param name="userName"></param>
    /// <returns></returns>
    public static bool CheckUserName(string userName)
    {
        bool flag;
        // Null or empty names are rejected before the character scan.
        if (string.IsNullOrEmpty(userName))
        {
            flag = false;
        }
        else
        {
            // The rejected set is a comma plus whatever Path.GetInvalidFileNameChars returns on
            // the running platform, so the result can differ between hosts. IndexOfAny finds any
            // one of them anywhere in the name, and a hit means invalid; "a,b" and "a/b" are both
            // rejected.
            char[] array = ",,".Concat(Path.GetInvalidFileNameChars()).ToArray<char>();
            flag = userName.IndexOfAny(array) > -1;
            if (flag)
            {
                flag = false;
            }
            else
            {
                flag = true;
            }
        }
        return flag;
    }
    /// <summary>
    /// 判断浏览器是否是手机游览器
    /// </summary>
    /// <param name="ua"></param>
    /// <returns></returns>
    public static bool IsMobile(string ua)
    {
        bool result;
        try
        {
            // An empty user agent is not mobile. The match ignores case, and any exception from
            // building or running the regex also gives false.
            if (string.IsNullOrEmpty(ua))
            {
                result = false;
            }
            else
            {
                string pattern = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(163116);
                Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
                result = regex.IsMatch(ua);
            }
        }
        catch
        {
            result = false;
        }
        return result;
    }
    /// <summary>
    /// Returns the value for key from a URL or query string. It returns an empty string when the
    /// input is empty, nothing matches or anything throws. The whole input is URL-decoded first, so
    /// percent-escapes in the value are already resolved when the patterns run.
    /// </summary>
    public static string GetUrlParam(string urlInput, string key)
    {
        string text = default(string);
        try
        {
            if (string.IsNullOrEmpty(urlInput))
            {
                text = string.Empty;
            }
            else
            {
                urlInput = HttpUtility.UrlDecode(urlInput);
                // key is joined into the pattern without Regex.Escape, so regex metacharacters in
                // key are read as pattern syntax. A pattern that will not compile throws
                // ArgumentException, which the catch turns into "".
                Regex regex = new Regex(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(484394) + key + 
                gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(484414));
                Match match = regex.Match(urlInput);
                text = string.Empty;
                if (match.Success)
                {
                    // The first match is stripped of a leading '?' and of '&' at both ends. Within
                    // that text, a second pattern built around key the same way is replaced by
                    // nothing, and what remains is taken as the value.
                    text = new Regex(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(171196) + key + 
                    gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(167488)).Replace(match.Value.TrimStart(new char[]{'?'}).Trim(new char[]{
                        '&'
                    }), "");
                    // Everything from the first space on is dropped, so only the part before it is
                    // returned.
                    if (text.IndexOf(' ') > -1)
                    {
                        text = text.Split(new char[]{
                            ' '
                        })[0];
                    }
                }
            }
        }
        catch (Exception)
        {
            text = string.Empty;
        }
        return text;
    }
    /// <summary>
    /// 去掉LIBR标签
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string ClearEndLIBR(string source)
    {
        string result;
        // Null or empty input gives "", never null.
        if (string.IsNullOrEmpty(source))
        {
            result = "";
        }
        else
        {
            // Both suffixes are compared ignoring case. Each pass removes the last four characters
            // and tests again, so several trailing markers in a row are all removed.
            while (source.EndsWith(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(131474), StringComparison.OrdinalIgnoreCase)
                || source.EndsWith(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(117598), StringComparison.OrdinalIgnoreCase))
            {
                source = source.Substring(0, source.Length - 4);
            }
            result = source;
        }
        return result;
    }
    /// <summary>
    /// 获取ipaddr里对应的onlinetype类型（主要转变老代码遗留的版本问题）
    /// </summary>
    /// <returns></returns>
    public static string GetOnlineType(string _s)
    {
        string result;
        // Null input returns null, and so does input with no match; otherwise only the first
        // match, found ignoring case, is returned.
        if (_s == null)
        {
            result = null;
        }
        else
        {
            string pattern = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(530252);
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            Match match = regex.Match(_s);
            if (match.Success)
            {
                result = match.Value;
            }
            else
            {
                result = null;
            }
        }
        return result;
    }
    #region 页面状态码与字符串转变的方法
    /// <summary>
    /// Maps a color depth to display text. 0 gives "", and 4, 8 and 16 each have their own text
    /// from EG0MNdfQxmKhZpiFjm. Any other value, including negatives, 24 and 32, uses one shared
    /// template in which the lookup 492840 string is replaced by the number; for 32 the output is
    /// that template with "32" in place of the token.
    /// </summary>
    public static string ColorDepthTostring(int colorDepth)
    {
        string result;
        if (colorDepth == 0)
        {
            result = "";
        }
        else
        {
            if (colorDepth == 4)
            {
                result = nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.ApV0fArpBG();
            }
            else
            {
                if (colorDepth == 8)
                {
                    result = nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.jrQ09Rneb3();
                }
                else
                {
                    if (colorDepth == 16)
                    {
                        result = nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.Vwg0vH5SkJ();
                    }
                    else
                    {
                        result = nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.WPE01dwrrm().Replace(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(492840), colorDepth.ToString());
                    }
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Filled on the first call of TimeZonetoString and reused after that. The keys are strings
    /// from the lookup table and the values are display texts. Nothing clears or rebuilds it.
    /// </summary>
    private static Hashtable timeZoneTable;
    /// <summary>
    /// 获取时区描述
    /// </summary>
    /// <param name="_zone"></param>
    /// <returns></returns>
    public static string TimeZonetoString(object _zone)
    {
        // The table is built only once, with 31 entries. Hashtable.Add throws ArgumentException on
        // a repeated key, so every key here must differ from the others.
        if (timeZoneTable == null)
        {
            timeZoneTable = new Hashtable();
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(490706), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.xFMOaIU3td());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(309594), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.KixOXbepB1());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(138572), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.o6DO0TCGYd());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(310034), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.spqOhqvbCX());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(188766), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.YlaOC8fdcB());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(188760), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.FJ6OKtuTxm());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(188754), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.krLOmu4d1D());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(111898), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.hrQOSrIbFB());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(111828), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.vmuOpF03ij());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(491238), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.BIDOwxUhZK());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(36206), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.VFmOxiJmFg());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(18296), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.ng3OyZ7HOZ());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(15156), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.Uj8Of9RGg3());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(15808), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.m3KO9JtX8p());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(36630), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.FvcOvViVLq());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(162304), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.FH8OrgNAxQ());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(491838), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.pNsO1m9gs9());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(491934), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.y2hOVj7Y1L());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(491980), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.g5CO8dpjVI());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(492050), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.XHkOZ252ee());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(492096), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.V1uOAtyHkV());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(492168), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.cQBOGIpmgX());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(492240), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.ct2Oi3P0jh());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(492298), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.pkaOQri2ig());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(312930), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.MhPOjSMuec());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(492352), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.mJ8OzLPBpN());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(492426), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.tVQh4aYgVa());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(492482), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.epdhN2fax9());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(492576), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.xgJhaenGnj());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(492646), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.liQhXMq2MW());
            timeZoneTable.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(492728), nOUbQC8wICq7U51HDb.EG0MNdfQxmKhZpiFjm.ryRh0cnQp0());
        }
        // Hashtable compares keys with Equals on the object as passed, so _zone must be a string
        // equal to a key; a boxed number with the same digits does not match. An unknown zone
        // gives "", and a null _zone makes ContainsKey throw ArgumentNullException.
        if (timeZoneTable.ContainsKey(_zone))
        {
            return timeZoneTable[_zone].ToString();
        }
        else
            return "";
    }
    #endregion
    #region 翻译专用
    /// <summary>
    /// 翻译通用编码解码
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static string CommonDecode(string value)
    {
        Encoding encode = null;
        // Candidate encodings are tried in a fixed order, and the first one that passes wins:
        // UTF-8, then the encoding named by lookup 484504, then Encoding.Default. A null value
        // throws at ToUpper, because nothing here guards it.
        List<Encoding> list = new List<Encoding>();
        list.Add(Encoding.UTF8);
        list.Add(Encoding.GetEncoding(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(484504)));
        list.Add(Encoding.Default);
        foreach (Encoding e in list)
        {
            // Round-trip test: decode the upper-cased input with e, encode the result back with e
            // and upper-case it; equality means e reproduces the same escapes. Both sides are
            // upper-cased because UrlEncode writes hex digits in lower case, so "%E4" and "%e4"
            // compare as equal.
            string tempstr = HttpUtility.UrlDecode(value.ToUpper(), e);
            string tempvalue = HttpUtility.UrlEncode(tempstr, e).ToUpper();
            if (value.ToUpper() == tempvalue)
            {
                encode = e;
                break;
            }
        }
        string output;
        // With a matching encoding the original value, not the upper-cased one, is decoded, so
        // letter case in plain text is kept.
        if (encode != null)
        {
            output = HttpUtility.UrlDecode(value, encode);
            // If the decoded text still holds the lookup 17080 string, the value is decoded again
            // in two stages: first with the encoding from lookup 484456, then the result once more
            // with the 484504 encoding. That result replaces output only when the string is gone
            // from it; otherwise the first decoding stands.
            if (output.Contains(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(17080)))
            {
                string tempstr = HttpUtility.UrlDecode(value, Encoding.GetEncoding(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(484456)));
                tempstr = HttpUtility.UrlDecode(tempstr, Encoding.GetEncoding(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(484504)));
                if (!tempstr.Contains(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(17080)))
                {
                    output = tempstr;
                }
            }
        }
        else
        {
            // When no encoding survives the round trip, the same two-stage decoding is used
            // without any check.
            output = HttpUtility.UrlDecode(value, Encoding.GetEncoding(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(484456)));
            output = HttpUtility.UrlDecode(output, Encoding.GetEncoding(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(484504)));
        }
        return output;
    }
    #endregion

    /// <summary>
    /// Runs 17 case-insensitive regex replacements in sequence, each on the output of the one
    /// before, so moving a step can change what later steps see. Eight of them delete their matches
    /// and nine put lookup strings in their place. A null msg throws ArgumentNullException from the
    /// first Regex.Replace. GetShowLastMsg calls this before HtmlEncode.
    /// </summary>
    public static string RemoveHtmlTag(string msg)
    {
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(102968), "", RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(530396), "", RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103024), "", RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103048), "", RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103058), "", RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103074), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103102), RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103108), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(9786), RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103134), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103158), RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103164), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103188), RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103194), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(24254), RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103224), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103256), RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103262), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103292), RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103298), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103330), RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103336), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103366), RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103372), "", RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103392), "", RegexOptions.IgnoreCase);
        msg = Regex.Replace(msg, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103418), "", RegexOptions.IgnoreCase);
        return msg;
    }
    /// <summary>
    /// 获取 文本内所有a标签的href属性
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static List<string> GetHtmlATagUrl(string source)
    {
        // Null or empty source yields an empty list, never null.
        List<string> list = new List<string>();
        if (!string.IsNullOrEmpty(source))
        {
            string parrten = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(530540);
            // Unlike the image-tag helpers, this pattern is case-sensitive. One entry is added per
            // match in document order, so a URL that appears twice is listed twice, and a match
            // whose named group captured nothing adds "".
            Regex r = new Regex(parrten);
            MatchCollection mc = r.Matches(source);
            foreach (Match m in mc)
            {
                list.Add(m.Groups[gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(501858)].Value);
            }
        }
        return list;
    }
    /// <summary>
    /// 获取 文本内a标签的内容
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string GetHtmlATagContent(string source)
    {
        try
        {
            if (!string.IsNullOrEmpty(source))
            {
                string parrten = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(530650);
                Regex r = new Regex(parrten);
                MatchCollection mc = r.Matches(source);
                // source is overwritten on each match, so the result is the named group of the
                // last match. With no match, or with null or empty input, source comes back
                // unchanged, and the empty catch also returns source as it stood.
                foreach (Match m in mc)
                {
                    source = m.Groups[gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(121002)].Value.ToString();
                }
            }
        }
        catch
        {
        }
        return source;
    }
    /// <summary>
    /// 获取图片信息
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static List<string> GetHtmlImgTagUrl(string source)
    {
        List<string> list = new List<string>();
        // Pattern 441142 is the image-tag pattern shared by ReplaceImgTagToGuoqi, ReplaceMinGanCi,
        // ReplaceHtmlImgTag, GetShowLastMsg and both ReplaceSwtExpression methods, so changing it
        // changes all of them. Matching ignores case. A null source throws ArgumentNullException
        // here, since nothing guards it.
        string parrten = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(441142);
        Regex r = new Regex(parrten, RegexOptions.IgnoreCase);
        MatchCollection mc = r.Matches(source);
        if (mc.Count > 0)
        {
            foreach (Match m in mc)
            {
                // The group named by lookup 530792 is also the one ReplaceSwtExpressionImageToCode
                // reads from each tag.
                list.Add(m.Groups[gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(530792)].Value);
            }
        }
        return list;
    }
    /// <summary>
    /// 获取html所有图片信息
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static List<Tuple<string, string>> GetHtmlImgTagAndUrl(string text)
    {
        // Returns null rather than an empty list when there is no match or when anything throws,
        // and callers such as ConvertBigImgToAtag test for null. Each pair holds the whole matched
        // text and its first capture group.
        List<Tuple<string, string>> list = null;
        try
        {
            string guanjianzi = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(530808);
            // Singleline lets '.' cross line breaks, so a tag written over several lines still
            // matches, and Multiline makes '^' and '$' work per line.
            Regex r = new Regex(guanjianzi, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Singleline);
            MatchCollection mc = r.Matches(text);
            if (mc != null && mc.Count > 0)
            {
                list = new List<Tuple<string, string>>();
                foreach (Match m in mc)
                {
                    try
                    {
                        string key = m.Value;
                        string value = m.Groups[1].Value;
                        // Pairs with an empty match or an empty first group are skipped. The list
                        // can therefore be non-null yet shorter than the match count, or even
                        // empty.
                        if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(value))
                        {
                            list.Add(new Tuple<string, string>(key, value));
                        }
                    }
                    catch { }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.AddErrorLog(ex, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(530878));
        }
        return list;
    }
    /// <summary>
    /// 将大图变成链接替换
    /// </summary>
    /// <param name="text"></param>
    /// <returns></returns>
    public static string ConvertBigImgToAtag(string text)
    {
        try
        {
            // The scan and the network checks run only when the lower-cased text contains the
            // lookup 139180 string. A null text throws at ToLower; the catch logs it and null is
            // returned.
            if (text.ToLower().Contains(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(139180)))
            {
                List<Tuple<string, string>> list = GetHtmlImgTagAndUrl(text);
                if (list != null && list.Count > 0)
                {
                    foreach (Tuple<string, string> item in list)
                    {
                        CustomLog.AddDevLog(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(19866), item.Item2);
                        int filelen = 0;
                        string filename = "";
                        // HttpUtil.GetHeadInfo fills filelen and filename for the URL in Item2,
                        // with 200 as its last argument. A false result logs the lookup 531156
                        // message and skips that image. The requests run one after another, so a
                        // message with many images waits for each of them.
                        bool issuc = EllaTec.Codes.Http.HttpUtil.GetHeadInfo(item.Item2, out filelen, out filename, 200);
                        if (!issuc)
                        {
                            CustomLog.AddDevLog(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(19866), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531156));
                            continue;
                        }
                        CustomLog.AddDevLog(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(19866), string.Format(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(530934), filelen, filename));
                        // 5 << 20 is 5 × 1,048,576 = 5,242,880, so an image is converted only when
                        // its reported length is above that; exactly 5,242,880 stays an image.
                        // string.Replace swaps every copy of the same tag text for the URL placed
                        // between the lookup 531026 and 531048 strings.
                        if (filelen > (5 << 20))
                        {
                            text = text.Replace(item.Item1, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531026) + item.Item2 + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531048));
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ErrorLog.AddErrorLog(ex, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531202));
        }
        return text;
    }
    /// <summary>
    /// Handles every image tag found by pattern 441142. With isguoqi true, the whole tag becomes
    /// the lookup 531258 string. Otherwise only the lookup 139180 string inside the tag changes to
    /// the lookup 531278 string, and the rest of the tag is kept. All matches come from the source
    /// before any replacement, and string.Replace changes every copy of a tag at once, so repeated
    /// identical tags are handled on their first match. A null source throws ArgumentNullException.
    /// </summary>
    public static string ReplaceImgTagToGuoqi(string source, bool isguoqi)
    {
        string parrten = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(441142);
        Regex regex = new Regex(parrten, RegexOptions.IgnoreCase);
        MatchCollection matchcollection = regex.Matches(source);
        bool flag = matchcollection.Count > 0;
        if (flag)
        {
            foreach (Match oneMatch in matchcollection)
            {
                string value = oneMatch.Value;
                if (isguoqi)
                {
                    source = source.Replace(value, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531258));
                }
                else
                {
                    source = source.Replace(value, value.Replace(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(139180), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531278)));
                }
            }
        }
        return source;
    }
    /// <summary>
    /// Replaces sourceW with replaceW in plain text while protecting markup. Matches of pattern
    /// 530650 get the replacement only inside their 121002 group, image tags of pattern 441142 are
    /// kept whole, and everything else is replaced freely. Each protected piece is stored in a list
    /// and swapped for the lookup 531380 placeholder. The text is then split on that placeholder,
    /// and pieces and stored fragments are joined back in turn. Text that BelnoRix.IsEmpty reports
    /// as empty is returned as it is.
    /// </summary>
    public static string ReplaceMinGanCi(string text, string sourceW, string replaceW)
    {
        try
        {
            if (BelnoRix.IsEmpty(text))
            {
                return text;
            }
            bool isp = false;
            // Text that starts with the lookup 449486 string and ends with the lookup 137582
            // string sets isp. The two patterns below strip that wrapping, and the same strings
            // are put back around the result at the end.
            if (text.StartsWith(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(449486)) && text.EndsWith(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(137582)))
            {
                isp = true;
                text = Regex.Replace(text, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531354), "", RegexOptions.IgnoreCase);
                text = Regex.Replace(text, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531366), "", RegexOptions.IgnoreCase);
            }
            List<string> listnoreplace = new List<string>();
            string jg = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531380);
            Regex regex = new Regex(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(530650), RegexOptions.IgnoreCase);
            MatchCollection matchcollection = regex.Matches(text);
            foreach (Match oneMatch in matchcollection)
            {
                string b = oneMatch.Groups[gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(121002)].Value;
                // The replacement is made in the captured content only, and the match is then
                // rebuilt with that content swapped in; every copy of b inside the match is
                // swapped.
                string replacedContent = b.Replace(sourceW, replaceW);
                listnoreplace.Add(oneMatch.Value.Replace(b, replacedContent));
                // text.Replace turns every copy of the matched text into the placeholder, while
                // the list gets one entry per match.
                text = text.Replace(oneMatch.Value, jg);
            }
            regex = new Regex(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(441142), RegexOptions.IgnoreCase);
            matchcollection = regex.Matches(text);
            foreach (Match oneMatch in matchcollection)
            {
                listnoreplace.Add(oneMatch.Value);
                text = text.Replace(oneMatch.Value, jg);
            }
            // Splitting gives one more piece than there are placeholders. Piece i is followed by
            // stored fragment i, and the last piece by nothing. Example: with one protected
            // fragment F, "aXbFcX" splits into "aXb" and "cX"; with sourceW "X" and replaceW "Y"
            // the result is "aYb" + F + "cY".
            string[] arrTmp = text.Split(new string[] { jg }, StringSplitOptions.None);
            text = "";
            if (arrTmp.Length > 0)
            {
                for (int i = 0; i < arrTmp.Length; i++)
                {
                    text = text + arrTmp[i].Replace(sourceW, replaceW) + (i < listnoreplace.Count() ? listnoreplace[i] : "");
                }
            }
            else
            {
                for (int i = 0; i < listnoreplace.Count(); i++)
                {
                    text += listnoreplace[i];
                }
            }
            if (isp)
            {
                text = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(449486) + text + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(137582);
            }
        }
        catch (Exception ee)
        {
            // Any exception is logged with the current text and both words. text is then returned
            // as it stood when the exception was thrown, which may be partly rewritten. An empty
            // sourceW makes string.Replace throw ArgumentException and ends up here.
            ErrorLog.AddErrorLog(ee, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531410) + text + Environment.NewLine + sourceW + Environment.NewLine + replaceW);
        }
        return text;
    }
    /// <summary>
    /// 将htmlimg替换为可以识别的标签
    /// </summary>
    /// <param name="source"></param>
    /// <returns></returns>
    public static string ReplaceHtmlImgTag(string source, bool isshowbiaoqiang)
    {
        // Each image tag from pattern 441142 is sorted by a case-sensitive Contains on its full
        // text: a tag holding the lookup 531446 or 152556 string counts as an image. Other tags
        // are always replaced by the lookup 118236 string. Image tags are replaced by the lookup
        // 531476 string only when isshowbiaoqiang is false, and are otherwise left in place.
        string parrten = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(441142);
        Regex regex = new Regex(parrten, RegexOptions.IgnoreCase);
        MatchCollection matchcollection = regex.Matches(source);
        bool flag = matchcollection.Count > 0;
        if (flag)
        {
            foreach (Match oneMatch in matchcollection)
            {
                bool isimage = oneMatch.Value.Contains(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531446)) || oneMatch.Value.Contains(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(152556));
                if (!isimage)
                {
                    source = source.Replace(oneMatch.Value, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(118236));
                }
                else
                {
                    if (!isshowbiaoqiang)
                    {
                        source = source.Replace(oneMatch.Value, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531476));
                    }
                }
            }
        }
        return source;
    }
    /// <summary>
    /// Builds display text in three passes. Each image tag is swapped for a fresh GetNewGuid token
    /// and its display form is remembered; the rest then goes through RemoveHtmlTag and HtmlEncode;
    /// finally the tokens are turned back into the remembered forms. Tags that are kept therefore
    /// come out as raw markup while all other text is encoded. This depends on the token text
    /// passing through RemoveHtmlTag and HtmlEncode unchanged.
    /// </summary>
    public static string GetShowLastMsg(string source, bool isshowbiaoqiang)
    {
        string parrten = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(441142);
        Regex regex = new Regex(parrten, RegexOptions.IgnoreCase);
        MatchCollection matchcollection = regex.Matches(source);
        Dictionary<string, string> dictionary = new Dictionary<string, string>();
        bool flag = matchcollection.Count > 0;
        if (flag)
        {
            foreach (Match oneMatch in matchcollection)
            {
                string newimgstr = GetNewGuid();
                string value = oneMatch.Value;
                string lowerValue = oneMatch.Value.ToLower();
                // Unlike ReplaceHtmlImgTag, this test ignores case and also accepts the lookup
                // 531488 string. Image tags stay as they are when isshowbiaoqiang is true and
                // become the lookup 531476 string when it is false; every other tag becomes the
                // lookup 118236 string.
                if (lowerValue.Contains(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531446).ToLower()) || lowerValue.Contains(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(152556).ToLower()) || lowerValue.Contains(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531488).ToLower()))
                {
                    if (!isshowbiaoqiang)
                    {
                        value = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531476);
                    }
                }
                else
                {
                    value = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(118236);
                }
                dictionary.Add(newimgstr, value);
                // string.Replace swaps every copy of this tag text for the one token.
                source = source.Replace(oneMatch.Value, newimgstr);
            }
        }
        source = HttpUtility.HtmlEncode(RemoveHtmlTag(source));
        foreach (KeyValuePair<string, string> onepair in dictionary)
        {
            source = source.Replace(onepair.Key, onepair.Value);
        }
        return source;
    }
    public static string ReplaceSwtExpressionImageToCode(string source)
    {
        string parrten = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(441142);
        Regex regex = new Regex(parrten, RegexOptions.IgnoreCase);
        MatchCollection matchcollection = regex.Matches(source);
        bool flag = matchcollection.Count > 0;
        if (flag)
        {
            foreach (Match oneMatch in matchcollection)
            {
                // For each image tag, the value of group 530792 is tested for the lookup 531548
                // string; tags without it are left unchanged.
                string value = oneMatch.Groups[gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(530792)].ToString();
                bool terfind = value.Contains(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531548));
                if (terfind)
                {
                    // The part after the last occurrence of the lookup 17974 string is kept, with
                    // the lookup 238398 string removed from it. If 17974 is absent, LastIndexOf
                    // gives -1 and Substring(0) keeps the whole value. The tag is then replaced by
                    // that part, placed between the lookup 531570 and 531578 strings.
                    value = value.Substring(value.LastIndexOf(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(17974)) + 1).Replace(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(238398), "");
                    source = source.Replace(oneMatch.Value, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531570) + value + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531578));
                }
            }
        }
        return source;
    }
    public static string ReplaceSwtExpressionImageToText(string source)
    {
        string parrten = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(441142);
        Regex regex = new Regex(parrten, RegexOptions.IgnoreCase);
        MatchCollection matchcollection = regex.Matches(source);
        bool flag = matchcollection.Count > 0;
        if (flag)
        {
            foreach (Match oneMatch in matchcollection)
            {
                // Every image tag, whatever it contains, becomes the same lookup 531476 string
                // that ReplaceHtmlImgTag and GetShowLastMsg use when isshowbiaoqiang is false.
                source = source.Replace(oneMatch.Value, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531476));
            }
        }
        return source;
    }
    public static bool IsValidIP(string ip)
    {
        bool result;
        try
        {
            // The pattern check runs first. A null ip throws ArgumentNullException there, and the
            // catch returns false.
            bool valid = Regex.IsMatch(ip, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531586));
            if (!valid)
            {
                result = false;
            }
            else
            {
                string[] strArray = ip.Split(new char[]{
                    '.'
                });
                if (strArray.Length == 4 || strArray.Length == 6)
                {
                    bool flag = int.Parse(strArray[0]) < 256;
                    if (flag)
                    {
                        bool flag2 = int.Parse(strArray[1]) < 256;
                        if (flag2)
                        {
                            bool flag3 = int.Parse(strArray[2]) < 256;
                            if (flag3)
                            {
                                bool flag4 = int.Parse(strArray[3]) < 256;
                                if (flag4)
                                {
                                    result = true;
                                }
                                else
                                {
                                    result = false;
                                }
                            }
                            else
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = false;
                }
            }
        }
        catch
        {
            result = false;
        }
        return result;
    }
    /// <summary>
    /// 校验手机号 true为是手机号  false为不是手机号
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static bool IsPhoneNumber(string input)
    {
        bool result;
        // Null or empty input is not a phone number. Otherwise the lookup 531682 pattern decides,
        // with case significant.
        bool flag = string.IsNullOrEmpty(input);
        if (flag)
        {
            result = false;
        }
        else
        {
            result = new Regex(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531682)).IsMatch(input);
        }
        return result;
    }
    /// <summary>
    /// 校验聊天中是否包含手机号  true为是包含手机号 false为不是包含手机号
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static bool IsContainsPhone(string input)
    {
        bool result;
        // The empty check comes from BelnoRix.IsEmpty, not string.IsNullOrEmpty. A regex failure
        // gives false.
        bool flag = BelnoRix.IsEmpty(input);
        if (flag)
        {
            result = false;
        }
        else
        {
            try
            {
                // The pattern is matched with case significant, and a new Regex is built on every
                // call.
                Regex r = new Regex(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531738));
                result = r.IsMatch(input);
            }
            catch
            {
                result = false;
            }
        }
        return result;
    }
    /// <summary>
    /// 校验聊天中是否包含固定电话  true为是包含固定电话 false为不是包含固定电话
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static bool IsContainsFixedPhone(string input)
    {
        bool result;
        // Same shape as IsContainsPhone with the lookup 173054 pattern. Empty input per
        // BelnoRix.IsEmpty and any regex exception both give false.
        bool flag = BelnoRix.IsEmpty(input);
        if (flag)
        {
            result = false;
        }
        else
        {
            try
            {
                Regex r = new Regex(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(173054));
                result = r.IsMatch(input);
            }
            catch
            {
                result = false;
            }
        }
        return result;
    }
    /// <summary>
    /// 校验聊天中是否包含Q Q号  true为是包含Q Q号 false为不是包含Q Q号
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static bool IsContainsQQNumber(string input)
    {
        bool result;
        // There is no empty check. A null input makes IsMatch throw ArgumentNullException, which
        // is logged under the lookup 531790 text, and false is returned. Any other regex failure
        // takes the same path, so a logged error always comes with the answer false.
        bool val = false;
        try
        {
            val = new Regex(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(169732)).IsMatch(input);
        }
        catch (Exception ex)
        {
            ErrorLog.AddErrorLog(ex, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531790));
        }
        result = val;
        return result;
    }
    /// <summary>
    /// 校验聊天中是否包含微信号 true为是包含微信号 false为不是包含微信号
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static bool IsContainsWeChatNumber(string input)
    {
        bool result;
        // Works like IsContainsQQNumber, with the lookup 312092 pattern and errors logged under
        // the lookup 531842 text; a null input is logged and gives false.
        bool val = false;
        try
        {
            val = new Regex(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(312092)).IsMatch(input);
        }
        catch (Exception ex)
        {
            ErrorLog.AddErrorLog(ex, 
            gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531842));
        }
        result = val;
        return result;
    }
    /// <summary>
    /// 校验聊天中是否包含机器人字母加手机号 true为是包含机器人字母加手机号 false为不是包含机器人字母加手机号
    /// </summary>
    /// <param name="input"></param>
    /// <returns></returns>
    public static bool IsContainsRobotLettersPhone(string input)
    {
        bool result;
        // Same checks as IsContainsPhone, but the lookup 531902 pattern is matched ignoring case,
        // so letters in either case count.
        bool flag = BelnoRix.IsEmpty(input);
        if (flag)
        {
            result = false;
        }
        else
        {
            try
            {
                Regex r = new Regex(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531902), RegexOptions.IgnoreCase);
                result = r.IsMatch(input);
            }
            catch
            {
                result = false;
            }
        }
        return result;
    }
    /// <summary>
    /// 判断是否纯数字的值
    /// </summary>
    /// <param name="strnum"></param>
    /// <returns></returns>
    public static bool IsPureNumber(string strnum)
    {
        bool result;
        // Null or empty input is not a number. Otherwise the lookup 103754 pattern decides, with
        // case significant.
        bool flag = string.IsNullOrEmpty(strnum);
        if (flag)
        {
            result = false;
        }
        else
        {
            result = new Regex(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(103754)).IsMatch(strnum);
        }
        return result;
    }
    /// <summary>
    /// 将TS字节大小换成合理单位B，KB，MB，GB，TB
    /// </summary>
    /// <param name="size"></param>
    /// <returns></returns>
    public static string GetZiJieToKB(double size)
    {
        string result;
        // Six unit strings: index 0 is for values below 1024, and each next index is one more
        // factor of 1024.
        string[] units = new string[]{
            gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531934), 
            gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(390956), 
            gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(390948), 
            gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531940), 
            gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531948), 
            gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531956)
        };
        double mod = 1024.0;
        int i = 0;
        // Dividing until size is below 1024 sets i to the number of divisions. Example: 2560
        // becomes 2.5 with i = 1, and Math.Round rounds to even, giving "2" plus units[1]; 1536
        // becomes 1.5 and also rounds to "2". 1023.6 stays at i = 0 and prints as "1024" plus
        // units[0]. Values of 1024^6 or more reach i = 6 and throw IndexOutOfRangeException at
        // units[i]. Negative sizes skip the loop.
        while (size >= mod)
        {
            size /= mod;
            i++;
        }
        result = Math.Round(size).ToString() + units[i];
        return result;
    }
    /// <summary>
    /// 从一段字符串中，获取该字符串中第一个符号出现的地方截止， 之前的字符（）
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string GetStringFirstValue(string str, bool isnumber, bool isdouble, bool islowerletter, bool isupperletter, bool isxiahuaxian, bool ishengxian)
    {
        // result is not the return value but the set of allowed characters, built by appending one
        // lookup string for each true flag. With no flag set it stays empty, and the method
        // returns "".
        string result = "";
        if (isnumber == true)
        {
            result = result + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531964);
        }
        if (isdouble == true)
        {
            result = result + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(150676);
        }
        if (islowerletter == true)
        {
            result = result + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(531988);
        }
        if (isupperletter == true)
        {
            result = result + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532044);
        }
        if (isxiahuaxian == true)
        {
            result = result + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(38848);
        }
        if (ishengxian == true)
        {
            result = result + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(36680);
        }
        string cchar = "";
        int i = 0;
        // Characters are taken from the start of str while each one appears somewhere in the
        // allowed set, and the scan stops at the first one that does not; nothing after that point
        // is examined. Example: if the set holds 'a' and 'b', "abba-c" gives "abba". A null str
        // throws NullReferenceException.
        while (i < str.Length)
        {
            char thischar = str[i];
            if (result.Contains(thischar.ToString()) == true)
            {
                cchar += str[i].ToString();
            }
            else
            {
                break;
            }
            i++;
        }
        return cchar;
    }
    /// <summary>
    /// 把不应该给在线客服看见的客户手机号显示为客户编号
    /// </summary>
    /// <param name="num_text"></param>
    /// <param name="vend_time"></param>
    /// <param name="sid"></param>
    /// <returns></returns>
    public static string HidePhoneNumberForChatContent(string num_text, DateTime vend_time, string sid, bool canViewPhoneNum)
    {
        try
        {
            // A text holding both the lookup 532100 and 532128 strings is answered at once with
            // the lookup 532148 string, and no pattern work is done.
            if (num_text.Contains(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532100)) && num_text.Contains(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532128)))
            {
                return gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532148);
            }
            string orgisinmsg = string.Empty;
            // Pattern 532410 finds the parts to hide. Every match later gets the same replacement,
            // built from the first match only.
            string pattern = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532410);
            Regex r = new Regex(pattern);

            MatchCollection mc = r.Matches(num_text);
            bool hasmatch = mc.Count > 0;

            if (hasmatch)
            {
                string firstmatch = mc[0].Value;
                // Only a first match longer than 50 characters supplies orgisinmsg: 36 characters
                // starting 12 after the lookup 532536 string. If that string is missing, IndexOf
                // gives -1 and the start is 11. A start or length past the end throws
                // ArgumentOutOfRangeException, which is caught below, and num_text is returned
                // unchanged.
                if (firstmatch.Length > 50)
                {
                    orgisinmsg = firstmatch.Substring(firstmatch.IndexOf(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532536)) + 12, 36);
                }
                // One new Guid, with the lookup 490362 prefix and the same format specifier as
                // GetNewGuid, serves every match in this call.
                string guidstr = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(490362) + Guid.NewGuid().ToString(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(157418));
                // The time is inserted as the tick count of the value CheckDataUtil.Check_DateTime
                // returns for vend_time.
                string utctime = CheckDataUtil.Check_DateTime(vend_time).Ticks.ToString();
                string removedate = string.Empty;
                if (canViewPhoneNum)
                {
                    // The visible form holds orgisinmsg, utctime, guidstr and sid twice each,
                    // between fixed lookup strings. An empty orgisinmsg is still inserted.
                    removedate = string.Concat(new string[]{
                        gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532564), orgisinmsg,
                        gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(12134), utctime,
                        gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(12134), guidstr,
                        gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532626), sid,
                        gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532650), guidstr,
                        gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532672), orgisinmsg,
                        gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532704), utctime,
                        gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532736), sid,
                        gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532764)
                    });
                }
                else//当前聊天不允许显示手机号，隐藏掉
                {
                    removedate = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(490586);
                }

                // Regex.Replace reads removedate as a replacement pattern, so a '$' in sid or
                // orgisinmsg is taken as a group reference. num_text is assigned only here, so any
                // earlier exception leaves the original text.
                num_text = Regex.Replace(num_text, pattern, removedate);
            }
        }
        catch (Exception ex)
        {
            ErrorLog.AddErrorLog(ex, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532896));
        }
        return num_text;
    }

    /// <summary>
    /// 判断输入文本是否含有关键字
    /// </summary>
    /// <param name="text">输入文本</param>
    /// <param name="keywords">关键字列表</param>
    /// <param name="keyword">被命中的关键字</param>
    /// <returns></returns>
    public static bool IsTextContainsKeywords(string text, List<string> keywords, out string keyword)
    {
        bool isContains = false;
        keyword = "";

        try
        {
            // Keywords are tested in list order with string.Contains, which is ordinal and
            // case-sensitive, and the first hit is reported; an empty keyword matches any text. A
            // null text or keywords list throws inside the try, the exception is swallowed, and
            // the result is false with keyword "". A null entry met before any hit also ends the
            // search with false.
            foreach (var word in keywords)
            {
                if (text.Contains(word))
                {
                    keyword = word;
                    isContains = true;

                    break;
                }
            }
        }
        catch (Exception)
        {
        }

        return isContains;
    }
    /// <summary>
    /// 将聊天中含有的预留词替换掉
    /// </summary>
    /// <param name="txt"></param>
    /// <param name="reserveWord"></param>
    /// <param name="replacesWord"></param>
    /// <returns></returns>
    public static string ReplacesRobotReserveWord(string txt, string reserveWord, string replacesWord)
    {
        string str = default(string);
        // str starts as reserveWord, so if anything below throws, the error is logged and
        // reserveWord itself is returned rather than txt.
        str = reserveWord;
        try
        {
            // Before reserveWord is used as a regex pattern, the lookup 403498 and 311080 strings
            // in it become the lookup 532958 and 532966 strings. These are the same two strings
            // IsValidJsonWithReader checks as one start and end pair. Otherwise reserveWord is
            // read as a regex, and every match in txt is replaced ignoring case.
            reserveWord = reserveWord.Replace(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(403498), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532958)).Replace(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(311080), gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532966));
            str = Regex.Replace(txt, reserveWord, replacesWord, RegexOptions.IgnoreCase);
        }
        catch (Exception ex) { ErrorLog.AddErrorLog(ex, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(532974)); };
        return str;
    }
    /// <summary>
    /// 判断是否是有效的json列表
    /// </summary>
    /// <param name="jsonString"></param>
    /// <returns></returns>
    public static bool IsValidJsonWithReader(string jsonString)
    {
        bool result;
        try
        {
            // Null, empty or white-space input is rejected before any parsing.
            bool isnull = string.IsNullOrWhiteSpace(jsonString);
            if (isnull)
            {
                result = false;
            }
            else
            {
                jsonString = jsonString.Trim();
                // After trimming, the text must start and end with one of two pairs of lookup
                // strings: 403498 with 311080, or 6106 with 96092. Text failing this quick check
                // is rejected without parsing.
                bool isjson = (jsonString.StartsWith(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(403498)) && jsonString.EndsWith(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(311080)))
                    || (jsonString.StartsWith(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(6106)) && jsonString.EndsWith(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(96092)));
                if (!isjson)
                {
                    result = false;
                }
                else
                {
                    using (Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
                    {
                        using (XmlDictionaryReader jsonReader = JsonReaderWriterFactory.CreateJsonReader(stream, new XmlDictionaryReaderQuotas()))
                        {
                            // Reading every node makes the reader parse the whole text, and any
                            // syntax error throws and becomes false in the catch. The quotas are a
                            // new XmlDictionaryReaderQuotas with default limits, so input that
                            // exceeds them, such as nesting deeper than 32 levels, also counts as
                            // invalid.
                            while (jsonReader.Read()) { }
                            result = true;
                        }
                    }
                }
            }
        }
        catch
        {
            result = false;
        }
        return result;
    }
    /// <summary>
    /// 将时间戳变成时间对象
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static string TickObjectToDateTimeString(object obj)
    {
        string tempvalue = "";
        try
        {
            long objid = 0;
            // The object's text is parsed as a long, read as DateTime ticks and formatted with the
            // lookup 6112 format; "0" gives the minimum DateTime. Text that is not a whole number
            // is returned as it is. A tick count outside DateTime's range, such as a negative
            // number, throws ArgumentOutOfRangeException, and the text is returned then too. A
            // null obj throws in both the try and the catch, so the exception reaches the caller.
            bool isnum = long.TryParse(obj.ToString(), out objid);
            if (isnum == true)
            {
                DateTime thedate = new DateTime(objid);
                tempvalue = thedate.ToString(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(6112));
            }
            else
            {
                tempvalue = obj.ToString();
            }
        }
        catch (Exception)
        {
            tempvalue = obj.ToString();
        }
        return tempvalue;
    }

    /// <summary>
    /// Whether the text carries the splitter string that marks a message from a channel (ModChatMsgItem's source checks);
    /// no splitter configured: false.
    /// </summary>
    public static bool IsShangShanWenStr(string text, string spliter)
    {
        // The match is ordinal and case-sensitive, and a null or empty text gives false as well.
        return !string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(spliter) && text.Contains(spliter);
    }

    /// <summary>
    /// Whether hidden content is a C-started smart-help marker (ModChatMsgItem.IsC_Help_Msg: "是否示C开头智能帮助的消息").
    /// </summary>
    public static bool IsInCIinit(string hiddenContent)
    {
        // Only an upper-case "C" counts, because the comparison is ordinal; "c…" gives false, as
        // do null and "".
        return !string.IsNullOrEmpty(hiddenContent) && hiddenContent.StartsWith("C", StringComparison.Ordinal);
    }

    /// <summary>
    /// Makes message text safe for a WM_COPYDATA string (AppSendParaUtil): NUL characters, which end the receiver's
    /// string, are taken out.
    /// </summary>
    public static string ReplaceSpecialChar(string text)
    {
        // A null text is passed back as null, and every character other than NUL is kept.
        return text == null ? null : text.Replace("\0", "");
    }
}
}
