/*
 * Runs SyncDomainVisitorsData once for each date that PublicClass.GetDateList returns for the
 * range, checking the BackgroundWorker for cancellation before each date. Also maps four specific
 * area labels to short fixed names and passes any other value through unchanged.
 */
using NPOI.SS.Formula.Functions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartSyncDomainVisitorsData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // The order of this list sets the order in which dates are synced.
            List<DateTime> mats = PublicClass.GetDateList(dtStart, dtEnd);
            foreach (var mat in mats)
            {
                // This is checked only between dates, so a date already being synced runs to its
                // end before cancellation takes effect.
                if (worker.CancellationPending)
                {
                    return;
                }
                SyncDomainVisitorsData(mat, worker);
            }
        }

        /// <summary>
        /// Checks the name of the area and returns the formatted name.
        /// </summary>
        /// <param name="strArea">The area name.</param>
        /// <returns>The formatted area name.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string CheckAreaName(object strArea)
        {
            string strFormatted = "";

            // Equals is called on strArea itself, so a null argument throws instead of reaching
            // the fallback branch.
            if (strArea.Equals("лю╜ка/Other"))
            {
                strFormatted = "Other";
            }
            else if (strArea.Equals("кы⌒и─"))
            {
                strFormatted = "MarylandMD";
            }
            else if (strArea.Equals("онд╓гЁ"))
            {
                strFormatted = "DC";
            }
            else if (strArea.Equals("гЁиЄ░ь"))
            {
                strFormatted = "VA";
            }
            else
            {
                // Unmatched values are cast, so a non-string object throws InvalidCastException
                // here.
                strFormatted = (string)strArea;
            }

            return strFormatted;
        }
    }
}
