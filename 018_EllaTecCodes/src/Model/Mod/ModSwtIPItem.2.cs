/*
 * Partial class of plain properties: two IP values stored as long, origin texts, a tick count, a
 * State integer and more text fields; the System import is needed for the DateTime type of JTime.
 */
using System;

namespace EllaTec.Codes.Model.Mod {
    public partial class ModSwtIPItem {
        public int ID { get; set; }
        public long IP1 { get; set; }
        public long IP2 { get; set; }
        public string IPFrom1 { get; set; }
        public string IPFrom2 { get; set; }
        public long Tick { get; set; }
        public int State { get; set; }
        public string Lng { get; set; }
        public string IP3 { get; set; }
        public string IP4 { get; set; }
        public string OName { get; set; }
        public DateTime JTime { get; set; }
        public string OIP { get; set; }
        public string OIPFrom { get; set; }
    }
}
