/*
 * Syncs source visitor data over whole months and extracts a lowercase host from a referrer.
 * StartSyncSourceVisitorsData widens the range to month boundaries, passes each date from
 * PublicClass.GetDateList to SyncSourceVisitorsData with the same worker, and stops on
 * cancellation. GetDomainURL returns an empty string for null, empty or non-http input.
 */
using System;
using System.Collections.Generic;
using NPOI.HSSF.UserModel;//引用后才可以操作xls文件
using NPOI.POIFS.FileSystem;//引用后才可以操作xls文件
using Net.HtmlUI;
using System.Windows.Forms;
using NPOI.SS.UserModel;
using System.ComponentModel;


namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 流量统计取数
    /// </summary>
    public partial class FluxData
    {
        


        /// <summary>
        /// 开始统计取数
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="worker"></param>
        public void StartSyncSourceVisitorsData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // For 15 Mar to 10 May the range becomes 1 Mar to 31 May, because the end is the first
            // of the month after dtEnd minus one day.
            List<DateTime> listDayTime = PublicClass.GetDateList(new DateTime(dtStart.Year, dtStart.Month, 1), new DateTime(dtEnd.Year, dtEnd.Month, 1).AddMonths(1).AddDays(-1));
            foreach (DateTime dt in listDayTime)
            {
                // Checked before each date, so a cancel request stops the loop before the next
                // date starts.
                if (worker.CancellationPending) break;

                SyncSourceVisitorsData(dt, worker);
            }


        }
        /// <summary>
        /// 根据REFER取前缀域名
        /// </summary>
        /// <param name="strRefer"></param>
        /// <returns></returns>
        private static string GetDomainURL(Object strRefer)
        {
            if (strRefer != null)
            {
                string strRef = strRefer.ToString().ToLower();
                if (strRef == "")
                {
                    return "";
                }

                if (strRef.IndexOf("http") == -1)
                {
                    return "";
                }

                // Replace removes the scheme text wherever it appears in the string, not only at
                // the start.
                if (strRef.IndexOf("https://") > -1)
                {
                    strRef = strRef.Replace("https://", "");
                }

                if (strRef.IndexOf("http://") > -1)
                {
                    strRef = strRef.Replace("http://", "");
                }

                var p = strRef.IndexOf("/");

                if (p == -1)
                {
                    return strRef;
                }
                else
                {
                    string newString = strRef.Substring(0, p);

                    return newString;
                }
            }
            return "";
  
        }
    }
}
