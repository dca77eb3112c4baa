/*
 * Exposes two delete operations to the page hosted in the history form's embedded Chromium
 * browser: one removes a batch of chat records and one removes a single session. Each handler runs
 * the same sequence: run a script in the form, refuse while a data sync is running, ask the server
 * to delete each record, then delete the matching local rows only for records the server accepted.
 * Accepted records are added to PublicData.Instance.TempRemoveVisitors, and the deletion is
 * written to the operation log and pushed as a notice. Every handler reports back through a
 * `finally` block, so the page receives a result call on every path, including early returns and
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using HistoryRecord;
using HistoryRecord.Common;
using HistoryRecord.Common.Http;
using HistoryRecord.Model.Enum;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.DeleteHistory;
using HistoryRecord.Services.ServicesInterfaces;
using Chromium.Remote.Event;
using Newtonsoft.Json;
using Net.HtmlUI;

namespace JsBridge 
{
    internal class DeleteHistoryJsObject : JSObject
    {
        /// <summary>
        /// Form whose browser receives the result callback and which is passed to
        /// PublicClass.ExecuteJS at the start of each call.
        /// </summary>
        private HistoryFrm historyFrm;
        /// <summary>
        /// Local store; its delete methods run only after the server has answered retflag "1".
        /// </summary>
        private readonly IDal dal;

        /// <summary>
        /// Both handlers are registered once here and keep `frm` and `ie` through the closures, so
        /// the object must be built with the live form and store.
        /// </summary>
        internal DeleteHistoryJsObject(HistoryFrm frm,IDal ie)
        {
            dal = ie;
            historyFrm = frm;
            // Batch delete: the first JS argument is a JSON array of records, each carrying sid,
            // vtime and id.
            AddFunction(Common.GetTextByKey(115728)).Execute += async delegate(object sender, CfrV8HandlerExecuteEventArgs e)
            {
                Message_output _out = new Message_output();
                try
                {
                    PublicClass.ExecuteJS(Common.GetTextByKey(6488), historyFrm);

                    // During a sync the handler returns at once, and `finally` still sends this
                    // message to the page.
                    if (PublicData.Instance.IsSyncData)
                    {
                        _out.Message = Common.GetTextByKey(158990);
                        _out.Type = Common.GetTextByKey(35548);
                        return;
                    }

                    var list = new List<DeleteHistoryColumn_json_input>();
                    // A missing or empty argument skips all work, and the page gets the default
                    // Message_output values.
                    if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                    {
                        list = JsonConvert.DeserializeObject<List<DeleteHistoryColumn_json_input>>(e.Arguments[0].ToString());
                        List<string> deletedIds = new List<string>();
                        foreach (DeleteHistoryColumn_json_input each in list)
                        {
                            // The server's vid is the tick count of the parsed vtime, sent as a
                            // decimal string; an unparseable vtime throws and lands in the catch.
                            string vtime = Convert.ToDateTime(each.vtime).Ticks.ToString();
                            StreamReader getPageData = null;
                            wwHttp wwhttp = new wwHttp { PostMode = 1, KeepAlive = true };
                            wwhttp.AddPostKey("siteid", PublicClass.GetShortSiteid);
                            wwhttp.AddPostKey("loginname", PublicData.Instance.HistoryInitData.loginname);
                            wwhttp.AddPostKey("sid", each.sid);
                            wwhttp.AddPostKey("vid", vtime);
                            wwhttp.AddPostKey("cmd", "del");
                            wwhttp.AddPostKey("k", PublicData.Instance.HistoryInitData.sn);

                            getPageData = wwhttp.GetUrlStream(PublicData.Instance.HistoryInitData.serverurl + "/webservices/hvbmyunapi/ajaxdeletechatlog.aspx" + PublicClass.CdnQurey());
                            // An HTTP error stops the whole loop. Items accepted before it stay in
                            // TempRemoveVisitors, but the local batch delete below is never
                            // reached, and Type is left unset.
                            if (wwhttp.Error)
                            {
                                _out.Message = wwhttp.ErrorMsg;
                                return;
                            }
                            // The server reports the outcome in the retflag response header, and
                            // only "1" counts as deleted.
                            string ret = wwhttp.Headers["retflag"];
                            Logger.AddDevLog("删除聊天记录：" + each.sid+ " vid:"+ vtime+",返回:"+ret);
                            if (ret == "1")
                            {
                                PublicData.Instance.TempRemoveVisitors.Add(each);
                                deletedIds.Add(each.id);
                            }
                            getPageData = null;
                            wwhttp = null;
                            ret = null;
                        }
                        // Picks the outcome by comparing counts. For example, three records with
                        // two accepted take the middle branch, zero accepted take the last, and
                        // three accepted take the first.
                        if (list.Count == deletedIds.Count)
                        {
                            _out.Message = Common.GetTextByKey(159108);
                            _out.Type = Common.GetTextByKey(14216);
                        }
                        else if (deletedIds.Count > 0)
                        {
                            _out.Message = Common.GetTextByKey(159124);
                            _out.Type = Common.GetTextByKey(35548);
                        }
                        else
                        {
                            _out.Message = Common.GetTextByKey(159144);
                            _out.Type = Common.GetTextByKey(14222);
                        }

                        // Only server-accepted ids are removed locally. When any local rows go,
                        // Message is replaced with the all-deleted text, while Type keeps the
                        // value chosen above.
                        if (deletedIds.Count > 0)
                        {
                            var ret = await dal.BatchDeleteHistory(deletedIds);
                            if (ret.Item1 > 0)
                            {
                                _out.Message = Common.GetTextByKey(159108);
                                // The log content lists every requested record, including any the
                                // server did not accept.
                                var content = Common.GetTextByKey(159160) + JsonConvert.SerializeObject(list);
                                await OnLineOptLog.AddPubOperationLog(OnLineOptLog.PubOperationType.Add, OnLineOptLog.PubOperationContent.HisDelChat, content, content);
                                // The pushed text is formatted with the number of local rows
                                // removed.
                                HistoryRecord.Common.WechatMP.PushWechatMP.Push(WeChatMPPushType.DelHis, string.Format(Common.GetTextByKey(159178), ret.Item1));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _out.Message = Common.GetTextByKey(159202);
                    _out.Type = Common.GetTextByKey(14222);
                    Logger.debug(Common.GetTextByKey(115728), ex);
                }
                finally
                {
                    // Message is JSON-serialized so it arrives as a quoted JS string, while Type
                    // is appended raw. Type must therefore already be valid JS literal text.
                    historyFrm.Chromium.Browser.GetFrame(Common.GetTextByKey(5696)).ExecuteJavaScript(Common.GetTextByKey(159226) + JsonConvert.SerializeObject(_out.Message) + "," + _out.Type + ")");
                }
            };

            // Single-session delete: the first JS argument is one JSON record carrying sid, vtime,
            // cid and the startTime/endTime range.
            AddFunction(Common.GetTextByKey(115758)).Execute += async delegate (object sender, CfrV8HandlerExecuteEventArgs e)
            {
                Message_output _out = new Message_output();
                try
                {
                    PublicClass.ExecuteJS(Common.GetTextByKey(6488), historyFrm);

                    if (PublicData.Instance.IsSyncData)
                    {
                        _out.Message = Common.GetTextByKey(158990);
                        _out.Type = Common.GetTextByKey(35548);
                        return;
                    }

                    var list = new DeleteHistoryColumn_json_input();
                    if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                        list = JsonConvert.DeserializeObject<DeleteHistoryColumn_json_input>(e.Arguments[0].ToString());
                        string vtime = Convert.ToDateTime(list.vtime).Ticks.ToString();
                        StreamReader getPageData = null;
                        wwHttp wwhttp = new wwHttp { PostMode = 1, KeepAlive = true };
                        wwhttp.AddPostKey("siteid", PublicClass.GetShortSiteid);
                        wwhttp.AddPostKey("loginname", PublicData.Instance.HistoryInitData.loginname);
                        wwhttp.AddPostKey("sid", list.sid);
                        wwhttp.AddPostKey("vid", vtime);
                        wwhttp.AddPostKey("cmd", "del");
                        wwhttp.AddPostKey("k", PublicData.Instance.HistoryInitData.sn);

                        getPageData = wwhttp.GetUrlStream(PublicData.Instance.HistoryInitData.serverurl + "/webservices/hvbmyunapi/ajaxdeletechatlog.aspx" + PublicClass.CdnQurey());
                        if (wwhttp.Error)
                        {
                            _out.Message = wwhttp.ErrorMsg;
                            return;
                        }
                        // Any retflag other than "1" is echoed to the page as the message.
                        string ret = wwhttp.Headers["retflag"];
                        if (ret == "1")
                        {
                            // Local rows for this sid within startTime to endTime are removed, and
                            // the log and push happen only when at least one row went.
                            var ar2 = await dal.DeleteHistory(list.startTime, list.endTime, list.sid);
                            var result = ar2;
                            if (result > 0)
                            {
                                PublicData.Instance.TempRemoveVisitors.Add(list);
                                _out.Message = Common.GetTextByKey(159264);
                                var content = "会话删除，cid：" + list.cid + "，sid:" + list.sid + ",删除内容ID:";
                                await OnLineOptLog.AddPubOperationLog(OnLineOptLog.PubOperationType.Add, OnLineOptLog.PubOperationContent.HisDelChat, content, content);
                                HistoryRecord.Common.WechatMP.PushWechatMP.Push(WeChatMPPushType.DelHis, "删除会话记录cid:" + list.cid);
                            }
                        }
                        else
                        {
                            _out.Message = ret;
                        }
                        // Type is set to the same value whether or not the server accepted the
                        // delete.
                        _out.Type = Common.GetTextByKey(14216);
                        list = null;
                        vtime = null;
                        getPageData = null;
                        wwhttp = null;
                        ret = null;
                }
                catch (Exception ex)
                {
                    // Deserialization, date parsing or store failures all end here with a generic
                    // message and the error type.
                    _out.Message = Common.GetTextByKey(159202);
                    _out.Type = Common.GetTextByKey(14222);
                    Logger.debug(Common.GetTextByKey(115728), ex);
                }
                finally
                {
                    historyFrm.Chromium.Browser.GetFrame(Common.GetTextByKey(5696)).ExecuteJavaScript(Common.GetTextByKey(159226) + JsonConvert.SerializeObject(_out.Message) + "," + _out.Type + ")");
                }
            };
        }
    }
}
