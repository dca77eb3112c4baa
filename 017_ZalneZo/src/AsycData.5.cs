/*
 * Stores chat message records in a per-site SQLite file and runs paged sync loops over that same
 * file. SaveMsgDataList writes a batch inside one transaction. It adds each message to
 * msgDataTable and, for a room with no member row yet, adds one row to roomMembersTable, then
 * reports the outcome as an int code. SyncAllMsg and SyncTodayMsg build the same database path and
 * keep awaiting a batch call until it returns something other than 200. After each batch they
 * report a percentage of PublicData.Instance.totalDataCount through PublicClass.ReportProcess.
 */
using Chromium;
using Net.HtmlUI;
using NPOI.HSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace ZalneZo
{
    partial class AsycData : JSObject
    {
        /// <summary>
        /// Returns 1 when every message is written, 0 for an empty list or a failure while
        /// inserting rows, and -1 when opening the connection or starting the transaction throws.
        /// </summary>
        private async Task<int> SaveMsgDataList(List<ModMsg> msgDataList)
        {
            // An empty list returns 0 before any file or connection is touched, so callers get the
            // same code as an insert failure.
            if (msgDataList.Count() <= 0)
            {
                return 0;
            }
            SQLiteConnection con = null;
            SQLiteTransaction trans = null;
            // The database path is built from the current site id, so the site must be set before
            // this runs; the sync methods below build the identical path.
            string filepath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + @"\robot\db", @"\qwde.data_txt");
            // The blocking SQLite work runs inside a started task, and its int result becomes the
            // value the caller awaits.
            return await Task.Factory.StartNew(() => {

                // This outer catch only sees exceptions that the inner catch does not handle, such
                // as a failing Open or BeginTransaction, and maps them to -1.
                try
                {
                    using (con= new SQLiteConnection($"Data Source={filepath}; Version=3; Pooling=True; Max Pool Size=100;"))
                    {
                        con.Open();
                        using (trans= con.BeginTransaction())
                        {
                            SQLiteCommand cmd = null;
                            try
                            {
                                // One command object is reused for both statements of every
                                // message; its parameters are cleared before each statement
                                // because names like @roomWxid appear in both.
                                cmd = new SQLiteCommand { CommandText = "", Connection = con, Transaction = trans };
                                foreach (ModMsg msgData in msgDataList)
                                {
                                    string msgSql = $"INSERT INTO msgDataTable (roomWxid, wxid, msgType, deleteFlag, msgContent, msgTime, appMsgType, appType, msgAppExtInfo, msgInsertTime, msgAppContent, msgExtInfo) " +
                                        $"VALUES ( @roomWxid, @wxid, @msgType, @deleteFlag, @msgContent, @msgTime, @appMsgType, @appType, @msgAppExtInfo, @msgInsertTime, @msgAppContent, @msgExtInfo " +
                                        ")";
                                    cmd.CommandText = msgSql;
                                    cmd.Parameters.Clear();
                                    cmd.Parameters.AddRange(new[] {
                                            new SQLiteParameter("@roomWxid",msgData.roomWxid),
                                            new SQLiteParameter("@wxid",msgData.wxid),
                                            new SQLiteParameter("@msgType",msgData.msgType),
                                            new SQLiteParameter("@deleteFlag",msgData.deleteFlag),
                                            new SQLiteParameter("@msgContent",msgData.msgContent),
                                            new SQLiteParameter("@msgTime",msgData.msgTime),
                                            new SQLiteParameter("@appMsgType",msgData.appMsgType),
                                            new SQLiteParameter("@appType",msgData.appType),
                                            new SQLiteParameter("@msgAppExtInfo",msgData.msgAppExtInfo),
                                            new SQLiteParameter("@msgInsertTime",msgData.msgInsertTime),
                                            new SQLiteParameter("@msgAppContent",msgData.msgAppContent),
                                            new SQLiteParameter("@msgExtInfo",msgData.msgExtInfo),
                                        });
                                    int i = cmd.ExecuteNonQuery();


                                    // Inserts a member row built from this message's wxid,
                                    // nickname and msgTime only when no row with this roomWxid
                                    // exists yet. For example, messages in room R from A and then
                                    // B add (R, A), and the second message adds nothing.
                                    msgSql = $"" +
                                        $"INSERT INTO roomMembersTable (roomWxid, wxid, nickname, addTime) " +
                                        $"SELECT *FROM ( SELECT @roomWxid AS roomWxid, @wxid AS wxid, @nickname AS nickname, @addTime AS addTime ) AS tmp " +
                                        $"WHERE NOT EXISTS( SELECT roomWxid FROM roomMembersTable WHERE roomWxid = @roomWxid)  LIMIT 1; ";

                                    cmd.CommandText = msgSql;
                                    cmd.Parameters.Clear();
                                    cmd.Parameters.AddRange(new[] {
                                            new SQLiteParameter("@roomWxid",msgData.roomWxid),
                                            new SQLiteParameter("@wxid",msgData.wxid),
                                            new SQLiteParameter("@nickname",msgData.nickname),
                                            new SQLiteParameter("@addTime",msgData.msgTime),
                                        });
                                    i = cmd.ExecuteNonQuery();
                                }
                                // Reached only after every message passed both inserts; an
                                // exception on any row stops the loop there and yields 0.
                                return 1;
                            }
                            catch (Exception)
                            {
                                return 0;
                            }
                            finally
                            {
                                if (cmd != null)
                                    cmd.Dispose();
                                trans.Commit();
                                con.Close();
                            }
                            
                        }
                    }
                }
                catch (Exception)
                {
                    return -1;
                }
            });
        }

        /// <summary>
        /// Pages through message batches for the given time until a batch is not full, reporting
        /// progress after each. Returns false only when the final batch call returned a negative
        /// count.
        /// </summary>
        public async Task<bool> SyncAllMsg(DateTime time)
        {
            bool isSuccess = false;
            string cur = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + @"\robot\db", @"\qwde.data_txt");
            // Seeding count with 200 forces at least one pass. The loop continues only while a
            // batch returns exactly 200, so a short batch, zero or a negative value ends it.
            int count = 200;
            int page = 0;
            while (count == 200)
            {
                count = await Msg(time, cur);
                string progress = "";
                decimal percent = new decimal(0);
                if (PublicData.Instance.totalDataCount != 0)
                {
                    // Uses the latest batch size times the pass index, so the first pass always
                    // reports 0. For example, on the third pass (page 2) with count 200 and a
                    // total of 1000, 400/1000 gives 0.4, reported as 40.
                    percent = decimal.Round(Convert.ToDecimal(count * page) / Convert.ToDecimal(PublicData.Instance.totalDataCount), 2);
                }
                if (percent.ToString() == "")
                {
                    progress = "";
                }
                else
                {
                    progress = (percent * new decimal(100)).ToString("");
                }
                PublicClass.ReportProcess(pForm, progress);
                page = page + 1;
                progress = null;
            }
            // A final count of zero or a short batch counts as success; only a negative count
            // marks failure.
            if (count < 0)
            {
                isSuccess = false;
            }
            else
            {
                isSuccess = true;
            }
            return isSuccess;
        }

        /// <summary>
        /// Same paging, progress and result rules as SyncAllMsg, but each batch comes from
        /// todayMsg.
        /// </summary>
        public async Task<bool> SyncTodayMsg(DateTime time)
        {
            bool isSuccess = false;
            string cur = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + @"\robot\db", @"\qwde.data_txt");
            int count = 200;
            int page = 0;
            while (count == 200)
            {
                // Ends under the same rule as SyncAllMsg: the loop stops as soon as a batch
                // returns anything other than 200.
                count = await todayMsg(time, cur);
                string progress = "";
                decimal percent = new decimal(0);
                if (PublicData.Instance.totalDataCount != 0)
                {
                    percent = decimal.Round(Convert.ToDecimal(count * page) / Convert.ToDecimal(PublicData.Instance.totalDataCount), 2);
                }
                if (percent.ToString() == "")
                {
                    progress = "";
                }
                else
                {
                    progress = (percent * new decimal(100)).ToString("");
                }
                PublicClass.ReportProcess(pForm, progress);
                page = page + 1;
                progress = null;
            }
            if (count < 0)
            {
                isSuccess = false;
            }
            else
            {
                isSuccess = true;
            }
            return isSuccess;
        }
    }
}
