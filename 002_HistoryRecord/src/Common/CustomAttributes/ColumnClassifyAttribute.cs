/*
 * Attribute that carries a classification name, given through its constructor, for the member it
 * marks.
 */
using System;

namespace HistoryRecord.Common.CustomAttributes
{
    public class ColumnClassifyAttribute:Attribute
    {
        public string ClassifyName { get; set; }
        public ColumnClassifyAttribute(string Name) { 
            ClassifyName = Name;
        }
    }
}
