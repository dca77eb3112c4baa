/*
 * Keeps each site's quick replies in a per-site, per-user, per-language text file under the local
 * data folder, and in the in-memory SwtQuickList pool. DownLoadQuickFromServer fetches the full
 * set from the task's host, rebuilds the pool entries for that site and user, rewrites the file
 * and stamps its write time with the server's ticks, which GetQuickLocalPathTicks later reads
 * back. ReadQuickFromFile fills the pool from that file instead, and GetQuickFromServer parses the
 * same response into a detached list. GetCurrentQuick resolves which site and user to show,
 * filters the pool, and triggers one download when nothing matches. File removals try
 * DeleteToRecycleBin first and fall back to a permanent delete, while FixErrorData patches a JSON
 * copy with placeholder parent groups.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq.Expressions;
using EllaTec.Properties;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Http;
using EllaTec.Codes.Pool;
using EllaTec.Codes.DingZhi;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 快捷回复数据访问
    /// (本地数据文件)
    /// </summary>
    public partial class DaoSwtQuick
    {
        #region 公共部分

        /// <summary>
        /// 获取快捷回复的本地文件路径
        /// </summary>
        /// <param name="siteid">sn</param>
        /// <param name="userid">当前登录的账户名</param>
        /// <returns></returns>
        private static string GetQuickLocalPath(string siteid, string userid)
        {
            try
            {
                // The resulting layout is
                // LocalDataPath\siteid\SwtQuick\quick-siteid-userid-lng.imqrd, where the language
                // part is whatever LanguageUtil.CheckLngKey returns for the saved setting. The
                // folder is created here, so every caller that only asks for the path also gets
                // the directory.
                string rtn = SystemPara.LocalDataPath;
                string quickPath = rtn + "\\" + siteid + "\\SwtQuick\\";
                if (!Directory.Exists(quickPath)) Directory.CreateDirectory(quickPath);
                quickPath += "quick-" + siteid + "-" + userid + "-" + LanguageUtil.CheckLngKey(Settings.Default.lng) + ".imqrd";

                //旧位置的快捷回复文件移到新位置
                rtn += "\\quick-" + siteid + "-" + userid + "-" + LanguageUtil.CheckLngKey(Settings.Default.lng) + ".imqrd";
                // A file with the same name lying directly under LocalDataPath, outside the site
                // folder, is copied over the new path with overwrite and then removed. This check
                // runs on every call, so the first lookup that finds such a file moves it.
                if (File.Exists(rtn))
                {
                    File.Copy(rtn, quickPath, true);
                    if (!DeleteToRecycleBin(rtn))
                    {
                        File.Delete(rtn);
                    }
                }

                // Collapses the doubled dash left by an empty userid: site S1, userid "" and key
                // zh give quick-S1--zh.imqrd, which is returned as quick-S1-zh.imqrd. The
                // replacement applies to the whole path, while the flat-folder name checked above
                // is not collapsed.
                return quickPath.Replace("--", "-");
            }
            catch (Exception ex)
            {
                // Any failure, such as invalid path characters or a locked file, yields an empty
                // string. DownLoadQuickFromServer and ReadQuickFromFile stop on it, while
                // RemoveQuickFile and GetQuickLocalPathTicks pass it to File.Exists, which returns
                // false for an empty path.
                ErrorLog.AddErrorLog(ex, "DaoSwtQuick/GetQuickLocalPath");
                return "";
            }
        }

        /// <summary>
        /// 删除快捷回复文件
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        public static void RemoveQuickFile(string siteid, string userid)
        {
            try
            {
                var quickFile = GetQuickLocalPath(siteid, userid);
                if (File.Exists(quickFile))
                {
                    // The recycle bin is tried first. A false result, meaning the file is gone or
                    // the move threw, falls back to a permanent delete.
                    if (!DeleteToRecycleBin(quickFile))
                    {
                        File.Delete(quickFile);
                    }
                }
            }
            catch (Exception ex) { ErrorLog.AddErrorLog(ex, $"DaoSwtQuick-RemoveQuickFile 删除快捷回复文件失败siteid{siteid} userid{userid}"); }
        }

        /// <summary>
        /// 获取快捷回复文件的修改时间
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="loginname"></param>
        /// <returns></returns>
        public static long GetQuickLocalPathTicks(string siteid, string loginname)
        {
            string filePath = "";
            filePath = GetQuickLocalPath(siteid, loginname);
            bool isExist = File.Exists(filePath);
            // DownLoadQuickFromServer sets the file's write time from the ServerTimeTicks header,
            // so this returns the server's timestamp of the last download rather than the local
            // save time. A missing file gives 0.
            return (isExist ? File.GetLastWriteTimeUtc(filePath).Ticks : 0);
        }

        #endregion

        #region 网络部分

        /// <summary>
        /// 从服务器下载
        /// </summary>
        /// <param name="para"></param>
        public static void DownLoadQuickFromServer(object para)
        {
            try
            {
                // para arrives as object and is cast to JObject, and any other type throws into
                // the catch. The keys here are lowercase, unlike the keys ReadQuickFromFile reads.
                JObject jPara = (JObject)para;
                string paraSiteId = BelnoRix.ToObjectString(jPara["siteid"]);
                string paraDataType = BelnoRix.ToObjectString(jPara["datatype"]);
                string paraUserType = BelnoRix.ToObjectString(jPara["usertype"]);
                string paraUserId = BelnoRix.ToObjectString(jPara["userid"]);
                bool paraIsTimingTask = BelnoRix.ToBool(jPara["IsTimingTask"]);
                string local = GetQuickLocalPath(paraSiteId, paraUserId);
                if (BelnoRix.IsEmpty(local)) return;
                // The existing file is removed before the task lookup and the request. When the
                // task is missing, no stream comes back, or the body is empty, the user is
                // therefore left without a local file until a later download succeeds.
                if (File.Exists(local))
                {
                    if (!DeleteToRecycleBin(local))
                    {
                        File.Delete(local);
                    }
                }

                ModSwtPoolSyncItem task = EllaTec.Codes.Pool.AsApplication.SwtTaskList.Get(paraSiteId, paraDataType);

                if (task == null || BelnoRix.IsEmpty(task.SiteId)) return;
                StreamReader stream = null;
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("sncode", task.SN);
                // ot carries the site id minus its first three characters, so S01234 becomes 234;
                // an id shorter than three characters throws into the catch. UpdateTicks is fixed
                // at 0, and the SN travels as a POST key.
                stream = http.GetUrlStream(task.Host + "/api/client/loaddata?" + task.GetCdnQuery() + "&ot=" + paraSiteId.Remove(0, 3) + "&ut=" + paraUserType + "&UpdateTicks=" + 0 + "&userid=" + paraUserId + "&lng=" + Settings.Default.lng);
                long pTicks = 0;
                if (stream != null)
                {
                    // The server's ticks are captured from the response header here and applied as
                    // the file's write time once the file is written.
                    pTicks = BelnoRix.ToLong(http.Headers["ServerTimeTicks"]);
                    MemoryStream dataStream = (MemoryStream)http.jieya_Stream(stream, false);
                    // An empty body leaves the pool untouched, and no new file is written.
                    if (dataStream.Length > 0)
                    {

                        // The field separator is a space. Every field written below passes through
                        // HttpUtility.UrlEncode, which turns spaces into '+', so no written field
                        // holds a raw space.
                        Char chrTabulator = ' ';
                        string line;

                        StreamWriter w = File.CreateText(local);
                        StreamReader br = new StreamReader(dataStream);
                        // Pool entries for this site and user are dropped only once a non-empty
                        // body is in hand, and the loop below then rebuilds them from the
                        // response.
                        EllaTec.Codes.Pool.AsApplication.SwtQuickList.RemoveBySiteId(paraSiteId, paraUserId);
                        while ((line = br.ReadLine()) != null)
                        {

                            string[] value = line.Split(chrTabulator);
                            // A line needs at least eight fields, and shorter lines are skipped.
                            // Field 3 is never read, so the Code written back below is whatever
                            // the fresh item holds.
                            if (value.Length > 7)
                            {
                                ModSwtQuickItem item = new ModSwtQuickItem();
                                item.SiteId = paraSiteId;
                                item.ID = (BelnoRix.ToInt(HttpUtility.UrlDecode(value[0])));
                                item.Title = (HttpUtility.UrlDecode(value[1]));
                                // An empty parent field marks a root node, which is stored as -1.
                                if (value[2] != "") item.ParentId = BelnoRix.ToInt(HttpUtility.UrlDecode(value[2])); else item.ParentId = -1;
                                item.ParentIdNew = item.ParentId;
                                if (value[4] != "") item.Modifiers = BelnoRix.ToInt(HttpUtility.UrlDecode(value[4]));
                                if (value[5] != "") item.Keys = BelnoRix.ToInt(HttpUtility.UrlDecode(value[5]));
                                item.Html = HttpUtility.UrlDecode(value[6]);
                                if (value[7] != "")
                                    item.Level = BelnoRix.ToInt(HttpUtility.UrlDecode(value[7]));
                                // An item with empty Html is still kept and added, but its
                                // ParentIdNew is set to -1 while ParentId keeps the server value.
                                if (string.IsNullOrEmpty(item.Html))//已删除
                                {
                                    item.ParentIdNew = -1;
                                }
                                item.BelongToUser = paraUserId;

                                EllaTec.Codes.Pool.AsApplication.SwtQuickList.Add(item);
                                // Each line is written back in the same eight-field order (id,
                                // title, parent, code, modifiers, keys, html, level), so
                                // ReadQuickFromFile parses it with identical rules. An empty
                                // parent is written out as -1.
                                string newline = HttpUtility.UrlEncode(item.ID.ToString());
                                newline += chrTabulator + HttpUtility.UrlEncode(item.Title);
                                newline += chrTabulator + HttpUtility.UrlEncode(item.ParentId.ToString());
                                newline += chrTabulator + HttpUtility.UrlEncode(item.Code);
                                newline += chrTabulator + HttpUtility.UrlEncode(item.Modifiers.ToString());
                                newline += chrTabulator + HttpUtility.UrlEncode(item.Keys.ToString());
                                newline += chrTabulator + HttpUtility.UrlEncode(item.Html);
                                newline += chrTabulator + HttpUtility.UrlEncode(item.Level.ToString());
                                w.WriteLine(newline);
                            }
                        }
                        br.Close();
                        dataStream.Close();
                        w.Flush();
                        w.Close();

                        // The stamp is applied after the writer is closed, so no later write from
                        // it can change the time again.
                        File.SetLastWriteTimeUtc(local, new DateTime(pTicks));
                    }
                }

                if (stream != null)
                {
                    stream.Close();
                }
                // When the logger is active, the whole pool across all sites is serialized into
                // the developer log after each download.
                if (TimestampHelper.IsLoggerActivity())
                    CustomLog.AddDevLog(CustomLog.LogChannel.快捷回复, "DownLoadQuickFromServer " + Newtonsoft.Json.JsonConvert.SerializeObject(EllaTec.Codes.Pool.AsApplication.SwtQuickList.GetList()));
            }
            catch (Exception ex) { ErrorLog.AddErrorLog(ex, $"DaoSwtQuick-DownLoadQuickFromServer"); }
            finally
            {

            }
        }

        /// <summary>
        /// 从服务器返回List
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static List<ModSwtQuickItem> GetQuickFromServer(object para)
        {
            try
            {
                // This sends the same request and uses the same line parsing as
                // DownLoadQuickFromServer, but the items go only into a new list. The pool and the
                // local file are left alone.
                JObject jPara = (JObject)para;
                string paraSiteId = BelnoRix.ToObjectString(jPara["siteid"]);
                string paraDataType = BelnoRix.ToObjectString(jPara["datatype"]);
                string paraUserType = BelnoRix.ToObjectString(jPara["usertype"]);
                string paraUserId = BelnoRix.ToObjectString(jPara["userid"]);
                bool paraIsTimingTask = BelnoRix.ToBool(jPara["IsTimingTask"]);
                ModSwtPoolSyncItem task = EllaTec.Codes.Pool.AsApplication.SwtTaskList.Get(paraSiteId, paraDataType);
                if (task == null || BelnoRix.IsEmpty(task.SiteId)) return null;
                StreamReader stream = null;
                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("sncode", task.SN);
                stream = http.GetUrlStream(task.Host + "/api/client/loaddata?" + task.GetCdnQuery() + "&ot=" + paraSiteId.Remove(0, 3) + "&ut=" + paraUserType + "&UpdateTicks=" + 0 + "&userid=" + paraUserId + "&lng=" + Settings.Default.lng);
                long pTicks = 0;
                List<ModSwtQuickItem> currentList = null;
                if (stream != null)
                {
                    // The method returns null when the task is missing, when no stream comes back,
                    // or when anything throws. It returns an empty list for an empty body, and
                    // otherwise one item per line that has at least eight fields.
                    currentList = new List<ModSwtQuickItem>();
                    pTicks = BelnoRix.ToLong(http.Headers["ServerTimeTicks"]);
                    MemoryStream dataStream = (MemoryStream)http.jieya_Stream(stream, false);
                    if (dataStream.Length > 0)
                    {

                        Char chrTabulator = ' ';
                        string line;
                        StreamReader br = new StreamReader(dataStream);
                        while ((line = br.ReadLine()) != null)
                        {

                            string[] value = line.Split(chrTabulator);
                            if (value.Length > 7)
                            {
                                ModSwtQuickItem item = new ModSwtQuickItem();
                                item.SiteId = paraSiteId;
                                item.ID = (BelnoRix.ToInt(HttpUtility.UrlDecode(value[0])));
                                item.Title = (HttpUtility.UrlDecode(value[1]));
                                if (value[2] != "") item.ParentId = BelnoRix.ToInt(HttpUtility.UrlDecode(value[2])); else item.ParentId = -1;
                                item.ParentIdNew = item.ParentId;
                                if (value[4] != "") item.Modifiers = BelnoRix.ToInt(HttpUtility.UrlDecode(value[4]));
                                if (value[5] != "") item.Keys = BelnoRix.ToInt(HttpUtility.UrlDecode(value[5]));
                                item.Html = HttpUtility.UrlDecode(value[6]);
                                if (value[7] != "")
                                    item.Level = BelnoRix.ToInt(HttpUtility.UrlDecode(value[7]));
                                if (string.IsNullOrEmpty(item.Html))//已删除
                                {
                                    item.ParentIdNew = -1;
                                }
                                item.BelongToUser = paraUserId;

                                currentList.Add(item);
                            }
                        }
                        br.Close();
                        dataStream.Close();
                    }
                }

                if (stream != null)
                {
                    stream.Close();
                }
                return currentList;
            }
            catch (Exception ex) { ErrorLog.AddErrorLog(ex, $"DaoSwtQuick-DownLoadQuickFromServer"); return null; }
            finally
            {

            }
        }

        #endregion

        #region 本地部分

        /// <summary>
        /// 从本地读取
        /// </summary>
        /// <param name="para"></param>
        public static void ReadQuickFromFile(object para)
        {
            try
            {
                JObject jPara = (JObject)para;
                // Its one caller, DaoSwtServer.InitLoginData, hands on the seat as "siteId"/"userId" and the quick
                // replies' owner as "quickUserId" ("" for the site's shared ones).
                string paraSiteId = BelnoRix.ToObjectString(jPara["siteId"]);
                // The userId value serves as the datatype in the task lookup, while quickUserId
                // chooses the file and becomes BelongToUser on every item.
                string paraDataType = BelnoRix.ToObjectString(jPara["userId"]);
                string paraUserId = BelnoRix.ToObjectString(jPara["quickUserId"]);
                string local = GetQuickLocalPath(paraSiteId, paraUserId);
                if (BelnoRix.IsEmpty(local)) return;

                ModSwtPoolSyncItem task = EllaTec.Codes.Pool.AsApplication.SwtTaskList.Get(paraSiteId, paraDataType);

                // Without a matching task nothing is loaded, even if the file exists.
                if (task == null || string.IsNullOrEmpty(task.SiteId)) return;
                // A missing file makes File.OpenText throw FileNotFoundException, which the catch
                // only logs, so the pool stays as it was.
                StreamReader br = File.OpenText(local);
                string line;
                Char chrTabulator = ' ';
                while ((line = br.ReadLine()) != null)
                {

                    string[] value = line.Split(chrTabulator);
                    if (value.Length > 7)
                    {
                        ModSwtQuickItem item = new ModSwtQuickItem();
                        item.SiteId = paraSiteId;

                        item.ID = (BelnoRix.ToInt(HttpUtility.UrlDecode(value[0])));
                        item.Title = (HttpUtility.UrlDecode(value[1]));
                        if (value[2] != "") item.ParentId = BelnoRix.ToInt(HttpUtility.UrlDecode(value[2])); else item.ParentId = -1;
                        item.ParentIdNew = item.ParentId;
                        if (value[4] != "") item.Modifiers = BelnoRix.ToInt(HttpUtility.UrlDecode(value[4]));
                        if (value[5] != "") item.Keys = BelnoRix.ToInt(HttpUtility.UrlDecode(value[5]));
                        item.Html = HttpUtility.UrlDecode(value[6]);
                        if (value[7] != "")
                            item.Level = BelnoRix.ToInt(HttpUtility.UrlDecode(value[7]));
                        if (BelnoRix.IsEmpty(item.Html))//已删除
                        {
                            item.ParentIdNew = -1;
                        }
                        item.BelongToUser = paraUserId;

                        // Items are added without first removing this site and user's existing
                        // pool entries, unlike the download path.
                        EllaTec.Codes.Pool.AsApplication.SwtQuickList.Add(item);
                    }
                }
                br.Close();
            }
            catch (Exception ex) { ErrorLog.AddErrorLog(ex, $"DaoSwtQuick-ReadQuickFromFile"); }
            finally
            {

            }
        }

        /// <summary>
        /// 获取快捷回复列表
        /// 如果快捷回复的userid为空，则取出的时候 将userid设置为默认
        /// id为空时 取设置中的默认账户
        /// </summary>
        /// <param name="id">sn</param>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public static List<ModSwtQuickItem> GetCurrentQuick(string id, out string siteid, out string userid)
        {
            // These values are copied to the out parameters after the catch, so callers receive
            // whatever was resolved even when a later step throws.
            string pSiteId = "";
            string pUserId = "";
            List<ModSwtQuickItem> returnList = new List<ModSwtQuickItem>();
            try
            {
                //读取设置中的默认商户账户
                JArray jarray = BelnoRix.ToJArray(EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.Others_Default_QuickReplayInfo, true);
                // With no id, the settings entry whose IsDefault is "1" picks both site and user.
                // If no entry is marked, both stay empty and the first-task fallback below
                // applies.
                if (BelnoRix.IsEmpty(id))
                {
                    for (int i = 0; i < jarray.Count; i++)
                    {
                        if (jarray[i]["IsDefault"].ToString() == "1")
                        {
                            pSiteId = jarray[i]["siteid"].ToString();
                            pUserId = jarray[i]["datatype"].ToString();
                            break;
                        }
                    }
                }
                else
                {
                    // id is treated as a site id when the task list knows it. Otherwise it is used
                    // as a chat item key, and that item's AppID and AppUserId are used.
                    var isSiteId = EllaTec.Codes.Pool.AsApplication.SwtTaskList.GetList().Select(o => o.SiteId).ToList().Contains(id);
                    if (!isSiteId)
                    {
                        var chatItem = EllaTec.Codes.Pool.AsApplication.ChatList.GetChatItem(id);
                        if (chatItem != null)
                        {
                            pSiteId = chatItem.AppID;
                            pUserId = chatItem.AppUserId;
                        }
                    }
                    else
                    {
                        //商家账户的处理
                        pSiteId = id;
                    }
                    // A settings entry for the resolved site overrides the user, including one
                    // taken from the chat item. The first matching entry wins.
                    for (int i = 0; i < jarray.Count; i++)
                    {
                        if (jarray[i]["siteid"].ToString() == pSiteId)
                        {
                            pUserId = jarray[i]["datatype"].ToString();
                            break;
                        }
                    }

                }

                // When either part is still empty, both are replaced by the first task's values.
                // With no tasks, they stay as they were and the query below runs with them.
                if (BelnoRix.IsEmpty(pSiteId) || BelnoRix.IsEmpty(pUserId))
                {
                    var tempSwtList = EllaTec.Codes.Pool.AsApplication.SwtTaskList.GetList();
                    if (tempSwtList.Count > 0)
                    {
                        pSiteId = tempSwtList[0].SiteId;
                        pUserId = tempSwtList[0].UserID;
                    }
                }
                bool isDownTry = false;
                // The loop makes at most two passes. It queries the pool, and if nothing matches
                // it downloads once and queries again. After that download the loop ends even if
                // the list is still empty.
                while (true)
                {
                    // Pool entries with ID -1 never match.
                    Expression<Func<ModSwtQuickItem, bool>> whereExp = r => r.SiteId == pSiteId && r.ID != -1;
                    // When NID95408643BusinessUtil.IsQuickCydaRia is true for the site, items with
                    // an empty BelongToUser also match, alongside the resolved user's own items.
                    if (EllaTec.Codes.DingZhi.NID95408643BusinessUtil.IsQuickCydaRia(pSiteId))
                    {
                        whereExp = whereExp.And(r => r.BelongToUser == pUserId || BelnoRix.IsEmpty(r.BelongToUser));
                    }
                    else
                    {
                        // Items for the default account are stored with an empty BelongToUser,
                        // because the download sends userid "" for usertype master. The defId
                        // account is therefore mapped to "" here.
                        // defId stands nowhere (the default account's id): whereExp = whereExp.And(r => r.BelongToUser == (pUserId == defId ? "" : pUserId));
                        whereExp = whereExp.And(r => r.BelongToUser == pUserId);
                    }

                    returnList = EllaTec.Codes.Pool.AsApplication.SwtQuickList.GetListByWhere(whereExp);
                    if (returnList.Count != 0 || isDownTry) break;
                    // The request built here is the same as DownLoadQuick's: an empty datatype and
                    // usertype "skill" with the resolved user.
                    JObject jPara = new JObject();
                    jPara["siteid"] = pSiteId;
                    jPara["datatype"] = "";
                    // defId stands nowhere (the default account's id): if (pUserId == defId)
                    // {
                        // jPara.Add("usertype", "master");
                        // jPara.Add("userid", "");
                    // }
                    // else
                    {
                        jPara.Add("usertype", "skill");
                        jPara.Add("userid", pUserId);
                    }
                    // The download rebuilds the pool entries for this site and user, and the next
                    // pass reads them.
                    DownLoadQuickFromServer(jPara);
                    isDownTry = true;
                }

            }
            catch (Exception ex) { ErrorLog.AddErrorLog(ex, $"DaoSwtQuick-GetCurrentQuick 获取常用语错误"); }
            siteid = pSiteId;
            userid = pUserId;
            return returnList;
        }
        #endregion


        #region 数据有issue,补全缺失的父级分组
        /// <summary>
        /// 修复服务器返回的快捷回复数据,返回值: 是否修复了数据
        /// </summary>
        /// <param name="jarray"></param>
        /// <returns></returns>
        public static Boolean FixErrorData(JArray jarray)
        {
            var isFixedData = false;

            try {
                // Placeholders are collected in a separate array and appended only after the loop,
                // because adding to jarray while the foreach enumerates it would throw.
                var missingParents = new JArray();
                foreach (var item in jarray)
                {
                    // The (int) cast throws when pid is missing or not numeric. The catch then
                    // logs it and returns false, since appending only happens after the loop.
                    var pid = (int)item["pid"];
                    var aimNode = jarray.FirstOrDefault(x => x["id"].ToString() == pid.ToString());
                    var newNode = missingParents.FirstOrDefault(x => x["id"].ToString() == pid.ToString());
                    // An item is skipped when pid is 0 or negative (a root), when any node already
                    // has that id, or when a placeholder for it already exists. Ids are compared
                    // as strings, so 5 and "5" match. For example, three items with pid 7 and no
                    // node 7 yield one placeholder with id 7.
                    if (aimNode != null || newNode != null || pid <= 0) continue;

                    var parentNode = new JObject();
                    parentNode["id"] = pid;
                    parentNode["title"] = "分组" + pid.ToString();
                    // Each placeholder becomes a root group, with pid and pidnew -1 and level 0,
                    // titled from the missing id, for example 分组7.
                    parentNode["pid"] = -1;
                    parentNode["pidnew"] = -1;
                    parentNode["html"] = null;
                    parentNode["level"] = 0;
                    parentNode["keys"] = 0;
                    parentNode["code"] = "";
                    parentNode["modifiers"] = 0;
                    // siteid, belongtouser and ismine are copied from the first child that
                    // referenced the missing parent.
                    parentNode["siteid"] = item["siteid"];
                    parentNode["belongtouser"] = item["belongtouser"];
                    parentNode["ismine"] = item["ismine"];
                    missingParents.Add(parentNode);
                }
                if (missingParents.Count > 0)
                {
                    isFixedData = true;
                    foreach (var item in missingParents) jarray.Add(item);
                }
            }
            catch (Exception ex) {
                ErrorLog.AddLog("修复常用语错误: " + ex.ToString());
            }
            return isFixedData;
        }
        #endregion

        #region 删除文件放到回收站
        /// <summary>
        /// 删除文件到回收站
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool DeleteToRecycleBin(string filePath)
        {
            try
            {
                // Returns false without attempting anything when the file is absent.
                var isExist = File.Exists(filePath);
                if (isExist)
                {
                    // Uses the VisualBasic FileSystem API, which can move the file to the recycle
                    // bin, and may show an error dialog because of OnlyErrorDialogs. Any exception
                    // is logged and becomes false, so callers fall back to File.Delete.
                    Microsoft.VisualBasic.FileIO.FileSystem.DeleteFile(filePath, Microsoft.VisualBasic.FileIO.UIOption.OnlyErrorDialogs,
                    Microsoft.VisualBasic.FileIO.RecycleOption.SendToRecycleBin);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, $"删除失败:{filePath}");
                return false;
            }
        }
        #endregion
    }
}

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtQuick
    {
        /// <summary>
        /// Downloads a seat's quick replies at login when the server has a newer version than the local file
        /// (DaoSwtServer.InitLoginData): the same request that GetCurrentQuick makes for a seat ("skill" user). It stood in no piece.
        /// </summary>
        public static void DownLoadQuick(string siteId, string userId)
        {
            // DownLoadQuickFromServer deletes the existing local file before requesting, so this
            // call replaces the stored replies rather than merging with them.
            JObject jPara = new JObject();
            jPara["siteid"] = siteId;
            jPara["datatype"] = "";
            jPara.Add("usertype", "skill");
            jPara.Add("userid", userId);
            DownLoadQuickFromServer(jPara);
        }
    }
}
