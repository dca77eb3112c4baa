/*
 * Holds one record of decimal quality scores, along with identifying strings, a sync day and
 * version, a state value, a remark, ten spare text fields and timing values. The class has no
 * behavior beyond its constructor. The constructor sets every string to empty rather than null,
 * every score to zero and every date to DateTime.MinValue, so a new instance can be read without
 * null checks.
 */
using System;

namespace EllaTec.Codes.JsonEntity.BaiduQuality
{
	public class BaiduQualityDetailData
	{
		public long ID { get; set; }

		public DateTime SyncDataDay { get; set; }

		public int SyncDataVersionNum { get; set; }

		public string Baidu_SSID { get; set; }

		public string Baidu_AccountID { get; set; }

		public string SWT_ID { get; set; }

		public string SWT_CID { get; set; }

		public string SWT_SID { get; set; }

		/// <summary>
		/// Each score starts at decimal.Zero, so a score that was never assigned reads the same as
		/// a real score of zero.
		/// </summary>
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

		/// <summary>
		/// Unlike the two DateTime fields below it, this is filled at construction, from the local
		/// clock, in 100-nanosecond ticks since 1 January of year 1.
		/// </summary>
		public long Ticks { get; set; }

		public DateTime Create_Time { get; set; }

		public DateTime Update_Time { get; set; }

		public BaiduQualityDetailData()
		{
			SyncDataDay = DateTime.MinValue;
			// This version number and DataState both start at 1, not 0.
			SyncDataVersionNum = 1;
			Baidu_SSID = string.Empty;
			Baidu_AccountID = string.Empty;
			SWT_ID = string.Empty;
			SWT_CID = string.Empty;
			SWT_SID = string.Empty;
			service_score = decimal.Zero;
			quality_score = decimal.Zero;
			aver_time_score = decimal.Zero;
			first_time_score = decimal.Zero;
			max_time_score = decimal.Zero;
			lose_num_score = decimal.Zero;
			service_bad_score = decimal.Zero;
			service_negative_score = decimal.Zero;
			service_satisfied_score = decimal.Zero;
			reply_duplicate_score = decimal.Zero;
			reply_more_contact_score = decimal.Zero;
			reply_invalid_score = decimal.Zero;
			reply_satisfied_score = decimal.Zero;
			DataState = 1;
			Remark = string.Empty;
			ExtendField1 = string.Empty;
			ExtendField2 = string.Empty;
			ExtendField3 = string.Empty;
			ExtendField4 = string.Empty;
			ExtendField5 = string.Empty;
			ExtendField6 = string.Empty;
			ExtendField7 = string.Empty;
			ExtendField8 = string.Empty;
			ExtendField9 = string.Empty;
			ExtendField10 = string.Empty;
			Ticks = DateTime.Now.Ticks;
			// Create_Time and Update_Time stay at DateTime.MinValue until a caller assigns them.
			Create_Time = DateTime.MinValue;
			Update_Time = DateTime.MinValue;
		}
	}
}
