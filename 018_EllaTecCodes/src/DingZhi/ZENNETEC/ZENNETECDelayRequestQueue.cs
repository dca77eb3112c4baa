/*
 * Wraps one scheduled HTTP request queue so that chat tags are written back to a remote endpoint
 * and the result is stored in the visitor's archive. Callers enqueue requests through
 * AddDelayRequest. Just before a request is sent, OnBeforeSend rewrites its JSON body: it puts the
 * chat's required tag name into "content", and for the two ad platforms it puts an account id into
 * "sessionId". When the request completes, OnRequestCompleted reads that same "content" value back
 * out of the sent body and records it in archive.param5. The queue is created in the constructor
 * and released by QueueClose.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Queues;

namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    /// <summary>
    /// ZENNETEC 延迟请求队列。
    /// 负责对话类型与标签回写，并将
    /// 归档类型/标签回写逻辑保留在对象内部。
    /// </summary>
    public class ZENNETECDelayRequestQueue
    {
        // 唯一的延迟 HTTP 请求队列。
        private readonly HttpRequestQueue _delayRequestQueue;

        /// <summary>
        /// 创建 ZENNETEC 延迟队列对象。
        /// </summary>
        public ZENNETECDelayRequestQueue()
        {
            // 首先创建底层队列。
            _delayRequestQueue = new HttpRequestQueue();

            // 请求加入队列时写入日志。
            _delayRequestQueue.RequestAdded += OnRequestAdded;

            // 请求完成时，根据回写结果更新归档。
            _delayRequestQueue.RequestCompleted += OnRequestCompleted;

            // 发送前写入对话标签与平台账号字段。
            _delayRequestQueue.BeforeSend += OnBeforeSend;

            CustomLog.AddLog(CustomLog.LogChannel.evrora, "ZENNETEC 对话类型与标签回写 延迟队列启动成功");
        }

        /// <summary>
        /// 请求加入队列后写入日志。
        /// </summary>
        private void OnRequestAdded(object a, RequestAddedEventArgs c)
        {
            CustomLog.AddLog(CustomLog.LogChannel.evrora, $"ZENNETEC 链路撤回添加请求 => {JsonConvert.SerializeObject(c.Request)}");
        }

        /// <summary>
        /// HTTP 请求完成后的业务后处理入口。
        /// </summary>
        private void OnRequestCompleted(object a, RequestCompletedEventArgs c)
        {
            // A failed request is only logged. The archive is left untouched and nothing is
            // retried here.
            if (!c.Success)
            {
                CustomLog.AddLog(CustomLog.LogChannel.evrora, string.Format("ZENNETEC 链路撤回请求失败 {0} => ", c.Error) + JsonConvert.SerializeObject(c.Request));
                return;
            }

            CustomLog.AddLog(CustomLog.LogChannel.evrora, $"ZENNETEC 链路撤回接收数据 => {JsonConvert.SerializeObject(c.Request)}");
            // An empty response body ends processing before parsing, so JObject.Parse never sees
            // an empty string here.
            if (c.Request == null || !BelnoRix.IsNotEmpty(c.Request.Response)) return;

            var responseContent = JObject.Parse(c.Request.Response);
            // A missing "success" key reads as false, so the response must carry an explicit true
            // to continue.
            if (responseContent == null || !responseContent.Value<bool>("success"))
            {
                return;
            }

            LrCommonHelper.VerifyChatAndSite(c.Request.SessionId, out ModChatItem chatItem, out ModSwtPoolSyncItem site);

            // The "content" value read here is the body as sent, after OnBeforeSend replaced it
            // with the tag name, not the body as originally queued.
            var requestContent = JObject.Parse(c.Request.Content);
            var token = requestContent?["content"];
            var tagName = token?.Value<string>();

            // Locked tags stop the write-back here as well, which matches OnBeforeSend, where a
            // locked chat keeps its original "content" value.
            if (chatItem == null || RequiredTags.Instance.IsTagLocked(chatItem).Item1) return;
            if (!BelnoRix.IsNotEmpty(tagName)) return;

            DaoACT_COMMON.CustomizedMsg(chatItem.AppID, chatItem.AppUserId, chatItem.SessionID, "链路撤回标签回写：" + tagName);

            //获取访客归档
            var archive = AsApplication.VisitorArchivesList.Get(chatItem.SwtVisitorInfo.VisitorID);
            if (archive == null) return;

            var resultContent = new Dictionary<string, string>();
            resultContent.Add("recalledMessageIds", tagName);
            // The whole param5 value is replaced by a one-key JSON object, so any earlier param5
            // content is lost. For example, a tag name of "A" gives {"recalledMessageIds":"A"}.
            archive.param5 = JsonConvert.SerializeObject(resultContent);

            //修改归档类型
            ZENNETECBusinessUtil.UpdateArchive(site, chatItem, archive);
        }

        /// <summary>
        /// 发送前把队列专用字段写入请求体。
        /// </summary>
        private void OnBeforeSend(object a, RequestBeforeSendEventArgs c)
        {
            //处理请求
            OnBeforeSend((HttpRequestItem)c.Request);
        }

        /// <summary>
        /// 发送前把队列专用字段写入请求体。
        /// </summary>
        private void OnBeforeSend(HttpRequestItem a)
        {
            if (string.IsNullOrEmpty(a.Content)) return;

            ModChatItem chatItem;
            ModSwtPoolSyncItem site;
            LrCommonHelper.VerifyChatAndSite(a.SessionId, out chatItem, out site);

            // Both the chat and the site are needed, because the site is passed on to
            // UpdateArchive.
            if (chatItem == null || site == null) return;

            var content = JObject.Parse(a.Content);

            //对话标签回写
            if (!RequiredTags.Instance.IsTagLocked(chatItem).Item1)
            {
                //获取访客信息
                var archive = AsApplication.VisitorArchivesList.Get(chatItem.SwtVisitorInfo.VisitorID);

                var KEY = string.Empty;
                if (archive != null)
                {
                    // The required tag name is taken from the archive's comma-separated Tag ids.
                    // KEY stays empty when there is no archive.
                    KEY = (string)RequiredTags.Instance.GetRequiredTagName(archive.Tag);
                }

                // When no required tag is found, the unjudged tag is used as a fallback, but only
                // if that tag is configured.
                if (BelnoRix.IsEmpty(KEY) && RequiredTags.Instance.tagUnjudge != null)
                {
                    KEY = RequiredTags.Instance.tagUnjudge.name;

                    if (archive != null)
                    {
                        DaoACT_COMMON.CustomizedMsg(chatItem.AppID, chatItem.AppUserId, chatItem.SessionID, "对话标签回写：" + KEY);

                        if (string.IsNullOrEmpty(archive.Tag))
                        {
                            archive.Tag = RequiredTags.Instance.tagUnjudge.id.ToString();
                        }
                        else
                        {
                            // The unjudged id is appended and the list is sorted as strings. For
                            // example, "12,3" plus "5" becomes "12,3,5", because string order
                            // places "12" before "3".
                            List<string> stringList = archive.Tag.Split(new char[] { ',' }).ToList<string>();
                            stringList.Add(RequiredTags.Instance.tagUnjudge.id.ToString());
                            archive.Tag = String.Join(",", stringList.OrderBy(x => x).ToArray());
                        }

                        //修改归档类型
                        ZENNETECBusinessUtil.UpdateArchive(site, chatItem, archive);
                    }
                }

                // With no tag name found, "content" keeps its original value, but the body is
                // still re-serialized in compact form.
                if (BelnoRix.IsNotEmpty(KEY))
                {
                    if (content.ContainsKey("content"))
                        content["content"] = (JToken)KEY;
                    else
                        content.Add("content", (JToken)KEY);
                }

                a.Content = content.ToString(Formatting.None, new JsonConverter[0]);
                CustomLog.AddLog(CustomLog.LogChannel.evrora, "ZENNETEC 对话标签写入 => " + KEY);
            }

            //小红书：写入广告主账号
            if (chatItem.AppType == EnumAppType.XIAOHS
                && chatItem.XiaoHongShuTGInfo != null
                && !string.IsNullOrEmpty(chatItem.XiaoHongShuTGInfo.AduserId))
            {
                // The body is parsed again from a.Content because the tag step above may already
                // have rewritten it.
                var jProperty = JObject.Parse(a.Content);
                if (jProperty.ContainsKey("sessionId"))
                    jProperty["sessionId"] = (JToken)chatItem.XiaoHongShuTGInfo.AduserId;
                else
                    jProperty.Add("sessionId", (JToken)chatItem.XiaoHongShuTGInfo.AduserId);
                a.Content = jProperty.ToString(Formatting.None, new JsonConverter[0]);
                CustomLog.AddLog(CustomLog.LogChannel.evrora, "ZENNETEC 小红书账号写入 => " + chatItem.XiaoHongShuTGInfo.AduserId);
            }

            //快手：写入账户编号
            if (chatItem.AppType == EnumAppType.KUAISHOU
                && chatItem.KuaiShouTGInfo != null
                && chatItem.KuaiShouTGInfo.AccountId > 0)
            {
                var jProperty = JObject.Parse(a.Content);
                // The Kuaishou account number is written as a string. An AccountId of 0 or less
                // skips this step, so any existing "sessionId" value is kept.
                if (jProperty.ContainsKey("sessionId"))
                    jProperty["sessionId"] = (JToken)chatItem.KuaiShouTGInfo.AccountId.ToString();
                else
                    jProperty.Add("sessionId", (JToken)chatItem.KuaiShouTGInfo.AccountId.ToString());
                a.Content = jProperty.ToString(Formatting.None, new JsonConverter[0]);
                CustomLog.AddLog(CustomLog.LogChannel.evrora, "ZENNETEC 快手账户写入 => " + chatItem.KuaiShouTGInfo.AccountId.ToString());
            }
        }

        /// <summary>
        /// 释放延迟队列。
        /// </summary>
        public void QueueClose()
        {
            // Only the underlying queue is disposed. The event handlers stay attached to it.
            _delayRequestQueue.Dispose();
        }

        /// <summary>
        /// 直接入队添加一个延迟 HTTP 请求。
        /// </summary>
        public void AddDelayRequest(string method, string url, string content, DateTime scheduledTime, string siteId, string sessionId)
        {
            try
            {
                // Any exception is logged twice and then swallowed, so the caller gets no sign
                // that enqueuing failed.
                _delayRequestQueue.OnAddRequest(method, url, content, scheduledTime, siteId, sessionId);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ZENNETEC DelayRequestQueue AddDelayRequest Error");
                CustomLog.AddLog(CustomLog.LogChannel.evrora, $"ZENNETEC DelayRequestQueue AddDelayRequest Error{ex.ToString()}");
            }
        }


        /// <summary>
        /// 直接入队添加一个延迟 HTTP 请求。
        /// </summary>
        public void AddDelayRequest(HttpRequestItem delayRequest)
        {
            try
            {
                // Only these six fields are copied into a new queue entry, so other properties of
                // the passed item are not carried over. A null item raises an exception that is
                // caught and logged below.
                _delayRequestQueue.OnAddRequest(delayRequest.Method, delayRequest.Url, delayRequest.Content, delayRequest.ScheduledTime, delayRequest.SiteId, delayRequest.SessionId);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ZENNETEC DelayRequestQueue AddDelayRequest Error");
                CustomLog.AddLog(CustomLog.LogChannel.evrora, $"ZENNETEC DelayRequestQueue AddDelayRequest Error{ex.ToString()}");
            }
        }
    }
}
