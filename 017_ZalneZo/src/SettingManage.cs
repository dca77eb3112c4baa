/*
 * Saves and loads site settings on a remote server, and posts exception messages to it. Each call
 * builds a new wwHttp form post that carries the sn from PublicData.Instance. The save and load
 * methods build their URL from serverurl plus a save or load path, and add "/sn/<sn>" in CDN mode.
 * Their format slots are filled with the site id minus its first three characters. Success depends
 * on a "status" response header equal to "ok"; the settings methods report a numeric "status" code
 * in a JObject, and the broadcast method returns a bool.
 */
namespace ZalneZo
{
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Web;
    using HistoryRecord.Common.Http;

    /// <summary>
    /// 站点设置管理类
    /// 主要用于管理站点设置的保存和获取
    /// 支持批量设置和获取多个配置项
    /// </summary>
    public class SettingManage
    {
        /// <summary>
        /// 保存站点设置
        /// 将用户设置的参数保存到服务器端
        /// </summary>
        /// <param name="settings">设置参数的JSON对象</param>
        /// <returns>包含操作结果的JSON对象</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject SaveSettings(Newtonsoft.Json.Linq.JObject settings)
        {
        bool flag = true;
        string str = "";
        Newtonsoft.Json.Linq.JObject returnObj = new Newtonsoft.Json.Linq.JObject();
        try
        {
            wwHttp httpHandler = new wwHttp();
            httpHandler.PostMode = 2;
            httpHandler.KeepAlive = true;
            httpHandler.AddPostKey("sn", PublicData.Instance.sn);
            IEnumerable<JProperty> jProperties = settings.Properties();
            using (IEnumerator<JProperty> enumerator = jProperties.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    JProperty current = enumerator.Current;
                    // A name whose URL-decoded form contains '|' is posted under its decoded name,
                    // otherwise the raw name is kept; for example "a%7Cb" is sent as "a|b", but
                    // "a%20b" stays "a%20b".
                    flag = ((HttpUtility.UrlDecode(current.Name).Split('|')).Length > 1);
                    if (flag)
                    {
                        str = ((string)(HttpUtility.UrlDecode(current.Name)));
                        httpHandler.AddPostKey(str, current.Value.ToString());
                    }
                    else
                    {
                        httpHandler.AddPostKey(current.Name, current.Value.ToString());
                    }
                }
            }
            string str1 = PublicData.Instance.serverurl;
            // In CDN mode the sn path is added after Save_URL, so the {0} site-id slot must
            // already be in the saved path.
            str1 = (str1 + SystemPara.Save_URL + (PublicClass.CDNMode ? "/sn/" + PublicData.Instance.sn : ""));
            // Remove(0, 3) throws when Siteid is shorter than three characters; the catch turns
            // that into status 5.
            httpHandler.GetUrl(string.Format(str1, PublicData.Instance.InitData.Siteid.Remove(0, 3)));
            // A transport failure returns status 3 at once, before any header is read.
            if (httpHandler.Error)
            {
                MyDebug.debug("请求保存设置接口错误：" + httpHandler.ErrorMsg);
                returnObj.Add("status", 3);
                return returnObj;
            }
            string str3 = httpHandler.Headers["status"];
            // string.Compare ranks a null string below "ok", so a missing header also gives status
            // 4.
            if (string.Compare(str3, "ok") == 0)
            {
                returnObj.Add("status", 0);
            }
            else
            {
                returnObj.Add("status", 4);
                MyDebug.debug("保存设置接口返回错误：" + str3);
            }
        }
        catch (Exception ex)
        {
            returnObj.Add("status", 5);
            MyDebug.debug("修改设置失败：" + ex.ToString());
        }
        return returnObj;
        }

