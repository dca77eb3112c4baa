/*
 * Parses JSON payloads and posts signed form requests to the message server set in
 * PeldetraManager.peldetraKFMsgDomain. HandleBdtgChatInfo reads a promotion chat record and, when
 * its result is "1", copies the promotion info onto the matching entry in the shared
 * AsApplication.ChatList. SendKFInfo and SendBaiduAIMsg follow one request pattern. Each builds a
 * wwHttp POST, joins the same fields with a separator into a string, hashes that string with
 * GetSignHash, and puts the tick count and the hash in the URL query. Each sender runs its loop at
 * most twice, rebuilding the request and the signature on the second pass.
 */
#region using

using System;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.JsonEntity.BaiduAI;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
#endregion


namespace EllaTec.Codes.Dal
{
    public partial class DaoBdtgServer
    {
        //推广聊天信息处理
        internal static void HandleBdtgChatInfo(object para)
        {
            try
            {
                // para is read through ToString, so a null para throws and the catch logs it
                // instead of the method returning quietly.
                var BdtgInfo = BelnoRix.ToJObject(para.ToString(), false);
                if (BdtgInfo == null)
                {
                    return;
                }
                // All eight fields are read before any validation, and a field that cannot be read
                // throws into the catch. Only chat_code, wbb_ser and listen_chat_id are checked
                // for content next, so the others may be empty and still get passed on.
                var InserializableData = BdtgInfo["chat_code"].ToString();
                var SourceIp = BdtgInfo["wbb_ip"].ToString();
                var ServerIp = BdtgInfo["wbb_ser"].ToString();
                var u2 = BdtgInfo["listen_chat_id"].ToString();
                var Port = BdtgInfo["wbb_port"].ToString();
                var answer = BdtgInfo["answer"].ToString();
                var tgInfo = BdtgInfo["bdtg_info"].ToString();
                var type = BdtgInfo["type"].ToString();
                if (string.IsNullOrEmpty(InserializableData) || string.IsNullOrEmpty(ServerIp) || string.IsNullOrWhiteSpace(u2))
                {
                    return;
                }

                // BuildBdtgResult stands nowhere: var result = BuildBdtgResult(InserializableData, SourceIp, ServerIp, u2, Port, answer, tgInfo, type);
                string result = null;
                // Only a result of exactly "1" lets the chat entry be updated; any other value,
                // null included, returns here.
                if (result != "1")
                {
                    return;
                }
                // listen_chat_id is the key into the shared chat list. When no entry matches, the
                // call yields null and nothing is written.
                var currentYourChat = AsApplication.ChatList.GetChatItem(u2);
                // The new info is written only onto an entry whose BaiduTGInfo already holds text,
                // so an entry with an empty or blank value keeps it.
                if (currentYourChat != null && !string.IsNullOrWhiteSpace(currentYourChat.BaiduTGInfo))
                {
                    currentYourChat.BaiduTGInfo = tgInfo;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "聊天消息解析！");
            }
        }

