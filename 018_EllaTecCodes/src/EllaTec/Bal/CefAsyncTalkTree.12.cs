/*
 * Handles a page call that names a visitor. It parses the parameter as JSON, resolves the chat and
 * the site for that visitor, and checks that the site still holds the visitor. It then builds an
 * upload payload for the chat's advertising platform and hands it to the matching Dao server
 * method, usually on the thread pool. It writes a send log and ends by running a callback script
 * on the host form with a JSON result holding Ret and ErrorMsg. A static helper builds a display
 * name from an optional prefix, an optional name and a fallback value.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
namespace EllaTec.Bal
{
    /// <summary>
    /// 跟踪树
    /// </summary>
    public partial class CefAsyncTalkTree : JSObject
    {
        /// <summary>
        /// Returns nothing: the outcome reaches the page only through the callback script at the
        /// end. Every exception inside the try becomes ErrorMsg, so the script still runs when
        /// parsing, lookup or a synchronous upload fails.
        /// </summary>
        private void CommonHandle(object param)
        {
            // Ret stays false unless the dispatch block below finishes, and ErrorMsg stays empty
            // on success.
            var resJO = new JObject();
            bool isSuccess = false;
            string ErrorMsg = "";
            try
            {
                // A null parse result is reported as an empty-parameter error. A null param fails
                // on ToString with a NullReferenceException, which the catch reports the same way
                // as any other error.
                JObject paramJObj = BelnoRix.ToJObject(param.ToString(), false);
                if (paramJObj == null)
                {
                    throw new LrException(EllaTec.Codes.Common.LrErrorMsg.ParamerEmpty);
                }
                // A missing LrVisitorId key makes the JObject indexer return null, so ToString
                // throws and the call ends in the catch.
                string LrVisitorId = paramJObj["LrVisitorId"].ToString();
                // Fills the chat item and the site item for this visitor id. Both are read without
                // further null checks on most paths below.
                LrCommonHelper.VerifyChatAndSite(LrVisitorId, out ModChatItem curChatItem, out ModSwtAndSettingItem curSwtItem);
                // Runs only when the site's visitor set contains the chat's own LrVisitorId.
                // Otherwise nothing is uploaded and ErrorMsg becomes ChatNotFoundMsg.
                if (curSwtItem.ContainsVisitor(curChatItem.LrVisitorId))
                {
                    // At most one platform branch runs, chosen by AppType and, for some platforms,
                    // by the sub-source type. An unmatched type or source uploads nothing but
                    // still reaches the success flag and the log.
                    if (curChatItem.AppType == EnumAppType.BDTG)
                    {
                        //百度推广
                        var BDTGParams = new JObject();
                        // OriginalLrVisitorId takes the chat's CusVisitorId, while LrVisitorId
                        // keeps the value sent by the page.
                        BDTGParams.Add("OriginalLrVisitorId", curChatItem.CusVisitorId);
                        BDTGParams.Add("LrVisitorId", LrVisitorId);
                        BDTGParams.Add("LrUser", curSwtItem.CurrentUser);
                        BDTGParams.Add("Url", curChatItem.ChatPageUrl);
                        BDTGParams.Add("RequestId", curChatItem.ChatRequestId);
                        BDTGParams.Add("Bdvid", curChatItem.CurrentBaiduVid);
                        BDTGParams.Add("LrTog", curChatItem.ChatTog);
                        BDTGParams.Add("AccountHistoryJson", "");
                        // The upload is queued on the thread pool and not awaited. Its failures
                        // never change Ret.
                        System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(DaoBdtgServer.UpChatLrtoInfo), BDTGParams);
                    }
                    else if (curChatItem.AppType == EnumAppType.ByteDanceTG)
                    {
                        //字节跳动推广【巨量】
                        string CurrentUserId = curChatItem.ByteDanceTGInfo.CurrentVisitorRecv;
                        // Starts from the agent id, nickname and head image recorded on the chat's
                        // ByteDance info.
                        string CurrentUser = curChatItem.ByteDanceTGInfo.CurrentUser;
                        string  CurrentUserHeadImg = curChatItem.ByteDanceTGInfo.CurrentUserHeadImg;
                        // Falls back to the logged-in site user when the recorded receiver is not
                        // flagged real or its id is empty.
                        if (!curChatItem.ByteDanceTGInfo.CurrentVisitorRecvIsReal || string.IsNullOrEmpty(CurrentUserId))
                        {
                            // The id becomes the site login user, and the nickname and head image
                            // come from the site settings. The casts to string throw if a setting
                            // holds another type, and the catch then reports that error.
                            CurrentUserId = curSwtItem.CurrentUser;
                            if(curSwtItem != null)
                            {
                                CurrentUser = (string)curSwtItem.SwtSettingInfo[EnumSwtSettingParaKey.CurrentUserFriendlyName];
                                CurrentUserHeadImg = (string)curSwtItem.SwtSettingInfo[EnumSwtSettingParaKey.CurrentUserHeadImageSet];
                                // An empty custom head image falls back to the default head image
                                // setting.
                                if(string.IsNullOrEmpty(CurrentUserHeadImg))
                                {
                                    CurrentUserHeadImg = (string)curSwtItem.SwtSettingInfo[EnumSwtSettingParaKey.CurrentUserHeadImageDefault];
                                }
                            }
                            // With no friendly name set, the nickname repeats the login user, so
                            // CurrentUser and CurrentUserNick carry the same value.
                            if (string.IsNullOrEmpty(CurrentUser))
                            {
                                CurrentUser = curSwtItem.CurrentUser;
                            }
                        }
                        var BYDTGParams = new JObject();
                        BYDTGParams.Add("OriginalLrVisitorId", curChatItem.CusVisitorId);
                        BYDTGParams.Add("RequestId", curChatItem.ChatRequestId);
                        BYDTGParams.Add("LrVisitorId", LrVisitorId);
                        BYDTGParams.Add("Header_dy_did", curChatItem.ByteDanceTGInfo.Header_dy_did);
                        BYDTGParams.Add("UserAgentSource", curChatItem.ByteDanceTGInfo.UserAgentSource);
                        BYDTGParams.Add("CurrentUser", CurrentUserId);
                        BYDTGParams.Add("CurrentUserNick", CurrentUser);
                        BYDTGParams.Add("CurrentUserHeadImg", CurrentUserHeadImg);
                        // IsNewChat is sent as its integer value.
                        BYDTGParams.Add("IsNewChat", (int)curChatItem.IsNewChat());
                        BYDTGParams.Add("LrTog", curChatItem.ChatTog);
                        BYDTGParams.Add("Language", 11);
                        BYDTGParams.Add("LrUser", curSwtItem.CurrentUser);
                        BYDTGParams.Add("Url", curChatItem.ChatPageUrl);
                        BYDTGParams.Add("AccountHistoryJson", "");
                        System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(DaoByteDanceServer.UpChatLrtoInfo), BYDTGParams);

                    }  //搜狗推广
                    else if (curChatItem.AppType == EnumAppType.SouGouTG)
                    {
                        // Only the Chat_Swt and Chat_SoGouZNZX sources upload. They go to two
                        // different Dao methods with different payloads.
                        if (curChatItem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_Swt)
                        {
                            var SogouTGParams = new JObject();
                            SogouTGParams.Add("OriginalLrVisitorId", curChatItem.CusVisitorId);
                            SogouTGParams.Add("RequestId", curChatItem.ChatRequestId);
                            SogouTGParams.Add("LrVisitorId", LrVisitorId);
                            SogouTGParams.Add("LrUser", curSwtItem.CurrentUser);
                            SogouTGParams.Add("Url", curChatItem.ChatPageUrl);
                            SogouTGParams.Add("AccountHistoryJson", "");
                            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(DaoSoGouTGServer.UpChatLrtoInfo), SogouTGParams);
                        }
                        else if (curChatItem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX)
                        {
                            var SogouTGParams = new JObject();
                            SogouTGParams.Add("OriginalLrVisitorId", curChatItem.CusVisitorId);
                            SogouTGParams.Add("RequestId", curChatItem.ChatRequestId);
                            SogouTGParams.Add("LrVisitorId", LrVisitorId);
                            // Only the smart-consult source carries the stored Sogou parameter,
                            // sent as a string.
                            SogouTGParams.Add("SogouParam", curChatItem.SoGouTGInfo.SogouParamStr.ToString());
                            SogouTGParams.Add("AccountHistoryJson", "");
                            SogouTGParams.Add("LrUser", curSwtItem.CurrentUser);
                            SogouTGParams.Add("Url", curChatItem.ChatPageUrl);
                            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(DaoSoGouTGServer.UpSogouParamLrto360), SogouTGParams);
                        }
                    }   //阿里(神马)【友盟+】
                    else if (curChatItem.AppType == EnumAppType.ALiOcpcTG)
                    {
                        // This branch reads the Sogou info's source type and uploads only for
                        // Chat_SoGouZNZX. The payload is a typed ShenMaTGMsg object rather than a
                        // JObject.
                        if (curChatItem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX)
                        {
                            var SogouTGParams = new EllaTec.Codes.JsonEntity.ShenMaTG.ShenMaTGMsg();
                            SogouTGParams.OriginalLrVisitorId = curChatItem.CusVisitorId;
                            SogouTGParams.LrUser = curSwtItem.CurrentUser;
                            SogouTGParams.RequestId = curChatItem.ChatRequestId;
                            SogouTGParams.LrVisitorId = LrVisitorId;
                            // Token and unique id are read by casting the chat item to
                            // ModALiTGInfo. A failing cast throws InvalidCastException, which the
                            // outer catch reports.
                            SogouTGParams.temporary_token = ((ModALiTGInfo)curChatItem).Temporary_token;
                            SogouTGParams.unique_id = ((ModALiTGInfo)curChatItem).Unique_id;
                            SogouTGParams.AccountHistoryJson = "";
                            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(DaoShenMaTGServer.UpChatLrtoInfo), SogouTGParams);
                        }
                    }
                    else if (curChatItem.AppType == EnumAppType.TG360)   //360推广
                    {
                        // Resolves QuDaoSSID in this order: the stored value, then the stored JSON
                        // list of values, then values parsed from the trimmed chat request
                        // explain. The last entry of the list wins, so ["a","b"] gives "b".
                        if (curChatItem.CheckIsTJHZFrom360())
                        {
                            string quDaoSSID = curChatItem.TG360Info.QuDaoSSID;
                            // Errors while parsing are swallowed, so a bad JSON list leaves
                            // quDaoSSID as stored, possibly blank, and the upload still happens.
                            try
                            {
                                if (string.IsNullOrWhiteSpace(quDaoSSID))
                                {
                                    string ssidValuesJson = curChatItem.TG360Info.QuDaoSSIDValues;
                                    // An empty array string counts as no stored values, so the
                                    // explain text is tried next.
                                    if (string.IsNullOrWhiteSpace(ssidValuesJson) || ssidValuesJson == "[]")
                                    {
                                        string explain = curChatItem.ChatRequestExplain;
                                        if (!string.IsNullOrWhiteSpace(explain))
                                        {
                                            explain = explain.Trim();
                                        }
                                        if (!string.IsNullOrWhiteSpace(explain))
                                        {
                                            List<string> ssidValues = Dao360TGServerPlus.GetQuDaoSSIDValuesFromExplain(explain);
                                            if (ssidValues != null && ssidValues.Count > 0)
                                            {
                                                // Parsed explain values are serialized so they share
                                                // the JSON path below with stored values.
                                                ssidValuesJson = JsonConvert.SerializeObject(ssidValues);
                                            }
                                        }
                                    }
                                    if (!string.IsNullOrWhiteSpace(ssidValuesJson) && ssidValuesJson != "[]")
                                    {
                                        List<string> ssidList = JsonConvert.DeserializeObject<List<string>>(ssidValuesJson);
                                        if (ssidList != null && ssidList.Count > 0)
                                        {
                                            quDaoSSID = ssidList[ssidList.Count - 1];
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                //Ignore
                            }
                            // This payload uses the chat's own LrVisitorId and its referer link,
                            // and it has no OriginalLrVisitorId.
                            var paramNew = new JObject();
                            paramNew["RequestId"] = curChatItem.ChatRequestId;
                            paramNew["LrVisitorId"] = curChatItem.LrVisitorId;
                            paramNew["QuDaoSSID"] = quDaoSSID;
                            paramNew["Referer"] = curChatItem.SwtVisitorInfo.FromLink;
                            paramNew["AccountHistoryJson"] = "";
                            paramNew["ChatTog"] = curChatItem.ChatTog;
                            // The task is not awaited. LrUser is added inside it, so it holds the
                            // site's current user at the time the task runs.
                            new TaskFactory().StartNew(() =>
                            {
                                paramNew["LrUser"] = curSwtItem.CurrentUser;
                                Dao360TGServer.UpTGTJHZLrtoInfoToDalServer(paramNew);
                            });
                        }
                        else if (curChatItem.TG360Info.SourceType == Enum360TG.Enum360TGSourceType.Chat_360)
                        {
                            var TG360Params = new JObject();
                            TG360Params.Add("OriginalLrVisitorId", curChatItem.CusVisitorId);
                            TG360Params.Add("RequestId", curChatItem.ChatRequestId);
                            TG360Params.Add("LrVisitorId", LrVisitorId);
                            TG360Params.Add("AccountHistoryJson", "");
                            TG360Params.Add("LrUser", curSwtItem.CurrentUser);
                            TG360Params.Add("Url", curChatItem.ChatPageUrl);
                            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(Dao360TGServer.UpChatQuancitoInfo), TG360Params);

                        }
                    }
                    else if (curChatItem.AppType == EnumAppType.QQAdvert && curChatItem.TencentTGInfo.SourceType == EnumTencentTG.EnumTencentTGSourceType.Chat_TencentZNZX)
                    {
                        // Clears HasSeLAndKWInDB before the upload. This call runs synchronously,
                        // so any exception it throws lands in the catch and Ret stays false.
                        curChatItem.HasSeLAndKWInDB = false;
                        DaoTencentTGServer.UpChatLrtoInfo(curSwtItem, curChatItem.ChatRequestId, curChatItem.LrVisitorId, curChatItem.TencentTGInfo.Tencent_VID, curChatItem.TencentTGInfo.Tencent_XRKID, "");
                    }
                    else if (curChatItem.AppType == EnumAppType.Bilibili && curChatItem.BilibiliTGInfo.SourceType == EnumBilibiliTG.EnumBilibiliTGSourceType.Chat_BilibiliZNZX)
                    {
                        // Same pattern as the Tencent branch: clear the flag, then upload
                        // synchronously with the Bilibili visitor ids.
                        curChatItem.HasSeLAndKWInDB = false;
                        DaoBilibiliTGServer.UpChatLrtoInfo(curSwtItem, curChatItem.ChatRequestId, curChatItem.LrVisitorId, curChatItem.BilibiliTGInfo.Bilibili_VID, curChatItem.BilibiliTGInfo.Bilibili_XRKID, "");
                    }

                    // Marks success once dispatch has been issued, whether or not any branch
                    // matched. Queued work may still be running or may fail later.
                    isSuccess = true;
                    // Passes the same text, made of the visitor id and the chat request id, for
                    // both message arguments.
                    LrServerLog.CreateSendLog(curSwtItem.LoginSession,curSwtItem.CurrentUser, EllaTec.Codes.Model.Enum.EnumMainHandle.EllaTec, EllaTec.Codes.Model.Enum.PribeVan.SetIPBlacklist, "LrVisitorId：" + curChatItem.VisitorId + "；IP：" + curChatItem.ChatRequestId, "LrVisitorId：" + curChatItem.VisitorId + "；IP：" + curChatItem.ChatRequestId);
                }
                else
                {
                    // Reached only when the visitor is not listed on the site. No exception is
                    // raised, so nothing is written to the error log.
                    ErrorMsg = ChatNotFoundMsg;
                }
            }
            catch (Exception ex)
            {
                ErrorMsg = ex.Message;
                // Logs the exception before the page receives its message.
                ErrorLog.AddErrorLog(ex, "参数");
            }
            // A success result serializes as {"Ret":true,"ErrorMsg":""} with no indentation.
            resJO["Ret"] = isSuccess;
            resJO["ErrorMsg"] = ErrorMsg;
            string resJson = JsonConvert.SerializeObject(resJO, Formatting.None);
            // The JSON is wrapped in the callback prefix and suffix and executed on the host form
            // under the callback script name.
            ExecuteScript(hostForm, CallbackScriptPrefix + resJson + CallbackScriptSuffix, CallbackScriptName);
        }

        /// <summary>
        /// Empty strings count as absent. With prefix "P" and name "N" the result is P, the left
        /// separator, N and the right separator. A prefix alone gives "P" and a name alone gives
        /// "N". With neither, defaultValue is formatted through DefaultNameFormat.
        /// </summary>
        private static string CombineName(string name, string prefix, object defaultValue)
        {
            if (!string.IsNullOrEmpty(prefix))
            {
                if (!string.IsNullOrEmpty(name))
                {
                    return prefix + NameSeparatorLeft + name + NameSeparatorRight;
                }
                return prefix;
            }
            if (!string.IsNullOrEmpty(name))
            {
                return name;
            }
            return string.Format(DefaultNameFormat, defaultValue);
        }

    }
}
