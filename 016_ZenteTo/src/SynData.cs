/*
 * Runs a local data sync on a BackgroundWorker so the form stays responsive. SynDataNow or
 * RunSynData starts the worker, which calls DoSynData. DoSynData creates the local SQLite tables,
 * reads stored ticks and posts a query to the web API for each configured station. It then runs
 * the per-account pass in SynBaseTables and finishes in EndSynData. The flags isRunningUpdate and
 * isUpdateDataDone control whether a new run may start, and progress text goes to the form through
 * frm.SetNotify.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ZenteTo.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading.Tasks;

namespace ZenteTo
{
    partial class SynData
    {
        /// <summary>
        /// Runs DoSynData off the UI thread; cancellation is enabled so SynDataNow can request it
        /// with CancelAsync.
        /// </summary>
        BackgroundWorker bgw = new BackgroundWorker();
        frmMain frm;
        /// <summary>
        /// True from InitStateValue until EndSynData or the error handler clears it; while true,
        /// RunSynData will not start the worker.
        /// </summary>
        bool isRunningUpdate = false;
        /// <summary>
        /// Starts true so the first SynDataNow call goes through; InitStateValue sets it false, so
        /// SynDataNow ignores calls until the run ends.
        /// </summary>
        bool isUpdateDataDone = true;

        /// <summary>
        /// job:同步账号表的起始ticket集合
        /// </summary>
        Dictionary<string, JObject> _dicSyncAccountDataBeginTics = new Dictionary<string, JObject>();
        Dictionary<string, JObject> _dicSyncMsgDataBeginTics = new Dictionary<string, JObject>();
        /// <summary>
        /// 同步客户数据起始ticket集合
        /// </summary>
        Dictionary<string, JObject> _dicSyncCustomerDataBeginTics = new Dictionary<string, JObject>();
        /// <summary>
        /// 同步状态id
        /// </summary>
        string _syncGuid;

        /// <summary>
        /// Progress fraction that InitStateValue resets to 0 and CalcProcess adds to; 1.0 is shown
        /// as 100.00%.
        /// </summary>
        double currentProcessValue = 0.0;
        /// <summary>
        /// EndSynData checks this flag; while it is true, EndSynData returns before clearing
        /// isRunningUpdate.
        /// </summary>
        bool isWaitingSyncData = false;


        Dictionary<string, JObject> DicSyncTicks = new Dictionary<string, JObject>();
        /// <summary>
        /// Typed as object, so every use casts it to Stopwatch. CreateNewTable and SynBaseTables
        /// share it, and only the finally block in SynBaseTables resets it.
        /// </summary>
        object _watch = new Stopwatch();

        object _watchForEveryUpdate = new Stopwatch();

        List<string> lstDateTimeField = new List<string>() { "publish_time", "lastupdate_time", "last_update_time", "create_time", "accept_time", "accept_date", "hz_date", "crt_time" };
        /// <summary>
        /// Wires the worker to DoSynData; the completion handler does nothing, so all end-of-run
        /// state is set inside DoSynData itself.
        /// </summary>
        public SynData(frmMain frm)
        {
            this.frm = frm;
            bgw.WorkerSupportsCancellation = true;
            bgw.DoWork += new DoWorkEventHandler(bgw_DoWork);
            bgw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgw_RunWorkerCompleted);
        }

        /// <summary>
        /// Acts only after the previous run has finished. It clears isRunningUpdate so the second
        /// guard in RunSynData passes. CancelAsync only requests a stop, so if the worker is still
        /// busy, RunSynData returns without starting a new run.
        /// </summary>
        public void SynDataNow()
        {
            if (isUpdateDataDone)
            {
                isRunningUpdate = false;
                bgw.CancelAsync();
                RunSynData();
            }
        }

        void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            DoSynData();
        }

        void bgw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }

        /// <summary>
        /// Starts the worker only when it is idle and no run is marked active; otherwise the call
        /// is silently dropped.
        /// </summary>
        public void RunSynData()
        {
            if (bgw.IsBusy)
            {
                return;
            }
            if (!isRunningUpdate)
            {
                bgw.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Each call adds percent*0.1/total. For example, percent 1.0 and total 5 add 0.02, and the
        /// "0.00%" format shows that as "2.00%".
        /// </summary>
        private void CalcProcess(string msg, double percent, int total)
        {
            currentProcessValue += ((percent * 0.1) / total);
            ShowProcessBar(msg + " " + currentProcessValue.ToString("0.00%"));
        }

        private void ProcessComplete()
        {
            ShowProcessBar("完成数据缓存.." + "100%");
        }

        /// <summary>
        /// 显示进度条
        /// </summary>
        /// <param name="msg"></param>
        private void ShowProcessBar(string msg)
        {
            string tip = "提示.." + msg;
            frm.SetNotify(tip);
        }

        /// <summary>
        /// 关闭进度条
        /// </summary>
        private void CloseProcessBar()
        {
            frm.SetNotify("完成数据缓存..");
        }
        /// <summary>
        /// 重新初始化状态值
        /// </summary>
        private void InitStateValue()
        {
            // Called at the start of each run to reset progress and mark the run active and
            // unfinished.
            currentProcessValue = 0.0;
            isRunningUpdate = true;
            isUpdateDataDone = false;
        }

        /// <summary>
        /// 核心方法---同步数据
        /// </summary>
        private void DoSynData()
        {
            try
            {
                // Before initialization it sleeps 1 s and returns without changing any flag or
                // calling EndSynData.
                if (!PublicData.Initcomplete)
                {
                    Loger.Debug("在未初始化系统时尝试同步..", "");
                    Thread.Sleep(1000);
                    return;
                }

                // A fresh id is generated for every run.
                _syncGuid = Guid.NewGuid().ToString();
                Loger.Debug("开始同步数据..", "");
                ShowProcessBar("正在同步数据..");
                InitStateValue();
                // Distinct station ids from the configuration; if there are none, the run ends at
                // once through EndSynData.
                List<string> lstStationID = PublicData.ConfigWeibo.Select(x => x["StationID"].ToString()).Distinct().ToList();
                if (lstStationID == null || lstStationID.Count == 0)
                {
                    EndSynData();
                    return;
                }

                // The order matters: tables must exist before ticks are read and before the API
                // results are applied.
                DataAccessSqlite dac = new DataAccessSqlite();
                CreateNewTable(dac);
                InitMaxTicks(dac);
                List<JObject> checkData = GetCheckDataFromAPI(dac, lstStationID);

                if (checkData == null || checkData.Count == 0)
                {
                    EndSynData();
                    return;
                }

                // Wait blocks the worker thread until SynBaseTables finishes, so EndSynData runs
                // only after the per-account pass.
                Task.Factory.StartNew(() => SynBaseTables(dac, checkData)).Wait();

                EndSynData();
            }
            catch (Exception ex)
            {
                // Logs the error and resets both flags. Without this, isUpdateDataDone would stay
                // false and SynDataNow would ignore every later call.
                Loger.ErrLog("同步数据出错:", ex.ToString());
                isUpdateDataDone = true;
                CloseProcessBar();
                isRunningUpdate = false;
            }

        }

        /// <summary>
        /// 根据本机器的数据请求远程服务器的数据，这个才是原始的状态，通过这个状态，与本地数据进行同步
        /// </summary>
        /// <returns></returns>
        private List<JObject> GetCheckDataFromAPI(DataAccessSqlite dac, List<string> lstStationID)
        {
            // Holds one result per station whose request succeeded. Failed stations are skipped
            // silently, so if every request fails the list is empty and DoSynData ends the run.
            List<JObject> checkSyncDatas = new List<JObject>();
            Parallel.ForEach(lstStationID, stationId =>
            {
                try
                {
                    #region 数据来源表
                    // The query and arguments are the same for every station.
                    string sql = "select * from dataform ";
                    JObject args = new JObject();
                    var checkData = RestHelper.PostData(PublicData.WebApi + "dataform/read.json", sql, args);
                    #endregion
                    checkSyncDatas.Add(checkData);

                }
                catch (Exception ex)
                {
                }

            });
            return checkSyncDatas;
        }

        /// <summary>
        /// 同步基础表
        /// </summary>
        private void SynBaseTables(DataAccessSqlite dac, List<JObject> checkData)
        {
            try
            {
                // 开启调试模式
                if (PublicData.IsOpenStopWatch)
                {

                    ((Stopwatch)_watch).Start();
                }

                // 每次同步数据 先清除无效的关联数据
                dac.ExecuteSql("delete from WeiboRelevancy where credit_id not in (select id from ProgramAccount)");
                // Runs over every configured account row in parallel; if the body throws, it logs
                // the error and the account's mark_name and moves on.
                Parallel.ForEach(PublicData.ConfigWeibo, rowAccount =>
                {
                    try
                    {
                        Loger.Debug("进入下一个账户..", "");
                    }
                    catch (Exception ex)
                    {
                        Loger.Debug("多线程报错:" + ex.Message, "");
                        Loger.Debug("跳过当前账户:" + rowAccount["mark_name"].ToString(), "");
                    }
                });
                // Because the stopwatch was not reset after CreateNewTable, this logged time also
                // includes the table-creation time.
                if (PublicData.IsOpenStopWatch)
                {
                    ((Stopwatch)_watch).Stop();
                    Loger.Debug("同步基础表--job--费时：" + ((Stopwatch)_watch).Elapsed.TotalSeconds, "");
                }
            }
            catch
            {
            }
            finally
            {
                // 开启调试模式
                if (PublicData.IsOpenStopWatch)
                {

                    ((Stopwatch)_watch).Reset();
                }
            }

        }

        #region 生成新的内部数据库的表
        /// <summary>
        /// 生成数据库表
        /// </summary>
        private void CreateNewTable(DataAccessSqlite dac)
        {
            // Runs each table's SQL from PublicData in a fixed order on the one connection.
            // SqlDBRefreshProgram is executed twice, at the write-sync step and again near the
            // end.
            if (PublicData.IsOpenStopWatch)
            {
                ((Stopwatch)_watch).Start();
            }
            #region 人事员工表
            dac.ExecuteSql(PublicData.SqlDBStaff);
            #endregion
            #region 应用表
            dac.ExecuteSql(PublicData.SqlDBProgram);
            #endregion
            #region 账户表的表--独立出来减少锁
            dac.ExecuteSql(PublicData.SqlDBAccount);
            #endregion
            #region 写同步表 广告创意独立出来减少锁--等待同步
            dac.ExecuteSql(PublicData.SqlDBRefreshProgram);

            #endregion
            #region 地区表
            dac.ExecuteSql(PublicData.SqlDBArea);
            #endregion
            #region 微博码表
            dac.ExecuteSql(PublicData.SqlDBWbCode);
            #endregion
            #region 微吧关灯对象
            dac.ExecuteSql(PublicData.SqlDBWeiBarCommentRelation);
            #endregion
            #region 信用用户表
            dac.ExecuteSql(PublicData.SqlDBCreditUser);
            #endregion
            #region 装修用户
            dac.ExecuteSql(PublicData.SqlDBUser);
            #endregion
            #region 关闭账户的回复关键词语表
            dac.ExecuteSql(PublicData.SqlDBReplyWord);
            #endregion
            #region 站点表
            dac.ExecuteSql(PublicData.SqlDBStation);
            #endregion
            #region 同步设置表
            dac.ExecuteSql(PublicData.SqlSettingSync);
            #endregion
            #region 活动批次表
            dac.ExecuteSql(PublicData.SqlActivitySource);
            #endregion

            #region 客服的话术,行业的话术

            dac.ExecuteSql(PublicData.SqlCreditReplyWord);
            #endregion
            #region 敏感词库表

            dac.ExecuteSql(PublicData.SqlDBSensitiveWord);
            dac.ExecuteSql(PublicData.SqlDBSensitive);
            #endregion
            #region 客户表
            dac.ExecuteSql(PublicData.SqlDBCustomer);
            #endregion
            #region 微吧跟踪用户表
            dac.ExecuteSql(PublicData.SqlDBWeiBarWeiBoFollowUpUser);
            #endregion

            #region 规划原始迹象
            dac.ExecuteSql(PublicData.SqlDBFormTrace);
            #endregion

            #region 客户拜访记录
            dac.ExecuteSql(PublicData.SqlDBCustomerLinkLog);
            #endregion

            #region 目标客户跟人性地址表
            dac.ExecuteSql(PublicData.SqlDBCustomerInformation);
            #endregion

            #region 新浪消息接受表
            dac.ExecuteSql(PublicData.SqlWeiBoAccceptedMessage);
            #endregion

            #region 腾讯消息接受表
            dac.ExecuteSql(PublicData.SqlWeiBarAccceptedMessage);
            #endregion

            #region 参与社区点赞表
            dac.ExecuteSql(PublicData.SqlWeiBarCommentRelation);
            #endregion

            #region 新浪微博刷新表
            dac.ExecuteSql(PublicData.SqlDBRefreshProgram);
            #endregion
            #region 同步QQ客户消息记录表
            dac.ExecuteSql(PublicData.SqlDBQQProtocolMsgRecordV2);
            #endregion

            #region 搜索绑定-客户
            dac.ExecuteSql(PublicData.SqlRelationRelevancy);
            #endregion
            if (PublicData.IsOpenStopWatch)
            {
                ((Stopwatch)_watch).Stop();
                Loger.Debug("创建表耗时：" + ((Stopwatch)_watch).Elapsed.TotalSeconds, "");
            }
        }
        #endregion

        #region 结束同步表数据

        /// <summary>
        /// Updates the notification text and marks the run finished. If isWaitingSyncData is true,
        /// it returns before clearing isRunningUpdate, and RunSynData keeps refusing to start until
        /// SynDataNow clears that flag.
        /// </summary>
        private void EndSynData()
        {
            CloseProcessBar();
            frm.SetNotify("数据已缓存..");
            Loger.Debug("结束同步用时：", "");
            isUpdateDataDone = true;

            if (isWaitingSyncData)
            {
                return;
            }
            isWaitingSyncData = true;
            isWaitingSyncData = false;
            isRunningUpdate = false;
        }
        #endregion

        #region 得到最大的ticks
        /// <summary>
        /// 得到最大的ticks
        /// </summary>
        /// <param name="dac"></param>
        /// <param name="key"></param>
        /// <param name="insertTicks">插入的ticks</param>
        /// <param name="updateTicks">更新的ticks</param>
        /// <returns></returns>
        bool GetMaxTicksFromTicksTable(DataAccessSqlite dac, string key, out long insertTicks, out long updateTicks)
        {
            // Both outputs stay 0 when no row exists or when a column is empty.
            insertTicks = 0;
            updateTicks = 0;
            string CountSql = "select * from MaxTicksTable where key = {0}";
            // Only {0} appears in the format, so the key is inserted as written and the second
            // argument is not used.
            string cSql = string.Format(CountSql, key, true.ToString());
            var ds = dac.ExecuteDataSet(cSql);

            // Returns true whenever a row exists, even if both columns were empty and both ticks
            // stay 0.
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(ds.Tables[0].Rows[0]["InsertTicks"].ToString()))
                {
                    insertTicks = Convert.ToInt64(ds.Tables[0].Rows[0]["InsertTicks"].ToString());
                }
                if (!string.IsNullOrEmpty(ds.Tables[0].Rows[0]["UpdateTicks"].ToString()))
                {
                    updateTicks = Convert.ToInt64(ds.Tables[0].Rows[0]["UpdateTicks"].ToString());
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// 得到各种各样的表的最大ticks来组装，id为key
        /// </summary>
        private Dictionary<string, JObject> GetTicsFromBaseTable(DataAccessSqlite dac)
        {
            // Builds one JObject of InsertTicks and UpdateTicks for each table and station. The
            // key is the table name followed by the station, so table "Area" and station "7" give
            // "Area7".
            Dictionary<string, JObject> tempTicks = new Dictionary<string, JObject>();
            List<string> lstAccountIds = PublicData.ConfigWeibo.Select(x => x["StationID"].ToString()).Distinct().ToList();
            if (lstAccountIds == null || lstAccountIds.Count == 0)
            {
                return tempTicks;
            }
            foreach (var accountId in lstAccountIds)
            {
                // Loops over every config row of the station, so two rows with the same StationID
                // produce the same keys, and Dictionary.Add throws on the second.
                var lstAcount = PublicData.ConfigWeibo.Where(x => x["StationID"].ToString() == accountId);
                if (lstAcount != null && lstAcount.Count() > 0)
                {
                    foreach (var rowAcount in lstAcount)
                    {
                        string station = rowAcount["StationID"].ToString();
                        foreach (var tn in PublicData.DBTableNames)
                        {
                            long InsertTicks = 0;
                            long UpdateTicks = 0;
                            dac.GetMaxTicks(tn, station, out InsertTicks, out UpdateTicks);
                            JObject ticks = new JObject();
                            ticks.Add("InsertTicks", InsertTicks);
                            ticks.Add("UpdateTicks", UpdateTicks);
                            tempTicks.Add(tn + station, ticks);
                        }
                    }
                }
            }
            return tempTicks;
        }
        #endregion
    }
}
