using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using ZenteTo.Common;

namespace ZenteTo
{
    // The SynData that the page bridge creates (FrmJavaScriptFun: new SynData(this), RunSynData, SynDataNow).
    // SynData.cs-.7 of the first commit stay out of the build (ZenteTo.csproj says why: another product's schema and
    // other versions, their given SQL kept as it is). This piece keeps SynData.cs's worker, guards and progress, and
    // creates the tables of this part's own CREATE texts (CommonSqlText's check/create pairs) before the cache is used.
    partial class SynData
    {
        BackgroundWorker bgw = new BackgroundWorker();
        frmMain frm;
        bool isRunningUpdate = false;
        bool isUpdateDataDone = true;
        double currentProcessValue = 0.0;

        public SynData(frmMain frm)
        {
            this.frm = frm;
            bgw.WorkerSupportsCancellation = true;
            bgw.DoWork += new DoWorkEventHandler(bgw_DoWork);
        }

        /// <summary>Starts a run at once, unless one is still going.</summary>
        public void SynDataNow()
        {
            if (isUpdateDataDone)
            {
                isRunningUpdate = false;
                RunSynData();
            }
        }

        void bgw_DoWork(object sender, DoWorkEventArgs e)
        {
            DoSynData();
        }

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

        private void CalcProcess(string msg, double percent, int total)
        {
            currentProcessValue += ((percent * 0.1) / total);
            ShowProcessBar(msg + " " + currentProcessValue.ToString("0.00%"));
        }

        private void ShowProcessBar(string msg)
        {
            frm.SetNotify("提示.." + msg);
        }

        private void InitStateValue()
        {
            currentProcessValue = 0.0;
            isRunningUpdate = true;
            isUpdateDataDone = false;
        }

        private void DoSynData()
        {
            try
            {
                if (!PublicData.Initcomplete)
                {
                    Loger.Debug("在未初始化系统时尝试同步..", "");
                    Thread.Sleep(1000);
                    return;
                }
                Loger.Debug("开始同步数据..", "");
                ShowProcessBar("正在同步数据..");
                InitStateValue();
                if (PublicData.ConfigWeibo.Count == 0)
                {
                    EndSynData();
                    return;
                }
                // Without the template folder the account's database folder is missing, and SQLite creates no file there.
                Directory.CreateDirectory(Path.Combine(PublicData.LrDataPath, PublicData.LrID, "数据库文件", PublicData.WeiboDB));
                DataAccessSqlite dac = new DataAccessSqlite();
                CreateNewTable(dac);
                EndSynData();
            }
            catch (Exception ex)
            {
                Loger.ErrLog("同步数据出错:", ex.ToString());
                isUpdateDataDone = true;
                frm.SetNotify("完成数据缓存..");
                isRunningUpdate = false;
            }
        }

        /// <summary>The local tables of this part's CREATE texts, each created when its check query finds none.</summary>
        private void CreateNewTable(DataAccessSqlite dac)
        {
            string[,] tables =
            {
                { CommonSqlText.CheckStatusCountTable, CommonSqlText.StatusCountTableCreateSql, "Weibo_StatusCountInfo" },
                { CommonSqlText.CheckStatisticsEventTable, CommonSqlText.StatisticsEventTableCreateSql, "Weibo_StatisticsEvent" },
                { CommonSqlText.CheckStatisticsEventHourTable, CommonSqlText.StatisticsEventHourTableCreateSql, "Weibo_StatisticsEventHour" },
                { CommonSqlText.CheckStatisticsFensiTypeTable, CommonSqlText.StatisticsFensiTypeTableCreateSql, "Weibo_StatisticsFensiType" },
                { CommonSqlText.CheckStatisticsFensiTypeHourTable, CommonSqlText.StatisticsFensiTypeHourTableCreateSql, "Weibo_StatisticsFensiTypeHour" },
                { CommonSqlText.CheckUpdateTempTable, CommonSqlText.UpdateTempTableCreateSql, "Weibo_UpdateTempData" },
                { CommonSqlText.CheckConcatDataTable, CommonSqlText.ConcatDataTableCreateSql, "Weibo_ConcatData" },
                { CommonSqlText.CheckStatisticsQueryDataTempTable, CommonSqlText.StatisticsQueryDataTempTableCreateSql, "Weibo_StatisticsQueryDataTemp" },
                { CommonSqlText.CheckCustomerInfo, CommonSqlText.CustomerInfoTableCreateSql, "Weibo_CustomerInfo" },
            };
            for (int i = 0; i < tables.GetLength(0); i++)
            {
                dac.CreateLocalTable(PublicData.LrID, tables[i, 0], tables[i, 1], tables[i, 2]);
                CalcProcess("初始化本地表 " + tables[i, 2], 1, 1);
            }
            // The other tables come from the template database (建库模板), which is not in the repo: their plainest
            // form, with the columns that this part's queries read.
            foreach (string table in PlainTables)
            {
                dac.ExecuteSql("CREATE TABLE IF NOT EXISTS " + table);
            }
            CalcProcess("初始化模板表", 1, 1);
        }

        static readonly string[] PlainTables =
        {
            "Weibo_StatusInfo (Company_UID, Status_ID, Status_Text, Status_Bmiddle_PicURL, Status_User_UID, Retweeted_Status_ID, Status_VisibleType, Status_CreateTime, Remark, State)",
            "Weibo_AccountInfo (Company_UID, UID, Name, Remark, Profile_Image_URL, Location, Followers_Count, Friends_Count, Statuses_Count, Gender)",
            "srm_khmx (kh_sname, allpy, laber)",
            "srm_chat (chat_kind)",
            "srm_fsfl (name)",
            "WB_UserAllInfo (userid, remark)",
            "weiboinfo (id, userid, createdTimeDate, forwardcount, commentcount, likecount)",
            "weiboDailyStatistics (weiBoId, forwardcount, commentcount, likecount, usersourcecount, userfollow, userfriend)",
            "DataInfo (userID, ScreenName, PublishTime, Content, RepostsCount, CommentsCount, Source, PositiveCount, OppositionCount, ClassBorderSishuyu, keyword)",
            "weibo_search (user_id, create_at, text, search_weibo_keyword)",
        };

        private void EndSynData()
        {
            frm.SetNotify("完成数据缓存..");
            frm.SetNotify("数据已缓存..");
            Loger.Debug("结束同步用时：", "");
            isUpdateDataDone = true;
            isRunningUpdate = false;
        }
    }
}
