using System;

namespace CymeRia.Code.ReportModel
{
    /// <summary>
    /// One visitor record; every field but vtime is kept as a string, and vtime alone feeds the day
    /// comparison.
    /// </summary>
    public class Visitors
    {
        public string cid { get; set; }
        public string ip { get; set; }
        public string cpv { get; set; }
        public string chatkind { get; set; }
        public string startkind { get; set; }
        public string sidkind { get; set; }
        public string staytime { get; set; }
        public DateTime vtime { get; set; }
        public string chour { get; set; }
        // Members that the report pieces use and no copy of this class held, written from their callers.
        public string source { get; set; }
        public int cookieid { get; set; }
        public int pagecnt { get; set; }
        public int restime { get; set; }
        /// <summary>The value of the named property (ColligateData groups visitors by a column chosen at run time).</summary>
        public object getPropertyValue(string name)
        {
            return GetType().GetProperty(name)?.GetValue(this, null);
        }
    }
}
