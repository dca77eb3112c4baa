/*
 * Holds the inputs and outputs for an hour-range report worker. It matches the day version, with
 * an added HourArray and a list of ColligateHour results in place of a date-keyed dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace CymeRia.Code.ReportModel
{
    public class ThreadHourParam
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public string[] Param { get; set; }
        public string[] HourArray { get; set; }
        public List<DynamicCol> Cols { get; set; }
        public BackgroundWorker Worker { get; set; }
        public EventWaitHandle Handle { get; set; }
        public List<ColligateHour> Data { get; set; }
        public object LockObject { get; set; }
        public ThreadHourParam()
        {
            this.From = this.To = new DateTime();
            // Both properties share one empty array, which is harmless because a zero-length array
            // has no elements to change.
            this.Param = this.HourArray = new string[0];
            this.Cols = new List<DynamicCol>();
            this.Data = new List<ColligateHour>();
            this.Worker = new BackgroundWorker();
            this.Handle = new EventWaitHandle(false, EventResetMode.ManualReset);
            this.LockObject = new object();
        }
        // Members that the report pieces use and no copy of this class held, written from their callers.
        public DateTime FromTime { get; set; }
        public DateTime ToTime { get; set; }
        /// <summary>
        /// The constructor does not set FromTime, ToTime or Tuple, so they start at
        /// DateTime.MinValue and null.
        /// </summary>
        public object Tuple { get; set; }
    }
}
