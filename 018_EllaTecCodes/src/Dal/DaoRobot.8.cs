/*
 * Stores and reads the robot knowledge-base table imRobotZhiShiKu in a per-site SQLite database,
 * and exchanges knowledge ids with a remote HTTP service. Every database method gets the site's
 * connection string from GetDbFile, which creates the database from a template on first use. All
 * but ResetData take the single static rwl lock around their work. SavaData marks ids as uploaded
 * and inserts rows in one ExecuteTrans call, GetZhiShiKuKids reads pending ids and retries through
 * ResetData, and Send090700 posts ids and fills a caller's dictionary from the reply. Failures are
 * written to ErrorLog and become false, null, zero, empty or unchanged results rather than being
 * thrown.
 */
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.DBHelper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

namespace EllaTec.Codes.Dal
{
    public partial class DaoRobot
    {
        public DaoRobot() {
        }
        /// <summary>
        /// A single lock is shared by every method here and by all sites, so a write to one site's
        /// database blocks reads of every other site. The -1 timeouts passed when acquiring it make
        /// callers wait with no limit.
        /// </summary>
        static System.Threading.ReaderWriterLock rwl = new System.Threading.ReaderWriterLock();


        /// <summary>
        /// 保存同步回机器人的知识库数据
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="userid"></param>
        /// <param name="ja"></param>
        /// <param name="kidList"></param>
        /// <returns></returns>
        public static bool SavaData(string siteid,string userid, JArray ja,string kidList)
        {
            bool res = false;
            try
            {
                // Held in writer mode until the finally block, so none of the reader-locked
                // methods here run while the mark-and-insert batch is built and executed.
                rwl.AcquireWriterLock(-1);

                // Slot 0 holds the UPDATE and slots 1..ja.Count hold the INSERTs, so an array of 3
                // items gives a batch of 4 commands, passed in that order.
                SQLiteCommand[] cmds = new SQLiteCommand[ja.Count + 1];
                System.Collections.Generic.List<string> kidItems = new System.Collections.Generic.List<string>();
                // Semicolons and commas both separate ids. Only pieces that parse as long are
                // kept, and they are re-printed by long.ToString, so "12; 034,abc" yields "12" and
                // "34". This is what lets the ids be joined straight into the IN list.
                foreach (string kid in kidList.Replace(";", ",").Split(','))
                {
                    long kidValue;
                    if (long.TryParse(kid.Trim(), out kidValue)) kidItems.Add(kidValue.ToString());
                }
                // Flags the given ids as already sent to the robot, for example `_kid in(12,34)`.
                string updateSql = @"UPDATE imRobotZhiShiKu SET isUpLoadRobot=1 where _kid in(" + string.Join(",", kidItems) + ")";
                cmds[0] = (SQLiteCommand)SqliteHelper.GetCommand(updateSql, CommandType.Text, null);

                for (var i = 0; i < ja.Count; i++)
                {
                    // Each array element becomes one INSERT. The SQL text is the same every time
                    // and only the parameter values change.
                    string sql = @"insert into imRobotZhiShiKu(_kid,_intent,_topic,_subtopic,_answer,_action,
				_image,_videoBackground,_videoUrl,_url,_htmlTemplate,_dataTemplate,_speakTemplate,_stateTemplate,_nlpTemplate,
				_tag0,_tag1,_tag2,_tag3,_tag4,_tag5,_tag6,_tag7,	_tag8,_tag9,_tag10,_tag11,_tag12,_tag13,_tag14, _type,
				_extraInfo,_sendCondition,_sendUrl,_sendMethod,	_sendUserName,_sendPassword,		_postDataType,		_postData,	_compareKeywordKeys,
				_matchKeywordKeys,_compareWordCont,	_enabled) values (@_kid,@_intent,@_topic,@_subtopic,@_answer,@_action,
				@_image,@_videoBackground,@_videoUrl,@_url,@_htmlTemplate,@_dataTemplate,@_speakTemplate,@_stateTemplate,@_nlpTemplate,
				@_tag0,@_tag1,@_tag2,@_tag3,@_tag4,@_tag5,@_tag6,@_tag7,@_tag8,@_tag9,@_tag10,@_tag11,@_tag12,@_tag13,@_tag14,@_type,
				@_extraInfo,@_sendCondition,@_sendUrl,@_sendMethod,
				@_sendUserName,@_sendPassword,@_postDataType,@_postData,@_compareKeywordKeys,@_matchKeywordKeys,@_compareWordCont,
				@_enabled)";
                    // Each JSON field is read by name. A missing key makes the indexer return
                    // null, and ToString then throws into the catch, so no command runs and false
                    // is returned. The fields from @_type to @_compareKeywordKeys are stored as
                    // empty strings whatever the JSON holds.
                    SQLiteParameter[] parameters = new SQLiteParameter[]
                    {
                            new SQLiteParameter("@_kid",ja[i]["_kid"].ToString()),
                            new SQLiteParameter("@_intent",ja[i]["_intent"].ToString()),
                            new SQLiteParameter("@_topic",ja[i]["_topic"].ToString()),
                            new SQLiteParameter("@_subtopic",ja[i]["_subtopic"].ToString()),
                            new SQLiteParameter("@_answer",ja[i]["_answer"].ToString()),
                            new SQLiteParameter("@_action",ja[i]["_action"].ToString()),

                            new SQLiteParameter("@_image",ja[i]["_image"].ToString()),
                            new SQLiteParameter("@_videoBackground",ja[i]["_videoBackground"].ToString()),
                            new SQLiteParameter("@_videoUrl",ja[i]["_videoUrl"].ToString()),
                            new SQLiteParameter("@_url",ja[i]["_url"].ToString()),
                            new SQLiteParameter("@_htmlTemplate",ja[i]["_htmlTemplate"].ToString()),
                            new SQLiteParameter("@_dataTemplate",ja[i]["_dataTemplate"].ToString()),
                            new SQLiteParameter("@_speakTemplate",ja[i]["_speakTemplate"].ToString()),
                            new SQLiteParameter("@_stateTemplate",ja[i]["_stateTemplate"].ToString()),
                            new SQLiteParameter("@_nlpTemplate",ja[i]["_nlpTemplate"].ToString()),

                            new SQLiteParameter("@_tag0",ja[i]["_tag0"].ToString()),
                            new SQLiteParameter("@_tag1",ja[i]["_tag1"].ToString()),
                            new SQLiteParameter("@_tag2",ja[i]["_tag2"].ToString()),
                            new SQLiteParameter("@_tag3",ja[i]["_tag3"].ToString()),
                            new SQLiteParameter("@_tag4",ja[i]["_tag4"].ToString()),
                            new SQLiteParameter("@_tag5",ja[i]["_tag5"].ToString()),
                            new SQLiteParameter("@_tag6",ja[i]["_tag6"].ToString()),
                            new SQLiteParameter("@_tag7",ja[i]["_tag7"].ToString()),
                            new SQLiteParameter("@_tag8",ja[i]["_tag8"].ToString()),
                            new SQLiteParameter("@_tag9",ja[i]["_tag9"].ToString()),
                            new SQLiteParameter("@_tag10",ja[i]["_tag10"].ToString()),
                            new SQLiteParameter("@_tag11",ja[i]["_tag11"].ToString()),
                            new SQLiteParameter("@_tag12",ja[i]["_tag12"].ToString()),
                            new SQLiteParameter("@_tag13",ja[i]["_tag13"].ToString()),
                            new SQLiteParameter("@_tag14",ja[i]["_tag14"].ToString()),

                            new SQLiteParameter("@_type",""),

                            new SQLiteParameter("@_extraInfo",""),
                            new SQLiteParameter("@_sendCondition",""),
                            new SQLiteParameter("@_sendUrl",""),
                            new SQLiteParameter("@_sendMethod",""),
                            new SQLiteParameter("@_sendUserName",""),
                            new SQLiteParameter("@_sendPassword",""),
                            new SQLiteParameter("@_postDataType",""),
                            new SQLiteParameter("@_postData",""),
                            new SQLiteParameter("@_compareKeywordKeys",""),


                            new SQLiteParameter("@_matchKeywordKeys",ja[i]["_matchKeywordKeys"].ToString()),
                            new SQLiteParameter("@_compareWordCont",ja[i]["_compareWordCont"].ToString()),
                            new SQLiteParameter("@_enabled",ja[i]["_enabled"].ToString())
                    };
                    cmds[i + 1] = (SQLiteCommand)SqliteHelper.GetCommand(sql, CommandType.Text, parameters);
                }
                // The whole batch goes to SqliteHelper.ExecuteTrans in one call, against the
                // connection string GetDbFile builds for this site, and its boolean becomes the
                // method's result.
                res = SqliteHelper.ExecuteTrans(GetDbFile(siteid), cmds);
                if (res)
                {
                    // After a successful save the site/user entry is looked up in the shared task
                    // pool. The cast throws if the stored object is of another type.
                    Model.Mod.ModSwtPoolSyncItem mod = (Model.Mod.ModSwtPoolSyncItem)Pool.AsApplication.SwtTaskList.Get(siteid, userid);
                    if (mod != null)
                    {
                        // SyncRobotZhiShiKuList stands nowhere: SyncRobotZhiShiKuList(mod.RobotZhiShiKuList, kidList, ja);
                    }
                }
                // Returning inside try still runs finally, so the writer lock is released on every
                // path.
                return res;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "090600");
            }
            finally
            {
                rwl.ReleaseWriterLock();
            }
            // Reached only after an exception. res is false here unless ExecuteTrans had already
            // returned true before the exception.
            return res;           
        }
      
        public static DataTable GetZhiShiKu(string siteid)
        {
            DataTable res = null;
            try
            {
                // Reader mode lets several reads run together, but none of them overlaps SavaData.
                rwl.AcquireReaderLock(-1);
                string sql = @"select * from imRobotZhiShiKu  where enabled=1";
                // Null is returned instead if the query throws.
                res = SqliteHelper.GetDataTable(GetDbFile(siteid), sql, CommandType.Text, null);
                return res;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "100501");

            }
            finally
            {
                rwl.ReleaseReaderLock();
            }
            return res;
        }

        /// <summary>
        /// Counts every row, enabled or not. The scalar is converted with Convert.ToInt64, and 0 is
        /// returned when anything fails, which looks the same as an empty table.
        /// </summary>
        private static long GetCount(object siteid)
        {
            long res = 0;
            try
            {
                rwl.AcquireReaderLock(-1);
                string sql = @"select count(*) from imRobotZhiShiKu";
                res = Convert.ToInt64(SqliteHelper.ExecuteScalar(GetDbFile(siteid), sql, CommandType.Text, null));
                return res;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "090601");
            }
            finally
            {
                rwl.ReleaseReaderLock();
            }
            return res;
        }

        /// <summary>
        /// Builds the site's connection string. The path is the helper's database directory plus
        /// siteid plus a fixed suffix, and the password is a fixed prefix plus the first three
        /// characters of siteid. siteid must be a string of at least three characters; otherwise
        /// the cast or Substring throws and an empty string is returned. It takes no lock itself
        /// and relies on its callers for that.
        /// </summary>
        private static string GetDbFile(object siteid)
        {
            string res = "";
            try
            {
                string dbFile = SqliteHelper.GetDbDir() + siteid + "<db-file-suffix>";
                string pwd = "<DB_PASSWORD>" + ((string)siteid).Substring(0, 3);
                // On first use for a site, the template is copied from the application folder and
                // re-keyed from the template password to the site password, so later opens must
                // use pwd.
                if (!File.Exists(dbFile))
                {
                    File.Copy(System.Windows.Forms.Application.StartupPath + "<db-template-file>", dbFile, true);
                    SqliteHelper.ChangePassword(dbFile, pwd, "<DB_PASSWORD>");
                }
                res = "<connection-prefix>" + dbFile + "<connection-password-key>" + pwd;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "<error-code>");
            }
            return res;
        }

        static bool AddZhiShiKuData(object siteid, object _jkeys)
        {
            bool res = false;
            try
            {
                rwl.AcquireReaderLock(-1);
                JObject jk = (JObject)_jkeys;

                System.Collections.Generic.List<SQLiteCommand> cmds = new System.Collections.Generic.List<SQLiteCommand>();
                cmds.Add(new SQLiteCommand("update imRobotZhiShiKu set isUpLoadSvr=-1 where "));
                SQLiteCommand sq = null;
                SQLiteParameter[] sp = null;
                foreach (var p in jk.Properties())
                {
                    sq = new SQLiteCommand();
                    sq.CommandText = "_kid=@_id";
                    sp = new SQLiteParameter[]
                    {
                new SQLiteParameter("@_id",(string)p.Name),
                new SQLiteParameter("@_tag1",p.Value.ToString())
                    };
                    sq.Parameters.AddRange(sp);
                    cmds.Add(sq);
                }

                res = SqliteHelper.ExecuteTrans(GetDbFile(siteid), cmds.ToArray());

                return res;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "111100");
            }
            finally
            {
                rwl.ReleaseReaderLock();
            }
            return res;
        }

        /// <summary>
        /// Reads every row with isUpLoadSvr=1 into a kid-to-_tag1 map; when the same _kid appears
        /// twice, the later row's _tag1 wins. An empty map is returned when there are no rows or
        /// after an error that is not retried.
        /// </summary>
        static System.Collections.Generic.Dictionary<string, string> GetZhiShiKuKids(object siteid)
        {
            System.Collections.Generic.Dictionary<string, string> dick;
            int index = 0;
            // An error whose message contains "malformed" triggers ResetData and another pass, at
            // most twice, so there are up to three reads in all. index counts the retries.
            while (true)
            {
                // Recreated on each pass so that rows read before a failure are not carried into
                // the retry.
                dick = new System.Collections.Generic.Dictionary<string, string>();
                try
                {
                    rwl.AcquireReaderLock(-1);
                    string sql = @"select _kid,_tag1 from imRobotZhiShiKu where isUpLoadSvr=1 ";
                    DataTable dt = SqliteHelper.GetDataTable(GetDbFile(siteid), sql, CommandType.Text, null);
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            string kid = row["_kid"].ToObjectString();
                            string typeSat = row["_tag1"].ToObjectString();
                            if (dick.ContainsKey(kid))
                            {
                                dick[kid] = typeSat;
                            }
                            else
                            {
                                dick.Add(kid, typeSat);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (ex.Message.Contains("malformed") && index < 2)
                    {
                        index++;
                        ResetData(siteid);
                        // continue still runs the finally block, so the reader lock is released
                        // before the next pass takes it again. ResetData itself runs while the
                        // lock is still held.
                        continue;
                    }
                    ErrorLog.AddErrorLog(ex, "090207");
                }
                finally
                {
                    rwl.ReleaseReaderLock();
                }
                // Any pass that did not continue ends the loop, whether it succeeded or logged an
                // error.
                break;
            }
            return dick;
        }

        /// <summary>
        /// Runs an UPDATE that sets _kid to its own value, which rewrites every row without
        /// changing its data. It takes no lock of its own; its only caller here holds the reader
        /// lock while calling it.
        /// </summary>
        static void ResetData(object siteid) {
            try
            {
                SqliteHelper.ExecuteNonQuery(GetDbFile(siteid), @"update imRobotZhiShiKu set _kid=_kid", CommandType.Text, null);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "090600");
            }           
        }

        /// <summary>
        /// Posts the site id and kids as compact JSON of the form {"SiteId":...,"Kids":[...]} to a
        /// remote endpoint, then merges the reply into ids in place. Nothing is returned, so the
        /// caller reads the results from the dictionary it passed.
        /// </summary>
        static void Send090700(object siteid, System.Collections.Generic.Dictionary<string, string> ids, System.Collections.Generic.List<string> kids)
        {
            JObject Jdata = new JObject();
            string mage = "";
            try
            {
                JObject json = new JObject();
                json.Add("SiteId", (string)siteid);
                JArray ja = new JArray();
                foreach (string r in kids)
                {
                    ja.Add(r);
                }
                json.Add("Kids", ja);

                string p = json.ToString(Formatting.None);
                string r1 = Http.HttpUtil.SendHttpPost(("https://zh.chatopera.com/zrWbServer/zohoSite/kRecycle"), p);
                // An empty reply is recorded as an error message instead of being parsed.
                if (r1.Length == 0)
                {
                    mage = ("响应数据为NULL。");
                }
                else
                {
                    JObject jsN = JObject.Parse(r1);
                    // A false success flag leaves ids untouched. The "site为空" message gets its own
                    // text, and every other failure gets a generic try-later text.
                    if (!bool.Parse((jsN["success"]).ToString()))
                    {
                        ErrorLog.AddLog(("090700同步api返回错误：") + (jsN["message"]).ToString());
                        if ((jsN["message"]).ToString() == ("site为空"))
                        {
                            mage = ("同步失败，未找到站点信息");
                        }
                        else
                        {
                            mage = ("同步失败，请稍后再试");
                        }
                    }
                    else
                    {
                        // dataSet is parsed as a JSON object keyed by kid. Only kids present there
                        // are written into ids, added or overwritten, and kids missing from the
                        // reply keep whatever value ids already held.
                        Jdata = JObject.Parse((jsN["dataSet"]).ToString());
                        foreach (string Ptf in kids)
                        {
                            if ((Jdata[Ptf]) != null)
                            {
                                if (ids.ContainsKey(Ptf))
                                {
                                    ids[Ptf] = (Jdata[Ptf]).ToString();
                                }
                                else
                                {
                                    ids.Add(Ptf, (Jdata[Ptf]).ToString());
                                }
                            }
                        }
                    }
                }
                // Each call that gets this far writes one log entry: the error text when mage was
                // set, otherwise the raw response through AddLogOneDay.
                if (!string.IsNullOrEmpty(mage))
                {
                    ErrorLog.AddLog(("090700信息库同步服务器，siteid：") + (string)siteid + ("，返回错误信息：") + mage);
                }
                else
                {
                    ErrorLog.AddLogOneDay(("090700信息库同步服务器，siteid：") + (string)siteid + ("，返回数据：") + r1);
                }
            }
            catch (Exception ex)
            {
                // Unparseable replies, a success value that is not a boolean, or a missing message
                // or dataSet field end here and are only logged.
                ErrorLog.AddErrorLog(ex, ("090700信息库同步服务器失败"));
            }
        }
    }
}
