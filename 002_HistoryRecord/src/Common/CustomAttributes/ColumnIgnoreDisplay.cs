/*
 * Marker attribute with no data, so code can only check whether it is present.
 */
using System;

namespace HistoryRecord.Common.CustomAttributes
{
    public class ColumnIgnoreDisplay: Attribute
    {
        public ColumnIgnoreDisplay() { 
        }
    }
}
