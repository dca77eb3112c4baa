namespace CymeRia.Code.ReportModel
{
    /// <summary>
    /// One configurable report column; IsDisplay decides whether it is shown.
    /// </summary>
    public class DynamicCol
    {
        public DynamicCol()
        {
            // -1 and null mean the column is not yet set; new columns start hidden.
            ColumnKey = -1;
            ColumnName = null;
            IsDisplay = false;
        }

        /// <summary>
        /// 列key
        /// </summary>
        public int ColumnKey { get; set; }


        /// <summary>
        /// 列名
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsDisplay { get; set; }
        // Members that the report pieces use and no copy of this class held, written from their callers.
        public bool HaveGroup { get; set; }
        public int PresetValue { get; set; }
        public string colName { get; set; }
    }
}