        //外手赛事答案提交
        public static void SendKFInfo(object para)
        {
            // Parsing happens outside the try, so an exception thrown while converting para
            // reaches the caller instead of the error log.
            var queryData = BelnoRix.ToJObject(para.ToString(), false);
            if (queryData == null)
            {
                return;
            }
            try
            {
                // The raw payload is logged, labelled with its SN field, before any other field is
                // used, so a later failure can be matched to what was received.
                ErrorLog.AddLog("收到的答案信息：" + queryData["SN"].ToString() + "\r\n" + queryData.ToString());
                var masterIdentification = queryData["masterIdentification"].ToString();
                var answerList = queryData["answerList"].ToString();
                string Inserializable_Data = queryData["chat_code"].ToString();
                var type = queryData["type"].ToString();
                // The TryGet result is used without a null check. If no task matches,
                // model.SwtLoginResult throws inside the loop and the catch logs it.
                // ModSwtPoolSyncList.TryGet stands nowhere (model is not read below): var model = AsApplication.SwtTaskList.TryGet(Inserializable_Data, type);
                // answerList is split on the configured separator. The first part is the issue
                // number and the second is the answer, and any further parts are ignored. Lists
                // with fewer than two parts are rejected before any request is made.
                var answerArr = answerList.Split(new[] { PeldetraManager.CurrentBaiduTGInfo66Split });
                if (answerArr == null || answerArr.Length < 2)
                {
                    ErrorLog.AddLog("加载不到该期赛事数据");
                    return;
                }
                if (string.IsNullOrWhiteSpace(AsApplication.CurrentMachineMacAddress))
                {
                    // RefreshMachineMacAddress stands nowhere: RefreshMachineMacAddress();
                }

                // These values stay fixed across both passes of the loop; only the timestamps are
                // taken anew on each pass.
                var retried = false;
                string version = "v1.9";
                string nonceStr = "APP_KEY_PLACEHOLDER";
                var macAddress = AsApplication.CurrentMachineMacAddress;
                var resultId = string.Empty;
                string appUID = "APP_KEY_PLACEHOLDER";
                // The loop runs at most twice. If the first request fails, retried is set and the
                // loop starts over with a fresh wwHttp and fresh timestamps. The second pass, or a
                // successful first one, logs the outcome and breaks. This comes on top of the
                // RetryTimes of 2 set on each request.
                while (true)
                {
                    var request = new wwHttp();
                    request.PostMode = 1;
                    request.RetryTimes = 2;
                    request.AddPostKey("token", "");
                    request.AddPostKey("chat_code", Inserializable_Data);
                    request.AddPostKey("issueNumber", answerArr[0]);
                    request.AddPostKey("masterIdentification", masterIdentification);
                    request.AddPostKey("version", version);
                    request.AddPostKey("nonceStr", nonceStr);
                    request.AddPostKey("MacAddress", macAddress);
                    request.AddPostKey("resultId", resultId);
                    request.AddPostKey("appUID", appUID);
                    request.AddPostKey("moduleIdentification", type);
                    request.AddPostKey("answer", answerArr[1]);
                    // t0 is both posted and placed last in the signed string, and each of the two
                    // takes its own DateTime.Now reading.
                    request.AddPostKey("t0", TimestampHelper.DateTimeToUnix(DateTime.Now).ToString());

                    DateTime dt = DateTime.Now;
                    // Ticks counts 100-nanosecond intervals since year 1. The t query value
                    // carries this count, while the signed string starts with the count plus 10.
                    // For example, Ticks 638000000000000000 gives t=638000000000000000 and a first
                    // signed field of 638000000000000010.
                    long unixTS = dt.Ticks;
                    var split = '\u0015';
                    var signData = new StringBuilder();
                    // Fields are appended in the same order as the post keys, each followed by the
                    // separator, the last one included. Changing a field's order or value in one
                    // place but not the other makes the sign disagree with the posted form.
                    signData.Append(unixTS + 10L).Append(split)
                        .Append(Inserializable_Data).Append(split)
                        .Append(answerArr[0]).Append(split)
                        .Append(masterIdentification).Append(split)
                        .Append(version).Append(split)
                        .Append(nonceStr).Append(split)
                        .Append(macAddress).Append(split)
                        .Append(resultId).Append(split)
                        .Append(appUID).Append(split)
                        .Append(type).Append(split)
                        .Append(answerArr[1]).Append(split)
                        .Append(TimestampHelper.DateTimeToUnix(DateTime.Now).ToString()).Append(split);

                    var url = string.Format("{0}/answer?t={1}&sign={2}", PeldetraManager.peldetraKFMsgDomain, unixTS,
                        GetSignHash(signData.ToString()).ToString());
                    var result = request.GetUrl(url);
                    if (request.Error && !retried)
                    {
                        retried = true;
                        continue;
                    }

                    ErrorLog.AddLog(string.Format("外手提交赛事答案：{0}\r\n{1}\r\n{2}\r\n{3}\r\n{4}", url, result,
                        request.Error, request.ErrorMsg, queryData.ToString()));
                    // Regex.Unescape turns escape sequences in the response into plain characters
                    // for the log. A null result or a malformed escape throws here and lands in
                    // the catch.
                    ErrorLog.AddLog("外手提交赛事答案结果：" + Regex.Unescape(result));
                    break;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "外手赛事答案处理！");
            }
        }

