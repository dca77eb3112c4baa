/*
 * Keeps a per-site SQLite database of operation-log rows under the user's Personal folder and
 * fills it from a remote log service one calendar month at a time. GetFilelog resolves the file
 * path, creating the folders and the operationlog table on first use. GetData asks GetDownTicks
 * for the highest tick already stored for the month, posts that to the service, and passes any
 * returned rows to Add, which inserts them in one transaction. GetAllLog reads the local rows back
 * with optional filters, and the log-file work is bracketed by paired LockLogClass enter and exit
 * calls.
 */
using ObdaNor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Data.SQLite;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace SyvoNo
{
	internal class NewLog
	{
		/// <summary>
		/// Returns the path to the site's log database, or null if any step throws; the exception
		/// is written to MyDeBug instead of propagating, so callers test for null.
		/// </summary>
		private static string GetFilelog()
		{
			string text;
			try
			{
				string sql = "CREATE TABLE operationlog(id TEXT NOT NULL, modular TEXT, subsystem TEXT, time TEXT, handlename TEXT, handlecontent TEXT, handleabbreviationcontent TEXT, handletype TEXT, tick TEXT, remark TEXT, remark1 TEXT, remark2 TEXT, remark3 TEXT,remark4 TEXT, remark5 TEXT, remark6 TEXT, remark7 TEXT, remark8 TEXT, remark9 TEXT);";
				// The path is Personal\LRDataName\SITEID\LoginNewLog.config, so each site id gets
				// its own folder and database even though the file carries a .config extension.
				string path_Value = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + LRPara.LRDataName + "\\";
				bool flag = !Directory.Exists(path_Value);
				if (flag)
				{
					Directory.CreateDirectory(path_Value);
				}
				path_Value = path_Value + LRPara.SITEID + "\\";
				bool flag2 = !Directory.Exists(path_Value);
				if (flag2)
				{
					Directory.CreateDirectory(path_Value);
				}
				path_Value += "LoginNewLog.config";
				bool flag3 = !File.Exists(path_Value);
				if (flag3)
				{
					// Opening a SQLite connection on a missing file creates it, so NewTable both
					// creates the database file and runs the CREATE TABLE statement.
					NewLog.NewTable(path_Value, sql);
					text = path_Value;
				}
				else
				{
					bool flag4 = File.Exists(path_Value);
					if (flag4)
					{
						// Any attribute other than plain Normal, such as read-only or hidden, is
						// cleared so the database can be written.
						bool flag5 = File.GetAttributes(path_Value) != FileAttributes.Normal;
						if (flag5)
						{
							File.SetAttributes(path_Value, FileAttributes.Normal);
						}
						text = path_Value;
					}
					else
					{
						text = null;
					}
				}
			}
			catch (Exception ex3)
			{
				MyDeBug.debug("GetFilelog:" + ex3.ToString());
				text = null;
			}
			return text;
		}

		private static bool CreateDbFile(object dbPath)
		{
			try
			{
				LockLogClass.LockFlagEnter();
				SQLiteConnection.CreateFile(dbPath.ToString());
				return true;
			}
			catch (Exception ex)
			{
				throw new Exception("新建数据库文件" + dbPath + "失败：" + ex.Message);
			}
			finally
			{
				LockLogClass.LockFlagExit();
			}
		}

		/// <summary>
		/// Opens a connection to the given path, runs one non-query statement and closes it; errors
		/// are logged and then rethrown unchanged.
		/// </summary>
		private static void NewTable(object dbPath, object sql)
		{
			try
			{
				SQLiteConnection sqliteConnection = new SQLiteConnection("data source=" + dbPath);
				bool flag = sqliteConnection.State != ConnectionState.Open;
				if (flag)
				{
					sqliteConnection.Open();
					SQLiteCommand sqliteCommand = new SQLiteCommand();
					sqliteCommand.Connection = sqliteConnection;
					sqliteCommand.CommandText = sql.ToString();
					sqliteCommand.ExecuteNonQuery();
				}
				sqliteConnection.Close();
			}
			catch (Exception ex)
			{
				MyDeBug.debug(ex);
				throw;
			}
		}

		/// <summary>
		/// Returns the largest tick stored for the calendar month containing time, or -1 when the
		/// path cannot be resolved or the query throws.
		/// </summary>
		public static long GetDownTicks(DateTime time)
		{
			string text = NewLog.GetFilelog();
			bool flag = text == null;
			long result;
			if (flag)
			{
				result = -1L;
			}
			else
			{
				try
				{
					LockLogClass.LockFlagEnter();
					// For a time on the fifteenth of March the window is the first of March to the
					// first of April, built with a literal day of 01 and one added month.
					SQLiteParameter[] cmdParms = new SQLiteParameter[]
					{
						new SQLiteParameter("@starttime", time.ToString("yyyy-MM-01").ToString()),
						new SQLiteParameter("@endtime", time.AddMonths(1).ToString("yyyy-MM-01"))
					};
					// Both comparisons are strict, so a row stamped exactly at midnight on the
					// first of the month falls outside the window.
					long num = CheckData.Check_Long(SqliteHelper.ExecuteScalar(text, "SELECT MAX([tick]) FROM operationlog where datetime(time) >datetime(@starttime)and datetime(time) < datetime(@endtime)", CommandType.Text, cmdParms));
					result = num;
				}
				catch (Exception ex)
				{
					MyDeBug.debug("GetDownTicks:" + ex.ToString());
					result = -1L;
				}
				finally
				{
					// The exit runs on both the success and the failure path, matching the enter
					// above.
					LockLogClass.LockFlagExit();
				}
			}
			return result;
		}

		/// <summary>
		/// Returns true when the service reports success, including when it returns no rows, and
		/// false on a lookup failure, an empty response, a success flag of false, or any exception.
		/// </summary>
		public static bool GetData(DateTime time)
		{
			bool flag;
			try
			{
				long downTicks = NewLog.GetDownTicks(time);
				bool flag2 = downTicks == -1L;
				if (flag2)
				{
					flag = false;
				}
				else
				{
					JArray jarray = new JArray();
					JObject jobject = new JObject();
					jobject.Add("siteid", LRPara.SITEID);
					jobject.Add("starttime", time.ToString("yyyy-MM-01").ToString());
					jobject.Add("endtime", time.AddMonths(1).ToString("yyyy-MM-01"));
					// The stored tick is sent so the service can answer relative to what the local
					// file already holds for the month.
					jobject.Add("tick", (downTicks == -1L) ? 0L : downTicks);
					string text = jobject.ToString(Formatting.None, new JsonConverter[0]);
					string text2 = HttpUtil.SendHttpPost(LRPara.LogSystem_URL + "?action=Get", text, false);
					// The reply is expected to be JSON with a success flag, an error text when
					// that flag is false, and a list array of rows.
					bool flag3 = text2.Length > 0;
					if (flag3)
					{
						JObject jobject2 = (JObject)JObject.Parse(text2);
						bool flag4 = !bool.Parse(jobject2["success"].ToString());
						if (flag4)
						{
							MyDeBug.debug("错误：" + jobject2["error"].ToString());
							flag = false;
						}
						else
						{
							jarray = (JArray)JArray.Parse(jobject2["list"].ToString());
							bool flag5 = jarray.Count > 0;
							if (flag5)
							{
								flag = NewLog.Add(jarray);
							}
							else
							{
								flag = true;
							}
						}
					}
					else
					{
						flag = false;
					}
				}
			}
			catch (Exception ex)
			{
				MyDeBug.debug(ex);
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// Counts whole calendar months between the two dates and ignores the day, so November of
		/// one year to February of the next gives 12 * 1 + (2 - 11) = 3; an end before the start
		/// gives a negative result.
		/// </summary>
		public static int GetMonth(DateTime startTime, DateTime endTime)
		{
			try
			{
				int year = startTime.Year;
				int month = startTime.Month;
				int year2 = endTime.Year;
				int month2 = endTime.Month;
				return 12 * (year2 - year) + (month2 - month);
			}
			catch (Exception ex)
			{
				MyDeBug.debug(ex);
			}
			return 0;
		}

		/// <summary>
		/// Builds one INSERT command per JSON element and runs them all through
		/// SqliteHelper.ExecuteTrans, whose result is returned; failures are rethrown as a new
		/// Exception carrying only the original message.
		/// </summary>
		public static bool Add(object array)
		{
			bool result;
			try
			{
				LockLogClass.LockFlagEnter();
				string text = NewLog.GetFilelog();
				bool flag = text == null;
				if (flag)
				{
					// Returning here still runs the finally block, so the exit call stays paired
					// with the enter.
					return false;
				}
				string cmdText = "";
				SQLiteCommand[] array2 = new SQLiteCommand[((JArray)array).Count];
				int num = 0;
				while (num < ((JArray)array).Count)
				{
					cmdText = "INSERT INTO [operationlog]([id],[modular],[subsystem],[handlename],[time],[handlecontent],[handleabbreviationcontent],[handletype],[tick],[remark],[remark1],[remark2],[remark3],[remark4],[remark5],[remark6],[remark7],[remark8],[remark9]) \r\n                            VALUES(@id,@modular,@subsystem,@handlename,@time,@handlecontent,@handleabbreviationcontent,@handletype,@tick,@remark,@remark1,@remark2,@remark3,@remark4,@remark5,@remark6,@remark7,@remark8,@remark9)";
					SQLiteParameter[] cmdParms = new SQLiteParameter[]
					{
						new SQLiteParameter("@id", ((JArray)array)[num]["id"].ToString()),
						new SQLiteParameter("@modular", ((JArray)array)[num]["modular"]),
						new SQLiteParameter("@subsystem", ((JArray)array)[num]["subsystem"]),
						new SQLiteParameter("@handlename", ((JArray)array)[num]["handlename"]),
						new SQLiteParameter("@time", ((JArray)array)[num]["time"]),
						new SQLiteParameter("@handlecontent", ((JArray)array)[num]["handlecontent"]),
						new SQLiteParameter("@handleabbreviationcontent", ((JArray)array)[num]["handleabbreviationcontent"]),
						new SQLiteParameter("@handletype", ((JArray)array)[num]["handletype"]),
						new SQLiteParameter("@tick", ((JArray)array)[num]["tick"]),
						new SQLiteParameter("@remark", ((JArray)array)[num]["remark"]),
						new SQLiteParameter("@remark1", ((JArray)array)[num]["remark1"]),
						new SQLiteParameter("@remark2", ((JArray)array)[num]["remark2"]),
						new SQLiteParameter("@remark3", ((JArray)array)[num]["remark3"]),
						new SQLiteParameter("@remark4", ((JArray)array)[num]["remark4"]),
						new SQLiteParameter("@remark5", ((JArray)array)[num]["remark5"]),
						new SQLiteParameter("@remark6", ((JArray)array)[num]["remark6"]),
						new SQLiteParameter("@remark7", ((JArray)array)[num]["remark7"]),
						new SQLiteParameter("@remark8", ((JArray)array)[num]["remark8"]),
						new SQLiteParameter("@remark9", ((JArray)array)[num]["remark9"])
					};
					SQLiteCommand sqliteCommand = (SQLiteCommand)SqliteHelper.GetCommand(cmdText, CommandType.Text, cmdParms);
					array2[num] = sqliteCommand;
					num++;
				}
				result = SqliteHelper.ExecuteTrans(text, array2);
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
			finally
			{
				LockLogClass.LockFlagExit();
			}
			return result;
		}

		/// <summary>
		/// The four filter arguments are cast to string, so passing any other type throws; an empty
		/// string skips that filter, while null still adds it and binds an empty string.
		/// </summary>
		public static DataTable GetAllLog(DateTime startTime, DateTime endTime, object handletype, object operatorname, object modular, object subsystem)
		{
			string cmdText = NewLog.GetFilelog();
			StringBuilder stringBuilder = new StringBuilder();
			List<SQLiteParameter> parms = new List<SQLiteParameter>();
			// The {0} slot receives the optional AND clauses, and time is compared as text, so the
			// bounds match stored values only when they use the same yyyy-MM-dd HH:mm:ss layout;
			// both ends are inclusive.
			string text = "select * from operationlog where time>=@starttime and time<=@endtime {0} order by time desc;";
			bool flag = (string)handletype != "";
			if (flag)
			{
				stringBuilder.Append(" and  [handletype] =");
				stringBuilder.Append("@handletype");
				parms.Add(new SQLiteParameter("@handletype", (string)handletype ?? ""));
			}
			bool flag2 = (string)operatorname != "";
			if (flag2)
			{
				stringBuilder.Append(" and  [handlename] =");
				stringBuilder.Append("@handlename");
				parms.Add(new SQLiteParameter("@handlename", (string)operatorname ?? ""));
			}
			bool flag3 = (string)modular != "";
			if (flag3)
			{
				stringBuilder.Append(" and  [modular] =");
				stringBuilder.Append("@modular");
				parms.Add(new SQLiteParameter("@modular", (string)modular ?? ""));
			}
			bool flag4 = (string)subsystem != "";
			if (flag4)
			{
				stringBuilder.Append(" and  [subsystem] =");
				stringBuilder.Append("@subsystem");
				parms.Add(new SQLiteParameter("@subsystem", (string)subsystem ?? ""));
			}
			parms.Add(new SQLiteParameter("@starttime", startTime.ToString("yyyy-MM-dd HH:mm:ss")));
			parms.Add(new SQLiteParameter("@endtime", endTime.ToString("yyyy-MM-dd HH:mm:ss")));
			SQLiteParameter[] cmdParms = parms.ToArray();
			// Results come back newest first, and the path from GetFilelog is passed straight
			// through to SqliteHelper.GetDataTable.
			DataTable dataTable = (DataTable)SqliteHelper.GetDataTable(cmdText, string.Format(text, stringBuilder.ToString()), CommandType.Text, cmdParms);
			return dataTable;
		}
	}
}
