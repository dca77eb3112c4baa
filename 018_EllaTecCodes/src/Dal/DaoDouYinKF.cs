/*
 * Connects a Douyin customer-service host with a per-site SQLite cache. Each remote call posts a
 * JObject as compact JSON to SystemPara.SWT_DOUYINKF_HOST plus an action name, with a new
 * CookieContainer and a 10-second timeout, and reads Success, msg or message from the reply. Video
 * sync starts in SyncServiceVideos, which sends the newest local updatetime from GetMaxTicks and
 * passes the returned rows to SavaData. SavaData uses GetDataByIDs to split those rows into
 * updates and inserts, then runs them in one transaction. Database access takes its connection
 * string from GetSQLiteConnectionString, which creates the site's file on first use. The card
 * refresh methods find a pooled site item from siteid and token and append parsed cards to it;
 * exceptions are caught inside the methods rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.DBHelper;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    public class DaoDouYinKF
    {
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <returns></returns>
        public static NetResult SendMessage(JObject jo)
        {
            // Success is set true only when the host's reply has a truthy Success. On an empty
            // reply it is set false. On a failed reply or an exception only ErrorMsg is filled,
            // and Success is left untouched.
            NetResult nr = new NetResult();
            try
            {
                // Content that begins with "o_" is posted as it is. Other content first has face
                // markup converted by DouYinKFHelper.ReplaceHtmlToFace, then has the remaining
                // HTML tags stripped. The cleaned text overwrites jo["content"], so the caller's
                // JObject changes in place. If the content key is missing, ToString throws and
                // control goes to the catch below.
                if (!jo["content"].ToString().StartsWith("o_"))
                {
                    jo["content"] = StringUtil.RemoveHtmlTag(DouYinKFHelper.ReplaceHtmlToFace(BelnoRix.ToObjectString(jo["content"])));
                }

                string url = SystemPara.SWT_DOUYINKF_HOST + "sendmessage";
                // The whole caller-built object is serialized, so every key the caller set reaches
                // the host, with only content altered.
                string json = jo.ToString(Formatting.None);
                string result = HttpUtil.SendHttpPost(url, json, new CookieContainer(), timeout: 10 * 1000);
                if (BelnoRix.IsEmpty(result))
                {
                    ErrorLog.AddLogOneDay("抖音客服端：发消息接口无返回-" + jo.ToString());
                    nr.Success = false;
                    return nr;
                }

                // The reply is read as an object. Its Success flag picks the branch, and its msg
                // supplies the failure text that goes into ErrorMsg.
                JObject joResult = BelnoRix.ToJObject(result, true);
                if (BelnoRix.ToBool(joResult["Success"]))
                {
                    ErrorLog.AddLogOneDay("抖音客服端：发消息成功-" + jo.ToString());
                    nr.Success = true;
                }
                else
                {
                    nr.ErrorMsg = BelnoRix.ToObjectString(joResult["msg"]);
                    ErrorLog.AddLogOneDay("抖音客服端：发消息失败-" + jo.ToString() + ",msg-" + nr.ErrorMsg);
                }

                // The raw reply is logged after both outcomes, in addition to the outcome-specific
                // line above.
                ErrorLog.AddLogOneDay("result-" + result);
            }
            catch (Exception ex)
            {
                nr.ErrorMsg = ex.Message;
                // Two error entries are written: one carries the request payload for diagnosis and
                // one carries a fixed method tag.
                ErrorLog.AddErrorLog(ex, "SendMessage:" + jo.ToString());
                ErrorLog.AddErrorLog(ex, "DaoDouYinKF_SendMessage");
            }
            return nr;
        }

        /// <summary>
        /// 发送系统消息
        /// </summary>
        /// <returns></returns>
        public static NetResult SendSystemMessage(string oname, string content, string openid, string dyid, int msgtype = 11)
        {
            NetResult nr = new NetResult();
            // jo is built before the try so the catch can log the same payload that was sent.
            JObject jo = new JObject();
            jo.Add("oname", oname);
            jo.Add("content", content);
            jo.Add("openid", openid);
            jo.Add("dyid", dyid);
            // msgtype defaults to 11 when the caller omits it and is passed to the host unchanged.
            jo.Add("msgtype", msgtype);

            try
            {
                string url = SystemPara.SWT_DOUYINKF_HOST + "sendsystemmessage";
                string result = HttpUtil.SendHttpPost(url, jo.ToString(Formatting.None), new CookieContainer(), timeout: 10 * 1000);

                if (BelnoRix.IsEmpty(result))
                {
                    // Progress and outcome go to CustomLog's 抖音 dev channel, while exceptions
                    // still go to ErrorLog in the catch.
                    CustomLog.AddDevLog(CustomLog.LogChannel.抖音, "SendSystemMessageAsync-" + jo.ToString());
                    nr.Success = false;
                    return nr;
                }

                // As in SendMessage, Success decides the outcome, and msg becomes ErrorMsg when
                // the host reports failure.
                JObject joResult = BelnoRix.ToJObject(result, true);
                if (BelnoRix.ToBool(joResult["Success"]))
                {
                    CustomLog.AddDevLog(CustomLog.LogChannel.抖音, "SendSystemMessageAsync-" + jo.ToString());
                    nr.Success = true;
                }
                else
                {
                    nr.ErrorMsg = BelnoRix.ToObjectString(joResult["msg"]);
                    CustomLog.AddDevLog(CustomLog.LogChannel.抖音, "SendSystemMessageAsync-" + jo.ToString() + ",msg-" + nr.ErrorMsg);
                }

                // The raw reply is logged for every non-empty reply, whether the host reported
                // success or failure.
                CustomLog.AddDevLog(CustomLog.LogChannel.抖音, "result-" + result);
            }
            catch (Exception ex)
            {
                nr.ErrorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "SendSystemMessage步骤1:" + jo.ToString());
                ErrorLog.AddErrorLog(ex, "DaoDouYinKF_SendSystemMessage");
            }
            return nr;
        }

        /// <summary>
        /// 刷新访客信息，在发消息、修改访客信息后同步访客信息
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="dyid"></param>
        /// <param name="archiveInfo"></param>
        public static void UpdateFansInfo(string siteid, string dyid, ModVisitorArchivesItem archiveInfo)
        {
            try
            {
                // Each archive field is copied to one host key. Note that remark is filled from
                // WXCode and visitor_memo from archiveInfo.Remark, so both ends must be checked
                // when either name changes. A null archiveInfo throws here and is only logged.
                JObject jo = new JObject();
                jo["siteid"] = siteid;
                jo["dyid"] = dyid;
                jo["openid"] = archiveInfo.ID;
                jo["name"] = archiveInfo.Name;
                jo["phoneno"] = archiveInfo.Mobile;
                jo["remark"] = archiveInfo.WXCode;
                jo["cs_name"] = archiveInfo.GuiShuOperator;
                jo["visitor_memo"] = archiveInfo.Remark;
                jo["source"] = archiveInfo.VisitorType;

                // The loop ends early on a Success reply and otherwise counts attempts. With the
                // bound at 1 it makes exactly one POST. Raising the bound turns it into a retry
                // loop with no delay between tries.
                int time = 0;
                while (time < 1)
                {
                    string urlhostAD = SystemPara.SWT_DOUYINKF_HOST + "updatefanslevel";
                    string jo_jsonstring = jo.ToString(Formatting.None);
                    string result = HttpUtil.SendHttpPost(urlhostAD, jo_jsonstring, new CookieContainer(), timeout: 10 * 1000);
                    // An empty reply, a null parse result and a false Success all count as a
                    // failed attempt. Nothing is reported to the caller in any of these cases.
                    if (!BelnoRix.IsEmpty(result))
                    {
                        JObject joresult = BelnoRix.ToJObject(result, false);
                        if (joresult != null && BelnoRix.ToBool(joresult["Success"]))
                        {
                            break;
                        }
                    }

                    time++;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoDouyinKF.UpdateFansInfo");
            }
        }

        /// <summary>
        /// 同步服务配置的视频到本地数据库
        /// </summary>
        /// <param name="swtItem"></param>
        /// <param name="ja"></param>
        public static void SyncServiceVideos(ModSwtPoolSyncItem swtItem, JArray ja)
        {
            try
            {
                JObject jo = new JObject();
                jo.Add("siteid", swtItem.SiteId);
                // ticks carries the newest updatetime already stored for this site, or 0 when
                // GetMaxTicks fails. It is read from the same table that SavaData writes, where
                // updatetime comes from each row's ticks field.
                jo.Add("ticks", GetMaxTicks(swtItem.SiteId));
                string url = SystemPara.SWT_DOUYINKF_HOST + "AllServiceVideo";
                string param = jo.ToString(Formatting.None);
                string result = HttpUtil.SendHttpPost(url, param, new CookieContainer(), timeout: 10 * 1000);
                // The inner try covers only handling of the reply and logs the raw reply text on
                // error. The outer catch covers building the request and the POST itself.
                try
                {
                    JObject joResult = BelnoRix.ToJObject(result, false);
                    if (joResult == null || !BelnoRix.ToBool(joResult["Success"]))
                    {
                        ErrorLog.AddLog("SyncServiceVideos fail:" + result + ",siteid-" + swtItem.SiteId);
                        return;
                    }

                    // message holds the rows as a JSON array string, so it is parsed a second
                    // time. If the array is empty or cannot be parsed, nothing is written and ja
                    // is left as it was.
                    JArray jaResult = BelnoRix.ToJArray(BelnoRix.ToObjectString(joResult["message"]), false);
                    if (jaResult != null && jaResult.Count > 0)
                    {
                        // The caller's ja becomes SavaData's jaResult, so it collects one entry
                        // for each existing row whose mtype went up.
                        SavaData(swtItem.SiteId, jaResult, ja);
                    }
                }
                catch
                {
                    ErrorLog.AddLog("VisitorAccountAsync.SyncServiceVideos:" + result);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoVisitorAccount.SyncServiceVideos");
            }
        }

        /// <summary>
        /// 同步服务配置的视频到本地数据库，数量增加的记录写入jaResult
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="ja_source"></param>
        /// <param name="jaResult"></param>
        public static void SavaData(string siteid, JArray ja_source, JArray jaResult)
        {
            try
            {
                // Returns before touching the database when the source has no rows.
                if (ja_source == null || ja_source.Count == 0) return;

                // The first pass collects every non-empty id so that one query can fetch all
                // matching local rows. Rows without an id are skipped here and again in the write
                // loop.
                List<string> ids = new List<string>();
                for (int k = 0; k < ja_source.Count; k++)
                {
                    string idsource = BelnoRix.ToObjectString(ja_source[k]["id"]);
                    if (!string.IsNullOrEmpty(idsource))
                    {
                        ids.Add(idsource);
                    }
                }

                List<string> existIds = new List<string>();
                DataTable dt = GetDataByIDs(siteid, ids);
                // If GetDataByIDs fails or finds nothing, existIds stays empty and every row that
                // has an id becomes an insert.
                if (dt != null && dt.Rows.Count > 0)
                {
                    existIds = dt.AsEnumerable().Select(o => o.Field<string>("id")).ToList();
                }

                // One slot is reserved per source row, and slot i is built from row i.
                SQLiteCommand[] cmdlist = new SQLiteCommand[ja_source.Count];
                for (int i = 0; i < ja_source.Count; i++)
                {
                    string id = BelnoRix.ToObjectString(ja_source[i]["id"]);
                    if (string.IsNullOrEmpty(id))
                        continue;

                    string sql;
                    if (existIds.Contains(id))
                    {
                        sql = @"update tb_content_diction set dyid=@dyid,mtype=@mtype,reason=@reason,ischeck=@ischeck,ics=@ics,ms=@ms,tags=@tags,updatetime=@updatetime,ic=@ic,im=@im,ims=@ims,remark=@remark,memo=@memo where id=@serviceid ";

                        // The stored mtype for this id is read from the prefetched table. First
                        // finds a row because existIds was taken from that same table.
                        int oldCount = dt.AsEnumerable().Where(o => o.Field<string>("id") == id).Select(o => o.Field<int>("mtype")).First();
                        // Only an increase is reported. With a stored mtype of 3 and an incoming
                        // mtype of 5, an entry with mtype_add 2 is added to jaResult. An equal or
                        // smaller value adds nothing, but the row is still updated.
                        if (oldCount < BelnoRix.ToInt(ja_source[i]["mtype"]))
                        {
                            JObject joM1essage = new JObject();
                            joM1essage["siteid"] = siteid;
                            joM1essage["dyid"] = BelnoRix.ToObjectString(ja_source[i]["dyid"]);
                            // ic and im in the report come from the incoming row, while the write
                            // below stores empty strings for ic, im, ims, remark and memo.
                            joM1essage["ic"] = BelnoRix.ToObjectString(ja_source[i]["ic"]);
                            joM1essage["im"] = BelnoRix.ToObjectString(ja_source[i]["im"]);
                            joM1essage["mtype_add"] = BelnoRix.ToInt(ja_source[i]["mtype"]) - oldCount;
                            jaResult.Add(joM1essage);
                        }
                    }
                    else
                    {
                        sql = @"insert into tb_content_diction(id,dyid,mtype,reason,ischeck,ics,ms,tags,updatetime,ic,im,ims,remark,memo) values(@serviceid,@dyid,@mtype,@reason,@ischeck,@ics,@ms,@tags,@updatetime,@ic,@im,@ims,@remark,@memo)";
                    }

                    // The update and the insert bind the same fourteen parameters. The row id is
                    // bound as @serviceid, and updatetime comes from the incoming ticks field,
                    // which GetMaxTicks reads back on the next sync.
                    SQLiteParameter[] paras = new SQLiteParameter[] {
                            new SQLiteParameter("@serviceid", BelnoRix.ToObjectString(ja_source[i]["id"])),
                            new SQLiteParameter("@dyid", BelnoRix.ToObjectString(ja_source[i]["dyid"])),
                            new SQLiteParameter("@mtype", BelnoRix.ToObjectString(ja_source[i]["mtype"])),
                            new SQLiteParameter("@reason", BelnoRix.ToObjectString(ja_source[i]["reason"])),
                            new SQLiteParameter("@ischeck", BelnoRix.ToObjectString(ja_source[i]["ischeck"])),
                            new SQLiteParameter("@ics", BelnoRix.ToObjectString(ja_source[i]["ics"])),
                            new SQLiteParameter("@ms", BelnoRix.ToObjectString(ja_source[i]["ms"])),
                            new SQLiteParameter("@tags", BelnoRix.ToObjectString(ja_source[i]["tags"])),
                            new SQLiteParameter("@updatetime", BelnoRix.ToObjectString(ja_source[i]["ticks"])),
                            new SQLiteParameter("@ic", ""),
                            new SQLiteParameter("@im", ""),
                            new SQLiteParameter("@ims", ""),
                            new SQLiteParameter("@remark", ""),
                            new SQLiteParameter("@memo", "")
                    };
                    cmdlist[i] = (SQLiteCommand)SqliteHelper.GetCommand(sql, CommandType.Text, paras);
                }

                // All commands go to ExecuteTrans against the site's database in one call. Report
                // entries were added to jaResult before this point, so they remain even if the
                // write throws and is logged.
                SqliteHelper.ExecuteTrans(GetSQLiteConnectionString(siteid), cmdlist);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "SavaData");
            }
        }

        public static DataTable GetDataByIDs(string siteid, List<string> idsource)
        {
            DataTable dt = null;

            try
            {
                List<string> names = new List<string>();
                List<SQLiteParameter> paras = new List<SQLiteParameter>();
                for (int i = 0; i < idsource.Count; i++)
                {
                    names.Add("@id" + i);
                    paras.Add(new SQLiteParameter("@id" + i, idsource[i]));
                }
                string sql = "select * from tb_content_diction where id in(" + string.Join(",", names) + ")";
                dt = SqliteHelper.GetDataTable(GetSQLiteConnectionString(siteid), sql, CommandType.Text, paras.ToArray());
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetDataByIDs");
            }

            return dt;
        }

        /// <summary>
        /// Returns the largest updatetime in tb_content_diction, converted by BelnoRix.ToLong, and
        /// stays 0 if the query throws. siteid only chooses which database file is read.
        /// </summary>
        public static long GetMaxTicks(string siteid)
        {
            long ticks = 0;

            try
            {
                string sql = "select max(updatetime) from tb_content_diction";
                ticks = BelnoRix.ToLong(SqliteHelper.ExecuteScalar(GetSQLiteConnectionString(siteid), sql, CommandType.Text, null));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetMaxTicks");
            }

            return ticks;
        }

        /// <summary>
        /// Builds the connection string for the site's own database file and creates that file from
        /// a template on first use. Any exception yields an empty string, including one from a
        /// siteid that is not a string.
        /// </summary>
        static string GetSQLiteConnectionString(object siteid)
        {
            string ConnectionString = "";

            try
            {
                // The path is LocalDataPath, then the siteid, then \DATA\KF.DB, so each site has a
                // separate file. The DATA folder is not created here, so File.Copy throws if it is
                // missing.
                string file = SystemPara.LocalDataPath + (string)siteid + @"\DATA\KF.DB";
                // The password is a fixed prefix followed by the siteid without its first three
                // characters, so siteid "abc123" contributes "123". A siteid shorter than three
                // characters makes Remove throw.
                string password = "DB_PASSWORD_PLACEHOLDER" + ((string)siteid).Remove(0, 3);

                // If the file is missing, the template 搜索模块.DB from the application folder is
                // copied in. SqlLiteUtil.ReSetPWD is then called with the per-site password and
                // the bare prefix. An existing file is used as it is.
                if (!File.Exists(file))
                {
                    File.Copy(Application.StartupPath + @"\搜索模块.DB", file, true);
                    SqlLiteUtil.ReSetPWD(file, password, "DB_PASSWORD_PLACEHOLDER");
                }

                // The options are WAL journaling, pooled connections capped at 100, Synchronous
                // OFF and DateTimeFormat=Ticks. FailIfMissing=False lets the provider open a path
                // that does not exist yet.
                ConnectionString = string.Format(@"Data Source = " + file + @"; Version = 3; BinaryGUID = False; JournalMode = WAL; Pooling = True; FailIfMissing = False; Max Pool Size = 100;Synchronous = OFF; DateTimeFormat=Ticks", password);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoSearch.GetSQLiteConnectionString");
            }

            return ConnectionString;
        }

        /// <summary>
        /// 关闭会话
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="sid"></param>
        public static void CloseChat(string siteid, string sid)
        {

        }

        /// <summary>
        /// Asks the host to set a visitor's type. Returns "success" when the host reports Success;
        /// otherwise it returns the initial "curl失败" text, which is also what comes back after an
        /// exception.
        /// </summary>
        public static string SetVisitorType(string siteid, string dyid, string openid, string visitortype)
        {
            string outdata = "curl失败";

            try
            {
                JObject jo1 = new JObject();
                jo1["siteid"] = siteid;
                jo1["dyid"] = dyid;
                jo1["openid"] = openid;
                jo1["visitortype"] = visitortype;

                int j = 0;
                // Same loop shape as UpdateFansInfo: a bound of 1 allows one POST, and break
                // leaves early on success.
                while (j < 1)
                {
                    string url = SystemPara.SWT_DOUYINKF_HOST + "UpdateVisitorLev";
                    string param = jo1.ToString(Formatting.None);
                    string result = HttpUtil.SendHttpPost(url, param, new CookieContainer(), timeout: 10 * 1000);
                    if (!BelnoRix.IsEmpty(result))
                    {
                        JObject joResult = BelnoRix.ToJObject(result, false);
                        if (joResult != null && BelnoRix.ToBool(joResult["Success"]))
                        {
                            outdata = "success";
                            break;
                        }
                    }
                    j++;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoDouyinKF.UpdateFansInfo");
            }
            return outdata;
        }

        /// <summary>
        /// 刷新小程序卡片
        /// </summary>
        /// <param name="obj"></param>
        public static void getDouyinMiniCard(Object obj)
        {
            try
            {
                string md5, result;
                // obj's string form must be a JSON object that carries siteid and token. If either
                // key is missing, ToString throws and the error is logged by the catch.
                JObject joParam = BelnoRix.ToJObject(BelnoRix.ToObjectString(obj), false);
                if (joParam == null)
                    return;
                string siteId = joParam["siteid"].ToString();
                string token = joParam["token"].ToString();
                // siteid and token together select the pooled ModSwtPoolSyncItem whose card list
                // gets filled. Without a match, nothing is requested.
                ModSwtPoolSyncItem swtItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteId, token);
                if (swtItem == null)
                    return;

                JObject josendwd = new JObject();
                josendwd["siteid"] = siteId;
                josendwd["status"] = 1;
                josendwd["offset"] = 0;
                // Requests status 1, offset 0 and limit 50 only; no later page is fetched.
                josendwd["limit"] = 50;

                md5 = SystemPara.SWT_DOUYINKF_HOST + "getDouyinMiniCard";
                result = HttpUtil.SendHttpPost(md5, josendwd.ToString(Formatting.None), new CookieContainer(), timeout: 10 * 1000);
                // An empty reply is turned into an exception so that it is logged through the
                // catch like other failures.
                if (result.Length == 0)
                {
                    throw new Exception("getDouyinMiniCard result empty");
                }

                JObject jsonObj = JObject.Parse(result);
                if (!BelnoRix.ToBool(jsonObj["Success"]))
                    return;
                // message must be an array of card objects. Each entry is cast to JObject, so a
                // non-object entry throws and ends the loop, and the cards already added stay in
                // the list.
                JToken[] cards = jsonObj["message"].ToArray();
                if (cards.Length == 0)
                    return;

                int i = 0;
                while (true)
                {
                    if (i >= cards.Length) break;
                    JObject jobj = (JObject)cards[i];
                    ModDouyinMiniCardItem contentModel = new ModDouyinMiniCardItem();
                    contentModel.card_template_id = BelnoRix.ToObjectString(jobj["card_template_id"]);
                    contentModel.bisid = BelnoRix.ToObjectString(jobj["bisid"]);
                    contentModel.openid = BelnoRix.ToObjectString(jobj["openid"]);
                    contentModel.app_id = BelnoRix.ToObjectString(jobj["app_id"]);
                    contentModel.card_type = BelnoRix.ToObjectString(jobj["card_type"]);
                    contentModel.title = BelnoRix.ToObjectString(jobj["title"]);
                    contentModel.jumptype = BelnoRix.ToObjectString(jobj["jumptype"]);
                    contentModel.content = BelnoRix.ToObjectString(jobj["content"]);
                    contentModel.path = BelnoRix.ToObjectString(jobj["path"]);
                    contentModel.app_icon_url = BelnoRix.ToObjectString(jobj["app_icon_url"]);
                    contentModel.icon_media_id = BelnoRix.ToObjectString(jobj["icon_media_id"]);
                    contentModel.image_path = BelnoRix.ToObjectString(jobj["image_path"]);
                    contentModel.name = BelnoRix.ToObjectString(jobj["app_name"]);
                    contentModel.media_id = BelnoRix.ToObjectString(jobj["media_id"]);
                    contentModel.query = BelnoRix.ToObjectString(jobj["query"]);
                    contentModel.status = BelnoRix.ToObjectString(jobj["status"]);
                    contentModel.reject_reasons = BelnoRix.ToObjectString(jobj["reject_reasons"]);
                    // create_time and update_time are converted with BelnoRix.ToDateTime; every
                    // other field is kept as a string, and name is read from app_name.
                    contentModel.create_time = BelnoRix.ToDateTime(jobj["create_time"]);
                    contentModel.update_time = BelnoRix.ToDateTime(jobj["update_time"]);

                    // Cards are appended to the item's list, which is not cleared here, so
                    // repeated refreshes add to what is already there.
                    swtItem.ModDouyinMiniCardList.Add(contentModel);
                    i++;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "getDouyinMiniCard");
            }
        }

        /// <summary>
        /// 刷新KF独立卡片
        /// </summary>
        /// <param name="obj"></param>
        public static void getDouyinKfounfCard(Object obj)
        {
            try
            {
                string md5, result;
                JObject joParam = BelnoRix.ToJObject(BelnoRix.ToObjectString(obj), false);
                if (joParam == null)
                    return;
                string siteId = joParam["siteid"].ToString();
                string token = joParam["token"].ToString();
                ModSwtPoolSyncItem swtItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteId, token);
                if (swtItem == null)
                    return;

                JObject json = new JObject();
                json["siteid"] = siteId;
                json["status"] = 1;
                json["offset"] = 0;
                // Same request and paging as the mini-card refresh, sent to the
                // getDouyinKfounfCard action.
                json["limit"] = 50;

                md5 = SystemPara.SWT_DOUYINKF_HOST + "getDouyinKfounfCard";
                result = HttpUtil.SendHttpPost(md5, json.ToString(Formatting.None), new CookieContainer(), timeout: 10 * 1000);
                if (result.Length == 0)
                {
                    throw new Exception("result empty");
                }

                JObject jsonObj = JObject.Parse(result);
                if (!BelnoRix.ToBool(jsonObj["Success"]))
                    return;
                JToken[] cards = jsonObj["message"].ToArray();
                if (cards.Length == 0)
                    return;

                int i = 0;
                while (true)
                {
                    if (i >= cards.Length) break;
                    JObject jobj = (JObject)cards[i];
                    ModDouyinKfundCardItem contentModel = new ModDouyinKfundCardItem();
                    contentModel.card_id = BelnoRix.ToObjectString(jobj["card_id"]);
                    // bisid is taken from the request's siteid, while the mini-card refresh reads
                    // bisid from each card.
                    contentModel.bisid = siteId;
                    contentModel.openid = BelnoRix.ToObjectString(jobj["openid"]);
                    contentModel.components = BelnoRix.ToObjectString(jobj["components"]);
                    contentModel.card_type = BelnoRix.ToObjectString(jobj["card_type"]);
                    contentModel.media_id = BelnoRix.ToObjectString(jobj["media_id"]);
                    contentModel.title = BelnoRix.ToObjectString(jobj["title"]);
                    contentModel.mediaurl = BelnoRix.ToObjectString(jobj["mediaurl"]);
                    contentModel.status = BelnoRix.ToObjectString(jobj["status"]);
                    // The is_phoneno, is_name and is_city flags become booleans stored in phoneno,
                    // name and city.
                    contentModel.phoneno = BelnoRix.ToBool(jobj["is_phoneno"]);
                    contentModel.name = BelnoRix.ToBool(jobj["is_name"]);
                    contentModel.city = BelnoRix.ToBool(jobj["is_city"]);

                    // As with mini cards, entries are appended to the existing list without
                    // clearing it.
                    swtItem.ModDouyinKfundCardList.Add(contentModel);
                    i++;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "getDouyinMiniCard");
            }
        }

        /// <summary>
        /// 刷新Q卡片
        /// </summary>
        /// <param name="obj"></param>
        public static void getDouyinQCard(Object obj)
        {
            try
            {
                string md5, result;
                JObject joParam = BelnoRix.ToJObject(BelnoRix.ToObjectString(obj), false);
                if (joParam == null)
                    return;
                string siteId = joParam["siteid"].ToString();
                string token = joParam["token"].ToString();
                ModSwtPoolSyncItem swtItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteId, token);
                if (swtItem == null)
                    return;

                JObject json = new JObject();
                json["siteid"] = siteId;
                // This request sends siteid with an empty dyid and no status or paging fields.
                json["dyid"] = "";

                md5 = SystemPara.SWT_DOUYINKF_HOST + "getDouyinQCard";
                result = HttpUtil.SendHttpPost(md5, json.ToString(Formatting.None), new CookieContainer(), timeout: 10 * 1000);
                if (result.Length == 0)
                {
                    throw new Exception("getDouyinQCard result empty");
                }

                JObject jsonObj = JObject.Parse(result);
                // A false Success skips parsing but still reaches the log line below, so the raw
                // reply is logged in every case that does not throw.
                if (BelnoRix.ToBool(jsonObj["Success"]))
                {
                    JToken[] cards = jsonObj["message"].ToArray();
                    if (cards.Length != 0)
                    {
                        int i = 0;
                        while (true)
                        {
                            if (i >= cards.Length) break;
                            JObject jobj = (JObject)cards[i];
                            ModDouyinQCardItem contentModel = new ModDouyinQCardItem();
                            contentModel.id = BelnoRix.ToObjectString(jobj["id"]);
                            contentModel.bisid = siteId;
                            contentModel.openid = BelnoRix.ToObjectString(jobj["openid"]);
                            contentModel.title = BelnoRix.ToObjectString(jobj["title"]);
                            // The card text is read from card_content.
                            contentModel.content = BelnoRix.ToObjectString(jobj["card_content"]);
                            swtItem.ModDouyinQCardList.Add(contentModel);
                            i++;
                        }
                    }
                }

                ErrorLog.AddLog("getDouyinQCard:" + result);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "getDouyinQCard");
            }
        }

        /// <summary>
        /// 快速回复
        /// </summary>
        /// <param name="obj"></param>
        public static void getDouyinQRCard(Object obj)
        {
            try
            {
                string md5, result;
                JObject joParam = BelnoRix.ToJObject(BelnoRix.ToObjectString(obj), false);
                if (joParam == null)
                    return;
                string siteId = joParam["siteid"].ToString();
                string token = joParam["token"].ToString();
                ModSwtPoolSyncItem swtItem = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteId, token);
                if (swtItem == null)
                    return;

                JObject json = new JObject();
                json["siteid"] = siteId;
                json["dyid"] = "";

                md5 = SystemPara.SWT_DOUYINKF_HOST + "getDouyinQRCard";
                result = HttpUtil.SendHttpPost(md5, json.ToString(Formatting.None), new CookieContainer(), timeout: 10 * 1000);
                if (result.Length == 0)
                {
                    throw new Exception("getDouyinQRCard result empty");
                }

                // This reply is GZip-compressed text and is decompressed before parsing; the log
                // line below records the undecompressed reply.
                JObject jsonObj = JObject.Parse(GZipHelper.GZipDecompressString(result));
                if (BelnoRix.ToBool(jsonObj["Success"]))
                {
                    JToken[] cards = jsonObj["message"].ToArray();
                    if (cards.Length != 0)
                    {
                        int i = 0;
                        while (true)
                        {
                            if (i >= cards.Length) break;
                            JObject jobj = (JObject)cards[i];
                            ModDouyinQuickReplyItem contentModel = new ModDouyinQuickReplyItem();
                            contentModel.reply_id = BelnoRix.ToObjectString(jobj["reply_id"]);
                            contentModel.bisid = siteId;
                            contentModel.openid = BelnoRix.ToObjectString(jobj["openid"]);
                            contentModel.content_text = BelnoRix.ToObjectString(jobj["content_text"]);
                            contentModel.content_type = BelnoRix.ToObjectString(jobj["content_type"]);
                            contentModel.extra = BelnoRix.ToObjectString(jobj["extra"]);
                            contentModel.reply_desc = BelnoRix.ToObjectString(jobj["reply_desc"]);
                            contentModel.rule_name = BelnoRix.ToObjectString(jobj["rule_name"]);

                            swtItem.ModDouyinQRCardList.Add(contentModel);
                            i++;
                        }
                    }
                }

                ErrorLog.AddLog("getDouyinQRCard:" + result);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "getDouyinQRCard");
            }
        }

        /// <summary>
        /// Posts oname and the state flag for one visitor to the TransferRobotToCS action. siteid,
        /// openid and dyid are required; oname may be empty.
        /// </summary>
        public static void TransferRobotToCS(string siteid, string openid, string dyid, string oname, bool state)
        {
            try
            {
                if (string.IsNullOrEmpty(siteid) || string.IsNullOrEmpty(openid) || string.IsNullOrEmpty(dyid))
                {
                    ErrorLog.AddLog("TransferRobotToCS param null");
                    return;
                }

                JObject jo = new JObject();
                jo["siteid"] = siteid;
                jo["dyid"] = dyid;
                jo["openid"] = openid;
                jo["oname"] = oname;
                jo["state"] = state;

                string url = SystemPara.SWT_DOUYINKF_HOST + "TransferRobotToCS";
                string param = jo.ToString(Formatting.None);
                string result = HttpUtil.SendHttpPost(url, param, new CookieContainer(), timeout: 10 * 1000);

                // An empty reply is logged but does not cause a return. It still reaches the parse
                // below and ends in either the fail log line or the catch.
                if (BelnoRix.IsEmpty(result))
                    ErrorLog.AddLog("TransferRobotToCS result null");

                JObject joResult = BelnoRix.ToJObject(result, false);

                if (joResult != null && BelnoRix.ToBool(joResult["Success"]))
                    ErrorLog.AddLog("TransferRobotToCS Success");
                else
                    ErrorLog.AddLog("TransferRobotToCS fail:" + result);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "TransferRobotToCS dyid" + dyid + "-openid" + openid);
            }
        }

        /// <summary>
        /// Turns the JSON in ad_info into one line of labelled visitor fields. If ad_info cannot be
        /// parsed as a JSON object, the input text is returned unchanged.
        /// </summary>
        public static string VisitorExplanInfo(string ad_info)
        {
            StringBuilder info = new StringBuilder();
            try
            {
                JObject jo = JObject.Parse(ad_info);
                string fcode = BelnoRix.ToObjectString(jo["fcode"]);
                string phonenumber = BelnoRix.ToObjectString(jo["phonenumber"]);
                string phonenickname = BelnoRix.ToObjectString(jo["phonenickname"]);
                string wxnumber = BelnoRix.ToObjectString(jo["wxnumber"]);
                string siteid = BelnoRix.ToObjectString(jo["site_id"]);
                string remark = BelnoRix.ToObjectString(jo["remarks"]);
                string nickname = BelnoRix.ToObjectString(jo["nickname"]);
                string wxname = BelnoRix.ToObjectString(jo["wxname"]);
                string mark = BelnoRix.ToObjectString(jo["mark"]);
                // source is fixed, so the 来源 segment is written right after the header on every
                // successful parse.
                string source = "抖音";

                info.Append("【访客信息】");

                if (!string.IsNullOrEmpty(source))
                    info.Append("来源：").Append(source).Append("；");

                // Each remaining field is appended only when non-empty, in this fixed order, as
                // label：value；. For example, fcode F1 and remarks VIP with nothing else give
                // 【访客信息】来源：抖音；F码：F1；备注：VIP；【结束】.
                if (!string.IsNullOrEmpty(fcode))
                    info.Append("F码：").Append(fcode).Append("；");

                if (!string.IsNullOrEmpty(phonenumber))
                    info.Append("手机号：").Append(phonenumber).Append("；");

                if (!string.IsNullOrEmpty(phonenickname))
                    info.Append("手机昵称：").Append(phonenickname).Append("；");

                if (!string.IsNullOrEmpty(wxnumber))
                    info.Append("微信号：").Append(wxnumber).Append("；");

                if (!string.IsNullOrEmpty(siteid))
                    info.Append("站点：").Append(siteid).Append("；");

                if (!string.IsNullOrEmpty(remark))
                    info.Append("备注：").Append(remark).Append("；");

                if (!string.IsNullOrEmpty(nickname))
                    info.Append("昵称：").Append(nickname).Append("；");

                if (!string.IsNullOrEmpty(wxname))
                    info.Append("微信名：").Append(wxname).Append("；");

                if (!string.IsNullOrEmpty(mark))
                    info.Append("标记：").Append(mark).Append("；");

                info.Append("【结束】");
            }
            catch
            {
                // A parse failure happens before anything is appended, so the returned text is
                // exactly the original input.
                info.Append(ad_info);
            }
            return info.ToString();
        }
    }
}
