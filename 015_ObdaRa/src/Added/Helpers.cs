using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace ObdaRa.Code
{
    /// <summary>
    /// 后台执行页面请求的工作
    /// </summary>
    public static class ThreadTaskHelper
    {
        public static Task Run(Action action, bool isBackground)
        {
            return Task.Factory.StartNew(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "ThreadTaskHelper.Run");
                }
            });
        }
    }

    public enum HttpMethod
    {
        Get,
        Post
    }

    /// <summary>
    /// 表单请求（客服账号的添加、修改）
    /// </summary>
    public class HttpClass
    {
        private HttpMethod method = HttpMethod.Get;
        private readonly List<KeyValuePair<string, string>> parameters = new List<KeyValuePair<string, string>>();
        private readonly WebHeaderCollection headers = new WebHeaderCollection();

        public void Initialize(HttpMethod httpMethod)
        {
            method = httpMethod;
            parameters.Clear();
            headers.Clear();
        }

        public void AddParameter(string key, string value)
        {
            parameters.Add(new KeyValuePair<string, string>(key, value ?? ""));
        }

        public void AddRequestHeader(string key, string value)
        {
            headers[key] = value;
        }

        public string Request(string url)
        {
            var body = new StringBuilder();
            foreach (var p in parameters)
            {
                if (body.Length > 0) body.Append('&');
                body.Append(HttpUtility.UrlEncode(p.Key)).Append('=').Append(HttpUtility.UrlEncode(p.Value));
            }
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers.Add(headers);
                if (method == HttpMethod.Post)
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    return client.UploadString(url, body.ToString());
                }
                return client.DownloadString(body.Length == 0 ? url : url + (url.Contains("?") ? "&" : "?") + body);
            }
        }
    }

    public static class StringHelper
    {
        /// <summary>http 或 https 的绝对地址</summary>
        public static bool IsValidUrl(string url)
        {
            Uri uri;
            return !string.IsNullOrEmpty(url) && Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }

    /// <summary>
    /// 页面的提示文字
    /// </summary>
    public static class Constant
    {
        public const string Msg_UpdateFails = "操作失败，请稍后重试";
    }

    public static class AppConst
    {
        public const string InitErrorString = "请求失败，请稍后重试";
    }

    public static class MessageConst
    {
        public const string msg_30341 = "保存访客档案失败：";
        public const string msg_950 = "操作失败，请稍后重试";
    }

    public static class CommonFn
    {
        /// <summary>页面约定的成功标记："1" 成功，"0" 失败</summary>
        public static string AsyncRstSuc(bool isSuccess)
        {
            return isSuccess ? "1" : "0";
        }
    }

    /// <summary>
    /// 页面脚本命令
    /// </summary>
    public enum Commandstr
    {
        Execute
    }

    public static class CefForm_Task
    {
        /// <summary>
        /// 延时（毫秒）后在页面主框架执行脚本
        /// </summary>
        public static void LoadUrlAsync(frmMain form, string script, string delayMilliseconds)
        {
            int delay;
            int.TryParse(delayMilliseconds, out delay);
            Task.Delay(Math.Max(0, delay)).ContinueWith(t => form.ExecuteJavascript(script));
        }
    }
}
