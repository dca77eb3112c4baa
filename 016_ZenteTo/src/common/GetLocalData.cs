/*
 * Reads customer, chat and category data from a local SQLite database and returns each result as a
 * JSON string wrapped by OutRet. Every method runs a fixed SELECT through a new DataAccessSqlite
 * instance, then checks whether the returned DataSet holds any table. If it does, the rows are
 * serialized either as the whole table or, for the label and chat-kind queries, as a list of
 * distinct comma-separated values. If it holds no table, an error result with code "601" is
 * returned. No state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.POIFS.FileSystem;
using NPOI.XSSF.Model;
using NPOI.XSSF.UserModel;
using System.Data.SQLite;

namespace ZenteTo.Common
{
	internal partial class GetLocalData
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetFirstCustomersInfo()
		{
			string text = "";
			// Short names come back sorted by the allpy column ascending, so the serialized table
			// keeps that order.
			string text2 = "SELECT kh_sname FROM srm_khmx  ORDER BY allpy ASC";
			string text3;
			DataAccessSqlite dataAccessSqlite = new DataAccessSqlite();
			DataSet dataSet = dataAccessSqlite.Query(text2, null);
			// The error branch runs only when the DataSet holds no table at all; a table with zero
			// rows still serializes as an empty JSON array.
			bool flag2 = (dataSet.Tables.Count > 0);
			if (flag2)
			{
				text = JsonConvert.SerializeObject(dataSet.Tables[0]);
				text = OutRet.JsonResultData("Success", text, string.Empty, 0L, 0, 0);
			}
			else
			{
				text = OutRet.JsonResult("deptSName参数不存在！", null, "601");
			}
			text3 = text;
			return text3;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetAllCustomers()
		{
			string text = "";
			string text2 = "SELECT laber FROM srm_khmx";
			string text3;
			List<string> list = new List<string>();
			DataAccessSqlite dataAccessSqlite = new DataAccessSqlite();
			DataSet dataSet = dataAccessSqlite.Query(text2, null);
			bool flag2 = (dataSet.Tables.Count > 0);
			if (flag2)
			{
				// Each laber cell may hold several comma-separated labels; all rows are flattened
				// into one list of distinct labels in first-seen order, e.g. "a,b" then "b,,c"
				// gives ["a","b","c"].
				foreach (DataRow dataRow in dataSet.Tables[0].Rows)
				{
					// A DBNull cell becomes an empty string here and adds nothing.
					string[] array = dataRow[0].ToString().Split(new char[]
					{
						','
					});
					for (int i = 0; i < array.Length; i++)
					{
						string text4 = array[i];
						// Empty pieces from doubled or trailing commas are dropped.
						bool flag3 = string.IsNullOrEmpty(text4);
						if (flag3)
						{
							continue;
						}
						// List.Contains scans the whole list, so deduplication cost grows
						// quadratically with the number of distinct labels.
						bool flag4 = !list.Contains(text4);
						if (flag4)
						{
							list.Add(text4);
						}
					}
				}
				text = JsonConvert.SerializeObject(list);
				text = OutRet.JsonResultData("Success", text, string.Empty, 0L, 0, 0);
			}
			else
			{
				text = OutRet.JsonResult("deptSName参数不存在！", null, "601");
			}
			text3 = text;
			return text3;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetChatKind()
		{
			string text = "";
			string text2 = "select chat_kind from srm_chat";
			string text3;
			List<string> list = new List<string>();
			DataAccessSqlite dataAccessSqlite = new DataAccessSqlite();
			DataSet dataSet = dataAccessSqlite.Query(text2, null);
			bool flag2 = (dataSet.Tables.Count > 0);
			if (flag2)
			{
				// Same split-and-deduplicate as GetAllCustomers, applied to chat_kind values.
				foreach (DataRow dataRow in dataSet.Tables[0].Rows)
				{
					string[] array = dataRow[0].ToString().Split(new char[]
					{
						','
					});
					for (int i = 0; i < array.Length; i++)
					{
						string text4 = array[i];
						bool flag3 = string.IsNullOrEmpty(text4);
						if (flag3)
						{
							continue;
						}
						bool flag4 = !list.Contains(text4);
						if (flag4)
						{
							list.Add(text4);
						}
					}
				}
				text = JsonConvert.SerializeObject(list);
				text = OutRet.JsonResultData("Success", text, string.Empty, 0L, 0, 0);
			}
			else
			{
				text = OutRet.JsonResult("deptSName参数不存在！", null, "601");
			}
			text3 = text;
			return text3;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetFensiTypeInfo(object reqObj)
		{
			string text = "";
			string text2 = "SELECT name FROM srm_fsfl";
			string text3;
			DataAccessSqlite dataAccessSqlite = new DataAccessSqlite();
			DataSet dataSet = dataAccessSqlite.Query(text2, null);
			bool flag2 = (dataSet.Tables.Count > 0);
			if (flag2)
			{
				// Serializes as an array of objects with a name property, one per srm_fsfl row.
				text = JsonConvert.SerializeObject(dataSet.Tables[0]);
				text = OutRet.JsonResultData("Success", text, string.Empty, 0L, 0, 0);
			}
			else
			{
				text = OutRet.JsonResult("deptSName参数不存在！", null, "601");
			}
			text3 = text;
			return text3;
		}
	}
}
