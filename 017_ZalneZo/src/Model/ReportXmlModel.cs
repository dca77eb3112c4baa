using System.Collections.Generic;

namespace ZalneZo.Model
{
    #region  ReportXML

    /// <summary>
    /// One saved report layout; order ranks layouts and isDefault marks the one to use first.
    /// </summary>
    public class ReportXMLModel
    {
        #region  关键属性
        /// <summary>
        /// id 关键属性
        /// </summary>
        public int id { get; set; }
        //string
        /// <summary>
        /// name 关键属性
        /// </summary>
        public string name { get; set; }
        //int
        /// <summary>
        /// order 关键属性
        /// </summary>
        public int order { get; set; }
        //bool
        /// <summary>
        /// isDefault 关键属性
        /// </summary>
        public bool isDefault { get; set; }
        //int
        /// <summary>
        /// defaultCategory 关键属性
        /// </summary>
        public int defaultCategory { get; set; }
        //string
        /// <summary>
        /// searchCondition 关键属性
        /// </summary>
        public string searchCondition { get; set; }
        //int
        /// <summary>
        /// subCategory 关键属性
        /// </summary>
        public int subCategory { get; set; }
        //array
        /// <summary>
        /// ColumnList 关键属性
        /// </summary>
        public List<Colunm> ColumnList { get; set; }

        #endregion
    }
    /// <summary>
    /// One report column; order sets its position and visible hides it without removing it from
    /// ColumnList, which may be null when no columns are saved.
    /// </summary>
    public class Colunm
    {
        //string
        public string name { get; set; }
        //int
        public int order { get; set; }
        //bool
        public bool visible { get; set; }
        //int (column width, GetChat.3)
        public int colWith { get; set; }
    }
    #endregion  ReportXML
}