        //聊天消息提交
        internal static void SendBaiduAIMsg(object para)
        {
            try
            {
                // para must already be a BaiduAIMsgModel. Any other type gives null and returns
                // here, just as a missing cid, siteid or sessionid or an empty msglist does.
                var msgModel = para as BaiduAIMsgModel;
                if (msgModel == null
                    || string.IsNullOrWhiteSpace(msgModel.cid)
                    || string.IsNullOrWhiteSpace(msgModel.siteid)
                    || string.IsNullOrWhiteSpace(msgModel.sessionid)
                    || msgModel.msglist == null
                    || msgModel.msglist.Count == 0)
                {
                    return;
                }
                // The model is serialized once without indentation, and the same string is both
                // posted as data and signed, so those two values always agree.
                var data = JsonConvert.SerializeObject(msgModel, Formatting.None);
                if (string.IsNullOrWhiteSpace(data))
                {
                    return;
                }

                ModChatItem chat;
                ModSwtPoolSyncItem model;
                // VerifyChatAndSite looks up the chat and the task by session id. Only the task is
                // used here, for its Type, and without a task nothing is sent.
                LrCommonHelper.VerifyChatAndSite(msgModel.sessionid, out chat, out model);
                if (model == null)
                {
                    return;
                }

                var retried = false;
                while (true)
                {
                    var request = new wwHttp();
                    request.PostMode = 1;
                    request.RetryTimes = 2;
                    request.AddPostKey("token", "");
                    // GetSerialNumber stands nowhere: request.AddPostKey("chat_code", GetSerialNumber());
                    request.AddPostKey("issueNumber", msgModel.siteid);
                    // siteid is sent as issueNumber and sessionid as masterIdentification, reusing
                    // the field names of the answer submission.
                    request.AddPostKey("masterIdentification", msgModel.sessionid);
                    request.AddPostKey("data", data);
                    request.AddPostKey("moduleIdentification", model.Type);
                    request.AddPostKey("t0", TimestampHelper.DateTimeToUnix(DateTime.Now).ToString());

                    DateTime dt = DateTime.Now;
                    long unixTS = dt.Ticks;
                    var split = '\u0015';
                    var signData = new StringBuilder();
                    // The layout matches the answer signature: the tick count plus 10 comes first,
                    // then each posted field in post order, each followed by the separator.
                    signData.Append(unixTS + 10L).Append(split)
                        // GetSerialNumber stands nowhere: .Append(GetSerialNumber()).Append(split)
                        .Append(msgModel.siteid).Append(split)
                        .Append(msgModel.sessionid).Append(split)
                        .Append(data).Append(split)
                        .Append(model.Type).Append(split)
                        .Append(TimestampHelper.DateTimeToUnix(DateTime.Now).ToString()).Append(split);

                    var url = string.Format("{0}/msg?t={1}&sign={2}", PeldetraManager.peldetraKFMsgDomain, unixTS,
                        GetSignHash(signData.ToString()).ToString());
                    // The response body is not read. Only request.Error matters here, and it
                    // decides whether the single extra pass runs; unlike the answer path, no
                    // outcome is logged.
                    request.GetUrl(url);
                    if (request.Error && !retried)
                    {
                        retried = true;
                        continue;
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the full exception that AddErrorLog
                // receives in the other two methods.
                ErrorLog.AddLog("聊天消息提交出错！" + ex.Message);
            }
        }
    }
}
