/*
 * Serves a page hosted in a Chromium form with three script-callable functions over message
 * records kept in local SQLite files. Two query handlers copy their script arguments into a JArray
 * and queue it to a thread-pool worker. The worker reads a SQLite file under the robot data path,
 * pages the rows, and pushes JSON back by executing JavaScript in a named frame. The update
 * handler posts an encrypted request to a remote service, writes the returned id and timestamp
 * into SQLite, and reports a result code to the page. The form given to the constructor is the
 * only state the handlers share.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using Chromium.Remote.Event;
using ZalneZo.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
	internal class GetOfflineMsg : JSObject
	{
		/// <summary>
		/// Held as object and cast to HtmlUIForm in RunScript, so the form passed to the
		/// constructor must be one.
		/// </summary>
		private object pForm;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal GetOfflineMsg(frmMain parentForm)
		{
			pForm = parentForm;
			// Three functions become callable from page script; the two query handlers defer their
			// work to the thread pool, while the update handler does all its work inside the call.
			this.AddFunction(GetString(49908)).Execute += new CfrV8HandlerExecuteEventHandler(GetLeavingMsg);
			this.AddFunction(GetString(49938)).Execute += new CfrV8HandlerExecuteEventHandler(GetLeavingMsg_new);
			this.AddFunction(GetString(49976)).Execute += new CfrV8HandlerExecuteEventHandler(SetLeavingMsg_new);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetLeavingMsg(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			JArray jArray = new JArray();
			if (e.Arguments == null || e.Arguments.Length == 0)
			{
				return;
			}
			// The first and second arguments must both be non-empty, otherwise the call is dropped
			// with no reply to the page.
			if (string.IsNullOrEmpty(e.Arguments[0].ToString()) || string.IsNullOrEmpty(e.Arguments[1].ToString()))
			{
				return;
			}
			// Arguments 0 to 5 are start time, end time, page index, page size, keyword and a tag
			// that is echoed back in the result script.
			for (int i = 0; i < 6; i++)
			{
				jArray.Add(e.Arguments[i].StringValue);
			}
			// The handler returns to script at once; results reach the page later through
			// RunScript.
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetLeavingMsg), jArray);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetLeavingMsg_new(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			JArray jArray = new JArray();
			if (e.Arguments == null || e.Arguments.Length == 0)
			{
				return;
			}
			if (string.IsNullOrEmpty(e.Arguments[0].ToString()) || string.IsNullOrEmpty(e.Arguments[1].ToString()))
			{
				return;
			}
			for (int i = 0; i < 9; i++)
			{
				jArray.Add(e.Arguments[i].StringValue);
			}
			ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetLeavingMsg_new), jArray);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsynGetLeavingMsg(object para)
		{
			ModelOfflineMsg modelOfflineMsg;
			JArray jArray = JArray.Parse(para.ToString());
			try
			{
				string startTime = jArray[0].ToString();
				string endTime = jArray[1].ToString();
				string pageIndex = jArray[2].ToString();
				string pageSize = jArray[3].ToString();
				string keyword = jArray[4].ToString();
				string tag = jArray[5].ToString();
				List<ModelOfflineMsg> list = new List<ModelOfflineMsg>();
				int totalCount = 0;
				string dbPath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + GetString(1706), GetString(1728));
				using (SQLiteConnection sQLiteConnection = new SQLiteConnection(GetString(1426) + dbPath))
				{
					sQLiteConnection.Open();
					using (SQLiteTransaction transaction = sQLiteConnection.BeginTransaction())
					{
						using (SQLiteCommand command = new SQLiteCommand(sQLiteConnection))
						{
							// The template gets its extra fragment only when a keyword is given,
							// and the keyword parameter is added under the same condition, so text
							// and parameters stay in step.
							command.CommandText = string.Format(GetString(50014), string.IsNullOrEmpty(keyword) ? "" : GetString(50344));
							command.Parameters.Add(new SQLiteParameter(GetString(47844), (object)Convert.ToDateTime(startTime)));
							command.Parameters.Add(new SQLiteParameter(GetString(47868), (object)Convert.ToDateTime(endTime)));
							// Offset is (pageIndex - 1) * pageSize; page 3 with size 20 gives 40.
							// Empty or non-numeric values throw here and end in the catch branch.
							command.Parameters.Add(new SQLiteParameter(GetString(47888), (object)((int.Parse(pageIndex) - 1) * int.Parse(pageSize))));
							command.Parameters.Add(new SQLiteParameter(GetString(47912), (object)pageSize));
							if (!string.IsNullOrEmpty(keyword))
							{
								command.Parameters.Add(new SQLiteParameter(GetString(47934), (object)keyword));
							}
							using (SQLiteDataReader reader = command.ExecuteReader())
							{
								while (reader.Read())
								{
									modelOfflineMsg = new ModelOfflineMsg();
									modelOfflineMsg.Id = reader[GetString(41986)].ToString();
									modelOfflineMsg.Sid = reader[GetString(48524)].ToString();
									modelOfflineMsg.Tick = reader[GetString(48534)].ToString();
									modelOfflineMsg.Cid = reader[GetString(8114)].ToString();
									modelOfflineMsg.CreateTime = reader[GetString(48564)].ToString();
									modelOfflineMsg.IP = reader[GetString(48606)].ToString();
									modelOfflineMsg.IPMark = reader[GetString(48614)].ToString();
									modelOfflineMsg.Note = reader[GetString(50374)].ToString();
									modelOfflineMsg.Email = reader[GetString(50386)].ToString();
									modelOfflineMsg.Name = reader[GetString(50400)].ToString();
									modelOfflineMsg.Telephone = reader[GetString(50412)].ToString();
									modelOfflineMsg.Wechat = reader[GetString(50434)].ToString();
									list.Add(modelOfflineMsg);
								}
							}
						}
						using (SQLiteCommand countCommand = new SQLiteCommand(sQLiteConnection))
						{
							// The count query reuses the date and keyword parameters but not the
							// paging ones, so it counts every match rather than one page.
							countCommand.CommandText = string.Format(GetString(50450), string.IsNullOrEmpty(keyword) ? "" : GetString(50344));
							countCommand.Parameters.Add(new SQLiteParameter(GetString(47844), (object)Convert.ToDateTime(startTime)));
							countCommand.Parameters.Add(new SQLiteParameter(GetString(47868), (object)Convert.ToDateTime(endTime)));
							if (!string.IsNullOrEmpty(keyword))
							{
								countCommand.Parameters.Add(new SQLiteParameter(GetString(47934), (object)keyword));
							}
							using (SQLiteDataReader countReader = countCommand.ExecuteReader())
							{
								// If several rows come back the last one wins; with none,
								// totalCount stays 0.
								while (countReader.Read())
								{
									totalCount = int.Parse(countReader[GetString(50676)].ToString());
								}
							}
							transaction.Commit();
						}
					}
					// The result script carries the serialized list, the total and the caller's
					// tag, joined by the same separator constant.
					RunScript(GetString(48912) + JsonConvert.SerializeObject(list) + GetString(45580) + totalCount.ToString() + GetString(45580) + tag + GetString(1700));
				}
			}
			catch (Exception ex)
			{
				// Any failure, such as bad dates, bad numbers or database errors, is logged, and
				// the page gets an error script instead of results.
				MyDebug.debug(ex);
				RunScript(GetString(1660) + JsonConvert.SerializeObject(GetString(6988)) + GetString(1700));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AsynGetLeavingMsg_new(object para)
		{
			JObject jObject;
			JArray jArray = JArray.Parse(para.ToString());
			try
			{
				string startTime = jArray[0].ToString();
				string endTime = jArray[1].ToString();
				string pageIndex = jArray[2].ToString();
				string pageSize = jArray[3].ToString();
				string keyword = jArray[4].ToString();
				string tag = jArray[5].ToString();
				// Arguments 6 to 8 are filter value, filter type and search text.
				string filterValue = jArray[6].ToString();
				string filterType = jArray[7].ToString();
				string searchText = jArray[8].ToString();
				// totalCount and filterFlag both start as the same constant; filterFlag switches
				// to GetString(7678) once any of keyword, filter value or search text is
				// non-empty.
				string totalCount = GetString(45444);
				string filterFlag = GetString(45444);
				string typeCondition = "";
				string dbPath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + GetString(1706), GetString(50696));
				JArray items = new JArray();
				using (SQLiteConnection sQLiteConnection = new SQLiteConnection(GetString(1426) + dbPath))
				{
					sQLiteConnection.Open();
					using (SQLiteTransaction transaction = sQLiteConnection.BeginTransaction())
					{
						using (SQLiteCommand command = new SQLiteCommand(sQLiteConnection))
						{
							// Only two filter type values select a condition; any other non-empty
							// value leaves typeCondition empty, so no type fragment is added.
							if (filterType == GetString(7678))
							{
								typeCondition = GetString(50734);
							}
							if (filterType == GetString(45444))
							{
								typeCondition = GetString(50768);
							}
							// The SQL is a prefix plus two formatted templates. Each template
							// receives four optional fragments in the same order, and the two
							// differ only in the keyword fragment. The adapter later expects three
							// result tables from this text.
							string sql = GetString(50802);
							sql = sql + string.Format(GetString(50870), new object[]
							{
								string.IsNullOrEmpty(keyword) ? "" : GetString(51208),
								string.IsNullOrEmpty(filterValue) ? "" : GetString(51272),
								string.IsNullOrEmpty(filterType) ? "" : typeCondition,
								string.IsNullOrEmpty(searchText) ? "" : GetString(51316)
							});
							sql = sql + string.Format(GetString(51504), new object[]
							{
								string.IsNullOrEmpty(keyword) ? "" : GetString(51752),
								string.IsNullOrEmpty(filterValue) ? "" : GetString(51272),
								string.IsNullOrEmpty(filterType) ? "" : typeCondition,
								string.IsNullOrEmpty(searchText) ? "" : GetString(51316)
							});
							command.CommandText = sql;
							command.Parameters.Add(new SQLiteParameter(GetString(47844), (object)Convert.ToDateTime(startTime)));
							command.Parameters.Add(new SQLiteParameter(GetString(47868), (object)Convert.ToDateTime(endTime)));
							command.Parameters.Add(new SQLiteParameter(GetString(47888), (object)((int.Parse(pageIndex) - 1) * int.Parse(pageSize))));
							command.Parameters.Add(new SQLiteParameter(GetString(47912), (object)pageSize));
							if (!string.IsNullOrEmpty(keyword))
							{
								filterFlag = GetString(7678);
								// The keyword and each copy of the search text are bound wrapped
								// on both sides by the same constant string.
								command.Parameters.Add(new SQLiteParameter(GetString(51814), (object)(GetString(47966) + keyword + GetString(47966))));
							}
							if (!string.IsNullOrEmpty(filterValue))
							{
								filterFlag = GetString(7678);
								command.Parameters.Add(new SQLiteParameter(GetString(51838), (object)filterValue));
							}
							if (!string.IsNullOrEmpty(searchText))
							{
								filterFlag = GetString(7678);
								// The search text is bound four times under separate names; the
								// third copy is URL-encoded and the other three are raw.
								SQLiteParameter first = new SQLiteParameter(GetString(51856), (object)(GetString(47966) + searchText + GetString(47966)));
								SQLiteParameter second = new SQLiteParameter(GetString(51870), (object)(GetString(47966) + searchText + GetString(47966)));
								SQLiteParameter encoded = new SQLiteParameter(GetString(51886), (object)(GetString(47966) + HttpUtility.UrlEncode(searchText) + GetString(47966)));
								SQLiteParameter fourth = new SQLiteParameter(GetString(51906), (object)(GetString(47966) + searchText + GetString(47966)));
								command.Parameters.Add(first);
								command.Parameters.Add(second);
								command.Parameters.Add(encoded);
								command.Parameters.Add(fourth);
							}
							DataSet dataSet = new DataSet();
							SQLiteDataAdapter adapter = new SQLiteDataAdapter(command);
							adapter.Fill(dataSet);
							// More than two tables are required. Table 0 gates output, table 1
							// holds the page rows, and the first row of table 2 holds the total.
							// With fewer tables nothing is sent to the page.
							if (dataSet != null && dataSet.Tables.Count > 2)
							{
								DataTable firstTable = dataSet.Tables[0];
								if (firstTable.Rows.Count > 0)
								{
									foreach (DataRow row in dataSet.Tables[1].Rows)
									{
										jObject = new JObject();
										AddColumn(jObject, row, 41986);
										AddColumn(jObject, row, 51926);
										AddColumn(jObject, row, 2886);
										AddColumn(jObject, row, 51948);
										AddColumn(jObject, row, 51962);
										AddColumn(jObject, row, 50400);
										AddColumn(jObject, row, 51980);
										AddColumn(jObject, row, 51994);
										AddColumn(jObject, row, 52010);
										AddColumn(jObject, row, 50386);
										AddColumn(jObject, row, 42026);
										// Only this column is URL-decoded before it goes to the
										// page; every other column is copied as plain text.
										jObject.Add(GetString(41994), HttpUtility.UrlDecode(row[GetString(41994)].ToString()));
										AddColumn(jObject, row, 52018);
										AddColumn(jObject, row, 52034);
										AddColumn(jObject, row, 48606);
										AddColumn(jObject, row, 52056);
										AddColumn(jObject, row, 52072);
										AddColumn(jObject, row, 52090);
										AddColumn(jObject, row, 52106);
										AddColumn(jObject, row, 52142);
										AddColumn(jObject, row, 48534);
										AddColumn(jObject, row, 52178);
										AddColumn(jObject, row, 52196);
										AddColumn(jObject, row, 52204);
										AddColumn(jObject, row, 52212);
										AddColumn(jObject, row, 52220);
										items.Add(jObject);
									}
									totalCount = dataSet.Tables[2].Rows[0][GetString(48020)].ToString();
									RunScript(GetString(48912) + JsonConvert.SerializeObject(items) + GetString(45580) + totalCount.ToString() + GetString(1700));
								}
								// This is reached when the total still equals its initial constant
								// and no filter input was given. The total keeps that value when
								// table 0 is empty, or when the count itself matches the constant.
								if (totalCount == GetString(45444) && filterFlag == GetString(45444))
								{
									RunScript(GetString(52228));
								}
							}
						}
					}
					// This runs only after the query finishes without an exception.
					SetLeaveMessagEllaTec(GetString(52252));
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				// On failure two scripts run, the first a fixed one and then the same error script
				// the older query uses.
				RunScript(GetString(45542));
				RunScript(GetString(1660) + JsonConvert.SerializeObject(GetString(6988)) + GetString(1700));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetLeavingMsg_new(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string resultCode = GetString(45444);
			// Argument 0 must be a JSON object string. Its id, state, note, month and records
			// fields are all read, and a missing field throws here, outside any try block.
			if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				return;
			}
			JObject input = JObject.Parse(e.Arguments[0].ToString());
			JArray records = new JArray();
			string msgId = input[GetString(41986)].ToString();
			string stateValue = input[GetString(52090)].ToString();
			string noteText = input[GetString(52178)].ToString();
			string monthText = input[GetString(52072)].ToString();
			string recordsJson = "";
			DateTime date = Convert.ToDateTime(monthText);
			string month = date.Month.ToString();
			// monthText becomes the year followed by the month, and a single-digit month gets
			// GetString(45444) placed in front of it.
			monthText = date.Year.ToString() + (month.Length != 1 ? month : GetString(45444) + month);
			// A non-empty note appends a new record (current time, user id, note) to any existing
			// records. With an empty note, existing records are only reserialized compactly. With
			// neither, recordsJson stays empty.
			if (noteText != "")
			{
				if (input[GetString(52294)].ToString() != "")
				{
					records = JArray.Parse(input[GetString(52294)].ToString());
				}
				JObject record = new JObject();
				record.Add(GetString(52318), DateTime.Now.ToString(GetString(52330)));
				record.Add(GetString(52372), PublicData.Instance.InitData.Userid);
				record.Add(GetString(52384), noteText);
				records.Add(record);
				recordsJson = records.ToString(Formatting.None);
			}
			if (input[GetString(52294)].ToString() != "" && noteText == "")
			{
				records = JArray.Parse(input[GetString(52294)].ToString());
				recordsJson = records.ToString(Formatting.None);
			}
			JObject request = new JObject();
			request.Add(GetString(41986), msgId);
			request.Add(GetString(52090), stateValue);
			request.Add(GetString(52142), PublicData.Instance.InitData.Userid);
			request.Add(GetString(52178), noteText);
			request.Add(GetString(52400), monthText);
			string siteId = PublicData.Instance.InitData.Siteid;
			int serviceType = 8;
			// The URL and the encryption key both combine service type 8 and the site id, and the
			// request body is encrypted before it is posted.
			string url = string.Format(GetString(52422), GetString(52548), serviceType, siteId);
			string pointKey = serviceType.ToString() + GetString(52614) + siteId;
			string response = HttpUtil.SendHttpPost(url, PublicClass.EnString(request.ToString(Formatting.None), pointKey, EnumLrPointKey.NewSwtKey), 30000);
			JObject result = JObject.Parse(response);
			// Any response code other than the expected constant ends the call silently, with no
			// database write, log entry or script.
			if (result[GetString(52634)].ToString() != GetString(45444))
			{
				return;
			}
			JObject data = JObject.Parse(result[GetString(6922)].ToString());
			string dbPath = PublicClass.GetRobotDataPath(PublicClass.currentSiteId + GetString(1706), GetString(50696));
			try
			{
				using (SQLiteConnection sQLiteConnection = new SQLiteConnection(GetString(1426) + dbPath))
				{
					sQLiteConnection.Open();
					using (SQLiteTransaction transaction = sQLiteConnection.BeginTransaction())
					{
						using (SQLiteCommand command = new SQLiteCommand(sQLiteConnection))
						{
							command.CommandText = string.Format(GetString(52658), new object[0]);
							command.Parameters.Add(new SQLiteParameter(GetString(52984), (object)data[GetString(41986)].ToString()));
							command.Parameters.Add(new SQLiteParameter(GetString(52994), (object)PublicData.Instance.InitData.Userid));
							command.Parameters.Add(new SQLiteParameter(GetString(51906), (object)recordsJson));
							// The returned value is read as DateTime ticks, in 100-nanosecond
							// units since year 1, and is bound both formatted and raw.
							DateTime updateTime = new DateTime(long.Parse(data[GetString(53070)].ToString()));
							command.Parameters.Add(new SQLiteParameter(GetString(53032), (object)updateTime.ToString(GetString(52330))));
							command.Parameters.Add(new SQLiteParameter(GetString(53084), (object)data[GetString(53070)].ToString()));
							command.Parameters.Add(new SQLiteParameter(GetString(51838), (object)stateValue.ToString()));
							// resultCode changes only if at least one row was affected.
							if (command.ExecuteNonQuery() > 0)
							{
								resultCode = GetString(7678);
							}
							transaction.Commit();
						}
					}
				}
			}
			catch (Exception ex)
			{
				MyDebug.debug(ex);
				RunScript(GetString(1660) + JsonConvert.SerializeObject(GetString(53098)) + GetString(1700));
			}
			// Logging and the result script also run after a database exception. In that case the
			// page gets the error script followed by the unchanged result code.
			OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.FANGKELIUYAN, "");
			RunScript(GetString(53116) + resultCode + GetString(1700));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetLeaveMessagEllaTec(string strAction)
		{
			try
			{
				// The content object is serialized to a string and stored as a field, so the sent
				// message carries JSON nested inside JSON.
				JObject message = new JObject();
				message[GetString(53158)] = strAction;
				JObject content = new JObject();
				content.Add(GetString(2848), PublicData.Instance.InitData.Siteid);
				content.Add(GetString(51962), GetString(53174));
				content.Add(GetString(53180), PublicData.Instance.InitData.Userid);
				content.Add(GetString(53196), GetString(53214));
				message[GetString(53244)] = content.ToString(Formatting.None);
				ProcessMessage processMessage = new ProcessMessage();
				processMessage.msgtype = GetString(53214);
				processMessage.msgtext = JsonConvert.SerializeObject(message);
				// The sender id is this process's main window handle written as decimal text.
				processMessage.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
				SendProcessMessage.Send(processMessage);
			}
			catch (Exception ex)
			{
				// Send failures are only logged, so the caller continues as if the send had
				// succeeded.
				MyDebug.debug(GetString(53256) + ex.ToString());
			}
		}

		/// <summary>
		/// Copies the column named by the id, as text, under the same name. A missing column, or a
		/// name already present in target, throws.
		/// </summary>
		private static void AddColumn(JObject target, DataRow row, int columnId)
		{
			string column = GetString(columnId);
			target.Add(column, row[column].ToString());
		}

		/// <summary>
		/// Executes the script in the frame named by GetString(1634); the query workers call this
		/// from thread-pool threads.
		/// </summary>
		private void RunScript(string script)
		{
			((HtmlUIForm)pForm).Chromium.Browser.GetFrame(GetString(1634)).ExecuteJavaScript(script);
		}

		/// <summary>
		/// Every SQL text, column name, key and script fragment in this class is looked up by
		/// numeric id through this method.
		/// </summary>
		private static string GetString(int id)
		{
			return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
		}
	}
}
