/*
 * Fetches a day's chat sessions from a bot HTTP service and stores them, and writes message
 * records into a local SQLite table. AsycGetAllChatData builds a JSON request from the site id,
 * the date and the highest stored tick, posts it, gunzips the reply and passes the decoded list
 * through the shared allChatList field to SaveChatData, returning a status code. The message
 * overload of SaveChatData inserts its rows in one transaction while holding the LockHistoryClass
 * lock, and shows failures on the page through layer.msg.
 */
using ZalneZo;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Threading.Tasks;

namespace ZalneZo
{
    /// <summary>
    /// 异步操作UI传过来的数据
    /// </summary>
    partial class AsycData : JSObject
    {
        #region 保存聊天数据

        /// <summary>
        /// 拉取所有会话并保存文件
        /// </summary>
        public async Task<int> AsycGetAllChatData(DateTime time, string ChatAndMsgFilePath)
        {
            // Return codes: 0 means no data or an empty reply, a positive number is the saved
            // count, -1 means saving returned 0, and -88 means an exception was caught here.
            int flag = 0;
            try
            {
                string maxTick = await GetMaxTick(time, "Chat", ChatAndMsgFilePath);

                //拼接json
                JObject jo = new JObject();
                jo.Add("siteid", PublicData.Instance.InitData.Siteid);
                jo.Add("year", time.Year.ToString());
                jo.Add("tick", time.ToString("yyyy/MM/dd"));
                // An empty max tick from GetMaxTick is sent as "000" so the request still carries
                // a tick value.
                jo.Add("maxtick", maxTick == "" ? "000" : maxTick);
                jo.Add("limitsend", "5");//默认获取发送消息数的最新记录条数
                string param = jo.ToString(Newtonsoft.Json.Formatting.None);
                string url = SystemPara.WTBotUrl + "bot/chat";
                string res = HttpUtil.SendHttpPost(url, param,60000);
                res = GzipClass.GZipDecompressString(res);
                // An empty decompressed reply ends the call with 0 before any deserializing.
                if (res == "")
                {
                    return flag;
                }
                await Task.Factory.StartNew(() =>
                {
                });
                AsycChatDataResult obj = JsonConvert.DeserializeObject<AsycChatDataResult>(res);
                // Both a server "No Data." error and a successful reply with an empty list count
                // as nothing to save and return 0.
                if ((!obj.Success && obj.Error == "No Data.") || (obj.Success && obj.Error == "" && obj.List.Count == 0))
                {
                    flag = 0;
                    return flag;
                }
                // allChatList is a field shared across calls, so it is cleared after saving and
                // the next call starts empty.
                allChatList.AddRange(obj.List);
                int saveCount = 0;
                // A save exception is logged and swallowed here, leaving saveCount at 0 so the
                // result becomes -1, not -88.
                try
                {
                    saveCount = await SaveChatData(allChatList);
                }
                catch (Exception ex)
                {
                    MyDebug.debug(ex);
                }
                flag = saveCount;
                if (flag == 0)
                    flag = -1;//表示未保存会话文件
                allChatList.Clear();
            }
            catch (Exception e)
            {
                MyDebug.debug(e);
                // The text is JSON-serialized before it is embedded in the script, so it reaches
                // layer.msg as a string literal.
                pForm.Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript("layer.msg('" + JsonConvert.SerializeObject("拉取&保存用户会话文件异常") + "')");
                flag = -88;
            }
            return flag;
        }


        #endregion

        #region 保存消息数据

        /// <summary>
        /// 保存数据到SQLite
        /// </summary>
        private int SaveChatData(string filepath, List<ModMsg> msgDataList)
        {
            SQLiteConnection con = null;
            SQLiteTransaction trans = null;
            // The lock is taken before the try and released in the finally, so every return path
            // releases it, including the early one for an empty list.
            LockHistoryClass.LockFlagEnter();//加锁
            try
            {
                con = SqliteHelper.GetConnection(filepath);
                trans = con.BeginTransaction();
                int count = 0;
                string strsql = "INSERT INTO allmsgdata(msgid,sid,cid,tick,createtime,source,msgtype,content,isquickmsg,cusname) VALUES(@msgid,@sid,@cid,@tick,@createtime,@source,@msgtype,@content,@isquickmsg,@cusname);";
                foreach (var item in msgDataList)
                {
                    var command = SqliteHelper.GetCommand(strsql, CommandType.Text);
                    command.Connection = con;
                    command.Transaction = trans;
                    // Single quotes are swapped for double quotes before binding; msgid, sid, cid,
                    // createtime, source, msgtype and content are dereferenced without a null
                    // check.
                    command.Parameters.AddWithValue("@msgid", item.msgid.Replace("'", "\""));
                    command.Parameters.AddWithValue("@sid", item.sid.Replace("'", "\""));
                    command.Parameters.AddWithValue("@cid", item.cid.Replace("'", "\""));
                    // Only tick, isquickmsg and cusname are mapped from null to an empty string.
                    command.Parameters.AddWithValue("@tick", item.tick ?? "");
                    command.Parameters.AddWithValue("@createtime", item.createtime.Replace("'", "\""));
                    command.Parameters.AddWithValue("@source", item.source.Replace("'", "\""));
                    command.Parameters.AddWithValue("@msgtype", item.msgtype.Replace("'", "\""));
                    command.Parameters.AddWithValue("@content", item.content.Replace("'", "\""));
                    command.Parameters.AddWithValue("@isquickmsg", item.isquickmsg == null ? "" : item.isquickmsg.Replace("'", "\""));
                    command.Parameters.AddWithValue("@cusname", item.cusname == null ? "" : item.cusname.Replace("'", "\""));
                    command.ExecuteNonQuery();
                    count++;
                }
                // With an empty list nothing is inserted, so the transaction is rolled back and 0
                // is returned.
                if (count == 0)
                {
                    if (null != trans)
                        trans.Rollback();
                    return 0;
                }
                trans.Commit();

                return count;
            }
            catch (Exception e)
            {
                // Any failed insert rolls back the whole batch, so no rows from this call are kept
                // and the method falls through to return 0.
                if (null != trans)
                    trans.Rollback();
                MyDebug.debug(e);
                pForm.Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript("layer.msg('" + JsonConvert.SerializeObject("保存消息记录文件异常") + "')");
            }
            finally
            {
                // The connection is closed in the finally whether the batch committed or rolled
                // back.
                if (null != con)
                    con.Close();
                LockHistoryClass.LockFlagExit();
            }
            return 0;
        }

        #endregion
    }
}
