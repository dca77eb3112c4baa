/*
 * Keeps visitor profiles in step between a remote profile service and a per-site encrypted SQLite
 * file, and answers local queries over that file. Calls to the remote service post a JSON envelope
 * holding a "project" name and a "para" string encrypted through LrPoint, and decrypt the "para"
 * of replies whose "status" is "1". SyncServiceVisitorArchives drives the bulk copy: for each
 * pooled site and each listed channel it fetches page after page and writes each page in one batch
 * until an empty page comes back, pushing progress to the client after every page. Every local
 * database method first resolves the connection through GetArchivesDbConn, which creates the
 * site's file from a bundled template on first use. One static reader/writer lock shared by all
 * sites lets reads run together but keeps the batch writes apart from them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.DBHelper;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;


namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// Every member is static, so the class keeps no per-instance state; the lock and column lists
    /// below are shared by all callers and sites.
    /// </summary>
    public class DaoArchives
    {
        /// <summary>
        /// Readers (counts, page queries, single lookups, statistics) take the reader side and
        /// SaveVisitorArchives takes the writer side, each with an infinite timeout (-1), so a sync
        /// batch waits for running queries and blocks new ones until it commits.
        /// </summary>
        private static readonly System.Threading.ReaderWriterLock _logLocker = new System.Threading.ReaderWriterLock();

        /// <summary>
        /// 档案数据库密码前缀
        /// </summary>
        private const string ArchivesDbPasswordPrefix = "ARCHIVES_DB_PASSWORD_PREFIX";

        /// <summary>
        /// 需要同步档案的渠道
        /// </summary>
        private static readonly EnumAppType[] SyncAppTypes = new EnumAppType[]
        {
            EnumAppType.SWT,
            EnumAppType.WeChat,
            EnumAppType.WB,
            EnumAppType.BDTG,
            EnumAppType.ByteDanceTG,
            EnumAppType.LKB,
            EnumAppType.WKB,
            EnumAppType.BDMA,
            EnumAppType.TouTiao,
            EnumAppType.DouYin,
            EnumAppType.SouGouTG,
            EnumAppType.ALiOcpcTG,
            EnumAppType.QQAdvert,
            EnumAppType.TG360,
            EnumAppType.QQKF,
            EnumAppType.KUAISHOU,
            EnumAppType.XIAOHS,
            EnumAppType.Bilibili
        };

        /// <summary>
        /// 本地档案库字段
        /// </summary>
        private static readonly string[] ArchivesColumns = new string[]
        {
            "VISITOR", "AppID", "CNAME", "TEL", "WEIXIN", "QQ", "EMAIL", "SEX", "AGE", "ADDRESS", "REFERENCE",
            "CREATEDUSERID", "GUISHU", "PROVINCE", "CITY", "VISITORTYPE", "COMMENT1", "UPDATEDUSERID", "UPDATEDTIME",
            "LASTVISITTIME", "CREATEDTIME", "param2", "LastBaiduRefUrl", "param3", "param4", "param5", "param6",
            "param7", "param8", "param9", "param10", "param11", "param12", "param13", "param14", "param15",
            "param16", "param17", "param18", "param19", "param20"
        };

        /// <summary>
        /// 本地档案库预留字段，写入空值
        /// </summary>
        private static readonly string[] ArchivesReserveColumns = new string[]
        {
            "param21", "param22", "param23", "param24", "param25"
        };

        /// <summary>
        /// 从档案库获取访客信息
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="sn"></param>
        /// <param name="visitorid"></param>
        /// <param name="apptype"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static NetResult<ModVisitorArchivesItem> GetVisitorArchives(string siteid, string userid, string sn, string visitorid, int apptype)
        {
            // Success stays false unless a reply with status "1" is decoded; each failure path
            // leaves a message in ErrorMsg instead of throwing.
            var result = new NetResult<ModVisitorArchivesItem>();
            // Counts failed posts: up to four posts in all (the first plus three retries), with
            // 200 ms pauses between them, so about 600 ms of sleeping before giving up.
            int errorCount = 0;
            try
            {
                JObject obj;
                string sendHtml;
                // Loops until a non-empty reply arrives or the retry budget runs out; trace: posts
                // fail with errorCount 0, 1, 2 (each sleeps and increments), the fourth fails with
                // errorCount 3 and falls through to the error message.
                while (true)
                {
                    #region 报文

                    // The envelope is rebuilt on every attempt, so each retry encrypts the request
                    // afresh.
                    obj = new JObject();
                    obj.Add("project", "getavvinfo");

                    JObject jobj = new JObject
                    {
                        {"UserID", userid},
                        { "SN", sn},
                        { "SiteId",siteid},
                        {"VISITOR", visitorid},
                        {"AppID", apptype}
                    };
                    CustomLog.AddDevLog(CustomLog.LogChannel.访客档案, "获取访客档案发生：" + jobj);
                    // The request is encrypted with the project name as the second argument, while
                    // the reply below is decrypted with the site id.
                    obj.Add("para", LrPoint.EnString(jobj.ToString(Formatting.None), "getavvinfo", EnumLrPointKey.ArchivesServer));

                    #endregion

                    // Ten-second timeout per attempt; the CookieContainer is new each call, so no
                    // cookies carry over between requests.
                    sendHtml = HttpUtil.SendHttpPost(SystemPara.SWT_ARCHIVES_SERVER_HOST + "/api/getdata", obj.ToString(Formatting.None),
                        new CookieContainer(), 10000);
                    if (!string.IsNullOrEmpty(sendHtml))
                    {
                        break;
                    }

                    //尝试次数
                    if (errorCount < 3)
                    {
                        System.Threading.Thread.Sleep(200);
                        errorCount++;
                        continue;
                    }

                    // Reached only after the fourth empty reply; sendHtml is still empty, so the
                    // parsing block below is skipped and this message is what the caller sees.
                    result.ErrorMsg = "档案服务接口返回空";
                    break;
                }

                // An empty reply after retries skips parsing, so Data stays unset in that case.
                if (!string.IsNullOrEmpty(sendHtml))
                {
                    // A reply that is not JSON or lacks "status" falls to the dberror2 branch
                    // instead of throwing.
                    JObject reobj = BelnoRix.ToJObject(sendHtml, false);
                    if (reobj != null && reobj.ContainsKey("status"))
                    {
                        if (BelnoRix.ToObjectString(reobj["status"]) == "1")
                        {
                            // Success is set before decryption, so a later exception while
                            // decoding replaces ErrorMsg through the catch but leaves Success
                            // true.
                            result.Success = true;
                            // The "para" field carries the encrypted profile JSON, keyed with the
                            // site id.
                            var vinfo = LrPoint.DeString(BelnoRix.ToObjectString(reobj["para"]), siteid, EnumLrPointKey.ArchivesServer);
                            CustomLog.AddDevLog(CustomLog.LogChannel.访客档案, "档案服务器返回的访客信息：" + vinfo);

                            // Absent keys read as empty strings or zero through the BelnoRix
                            // converters. A missing profile therefore comes back as a mostly blank
                            // item rather than null.
                            var jsonitem = BelnoRix.ToJObject(vinfo, true);

                            // The ID comes from the request, not the reply; only these fields are
                            // mapped, so param2 and param6 through param20 in the reply are
                            // dropped here.
                            result.Data = new ModVisitorArchivesItem()
                            {
                                ID = visitorid,
                                Name = BelnoRix.ToObjectString(jsonitem["CNAME"]),
                                Mobile = BelnoRix.ToObjectString(jsonitem["TEL"]),
                                WXCode = BelnoRix.ToObjectString(jsonitem["WEIXIN"]),
                                GuiShuOperator = BelnoRix.ToObjectString(jsonitem["GUISHU"]),
                                Remark = BelnoRix.ToObjectString(jsonitem["COMMENT1"]),
                                VisitorType = BelnoRix.ToInt(jsonitem["VISITORTYPE"]),
                                Age = BelnoRix.ToInt(jsonitem["AGE"]),
                                Email = BelnoRix.ToObjectString(jsonitem["EMAIL"]),
                                Tag = BelnoRix.ToObjectString(jsonitem["REFERENCE"]),
                                QQ = BelnoRix.ToObjectString(jsonitem["QQ"]),
                                Sex = BelnoRix.ToIntZero(jsonitem["SEX"]),
                                Address = BelnoRix.ToObjectString(jsonitem["ADDRESS"]),
                                BaiduLingYinUrl = BelnoRix.ToObjectString(jsonitem["LastBaiduRefUrl"]),
                                param3 = BelnoRix.ToObjectString(jsonitem["param3"]),
                                param4 = BelnoRix.ToObjectString(jsonitem["param4"]),
                                param5 = BelnoRix.ToObjectString(jsonitem["param5"]),
                                CreateTime = BelnoRix.ToDateTime(jsonitem["CREATEDTIME"]),
                                UpdateTime = BelnoRix.ToDateTime(jsonitem["UPDATEDTIME"]),
                            };
                        }
                        else
                        {
                            // A non-"1" status reuses the same message as an empty reply; the raw
                            // reply is written to the error log with the site and visitor ids.
                            result.ErrorMsg = "档案服务接口返回空";
                            ErrorLog.AddLog("[dberror],siteid=" + siteid + "," + visitorid + "," + sendHtml);
                        }
                    }
                    else
                    {
                        result.ErrorMsg = "档案服务接口返回空";
                        ErrorLog.AddLog("[dberror2],siteid=" + siteid + "," + visitorid + "," + sendHtml);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from decryption or JSON parsing, ends here and the
                // method still returns the result object.
                result.ErrorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "档案服务接口");
            }
            return result;
        }


        /// <summary>
        /// 提交访客档案更新
        /// </summary>
        /// <param name="apptype"></param>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="sn"></param>
        /// <param name="updateoperator"></param>
        /// <param name="archiveInfo"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static NetResult UpdateVisitorArchives(int apptype, string siteid, string userid, string sn, string updateoperator, ModVisitorArchivesItem archiveInfo)
        {
            // Success is set only when the service answers with status "1"; there is no retry,
            // unlike GetVisitorArchives.
            var result = new NetResult();
            try
            {
                #region 参数过滤防止XSS，禁止前端输入HTML脚本

                // Only Name is stripped of HTML tags, and the change is made on the caller's
                // object, so the caller sees the cleaned name afterwards.
                archiveInfo.Name = BelnoRix.RemoveHtmlTag(archiveInfo.Name);
                
                #endregion

                #region 报文

                // The same endpoint serves reads and writes; the project name selects the
                // operation and is also passed to the encryption.
                string project = "setavvinfo";
                JObject obj = new JObject();
                obj.Add("project", project);

                // The keys here match the columns the read side maps, plus UPDATEDUSERID, which
                // carries the operator making the change.
                JObject jobj = new JObject
                {
                    {"UserID", userid},
                    {"SN", sn},
                    {"SiteId", siteid},
                    {"VISITOR", archiveInfo.ID},
                    { "CNAME", archiveInfo.Name},
                    { "AppID", apptype},
                    { "TEL", archiveInfo.Mobile},
                    { "WEIXIN", archiveInfo.WXCode},
                    { "GUISHU", archiveInfo.GuiShuOperator},
                    { "COMMENT1", archiveInfo.Remark},
                    { "UPDATEDUSERID" , updateoperator},
                    { "VISITORTYPE", archiveInfo.VisitorType},
                    { "QQ", archiveInfo.QQ},
                    { "EMAIL", archiveInfo.Email},
                    { "REFERENCE", archiveInfo.Tag},
                    { "AGE", archiveInfo.Age},
                    { "SEX", archiveInfo.Sex},
                    { "ADDRESS", archiveInfo.Address},
                    { "LastBaiduRefUrl", archiveInfo.BaiduLingYinUrl},
                    { "param3", archiveInfo.param3},
                    { "param4", archiveInfo.param4},
                    { "param5", archiveInfo.param5}
                };
                CustomLog.AddDevLog(CustomLog.LogChannel.访客档案, "访客档案:提交访客档案更新：：：" + jobj.ToString(Formatting.None));
                // Only the inner JSON is encrypted; the outer envelope carrying the project name
                // is sent as plain JSON.
                obj.Add("para", LrPoint.EnString(jobj.ToString(Formatting.None), project, EnumLrPointKey.ArchivesServer));

                #endregion

                CustomLog.AddDevLog(CustomLog.LogChannel.访客档案, "访客档案:提交档案报文：" + obj.ToString(Formatting.None));
                CustomLog.AddDevLog(CustomLog.LogChannel.访客档案, "访客档案:提交档案地址：" + SystemPara.SWT_ARCHIVES_SERVER_HOST + "/api/getdata");
                // A thirty-second timeout, three times the read timeout, applies to this single
                // attempt.
                string para = HttpUtil.SendHttpPost(SystemPara.SWT_ARCHIVES_SERVER_HOST + "/api/getdata", obj.ToString(Formatting.None), new CookieContainer(), 30000);

                CustomLog.AddDevLog(CustomLog.LogChannel.访客档案, "档案服务器返回结果:" + para);

                // An empty reply is not logged to the error log, unlike the malformed and non-"1"
                // cases below.
                if (!BelnoRix.IsEmpty(para))
                {
                    JObject reobj = BelnoRix.ToJObject(para, false);
                    if (reobj != null && reobj.ContainsKey("status"))
                    {
                        if (BelnoRix.ToObjectString(reobj["status"]) == "1")
                        {
                            result.Success = true;
                        }
                        else
                        {
                            result.ErrorMsg = "访客档案:档案服务器返回报文出错";
                            // The raw reply goes to the error log together with the site and
                            // visitor ids for tracing.
                            ErrorLog.AddLog("[dberror] siteid=" + siteid + "," + archiveInfo.ID + "," + para);
                        }
                    }
                    else
                    {
                        result.ErrorMsg = "访客档案:档案服务器返回报文出错";
                        ErrorLog.AddLog("[dberror2] siteid=" + siteid + "," + archiveInfo.ID + "," + para);
                    }
                }
                else
                {
                    result.ErrorMsg = "访客档案:档案服务器返回值为空";
                }
            }
            catch (Exception ex)
            {
                // An exception from a null archiveInfo, from encryption or from the post surfaces
                // only as ErrorMsg.
                result.ErrorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "访客档案:提交档案出错");
            }
            return result;
        }

        /// <summary>
        /// 实时通知swtServer档案有更新
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="chatItem"></param>
        /// <param name="archiveInfo"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static NetResult NoticeSwtServerUpdateArchives(string userid, ModChatItem chatItem, ModVisitorArchivesItem archiveInfo)
        {
            // Success and ErrorMsg are both taken from DaoSwtServer.SwtReceviceData rather than
            // decided here.
            var result = new NetResult();
            try
            {
                #region 参数过滤防止XSS，禁止前端输入HTML脚本

                // As in UpdateVisitorArchives, Name is cleaned in place on the caller's object
                // before being sent.
                archiveInfo.Name = BelnoRix.RemoveHtmlTag(archiveInfo.Name);
                
                #endregion

                // This payload is not encrypted and uses TAG and LINGYINURL as key names where the
                // remote profile calls use REFERENCE and LastBaiduRefUrl, so keys must be kept in
                // line with what the receiving side reads.
                JObject obj = new JObject
                {
                        { "UserID", userid},
                        { "VISITOR", archiveInfo.ID},
                        { "CNAME", archiveInfo.Name},
                        { "TEL", archiveInfo.Mobile},
                        { "WEIXIN", archiveInfo.WXCode},
                        { "GUISHU", archiveInfo.GuiShuOperator},
                        { "COMMENT1", archiveInfo.Remark},
                        { "VISITORTYPE", archiveInfo.VisitorType},
                        { "AGE", archiveInfo.Age},
                        { "EMAIL", archiveInfo.Email},
                        { "TAG", archiveInfo.Tag},
                        { "QQ", archiveInfo.QQ},
                        { "SEX", archiveInfo.Sex},
                        { "ADDRESS", archiveInfo.Address},
                        { "LINGYINURL", archiveInfo.BaiduLingYinUrl},
                        { "param5", archiveInfo.param5}
                };
                string para = "";
                // The JSON is sent as text appended to a fixed label, routed by the chat item's
                // AppID, AppUserId and SessionID; chatItem must not be null or the catch below
                // reports the exception.
                result.Success = DaoSwtServer.SwtReceviceData(chatItem.AppID, chatItem.AppUserId, chatItem.SessionID, "访客档案:档案更新实时通知" + obj.ToString(Formatting.None), out para);
                // ErrorMsg receives the out text even when the call succeeds, so a non-empty
                // ErrorMsg does not by itself mean failure.
                result.ErrorMsg = para;
            }
            catch (Exception ex)
            {
                result.ErrorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "访客档案:档案更新实时通知异常");
            }
            return result;
        }


        /// <summary>
        /// 从档案服务分页获取要同步的访客档案
        /// </summary>
        /// <param name="modsite"></param>
        /// <param name="appType"></param>
        /// <param name="onlineminSeconds"></param>
        /// <param name="pindex"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static JArray GetSyncVisitorArchives(ModSwtPoolSyncItem modsite, EnumAppType appType, long onlineminSeconds, int pindex, out int total)
        {
            // Returns an empty array rather than null on every failure path, which the paging loop
            // treats as the end of data.
            JArray jresult = new JArray();
            // Total stays 0 unless a status "1" reply is decoded, so a failed page reports 0 as
            // the total in the progress message.
            total = 0;
            try
            {
                #region 提交参数
                var o = new JObject();
                o.Add("project", "getdata");
                // The page number is sent under the key KFWID and the caller's local row count
                // goes in as onlineMinSeconds; both are passed through unchanged.
                JObject jobj = new JObject
                {
                    {"UserID", modsite.UserID},
                    {"SN", modsite.SN},
                    { "SiteId",modsite.SiteId},
                    { "KFWID", pindex},
                    { "AppID", (int)appType},
                    { "onlineMinSeconds", onlineminSeconds}
                };
                o.Add("para", LrPoint.EnString(jobj.ToString(Formatting.None), "getdata", EnumLrPointKey.ArchivesServer));
                #endregion

                // The two development log lines that follow are written after the post, so they
                // appear only once the request has returned or timed out.
                string htmlResult = HttpUtil.SendHttpPost(SystemPara.SWT_ARCHIVES_SERVER_HOST + "/api/getdata", o.ToString(Formatting.None), new CookieContainer(), 10000);
                CustomLog.AddDevLog(CustomLog.LogChannel.访客档案, "获取档案同步数据地址：" + SystemPara.SWT_ARCHIVES_SERVER_HOST + "/api/getdata");
                CustomLog.AddDevLog(CustomLog.LogChannel.访客档案, "提交会话交互数据：" + jobj.ToString(Formatting.None));
                if (!string.IsNullOrEmpty(htmlResult))
                {
                    JObject reobj = BelnoRix.ToJObject(htmlResult, false);
                    if (reobj != null && reobj.ContainsKey("status"))
                    {
                        if (BelnoRix.ToObjectString(reobj["status"]) == "1")
                        {
                            // Decrypted with the site id, the same key the single-visitor read
                            // uses; a null result here throws at the log line below and lands in
                            // the catch.
                            var vinfo = BelnoRix.ToJObject(LrPoint.DeString(BelnoRix.ToObjectString(reobj["para"]), modsite.SiteId, EnumLrPointKey.ArchivesServer), false);
                            CustomLog.AddDevLog(CustomLog.LogChannel.访客档案, "档案服务返回的会话交互数据：" + vinfo.ToString(Formatting.None));

                            // gettotal is the service's overall count for the query, used only for
                            // the progress message.
                            total = BelnoRix.ToInt(vinfo["gettotal"]);
                            // The rows arrive as a JSON string inside the data field and are
                            // parsed again into an array.
                            jresult = BelnoRix.ToJArray(BelnoRix.ToObjectString(vinfo["data"]), true);
                        }
                        else
                        {
                            ErrorLog.AddLog("[syncerror] siteid=" + modsite.SiteId + "," + htmlResult);
                        }
                    }
                    else
                    {
                        ErrorLog.AddLog("[syncerror2] siteid=" + modsite.SiteId + "," + htmlResult);
                    }
                }
                else
                {
                    ErrorLog.AddLog(modsite.SiteId + " 获取档案同步数据返回空");
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and the empty array is returned, so one broken page stops
                // that channel's sync without affecting the next channel.
                ErrorLog.AddErrorLog(ex, "获取接入会话异常");
            }
            return jresult;
        }

        /// <summary>
        /// 分页同步访客档案到本地档案库，同步完一页后继续同步下一页
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="modsite"></param>
        /// <param name="appType"></param>
        /// <param name="onlineminSeconds"></param>
        /// <param name="pindex"></param>
        /// <param name="synccount"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SyncVisitorArchivesPage(string obj, ModSwtPoolSyncItem modsite, EnumAppType appType, long onlineminSeconds, int pindex, int synccount)
        {
            // Recurses once per non-empty page, so the call depth grows by one for every page
            // fetched; an exception anywhere stops the chain for this channel only.
            try
            {
                int total = 0;
                // pindex starts at 1 from SyncServiceVisitorArchives and grows by one after each
                // saved page.
                JArray list = GetSyncVisitorArchives(modsite, appType, onlineminSeconds, pindex, out total);
                // An empty or failed page ends the chain; a final progress message is still sent
                // so the client sees the closing count.
                if (list == null || list.Count == 0)
                {
                    NoticeAppSyncProgress(obj, appType, total, synccount);
                    return;
                }

                // The page is written before the counters move, so the progress sent next counts
                // only rows whose save was attempted; a failed save is logged inside
                // SaveVisitorArchives and the sync still moves on.
                SaveVisitorArchives(modsite.SiteId, list);
                // Running total of rows written: pages of 50, 50 and then an empty one send
                // progress 50, 100, and finally 100 again.
                synccount += list.Count;
                pindex++;
                NoticeAppSyncProgress(obj, appType, total, synccount);
                SyncVisitorArchivesPage(obj, modsite, appType, onlineminSeconds, pindex, synccount);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "分页同步访客档案异常");
            }
        }

        /// <summary>
        /// 通知客户端档案同步进度
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="appType"></param>
        /// <param name="total"></param>
        /// <param name="synccount"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void NoticeAppSyncProgress(string obj, EnumAppType appType, int total, int synccount)
        {
            // A null or empty client identifier turns progress reporting off without affecting the
            // sync itself.
            if (string.IsNullOrEmpty(obj))
            {
                return;
            }

            // The service total is sent under paraindex and the running row count under parasize;
            // paraonlytoday is always true here.
            JObject o = new JObject
            {
                {"paraonlytoday", true},
                {"AppID", (int)appType},
                {"paraindex", total},
                {"parasize", synccount}
            };
            // Sent to the client named by obj under the archivessync topic.
            AppSendParaUtil.SendToLRAppPara(obj, "archivessync", o.ToString(Formatting.None));
        }

        /// <summary>
        /// 获取本地档案库中某渠道的档案数量
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="appType"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static long GetLocalArchivesCount(string siteid, EnumAppType appType)
        {
            // Stays 0 when the query fails, so a broken database makes the sync behave as if no
            // rows were stored locally for the channel.
            long result = 0L;
            try
            {
                // Taken inside the try so that the finally always releases it; the value read
                // feeds the onlineMinSeconds argument of the first page request.
                _logLocker.AcquireReaderLock(-1);
                SQLiteParameter[] sqllteparams = new SQLiteParameter[]
                {
                    new SQLiteParameter("@apptype", (object)(int)appType)
                };
                // Counts rows of one channel only; the connection string is resolved here, which
                // may create the site's database file.
                result = BelnoRix.ToLong(SqliteHelper.ExecuteScalar(GetArchivesDbConn(siteid), "select count(1) from T_VisitorArchives where AppID=@apptype", CommandType.Text, sqllteparams));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "访客档案数据库操作异常");
            }
            finally
            {
                // Released in finally, so an exception in the query does not leave readers or
                // writers blocked.
                _logLocker.ReleaseReaderLock();
            }
            return result;
        }

        /// <summary>
        /// 把同步到的访客档案写入本地档案库
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="list"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void SaveVisitorArchives(string siteid, JArray list)
        {
            // Writes one page of rows; exceptions are logged and swallowed, so the caller
            // continues with the next page.
            try
            {
                // The writer side waits for all current readers to finish, then blocks new readers
                // until the whole batch has run.
                _logLocker.AcquireWriterLock(-1);

                // Real columns come first and the reserved ones after, matching the order used in
                // both the column list and the placeholder list of the statement.
                List<string> allColumns = new List<string>(ArchivesColumns);
                allColumns.AddRange(ArchivesReserveColumns);
                // Builds "replace into T_VisitorArchives (VISITOR,AppID,...) values
                // (@VISITOR,@AppID,...)"; SQLite's REPLACE removes any row that conflicts on a
                // unique constraint before inserting, so re-syncing a visitor overwrites rather
                // than duplicates.
                string sql = "replace into T_VisitorArchives (" + string.Join(",", allColumns.ToArray()) + ") values (@" + string.Join(",@", allColumns.ToArray()) + ")";

                // One command per row, all sharing the same SQL text and differing only in their
                // parameters.
                SQLiteCommand[] commands = new SQLiteCommand[list.Count];
                for (int i = 0; i < list.Count; i++)
                {
                    List<SQLiteParameter> sqllteparams = new List<SQLiteParameter>();
                    foreach (string column in ArchivesColumns)
                    {
                        object value;
                        // The two timestamps are parsed and reformatted into one fixed date-time
                        // text form, keeping them comparable with the plain text ranges used by
                        // the page and statistics queries.
                        if (column == "UPDATEDTIME" || column == "CREATEDTIME")
                        {
                            value = BelnoRix.ToDateTimeFormat_YMDHMS_String(BelnoRix.ToDateTime(list[i][column]));
                        }
                        else
                        {
                            // Every other column is stored as text; keys missing from a row become
                            // empty strings through ToObjectString.
                            value = BelnoRix.ToObjectString(list[i][column]);
                        }
                        // Parameter names here lack the @ that the SQL placeholders carry.
                        sqllteparams.Add(new SQLiteParameter(column, value));
                    }
                    foreach (string column in ArchivesReserveColumns)
                    {
                        // Reserved columns are always written as empty strings, so any value
                        // already in them is cleared when a row is replaced.
                        sqllteparams.Add(new SQLiteParameter(column, (object)""));
                    }
                    commands[i] = (SQLiteCommand)SqliteHelper.GetCommand(sql, CommandType.Text, sqllteparams.ToArray());
                }
                // The commands run against the site's database together through ExecuteTrans; the
                // lock is still held while they run.
                SqliteHelper.ExecuteTrans(GetArchivesDbConn(siteid), commands);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "访客档案数据库操作异常");
            }
            finally
            {
                // Released in finally even when building the commands or the batch throws.
                _logLocker.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// 同步所有站点各渠道的访客档案到本地档案库
        /// </summary>
        /// <param name="obj"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void SyncServiceVisitorArchives(object obj)
        {
            // Entry point shaped to take an object argument; obj must be a string or null, and any
            // other type throws at the cast and ends the whole run in the catch.
            try
            {
                string para = (string)obj;
                // Sites come from the shared pool list; sites are handled one after another on the
                // calling thread.
                List<ModSwtPoolSyncItem> list = AsApplication.SwtTaskList.GetList();
                foreach (ModSwtPoolSyncItem item in list)
                {
                    // An empty connection string means the database could not be found or created,
                    // so the site is skipped instead of failing every channel query.
                    if (string.IsNullOrEmpty(GetArchivesDbConn(item.SiteId)))
                    {
                        continue;
                    }

                    // Channels are synced one by one in the order of SyncAppTypes, each fully
                    // paged before the next starts.
                    foreach (EnumAppType appType in SyncAppTypes)
                    {
                        // Each channel begins at page 1 with a sync count of 0, and the local row
                        // count for that channel is read fresh before its first page request.
                        SyncVisitorArchivesPage(para, item, appType, GetLocalArchivesCount(item.SiteId, appType), 1, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "同步访客档案异常");
            }
        }

        /// <summary>
        /// 获取站点档案库连接串，档案库不存在时从模板创建
        /// </summary>
        /// <param name="siteid"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetArchivesDbConn(string siteid)
        {
            // An empty string is returned on any failure; callers either skip the site or let the
            // query fail and log it.
            string result = "";
            try
            {
                // One file per site under the local data path, named from the site id.
                string dbFile = SystemPara.LocalDataPath + "\\" + siteid + "_archives.db";
                // The site id must have at least three characters; a shorter one throws in Remove,
                // is logged, and yields an empty connection string.
                string password = ArchivesDbPasswordPrefix + siteid.Remove(0, 3);
                // Only a missing file triggers creation; an existing file is used as is, with its
                // password assumed to match.
                if (!File.Exists(dbFile))
                {
                    // Copies the bundled template next to the executable, overwriting nothing
                    // since the target was just found missing.
                    File.Copy(System.Windows.Forms.Application.StartupPath + "\\Data\\archives.db", dbFile, true);
                    // The template's password is then reset to the per-site one, with the prefix
                    // passed as a second argument.
                    SqlLiteUtil.ReSetPWD(dbFile, password, ArchivesDbPasswordPrefix);
                }
                // The connection string carries the per-site password, so every open decrypts with
                // that value.
                result = string.Format("Data Source=" + dbFile + ";Password={0}", password);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获取档案数据库连接异常");
            }
            return result;
        }

        /// <summary>
        /// 分页查询本地档案库
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DataTable GetArchivesDataPage(string siteid, int pindex, int psize, int apptype, string searchcontent, string filtercontent, string starttime, string endtime, out int total)
        {
            // Returns null and total 0 on failure, so callers must check for null before reading
            // rows.
            DataTable result = null;
            total = 0;
            try
            {
                // Reads wait while a sync batch holds the writer lock, so a page query can stall
                // for the length of a batch.
                _logLocker.AcquireReaderLock(-1);
                string where = "";
                // The search text matches the visitor id exactly or name, phone, WeChat and QQ by
                // substring.
                if (!string.IsNullOrEmpty(searchcontent))
                {
                    where += " and (VISITOR=@searchcontent or CNAME like @searchlike or TEL like @searchlike or WEIXIN like @searchlike or QQ like @searchlike)";
                }
                // An apptype of 0 or less means all channels.
                if (apptype > 0)
                {
                    where += " and AppID=@apptype";
                }

                List<SQLiteParameter> sqllteparams = new List<SQLiteParameter>();
                // Filters arrive as a JSON array of objects with field, value and oper, each
                // appended as an AND condition with its own parameter.
                if (BelnoRix.IsNotEmpty(filtercontent))
                {
                    // A filter string that cannot be parsed is ignored here, keeping any
                    // conditions already added and running the query with the rest.
                    try
                    {
                        JArray filters = BelnoRix.ToJArray(filtercontent, true);
                        for (int i = 0; i < filters.Count; i++)
                        {
                            string field = BelnoRix.ToObjectString(filters[i]["field"]);
                            string value = BelnoRix.ToObjectString(filters[i]["value"]);
                            string oper = BelnoRix.ToObjectString(filters[i]["oper"]);
                            // Field names must be letters, digits or underscores, since they are
                            // concatenated into the SQL text rather than bound.
                            if (!Regex.IsMatch(field ?? "", @"^\w+$"))
                            {
                                continue;
                            }

                            // Named by array index, so names stay unique even when earlier entries
                            // are skipped.
                            string paraName = "@filter" + i;
                            // With an empty value, any operator from the list below is allowed and
                            // compared against an empty string; with a value, only = and like are
                            // accepted and other operators skip the entry.
                            if (string.IsNullOrEmpty(value))
                            {
                                // The whole operator must match one of the listed forms, ignoring
                                // case, before it is placed into the SQL text.
                                if (!Regex.IsMatch(oper ?? "", @"^(=|<>|!=|>|<|>=|<=|like|not like|is|is not)$", RegexOptions.IgnoreCase))
                                {
                                    continue;
                                }
                                where += " and " + field + " " + oper + " " + paraName;
                                sqllteparams.Add(new SQLiteParameter(paraName, (object)""));
                            }
                            else if (oper == "=")
                            {
                                where += " and " + field + "=" + paraName;
                                sqllteparams.Add(new SQLiteParameter(paraName, (object)value));
                            }
                            else if (oper == "like")
                            {
                                // REFERENCE holds a comma-separated list, so both sides are
                                // wrapped in commas to match whole items: a stored value a,bc
                                // becomes ,a,bc, which matches %,bc,% but not %,b,%.
                                if (field == "REFERENCE")
                                {
                                    where += " and (','||" + field + "||',') like " + paraName;
                                    sqllteparams.Add(new SQLiteParameter(paraName, (object)("%," + value + ",%")));
                                }
                                else
                                {
                                    where += " and " + field + " like " + paraName;
                                    // Other fields use a plain substring match: value 138 becomes
                                    // %138%.
                                    sqllteparams.Add(new SQLiteParameter(paraName, (object)("%" + value + "%")));
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }

                // These parameters are always bound, even when the matching condition was not
                // added to the WHERE text.
                sqllteparams.Add(new SQLiteParameter("@searchcontent", (object)searchcontent));
                sqllteparams.Add(new SQLiteParameter("@searchlike", (object)("%" + searchcontent + "%")));
                sqllteparams.Add(new SQLiteParameter("@apptype", (object)apptype));
                sqllteparams.Add(new SQLiteParameter("@starttime", (object)starttime));
                sqllteparams.Add(new SQLiteParameter("@endtime", (object)endtime));

                // Two statements share one WHERE: a page and a count; with psize 20 and pindex 3
                // the page is limit 20 offset 20*2, rows 41 to 60 by UPDATEDTIME descending. The
                // range compares UPDATEDTIME as text, so starttime and endtime must use the stored
                // date-time format.
                string sql = string.Format("select * from T_VisitorArchives where UPDATEDTIME>=@starttime and UPDATEDTIME<=@endtime {2} order by UPDATEDTIME desc limit {0} offset {0}*{1};select count(1) from T_VisitorArchives where UPDATEDTIME>=@starttime and UPDATEDTIME<=@endtime {2};", psize, pindex - 1, where);
                // Both statements run in one call and come back as two tables in the DataSet.
                DataSet ds = (DataSet)SqliteHelper.GetDataSet(GetArchivesDbConn(siteid), sql, CommandType.Text, sqllteparams.ToArray());
                if (ds != null && ds.Tables.Count > 0)
                {
                    result = ds.Tables[0];
                    // The second table holds the count of all rows matching the filters,
                    // independent of page size.
                    total = BelnoRix.ToInt(ds.Tables[1].Rows[0][0]);
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "取档案信息错误");
                // Reset explicitly so a half-filled result is never returned after an error.
                result = null;
                total = 0;
            }
            finally
            {
                // Released in finally; an exception before acquisition would also reach this
                // release.
                _logLocker.ReleaseReaderLock();
            }
            return result;
        }

        #region 使用档案数据库处理访客档案
        /// <summary>
        /// 根据档案编码从档案库中获取数据
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ModVisitorArchivesItem GetItemById(string siteid, string id)
        {
            // Null means no row with that id or a query failure; the caller cannot tell the two
            // apart.
            ModVisitorArchivesItem result = null;
            try
            {
                // Reader side of the shared lock, so lookups run alongside other reads but wait
                // for sync batches.
                _logLocker.AcquireReaderLock(-1);

                #region SQlite
                SQLiteParameter[] sqllteparams = new SQLiteParameter[]
                {
                        new SQLiteParameter("@id", (object)id)
                };
                // Matches the visitor id exactly and takes at most one row; the timestamp and
                // param columns are not selected, so the returned item leaves them unset.
                DataTable dt = (DataTable)SqliteHelper.GetDataTable(GetArchivesDbConn(siteid), "select VISITOR, CNAME, TEL, QQ, SEX, AGE, EMAIL, WEIXIN, REFERENCE, LastBaiduRefUrl, ADDRESS, GUISHU, COMMENT1, VISITORTYPE from T_VisitorArchives where VISITOR=@id limit 1", System.Data.CommandType.Text, sqllteparams);
                #endregion


                if (dt != null && dt.Rows.Count > 0)
                {
                    // Built only when a row exists; NULL columns come back through the BelnoRix
                    // converters rather than throwing.
                    var item = new ModVisitorArchivesItem();
                    item.ID = BelnoRix.ToObjectString(dt.Rows[0]["VISITOR"]);
                    item.Address = BelnoRix.ToObjectString(dt.Rows[0]["ADDRESS"]);
                    item.Age = BelnoRix.ToInt(dt.Rows[0]["AGE"]);
                    item.Email = BelnoRix.ToObjectString(dt.Rows[0]["EMAIL"]);
                    item.GuiShuOperator = BelnoRix.ToObjectString(dt.Rows[0]["GUISHU"]);
                    item.Mobile = BelnoRix.ToObjectString(dt.Rows[0]["TEL"]);
                    item.Name = BelnoRix.ToObjectString(dt.Rows[0]["CNAME"]);
                    item.QQ = BelnoRix.ToObjectString(dt.Rows[0]["QQ"]);
                    item.Remark = BelnoRix.ToObjectString(dt.Rows[0]["COMMENT1"]);
                    item.Sex = BelnoRix.ToIntZero(dt.Rows[0]["SEX"]);
                    item.Tag = BelnoRix.ToObjectString(dt.Rows[0]["REFERENCE"]);
                    item.VisitorType = BelnoRix.ToInt(dt.Rows[0]["VISITORTYPE"]);
                    item.WXCode = BelnoRix.ToObjectString(dt.Rows[0]["WEIXIN"]);
                    item.BaiduLingYinUrl = BelnoRix.ToObjectString(dt.Rows[0]["LastBaiduRefUrl"]);
                    result = item;
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "取档案信息错误");
            }
            finally
            {
                _logLocker.ReleaseReaderLock();
            }
            // Returns whatever was built before any exception, which is null unless the row was
            // fully mapped.
            return result;
        }
        #endregion

        /// <summary>
        /// 统计档案新增数据，并返回上一周期的档案总数
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="timetype">0按日 1按月 2按年</param>
        /// <param name="apptype"></param>
        /// <param name="searchcontent"></param>
        /// <param name="starttime"></param>
        /// <param name="endtime"></param>
        /// <param name="zuotiantotalcount"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DataTable GetDayUpData(string siteid, int timetype, int apptype, string searchcontent, string starttime, string endtime, out int zuotiantotalcount)
        {
            // Returns the per-period counts as a table and the prior-period total through the out
            // parameter, both left at null and 0 on failure.
            DataTable result = null;
            zuotiantotalcount = 0;
            try
            {
                // Reader side of the shared lock, held for both statements.
                _logLocker.AcquireReaderLock(-1);
                string where = "";
                // Same search and channel filters as GetArchivesDataPage, so the two views count
                // the same visitors.
                if (!string.IsNullOrEmpty(searchcontent))
                {
                    where += " and (VISITOR=@searchcontent or CNAME like @searchlike or TEL like @searchlike or WEIXIN like @searchlike or QQ like @searchlike)";
                }
                if (apptype > 0)
                {
                    where += " and AppID=@apptype";
                }

                // The comparison period defaults to the whole calendar day before starttime, from
                // 00:00:00 to 23:59:59.
                DateTime lastTime = BelnoRix.ToDateTime(starttime).AddDays(-1d);
                string laststart = BelnoRix.ToDateTimeFormat_YMD_String(lastTime) + " 00:00:00";
                string lastend = BelnoRix.ToDateTimeFormat_YMD_String(lastTime) + " 23:59:59";
                // Default timetype 0 groups new rows by the hour of CREATEDTIME, giving up to 24
                // rows named 00 to 23; hours with no rows are absent, not zero.
                string sql = string.Format("select strftime('%H', CREATEDTIME) as timename, count(1) as total from T_VisitorArchives where CREATEDTIME>=@starttime and CREATEDTIME<=@endtime {0} group by timename order by timename;select count(1) from T_VisitorArchives where CREATEDTIME>=@laststart and CREATEDTIME<=@lastend {0};", where);
                // Timetype 1 groups by calendar day; the comparison range stays the single day
                // before starttime.
                if (timetype == 1)
                {
                    laststart = BelnoRix.ToDateTimeFormat_YMD_String(lastTime) + " 00:00:00";
                    sql = string.Format("select strftime('%Y-%m-%d', CREATEDTIME) as timename, count(1) as total from T_VisitorArchives where CREATEDTIME>=@starttime and CREATEDTIME<=@endtime {0} group by timename order by timename;select count(1) from T_VisitorArchives where CREATEDTIME>=@laststart and CREATEDTIME<=@lastend {0};", where);
                }
                else if (timetype == 2)
                {
                    // Timetype 2 compares with the whole previous calendar year, from its first to
                    // its last day.
                    lastTime = BelnoRix.ToDateTime(starttime).AddYears(-1);
                    laststart = BelnoRix.ToDateTimeFormat_Y_String(lastTime) + "-01-01 00:00:00";
                    lastend = BelnoRix.ToDateTimeFormat_Y_String(lastTime) + "-12-31 23:59:59";
                    // Yearly view groups by month number, 01 to 12, again omitting months with no
                    // rows.
                    sql = string.Format("select strftime('%m', CREATEDTIME) as timename, count(1) as total from T_VisitorArchives where CREATEDTIME>=@starttime and CREATEDTIME<=@endtime {0} group by timename order by timename;select count(1) from T_VisitorArchives where CREATEDTIME>=@laststart and CREATEDTIME<=@lastend {0};", where);
                }

                // All seven parameters are bound whether or not the WHERE text uses them.
                SQLiteParameter[] sqllteparams = new SQLiteParameter[]
                {
                    new SQLiteParameter("@searchcontent", (object)searchcontent),
                    new SQLiteParameter("@searchlike", (object)("%" + searchcontent + "%")),
                    new SQLiteParameter("@apptype", (object)apptype),
                    new SQLiteParameter("@starttime", (object)starttime),
                    new SQLiteParameter("@endtime", (object)endtime),
                    new SQLiteParameter("@laststart", (object)laststart),
                    new SQLiteParameter("@lastend", (object)lastend)
                };
                // Both statements run in one call; the first table holds the grouped counts and
                // the second the prior-period count.
                DataSet ds = (DataSet)SqliteHelper.GetDataSet(GetArchivesDbConn(siteid), sql, CommandType.Text, sqllteparams);
                if (ds != null && ds.Tables.Count > 0)
                {
                    result = ds.Tables[0];
                    // The count of records created in the prior period, filtered like the main
                    // query.
                    zuotiantotalcount = BelnoRix.ToInt(ds.Tables[1].Rows[0][0]);
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "取档案信息错误");
                // Only the table is reset on error; the out count keeps whatever was set before
                // the exception.
                result = null;
            }
            finally
            {
                // Released in finally so a failed statistics query does not block later sync
                // writes.
                _logLocker.ReleaseReaderLock();
            }
            return result;
        }

    }
}
