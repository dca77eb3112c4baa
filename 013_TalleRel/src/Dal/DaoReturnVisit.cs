/*
 * Each public static method takes a JSON request string, adds the current site id, posts it to a
 * fixed return-visit web endpoint through HttpUtil.SendHttpPost, and returns a new JSON string
 * with success and error fields, plus list and total where the call has them. An empty reply is
 * treated as a timeout by throwing. Exceptions inside the request are caught and logged, so
 * callers get a JSON string back with success false instead of an exception. Query also adds
 * mobile, nickname and wechatcode to each returned item from a local SQLite clients database, and
 * holds LockHistoryClass's lock while it reads.
 */
using System;
using System.Collections.Generic;
using TalleRel.Common;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;
using System.Text;

namespace TalleRel.Dal
{
	/// <summary>
	/// 回访服务数据层
	/// </summary>
	public class DaoReturnVisit
	{
		/// <summary>
		/// 查询回访
		/// </summary>
		/// <param name="para"></param>
		/// <returns></returns>
		public static string Query( string para )
		{
			// These are the values returned if anything fails: success false, an empty list, and
			// empty error and total strings.
			JObject json = new JObject();
			string msg = "";
			bool bSuccess = false;
			JArray jsonList = new JArray();
			string total = "";
			string strRet;
			try
			{
				// para must be a JSON object, or the cast throws. JObject.Add throws if para
				// already has a siteid key, and that exception ends in the catch below.
				JObject jsonPara = ( JObject )JObject.Parse ( para );
                jsonPara.Add("siteid", SystemPara.Siteid);

                string testUrl = "https://visit-service.example/api/ReturnVisit.ashx?action=query";
                
				//返回
				string retJson = HttpUtil.SendHttpPost( testUrl, jsonPara.ToString() );
				// An empty reply becomes an exception. Here the catch copies its message into
				// error, so the caller sees the timeout text.
				if (retJson.Length == 0)
					throw new Exception ("初始化数据超时");
				JObject jsonR = (JObject)JObject.Parse ( retJson);
                // These three fields are read before success is checked. A missing error, success
                // or list key throws, and anything already assigned stays in the output.
                msg = jsonR["error"] .ToString();
                bSuccess = bool.Parse(jsonR["success"].ToString());
                jsonList =(JArray) JArray.Parse(jsonR["list"].ToString());

                if (bSuccess)
                {
                    // This builds placeholders and values in step. For two items, cids becomes
                    // "@cid0,@cid1," and cidValues holds their two cid strings, so the ids are
                    // bound as SQL parameters rather than pasted into the query.
                    StringBuilder cids = new StringBuilder();
                    List<string> cidValues = new List<string>();
                    for (int i = 0; i < jsonList.Count; i++)
                    {
                        cidValues.Add(jsonList[i]["cid"].ToString());
                        cids.Append("@cid" + i + ",");
                    }

                    JArray jsons = new JArray();
                    // With no items there is nothing to look up, and "in ()" would not be valid
                    // SQL, so the database step is skipped.
                    if (cids.Length > 0)
                    {
                        SQLiteConnection conn = null;
                        try
                        {
                            // The lock is taken before the database file is opened. The finally
                            // block below releases it whether or not the read succeeds.
                            LockHistoryClass.LockFlagEnter();

                            // The clients database sits in a TinyProgram folder under the current
                            // site id's data path.
                            string dbFileName = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);
                            conn = new SQLiteConnection("data source=" + dbFileName);
                            conn.Open();
                            SQLiteCommand cmd = new SQLiteCommand(conn);
                            // Substring drops the trailing comma, giving "cid in (@cid0,@cid1)"
                            // for the two-item example.
                            cmd.CommandText = "select * from tb_clients where cid in (" + cids.ToString().Substring(0, cids.Length - 1) + ")";
                            for (int i = 0; i < cidValues.Count; i++)
                            {
                                cmd.Parameters.AddWithValue("@cid" + i, cidValues[i]);
                            }
                            SQLiteDataReader reader = cmd.ExecuteReader();
                            while (reader.Read())
                            {
                                JObject json2 = new JObject();
                                json2.Add("cid", reader["cid"].ToString());
                                json2.Add("mobile", reader["mobile"].ToString());
                                json2.Add("nickname", reader["nickname"].ToString());
                                json2.Add("wechatcode", reader["wechatcode"].ToString());
                                jsons.Add(json2);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        finally
                        {
                            if (conn != null)
                            {
                                conn.Close();
                            }

                            // The exit runs after the connection is closed, so the next holder of
                            // the lock finds the file released.
                            LockHistoryClass.LockFlagExit();
                        }
                    }

                    // Each list item is compared with every database row by cid string. Items with
                    // no matching row, including all items when the read failed, keep only their
                    // server fields.
                    for (int i = 0; i < jsonList.Count; i++)
                    {
                        for (int j = 0; j < jsons.Count; j++)
                        {
                            if (jsonList[i]["cid"].ToString().Equals(jsons[j]["cid"].ToString()))
                            {
                                // The matched item is re-parsed into a fresh JObject, given the
                                // three client fields, and written back into the same list
                                // position.
                                JObject o = (JObject)JObject.Parse(jsonList[i].ToString());
                                o.Add("mobile", jsons[j]["mobile"].ToString());
                                o.Add("nickname", jsons[j]["nickname"].ToString());
                                o.Add("wechatcode", jsons[j]["wechatcode"].ToString());
                                jsonList[i] = o;
                            }
                        }
                    }
                }
                // total is copied as a string whether or not the server reported success.
                total = jsonR["total"].ToString();
            }
			catch ( Exception ex )
			{
				// Only Query puts the exception message into the returned error field. The other
				// methods just log it.
				msg = ex.Message;
				MyDebug.debug( ex );
			}
            json.Add("success", bSuccess);
			json.Add("list", jsonList);
			json.Add("error", msg);
			json.Add("total", total);
			strRet = json.ToString();
			return strRet;
		}

        /// <summary>
        /// 获取回访指定完成的好友信息
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string GetReturnVisitFriendsInfor(string para)
        {
            JObject json = new JObject();
            string msg = "";
            bool bSuccess = false;
            JArray jsonList = new JArray();
            string strRet;
            try
            {
                JObject jsonPara = (JObject)JObject.Parse(para);
                jsonPara.Add("siteid", SystemPara.Siteid);

                string testUrl = "https://visit-service.example/api/Client.ashx?action=getclientinfor";

                //返回
                string retJson = HttpUtil.SendHttpPost(testUrl, jsonPara.ToString());
                if (retJson.Length == 0)
                {
                    throw new Exception("获取数据超时");
                }

                JObject jsonR = (JObject)JObject.Parse(retJson);
                // Convert.ToBoolean accepts the text "True" or "true". On failure the list stays
                // empty and error carries the server's own message.
                if (Convert.ToBoolean(jsonR["success"].ToString()))
                {
                    jsonList = (JArray)JArray.Parse(jsonR["list"].ToString());
                    bSuccess = true;
                }
                else
                {
                    msg = Convert.ToString(jsonR["error"]);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged but not copied into msg, so the caller gets success
                // false with an empty error.
                MyDebug.debug("GetReturnVisitFriendsInfor Error：", ex);
            }

            json.Add("error", msg);

            json.Add("success", bSuccess);

            json.Add("list", jsonList);
            strRet = json.ToString();
            return strRet;
        }
        
        /// <summary>
        /// 开始批量回访
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string StartBacthReturnVisit(string para)
        {
            bool bSuccess = false;
            string msg = "";
            JObject json = new JObject();
            string strRet;
            try
            {
                JObject jsonPara = (JObject)JObject.Parse(para);
                jsonPara.Add("siteid", SystemPara.Siteid);

                string testUrl = "https://visit-service.example/api/ReturnVisit.ashx?action=batchpushservice";

                //返回
                string retJson = HttpUtil.SendHttpPost(testUrl, jsonPara.ToString());
                if (retJson.Length == 0)
                {
                    throw new Exception("批量回访超时");
                }

                JObject jsonR = (JObject)JObject.Parse(retJson);
                // Here error is copied from the reply on success as well as on failure.
                bSuccess = bool.Parse(jsonR["success"].ToString());
                msg =jsonR["error"].ToString();
            }
            catch (Exception ex)
            {
                MyDebug.debug("StartBacthReturnVisit Error:" + ex.Message);
            }

            json.Add("success", bSuccess);
            json.Add("error", msg);
            strRet = json.ToString();
            return strRet;
        }
        
        /// <summary>
		/// 获取即将到期的回访客户
		/// </summary>
		/// <param name="para"></param>
		/// <returns></returns>
		public static string GetAboutToExpireFormIdClient( string para )
		{
            JObject json = new JObject();
            string msg = "";
            bool bSuccess = false;
            JArray jsonList = new JArray();
            int total = 0;
            string strRet;
            try
            {
                JObject jsonPara = (JObject)JObject.Parse(para);
                jsonPara.Add("siteid", SystemPara.Siteid);

                string testUrl = "https://visit-service.example/api/ReturnVisit.ashx?action=getreviewabouttoexpireinfor";

                //返回
                string retJson = HttpUtil.SendHttpPost(testUrl, jsonPara.ToString());
                if (retJson.Length == 0)
                {
                    throw new Exception("获取数据超时");
                }
                JObject jsonR = (JObject)JObject.Parse(retJson);

                if (Convert.ToBoolean(jsonR["success"].ToString()))
                {
                    jsonList = (JArray)JArray.Parse(jsonR["list"].ToString());
                    // total must parse as an integer. If it does not, jsonList has already been
                    // set, so the output carries the list with success false.
                    total = int.Parse(jsonR["total"].ToString());
                    // SystemPara.BisIfShowHongDian is cleared only after a successful fetch. A
                    // failed call leaves it as it was.
                    SystemPara.BisIfShowHongDian = false;
                    bSuccess = true;
                }
                else
                {
                    msg = Convert.ToString(jsonR["error"]);
                }
            }
            catch (Exception ex)
            {
                // This is logged under the same label as GetReturnVisitFriendsInfor, and error
                // stays empty for the caller.
                MyDebug.debug("GetReturnVisitFriendsInfor Error：", ex);
            }

            json.Add("error", msg);

            json.Add("success", bSuccess);
            json.Add("list", jsonList);
            json.Add("total", total);
            strRet = json.ToString();
            return strRet;
		}

        /// <summary>
        /// 回访到期后点击回访
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string AteStartReturnVisit(string para)
        {
            JObject json = new JObject();
            string msg = "";
            bool bSuccess = false;
            JArray jsonList = new JArray();
            string strRet;
            try
            {
                JObject jsonPara = (JObject)JObject.Parse(para);
                jsonPara.Add("siteid", SystemPara.Siteid);

                string testUrl = "https://visit-service.example/api/ReturnVisit.ashx?action=atestartreturnvisit";

                //返回
                string retJson = HttpUtil.SendHttpPost(testUrl, jsonPara.ToString());
                if (retJson.Length == 0)
                {
                    throw new Exception("回访超时");
                }

                JObject jsonR = (JObject)JObject.Parse(retJson);
                if (Convert.ToBoolean(jsonR["success"].ToString()))
                {
                    bSuccess = true;
                }
                else {
                    bool invaidFormID = false;
                    // A server error containing "invalid form id hint" is replaced with a fixed
                    // message saying the visit has expired. Any other error text is passed through
                    // unchanged.
                    invaidFormID = Convert.ToString(jsonR["error"]).Contains("invalid form id hint");
                    if (invaidFormID)
                    {
                        msg = "该回访已到期！";
                    }
                    else
                    {
                        msg = Convert.ToString(jsonR["error"]);
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the methods above, the exception is only logged, so error stays empty.
                MyDebug.debug("GetReturnVisitFriendsInfor Error：", ex);
            }

            json.Add("error", msg);
            json.Add("success", bSuccess);
            strRet = json.ToString();
            return strRet;
        }

        /// <summary>
		/// 删除缓存的Item
		/// </summary>
		/// <param name="para"></param>
		/// <returns></returns>
		public static string DeleteCacheItem( string para )
		{
            JObject json = new JObject();
            string msg = "";
            bool bSuccess = false;
            string strRet;
            try
            {
                JObject jsonPara = (JObject)JObject.Parse(para);
                jsonPara.Add("siteid", SystemPara.Siteid);

                string testUrl = "https://visit-service.example/api/ReturnVisit.ashx?action=deletecacheitem";

                //返回
                string retJson = HttpUtil.SendHttpPost(testUrl, jsonPara.ToString());
                if (retJson.Length == 0)
                {
                    throw new Exception("获取数据超时");
                }

                JObject jsonR = (JObject)JObject.Parse(retJson);
                // success comes straight from the reply, and error is copied only when success is
                // false.
                bSuccess = Convert.ToBoolean(jsonR["success"].ToString());
                if (!bSuccess)
                {
                    msg = Convert.ToString(jsonR["error"]);
                }
            }
            catch (Exception ex)
            {
                // On an exception, success stays false and error stays empty.
                MyDebug.debug("DeleteCacheItem Error：", ex);
            }
            json.Add("error", msg);
            json.Add("success", bSuccess);
            strRet = json.ToString();
            return strRet;
		}
    }
}
