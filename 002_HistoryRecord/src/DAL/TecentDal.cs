/*
 * Four static methods exchange lead records with a remote HTTP API. Each one builds a URL from the
 * configured host plus the site id, login name, lowercased product version and serial number, then
 * POSTs the serialized lead. It logs the request and reply, and treats the call as successful only
 * when the JSON reply has an integer Code of 0. Any Data object in a successful reply is written
 * to the shared lead cache. Failed calls are retried once outside debug mode, and every method
 * returns its outcome together with a message string instead of throwing.
 */
using HistoryRecord.Common;
using HistoryRecord.Common.Http;
using HistoryRecord.Model.Tecent;
using HistoryRecord.Model.Dtos;
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;

using HistoryRecord.Caches;
using HistoryRecord.Model.Jsons;

#region 命名空间引入

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

namespace HistoryRecord.DAL
{
    /// <summary>
    /// 腾讯企点的Dal类
    /// </summary>
    public class TecentDal
    {

        /// <summary>
        /// 获取SWT的域名
        /// 如果是debug模式，则返回开发环境
        /// 否则返回正式环境。
        /// </summary>
        public static string SWT_TXTGGG_HOST {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get 
            {
                // The debug-button flag chooses the host, so it must be set before the first
                // request is built; the same flag also turns off the retry in every method below.
                if (!PublicData.Instance.IsShowDebugButton)
                {
                    // A configured value overrides the built-in default; it must end with "/"
                    // because callers append "api/..." directly after it.
                    return System.Configuration.ConfigurationManager.AppSettings["SWT_TXTGGG_HOST"] ?? "https://swt.dorverel.com/"; 
                }
                else
                {
                    // In debug mode the configuration file is ignored and this fixed host is
                    // always used.
                    return "http://swt.dorverel.net/"; 
                }
            }
        }
        #region 系统相关

        #region 自动获取LeadsInfo信息

