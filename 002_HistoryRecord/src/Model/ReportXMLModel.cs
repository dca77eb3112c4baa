/*
 * Plain data shapes for a report definition that is serialized to XML: a report with identity,
 * ordering, flags, category numbers and a search string, holding its list of column entries.
 */
using System.Collections.Generic;

namespace HistoryRecord.Model
{
    /// <summary>
    /// AnonymousType = true tells XmlSerializer not to emit this type as a named global schema
    /// type.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ReportXMLModel
    {
        public int id { get; set; }

        public string name { get; set; }

        public int order { get; set; }

        public bool isDefault { get; set; }

        public int defaultCategory { get; set; }

        public string searchCondition { get; set; }

        public int subCategory { get; set; }

        public List<Colunm> ColumnList { get; set; }
    }
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Colunm
    {

        public string name { get; set; }

        public int order { get; set; }

        public bool visible { get; set; }
    }
}
