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
    }
}
