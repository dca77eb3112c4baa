using System;
using System.Collections.Generic;
using CymeRia.Code.ReportModel;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {
        /// <summary>
        /// 网站地域访客
        /// </summary>
        class AreaVisitors
        {
            public string area { get; set; }
            public int visitorcount { get; set; }
            /// <summary>
            /// The empty constructor leaves listCid and listIP null, so whoever fills this object
            /// must create both lists before adding to them.
            /// </summary>
            public List<string> listCid { get; set; }
            public List<string> listIP { get; set; }
            public int cpvCount { get; set; }
            public int cpvJump { get; set; }
            public int staytime { get; set; }
            public AreaVisitors()
            {
            }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public string AreaName { get; set; }
            public int GuestCount { get; set; }
            public int IPCount { get; set; }
            public int UserCount { get; set; }
            public int VisitCount { get; set; }
        }
        
        /// <summary>
        /// 网站时段指标数据
        /// </summary>
        class FluxTime
        {
            /// <summary>
            /// Unlike FluxDayTime, sdate is an int here, which fits grouping by hour of day rather
            /// than by a calendar date.
            /// </summary>
            public int sdate { get; set; }
            public int visitorcount { get; set; }
            /// <summary>
            /// listCid and listIP start as null here too, since the constructor does not create
            /// them.
            /// </summary>
            public List<string> listCid { get; set; }
            public List<string> listIP { get; set; }
            public int cpvCount { get; set; }
            public int cpvJump { get; set; }
            public int staytime { get; set; }
            public FluxTime()
            {
            }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int Attempts { get; set; }
            public int Ips { get; set; }
            public int Time { get; set; }
            public int TotalAttempts { get; set; }
            public int TotalUsers { get; set; }
        }
        
        /// <summary>
        /// 网站日指标数据
        /// </summary>
        class FluxDayTime
        {
            /// <summary>
            /// sdate is a full DateTime here, so these rows are keyed by calendar day.
            /// </summary>
            public DateTime sdate { get; set; }
            public int visitorcount { get; set; }
            public List<string> listCid { get; set; }
            public List<string> listIP { get; set; }
            public int cpvCount { get; set; }
            public int cpvJump { get; set; }
            public int staytime { get; set; }
            public FluxDayTime()
            {
            }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public DateTime Date { get; set; }
            public int NewVisitors { get; set; }
            public int PV { get; set; }
            public int UV { get; set; }
            public int Visits { get; set; }
            public int bk { get; set; }
            public int bytes { get; set; }
            public int count { get; set; }
            public DateTime day { get; set; }
            public int flux { get; set; }
            public int id { get; set; }
            public int pv { get; set; }
            public DateTime time { get; set; }
            public int typeSum { get; set; }
            public int vst { get; set; }
        }
    }
}
