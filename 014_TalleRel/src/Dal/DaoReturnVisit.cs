/*
 * Wraps a remote return-visit service for the desktop client: each public method parses a JSON
 * parameter string, adds the current SystemPara.Siteid, posts it to a backend endpoint through
 * HttpUtil.SendHttpPost and reshapes the reply into a new JSON string with "success" and "error"
 * plus, for some methods, "list" and "total". Query and QuerySubscribe also fill each returned
 * list entry with mobile, nickname and wechatcode read from the local clients SQLite database,
 * holding LockHistoryClass's flag while the file is open. Each method catches exceptions itself
 * and logs them through MyDebug, so callers get a JSON string back and never an exception;
 * "success" stays false unless the backend reported success. The methods share no state except
 * SystemPara, and GetAboutToExpireFormIdClient writes SystemPara.BisIfShowHongDian.
 */
using System;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using System.Text;
using TalleRel.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Data.SQLite;
using TalleRel.Model;

namespace TalleRel.Dal
{
    /// <summary>
    /// Stateless set of static calls; each result is a serialized JObject rather than a typed
    /// object, so callers read fields such as "success" and "list" by name.
    /// </summary>
    public class DaoReturnVisit
    {
        /// <summary>
        /// 获取回访列表
        /// </summary>
        /// <param name="para"></param>
        /// parabyname,startdate,enddate,sortdate,desc,usercode,pagesize,page
        /// <returns></returns>
        public static string Query(string para)
        {
            // These defaults are what the caller receives when parsing or the request fails early:
            // success false, an empty list and an empty total.
            JObject dataInfor = new JObject();
            string error = "";
            bool success = false;
            JArray list = new JArray();
            string total = "";
            try
            {
                JObject p = (JObject)JObject.Parse(para);
                // The site id is added here, so the caller's JSON must not already contain
                // "siteid", because JObject.Add throws on a duplicate key and the call ends in the
                // catch below.
                p.Add("siteid", SystemPara.Siteid);
                string url = "https://backend.example/api/ReturnVisit.ashx?action=query";
                string ret = HttpUtil.SendHttpPost(url, p.ToString());
                // An empty reply from the HTTP helper is treated as a timeout and turned into an
                // exception, so the catch puts that message into "error".
                if (ret.Length == 0)
                {
                    throw new Exception("初始化数据超时");
                }
                JObject dataDic = (JObject)JObject.Parse(ret);
                error = dataDic["error"].ToString();
                // bool.Parse accepts the "True"/"False" text that a JSON boolean token produces,
                // and it throws if the reply has no such flag.
                success = bool.Parse(dataDic["success"].ToString());

                // The list is parsed before success is checked, so when the backend reports
                // failure its list is still passed back unchanged, without local client details.
                list = (JArray)JArray.Parse(dataDic["list"].ToString());
                if (success)
                {
                    StringBuilder idlst = new StringBuilder();
                    // Builds one named placeholder per list entry; for three entries idlst becomes
                    // "@cid0,@cid1,@cid2," and an empty list leaves it empty, which skips the
                    // database step entirely.
                    for (int i = 0; i < list.Count; i++)
                    {
                        idlst.Append("@cid" + i + ",");
                    }
                    JArray clistA = new JArray();
                    if (idlst.Length > 0)
                    {
                        SQLiteConnection conn1 = null;
                        try
                        {
                            // The lock flag is taken before the database file is opened and is
                            // released in the finally block, so it is given back even when opening
                            // or querying throws.
                            LockHistoryClass.LockFlagEnter();
                            string clientsDbFilePath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);
                            conn1 = new SQLiteConnection("data source=" + clientsDbFilePath);
                            conn1.Open();
                            SQLiteCommand cmd1 = new SQLiteCommand(conn1);
                            // The trailing comma is cut off, giving "where cid in
                            // (@cid0,@cid1,@cid2)"; only placeholder names go into the SQL text,
                            // and the cid values are bound as parameters below.
                            cmd1.CommandText = "select * from tb_clients where cid in (" + idlst.ToString().Substring(0, idlst.Length - 1) + ")";
                            for (int i = 0; i < list.Count; i++)
                            {
                                // Parameter i is bound to the cid of list entry i, so placeholder
                                // names and list order must stay in step with the loop that built
                                // idlst.
                                cmd1.Parameters.AddWithValue("@cid" + i, list[i]["cid"].ToString());
                            }
                            SQLiteDataReader dr1 = cmd1.ExecuteReader();

                            // Every matching row becomes a small JObject with the four copied
                            // columns, which the merge loop below uses to find entries by cid.
                            while (dr1.Read())
                            {
                                JObject onerow = new JObject();
                                onerow.Add("cid", dr1["cid"].ToString());
                                onerow.Add("mobile", dr1["mobile"].ToString());
                                onerow.Add("nickname", dr1["nickname"].ToString());
                                onerow.Add("wechatcode", dr1["wechatcode"].ToString());
                                clistA.Add(onerow);
                            }

                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            if (conn1 != null)
                            {
                                conn1.Close();
                            }
                            LockHistoryClass.LockFlagExit();
                        }
                    }
                    // The merge compares cid text for every list entry against every local row, so
                    // the cost is list count times row count; if several rows share a cid, the
                    // last one read wins.
                    for (int i = 0; i < list.Count; i++)
                    {
                        for (int j = 0; j < clistA.Count; j++)
                        {
                            if (list[i]["cid"].ToString().Equals(clistA[j]["cid"].ToString()))
                            {
                                // The entry is re-parsed into a separate JObject, the three fields
                                // are set or overwritten on it, and it then replaces the original
                                // slot in the list.
                                JObject dd3 = (JObject)JObject.Parse(list[i].ToString());
                                dd3["mobile"] = clistA[j]["mobile"].ToString();
                                dd3["nickname"] = clistA[j]["nickname"].ToString();
                                dd3["wechatcode"] = clistA[j]["wechatcode"].ToString();
                                list[i] = dd3;
                            }
                        }
                    }
                }
                // "total" is read whether or not the backend reported success; if the key is
                // missing, the exception is caught after success and list are already set, so they
                // are still returned with "error" holding the exception message.
                total = dataDic["total"].ToString();
            }
            catch (Exception ex)
            {
                error = ex.Message;
                MyDebug.debug(ex);
            }

