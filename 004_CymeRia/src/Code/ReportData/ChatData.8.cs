/*
 * Reads per-area score sums for a date range from the local SQLite cache file and turns them into
 * a JSON string for a chart. Areas are merged by name, ranked by their allscore, and each calendar
 * day in the range gets one value per area for the ten top-ranked areas. The day list is built by
 * a local helper that both public methods define, and the sync method walks the same days, calling
 * SyncTalkPageChatData for each until the BackgroundWorker asks to cancel. CheckAreaName shortens
 * area names that contain one of four country names before they are written into the JSON.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace CymeRia.Code.ReportData
{
	public partial class ChatData
	{
		/// <summary>
		/// Builds the chart JSON in three passes. First it reads grouped rows into area totals and
		/// dated day records. Then it ranks the areas. Finally it emits, for each day in the range,
		/// a value per top area. The worker argument is not used here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetTalkPageChatJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
		{
			List<ChatData.TalkPageChat> listOrder = null;
			StringBuilder stringBuilder = new StringBuilder();
			// Groups by area name and sums each score column over rows whose AnalysisIn lies in
			// the range. The C# side later re-sorts by allscore, so the SQL ORDER BY only sets the
			// order in which rows are read.
			stringBuilder.Append(" SELECT areaname, SUM(winscore) as winscore,                                SUM(b2score) as b2score,                                SUM(eyescore) as eyescore,                                SUM(peaceacescore) as peaceacescore,                                SUM(onehundredpeaces) as onehundredpeaces,                                SUM(raidset) as raidset,                                SUM(babyscore) as babyscore,                                SUM(whalescore) as whalescore, AnalysisIn                                FROM lr_talkpagechat                                WHERE AnalysisIn between @START and @END                                GROUP BY areaname                                ORDER BY SUM(                                winscore + b2score + eyescore + peaceacescore + onehundredpeaces +                                raidset + babyscore + whalescore    )DESC ");
			SQLiteParameter[] array = new SQLiteParameter[]
			{
				new SQLiteParameter("@START", DbType.Date),
				new SQLiteParameter("@END", DbType.Date)
			};
			// BETWEEN is inclusive, so rows stamped exactly at dtStart or dtEnd are counted.
			array[0].Value = dtStart;
			array[1].Value = dtEnd;
			// dictionary2 holds one merged total per area name. list holds dated records that
			// supply the per-day values in the output.
			Dictionary<string, ChatData.TalkPageChat> dictionary2 = new Dictionary<string, ChatData.TalkPageChat>();
			List<ChatData.TalkPageChatDay> list = new List<ChatData.TalkPageChatDay>();
			try
			{
				string text = PublicClass.GetCacheFile();
				SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(text));
				try
				{
					conn.Open();
					SQLiteCommand sQLiteCommand = new SQLiteCommand(conn);
					try
					{
						sQLiteCommand.CommandText = stringBuilder.ToString();
						sQLiteCommand.CommandType = CommandType.Text;
						foreach (SQLiteParameter sQLiteParameter in array)
						{
							sQLiteCommand.Parameters.Add(sQLiteParameter);
						}
						SQLiteDataReader sQLiteDataReader = (SQLiteDataReader)sQLiteCommand.ExecuteReader();
						try
						{
							while (sQLiteDataReader.Read())
							{
								string text2 = sQLiteDataReader["areaname"].ToString();
								// A null, empty or whitespace-only name is replaced by a fixed
								// label, so all such rows share one key.
								if (text2 == null || text2.Trim().Length == 0)
								{
									text2 = "海外";
								}
								// TryParse leaves 0 when a sum is empty or non-numeric. A SUM over
								// only NULLs reads as an empty string and becomes 0.
								int num4 = 0;
								int.TryParse(sQLiteDataReader["winscore"].ToString(), out num4);
								int num5 = 0;
								int.TryParse(sQLiteDataReader["b2score"].ToString(), out num5);
								int num6 = 0;
								int.TryParse(sQLiteDataReader["eyescore"].ToString(), out num6);
								int num7 = 0;
								int.TryParse(sQLiteDataReader["peaceacescore"].ToString(), out num7);
								int num8 = 0;
								int.TryParse(sQLiteDataReader["onehundredpeaces"].ToString(), out num8);
								int num9 = 0;
								int.TryParse(sQLiteDataReader["raidset"].ToString(), out num9);
								int num10 = 0;
								int.TryParse(sQLiteDataReader["babyscore"].ToString(), out num10);
								int num11 = 0;
								int.TryParse(sQLiteDataReader["whalescore"].ToString(), out num11);
								string text3 = sQLiteDataReader["turneffect"].ToString();
								Dictionary<int, int> dictionary = ChatData.GetTurnEffecatValue(text3);
								string text4 = sQLiteDataReader["AnalysisIn"].ToString();
								// MinValue marks a missing or unparsable AnalysisIn. Such a row is
								// left out of the day list but still added to the area totals
								// below.
								DateTime dateTime2 = DateTime.MinValue;
								if (text4.Length > 0)
								{
									DateTime.TryParse(text4, out dateTime2);
								}
								if (dateTime2 != DateTime.MinValue)
								{
									list.Add(new ChatData.TalkPageChatDay
									{
										datetime = dateTime2,
										areaname = text2,
										winscore = num4,
										b2score = num5,
										eyescore = num6,
										peaceacescore = num7,
										onehundredpeaces = num8,
										raidset = num9,
										babyscore = num10,
										whalescore = num11,
										turneffect = dictionary
									});
								}
								// Merges a repeated area name into its existing total. turneffect
								// counts are summed per key and unseen keys are added. For
								// example, {1:2} merged with {1:3, 4:1} gives {1:5, 4:1}.
								if (dictionary2.ContainsKey(text2))
								{
									ChatData.TalkPageChat talkPageChat = dictionary2[text2];
									talkPageChat.winscore += num4;
									ChatData.TalkPageChat talkPageChat2 = dictionary2[text2];
									talkPageChat2.b2score += num5;
									ChatData.TalkPageChat talkPageChat3 = dictionary2[text2];
									talkPageChat3.eyescore += num6;
									ChatData.TalkPageChat talkPageChat4 = dictionary2[text2];
									talkPageChat4.peaceacescore += num7;
									ChatData.TalkPageChat talkPageChat5 = dictionary2[text2];
									talkPageChat5.onehundredpeaces += num8;
									ChatData.TalkPageChat talkPageChat6 = dictionary2[text2];
									talkPageChat6.raidset += num9;
									ChatData.TalkPageChat talkPageChat7 = dictionary2[text2];
									talkPageChat7.babyscore += num10;
									ChatData.TalkPageChat talkPageChat8 = dictionary2[text2];
									talkPageChat8.whalescore += num11;
									if (dictionary.Count > 0)
									{
										foreach (KeyValuePair<int, int> current in dictionary)
										{
											bool flag = dictionary2[text2].turneffect.ContainsKey(current.Key);
											if (flag)
											{
												Dictionary<int, int> dictionary3 = dictionary2[text2].turneffect;
												int key = current.Key;
												dictionary3[key] = dictionary3[key] + current.Value;
											}
											else
											{
												dictionary2[text2].turneffect.Add(current.Key, current.Value);
											}
										}
									}
								}
								else
								{
									ChatData.TalkPageChat talkPageChat9 = new ChatData.TalkPageChat();
									talkPageChat9.areaname = text2;
									talkPageChat9.winscore = num4;
									talkPageChat9.b2score = num5;
									talkPageChat9.eyescore = num6;
									talkPageChat9.peaceacescore = num7;
									talkPageChat9.onehundredpeaces = num8;
									talkPageChat9.raidset = num9;
									talkPageChat9.babyscore = num10;
									talkPageChat9.whalescore = num11;
									// The first row's turneffect dictionary is stored by reference
									// and is the same instance held by that row's day record.
									// Later merges into the area total therefore also change that
									// day record.
									talkPageChat9.turneffect = dictionary;
									dictionary2.Add(text2, talkPageChat9);
								}
							}
							sQLiteDataReader.Close();
						}
						finally
						{
							if (sQLiteDataReader != null)
								((IDisposable)sQLiteDataReader).Dispose();
						}
					}
					finally
					{
						if (sQLiteCommand != null)
							((IDisposable)sQLiteCommand).Dispose();
					}
					conn.Close();
				}
				finally
				{
					if (conn != null)
						((IDisposable)conn).Dispose();
				}
			}
			catch (Exception ex)
			{
				// Any failure is only logged, and JSON is still built from whatever was read. If
				// nothing was read, "areas" is empty and every day gets an empty "data" array.
				MyDeBug.debug("GetTalkPageChatJSON error: " + ex.ToString());
			}
			// Ranks areas by allscore, highest first. Only the first ten in this order get daily
			// values.
			listOrder = (from p in dictionary2.Values.ToList<ChatData.TalkPageChat>()
						 orderby p.allscore descending
						 select p).ToList<ChatData.TalkPageChat>();
			// Every ranked area, not only the top ten, goes into the "areas" array, quoted and
			// shortened by CheckAreaName.
			string areaNames = string.Join(",", listOrder.Select((ChatData.TalkPageChat p) => "\"" + ChatData.CheckAreaName(p.areaname) + "\""));
			// Returns each calendar day from the earlier to the later date, both inclusive. A
			// start at 23:00 and an end at 01:00 the next day give two days.
			Func<DateTime, DateTime, List<DateTime>> func = (DateTime dtOne, DateTime dtTwo) =>
			{
				List<DateTime> list8 = new List<DateTime>();
				int num = 0;
				// Formatting to a date string and parsing it back drops the time of day, so the
				// loop counts whole days.
				DateTime value = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
				DateTime value2 = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
				// Swaps the bounds when they are reversed, so the range is never empty.
				if (value > value2)
				{
					DateTime dateTime3 = value;
					value = value2;
					value2 = dateTime3;
				}
				for (; value2 >= value; value = value.AddDays(1.0))
				{
					num++;
					if (!list8.Contains(value))
					{
						list8.Add(value);
					}
				}
				return list8;
			};
			List<DateTime> listDate = func(dtStart, dtEnd);
			StringBuilder stringBuilder2 = new StringBuilder();
			// Caps the per-day entries at ten areas. Fewer areas give fewer entries.
			int num2 = listOrder.Count;
			if (num2 >= 10)
			{
				num2 = 10;
			}
			foreach (DateTime item in listDate)
			{
				stringBuilder2.Append("{\"date\":\"" + item.ToString("yyyy-MM-dd") + "\",\"data\":[");
				StringBuilder stringBuilder3 = new StringBuilder();
				for (int i = 0; i < num2; i++)
				{
					int num3 = 0;
					ChatData.TalkPageChat areaChat = listOrder[i];
					// Matches a day record by calendar date and area name. The first match's
					// allscore is used, and the value stays 0 when none exists.
					bool flag5 = list.Any((ChatData.TalkPageChatDay day) => day.datetime.Date == item.Date && day.areaname == areaChat.areaname);
					if (flag5)
					{
						num3 = list.Find((ChatData.TalkPageChatDay day) => day.datetime.Date == item.Date && day.areaname == areaChat.areaname).allscore;
					}
					stringBuilder3.Append("{\"name\":\"" + ChatData.CheckAreaName(listOrder[i].areaname) + "\",\"value\":" + num3.ToString() + "},");
				}
				// Drops the trailing comma left after the last entry. This is skipped when there
				// are no areas.
				if (stringBuilder3.Length > 0)
				{
					stringBuilder3.Remove(stringBuilder3.Length - 1, 1);
				}
				stringBuilder2.Append(stringBuilder3.ToString());
				stringBuilder2.Append("]},");
			}
			if (stringBuilder2.Length > 0)
			{
				stringBuilder2.Remove(stringBuilder2.Length - 1, 1);
			}
			// Result shape:
			// {"areas":["A","B"],"days":[{"date":"yyyy-MM-dd","data":[{"name":"A","value":5},...]},...]}.
			return "{\"areas\":[" + areaNames + "],\"days\":[" + stringBuilder2.ToString() + "]}";
		}

		/// <summary>
		/// Calls SyncTalkPageChatData once per calendar day, in ascending order from the earlier
		/// date to the later date, both inclusive. The worker is checked between days.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void StartSyncTalkPageChatData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
		{
			Func<DateTime, DateTime, List<DateTime>> func = (DateTime dtOne, DateTime dtTwo) =>
			{
				List<DateTime> list = new List<DateTime>();
				int num = 0;
				DateTime value = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
				DateTime value2 = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
				bool flag4 = value > value2;
				if (flag4)
				{
					DateTime dateTime = value;
					value = value2;
					value2 = dateTime;
				}
				for (; value2 >= value; value = value.AddDays(1.0))
				{
					num++;
					bool flag5 = !list.Contains(value);
					if (flag5)
					{
						list.Add(value);
					}
				}
				return list;
			};
			List<DateTime> dt = func(dtStart, dtEnd);
			foreach (DateTime dtDate in dt)
			{
				// Cancellation is checked only before each day, so a day already in progress
				// finishes. The remaining days are left unsynced.
				bool running = worker.CancellationPending;
				if (running)
				{
					return;
				}
				this.SyncTalkPageChatData(dtDate, worker);
			}
		}

		/// <summary>
		/// Returns just the country name when the text contains one of four fixed names. The names
		/// are tested in a fixed order, so text containing two of them returns the one tested
		/// first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string CheckAreaName(object strArea)
		{
			string result;
			bool flag = Convert.ToString(strArea).Contains("米国");
			if (flag)
			{
				result = "米国";
			}
			else
			{
				bool flag2 = Convert.ToString(strArea).Contains("英国");
				if (flag2)
				{
					result = "英国";
				}
				else
				{
					bool flag3 = Convert.ToString(strArea).Contains("ドイツ");
					if (flag3)
					{
						result = "ドイツ";
					}
					else
					{
						bool flag4 = Convert.ToString(strArea).Contains("フランス");
						// When no name matches, the input is returned unchanged through a cast, so
						// callers are expected to pass a string.
						result = (flag4 ? "フランス" : (string)strArea);
					}
				}
			}
			return result;
		}
	}
}
