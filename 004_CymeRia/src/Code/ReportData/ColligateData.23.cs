using System;
using System.Collections.Generic;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using System.Data.SQLite;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 综合数据
    /// </summary>
    public partial class ColligateData
    {

        #region 私有类

        /// <summary>
        /// 综合来源
        /// </summary>
        partial class IntegratedSource
        {

            /// <summary>
            /// 总转化
            /// </summary>
            public int cpv { get; set; }

            /// <summary>
            /// 视频请求
            /// </summary>
            public int requestcount { get; set; }

            /// <summary>
            /// 视频邀请
            /// </summary>
            public int invitecount { get; set; }

            /// <summary>
            /// 视频成功
            /// </summary>
            public int successcount { get; set; }

            /// <summary>
            /// 转化回合数
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }

            /// <summary>
            /// 构造函数
            /// </summary>
            public IntegratedSource()
            {
                // Every new instance starts with an empty, non-null map, so totals can be added to
                // it straight away without a null check. The setter is public, though, so code
                // that assigns a new map can still leave it null, and readers should not assume
                // otherwise. The map is keyed by conversation turn, and each value is the count of
                // conversions at that turn. The class keeps no link between these counts and cpv,
                // so their sum need not equal cpv.
                turneffect = new Dictionary<int, int>();
            }

            // Members that the report pieces use and no copy of this class held, written from their callers.
            public string area { get; set; }
            public int bossnum { get; set; }
            public int newspapernum { get; set; }
            public int pagevisit { get; set; }
            public int turnvolume { get; set; }
            public int uvreal { get; set; }
            public int wapuv { get; set; }
        }

        /// <summary>
        /// 综合域名数据（日）
        /// </summary>
        class IntegratedDomainDay
        {

            /// <summary>
            /// 日期
            /// </summary>
            public DateTime sdate { get; set; }

            /// <summary>
            /// 网址域名
            /// </summary>
            public string domain { get; set; }

            /// <summary>
            /// 访客数量
            /// </summary>
            public int visitorcount { get; set; }

            /// <summary>
            /// 会话数量
            /// </summary>
            public int talkcount { get; set; }

            /// <summary>
            /// 总转化
            /// </summary>
            public int cpv { get; set; }

            /// <summary>
            /// 视频请求
            /// </summary>
            public int requestcount { get; set; }

            /// <summary>
            /// 视频邀请
            /// </summary>
            public int invitecount { get; set; }

            /// <summary>
            /// 视频成功
            /// </summary>
            public int successcount { get; set; }

            /// <summary>
            /// 转化回合数
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }

            /// <summary>
            /// 构造函数
            /// </summary>
            public IntegratedDomainDay()
            {
                // The map starts empty for each day and domain record. To add to a turn, check for
                // the key first or use TryGetValue. Reading a missing turn with the indexer throws
                // KeyNotFoundException, and calling Add for a turn already present throws
                // ArgumentException. For example, two conversions at turn 3 should leave the map
                // holding 3 → 2, not two separate entries.
                turneffect = new Dictionary<int, int>();
            }

            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int abAccountCount { get; set; }
            public int abComputerCount { get; set; }
            public int abDomainCount { get; set; }
            public int callnum { get; set; }
            public int calloutcnt { get; set; }
            public int calloutnum { get; set; }
            public string domainName { get; set; }
            public DateTime dt { get; set; }
            public int losscount { get; set; }
            public int noDataDomainCount { get; set; }
            public DateTime pkdate { get; set; }
            public int product { get; set; }
            public int rscallcnt { get; set; }
            public int rstotcnt { get; set; }
            public int totalCount { get; set; }
            public int totalnum { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int MyValue { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int clientdaynum { get; set; }
            public int clientdaynum2 { get; set; }
            public int effmails { get; set; }
            public int interceptmails { get; set; }
            public int total { get; set; }
            public int turnnum { get; set; }
            // Setters that ColligateData.11 calls, over the members this class has.
            public void setDate(DateTime value) { sdate = value; }
            public void setDomain(string value) { domain = value; }
        }

        /// <summary>
        /// 综合域名数据
        /// </summary>
        class IntegratedDomain
        {
            
            /// <summary>
            /// 网址域名
            /// </summary>
            public string domain { get; set; }

            /// <summary>
            /// 访客数量
            /// </summary>
            public int visitorcount { get; set; }

            /// <summary>
            /// 会话数量
            /// </summary>
            public int talkcount { get; set; }

            /// <summary>
            /// 总转化
            /// </summary>
            public int cpv { get; set; }

            /// <summary>
            /// 视频请求
            /// </summary>
            public int requestcount { get; set; }

            /// <summary>
            /// 视频邀请
            /// </summary>
            public int invitecount { get; set; }

            /// <summary>
            /// 视频成功
            /// </summary>
            public int successcount { get; set; }

            /// <summary>
            /// 转化回合数
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }

            /// <summary>
            /// 构造函数
            /// </summary>
            public IntegratedDomain()
            {
                // The overall domain total gets its own empty map, separate from any daily record.
                // Merging daily maps into it means adding the values for matching turns. For
                // example, daily maps of {1 → 2} and {1 → 1, 4 → 1} merge to {1 → 3, 4 → 1}.
                turneffect = new Dictionary<int, int>();
            }

            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int MyValue { get; set; }
            public int abAccountCount { get; set; }
            public int abComputerCount { get; set; }
            public int abDomainCount { get; set; }
            public string domainName { get; set; }
            public int losstotalCount { get; set; }
            public int noDataDomainCount { get; set; }
            public int totalCount { get; set; }
        }

        /// <summary>
        /// 综合部门数据（日）
        /// </summary>
        class IntegratedDepartmentDay
        {

            /// <summary>
            /// 日期
            /// </summary>
            public DateTime sdate { get; set; }

            /// <summary>
            /// 部门Id
            /// </summary>
            public int department { get; set; }

            /// <summary>
            /// 访客数量
            /// </summary>
            public int visitorcount { get; set; }

            /// <summary>
            /// 会话数量
            /// </summary>
            public int talkcount { get; set; }

            /// <summary>
            /// 总转化
            /// </summary>
            public int cpv { get; set; }

            /// <summary>
            /// 视频请求
            /// </summary>
            public int requestcount { get; set; }

            /// <summary>
            /// 视频邀请
            /// </summary>
            public int invitecount { get; set; }

            /// <summary>
            /// 视频成功
            /// </summary>
            public int successcount { get; set; }

            /// <summary>
            /// 转化回合数
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }

            /// <summary>
            /// 构造函数
            /// </summary>
            public IntegratedDepartmentDay()
            {
                // Each day and department record owns a separate map. An empty map means no turn
                // counts have been recorded for that day, even if cpv is non-zero.
                turneffect = new Dictionary<int, int>();
            }

            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int AdjustmentNum { get; set; }
            public int EmployPeoNum { get; set; }
            public int LeavePeoNum { get; set; }
            public int NotCalPeoNum { get; set; }
            public int OtherLefPeoNum { get; set; }
            public int TotalNumber { get; set; }
            public int active_grades { get; set; }
            public int avg_money { get; set; }
            public int avg_time { get; set; }
            public DateTime date { get; set; }
            public int department_id { get; set; }
            public DateTime dt_time { get; set; }
            public int expense_pro { get; set; }
            public int inactive_yield { get; set; }
            public int inactive_yield_grades { get; set; }
            public int integrateddepart { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int DeptID { get; set; }
            public int MedicalRecordQuantity { get; set; }
            public int alone { get; set; }
            public int female { get; set; }
            public int forecast { get; set; }
            public int male { get; set; }
            public int thetime { get; set; }
        }

        /// <summary>
        /// 综合部门数据
        /// </summary>
        class IntegratedDepartment
        {

            /// <summary>
            /// 部门Id
            /// </summary>
            public int department { get; set; }

            /// <summary>
            /// 访客数量
            /// </summary>
            public int visitorcount { get; set; }

            /// <summary>
            /// 会话数量
            /// </summary>
            public int talkcount { get; set; }

            /// <summary>
            /// 总转化
            /// </summary>
            public int cpv { get; set; }

            /// <summary>
            /// 视频请求
            /// </summary>
            public int requestcount { get; set; }

            /// <summary>
            /// 视频邀请
            /// </summary>
            public int invitecount { get; set; }

            /// <summary>
            /// 视频成功
            /// </summary>
            public int successcount { get; set; }

            /// <summary>
            /// 转化回合数
            /// </summary>
            public Dictionary<int, int> turneffect { get; set; }

            /// <summary>
            /// 构造函数
            /// </summary>
            public IntegratedDepartment()
            {
                // The overall department total starts with its own empty map. Counts are plain int
                // values with no overflow check, so sums past int.MaxValue wrap around unless the
                // code runs in a checked context.
                turneffect = new Dictionary<int, int>();
            }

            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int active_grades { get; set; }
            public int avg_money { get; set; }
            public int avg_time { get; set; }
            public int department_id { get; set; }
            public int expense_pro { get; set; }
            public int inactive_yield { get; set; }
            public int inactive_yield_grades { get; set; }
            // Accessor pairs that the report pieces call and no copy of this class held, written from their callers.
            private int m_FieldValue;
            public void SetFieldValue(int value) { m_FieldValue = value; }
            public int GetFieldValue() { return m_FieldValue; }
        }

        // IntegratedAreaDay stands once, in ColligateData.24.cs (the copy with the area its callers read).

        #endregion

    }

}
