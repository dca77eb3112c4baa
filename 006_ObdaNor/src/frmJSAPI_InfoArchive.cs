/*
 * Pulls client archive records from a server into a local SQLite store, and serves script-called
 * actions that query local or remote data, start pushes and download files. GetArchiveData reads
 * the largest stored tick through GetMaxTick and posts it with the site id. It writes the returned
 * page row by row, inserting or updating by cid, then calls itself for the next page until an
 * empty list or a "no file" error comes back. GetReturnVisitFriendsInfor builds a parameterized
 * filter over the local clients table, optionally limited to cids found in a chat table. Most
 * public methods return an {"action", "text"} envelope whose text is itself serialized JSON.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Net;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Data;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Newtonsoft.Json.Converters;


using System.Runtime.CompilerServices;
using ObviNor.Common;
namespace ObdaNor
{
    partial class FrmJSAPI_Info
    {       

        /// <summary>
        /// 拉取同步合作方档案数据
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool GetArchiveData()
        {
            // ret stays false until a page comes back empty or a record write succeeds, so any
            // early exit through the catch reports failure.
            bool ret = false;
            #region 获取最大时间
            // The same clients file is read for the cursor and written below, so each stored page
            // raises the max tick that the next request sends.
            string archivepath = CommonClass.GetDataPath(LRPara.SITEID + "\\BDTiny", "tb_clients.config");//当前程序的本地地址
            // The "1=1" condition puts no restriction on the rows searched, so the tick is the
            // largest over the whole table; a failed lookup comes back as an empty string.
            string maxarchivetick = GetMaxTick("tb_clients", archivepath, "1=1");
            #endregion
            try
            {
                #region 拉取服务端档案数据

                ModCustomerArchives query = new ModCustomerArchives();
                query.siteid = LRPara.SITEID;
                // An empty tick becomes "0", so a fresh or unreadable store asks the server for
                // records from the start.
                query.maxarchivetick = (maxarchivetick == "" ? "0" : maxarchivetick);
                query.pagesize = "200";
                string jsonArchive = HttpUtil.SendHttpPost(LRPara.ServerUrl("https://miniapp.example/api/MnSettings.ashx?action=csyncdoc"), JsonConvert.SerializeObject(query));
                ModArchiveRequest returnData = JsonConvert.DeserializeObject<ModArchiveRequest>(jsonArchive);
                // Paging ends with success when the server returns an empty list or the error text
                // "no file".
                if ((returnData != null && returnData.list.Count == 0) || returnData.error.Equals("no file"))
                {
                    ret = true;
                    return ret;
                }
                #endregion
                #region 将拉取的内容，写入到本地
                // Each record is matched by cid. No local row means insert, otherwise update. The
                // first failed write returns false, and the rows already written from this page
                // stay stored.
                foreach (ModArchive item in returnData.list)
                {
                    string itempath = CommonClass.GetDataPath(LRPara.SITEID + "\\BDTiny", "tb_clients.config");
                    DataTable dtClient = DaoLocalDB.Get(itempath, item.cid);
                    if (dtClient.Rows.Count == 0)
                    {
                        ret = DaoLocalDB.Insert(itempath, item);
                    }
                    else
                    {
                        ret = DaoLocalDB.UpdateDocForid(itempath, item);
                    }
                    if (!ret)
                    {
                        return false;
                    }
                }

                // The nested call fetches the next page using the cursor just advanced by this
                // page's writes. Its result is not assigned, so ret here reflects only this page's
                // writes.
                GetArchiveData();
                #endregion
            }
            catch (Exception ex)
            {
                // HTTP, JSON or database exceptions are logged with the method tag and reported as
                // false.
                MyDebug.debug("FrmJSAPI_Info_GetArchiveData" + ex.ToString());
                ret = false;
                return ret;
            }
            return ret;
        }


        /// <summary>
        /// 获取档案数据中的最大时间
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="filepath">文件地址</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetMaxTick(string tableName, string filepath, string tj)
        {

            MyDebug.debug("FrmJSAPI_Info-GetMaxTick方法");
            try
            {
                string result = string.Empty;

                // The query result arrives as an object. If it is null, ToString throws, and the
                // catch turns that into an empty string.
                object objmaxtick = DaoInitDB.GetQuery(filepath, tableName, tj);

                return result = objmaxtick.ToString();
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_Info_GetMaxTick" + ex.ToString());

                // An empty string is the failure signal; GetArchiveData maps it to "0".
                return "";
            }
            finally
            {
                // The finally log runs on both the success and the failure paths.
                MyDebug.debug("FrmJSAPI_Info-GetMaxTick---finally");
            }


        }

        /// <summary>
        /// 填写有效资料回传及更新状态
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool UpDoc(object cid, object mobile, object Wechat, object Remark, object Age, object QQ)
        {
            // The method starts as success and flips to false when the service reports success
            // false or when anything throws.
            bool reval = true;
            try
            {
                string url = LRPara.ServerUrl("https://miniapp.example/api/Client.ashx?action=updoc");
                JObject jsond = new JObject();
                // Convert.ToString turns a null argument into an empty string, so absent values
                // are sent as "" rather than JSON null.
                jsond["siteid"] = Convert.ToString(LRPara.SITEID);
                jsond["cid"] = Convert.ToString(cid);
                jsond["mobile"] = Convert.ToString(mobile);
                jsond["wechatcode"] = Convert.ToString(Wechat);
                jsond["remark"] = Convert.ToString(Remark);
                jsond["qq"] = Convert.ToString(QQ);
                jsond["age"] = Convert.ToString(Age);
                // The tick is local DateTime.Now.Ticks, counted in 100-nanosecond units.
                jsond["tick"] = Convert.ToString(DateTime.Now.Ticks);
                string callbackjson = HttpUtil.SendHttpPost(url, jsond.ToString());
                JObject jscallback = JObject.Parse(callbackjson);
                // A missing or non-boolean success field throws, and the catch turns that into
                // false as well.
                if (!bool.Parse(jscallback["success"].ToString()))
                {
                    reval = false;
                }

            }
            catch (Exception ex)
            {
                reval = false;
            }
            return reval;
        }

        /// <summary>
        /// 文件下载
        /// </summary>
        /// <param name="url">输入要下载的文件的路径</param>
        /// <param name="path">下载到本地的路径</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void HttpDownloadFile(object url, object path)
        {
            try
            {
                // Both arguments are cast to string, so a non-string argument throws. Any failure
                // here is swallowed, and the caller gets no success or failure result.
                HttpWebRequest request = WebRequest.Create((string)url) as HttpWebRequest;
                //发送请求并获取相应回应数据
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                //直到request.GetResponse()程序才开始向目标网页发送请求
                Stream responseStream = response.GetResponseStream();
                // The copy uses a 1024-byte buffer and repeats until Read returns 0, which marks
                // the end of the response stream.
                byte[] bArr = new byte[1024];
                int size = responseStream.Read(bArr, 0, (int)bArr.Length);
                //创建本地文件写入流
                Stream stream = new FileStream((string)path, FileMode.Create);
                while (size > 0)
                {
                    stream.Write(bArr, 0, size);
                    size = responseStream.Read(bArr, 0, (int)bArr.Length);
                }
                // FileMode.Create above overwrites an existing file at the target path.
                stream.Close();
                responseStream.Close();
            }
            catch
            {
            }

        }
        /// <summary>
        /// 获取邀请好友信息
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetReturnVisitFriendsInfor(List<string> args)
        {
            // strerror is never changed in this method, so the returned error is always empty.
            string strerror = "";
            bool success = false;
            JObject jsonresult = new JObject();
            JObject jsonfinal = new JObject();
            JArray jadat = new JArray();
            try
            {
                // args[1] must be JSON holding all seven keys. A missing key makes the indexer
                // return null, and the following ToString throws, so the result keeps success
                // false and an empty list.
                JObject jsdataback = JObject.Parse(args[1]);
                string cid = jsdataback["cid"].ToString();
                string nickname = jsdataback["nickname"].ToString();
                string position = jsdataback["position"].ToString();
                string startage = jsdataback["startage"].ToString();
                string endage = jsdataback["endage"].ToString();
                string gender = jsdataback["gender"].ToString();
                string qrguid = jsdataback["qrguid"].ToString();
                List<string> allcids = new List<string>();
                bool filterByChat = false;
                string wechatpath = CommonClass.GetDataPath(LRPara.SITEID + "\\BDTiny", "tb_clients.config");
                string chatpath = CommonClass.GetDataPath(LRPara.SITEID + "\\BDTiny", "baiduapp.config");
                // A non-empty qrguid switches on the chat-table filter, which limits clients to
                // cids seen in chats from those sources.
                if (!qrguid.Equals(""))
                {
                    filterByChat = true;
                    using (SQLiteConnection conn = new SQLiteConnection("data source=" + chatpath))
                    {
                        conn.Open();
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            StringBuilder whereextChat = new StringBuilder();
                            whereextChat.Append("WHERE 1=1");
                            List<string> qrParams = new List<string>();
                            // Each comma-separated source is trimmed of spaces and then of quote
                            // characters, and bound as its own parameter. Example: "'a', \"b\""
                            // becomes @qrguid0 = a and @qrguid1 = b, giving source
                            // in(@qrguid0,@qrguid1).
                            string[] qrItems = qrguid.Split(',');
                            for (int q = 0; q < qrItems.Length; q++)
                            {
                                string qrName = "@qrguid" + q;
                                qrParams.Add(qrName);
                                cmd.Parameters.AddWithValue(qrName, qrItems[q].Trim().Trim('\'', '"'));
                            }
                            whereextChat.Append($" AND  source  in({string.Join(",", qrParams.ToArray())})");
                            string strsql = "select * from tb_chat " + whereextChat.ToString();
                            cmd.CommandText = strsql.ToString();
                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    string rowcid = dr["cid"].ToString();
                                    // Cids are de-duplicated case-insensitively, so "AB" and "ab"
                                    // produce a single parameter below.
                                    if (!allcids.Exists(c => string.Equals(c, rowcid, StringComparison.OrdinalIgnoreCase)))
                                    {
                                        allcids.Add(rowcid);
                                    }
                                }
                            }
                        }
                    }
                }

                using (SQLiteConnection conn = new SQLiteConnection("data source=" + wechatpath))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        StringBuilder whereextWechat = new StringBuilder();
                        whereextWechat.Append("WHERE 1=1");
                        // A non-empty cid filter takes precedence, and the chat-derived cid list
                        // is then ignored entirely.
                        if (!cid.Equals(""))
                        {
                            whereextWechat.Append(" AND cid like @cid");
                            cmd.Parameters.AddWithValue("@cid", "%" + cid + "%");
                        }
                        else if (filterByChat)
                        {
                            if (allcids.Count > 0)
                            {
                                List<string> cidParams = new List<string>();
                                // Each collected cid gets its own parameter name, @allcid0,
                                // @allcid1 and so on, which keeps the IN list parameterized.
                                for (int k = 0; k < allcids.Count; k++)
                                {
                                    string cidName = "@allcid" + k;
                                    cidParams.Add(cidName);
                                    cmd.Parameters.AddWithValue(cidName, allcids[k]);
                                }
                                whereextWechat.Append($" AND  cid  in({string.Join(",", cidParams.ToArray())})");
                            }
                            else
                            {
                                // in(null) matches no row, so sources with no chats return an
                                // empty list instead of every client.
                                whereextWechat.Append(" AND  cid  in(null)");
                            }
                        }
                        if (!nickname.Equals(""))
                        {
                            whereextWechat.Append(" AND  username like @nickname");
                            cmd.Parameters.AddWithValue("@nickname", "%" + nickname + "%");
                        }
                        if (!position.Equals(""))
                        {
                            // The position text is matched as a substring against the city or
                            // country columns.
                            whereextWechat.Append(" AND  (city like @position OR country like @position OR country like @position)");
                            cmd.Parameters.AddWithValue("@position", "%" + position + "%");
                        }
                        if (!startage.Equals(""))
                        {
                            // The age bounds are inclusive and are bound as the caller's strings,
                            // without numeric conversion.
                            whereextWechat.Append(" AND  age >=@startage");
                            cmd.Parameters.AddWithValue("@startage", startage);
                        }
                        if (!endage.Equals(""))
                        {
                            whereextWechat.Append(" AND  age <=@endage");
                            cmd.Parameters.AddWithValue("@endage", endage);
                        }
                        if (!gender.Equals(""))
                        {
                            whereextWechat.Append(" AND  gender =@gender");
                            cmd.Parameters.AddWithValue("@gender", gender);
                        }
                        string strsql = "select * from tb_clients " + whereextWechat.ToString();
                        cmd.CommandText = strsql.ToString();
                        using (SQLiteDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                int callbacktime = 0;


                                JObject jodattem = new JObject();
                                jodattem.Add("cid", dr["cid"].ToString());
                                jodattem.Add("nickname", dr["username"].ToString());
                                jodattem.Add("avatarurl", dr["userheadurl"].ToString());
                                // mark1 holds a JSON array of push entries. A length above 2 skips
                                // both an empty value and "[]".
                                string pushhistory = dr["mark1"].ToString();
                                if (pushhistory.Length > 2)
                                {
                                    JArray jaPush = JArray.Parse(pushhistory);
                                    for (int j = 0; j < jaPush.Count; j++)
                                    {
                                        JObject jsonpush = JObject.Parse(jaPush[j].ToString());
                                        // An entry counts when its formidcreatetime is fewer than
                                        // 6 whole days old. Example: 5 days 23 hours gives Days =
                                        // 5, which is counted, while 6 days 1 hour gives 6, which
                                        // is not. A parse failure here aborts the whole read.
                                        DateTime dt = DateTime.Parse(jsonpush["formidcreatetime"].ToString());
                                        DateTime dtnow = DateTime.Now;
                                        TimeSpan ts = dtnow - dt;
                                        int days = ts.Days;
                                        if (days < 6)
                                        {
                                            callbacktime++;
                                        }
                                    }
                                }
                                jodattem.Add("callbacktimes", callbacktime);
                                jadat.Add(jodattem);
                            }
                        }
                    }
                    // success is set only after every row is read. On an exception, rows already
                    // added to jadat are still returned, but with success false.
                    success = true;
                    conn.Close();

                }

            }
            catch (Exception ex)
            {
            }
            jsonresult.Add("success", success);
            jsonresult.Add("list", jadat);
            jsonresult.Add("error", strerror);
            jsonfinal.Add("action", "GetReturnVisitFriendsInforCallBack");
            // The inner result is serialized into the text string, so the caller has to parse it a
            // second time.
            jsonfinal.Add("text", jsonresult.ToString(Formatting.None));
            return jsonfinal.ToString(Formatting.None);
        }
        /// <summary>
        /// 批量回访开始推送
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string StartBacthReturnVisit(List<string> args)
        {
            bool success = false;
            string strerror = "";
            JObject jsonresult = new JObject();
            JObject jsonfinal = new JObject();
            try
            {
                JObject jsdataback = JObject.Parse(args[1]);
                // siteid and username are added to the caller's JSON. If either key is already
                // present, Add throws, and the method returns success false.
                jsdataback.Add("siteid", LRPara.SITEID);
                jsdataback.Add("username", LRPara.USERID);
                string strurl = LRPara.ServerUrl("https://miniapp.example/api/ReturnVisit.ashx?action=batchpushservice");
                string strconent = HttpUtil.SendHttpPost(strurl, jsdataback.ToString());
                // An empty response is treated as a timeout. It is thrown, then caught below,
                // leaving success false.
                if (strconent.Length == 0)
                {
                    throw new Exception("回访超时");

                }
                else
                {
                    JObject jscallback = JObject.Parse(strconent);
                    // The server's error text is read, but only success goes into the returned
                    // result.
                    strerror = jscallback["error"].ToString();
                    success = bool.Parse(jscallback["success"].ToString());
                }
            }
            catch (Exception ex)
            {
            }
            // Whatever happens, the envelope always carries the StartBacthReturnVisitCallBack
            // action so the caller can route the reply.
            jsonresult.Add("success", success);
            jsonfinal.Add("action", "StartBacthReturnVisitCallBack");
            jsonfinal.Add("text", jsonresult.ToString(Formatting.None));
            return jsonfinal.ToString(Formatting.None);
        }
        /// <summary>
        /// 下载拆分式SDK
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string DownLoadSDK(string DownLoadFileUrl)
        {
            JObject jsonfinial = new JObject();
            // i keeps 0 when the download throws, and it is returned as the text value either way.
            int i = 0;
            string strFianl = null;

            try
            {
                // The archive is saved as MiniAppSDK.rar inside the folder passed in; the returned
                // count comes from HttpUtil.DownFriendFile.
                i = HttpUtil.DownFriendFile(LRPara.ServerUrl("https://miniapp.example/MiniAppSDK.rar"), DownLoadFileUrl +
                   @"\MiniAppSDK.rar");
            }
            catch (Exception ex)
            {
                MyDebug.debug("下载SDK失败：" + ex.Message);

            }
            jsonfinial.Add("action", "DownLoadSDKResult");
            jsonfinial.Add("text", i.ToString());
            strFianl = jsonfinial.ToString(Formatting.None);
            return strFianl;
        }
        /// <summary>
        /// 统一处理客户端向服务端发送消息时间间隔（市场调研方向、资源调动、套餐购买方向）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DealingwithMessages(string strAction)
        {
            try
            {
                JObject jsondataresult = new JObject();
                // The outer object names the action, and its text field carries the site, app and
                // user details serialized as a string.
                jsondataresult.Add("action", strAction);
                JObject jsondata = new JObject();
                jsondata.Add("siteid", LRPara.SITEID);
                jsondata.Add("apptype", "6");
                jsondata.Add("appname", "ObdaNor");
                jsondata.Add("userid", LRPara.USERID);
                jsondataresult.Add("text", jsondata.ToString(Formatting.None));
                ProcessMessage pm = new ProcessMessage();
                pm.msgtype = "ObdaNor";
                pm.msgtext = JsonConvert.SerializeObject(jsondataresult);
                // sendid is the current UTC time in whole seconds since the Unix epoch. Example:
                // 100 seconds past the epoch gives "100", so two sends within the same second
                // share one id.
                pm.sendid = Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
                // Send failures are caught and only logged, so callers cannot tell whether the
                // message went out.
                SendProcessMessage.Send(pm);
            }
            catch (Exception ex)
            {
                MyDebug.debug("ObdaNor-frmMain:" + ex.ToString());
            }
        }

        /// <summary>
        /// 获取回访信息  
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string QueryVisitFriendsInfor(List<string> args)
        {
            bool success = false;
            string strerror = "";
            JArray JaData = new JArray();
            JObject jsonresult = new JObject();
            JObject jsonfinal = new JObject();
            try
            {
                JObject jsdataback = JObject.Parse(args[1]);
                // The site id is added to the caller's query. If a siteid key is already present,
                // Add throws, and the error text is returned.
                jsdataback.Add("siteid", LRPara.SITEID);
                string strurl = LRPara.ServerUrl("https://miniapp.example/api/ReturnVisit.ashx?action=query");

                string strconent = HttpUtil.SendHttpPost(strurl, jsdataback.ToString());
                if (strconent.Length == 0)
                {
                    throw new Exception("回访超时");

                }
                else
                {
                    JObject jscallback = JObject.Parse(strconent);
                    strerror = jscallback["error"].ToString();
                    success = bool.Parse(jscallback["success"].ToString());
                    // The list is re-parsed from its string form, and total is copied as a string;
                    // both are added only when a response arrived.
                    JaData = JArray.Parse(jscallback["list"].ToString());
                    jsonresult.Add("list", JaData);
                    jsonresult.Add("total", jscallback["total"].ToString());

                }
            }
            catch (Exception ex)
            {
                // On failure the error field carries the full exception text, and list and total
                // are left out of the result.
                strerror = ex.ToString();
            }
            jsonresult.Add("error", strerror);
            jsonresult.Add("success", success);
            jsonfinal.Add("action", "QueryVisitFriendsInforCallBack");
            jsonfinal.Add("text", jsonresult.ToString(Formatting.None));
            return jsonfinal.ToString(Formatting.None);
        }

        /// <summary>
        /// The parameterless constructor declared here has an empty body.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public FrmJSAPI_Info()
        {
        }
    }
}
