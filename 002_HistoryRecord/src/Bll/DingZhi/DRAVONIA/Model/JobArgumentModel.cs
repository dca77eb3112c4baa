/*
 * Holds the settings and progress counters of a paged job: a time window, an SQL condition string,
 * paging values and totals.
 */
using System;

namespace HistoryRecord.BLL.DingZhi.DRAVONIA.Model
{
    public class JobArgumentModel
    {
        public string Name { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string SearchConditionSql { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public int Total { get; set; }
        public int Current { get; set; }
        public int ProgressPercentage { get; set; }


        public JobArgumentModel()
        {
            // Paging defaults to page index 1 with 20 rows per page unless the caller sets other
            // values.
            PageIndex = 1;
            PageSize = 20;
        }
    }
}
