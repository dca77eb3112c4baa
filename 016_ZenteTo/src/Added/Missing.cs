// Types that the first commit calls but does not contain, with only the members the callers use.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace ZenteTo
{
    /// <summary>One piece of a message to a visitor (CommonClass.GetSendToVisitorMsgListByContent).</summary>
    public class MsgModelInfo
    {
        public string MsgType { get; set; }
        public string MsgContent { get; set; }
    }

    /// <summary>Kinds of message content (文本类别 / 图片类别).</summary>
    public static class PublicKeys
    {
        public const string FormContentTypeForText = "text";
        public const string FormContentTypeForImg = "img";
    }

    /// <summary>One fan type from the server (fensitypeid / fensitypename pairs).</summary>
    public class FensiTypeModel
    {
        public string TypeID { get; set; }
        public string TypeName { get; set; }
    }
}

namespace ZenteTo.Common
{
    /// <summary>GZip of UTF-8 text, carried as Base64 text in posts and replies.</summary>
    public static class GzipHelper
    {
        public static string GZipCompressString(string text)
        {
            using (var ms = new MemoryStream())
            {
                using (var gz = new GZipStream(ms, CompressionMode.Compress))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text ?? "");
                    gz.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static string GZipDecompressString(string text)
        {
            if (string.IsNullOrEmpty(text)) return "";
            using (var gz = new GZipStream(new MemoryStream(Convert.FromBase64String(text)), CompressionMode.Decompress))
            using (var sr = new StreamReader(gz, Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }
    }
}

namespace ZenteTo.Common
{
    /// <summary>Cache-key formats of LockUtils.</summary>
    internal static class LockKey
    {
        public const string LOCK_PRE = "LOCK_{0}";
    }
}

namespace ZenteTo
{
    /// <summary>Window notice that FrmJavaScriptAPI.GetQuickTalkData sends after fetching the quick phrases.</summary>
    internal static class ControlHelper
    {
        /// <summary>Sends the notice kind and text to the window as WM_COPYDATA (dwData = kind).</summary>
        public static void ChangeMSG(IntPtr hwnd, int kind, string msg)
        {
            var cds = new ObviNor.Common.ImportFromDLL.COPYDATASTRUCT { dwData = (IntPtr)kind, lpData = msg ?? "", cbData = Encoding.Unicode.GetBytes(msg ?? "").Length };
            ObviNor.Common.ImportFromDLL.SendMessage(hwnd, ObviNor.Common.ImportFromDLL.WM_COPYDATA, IntPtr.Zero, ref cds);
        }
    }

    /// <summary>Text helpers of the quick-phrase reader.</summary>
    internal static class Tools
    {
        /// <summary>The Base64 (UTF-8) form of a text; the other two arguments are not used by the callers.</summary>
        public static string XmlXBase64(string text, string prefix, string suffix)
        {
            return prefix + Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? "")) + suffix;
        }
    }
}

namespace ZenteTo.Common
{
    /// <summary>Values of a page request (a JSON object) by key, as GetLocalData.6 reads them.</summary>
    internal static class GetRequestData
    {
        public static string RequestStr(object reqObj, string key)
        {
            return ConvertTo.ToObjectString(((Newtonsoft.Json.Linq.JToken)reqObj)[key]);
        }

        public static int RequestInt(object reqObj, string key)
        {
            return ConvertTo.ToInt(((Newtonsoft.Json.Linq.JToken)reqObj)[key]);
        }
    }
}
