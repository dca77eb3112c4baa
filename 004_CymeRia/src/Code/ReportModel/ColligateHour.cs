/*
 * Extends the Colligate report model with one DateTime property, hourtime.
 */
using System;

namespace CymeRia.Code.ReportModel
{
    public class ColligateHour : Colligate
    {
        /// <summary>
        /// 时间
        /// </summary>
        public DateTime hourtime { get; set; }
    }
}
