/*
 * Forwards edits made in the embedded browser page to a remote HTTP service: a switch setting,
 * category-based talk entries (update and delete) and their audio entries (update and delete).
 * Each handler reads its first script argument as a string and fills a new wwHttp with four
 * fields: the user id, that payload under an endpoint-specific key, the token
 * PublicData.Instance.sn and the PC MAC. It then calls an endpoint under
 * SystemPara.BdToBriretro_URL. The response is only written to the debug log, and no value is set
 * back on the event for the calling script.
 */
using System;
using System.Runtime.CompilerServices;
using Net.HtmlUI;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HistoryRecord.Common.Http;

namespace ZalneZo
{
    internal partial class MisaTo : JSObject
    {
        //Js消息对象
        //智汇宝开关
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetZhiHuiBaoSwitchData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string itemgroups;
            wwHttp baiduHttp;
            string url;
            bool isSuccess;
            // When the app name starts with "BAIDU", the handler returns before any argument is
            // read, so nothing is sent or logged. All five handlers in this file begin with this
            // same check.
            if (PublicData.Instance.APPName.StartsWith("BAIDU"))
            {
                return;
            }
            try
            {
                // An absent argument list, an empty one, or a first argument that turns into an
                // empty string ends the call silently. A null first argument makes ToString throw
                // instead, and the catch below logs it.
                if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()))
                {
                    return;
                }
                // The argument goes out as the page produced it, with no parsing, so its format is
                // whatever the endpoint and the script agree on.
                itemgroups = ((object[])e.Arguments)[0].ToString();
                baiduHttp = new wwHttp();
                // Every handler sets PostMode to 2 before adding keys, and the keys below are
                // added as post fields.
                baiduHttp.PostMode = 2;

                baiduHttp.AddPostKey("username", PublicData.Instance.InitData.Userid);
                baiduHttp.AddPostKey("godCoinData", (string)itemgroups);
                baiduHttp.AddPostKey("token", PublicData.Instance.sn);
                // The MAC, the token and the user id come from shared singletons and config, so
                // they must be filled in (login done) before the page calls in, or the ToString
                // here throws and is only logged.
                baiduHttp.AddPostKey("pc_mac", config.loginConfig.PCMac.ToString());

