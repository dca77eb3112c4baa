/*
 * Holds the inputs and outputs for a day-range report worker: a date range, string parameters,
 * dynamic columns, a BackgroundWorker, a wait handle and a result dictionary keyed by date, plus a
 * lock object. The Flux classes carry one set of integer counters under an hour label. FluxSource
 * adds a source string, FluxDate adds a day timestamp and FluxHour adds an hour timestamp.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Newtonsoft.Json;

namespace CymeRia.Code.ReportModel
{
    public class ThreadDayParam
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public string[] Param { get; set; }
        public List<DynamicCol> Cols { get; set; }
        public BackgroundWorker Worker { get; set; }
        public EventWaitHandle Handle { get; set; }
        public Dictionary<DateTime, ColligateDate> Data { get; set; }
        public object LockObject { get; set; }
        public ThreadDayParam()
        {
            // new DateTime() is DateTime.MinValue, so both bounds stay at 0001-01-01 until a
            // caller sets them.
            this.From = this.To = new DateTime();
            this.Param = new string[0];
            this.Cols = new List<DynamicCol>();
            // Dictionary is not thread-safe, so threads that write here concurrently must lock on
            // one shared object such as LockObject.
            this.Data = new Dictionary<DateTime, ColligateDate>();
            this.Worker = new BackgroundWorker();
            // The handle starts unsignaled and uses manual reset, so once Set it releases every
            // waiter until Reset is called.
            this.Handle = new EventWaitHandle(false, EventResetMode.ManualReset);
            this.LockObject = new object();
        }
    }
    public class FluxSource : Flux
    {
        public string source { get; set; }

        public FluxSource()
            : base()
        {
        }
    }
    public class Flux
    {
        /// <summary>
        /// Newtonsoft.Json skips max when serializing and deserializing, so it never appears in
        /// output.
        /// </summary>
        [JsonIgnore]
        public DateTime max { get; set; }
        public string hour { get; set; }
        public int vc { get; set; }
        public int uv { get; set; }
        public int ip { get; set; }
        public int pv { get; set; }
        public int br { get; set; }
        public int stay { get; set; }
        public Flux()
        {
        }
    }
    public class FluxDate : Flux
    {
        public DateTime daytime { get; set; }
        public FluxDate()
            : base()
        {
        }
    }
    public class FluxHour : Flux
    {
        public DateTime hourtime { get; set; }
        public FluxHour()
            : base()
        {
        }
    }
}
