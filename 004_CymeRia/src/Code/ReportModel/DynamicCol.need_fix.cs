namespace CymeRia.Code.ReportModel
{
    /// <summary>
    /// 动态列
    /// </summary>
    public class DynamicCol
    {
        /// <summary>
        /// 指定列
        /// </summary> 
        public int ColumnKey { get; set; }

        /// <summary>
        /// 指定列名称
        /// </summary> 
        public string ColumnName { get; set; }
    }
}
