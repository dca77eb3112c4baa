/*
 * Handles a page request to change a chat's model type. It reads "Data" and "ModelType" from the
 * JSON state and resolves the chat and site from the data. It then makes up to five passes, 100 ms
 * apart; each pass computes the isEmpty flag and does app-type-specific work. A pass with isEmpty
 * true adds the request to the shared AsApplication.ChatList, reports the matching chat kind names
 * and stops the loop. The outcome always goes back to the page through mainForm.ExecuteJavascript,
 * and a successful change is followed by RefreshChatQueue on the same data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Bal
{
    public partial class CefAsyncTalkTree : JSObject
    {
        private void DoAddChatModelTypeChange(object state)
        {
            // These locals are declared outside the try so that the reporting code after the catch
            // blocks can still read isEmpty, msg, json and modChatItem, even when parsing or
            // verification fails partway.
            ModSwtItem swtItem = null;

            JObject jObjReturn = new JObject();
            bool isEmpty = false;
            string msg = "";

            ModChatItem modChatItem = null;

            string json = string.Empty;
            string modelType = string.Empty;

            //解析参数
            try
            {
                // A null state throws a NullReferenceException here, and a missing "Data" or
                // "ModelType" key throws one below. Both fall to the general catch, which logs
                // them.
                JObject jObjParam = BelnoRix.ToJObject(state.ToString(), false);
                if (jObjParam == null)
                {
                    throw new Exception(LrErrorMsg.ParamerEmpty);
                }
                json = jObjParam["Data"].ToString();  //请求数据
                modelType = jObjParam["ModelType"].ToString(); //会话类型

                // Fills modChatItem and swtItem from the request data. Any exception raised here
                // skips the whole loop, so isEmpty stays false.
                LrCommonHelper.VerifyChatAndSite(json, out modChatItem, out swtItem);
                // The sleep sits in the iterator, so it runs after every pass that does not break,
                // including the fifth. Five failed passes therefore wait about 500 ms in all
                // before the method replies.
                for (int i = 0; i < 5; i++, Thread.Sleep(100))
                {
                    isEmpty = swtItem.IsEmpty(json, modelType, modChatItem.ChatRetiredTime.Ticks); //判断是否进入判断逻辑
                    // For WB chats, isEmpty from the line above is overwritten and depends only on
                    // whether the resolved user nick contains the WB_USER_MARK text.
                    if (modChatItem.AppType == EnumAppType.WB)
                    {
                        var WBID = LrCommonHelper.GetChatZhanghaoOrApp(swtItem.ChatCourse, modChatItem.ChatCourse, modChatItem.ChatWord, modChatItem.ChatPageUrl, "UserNick", modelType, modChatItem.ChatResourceType);
                        isEmpty = WBID.Contains("WB_USER_MARK");
                    }
                    else if (modChatItem.AppType == EnumAppType.BDTG)
                    {
                        // The BDTG marker insert is queued only when this pass allows queuing.
                        // Such a pass then breaks, so the insert runs at most once per request.
                        if (isEmpty)
                        {
                            JObject paramTemp = new JObject();
                            paramTemp.Add("Course", modChatItem.ChatCourse);
                            paramTemp.Add("SwtType", modChatItem.SwtType);
                            paramTemp.Add("SwtURL", modChatItem.ChatPageUrl);
                            paramTemp.Add("Data", modChatItem.Data);
                            paramTemp.Add("KeyWord", swtItem.ChatCourse);
                            paramTemp.Add("ExKeyWord", modelType);
                            paramTemp.Add("MarkBonusKeys", string.Empty);
                            paramTemp.Add("BonusLevel", 2);
                            paramTemp.Add("BonusMarkUserID", (int)modChatItem.ChatClientID);
                            paramTemp.Add("City", string.Empty);
                            paramTemp.Add("QingQiusystem", modChatItem.PcInfo.System);
                            paramTemp.Add("QingQiuVersionName", modChatItem.PcInfo.BrowserVersion);
                            paramTemp.Add("QingQiuBrowserName", modChatItem.PcInfo.BrowserName);
                            ThreadPool.QueueUserWorkItem(new WaitCallback(DaoBdtgServer.InsertMarkBonus), paramTemp);
                        }
                    }
                    else if (modChatItem.AppType == EnumAppType.SouGouTG)
                    {
                        // Unlike the BDTG branch, the SouGouTG inserts are not gated on isEmpty.
                        // They are queued again on every pass that runs, up to five times.
                        if (modChatItem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_Swt)
                        {
                            JObject param = new JObject();
                            param.Add("Course", modChatItem.ChatCourse);
                            param.Add("SwtType", modChatItem.SwtType);
                            param.Add("SwtURL", modChatItem.ChatPageUrl);
                            param.Add("Data", modChatItem.Data);
                            param.Add("KeyWord", swtItem.ChatCourse);
                            param.Add("ExKeyWord", modelType);
                            param.Add("MarkBonusKeys", string.Empty);
                            param.Add("BonusLevel", 2);
                            param.Add("BonusMarkUserID", (int)modChatItem.ChatClientID);
                            param.Add("City", string.Empty);
                            ThreadPool.QueueUserWorkItem(new WaitCallback(DaoSoGouTGServer.InsertMsg), param);
                        }
                        else if (modChatItem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX)
                        {
                            JObject param = new JObject();
                            param.Add("Course", modChatItem.ChatCourse);
                            param.Add("SwtURL", modChatItem.ChatPageUrl);
                            param.Add("Data", modChatItem.Data);
                            // The station values come from the Sogou source object as strings, and
                            // BonusMarkUserID carries the numeric client id.
                            param.Add("Pro_Station", modChatItem.AppSouGouTGSource.GetPro_StationValue().ToString());
                            param.Add("Pro_Station_Change", modChatItem.AppSouGouTGSource.GetPro_StationChangeValue().ToString());
                            param.Add("BonusLevel", 2);
                            param.Add("ExKeyWord", modelType);
                            param.Add("MarkBonusKeys", string.Empty);
                            param.Add("BonusMarkUserID", (int)modChatItem.ChatClientID);
                            param.Add("City", string.Empty);
                            param.Add("KeyWord", swtItem.ChatCourse);
                            param.Add("SwtType", modChatItem.SwtType);
                            ThreadPool.QueueUserWorkItem(new WaitCallback(DaoSoGouTGServer.InsertMsgZNZX), param);
                        }
                    }
                    else if (modChatItem.AppType == EnumAppType.ALiOcpcTG)
                    {
                        // Only the ShenMa ZNZX source type gets a marker here; other ALiOcpcTG
                        // source types do nothing in this branch. The marker object is handed to
                        // the thread pool by reference.
                        if (modChatItem.ShenMaTGInfo.SourceType == EnumShenMaTG.EnumShenMaTGSourceType.Chat_ShenMaZNZX)
                        {
                            Codes.JsonEntity.ShenMaTG.ShenMaTGMark modelMark = new Codes.JsonEntity.ShenMaTG.ShenMaTGMark();
                            modelMark.Course = modChatItem.ChatCourse;
                            modelMark.SwtURL = modChatItem.ChatPageUrl;
                            modelMark.SwtData = modChatItem.Data;
                            modelMark.Data = modChatItem.AppALiOcpcTGSource.GetALiOcpcTGAccountJson();
                            modelMark.ExData = modChatItem.AppALiOcpcTGSource.GetALiOcpcTGExtendDataJson();
                            modelMark.Pro = 2;
                            modelMark.KeyWord = modelType;
                            modelMark.MarkRemarks = string.Empty;
                            // Pro_Station carries the numeric client id as text, while Pro is
                            // fixed at 2 to match the BonusLevel used by the other channels.
                            modelMark.Pro_Station = ((int)modChatItem.ChatClientID).ToString();
                            modelMark.Pro_Station_Change = string.Empty;

                            modelMark.SiteID = swtItem.ChatCourse;
                            ThreadPool.QueueUserWorkItem(new WaitCallback(DaoShenMaTGServer.InsertShenMaMarkOld), modelMark);
                        }
                    }
                    else if (modChatItem.AppType == EnumAppType.WeChat)
                    {
                        CefBrower.InitAsyncEllaTecFun(swtItem.AccWebName, swtItem.ChatCourse, swtItem.ChatWord, modChatItem.UserName, modChatItem.Data, modelType);
                    }
                    else if (modChatItem.AppType == EnumAppType.TG360)
                    {
                        // The 360 marker is sent only when the chat needs a channel SSID. It
                        // resolves a direct SSID (qudaoSSID) and a channel SSID list string
                        // (qudaoSSIDStr) first.
                        if (modChatItem.IsNeedQudaoSSID)
                        {
                            string qudaoSSID = modChatItem.TG360Source.ZhiJieSSId;
                            string qudaoSSIDStr = modChatItem.TG360Source.ZIMask;  // 渠道SSID的数组，以json数组的形式传过来
                            string exKeyWord = string.Empty;
                            string markBonusKeys = string.Empty;

                            try
                            {
                                // When the list string is blank or exactly the placeholder, it is
                                // rebuilt from the chat's trimmed SourceMenus through
                                // GetQuDaoSSIDValuesFromExplain. A non-empty result is serialized
                                // as a JSON array.
                                if (string.IsNullOrWhiteSpace(qudaoSSIDStr) || string.Equals(qudaoSSIDStr, "QUDAO_SSID_MARK"))
                                {
                                    var msg1 = modChatItem.ChatUse.SourceMenus;
                                    if (!string.IsNullOrWhiteSpace(msg1))
                                        msg1 = msg1.Trim();
                                    if (!string.IsNullOrWhiteSpace(msg1)) //对话对应的二级渠道
                                    {
                                        List<string> listMenuSsids = EllaTec.Codes.Dal.Dao360TGServerPlus.GetQuDaoSSIDValuesFromExplain(msg1);
                                        if (listMenuSsids != null && listMenuSsids.Count > 0)
                                            qudaoSSIDStr = JsonConvert.SerializeObject(listMenuSsids);
                                    }
                                }

                                // A direct SSID is taken from the list only when none was supplied
                                // and the list string starts with the placeholder. In that case
                                // the last entry wins, so a two-entry list yields its second
                                // value.
                                if (string.IsNullOrWhiteSpace(qudaoSSID) && !string.IsNullOrWhiteSpace(qudaoSSIDStr) && qudaoSSIDStr.StartsWith("QUDAO_SSID_MARK"))
                                {
                                    List<string> listSsids = null;
                                    if (!string.IsNullOrWhiteSpace(qudaoSSIDStr))
                                        listSsids = JsonConvert.DeserializeObject<List<string>>(qudaoSSIDStr);

                                    if (listSsids != null && listSsids.Count > 0)
                                    {
                                        qudaoSSID = listSsids[listSsids.Count - 1];
                                    }
                                }
                            }
                            catch { }


                            JObject param = new JObject();
                            param.Add("SwtURL", modChatItem.ChatPageUrl);
                            param.Add("Data", modChatItem.Data);
                            param.Add("QingQiuVersionName", qudaoSSID);
                            param.Add("MarkLevelWordKey", qudaoSSIDStr);
                            param.Add("Pro", modChatItem.MarkPro);
                            param.Add("ClientType", ((int)modChatItem.ChatClientID).ToString());
                            param.Add("City", string.Empty);
                            // This channel sends BonusLevel and ClientType as strings, while the
                            // BDTG and Sogou payloads use numbers.
                            param.Add("BonusLevel", 2.ToString());
                            param.Add("ExKeyWord", exKeyWord);
                            param.Add("MarkBonusKeys", markBonusKeys);
                            param.Add("Source", "SOURCE_TYPE");

                            //异步调用
                            var task = new TaskFactory();
                            // Fire-and-forget: the task is not awaited, so errors inside
                            // InsertMsgPlus do not reach this method's catch blocks.
                            task.StartNew(() =>
                            {
                                DaoTG360Server.InsertMsgPlus(param, swtItem);
                            });
                        }
                    }

                    if (isEmpty) //可以排队
                    {
                        // Data is replaced by the new model type before the queue add. GetSwtInfo
                        // and the ChatWords value sent below therefore see the new type, not the
                        // original chat data.
                        modChatItem.Data = modelType;
                        // Each accepted change is queued under a fresh Guid, so repeated requests
                        // for the same data create separate entries.
                        EllaTec.Codes.Pool.AsApplication.ChatList.Add(json, modelType, Guid.NewGuid()); //插入队列

                        jObjReturn.Add("SwtInfo", modChatItem.GetSwtInfo(swtItem));
                        var hasBDTG = "";
                        // The model type is treated as a semicolon list of kind ids, and matching
                        // kind names are joined with commas. For example, "3;7" matches kinds
                        // whose ID text is 3 or 7, giving their names such as "A,B". An empty type
                        // leaves hasBDTG empty.
                        string[] strTemp = modelType.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                        if (strTemp.Length > 0)
                        {
                            var items = swtItem.ChatKindList.GetListByWhere(m1 => strTemp.Contains(m1.ID.ToString()));
                            if (items.Count > 0)
                            {
                                hasBDTG = BelnoRix.ToListString(items.Select(m => m.PlatKindName).ToList(), ",");
                            }
                        }

                        // Notifies the site that the chat type changed, passing the new type and
                        // its readable kind names.
                        LrCommonHelper.SendZYMessage(swtItem.AccWebName, swtItem.ChatCourse, EnumMainHandle.EllaTec, PribeVan.UpdateChatType,
                            new KeyValuePair<string, object>("ChatWords", modChatItem.Data),
                            new KeyValuePair<string, object>("ChatWordsName", hasBDTG));
                        break;
                    }
                    // Set after each pass that does not queue. If a later pass succeeds, Msg keeps
                    // this value while IsEmpty reports true.
                    msg = LrErrorMsg.ChatRepeat;
                }
            }
            catch (LrException ex)
            {
                // LrException messages are returned to the page without logging; other exceptions
                // below are also written to the error log.
                msg = ex.Message;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                ErrorLog.AddErrorLog(ex, "CefSyncTalkTree.AddChatModelTypeChange");
            }


            // The reply is built and sent on every path, including after exceptions, so the page
            // callback always receives IsEmpty and Msg.
            jObjReturn.Add("IsEmpty", BelnoRix.TwoValue(isEmpty));
            jObjReturn.Add("Msg", msg);

            // The JSON is compacted onto one line and wrapped in the fixed prefix and suffix
            // before it is run as script in the page.
            mainForm.ExecuteJavascript("CALLBACK_PREFIX" + jObjReturn.ToString(Formatting.None) + "CALLBACK_SUFFIX", "CALLBACK_URL");

            DateTime? swtRetiredTime = null;
            // ChatRetiredTime is read with .Ticks above, so it is a plain DateTime. HasValue is
            // therefore true whenever modChatItem was resolved, and the refresh runs exactly when
            // the chat was queued.
            if (modChatItem != null)
                swtRetiredTime = modChatItem.ChatRetiredTime;
            if (swtRetiredTime.HasValue && isEmpty)
            {
                RefreshChatQueue(json);
            }
        }
    }
}
