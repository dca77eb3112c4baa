/*
 * Handlers each take an argument list and return a compact JSON string of the form {"action":
 * callback name, "text": inner object serialized again as compact JSON}; where input is needed, a
 * JSON payload is read from index 1. The data comes from the static LRPara settings, from HTTP
 * posts to the configured server, or from two SQLite files in the site's BDTiny data folder, one
 * holding tb_clients and the other tb_chat. SetCrad and GetHomeData log and rethrow failures. The
 * other handlers catch them and still return an envelope, carrying a false flag, an empty list or
 * an error action.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using ObviNor.Common;

namespace ObdaNor
{
    internal partial class FrmJSAPI_Info
    {
        /// <summary>
        /// 设置寄语名片
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SetCrad(List<string> args)
        {
            // Reads a card from the payload, uploads an inline head image first if there is one,
            // posts the card with site and user ids to the upcard action, and returns the server's
            // JSON reply inside a SetInfoCallBack envelope.
            JObject jResult = new JObject();
            JObject jdata = new JObject();
            string name = string.Empty;
            string headurl = string.Empty;
            string Tel = string.Empty;
            string QQ = string.Empty;
            string Wechat = string.Empty;
            string Remark = string.Empty;//标签
            try
            {
                JObject jo = new JObject();
                // Each of the six keys read below must be present: a missing key gives a null
                // token whose ToString throws, and the catch then logs and rethrows.
                if (!string.IsNullOrEmpty(args[1]))
                {
                    jo = JObject.Parse(args[1]);
                }
                name = jo["name"].ToString();
                headurl = jo["headurl"].ToString();
                Tel = jo["Tel"].ToString();
                QQ = jo["QQ"].ToString();
                Wechat = jo["Wechat"].ToString();
                Remark = jo["Remark"].ToString();

                #region 如果是base64字符串
                // A data URI is recognised by one of four prefixes; any other headurl, such as an
                // ordinary link, is posted unchanged.
                if (headurl.Contains("data:image/jpeg;base64,") || headurl.Contains("data:image/png;base64") || headurl.Contains("data:image/jpg;base64") || headurl.Contains("data:image/gif;base64"))
                {
                    // Everything after the first comma is the base64 payload, e.g.
                    // "data:image/png;base64,XYZ" gives perstr "XYZ" and type ".png". The jpg
                    // prefix matches none of the branches below and keeps the ".jpg" default.
                    int i = headurl.IndexOf(",");
                    string perstr = headurl.Substring(i + 1);
                    string type = ".jpg";
                    if (headurl.Contains("data:image/jpeg;base64,"))
                        type = ".jpeg";
                    else if (headurl.Contains("data:image/png;base64"))
                        type = ".png";
                    else if (headurl.Contains("data:image/gif;base64"))
                        type = ".gif";
                    // The upload result's imgurl is a relative path that is appended to a base URL
                    // on the next line.
                    ModUploadImg imgupload = UploadImg(type, LRPara.SITEID, perstr);
                    // Every "api" substring in the string returned by ServerUrl becomes "cimg",
                    // and the uploaded path is appended, so the card carries a link to the
                    // uploaded copy instead of the inline data.
                    headurl = LRPara.ServerUrl("https://miniapp.example/api/").Replace("api", "cimg") + imgupload.imgurl;
                }
                #endregion
                // The posted body adds the site and user ids from LRPara to the six card fields,
                // with lower-case keys for tel, qq, wechat and remark.
                JObject jpost = new JObject();
                jpost.Add("siteid", LRPara.SITEID);
                jpost.Add("userid", LRPara.USERID);
                jpost.Add("name", name);
                jpost.Add("headurl", headurl);
                jpost.Add("tel", Tel);
                jpost.Add("qq", QQ);
                jpost.Add("wechat", Wechat);
                jpost.Add("remark", Remark);
                string url = LRPara.ServerUrl("https://miniapp.example/api/MnSettings.ashx?action=upcard");
                string data = HttpUtil.SendHttpPost(url, jpost.ToString());
                // The reply must be a JSON object; Parse throws otherwise, and the catch rethrows
                // after logging.
                jResult = JObject.Parse(data);
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_Info_SetCrad" + ex.ToString());
                // Because of the rethrow, no envelope is built on failure and the caller receives
                // the exception.
                throw;
            }

            jdata.Add("action", "SetInfoCallBack");
            jdata.Add("text", jResult != null ? jResult.ToString(Formatting.None) : "");
            return jdata.ToString(Formatting.None);
        }

        /// <summary>
        /// 获客客户列表
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCusInfor(List<string> args)
        {
            JArray jList = new JArray();
            JObject jdata = new JObject();
            JObject jobj = new JObject();
            try
            {

                // LRPara.OPERATORS holds a JSON array, and each element with non-empty text
                // becomes one {username} entry, e.g. ["a","","b"] gives two entries, a and b.
                JArray jarr = JArray.Parse(LRPara.OPERATORS);
                for (int i = 0; i < jarr.Count; i++)
                {
                    if (jarr[i].ToString() != "")
                    {
                        JObject jTable = new JObject();
                        jTable.Add("username", jarr[i].ToString());
                        jList.Add(jTable);
                    }
                }
            }
            catch (Exception ex)
            {
                // Parsing an empty string throws, so an unset OPERATORS lands here and answers
                // with the error callback and the empty text object "{}" instead of a list.
                if (LRPara.OPERATORS == "")
                {
                    jdata.Add("action", "GetCusInforErrCallBack");
                    jdata.Add("text", jobj != null ? jobj.ToString(Formatting.None) : "");
                    return jdata.ToString(Formatting.None);
                }
                // Any other failure is only logged, and the normal callback follows with whatever
                // entries were added before the exception.
                MyDebug.debug("FrmJSAPI_GetCusInfor" + ex.ToString());
            }
            jobj.Add("list", jList);
            jdata.Add("action", "GetCusInforCallBack");
            jdata.Add("text", jobj != null ? jobj.ToString(Formatting.None) : "");
            return jdata.ToString(Formatting.None);
        }

        /// <summary>
        /// 获取返回图片地址
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetQrImgData(List<string> args)
        {
            JObject jresult = new JObject();
            JObject jobj = new JObject();
            bool success = false;
            try
            {
                // The site id is sent both in the posted body and in the query string, and cusname
                // is sent empty.
                JObject jpost = new JObject();
                jpost.Add("siteid", LRPara.SITEID);
                jpost.Add("cusname", "");

                string url = LRPara.ServerUrl("https://miniapp.example/api/QrCode.ashx?action=getqransdata&siteid=") + LRPara.SITEID;
                string result = HttpUtil.SendHttpPost(url, jpost.ToString());
                JObject model = (JObject)JsonConvert.DeserializeObject(result);
                // The reply's success token is read as text and converted, so it must be present
                // and hold a boolean value; otherwise the exception is logged and success stays
                // false.
                if (Convert.ToBoolean(model["success"].ToString()))
                {
                    success = true;
                    // list is stored as a string, the serialized JSON of the server's list, so the
                    // receiver has to parse it a second time.
                    jobj.Add("list", model["list"].ToString());
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_GetQrImgData" + ex.ToString());
            }
            // success is added on every path, while list appears only when the server reported
            // success.
            jobj.Add("success", success);
            jresult.Add("action", "GetQrImgDataCallBack");
            jresult.Add("text", jobj != null ? jobj.ToString(Formatting.None) : "");
            return jresult.ToString(Formatting.None);

        }

        /// <summary>
        /// 获取首页统计数据
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetHomeData(List<string> args)
        {
            // The payload is parsed outside the try, so an unparsable one throws without being
            // logged.
            JObject jResult1 = JObject.Parse(args[1]);
            JObject jResult = new JObject();
            JObject jdata = new JObject();
            JArray jList = new JArray();
            bool Success = false;
            try
            {
                string starttime = jResult1["starttime"].ToString();
                string endtime = jResult1["endtime"].ToString();
                // Only when both bounds are empty does the range default to today, 00:00:00 to
                // 23:59:00; with just one empty bound, Convert.ToDateTime below throws on the
                // empty text.
                if (starttime.Length == 0 && endtime.Length == 0)
                {
                    starttime = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
                    endtime = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:00";
                }


                #region 首管帐号
                string countrysWhere = "";
                string countrysWhere1 = "";
                #endregion


                #region #1.0 获客数据统计
                // The client database file sits in the site's BDTiny folder; GetAysDataHead opens
                // the same two files.
                string dbpath10 = CommonClass.GetDataPath(LRPara.SITEID + "\\BDTiny", "tb_clients.config");
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + dbpath10))
                {
                    conn.Open();
                    using (SQLiteTransaction transaction = conn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            // Builds one aggregate row. It counts clients created after starttime
                            // that have a mobile number and, separately, those with a wechatcode.
                            // endtime does not bound this count, and ifnull turns a sum over no
                            // rows into 0.
                            StringBuilder commandtext = new StringBuilder();
                            commandtext.Append(" select ");
                            commandtext.Append(" ifnull(sum((case when mobile != ''  then 1 else 0 end)),0) as mobilenum, ");
                            commandtext.Append(" ifnull(sum((case when wechatcode != '' then 1 else 0 end)),0) as wechatcodenum ");
                            commandtext.Append(" from tb_clients");
                            commandtext.Append(" where datetime(createtime) > @starttime ");
                            cmd.CommandText = commandtext.ToString();
                            SQLiteParameter param4 = new SQLiteParameter("@starttime", System.Convert.ToDateTime(starttime));
                            cmd.Parameters.Add(param4);
                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    JObject jTable = new JObject();
                                    // The keys are renamed for the receiver: mobilenum becomes
                                    // forelectricitynum and wechatcodenum becomes wxcodenum.
                                    jTable.Add("forelectricitynum", dr["mobilenum"].ToString());
                                    jTable.Add("wxcodenum", dr["wechatcodenum"].ToString());
                                    jList.Add(jTable);
                                }
                            }
                            transaction.Commit();
                        }

                    }
                    conn.Close();
                }

                #endregion


                #region #1.1 分析数据
                // The chat statistics live in the second database file, so a separate connection
                // is opened on it.
                dbpath10 = CommonClass.GetDataPath(LRPara.SITEID + "\\BDTiny", "baiduapp.config");
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + dbpath10))
                {
                    conn.Open();
                    using (SQLiteTransaction transaction = conn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            countrysWhere1 = "";
                            if (countrysWhere != "") countrysWhere1 = countrysWhere1 + " AND  nowcusname in(" + countrysWhere + ")";

                            // Chats in range are tiered by cusmsgcount when vismsgcount > 0: 9 or
                            // more is rattlingtalk, 5 to 8 is preferablytalk and 2 to 4 is
                            // generaltalk. validtalk needs both counts non-zero and invalidtalk
                            // has at least one at zero, so for non-null counts those two split the
                            // rows. A chat with cusmsgcount 6 and vismsgcount 1 adds to
                            // preferablytalk and validtalk; one with 1 and 3 adds to validtalk
                            // only.
                            StringBuilder commandtext = new StringBuilder();
                            commandtext.Append(" select ");
                            commandtext.Append(" count(*) as totalcall, ");
                            commandtext.Append(" ifnull(sum((case when cusmsgcount >= 9 and vismsgcount > 0 then 1 else 0 end)),0) as rattlingtalk, ");
                            commandtext.Append(" ifnull(sum((case when cusmsgcount >= 5 and cusmsgcount < 9 and vismsgcount > 0 then 1 else 0 end)),0) as preferablytalk, ");
                            commandtext.Append(" ifnull(sum((case when cusmsgcount >= 2 and cusmsgcount< 5 and vismsgcount > 0 then 1 else 0 end)),0) as generaltalk, ");
                            commandtext.Append(" ifnull(sum((case when cusmsgcount != 0 and vismsgcount != 0 then 1 else 0 end)),0) as validtalk, ");
                            commandtext.Append(" ifnull(sum((case when (cusmsgcount=0 and vismsgcount != 0)or(cusmsgcount!=0 and vismsgcount = 0)or(cusmsgcount = 0 and vismsgcount = 0) then 1 else 0 end)),0) as invalidtalk ");
                            commandtext.Append(" from tb_chat");
                            // A chat counts only if it was created after starttime and also ended
                            // before endtime.
                            commandtext.Append(" where datetime(createtime) > @starttime and datetime(endtime) < @endtime " + countrysWhere1);
                            cmd.CommandText = commandtext.ToString();
                            SQLiteParameter param4 = new SQLiteParameter("@starttime", System.Convert.ToDateTime(starttime));
                            SQLiteParameter param5 = new SQLiteParameter("@endtime", System.Convert.ToDateTime(endtime));
                            cmd.Parameters.Add(param4);
                            cmd.Parameters.Add(param5);
                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    JObject jTable = new JObject();
                                    int totalcall = int.Parse(dr["totalcall"].ToString());
                                    jTable.Add("totalcall", totalcall.ToString());
                                    jTable.Add("rattlingtalk", dr["rattlingtalk"].ToString());
                                    jTable.Add("preferablytalk", dr["preferablytalk"].ToString());
                                    jTable.Add("generaltalk", dr["generaltalk"].ToString());
                                    jTable.Add("validtalk", dr["validtalk"].ToString());
                                    jTable.Add("invalidtalk", dr["invalidtalk"].ToString());
                                    // This object is appended after the client counts, so the list
                                    // returned on success holds two objects in that order.
                                    jList.Add(jTable);
                                }
                            }
                            transaction.Commit();
                        }

                    }
                    conn.Close();
                }



                #endregion
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_GetHomeData" + ex.ToString());
                // As in SetCrad, the exception propagates and no callback envelope is built.
                throw;
            }
            jdata.Add("list", jList);
            jResult.Add("action", "GetHomeDataCallBack");
            jResult.Add("text", jdata != null ? jdata.ToString(Formatting.None) : "");
            return jResult.ToString(Formatting.None);
        }


        /// <summary>
        /// 获取当前客户权限(查看数据)
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetCusAuth(List<string> args)
        {
            JObject jResult = new JObject();
            JObject jdata = new JObject();
            Boolean data = false;
            try
            {
                // Only the exact string "1" sets the flag; any other value, including null, leaves
                // it false.
                if (LRPara.ISADMIN == "1")
                    data = true;
            }
            catch
            {
                // A throw while reading the setting is answered as no permission, so the caller
                // still gets an envelope.
                data = false;
            }
            jdata.Add("data", data);
            jResult.Add("action", "GetCusAuthCallBack");
            jResult.Add("text", jdata != null ? jdata.ToString(Formatting.None) : "");
            return jResult.ToString(Formatting.None);
        }


        /// <summary>
        /// 获取站点信息
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSiteMessage(List<string> args)
        {
            JObject jResult = new JObject();
            JObject jdata = new JObject();

            bool success = false;
            JArray jarr = new JArray();
            try
            {
                // A single-element list carries the site id, the authorization end time from
                // LRPara.AuthMaxTime under the key endtime, and the application's product version.
                JObject jsubdata1 = new JObject();
                jsubdata1.Add("siteid", LRPara.SITEID);
                jsubdata1.Add("endtime", LRPara.AuthMaxTime);
                jsubdata1.Add("version", Application.ProductVersion.ToString());
                jarr.Add(jsubdata1);
                success = true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_Info_GetAysDataHead" + ex.ToString());
            }

            // Here the success flag travels under the key data, and the action is named
            // SynGetSiteMessage rather than with a CallBack suffix.
            jdata.Add("data", success);
            jdata.Add("list", jarr);
            jResult.Add("action", "SynGetSiteMessage");
            jResult.Add("text", jdata != null ? jdata.ToString(Formatting.None) : "");
            return jResult.ToString(Formatting.None);
        }


        /// <summary>
        /// 客户经营马上体检
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetAysDataHead(List<string> args)
        {
            JObject jResult = new JObject();
            JObject jdata = new JObject();
            bool success = false;
            JArray jarr = new JArray();

            try
            {
                // dbpath10 is the client database and dbpath12 the chat database; both queries
                // below run on the chat database, and the second one attaches the client file to
                // it.
                string dbpath10 = CommonClass.GetDataPath(LRPara.SITEID + "\\BDTiny", "tb_clients.config");
                string dbpath12 = CommonClass.GetDataPath(LRPara.SITEID + "\\BDTiny", "baiduapp.config");
                // dt1 is today at midnight, and both the week window and the month window are
                // derived from it.
                DateTime dt1 = DateTime.Parse(DateTime.Now.Year + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day + " 00:00:00");
                int weekNow = Convert.ToInt32(dt1.DayOfWeek);
                weekNow = (weekNow == 0 ? (7 - 1) : (weekNow - 1));  //因为是以星期一为第一天，所以要判断weeknow等于0时，要向前推6天。
                // weekNow is the number of days since Monday. On a Wednesday, DayOfWeek is 3 and
                // weekNow is 2, so weekStart is Monday 00:00 and weekEnd is the next Monday 00:00.
                // On a Sunday, weekNow is 6.
                int day = (-1) * weekNow;
                DateTime weekStart = dt1.AddDays(day);
                DateTime weekEnd = weekStart.AddDays(7);
                // AddDays(1 - Day) moves to the first of the month, e.g. from the 15th it
                // subtracts 14 days. monthEnd is one second before the next month's first day,
                // which is 23:59:59 on the last day.
                DateTime monthStart = dt1.AddDays(1 - dt1.Day).Date;
                DateTime monthEnd = dt1.AddDays(1 - dt1.Day).Date.AddMonths(1).AddSeconds(-1);

                #region #2.1 获客总数据
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + dbpath12))
                {
                    conn.Open();
                    using (SQLiteTransaction transaction = conn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            StringBuilder commandtext = new StringBuilder();
                            commandtext.Append(" select ");
                            // Both counts use strict bounds, so a chat created exactly at
                            // weekStart or monthStart is left out; with no WHERE clause the query
                            // yields one row over the whole table.
                            commandtext.Append(" ifnull(sum((case when createtime > @dtweekfist AND createtime < @dtweeklast  then 1 else 0 end)),0) as weektalkcount,");
                            commandtext.Append(" ifnull(sum((case when createtime > @dtmonthstart AND createtime < @dtmonthend  then 1 else 0 end)),0) as monthtalkcount  ");
                            commandtext.Append(" FROM tb_chat ");
                            cmd.CommandText = commandtext.ToString();
                            SQLiteParameter param1 = new SQLiteParameter("@dtweekfist", System.Convert.ToDateTime(weekStart));
                            SQLiteParameter param2 = new SQLiteParameter("@dtweeklast", System.Convert.ToDateTime(weekEnd));
                            SQLiteParameter param3 = new SQLiteParameter("@dtmonthstart", System.Convert.ToDateTime(monthStart));
                            SQLiteParameter param4 = new SQLiteParameter("@dtmonthend", System.Convert.ToDateTime(monthEnd));
                            cmd.Parameters.Add(param1);
                            cmd.Parameters.Add(param2);
                            cmd.Parameters.Add(param3);
                            cmd.Parameters.Add(param4);
                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    JObject jsubdata = new JObject();
                                    jsubdata.Add("weektalkcount", dr["weektalkcount"].ToString());
                                    jsubdata.Add("monthtalkcount", dr["monthtalkcount"].ToString());
                                    jarr.Add(jsubdata);
                                }
                            }
                            transaction.Commit();
                        }

                    }
                    conn.Close();
                }
                #endregion

                #region #2.2 获客来源数据

                // A fresh connection to the chat database carries the attach. The attachment
                // belongs to that connection and is dropped when it closes, so each call attaches
                // again.
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + dbpath12))
                {
                    conn.Open();
                    {
                        // No transaction wraps this command, because SQLite rejects ATTACH while a
                        // transaction is open.
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            /*
                      * 男性总数 = 统计的时间内的开启的聊天的性别为男性的数量
                      * 女性总数 = 统计的时间内的开启的聊天的性别为女性的数量
                      */

                            StringBuilder commandtext = new StringBuilder();
                            // The command text holds two statements. ATTACH runs first so that the
                            // select can reach the client file's tables through the client prefix,
                            // and the reader returns the select's single row.
                            commandtext.Append("ATTACH DATABASE @path AS client;");
                            commandtext.Append("select ");
                            // Every client row is scanned. visitorcount counts clients with a
                            // non-null cid. Each gender sum counts clients of gender '1' or '2'
                            // whose cid appears in a tb_chat row created inside the week or month
                            // window.
                            commandtext.Append(" count(client.tb_clients.cid) AS visitorcount,");
                            commandtext.Append(" ifnull(sum((case when client.tb_clients.gender = '1' and client.tb_clients.cid IN(select cid from tb_chat where createtime > @dtweekfist AND createtime < @dtweeklast ) then 1 else 0 end)),0) AS weekmancount,");
                            commandtext.Append(" ifnull(sum((case when client.tb_clients.gender = '2' and client.tb_clients.cid IN(select cid from tb_chat where createtime > @dtweekfist AND createtime < @dtweeklast ) then 1 else 0 end)),0) AS weekwomancount,");
                            commandtext.Append(" ifnull(sum((case when client.tb_clients.gender = '1' and client.tb_clients.cid IN(select cid from tb_chat where createtime > @dtmonthstart AND createtime < @dtmonthend ) then 1 else 0 end)),0) AS monthmancount,");
                            commandtext.Append(" ifnull(sum((case when client.tb_clients.gender = '2' and client.tb_clients.cid IN(select cid from tb_chat where createtime > @dtmonthstart AND createtime < @dtmonthend ) then 1 else 0 end)),0) AS monthwomancount");
                            commandtext.Append(" from client.tb_clients ");
                            cmd.CommandText = commandtext.ToString();
                            SQLiteParameter param1 = new SQLiteParameter("@path", System.IO.Path.GetFullPath(dbpath10));   // the full path, as SQLiteConnection makes of its own data source
                            SQLiteParameter param2 = new SQLiteParameter("@dtweekfist", System.Convert.ToDateTime(weekStart));
                            SQLiteParameter param3 = new SQLiteParameter("@dtweeklast", System.Convert.ToDateTime(weekEnd));
                            SQLiteParameter param4 = new SQLiteParameter("@dtmonthstart", System.Convert.ToDateTime(monthStart));
                            SQLiteParameter param5 = new SQLiteParameter("@dtmonthend", System.Convert.ToDateTime(monthEnd));
                            cmd.Parameters.Add(param1);
                            cmd.Parameters.Add(param2);
                            cmd.Parameters.Add(param3);
                            cmd.Parameters.Add(param4);
                            cmd.Parameters.Add(param5);
                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    JObject jsubdata10 = new JObject();
                                    jsubdata10.Add("weekmancount", dr["weekmancount"].ToString());
                                    jsubdata10.Add("weekwomancount", dr["weekwomancount"].ToString());
                                    jsubdata10.Add("monthmancount", dr["monthmancount"].ToString());
                                    jsubdata10.Add("monthwomancount", dr["monthwomancount"].ToString());
                                    jsubdata10.Add("visitorcount", dr["visitorcount"].ToString());
                                    jarr.Add(jsubdata10);
                                }
                            }
                        }

                    }
                    conn.Close();
                }

                // jalist is added only after both queries succeed; on any failure the text carries
                // just success false, even if the first query had already filled jarr.
                jdata.Add("jalist", jarr);
                success = true;
                #endregion
            }
            catch (Exception ex)
            {

                MyDebug.debug("FrmJSAPI_Info_GetAysDataHead" + ex.ToString());
            }

            jdata.Add("success", success);
            jResult.Add("action", "GetAysDataHeadCallBack");
            jResult.Add("text", jdata != null ? jdata.ToString(Formatting.None) : "");
            return jResult.ToString(Formatting.None);
        }
    }
}
