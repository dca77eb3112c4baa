/*
 * Runs SyncAreaVisitorsData once for each month that PublicClass.GetRangeMonths returns for the
 * date range, in list order, stopping early if the background worker requests cancellation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartSyncAreaVisitorsData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            List<DateTime> listMonths = PublicClass.GetRangeMonths(dtStart, dtEnd);
            foreach (DateTime month in listMonths)
            {
                // Cancellation is checked only between months, so a month already being synced
                // runs to completion and only later months are skipped.
                if (worker.CancellationPending == true) break;
                SyncAreaVisitorsData(month, worker);
            }
        }
    }
}
