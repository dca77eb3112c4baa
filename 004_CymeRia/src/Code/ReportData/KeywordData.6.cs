/*
 * Syncs keyword analysis data across a date range one day at a time on a background worker,
 * checking for cancellation before each day. A static constructor creates a shared object and a
 * list of daily analysis records.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

using CymeRia.Code.ReportModel;
using Newtonsoft.Json.Linq;

namespace CymeRia.Code.ReportData
{
    public partial class KeywordData
    {
        /// <summary>
        /// 各搜索引擎来路同步
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="worker"></param>
        public void StartSyncKeywordAnalysisData(DateTime dtStart, DateTime dtEnd, System.ComponentModel.BackgroundWorker worker)
        {
            var datelist = PublicClass.GetDateList(dtStart, dtEnd);
            foreach (var item in datelist)
            {
                // Cancellation is checked before each day starts.
                if (worker.CancellationPending)
                {
                    return;
                }

                SyncKeywordAnalysisData(item, worker);
            }
        }

        /// <summary>
        /// This runs once, before the type is first used, so both static fields exist before any
        /// sync.
        /// </summary>
        static KeywordData()
        {
            o_SourceVisitors = new object();
            m_listKeywordAnalysisDay = new List<KeywordAnalysisDay>();
        }
    }
}
