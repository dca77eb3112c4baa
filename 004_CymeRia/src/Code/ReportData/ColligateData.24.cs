using System;
using System.Collections.Generic;
using CymeRia.Code.ReportModel;
using Sys.Data.DataQuery;
using CymeRia.Helpers;
using System.Web.Configuration;
using System.Data.SQLite;

namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        /// <summary>
        /// Per-region totals for one day; sdate plus area identify a row, so rows for the same
        /// region on different days stay separate.
        /// </summary>
        class IntegratedAreaDay
        {
            //date
            public DateTime sdate { get; set; }
            //区域
            public string area { get; set; }
            //访客数
            public int visitorcount { get; set; }
            //会话数
            public int talkcount { get; set; }
            //精确会话
            public int cpv { get; set; }
            //请求数
            public int requestcount { get; set; }
            //邀请数
            public int invitecount { get; set; }
            //接入数
            public int successcount { get; set; }
            //展开效果容器
            public Dictionary<int, int> turneffect { get; set; }

            public IntegratedAreaDay()
            {
                // Created up front so callers can add effect tallies without a null check; keys
                // are effect codes, values their use counts.
                this.turneffect = new Dictionary<int, int>();
            }
        }

        /// <summary>
        /// Per-region totals with no date, for figures summed over the whole reported period.
        /// </summary>
        class IntegratedArea
        {
            //区域
            public string area { get; set; }

            //访客数
            public int visitorcount { get; set; }
            //会话数
            public int talkcount { get; set; }
            //精确会话
            public int cpv { get; set; }
            //请求数
            public int requestcount { get; set; }
            //邀请数
            public int invitecount { get; set; }
            //接入数
            public int successcount { get; set; }
            //展开效果容器
            public Dictionary<int, int> turneffect { get; set; }

            public IntegratedArea()
            {
                this.turneffect = new Dictionary<int, int>();
            }
        }

        /// <summary>
        /// Totals for one day-and-time slot; unlike the region classes it carries the client ids it
        /// has seen.
        /// </summary>
        class IntegratedDayTime
        {
            //时间
            public DateTime sdate { get; set; }

            //访客数
            public int visitorcount { get; set; }
            //会话数
            public int talkcount { get; set; }
            //精确会话
            public int cpv { get; set; }
            //请求数
            public int requestcount { get; set; }
            //邀请数
            public int invitecount { get; set; }
            //接入数
            public int successcount { get; set; }

            //用于计算访客数的客户id集合
            public List<string> listCid { get; set; }
            //展开效果容器
            public Dictionary<int, int> turneffect { get; set; }

            public IntegratedDayTime()
            {
                // Visitor count is meant to come from this list of client ids, so it starts empty
                // and the same client should add its id only once, or visitors are counted twice.
                this.listCid = new List<string>();
                this.turneffect = new Dictionary<int, int>();
            }
        }

        /// <summary>
        /// Like IntegratedDayTime, but sdate is an int slot number instead of a DateTime, so slots
        /// with the same number from different days fall together.
        /// </summary>
        class IntegratedTime
        {
            //时间
            public int sdate { get; set; }

            //访客数
            public int visitorcount { get; set; }
            //会话数
            public int talkcount { get; set; }
            //精确会话
            public int cpv { get; set; }
            //请求数
            public int requestcount { get; set; }
            //邀请数
            public int invitecount { get; set; }
            //接入数
            public int successcount { get; set; }

            //用于计算访客数的客户id集合
            public List<string> listCid { get; set; }
            //展开效果容器
            public Dictionary<int, int> turneffect { get; set; }

            public IntegratedTime()
            {
                this.listCid = new List<string>();
                // Starts empty so an hour with no effects reports none rather than failing on a
                // null dictionary.
                this.turneffect = new Dictionary<int, int>();
            }
        }
    }
}
