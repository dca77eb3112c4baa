/*
 * Serializable record whose auto-properties carry display names through LocalizedDisplayName. Its
 * only behaviour is the constructor stamping createtime with the local clock when an instance is
 * built. Most fields are strings, time and createtime are DateTime, and oname is an int.
 */
using System;
using HistoryRecord.Common.CustomAttributes;

namespace HistoryRecord.Model.SqliteModel.LeaveMsg
{
	[Serializable]
	public class LeaveMsgs
	{
		/// <summary>
		/// Every attribute in this class passes the same text to all five language slots, so the
		/// displayed label stays the same whichever language the attribute resolves.
		/// </summary>
		[LocalizedDisplayName(ZhcnName = "类别", ZhchtName = "类别", JaName = "类别", KokrName = "类别", EnName = "类别")]
		public string kind { get; set; }

		[LocalizedDisplayName(ZhcnName = "编号", ZhchtName = "编号", JaName = "编号", KokrName = "编号", EnName = "编号")]
		public string id { get; set; }

		[LocalizedDisplayName(ZhcnName = "部门", ZhchtName = "部门", JaName = "部门", KokrName = "部门", EnName = "部门")]
		public string bm { get; set; }

		[LocalizedDisplayName(ZhcnName = "状态", ZhchtName = "状态", JaName = "状态", KokrName = "状态", EnName = "状态")]
		public string state { get; set; }

		/// <summary>
		/// Unlike createtime, nothing here assigns time, so a new instance holds DateTime.MinValue
		/// until a caller sets it.
		/// </summary>
		[LocalizedDisplayName(ZhcnName = "时间", ZhchtName = "时间", JaName = "时间", KokrName = "时间", EnName = "时间")]
		public DateTime time { get; set; }

		[LocalizedDisplayName(ZhcnName = "联系人", ZhchtName = "联系人", JaName = "联系人", KokrName = "联系人", EnName = "联系人")]
		public string name { get; set; }

		[LocalizedDisplayName(ZhcnName = "联系方式", ZhchtName = "联系方式", JaName = "联系方式", KokrName = "联系方式", EnName = "联系方式")]
		public string lianxi { get; set; }

		[LocalizedDisplayName(ZhcnName = "电子邮箱", ZhchtName = "电子邮箱", JaName = "电子邮箱", KokrName = "电子邮箱", EnName = "电子邮箱")]
		public string email { get; set; }

		[LocalizedDisplayName(ZhcnName = "来源地区", ZhchtName = "来源地区", JaName = "来源地区", KokrName = "来源地区", EnName = "来源地区")]
		public string ip { get; set; }

		[LocalizedDisplayName(ZhcnName = "说明", ZhchtName = "说明", JaName = "说明", KokrName = "说明", EnName = "说明")]
		public string shuoming { get; set; }

		[LocalizedDisplayName(ZhcnName = "来源网页", ZhchtName = "来源网页", JaName = "来源网页", KokrName = "来源网页", EnName = "来源网页")]
		public string frompage { get; set; }

		[LocalizedDisplayName(ZhcnName = "留言内容", ZhchtName = "留言内容", JaName = "留言内容", KokrName = "留言内容", EnName = "留言内容")]
		public string note { get; set; }

		[LocalizedDisplayName(ZhcnName = "备注", ZhchtName = "备注", JaName = "备注", KokrName = "备注", EnName = "备注")]
		public string actnote { get; set; }

		[LocalizedDisplayName(ZhcnName = "永久身份", ZhchtName = "永久身份", JaName = "永久身份", KokrName = "永久身份", EnName = "永久身份")]
		public string cid { get; set; }

		/// <summary>
		/// Along with createtime, this property has no LocalizedDisplayName attribute.
		/// </summary>
		public int oname { get; set; }

		public DateTime createtime { get; set; }

		[LocalizedDisplayName(ZhcnName = "部门ID", ZhchtName = "部门ID", JaName = "部门ID", KokrName = "部门ID", EnName = "部门ID")]
		public string serverkind { get; set; }

		/// <summary>
		/// DateTime.Now gives local time, not UTC; a caller that assigns createtime afterwards
		/// replaces this default.
		/// </summary>
		public LeaveMsgs()
		{
			createtime = DateTime.Now;
		}
	}
}