        /// <summary>
        /// 获取站点设置
        /// 根据提供的键名列表获取相应的配置项值
        /// </summary>
        /// <param name="keys">需要获取的配置项键名列表</param>
        /// <param name="act">操作类型参数，默认为"list"</param>
        /// <returns>包含查询结果的JSON对象</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetSettings(List<String> keys, String act)
        {
            Newtonsoft.Json.Linq.JObject returnObj = new Newtonsoft.Json.Linq.JObject();
        try
        {
            wwHttp httpHandler = new wwHttp();
            httpHandler.PostMode = 2;
            httpHandler.KeepAlive = true;
            httpHandler.AddPostKey("sn", PublicData.Instance.sn);
            // With null or empty keys only sn is posted.
            if (((keys != null) && (keys.Count > 0)))
            {
                int count = keys.Count;
                for (int i = 0; i < count; i++)
                {
                    if (((HttpUtility.UrlDecode(keys[i]).Split('|')).Length > 1))
                    {
                        // The decoded key is written back into the caller's list, so the filter
                        // below compares the server's names with the decoded form, and the caller
                        // sees the change.
                        keys[i] = HttpUtility.UrlDecode(keys[i]);
                        // Keys are posted with empty values; the server's reply supplies the
                        // values.
                        httpHandler.AddPostKey(keys[i], "");
                    }
                    else
                    {
                        httpHandler.AddPostKey(keys[i], "");
                    }
                }
            }
            string url = PublicData.Instance.serverurl;
            url = (url + SystemPara.Load_URL + (PublicClass.CDNMode ? "/sn/" + PublicData.Instance.sn : ""));
            // The site id fills slot {0} and act fills slot {1}, with "list" used when act is null
            // or empty.
            StreamReader stream = httpHandler.GetUrlStream(string.Format(url, PublicData.Instance.InitData.Siteid.Remove(0, 3), (string.IsNullOrEmpty(act) ? "list" : act)));
            if (httpHandler.Error)
            {
                MyDebug.debug("请求设置接口错误：" + httpHandler.ErrorMsg);
                returnObj.Add("status", 3);
                return returnObj;
            }
            string str = httpHandler.Headers["status"];
            if (string.Compare(str, "ok") == 0)
            {
                // The body goes through jieya_Stream into a memory stream; a zero-length result
                // gives status 4.
                MemoryStream stream2 = httpHandler.jieya_Stream(stream, false);
                if ((stream2.Length > 0))
                {
                    StreamReader reader2 = new StreamReader(stream2);

                    string result;
                    string[] nameValue;

                    char splitStr = ' ';

                    Newtonsoft.Json.Linq.JObject updata = new Newtonsoft.Json.Linq.JObject();

                    // Each line is read as "name value", split on a space; for example, with
                    // "color" in keys, "color red%20blue" gives data.color = "red blue". Names not
                    // in keys are skipped. Null keys, a matching line with no space, or a repeated
                    // name throws, and the catch turns this into status 6.
                    while (((result = reader2.ReadLine()) != null))
                    {
                        nameValue = result.Split(splitStr);
                        if (keys.Contains(nameValue[0]))
                        {
                            String currkey = String.Empty;
                            currkey = nameValue[0];
                            updata.Add(currkey, HttpUtility.UrlDecode(nameValue[1]));
                        }
                    }
                    returnObj.Add("status", 0);
                    returnObj.Add("data", updata);
                }
                else
                {
                    MyDebug.debug("请求设置接口内容返回为空");
                    returnObj.Add("status", 4);
                }
            }
            else
            {
                // Here 5 means a non-ok header, while in SaveSettings it means an exception, so
                // callers must read the codes per method.
                MyDebug.debug("请求设置接口返回状态错误：" + str);
                returnObj.Add("status", 5);
            }
        }
        catch (Exception ex)
        {
            returnObj.Add("status", 6);
            MyDebug.debug("获取设置失败：" + ex.ToString());
        }
        return returnObj;
        }

        // 发送广播命令
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SendBroadcastCommandMsg(string msgContent)
        {
            // Stays false unless the server's header says "ok".
            bool flag = false;

            try
            {
                bool flag1 = string.IsNullOrEmpty(msgContent);
                if (flag1)
                {
                    MyDebug.debug(string.Format("发送异常[{0}]失败：{1}。", msgContent, "内容为空"));
                    return flag;
                }
                // The content is URL-encoded once before posting; the "{0}" format leaves the
                // string as it is.
                msgContent = string.Format("{0}", HttpUtility.UrlEncode(msgContent));
                int num = 0;
                wwHttp httpHandler = new wwHttp();
                httpHandler.PostMode = 2;
                httpHandler.KeepAlive = true;
                // There are at most three attempts, with num at 0, 1 and 2. Attempts after the
                // first also post "retry". After the third failure the method logs and returns
                // false.
                while (true)
                {
                    if (num > 0)
                    {
                        httpHandler.AddPostKey("retry", "");
                    }
                    httpHandler.AddPostKey("sn", PublicData.Instance.sn);
                    // Substring(3, 8) takes the eight characters after the first three, so Siteid
                    // needs at least eleven characters; a shorter one throws into the catch and
                    // gives false.
                    httpHandler.AddPostKey("addUser", PublicData.Instance.InitData.Siteid.Substring(3, 8));
                    httpHandler.AddPostKey("hostname", PublicData.Instance.InitData.Userid);
                    httpHandler.AddPostKey("action", "addexception");
                    httpHandler.AddPostKey("content", msgContent);
                    // The fixed setting path is followed by the query from PublicClass.CdnQurey.
                    httpHandler.GetUrl(PublicData.Instance.serverurl + "/Robot/setting.html" + PublicClass.CdnQurey());
                    if (!httpHandler.Error)
                    {
                        break;
                    }
                    if (num >= 2)
                    {
                        MyDebug.debug(string.Format("发送异常[{0}]失败，网络请求异常：{1}。", msgContent, httpHandler.ErrorMsg));
                        return flag;
                    }
                    num++;
                }
                // The header is read only after a request without a transport error.
                string str2 = httpHandler.Headers["status"];
                if (string.Compare(str2, "ok") == 0)
                {
                    flag = true;
                }
                else
                {
                    MyDebug.debug("发送异常失败，携带状态：" + str2);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its message, and the method returns false.
                MyDebug.debug(string.Format("发送异常[{0}]失败：{1}。", msgContent, ex.Message));
            }
            return flag;
        }
    }
}
