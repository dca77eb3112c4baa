/*
 * Sends system log entries to a remote log server over HTTP POST. The archive-change entry point
 * turns the changed item into text and, if that text is not empty, posts it on a background task.
 * The public AddLog overloads cast their sub-operation enum to int and forward to one private
 * method, which builds the JSON body and posts it to the server's AddNewLog endpoint. Failures go
 * to the local error log instead of being thrown.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading.Tasks;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;


namespace EllaTec.Codes.Dal
{
	/// <summary>
	/// 系统日志数据接口层
	/// </summary>
	public class DaoLogServer
	{
		#region 档案相关日志
		/// <summary>
		/// 添加档案修改日志
		/// </summary>
		public static void AddUpdateArchivesLog(string siteid, string userid, EnumArchivesHandleSub handleSub, ModVisitorArchivesItem newItem)
		{
			try
			{
				string newInfo = LrLogHelper.GetInstanceDescriptionAndValue(newItem,Environment.NewLine);
				// An empty description means there is nothing to record, so no task is started.
				if (BelnoRix.IsEmpty(newInfo))
				{
					return;
				}
				// The task is not awaited, so the caller returns before the post finishes; the
				// private AddLog catches its own exceptions.
				Task.Factory.StartNew(() =>
				{
					AddLog(
					siteid,
					userid,
					EnumMainHandle.Archives,
					handleSub, "来访档案信息" + newItem.ID,
					newInfo);
				});
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "新增档案日志异常");
			}
		}
		#endregion

		#region 通用日志方法
		/// <summary>
		/// 添加系统日志
		/// 请注意该方法不要轻易统一修改，将影响到服务器端的日志显示
		/// </summary>
		public static void AddLog(string siteid, string userid, EnumMainHandle mainHandle, PribeVan handleSub, string title, string logMsg)
		{
			AddLog(siteid, userid, mainHandle, (int)handleSub, title, logMsg);
		}

		/// <summary>
		/// 添加系统日志
		/// 请注意该方法不要轻易统一修改，将影响到服务器端的日志显示
		/// </summary>
		public static void AddLog(string siteid, string userid, EnumMainHandle mainHandle, EnumArchivesHandleSub handleSub, string title, string logMsg)
		{
			AddLog(siteid, userid, mainHandle, (int)handleSub, title, logMsg);
		}

		/// <summary>
		/// 添加系统日志
		/// 请注意该方法不要轻易统一修改，将影响到服务器端的日志显示
		/// </summary>
		private static void AddLog(string siteid, string userid, EnumMainHandle mainHandle, int handleSub, string title, string logMsg)
		{
			try
			{
				JObject jobj = new JObject();
				jobj["siteid"] = siteid;
				jobj["mainhandle"] = ((int)mainHandle);
				jobj["handlesub"] = handleSub;
				jobj["userid"] = userid;
				jobj["logflag"] = 12000;
				jobj["operatetime"] = DateTime.Now.ToDateTimeFormat_YMDHMS_String();
				jobj["logmsg"] = logMsg;
				jobj["title"] = title;

				JObject obj = jobj;

				var url = SystemPara.SWT_LOG_SYSTEMSERVER + "/Common/AddNewLog";
				var _result = HttpUtil.SendHttpPost(url, obj.ToString(Formatting.None));
				JObject resultObj = BelnoRix.ToJObject(_result, false);
				// A response that is null, cannot be parsed or lacks a true "success" is logged
				// with its raw text, and the caller is not told.
				if (resultObj == null || !BelnoRix.ToBool(resultObj["success"]))
				{
					ErrorLog.AddLog("请求异常结果：" + _result);
				}
			}
			catch (Exception ex)
			{
				// Network and serialization errors are logged here and swallowed.
				ErrorLog.AddErrorLog(ex, "新增系统日志异常");
			}
		}
		#endregion

	}
}
