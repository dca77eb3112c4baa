/*
 * Connects a Chromium-hosted page to local visitor history. The constructor registers Cache.GetAll
 * and Cache.UpdateVisitChat on the parent form's global object, and each handler answers by
 * running JavaScript back into the page through PublicClass.ExecuteJS. Cache.GetAll turns the
 * shared customer type list into a JSON array for Cache.initWfJSON, marking as checked the entry
 * whose name matches the colors value the page sent. Cache.UpdateVisitChat posts the new tag
 * values to the server with a checksum built by GetIpsByCidAsync. It updates the local database
 * only if the server's reply header allows it, hands the change to an audit submitter on the
 * thread pool, and reports the outcome through Cache.updateVisitChatBack from a finally block.
 * Both handlers read shared settings from PublicData.Instance.HistoryInitData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using HistoryRecord;
using System.Threading;
using Chromium.Remote.Event;
using System.Web;
using HistoryRecord.Common;
using System.IO;
using Chromium.Remote;
using HistoryRecord.Common.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using HistoryRecord.Model.Jsons.SetChatType;
using System.Threading.Tasks;
using Dapper;
using Net.HtmlUI;
using HistoryRecord.Model.SqliteModel.Chart;

namespace HistoryRecord.FrmMain
{
    internal class CacheJSObject : JSObject
    {
        /// <summary>
        /// The parent form supplies the global object the functions are registered on, and every
        /// reply to the page is executed through it.
        /// </summary>
        HistoryRecord.HistoryFrm _parent;
        /// <summary>
        /// Data access used to read visitor rows from the history database and to write the updated
        /// tags.
        /// </summary>
        private readonly HistoryRecord.Services.ServicesInterfaces.IDal _dalService;
        /// <summary>
        /// The page can reach the handlers only after this constructor has registered them, because
        /// registration happens nowhere else in this class.
        /// </summary>
        internal CacheJSObject(HistoryRecord.HistoryFrm parent, HistoryRecord.Services.ServicesInterfaces.IDal dalService)
        {
            _dalService = dalService;

            _parent = parent;
            _parent.GlobalObject.AddFunction("Cache.GetAll").Execute +=
                        new CfrV8HandlerExecuteEventHandler(Cache_GetAll_Execute);
            _parent.GlobalObject.AddFunction("Cache.UpdateVisitChat").Execute +=
                        new CfrV8HandlerExecuteEventHandler(UpdateVisitChat_Execute);
        }

        #region 根据会话分组名称取颜色值
        /// <summary>
        /// 根据会话分组名称取颜色值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cache_GetAll_Execute(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Any failure here, such as malformed JSON in the argument, is only logged, and the
            // page then receives no initWfJSON call.
            try
            {
                string colorName = "";
                // A non-empty first argument carries the page's current selection. Without one,
                // the else branch sends the same list with nothing checked.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    string ChatTypes = e.Arguments[0].ToString();
                    var json = JsonConvert.DeserializeObject<SetChatType_json_input>(ChatTypes);
                    // A JSON null argument deserializes to null, which leaves colorName empty.
                    colorName = json != null ? json.colors : "";

                    // When the shared list is empty, no script runs at all, so the page keeps
                    // whatever it already showed.
                    if (HistoryRecord.Common.PublicData.Instance.HistoryInitData.customerTypeList.Count() != 0)
                    {
                        JArray customerTypes = new JArray();
                        //获取标签和标签排序
                        List<HistoryRecord.Model.Jsons.CustomerColorType> jsonData = HistoryRecord.Common.PublicData.Instance.HistoryInitData.customerTypeList;
                        if (jsonData.Count > 0)
                        {
                            foreach (var item in jsonData)
                            {
                                JObject cstType = new JObject();
                                cstType.Add("colorIndex", item.colorIndex);
                                // The name is HTML-encoded for display, but the comparison below
                                // uses the raw name. A value such as A&B is therefore matched as
                                // sent and shown as A&amp;B.
                                cstType.Add("colorName", System.Web.HttpUtility.HtmlEncode(item.colorName));
                                cstType.Add("color", Common.PublicClass.GetVisitorTypeColorByIndex(item.colorIndex));
                                // Example: colors "VIP" with entries "VIP" and "New" gives checked
                                // 1 for VIP and 0 for New. Matching is exact and case-sensitive,
                                // and entries that share a name would all be checked.
                                if (colorName == item.colorName) cstType.Add("checked", 1);
                                else cstType.Add("checked", 0);
                               
                                customerTypes.Add(cstType);
                            }
                        }

                        // The array is serialized without formatting and placed directly inside
                        // the script call, so the page receives it as a literal argument.
                        Common.PublicClass.ExecuteJS("Cache.initWfJSON(" + customerTypes.ToString(Newtonsoft.Json.Formatting.None) + ");", _parent);
                    }
                }
                else
                {
                    if (HistoryRecord.Common.PublicData.Instance.HistoryInitData.customerTypeList.Count() != 0)
                    {
                        JArray customerTypes = new JArray();
                        //获取标签和标签排序
                        List<HistoryRecord.Model.Jsons.CustomerColorType> jsonData = HistoryRecord.Common.PublicData.Instance.HistoryInitData.customerTypeList;
                        if (jsonData.Count > 0)
                        {
                            foreach (var item in jsonData)
                            {
                                JObject cstType = new JObject();
                                cstType.Add("colorIndex", item.colorIndex);
                                cstType.Add("colorName", item.colorName);
                                cstType.Add("color", Common.PublicClass.GetVisitorTypeColorByIndex(item.colorIndex));
                                // No selection was sent, so every entry goes out unchecked.
                                cstType.Add("checked", 0);
                                customerTypes.Add(cstType);
                            }
                        }
                        Common.PublicClass.ExecuteJS("Cache.initWfJSON(" + customerTypes.ToString(Newtonsoft.Json.Formatting.None) + ");", _parent);
                    }
                }

            }
            catch (Exception ex)
            {
                Logger.debug("Cache.GetAll", ex);
            }
        }

        /// <summary>
        /// Returns the tick counts of up to 12 most recent visits for cid, keeping one per calendar
        /// month and skipping the month of currentTicks, each followed by '-'. Example: if the rows
        /// fall in the current month, then twice in month A, then once in month B, the result is
        /// "&lt;newest tick in A&gt;-&lt;tick in B&gt;-".
        /// </summary>
        public async Task<string> GetIpsByCidAsync(string cid, string currentTicks)
        {
            //入口：最近12次所有访客
            //接过来的时间是Tiket
            string ips = "";
            try
            {
                // Seeding the list with the month of currentTicks means visits from that month are
                // never added.
                ArrayList arrYears = new ArrayList();
                // currentTicks is a tick count in text form; UpdateVisitChat passes
                // DateTime.Now.Ticks.
                DateTime currentTime = new DateTime(Common.CheckData.Check_Long(currentTicks));
                arrYears.Add(currentTime.Year.ToString() + "/" + currentTime.Month.ToString());
                // Rows come newest first, so the first row seen for a month is that month's latest
                // visit, and at most 12 rows are examined.
                string strSql = @"SELECT TOP 12 vtime FROM visitors WHERE cid = @cid ORDER BY vtime DESC";
                DynamicParameters sqlParams = new DynamicParameters();
                sqlParams.Add("cid", cid);

                IEnumerable<Visitors> dtRes = await _dalService.GetList<Visitors>(CommonEnum.SWTDBType.历史记录, strSql, sqlParams);
                DateTime dt = DateTime.MinValue;
                foreach (Visitors dr in dtRes)
                {
                    dt = dr.vtime.Value;
                    // The month key is year and month joined by '/' without padding, and it is the
                    // same format used for the seed entry.
                    if (!arrYears.Contains(dt.Year + "/" + dt.Month))
                    {
                        // Every entry, including the last, ends with '-', so a non-empty result
                        // always has a trailing separator.
                        ips = ips + dt.Ticks.ToString() + "-";
                        arrYears.Add(dt.Year + "/" + dt.Month);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the ticks gathered so far are still returned, so a partial or empty
                // string can become the checksum.
                Logger.debug("GetIpsByCidAsync", ex);
            }
            // The result is empty when there are no rows or when every row falls in the current
            // month.
            return ips;
        }
        #endregion

        #region 修改访客会话状态
        /// <summary>
        /// 修改访客会话状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void UpdateVisitChat_Execute(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // flag becomes true only after the server allowed the change and the local update
            // touched at least one row. The finally block uses it to choose success or failure.
            bool flag = false;
            StreamReader ms = null;
            string resMsg = string.Empty;
            string Input = string.Empty;
            // A missing or empty argument leaves Input as an empty string.
            if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString())) Input = e.Arguments[0].ToString();
            Logger.AddDevLog("UpdateVisitChat---请求数据：" + Input);
            // Deserialization and the vtime conversion run before the try block, so this method
            // neither catches nor reports failures in these steps.
            kTK5vFsETn0mGq7Mu4.tualcIOvGZJcstEoWA thisInputModel = JsonConvert.DeserializeObject<kTK5vFsETn0mGq7Mu4.tualcIOvGZJcstEoWA>(Input);
            Logger.AddDevLog("UpdateVisitChat---thisInputModel：" + JsonConvert.SerializeObject(thisInputModel));
            // vtime text is parsed with Convert.ToDateTime under the current culture and sent to
            // the server as a tick count.
            string MySQLVtime = Convert.ToDateTime(thisInputModel.vtime).Ticks.ToString();
            #region 服务器推送
            string cid = thisInputModel.cid;

            string id = thisInputModel.id;
            try
            {
                wwHttp objhttp = new wwHttp();
                objhttp.PostMode = 1;
                objhttp.KeepAlive = true;
                objhttp.AddPostKey("siteid", PublicClass.GetShortSiteid);//Siteid
                objhttp.AddPostKey("loginname", PublicData.Instance.HistoryInitData.loginname);//会话标记
                objhttp.AddPostKey("MTXgmkH8VG", thisInputModel.MTXgmkH8VG);//会话分组
                objhttp.AddPostKey("tmxgaGH7N9", thisInputModel.tmxgaGH7N9);//访客类型标签
                objhttp.AddPostKey("cid", cid);
                objhttp.AddPostKey("MySQLVtime", MySQLVtime);
                objhttp.AddPostKey("sn", PublicData.Instance.HistoryInitData.sn);
                //计算CheckSum值
                string checksum = await this.GetIpsByCidAsync(cid, System.DateTime.Now.Ticks.ToString());
                objhttp.AddPostKey("checkSum", checksum);
                Logger.AddDevLog(string.Format(@"{0}====serverurl：{1}", "Cache.UpdateVisitChat", PublicData.Instance.HistoryInitData.serverurl));

                // The response body is not read; only the error state and the response headers are
                // used afterwards.
                ms = objhttp.GetUrlStream(PublicData.Instance.HistoryInitData.serverurl + "/Csharp/service.aspx" + PublicClass.CdnQurey());
                // A network error is only logged, and execution continues to the header check,
                // which then decides the outcome.
                if (objhttp.Error) Logger.debug("网络请求访问数据错误:" + objhttp.ErrorMsg);
                // The local database is changed only when the server answers with header PeldetraRepeat
                // equal to 1; any other value, including a missing header, leaves local data
                // untouched and only logs the value.
                string peldetraRepeat = objhttp.Headers["PeldetraRepeat"];
                if (peldetraRepeat == "1")
                {
                    // MTXgmkH8VG must parse as an integer. A FormatException here goes to the
                    // outer catch after the server has already received the post.
                    int updateCount = await _dalService.UpdateVisitorChat_ForCustomerType(cid, int.Parse(thisInputModel.MTXgmkH8VG), thisInputModel.tmxgaGH7N9);
                    if (updateCount > 0)
                    {
                        flag = true;

                        string strContent = "更新会话【"+ cid+ "】标签为:" + thisInputModel.tmxgaGH7N9;
                        // The operation log entry is written only when local rows were actually
                        // changed.
                        OnLineOptLog.AddPubOperationLog(OnLineOptLog.PubOperationType.Add, OnLineOptLog.PubOperationContent.HisEditVtype, strContent, strContent);

                        //向其他相同用户登录主机转发
                        try
                        {
                            // Errors while forwarding are swallowed by the empty catch below, so
                            // they cannot clear flag, and the page still reports success.
                            if (HistoryRecord.Common.PeldetraManager.IsPeldetraVisitor(thisInputModel.peldetra_id))
                            {
                                string sGuid = "";
                                string sGsid = "";

                                string sql = @"SELECT * FROM visitors WHERE  sid = @sid AND cid = @cid";
                                DynamicParameters sqlParams = new DynamicParameters();
                                sqlParams.Add("sid", thisInputModel.sid);
                                sqlParams.Add("cid", thisInputModel.cid);
                                // When the input has an id, the lookup by id alone replaces the
                                // sid and cid query.
                                if (!string.IsNullOrEmpty(id))
                                {
                                    sql = @"SELECT * FROM visitors WHERE  id = @id;";
                                    sqlParams = new DynamicParameters();
                                    sqlParams.Add("id", id);
                                }

                                IEnumerable<Model.SqliteModel.Chart.V_visitors> dtRes = await _dalService.GetList<Model.SqliteModel.Chart.V_visitors>(CommonEnum.SWTDBType.历史记录, sql, sqlParams);

                                if (dtRes != null && dtRes.Count() > 0)
                                {
                                    // GUID and GSID come from the row whose id text equals the
                                    // input id. Without such a row they are sent as empty strings.
                                    var dr = dtRes.Where(x => x.id.ToString() == thisInputModel.id).FirstOrDefault();
                                    if (dr != null)
                                    {
                                        sGuid = dr.extendfield13;
                                        sGsid = dr.extendfield14;
                                    }
                                }
                                if (!string.IsNullOrEmpty(id))
                                {
                                    Logger.AddDevLog(@"Id:" + id + " GUID:" + JsonConvert.SerializeObject(dtRes) + "sGUID====" + sGuid + "sGSID======" + sGsid);
                                }

                                JObject jpost = new JObject();
                                jpost.Add("siteid", PublicData.Instance.HistoryInitData.websiteid);
                                jpost.Add("cid", thisInputModel.cid);
                                jpost.Add("sid", thisInputModel.sid);
                                jpost.Add("loginname", PublicData.Instance.HistoryInitData.loginname);//会话标记
                                jpost.Add("MTXgmkH8VG", thisInputModel.MTXgmkH8VG);//会话分组
                                jpost.Add("tmxgaGH7N9", thisInputModel.tmxgaGH7N9);//访客类型标签
                                jpost.Add("types", 1);
                                jpost.Add("body", string.Empty);
                                jpost.Add("subdate", thisInputModel.LSbgK88qZc);
                                jpost.Add("GUID", sGuid);
                                jpost.Add("GSID", sGsid);
                                // The submission is queued on the thread pool and not awaited, so
                                // the success callback can reach the page before it runs, and its
                                // errors never reach this handler.
                                ThreadPool.QueueUserWorkItem(new WaitCallback(PeldetraManager.SubmitAuditData), jpost);

                            }
                            else
                            {
                                //是否开启搜狗推广
                                if (HistoryRecord.Common.SoGouTGManage.IsSoGouTGDataSource(thisInputModel.RjPgbyoOxS))
                                {
                                    //是否是SeS函数存储
                                    if (HistoryRecord.Common.SoGouTGManage.IsTGChat(thisInputModel.cid, thisInputModel.sid))
                                    {
                                        // For this kind of chat, sguid and sgsid come from the
                                        // page input rather than from a database lookup.
                                        JObject jpost = new JObject
                                        {
                                            { "siteid", PublicData.Instance.HistoryInitData.websiteid },
                                            { "cid", thisInputModel.cid },
                                            { "sid", thisInputModel.sid },
                                            { "sguid", thisInputModel.sguid },
                                            { "sgsid", thisInputModel.sgsid },
                                            { "types", 1 },
                                            { "MTXgmkH8VG", thisInputModel.MTXgmkH8VG },//会话分组
                                            { "tmxgaGH7N9", thisInputModel.tmxgaGH7N9 },//访客类型标签
                                            { "body", string.Empty },
                                            { "subdate", thisInputModel.LSbgK88qZc },
                                            { "loginname",PublicData.Instance.HistoryInitData.loginname }
                                        };
                                        ThreadPool.QueueUserWorkItem(new WaitCallback(HistoryRecord.Common.SoGouTGManage.subtgAuditInfo), jpost);
                                    }
                                    else
                                    {
                                        JObject jpost = new JObject
                                        {
                                            { "siteid", PublicData.Instance.HistoryInitData.websiteid },
                                            { "cid", thisInputModel.cid },
                                            { "sid", thisInputModel.sid },
                                            { "loginname",PublicData.Instance.HistoryInitData.loginname },
                                            { "MTXgmkH8VG", thisInputModel.MTXgmkH8VG },//会话分组
                                            { "tmxgaGH7N9", thisInputModel.tmxgaGH7N9 },//访客类型标签
                                            { "types", 1 },
                                            { "body", string.Empty },
                                            { "subdate", thisInputModel.LSbgK88qZc }
                                        };

                                        // Other chats from the SoGou data source go to
                                        // subTianruoAudit without sguid or sgsid. Chats that are
                                        // neither Peldetra visitors nor from this source are not
                                        // forwarded at all.
                                        ThreadPool.QueueUserWorkItem(new WaitCallback(HistoryRecord.Common.SoGouTGManage.subTianruoAudit), jpost);
                                    }

                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                    else
                    {
                        // When no row was updated, flag stays false and the page is told the tag
                        // was not set.
                        Logger.debug("Server.UpdateVisitChat错误");
                    }
                }
                else
                {
                    // flag stays false on this path, so the finally block reports failure to the
                    // page.
                    Logger.debug("PeldetraRepeat值：" + peldetraRepeat);
                }

            }
            catch (Exception ex)
            {
                Logger.debug("Cache.UpdateVisitChat",ex);
                // The finally block still runs with flag false, so the page receives this error
                // message and then the failure message, both with code 2.
                resMsg = "执行错误！";
                PublicClass.ExecuteJS("Cache.updateVisitChatBack('" + resMsg + "',"+2+");", _parent);
            }
            finally
            {
                int success = 1;
                if (!flag)
                {
                    resMsg = "设置标签失败";
                    success = 2;
                }
                // On success the message is empty and the code is 1. The message is placed inside
                // a single-quoted JavaScript string, and only the fixed literals above ever reach
                // it.
                PublicClass.ExecuteJS("Cache.updateVisitChatBack('" + resMsg + "',"+ success+");", _parent);
            }
            #endregion
        }
        #endregion
    }
}
