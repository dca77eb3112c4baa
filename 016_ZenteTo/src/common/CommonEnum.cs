/*
 * Nested enums live here, including the choice between daily and statistics data for export.
 */
namespace ZenteTo.Common
{
    public class CommonEnum
    {
        /// <summary>
        /// 微博数据导出类型
        /// </summary>
        public enum ExportDataTypeEnum
        {
            DailyData,
            StatisticsData
        }
    }
}
