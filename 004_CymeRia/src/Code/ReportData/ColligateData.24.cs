using System;
using System.Collections.Generic;
using CymeRia.Code.ReportModel;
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
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int audiences { get; set; }
            public int clickrate { get; set; }
            public int count { get; set; }
            public int credits { get; set; }
            public DateTime datadate { get; set; }
            public int datafrom { get; set; }
            public DateTime date { get; set; }
            public int fullpricecount { get; set; }
            public int linkrate { get; set; }
            public int money { get; set; }
            public int recount { get; set; }
            public int reentry { get; set; }
            public string scenicname { get; set; }
            public int status { get; set; }
            public int turnover { get; set; }
            public int turnoverzero { get; set; }
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int IntegratedAreacardnumbe { get; set; }
            public int accesscardnumber { get; set; }
            public int accessnumber { get; set; }
            public string dateformar { get; set; }
            public int integratednumbe { get; set; }
            public int isnowork { get; set; }
            public int lightnumber { get; set; }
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
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int count { get; set; }
            public int fullpricecount { get; set; }
            public int recount { get; set; }
            public int reentry { get; set; }
            public string scenicname { get; set; }
            public int turnover { get; set; }
            public int turnoverzero { get; set; }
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
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int DBuffer { get; set; }
            public int DHuanSi { get; set; }
            public int DInternet { get; set; }
            public int DOther { get; set; }
            public int DTV { get; set; }
            public int DownCount { get; set; }
            public DateTime GetinTime { get; set; }
            public int JSON { get; set; }
            public DateTime daytime { get; set; }
            public int ec { get; set; }
            public int ic { get; set; }
            public int pv { get; set; }
            public int rc { get; set; }
            public int uv { get; set; }
            public int vc { get; set; }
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
            // Members that the report pieces use and no copy of this class held, written from their callers.
            public int EffectTerminalCount { get; set; }
            public int GetTime { get; set; }
            public int Internet { get; set; }
            public int Other { get; set; }
            public int OutMaxPacketSize { get; set; }
            public int OutMinPacketSize { get; set; }
            public int TV { get; set; }
            public int UserCount { get; set; }
        }
    }
}