            // The response always has the same four keys, and total stays a string here, unlike
            // GetAboutToExpireFormIdClient, which returns it as an integer.
            dataInfor.Add("success", success);
            dataInfor.Add("list", list);
            dataInfor.Add("error", error);
            dataInfor.Add("total", total);

            return dataInfor.ToString();
        }

        /// <summary>
        /// Follows the same request, local-database merge and response shape as Query, but posts to
        /// the querysubscribe action.
        /// </summary>
        public static string QuerySubscribe(string para)
        {
            JObject dataInfor = new JObject();
            string error = "";
            bool success = false;
            JArray list = new JArray();
            string total = "";
            try
            {
                JObject p = (JObject)JObject.Parse(para);
                p.Add("siteid", SystemPara.Siteid);
                string url = "https://backend.example/api/ReturnVisit.ashx?action=querysubscribe";
                string ret = HttpUtil.SendHttpPost(url, p.ToString());
                if (ret.Length == 0)
                {
                    throw new Exception("初始化数据超时");
                }
                JObject dataDic = (JObject)JObject.Parse(ret);
                error = dataDic["error"].ToString();
                success = bool.Parse(dataDic["success"].ToString());

                list = (JArray)JArray.Parse(dataDic["list"].ToString());
                if (success)
                {
                    StringBuilder idlst = new StringBuilder();
                    for (int i = 0; i < list.Count; i++)
                    {
                        idlst.Append("@cid" + i + ",");
                    }
                    JArray clistA = new JArray();
                    if (idlst.Length > 0)
                    {
                        SQLiteConnection conn1 = null;
                        try
                        {
                            LockHistoryClass.LockFlagEnter();
                            string clientsDbFilePath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);
                            conn1 = new SQLiteConnection("data source=" + clientsDbFilePath);
                            conn1.Open();
                            SQLiteCommand cmd1 = new SQLiteCommand(conn1);
                            cmd1.CommandText = "select * from tb_clients where cid in (" + idlst.ToString().Substring(0, idlst.Length - 1) + ")";
                            for (int i = 0; i < list.Count; i++)
                            {
                                cmd1.Parameters.AddWithValue("@cid" + i, list[i]["cid"].ToString());
                            }
                            SQLiteDataReader dr1 = cmd1.ExecuteReader();

                            while (dr1.Read())
                            {
                                JObject onerow = new JObject();
                                onerow.Add("cid", dr1["cid"].ToString());
                                onerow.Add("mobile", dr1["mobile"].ToString());
                                onerow.Add("nickname", dr1["nickname"].ToString());
                                onerow.Add("wechatcode", dr1["wechatcode"].ToString());
                                clistA.Add(onerow);
                            }

                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            if (conn1 != null)
                            {
                                conn1.Close();
                            }
                            LockHistoryClass.LockFlagExit();
                        }
                    }
                    for (int i = 0; i < list.Count; i++)
                    {
                        for (int j = 0; j < clistA.Count; j++)
                        {
                            if (list[i]["cid"].ToString().Equals(clistA[j]["cid"].ToString()))
                            {
                                JObject dd3 = (JObject)JObject.Parse(list[i].ToString());
                                dd3["mobile"] = clistA[j]["mobile"].ToString();
                                dd3["nickname"] = clistA[j]["nickname"].ToString();
                                dd3["wechatcode"] = clistA[j]["wechatcode"].ToString();
                                list[i] = dd3;
                            }
                        }
                    }
                }
                total = dataDic["total"].ToString();
            }
            catch (Exception ex)
            {
                error = ex.Message;
                MyDebug.debug(ex);
            }

