/*
 * Attribute that holds a member's display names in five languages plus an IsMinusField flag, which
 * the constructor sets to true.
 */
using System;

namespace HistoryRecord.Common.CustomAttributes
{
    public class LocalizedDisplayName:Attribute
    {
        public string ZhcnName { get; set; }
        public string ZhchtName { get; set; }
        public string EnName { get; set; }
        public string JaName { get; set; }
        public string KokrName { get; set; }
        public bool IsMinusField { get; set; }
        public LocalizedDisplayName() {
            IsMinusField = true;
        }
    }
}
