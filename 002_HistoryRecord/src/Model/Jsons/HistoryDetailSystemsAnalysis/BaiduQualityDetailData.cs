/*
 * A plain data record holding identifiers, a visit time, a set of decimal scores, status fields
 * and ten spare text fields. Its constructor gives most fields a non-null starting value, so a
 * fresh instance can be read or filled in without null checks on those fields.
 */
using System;

namespace HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis
{
    /// <summary>
    /// Has no behavior beyond its defaults, and every property is a public get/set pair, so a
    /// caller can overwrite any value after construction.
    /// </summary>
    public class BaiduQualityDetailData
    {
        public long ID { get; set; }
        public long Visitors_Id { get; set; }
        public DateTime SyncDataDay { get; set; }
        public int SyncDataVersionNum { get; set; }
        public string Baidu_SSID { get; set; }
        public string Baidu_AccountID { get; set; }
        public string SWT_ID { get; set; }
        public string SWT_CID { get; set; }
        public string SWT_SID { get; set; }
        /// <summary>
        /// The constructor does not set vtime, so it starts as default(DateTime), the same value as
        /// DateTime.MinValue. ipfrom, Operator and Operators likewise start as null rather than
        /// empty.
        /// </summary>
        public DateTime vtime { get; set; }
        public string ipfrom { get; set; }
        public string Operator { get; set; }
        public string Operators { get; set; }
        public decimal service_score { get; set; }
        public decimal quality_score { get; set; }
        public decimal aver_time_score { get; set; }
        public decimal first_time_score { get; set; }
        public decimal max_time_score { get; set; }
        public decimal lose_num_score { get; set; }
        public decimal service_bad_score { get; set; }
        public decimal service_negative_score { get; set; }
        public decimal service_satisfied_score { get; set; }
        public decimal reply_duplicate_score { get; set; }
        public decimal reply_more_contact_score { get; set; }
        public decimal reply_invalid_score { get; set; }
        public decimal reply_satisfied_score { get; set; }
        public int DataState { get; set; }
        public string Remark { get; set; }
        public string ExtendField1 { get; set; }
        public string ExtendField2 { get; set; }
        public string ExtendField3 { get; set; }
        public string ExtendField4 { get; set; }
        public string ExtendField5 { get; set; }
        public string ExtendField6 { get; set; }
        public string ExtendField7 { get; set; }
        public string ExtendField8 { get; set; }
        public string ExtendField9 { get; set; }
        public string ExtendField10 { get; set; }
        public long Ticks { get; set; }
        public DateTime Create_Time { get; set; }
        public DateTime Update_Time { get; set; }
        /// <summary>
        /// The constructor does not set IsReady, so it starts at 0, as do ID and Visitors_Id.
        /// </summary>
        public int IsReady { get; set; }
        public BaiduQualityDetailData()
        {
            // DateTime.MinValue is the starting date here and for Create_Time and Update_Time,
            // matching what vtime gets implicitly.
            this.SyncDataDay = DateTime.MinValue;
            // New records start at version 1, and DataState also starts at 1 rather than 0.
            this.SyncDataVersionNum = 1;
            this.Baidu_SSID = string.Empty;
            this.Baidu_AccountID = string.Empty;
            this.SWT_ID = string.Empty;
            this.SWT_CID = string.Empty;
            this.SWT_SID = string.Empty;
            // Setting zero explicitly matches the decimal default, so every score field starts at
            // 0m.
            this.service_score = decimal.Zero;
            this.quality_score = decimal.Zero;
            this.aver_time_score = decimal.Zero;
            this.first_time_score = decimal.Zero;
            this.max_time_score = decimal.Zero;
            this.lose_num_score = decimal.Zero;            
            this.service_bad_score = decimal.Zero;
            this.service_negative_score = decimal.Zero;
            this.service_satisfied_score = decimal.Zero;
            this.reply_duplicate_score = decimal.Zero;
            this.reply_more_contact_score = decimal.Zero;
            this.reply_invalid_score = decimal.Zero;
            this.reply_satisfied_score = decimal.Zero;
            
            this.DataState = 1;
            this.Remark = string.Empty;
            // Empty strings keep all ten spare fields and Remark non-null from the start.
            this.ExtendField1 = string.Empty;
            this.ExtendField2 = string.Empty;
            this.ExtendField3 = string.Empty;
            this.ExtendField4 = string.Empty;
            this.ExtendField5 = string.Empty;
            this.ExtendField6 = string.Empty;
            this.ExtendField7 = string.Empty;
            this.ExtendField8 = string.Empty;
            this.ExtendField9 = string.Empty;
            this.ExtendField10 = string.Empty;
            // Set from the local clock at construction, counting 100-nanosecond intervals, so
            // instances made at different moments differ unless a caller overwrites the value.
            this.Ticks = DateTime.Now.Ticks;
            this.Create_Time = DateTime.MinValue;
            this.Update_Time = DateTime.MinValue;
        }
    }
}
