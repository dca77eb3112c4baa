/*
 * Shapes the output for a report's display-column setting: the report's id and name, its dropdown
 * options, and its columns, each with an order, label and visibility, as property-only classes
 * with no logic.
 */
using HistoryRecord.Model.Jsons;
using System.Collections.Generic;

namespace HistoryRecord.Model.Jsons
{
    public class SetDisplayColumn_json_output
    {
        public int subCategory { get; set; }

        /// <summary>
        ///  报表ID
        /// </summary>
        public int ReportId { get; set; }

        /// <summary>
        /// 报表名
        /// </summary>
        public string ReportName { get; set; }

        /// <summary>
        ///  可选下拉项
        /// </summary>
        public List<SelectOptionModel> SelectOptionModelList { get; set; }

        /// <summary>
        /// 显示表格的所有列的名字列表
        /// </summary>
        public List<DisplayColumn> ColumnList { get; set; }
    }

    public class DisplayColumn
    {
        public string name { get; set; }
        /// <summary>
        /// Nothing in these classes sorts ColumnList by this value.
        /// </summary>
        public int order { get; set; }
        public string text { get; set; }
        /// <summary>
        /// Visibility is kept as a string, not a bool.
        /// </summary>
        public string visible { get; set; }

    }
}