            dataInfor.Add("success", success);
            dataInfor.Add("list", list);
            dataInfor.Add("error", error);
            dataInfor.Add("total", total);

            return dataInfor.ToString();
        }

        /// <summary>
        /// 在微信服务端查找回访好友信息
        /// </summary>
        /// <param name="para"></param>{"frienduid":""}
        /// <returns></returns>
        public static string GetReturnVisitFriendsInfor(string para)
        {
            // Returns only error, success and list; there is no local database merge here.
            JObject dataInfor = new JObject();
            string error = "";
            bool success = false;
            JArray list = new JArray();
            try
            {
                JObject p = (JObject)JObject.Parse(para);
                p.Add("siteid", SystemPara.Siteid);
                string url = "https://backend.example/api/Client.ashx?action=getclientinfor";
                string ret = HttpUtil.SendHttpPost(url, p.ToString());
                if (ret.Length == 0)
                {
                    throw new Exception("获取数据超时");
                }
                JObject dataDic = (JObject)JObject.Parse(ret);
                // A list is taken only when the backend reports success; otherwise the backend's
                // error text is passed on and list stays empty.
                if (bool.Parse(dataDic["success"].ToString()))
                {
                    list = (JArray)JArray.Parse(dataDic["list"].ToString());
                    success = true;
                }
                else
                {
                    error = Convert.ToString(dataDic["error"]);
                }
            }
            catch (Exception ex)
            {
                // Only the log receives the exception, so an exception here leaves "error" empty,
                // or holding the backend error if one was already copied, with success false.
                MyDebug.debug("GetReturnVisitFriendsInfor Error：", ex);
            }
            dataInfor.Add("error", error);
            dataInfor.Add("success", success);
            dataInfor.Add("list", list);
            return dataInfor.ToString();
        }

        /// <summary>
        /// 批量回访
        /// </summary>
        /// <param name="para"></param>
        /// usercode,cidlist[{cid}],message,bmessage
        /// <returns></returns>
        public static string StartBacthReturnVisit(string para)
        {
            // Returns only success and the backend's error text; no list or total comes back from
            // the batch push.
            string error = "";
            bool success = false;
            JObject dataInfor = new JObject();
            try
            {
                JObject p = (JObject)JObject.Parse(para);
                p.Add("siteid", SystemPara.Siteid);
                string url = "https://backend.example/api/ReturnVisit.ashx?action=batchpushservice";
                string ret = HttpUtil.SendHttpPost(url, p.ToString());
                if (ret.Length == 0)
                {
                    throw new Exception("批量回访超时");
                }
                JObject dd1 = (JObject)JObject.Parse(ret);
                // The error text is copied even when success is true, so callers should decide by
                // "success" and not by whether "error" is empty.
                error = dd1["error"].ToString();
                success = bool.Parse(dd1["success"].ToString());
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the response carries no exception
                // text, so a timeout here shows up as success false with an empty error.
                MyDebug.debug("StartBacthReturnVisit Error:" + ex.Message);
            }
            dataInfor.Add("success", success);
            dataInfor.Add("error", error);
            return dataInfor.ToString();
        }

        /// <summary>
        /// 获取当天需要回访的回访提醒列表
        /// </summary>
        /// <param name="para"></param>{date:'2017-01-01'}
        /// <returns></returns>
        public static string GetAboutToExpireFormIdClient(string para)
        {
            string error = "";
            bool success = false;
            JObject dataInfor = new JObject();
            JArray list = new JArray();
            // Unlike Query, total is an integer here, parsed with int.Parse, so a non-numeric
            // total makes the whole call fall into the catch.
            int total = 0;
            try
            {
                JObject p = (JObject)JObject.Parse(para);
                p.Add("siteid", SystemPara.Siteid);
                string url = "https://backend.example/api/ReturnVisit.ashx?action=getreviewabouttoexpireinfor";
                string ret = HttpUtil.SendHttpPost(url, p.ToString());
                if (ret.Length == 0)
                {
                    throw new Exception("获取数据超时");
                }
                JObject dd1 = (JObject)JObject.Parse(ret);
                // Convert.ToBoolean on the token text throws on anything other than true or false
                // text, which also ends in the catch.
                if (Convert.ToBoolean(dd1["success"].ToString()))
                {
                    list = (JArray)JArray.Parse(dd1["list"].ToString());
                    total = int.Parse(dd1["total"].ToString());
                    // A successful fetch of the reminder list clears this SystemPara flag; a
                    // failed fetch leaves it as it was.
                    SystemPara.BisIfShowHongDian = false;
                    success = true;
                }
                else
                {
                    error = Convert.ToString(dd1["error"]);
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("GetReturnVisitFriendsInfor Error：", ex);
            }
            dataInfor.Add("error", error);
            dataInfor.Add("success", success);
            dataInfor.Add("list", list);
            dataInfor.Add("total", total);
            return dataInfor.ToString();
        }

        /// <summary>
        /// 开始回访客户端
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string AteStartReturnVisit(string para)
        {
            string error = "";
            bool success = false;
            JObject dataInfor = new JObject();
            JArray list = new JArray();
            try
            {
                JObject p = (JObject)JObject.Parse(para);
                p.Add("siteid", SystemPara.Siteid);
                string url = "https://backend.example/api/ReturnVisit.ashx?action=atestartreturnvisit";
                string ret = HttpUtil.SendHttpPost(url, p.ToString());
                if (ret.Length == 0)
                {
                    throw new Exception("回访超时");
                }

                JObject dd1 = (JObject)JObject.Parse(ret);
                // Only the success flag and an error message are passed back; the reply's other
                // contents are not read.
                bool flag = Convert.ToBoolean(dd1["success"].ToString());
                if (!flag)
                {
                    error = Convert.ToString(dd1["error"]);
                    // A backend message containing "invalid form id hint" is replaced with a fixed
                    // user-facing Chinese message saying that this return visit has expired; any
                    // other error text is passed through unchanged.
                    if (error.Contains("invalid form id hint"))
                    {
                        error = "该回访已到期！";
                    }
                }
                else
                {
                    success = true;
                }
            }
            catch (Exception ex)
            {
                // The log entry here uses the label of GetReturnVisitFriendsInfor, so entries from
                // this method appear under that name.
                MyDebug.debug("GetReturnVisitFriendsInfor Error：", ex);
            }
            dataInfor.Add("error", error);
            dataInfor.Add("success", success);
            return dataInfor.ToString();
        }
        /// <summary>
        /// 删除微信服务端对话缓存对象
        /// </summary>
        /// <param name="para"></param>
        /// ToUserGUID,CItemId需要传
        /// <returns></returns>
        public static string DeleteCacheItem(string para)
        {
            // Same request pattern as the other calls, with the deletecacheitem action and a
            // response of only success and error.
            string error = "";
            bool success = false;
            JObject dataInfor = new JObject();
            try
            {
                JObject p = (JObject)JObject.Parse(para);
                p.Add("siteid", SystemPara.Siteid);
                string url = "https://backend.example/api/ReturnVisit.ashx?action=deletecacheitem";
                string ret = HttpUtil.SendHttpPost(url, p.ToString());
                if (ret.Length == 0)
                {
                    throw new Exception("获取数据超时");
                }
                JObject dd1 = (JObject)JObject.Parse(ret);
                // Only the success flag decides the result; on failure the backend's error text is
                // copied, and Convert.ToString yields an empty string when "error" is absent.
                if (Convert.ToBoolean(dd1["success"].ToString()))
                {
                    success = true;
                }
                else
                {
                    error = Convert.ToString(dd1["error"]);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so a timeout or parse failure returns success false
                // with an empty error.
                MyDebug.debug("DeleteCacheItem Error：", ex);
            }
            dataInfor.Add("error", error);
            dataInfor.Add("success", success);
            return dataInfor.ToString();
        }

        public static void da(string para)
        {

        }

    }
}
