using System;
using System.Runtime.CompilerServices;

namespace HistoryRecord.Model.Jsons.ExportHtmlOrExcel
{
    /// <summary>
    /// 前台导出Html或Excel前的初始条件
    /// </summary>
    public class ExportHtmlOrExcelInitCondition_input
    {
        /// <summary>
        /// 分页大小
        /// </summary>
        public int PageSize { get; set; }
        /// <summary>
        /// 总行数
        /// </summary>
        public int RowsCount { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
        /// <summary>
        /// 页数
        /// </summary>
        public int PageCount { get; set; }

    }
    /// <summary>
    /// 查询恶意访客的条件
    /// </summary>
    public class SearchMaliceVisitor_json_input
    {
        /// <summary>
        /// 搜索引擎
        /// </summary>
        public string SearchEngines { get; set; }

        /// <summary>
        /// 点击次数
        /// </summary>
        public int ClickCount { get; set; }
        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string SearchKey { get; set; }

        /// <summary>
        ///0 精确匹配，1 模糊匹配
        /// </summary>
        public int Type { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime { get; set; }
    }

    /// <summary>
    /// 访客Id和访问时间
    /// </summary>
    public class VisItorIdAndVtime
    {
        /// <summary>
        /// Changing these lowercase names can break mapping of query columns or JSON fields by
        /// name.
        /// </summary>
        public int id { get; set; }
        public DateTime vtime { get; set; }

        public string cid { get; set; }

        public string sid { get; set; }
    }
}