        /// <summary>
        /// 通过HTTP的方式获取指定的CID对应的LeadsInfo信息
        /// </summary>
        /// <param name="visitor">访客信息</param>
        /// <param name="swtItem">腾讯企点的配置项</param>
        /// <returns>LeadsInfo一般情况返回不为null。</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<LeadsInfo, string> HttpGetLeadsByCid(V_visitorsOutputDto visitor, HistoryRecordInitData swtItem)
        {
            // This stays null unless a successful reply carries a non-null Data object, so callers
            // must null-check it even when the message is empty.
            LeadsInfo result = null;
            string msg = string.Empty;

            try
            {
                // The request body is built from the visitor once and reused unchanged on the
                // retry.
                LeadsInfo leads = new LeadsInfo(visitor);

                bool haveRetry = false;

                // The loop runs at most twice: a first failure sets haveRetry, and a second
                // failure, or any failure in debug mode, reaches the final else and breaks.
                while (true)
                {
                    // 接入API(通过HTTP)
                    var url = string.Format("{0}api/HistoryRecord/get?websiteId={1}&mac={2}&version={3}&sncode={4}", SWT_TXTGGG_HOST, swtItem.websiteid, swtItem.loginname, Application.ProductVersion.ToLower(), swtItem.sn);

                    var requestJsonStr = JsonConvert.SerializeObject(leads);

                    // Transport errors thrown here skip the loop and land in the outer catch, so
                    // they are never retried.
                    var json = HttpUtil.SendHttpPost(url, requestJsonStr);

                    var msgResult = new StringBuilder();
                    msgResult.AppendLine("URL请求地址:" + url);
                    // The lead is serialized a second time for the log rather than reusing
                    // requestJsonStr; the text is the same as what was sent.
                    msgResult.AppendLine("POST请求数据: " + JsonConvert.SerializeObject(leads));
                    msgResult.AppendLine("返回: " + json);

                    // 纪录一下日志
                    Logger.AddDevLog(msgResult.ToString());

                    // 通过初步的解析操作，如果状态码不是0，表示设置失败
                    JObject obj = null;

                    if (!string.IsNullOrEmpty(json))
                    {
                        // A reply that is not valid JSON is swallowed here and leaves obj null,
                        // which the check below treats as a failure.
                        try
                        {
                            obj = JObject.Parse(json);
                        }
                        catch { }
                    }
                    else
                    {
                        // Only an empty or null reply sets this message; an unparsable reply
                        // leaves msg unchanged.
                        msg = "Json解析出错";
                    }

                    // Success requires a non-empty object with a Code of 0. If Code cannot be
                    // converted to int, Value<int>() throws and the outer catch reports it. For
                    // example, a first reply of {"Code":1} outside debug mode triggers one retry,
                    // and a second {"Code":1} logs and returns null.
                    if (obj != null && obj.Count > 0 && obj.ContainsKey("Code") && obj["Code"].Value<int>() == 0)
                    {
                        // A success without a usable Data value still ends the loop, but no lead
                        // is returned or cached.
                        if (obj.ContainsKey("Data") && obj["Data"] != null)
                        {
                            // The server's copy of the lead replaces the local one in the cache,
                            // so later readers see the server's fields.
                            result = obj["Data"].ToObject<LeadsInfo>();

                            // 缓存统一接口
                            TecentLeadsCache.Instance.AddOrUpdate(result);
                        }

                        break;
                    }
                    else if (!haveRetry && !PublicData.Instance.IsShowDebugButton)
                    {
                        // 尚未重试，并且不是debug模式情况下，重试一次
                        haveRetry = true;
                    }
                    else
                    {
                        // 纪录一下日志
                        Logger.debug(string.Format("如果状态码是404，请更新SWT到最新版,POST返回数据:{0}", json));

                        // After the final failed attempt the result stays null and msg keeps any
                        // earlier value.
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                // Every exception in the body ends up here; the caller receives only ex.Message,
                // and the full trace goes to the debug log.
                Logger.debug("WebSocket设置 信息出错:" + ex.ToString());
                msg = "出错，出错原因:" + ex.Message;
            }

            // The tuple always pairs the lead (possibly null) with a message that is empty when no
            // error text was recorded.
            return new Tuple<LeadsInfo, string>(result, msg);
        }

        #endregion



        #region 发送LeadsInfo请求到SWT服务器

        /// <summary>
        /// 添加基本资料
        /// </summary>
        /// <param name="leads">基本资料</param>
        /// <param name="swtItem">SWT的客户信息</param>
        /// <returns>是否添加成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<bool, string> HttpAddLeads(LeadsInfo leads, HistoryRecordInitData swtItem)
        {
            // This becomes true only on a reply with Code 0; the retry path never changes it.
            bool result = false;
            string msg = string.Empty;

            try
            {
                // Retry control is the same as in the get method: one extra attempt, and only
                // outside debug mode.
                bool haveRetry = false;

                while (true)
                {
                    // 通过HTTP发送Post新增的朋友资料的请求,应该需要添加提交
                    var url = string.Format("{0}api/HistoryRecord/add?websiteId={1}&mac={2}&version={3}&sncode={4}",
                        SWT_TXTGGG_HOST,
                        swtItem.websiteid,
                        swtItem.loginname,
                        Application.ProductVersion.ToLower(),
                        swtItem.sn);


                    // The lead passed in is sent as-is; this method never modifies it.
                    var requestJsonStr = JsonConvert.SerializeObject(leads);

                    var json = HttpUtil.SendHttpPost(url, requestJsonStr);

                    var msgResult = new StringBuilder();
                    msgResult.AppendLine("URL请求地址:" + url);
                    msgResult.AppendLine("POST请求数据: " + JsonConvert.SerializeObject(leads));
                    msgResult.AppendLine("返回: " + json);

                    // 纪录一下日志
                    Logger.AddDevLog(msgResult.ToString());


                    // 通过初步的解析操作，如果状态码不是0，表示设置失败
                    JObject obj = null;

                    if (!string.IsNullOrEmpty(json))
                    {
                        try
                        {
                            obj = JObject.Parse(json);
                        }
                        catch { }
                    }
                    else
                    {
                        msg = "Json解析出错";
                    }

                    if (obj != null && obj.Count > 0 && obj.ContainsKey("Code") && obj["Code"].Value<int>() == 0)
                    {
                        // This is set before the Data step, so an exception while converting or
                        // caching Data returns true together with an error message.
                        result = true;

                        // The cache is updated only when the server echoes a Data field; a Code 0
                        // reply without it still counts as success.
                        if (obj.ContainsKey("Data"))
                        {
                            LeadsInfo dataResult = obj["Data"].ToObject<LeadsInfo>();

                            TecentLeadsCache.Instance.AddOrUpdate(dataResult);
                        }

                        break;
                    }
                    else if (!haveRetry && !PublicData.Instance.IsShowDebugButton)
                    {
                        // 尚未重试，并且不是debug模式情况下，重试一次
                        haveRetry = true;
                    }
                    else
                    {
                        // This is reached on the second failed attempt, or on the first in debug
                        // mode.
                        result = false;

                        // The server's Msg text, when present, replaces the message so the caller
                        // can show why the add was refused; obj is null-checked because a parse
                        // failure leaves it unset.
                        if (obj != null && obj["Msg"] != null)
                        {
                            msg = obj["Msg"].ToString();
                        }
                        Logger.debug(string.Format("请确认该客服分组在SWT下可以绑定到了当前企点账户,POST返回数据:{0}, 请更新SWT到最新版", json));

                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the HTTP call, JSON conversion or the cache all share this
                // handler and are not retried.
                Logger.debug("WebSocket设置 信息出错:" + ex.ToString());
                msg = "出错，出错原因:" + ex.Message;
            }

            // The bool reports whether the server accepted the lead; the string carries the error
            // text, if any was recorded.
            return new Tuple<bool, string>(result, msg);
        }

        #endregion

        #region 发送更新LeadsInfo状态到SWT服务器

        /// <summary>
        /// 更新资料状态
        /// </summary>
        /// <param name="leads">资料</param>
        /// <param name="swtItem">SWT信息</param>
        /// <returns>操作是否成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<bool, string> HttpUpdateLeadsStatus(LeadsInfo leads, HistoryRecordInitData swtItem)
        {
            // Unlike the add method, a failure here never copies the server's Msg, so the message
            // is empty unless the reply was empty or an exception occurred.
            bool result = false;
            string msg = string.Empty;

            try
            {
                bool haveRetry = false;

                while (true)
                {
                    // 通过HTTP发送Post更新资料状态的请求
                    var url = string.Format(SWT_TXTGGG_HOST + "api/HistoryRecord/upstatus?websiteId={0}&mac={1}&version={2}&sncode={3}",
                        swtItem.websiteid,
                        swtItem.loginname,
                        Application.ProductVersion.ToLower(),
                        swtItem.sn);


                    // The host is concatenated into the format string above, so the placeholders
                    // there start at {0} rather than {1}.
                    var requestJsonStr = JsonConvert.SerializeObject(leads);

                    var json = HttpUtil.SendHttpPost(url, requestJsonStr);

                    var msgResult = new StringBuilder();
                    msgResult.AppendLine("URL请求地址:" + url);
                    msgResult.AppendLine("POST请求数据: " + JsonConvert.SerializeObject(leads));
                    msgResult.AppendLine("返回: " + json);

                    Logger.AddDevLog(msgResult.ToString());


                    // 通过初步的解析操作，如果状态码不是0，表示设置失败
                    JObject obj = null;
                    if (!string.IsNullOrEmpty(json))
                    {
                        try
                        {
                            obj = JObject.Parse(json);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        msg = "Json解析出错";
                    }


                    // The success test is the same as in the other methods: a Code of 0 in a
                    // non-empty parsed object.
                    if (obj != null && obj.Count > 0 && obj.ContainsKey("Code") && obj["Code"].Value<int>() == 0)
                    {
                        result = true;

                        if (obj.ContainsKey("Data"))
                        {
                            LeadsInfo dataResult = obj["Data"].ToObject<LeadsInfo>();

                            // The status update only changes the cache when the server returns the
                            // updated lead in Data.
                            TecentLeadsCache.Instance.AddOrUpdate(dataResult);
                        }

                        break;
                    }
                    else if (!haveRetry && !PublicData.Instance.IsShowDebugButton)
                    {
                        // 尚未重试，并且不是debug模式情况下，重试一次
                        haveRetry = true;
                    }
                    else
                    {
                        // This marks the request as rejected and falls through to logging the raw
                        // reply.
                        result = false;

                        Logger.debug(string.Format("请确认该客服分组在SWT下可以绑定到了当前企点账户,POST返回数据:{0}, 请更新SWT到最新版", json));

                        break;
                    }
                }


            }
            catch (Exception ex)
            {
                // This log text differs from the other handlers only in its wording; the returned
                // message has the same form.
                Logger.debug("WebSocket设置资料状态 信息出错:" + ex.ToString());
                msg = "出错，出错原因:" + ex.Message;
            }

            // The caller must read the bool, because failures come back as false rather than as
            // exceptions.
            return new Tuple<bool, string>(result, msg);
        }
        #endregion


        #region 发送请求LeadsInfo可更新的字段信息

        /// <summary>
        /// 更新资料
        /// </summary>
        /// <param name="leads">资料</param>
        /// <param name="swtItem">SWT信息</param>
        /// <returns>操作是否成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Tuple<bool, string> HttpUpdateLeads(LeadsInfo leads, HistoryRecordInitData swtItem)
        {
            bool result = false;
            string msg = string.Empty;

            try
            {
                bool haveRetry = false;

                while (true)
                {
                    // 通过HTTP发送Post更新资料的请求
                    var url = string.Format(SWT_TXTGGG_HOST + "api/HistoryRecord/update?websiteId={0}&mac={1}&version={2}&sncode={3}",
                        swtItem.websiteid,
                        swtItem.loginname,
                        Application.ProductVersion.ToLower(),
                        swtItem.sn);


                    var requestJsonStr = JsonConvert.SerializeObject(leads);

                    // This method differs from the status update only in its endpoint path and log
                    // wording; the retry and parsing rules are the same.
                    var json = HttpUtil.SendHttpPost(url, requestJsonStr);

                    var msgResult = new StringBuilder();
                    msgResult.AppendLine("URL请求地址:" + url);
                    msgResult.AppendLine("POST请求数据: " + JsonConvert.SerializeObject(leads));
                    msgResult.AppendLine("返回: " + json);

                    Logger.AddDevLog(msgResult.ToString());


                    // 通过初步的解析操作，如果状态码不是0，表示设置失败
                    JObject obj = null;
                    if (!string.IsNullOrEmpty(json))
                    {
                        try
                        {
                            obj = JObject.Parse(json);
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        msg = "Json解析出错";
                    }


                    // A reply whose Code is anything other than 0, including a missing Code key,
                    // goes to the retry branch.
                    if (obj != null && obj.Count > 0 && obj.ContainsKey("Code") && obj["Code"].Value<int>() == 0)
                    {
                        // This can stay true even if caching the returned Data later throws.
                        result = true;

                        if (obj.ContainsKey("Data"))
                        {
                            LeadsInfo dataResult = obj["Data"].ToObject<LeadsInfo>();

                            TecentLeadsCache.Instance.AddOrUpdate(dataResult);
                        }

                        break;
                    }
                    else if (!haveRetry && !PublicData.Instance.IsShowDebugButton)
                    {
                        // 尚未重试，并且不是debug模式情况下，重试一次
                        haveRetry = true;
                    }
                    else
                    {
                        // This is reached only after the retry, if one was allowed, has also
                        // failed.
                        result = false;

                        Logger.debug(string.Format("请确认该客服分组在SWT下可以绑定到了当前企点账户,POST返回数据:{0}", json));

                        break;
                    }
                }


            }
            catch (Exception ex)
            {
                Logger.debug("WebSocket设置 信息出错:" + ex.ToString());
                msg = "出错，出错原因:" + ex.Message;
            }

            // The message is empty on success and on a plain rejected reply; it is set only for an
            // empty reply or an exception.
            return new Tuple<bool, string>(result, msg);
        }

        #endregion

        #endregion
    }
}