                url = SystemPara.BdToBriretro_URL + "online/syncGodCoinSetting";
                string response = baiduHttp.GetUrl(url);
                // Success is judged only by the client's Error flag. The response body is not
                // checked, so a reply that reports a failure in its own content still counts as
                // success here.
                isSuccess = !baiduHttp.Error;
                if (isSuccess)
                {
                    MyDebug.debug("智汇宝宝贝 数据22:" + response);
                }
            }
            catch (Exception ex)
            {
                // Every failure is swallowed after logging, so the page gets no sign that the sync
                // did not happen.
                MyDebug.debug(ex);
            }
        }
        //分值话术
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCategoriesData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string information;
            string type = "";
            JObject json;
            wwHttp baiduHttp;
            string url;
            bool isSuccess;
            if (PublicData.Instance.APPName.StartsWith("BAIDU"))
            {
                return;
            }
            try
            {
                if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()))
                {
                    return;
                }
                information = ((object[])e.Arguments)[0].ToString();
                #region //解析JSON对象
                // Unlike the other handlers, this payload must parse as a JSON object. A JSON
                // array or any other value fails the JObject cast, and malformed text fails to
                // parse; either way the catch logs it and nothing is sent.
                json = (JObject)JsonConvert.DeserializeObject(information);

                // When the object holds a "snapshotid" member, its value is taken out for the
                // operation log. If it is missing, type stays "" and no log entry is written.
                if (json["snapshotid"] != null)
                {
                    type = json["snapshotid"].ToString();
                    // The member is removed before the object is serialised again. For example,
                    // {"snapshotid":"7","a":1} is sent as {"a":1}, and "7" goes only to the
                    // operation log.
                    json.Remove("snapshotid");
                    // The operation-log entry is written before the request is made, so it is
                    // recorded even when the request later fails.
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.FENZHIHUASHU, type);
                }
                

                #endregion
                baiduHttp = new wwHttp();
                baiduHttp.PostMode = 2;

                baiduHttp.AddPostKey("username", PublicData.Instance.InitData.Userid);
                // json.ToString() re-serialises the object, which Newtonsoft formats as indented
                // text, so the body differs in whitespace from what the page sent.
                baiduHttp.AddPostKey("diversionTalkJson", (string)json.ToString());
                baiduHttp.AddPostKey("token", PublicData.Instance.sn);
                baiduHttp.AddPostKey("pc_mac", config.loginConfig.PCMac.ToString());

                url = SystemPara.BdToBriretro_URL + "online/updateDiversionTalkLibraryByCategory";
                string response = baiduHttp.GetUrl(url);
                isSuccess = !baiduHttp.Error;
                if (isSuccess)
                {
                    MyDebug.debug("智汇宝宝贝 话题数据22:" + response);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
            }
        }
        //分值话术-删除
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelCategoriesData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string itemgroups;
            wwHttp baiduHttp;
            string url;
            bool isSuccess;
            if (PublicData.Instance.APPName.StartsWith("BAIDU"))
            {
                return;
            }
            try
            {
                if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()))
                {
                    return;
                }
                itemgroups = ((object[])e.Arguments)[0].ToString();
                baiduHttp = new wwHttp();
                baiduHttp.PostMode = 2;

                baiduHttp.AddPostKey("username", PublicData.Instance.InitData.Userid);
                // The id list is passed through unchanged, and its separator format is left to the
                // page and the endpoint.
                baiduHttp.AddPostKey("diversionTalkIds", itemgroups);
                baiduHttp.AddPostKey("token", PublicData.Instance.sn);
                baiduHttp.AddPostKey("pc_mac", config.loginConfig.PCMac.ToString());

                url = SystemPara.BdToBriretro_URL + "online/deldiversionTalkLibraryByIds";
                string response = baiduHttp.GetUrl(url);
                isSuccess = !baiduHttp.Error;
                if (isSuccess)
                {
                    MyDebug.debug("智汇宝宝贝 话题数据44:" + response);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
            }
        }
        //分值音频
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCategoriesSpeech(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string information;
            wwHttp baiduHttp;
            string url;
            bool isSuccess;
            if (PublicData.Instance.APPName.StartsWith("BAIDU"))
            {
                return;
            }
            try
            {
                if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()))
                {
                    return;
                }
                information = ((object[])e.Arguments)[0].ToString();

                baiduHttp = new wwHttp();
                baiduHttp.PostMode = 2;

                baiduHttp.AddPostKey("username", PublicData.Instance.InitData.Userid);
                // This payload is forwarded as raw text without parsing, unlike the talk update
                // above, so no snapshot field is stripped or logged for audio entries.
                baiduHttp.AddPostKey("diversionTalkVoiceJson", (string)information);
                baiduHttp.AddPostKey("token", PublicData.Instance.sn);
                baiduHttp.AddPostKey("pc_mac", config.loginConfig.PCMac.ToString());

                url = SystemPara.BdToBriretro_URL + "online/updateDiversionTalkVoiceByCategory";
                string response = baiduHttp.GetUrl(url);
                isSuccess = !baiduHttp.Error;
                if (isSuccess)
                {
                    MyDebug.debug("智汇宝宝贝 话题数据44:" + response);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
            }
        }
        //分值音频-删除
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelCategoriesSpeech(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string itemgroups;
            wwHttp baiduHttp;
            string url;
            bool isSuccess;
            if (PublicData.Instance.APPName.StartsWith("BAIDU"))
            {
                return;
            }
            try
            {
                if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(((object[])e.Arguments)[0].ToString()))
                {
                    return;
                }
                itemgroups = ((object[])e.Arguments)[0].ToString();
                baiduHttp = new wwHttp();
                baiduHttp.PostMode = 2;

                baiduHttp.AddPostKey("username", PublicData.Instance.InitData.Userid);
                // The ids go under the key "autoVoiceIds" and not under a name matching the
                // talk-delete key "diversionTalkIds", so the page must send audio-entry ids here.
                baiduHttp.AddPostKey("autoVoiceIds", (string)itemgroups);
                baiduHttp.AddPostKey("token", PublicData.Instance.sn);
                baiduHttp.AddPostKey("pc_mac", config.loginConfig.PCMac.ToString());

                // The endpoint names keep their mixed casing ("deldiversion…"), and any change
                // must match the server's path exactly.
                url = SystemPara.BdToBriretro_URL + "online/deldiversionTalkVoiceByIds";
                string response = baiduHttp.GetUrl(url);
                isSuccess = !baiduHttp.Error;
                if (isSuccess)
                {
                    MyDebug.debug("智汇宝宝贝 话题数据66:" + response);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
            }
        }
      
    }
}
