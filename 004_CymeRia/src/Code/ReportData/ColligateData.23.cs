using System;
using System.Collections.Generic;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using System.Data.SQLite;
using Net.HtmlUI.Serialization;
using C1.C1Zip;
using CymeRia.Code.Serialization;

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

        }

        /// <summary>
        /// 综合区域数据（日）
        /// </summary>
        partial class IntegratedAreaDay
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
            public IntegratedAreaDay()
            {
                // Like the other holders, the daily area record starts with an empty map. Code
                // that fills the record must create entries for new turns and add to entries for
                // turns already present.
                turneffect = new Dictionary<int, int>();
            }
        }

        #endregion

    }

}
