/*
 * Holds a report period's start and end as strings, which the three-argument constructor fills
 * from a TimeType and two DateTimes through PublicClass helpers. Date selects ToDateStart_Str and
 * ToDateEnd_Str, Hour selects ToHourStart_Str and ToHourEnd_Str, and startTime feeds only the
 * start while endTime feeds only the end.
 */
using System;

namespace CymeRia.Code.ReportModel
{
    /// <summary>
    ///  当前时间段
    /// </summary>
    public class CurrentTimeSpan
    {
        public CurrentTimeSpan()
        {
            this.StartDateTime = null;
            this.EndDateTime = null;
        }

        public CurrentTimeSpan(TimeType type, DateTime startTime, DateTime endTime)
        {
            // Both bounds begin null, so any TimeType other than Date or Hour leaves the span with
            // no start or end.
            this.StartDateTime = null;
            this.EndDateTime = null;
            bool date_falg = false;
            bool hour_falg = false;

            if (type == TimeType.Date)
            {
                date_falg = true;
            }
            else if (type == TimeType.Hour)
            {
                hour_falg = true;
            }

            if (date_falg)
            {
                this.StartDateTime = PublicClass.ToDateStart_Str(startTime);
                this.EndDateTime = PublicClass.ToDateEnd_Str(endTime);
            }
            if (hour_falg)
            {
                this.StartDateTime = PublicClass.ToHourStart_Str(startTime);
                this.EndDateTime = PublicClass.ToHourEnd_Str(endTime);
            }
        }

        /// <summary>
        /// 开始日期
        /// </summary>
        public string StartDateTime { get; set; }


        /// <summary>
        /// 结束日期
        /// </summary>
        public string EndDateTime { get; set; }

    }
}
