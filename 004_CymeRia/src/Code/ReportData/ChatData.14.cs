/*
 * Reads per-department, per-day counters from a local SQLite cache for a date range and turns them
 * into one string of department names followed by daily values. It also drives a day-by-day sync
 * over a range. GetDepartmentChatJSON runs one grouped query and keeps both a per-day list and a
 * per-department running total. It ranks departments by those totals, then walks every calendar
 * day in the range to emit values for the top ten. StartSyncDepartmentChatData expands its range
 * into days and hands each day to SyncDepartmentChatData, stopping early when the BackgroundWorker
 * asks to cancel. Both methods build their day lists the same way, so swapped or time-bearing
 * bounds give the same days.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data;
using System.Windows.Forms;
using System.ComponentModel;

namespace CymeRia.Code.ReportData
{
    public partial class ChatData
    {

        /// <summary>
        /// 获取科室统计数据JSON。
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <returns></returns>
        public string GetDepartmentChatJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Stays empty only until the final concatenation; the method returns a string even
            // when the query fails, built from whatever was collected.
            string returnResult = "";

            List<DepartmentChat> result = null;
            Func<int, string> GetDepartmentName = null;

            // Pivots log_total_dlllist rows into columns: each SUM(CASE ...) adds addprief only
            // for rows whose name matches that column, giving one total per counter for each
            // department and date. Because of the LEFT JOIN, a log_dlllist row with no matching
            // session still appears, and its CASE falls to ELSE 0, so its counters come out as 0
            // rather than NULL.
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ");
            sb.Append("[Department_Id],");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountAcces' THEN ff.addprief ELSE 0 END) as dllCountAcces,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountDirAdmitted' THEN ff.addprief ELSE 0 END) as dllCountDirAdmitted,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountDirPass' THEN ff.addprief ELSE 0 END) as dllCountDirPass,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountDirRefused' THEN ff.addprief ELSE 0 END) as dllCountDirRefused,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountEntering' THEN ff.addprief ELSE 0 END) as dllCountEntering,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountExam' THEN ff.addprief ELSE 0 END) as dllCountExam,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountIndAdmitted' THEN ff.addprief ELSE 0 END) as dllCountIndAdmitted,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountINdPass' THEN ff.addprief ELSE 0 END) as dllCountINdPass,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountIndRefused' THEN ff.addprief ELSE 0 END) as dllCountIndRefused,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountInspecting' THEN ff.addprief ELSE 0 END) as dllCountInspecting,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountMr' THEN ff.addprief ELSE 0 END) as dllCountMr,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountPacs' THEN ff.addprief ELSE 0 END) as dllCountPacs,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountProcess' THEN ff.addprief ELSE 0 END) as dllCountProcess,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountRvRvw' THEN ff.addprief ELSE 0 END) as dllCountRvRvw,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountVidSynopsis' THEN ff.addprief ELSE 0 END) as dllCountVidSynopsis,");
            sb.Append("SUM(CASE ff.name WHEN 'dllCountVidSynopsisParsed' THEN ff.addprief ELSE 0 END) as dllCountVidSynopsisParsed,");
            sb.Append("ll.[dllDate] as dllDate,");
            sb.Append("SUM(CASE ff.name WHEN 'turnAccessCounts' THEN ff.addprief ELSE 0 END) as turnAccessCounts ");
            sb.Append(" FROM log_dlllist ll");
            sb.Append(" LEFT JOIN log_total_dlllist ff ON ll.session = ff.session");
            // BETWEEN includes both bounds.
            sb.Append(" WHERE ll.[dllDate] BETWEEN @StartTime AND @EndTime");
            // Grouping by department and date yields one row per department per day, which the
            // per-day list below relies on. The ORDER BY only affects the order rows are read,
            // since the final ranking is redone in memory.
            sb.Append(" GROUP BY [Department_Id],ll.[dllDate] ORDER BY Department_Id DESC ");

            // The bounds are bound by name as date-typed parameters rather than spliced into the
            // SQL text.
            SQLiteParameter[] parameters = {
               new SQLiteParameter("@StartTime", DbType.Date),
			   new SQLiteParameter("@EndTime", DbType.Date)
			};
            parameters[0].Value = dtStart;
            parameters[1].Value = dtEnd;

            // dicResult accumulates totals across all dates per department id and drives the
            // ranking; listData1 keeps one entry per department and parsed day for the daily
            // values.
            Dictionary<int, DepartmentChat> dicResult = new Dictionary<int, DepartmentChat>();
            List<DepartmentChatDay> listData1 = new List<DepartmentChatDay>();

            try
            {
                // The connection uses the cache file returned by PublicClass.GetCacheFile; the
                // using blocks dispose the command, reader and connection even when an exception
                // escapes to the catch below.
                string connDictionary = PublicClass.GetCacheFile();
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(connDictionary)))
                {
                    conn.Open();

                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        command.CommandText = sb.ToString();
                        command.CommandType = CommandType.Text;

                        foreach (SQLiteParameter para in parameters)
                        {
                            command.Parameters.Add(para);
                        }

                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // An id that is empty or not an integer parses to 0, so all such
                                // rows are merged under department 0.
                                string Doctor_Id = reader["Department_Id"].ToString();
                                int Doctor_IdInt = 0;
                                Int32.TryParse(Doctor_Id, out Doctor_IdInt);

                                int temp_dllCountAcces = 0, temp_dllCountDirAdmitted = 0, temp_dllCountDirPass = 0,
                                    temp_dllCountDirRefused = 0, temp_dllCountEntering = 0, temp_dllCountExam = 0, temp_dllCountIndAdmitted = 0,
                                    temp_dllCountINdPass = 0;

                                // Each TryParse leaves 0 when the column text is not an integer,
                                // for example a sum beyond Int32 range.
                                Int32.TryParse(reader["dllCountAcces"].ToString(), out temp_dllCountAcces);
                                Int32.TryParse(reader["dllCountDirAdmitted"].ToString(), out temp_dllCountDirAdmitted);
                                Int32.TryParse(reader["dllCountDirPass"].ToString(), out temp_dllCountDirPass);
                                Int32.TryParse(reader["dllCountDirRefused"].ToString(), out temp_dllCountDirRefused);
                                Int32.TryParse(reader["dllCountEntering"].ToString(), out temp_dllCountEntering);
                                Int32.TryParse(reader["dllCountExam"].ToString(), out temp_dllCountExam);
                                Int32.TryParse(reader["dllCountIndAdmitted"].ToString(), out temp_dllCountIndAdmitted);
                                Int32.TryParse(reader["dllCountINdPass"].ToString(), out temp_dllCountINdPass);
                                string turneffectStr = reader["turnAccessCounts"].ToString();

                                // The summed turnAccessCounts text is handed to
                                // GetTurnEffecatValue, which returns a map of int keys to int
                                // counts; that map is merged per department below.
                                Dictionary<int, int> temp_turneffect = GetTurnEffecatValue(turneffectStr);

                                string dllDate = reader["dllDate"].ToString();
                                // A missing or unparsable date leaves MinValue, because TryParse
                                // writes default(DateTime) on failure.
                                DateTime TempDllDate = DateTime.MinValue;

                                if (dllDate.Length > 0)
                                {
                                    DateTime.TryParse(dllDate, out TempDllDate);
                                }

                                //填充科室每天的数据信息
                                if (TempDllDate != DateTime.MinValue)
                                {
                                    // Rows with no usable date are left out of the daily list but
                                    // still added to the department totals below, so a
                                    // department's totals can exceed the sum of its daily values.
                                    DepartmentChatDay doctorChatDay = new DepartmentChatDay();
                                    doctorChatDay.SetDate(TempDllDate);
                                    doctorChatDay.SetDepartmentId(Doctor_IdInt);
                                    doctorChatDay.SetDllCountAcces(temp_dllCountAcces);
                                    doctorChatDay.SetDllCountDirAdmitted(temp_dllCountDirAdmitted);
                                    doctorChatDay.SetDllCountDirPass(temp_dllCountDirPass);
                                    doctorChatDay.SetDllCountDirRefused(temp_dllCountDirRefused);
                                    doctorChatDay.SetDllCountEntering(temp_dllCountEntering);
                                    doctorChatDay.SetDllCountExam(temp_dllCountExam);
                                    doctorChatDay.SetDllCountIndAdmitted(temp_dllCountIndAdmitted);
                                    doctorChatDay.SetDllCountINdPass(temp_dllCountINdPass);
                                    doctorChatDay.turneffect = temp_turneffect;
                                    listData1.Add(doctorChatDay);
                                }

                                // The first row for a department seeds a new DepartmentChat; later
                                // rows add their counters onto it. For turneffect, keys not yet
                                // present are added and existing keys are summed, e.g. {1:2}
                                // followed by {1:3, 4:1} gives {1:5, 4:1}.
                                if (dicResult.ContainsKey(Doctor_IdInt))
                                {
                                    dicResult[Doctor_IdInt].dllCountAcces += temp_dllCountAcces;
                                    dicResult[Doctor_IdInt].dllCountDirAdmitted += temp_dllCountDirAdmitted;
                                    dicResult[Doctor_IdInt].dllCountDirPass += temp_dllCountDirPass;
                                    dicResult[Doctor_IdInt].dllCountDirRefused += temp_dllCountDirRefused;
                                    dicResult[Doctor_IdInt].dllCountEntering += temp_dllCountEntering;
                                    dicResult[Doctor_IdInt].dllCountExam += temp_dllCountExam;
                                    dicResult[Doctor_IdInt].dllCountIndAdmitted += temp_dllCountIndAdmitted;
                                    dicResult[Doctor_IdInt].dllCountINdPass += temp_dllCountINdPass;

                                    if (temp_turneffect.Count > 0)
                                    {
                                        foreach (KeyValuePair<int, int> kv in temp_turneffect)
                                        {
                                            if (!dicResult[Doctor_IdInt].turneffect.ContainsKey(kv.Key))
                                            {
                                                dicResult[Doctor_IdInt].turneffect.Add(kv.Key, kv.Value);
                                            }
                                            else
                                            {
                                                int k = kv.Key;
                                                dicResult[Doctor_IdInt].turneffect[k] = dicResult[Doctor_IdInt].turneffect[k] + kv.Value;
                                            }
                                        }
                                    }


                                }
                                else
                                {
                                    // Creates the department's running total from its first row's
                                    // values.
                                    DepartmentChat doctorChat = new DepartmentChat();
                                    doctorChat.Department_Id = Doctor_IdInt;
                                    doctorChat.dllCountAcces = temp_dllCountAcces;
                                    doctorChat.dllCountDirAdmitted = temp_dllCountDirAdmitted;
                                    doctorChat.dllCountDirPass = temp_dllCountDirPass;
                                    doctorChat.dllCountDirRefused = temp_dllCountDirRefused;
                                    doctorChat.dllCountEntering = temp_dllCountEntering;
                                    doctorChat.dllCountExam = temp_dllCountExam;
                                    doctorChat.dllCountIndAdmitted = temp_dllCountIndAdmitted;
                                    doctorChat.dllCountINdPass = temp_dllCountINdPass;
                                    doctorChat.turneffect = temp_turneffect;
                                    dicResult.Add(Doctor_IdInt, doctorChat);
                                }

                            }
                            reader.Close();
                        }

                    }
                    conn.Close();
                }


            }
            catch (Exception ex)
            {
                // Any failure while opening, querying or reading is logged and swallowed.
                // Processing continues with the rows read before the failure, and an empty
                // dicResult yields an empty department list and days with no values.
                MyDeBug.debug("StartSyncDiction," + ex.ToString());
            }

            // Department ids are turned into display names through ServerKindName, used both for
            // the header list and for each daily value.
            GetDepartmentName = departmentId => ServerKindName(departmentId);

            // Ranks departments by GetResult, highest first; this order decides which ten appear
            // in the daily section.
            result = dicResult.Values.ToList<DepartmentChat>().OrderByDescending(p => p.GetResult).ToList<DepartmentChat>();

            // Names of every department found, not only the top ten, are joined here.
            string departmentsStr = string.Join("", result.Select(p => GetDepartmentName(p.Department_Id)));

            //同步数据日期
            Func<DateTime, DateTime, List<DateTime>> GetDatelist = (dtOne, dtTwo) =>
            {
                // Expands a range into one DateTime per calendar day, both ends included.
                List<DateTime> _result = new List<DateTime>();

                // Formatting to yyyy-MM-dd and parsing back drops the time of day, so each day is
                // at midnight and can equal the parsed dllDate values exactly.
                DateTime? dt1 = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime? dt2 = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                int diff = 0;

                // Reversed bounds are swapped, so a start on the 5th at 14:00 and an end on the
                // 3rd at 08:00 give the 3rd, 4th and 5th.
                if (dt1 > dt2)
                {
                    DateTime? tmp = dt1;
                    dt1 = dt2;
                    dt2 = tmp;
                }


                // When both bounds fall on the same day the loop runs once and returns a single
                // date.
                while (dt2 >= dt1)
                {
                    diff++;
                    if (!_result.Contains(Convert.ToDateTime(dt1)))
                    {
                        _result.Add(Convert.ToDateTime(dt1));
                    }
                    dt1 = ((DateTime)dt1).AddDays(1);
                }


                return _result;
            };

            // Every day in the range is emitted, including days that have no rows at all.
            List<DateTime> listDates = GetDatelist(dtStart, dtEnd);

            StringBuilder _sb = new StringBuilder();

            // At most the ten highest-ranked departments get daily values; fewer when fewer were
            // found.
            int count = result.Count >= 10 ? 10 : result.Count;

            foreach (DateTime item in listDates)
            {
                _sb.Append("" + item.ToString("") + "");

                StringBuilder daySb = new StringBuilder();
                for (int i = 0; i < count; i++)
                {
                    int value = 0;
                    // Matching is exact DateTime equality, so a day entry whose parsed date
                    // carried a time of day never matches, and that department shows 0 for the
                    // day; a department with no row that day also shows 0. Find returns the first
                    // match if several entries share a day and department.
                    if (listData1.Any(p => p.Date == item && p.Department_Id == result[i].Department_Id))
                    {
                        value = listData1.Find(p => p.Date == item && p.Department_Id == result[i].Department_Id).GetResult;
                    }
                    // Each of the selected departments contributes its name and value for this
                    // day, in ranking order.
                    daySb.Append("" + GetDepartmentName(result[i].Department_Id) + "" + value.ToString() + "");
                }

                if (daySb.Length > 0)
                {
                    daySb.Remove(daySb.Length - 1, 1);
                }
                _sb.Append(daySb.ToString());
                _sb.Append("");
            }

            if (_sb.Length > 0)
            {
                _sb.Remove(_sb.Length - 1, 1);
            }

            // The joined department names come first, then the per-day section.
            returnResult = "" + departmentsStr + "" + _sb.ToString() + "";

            return returnResult;
        }

        /// <summary>
        /// 启动同步期刊部门相关数据。
        /// </summary>
        /// <returns></returns>
        public void StartSyncDepartmentChatData(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            //同步数据日期
            Func<DateTime, DateTime, List<DateTime>> GetDatelist = (dtOne, dtTwo) =>
            {
                // Same day expansion as in GetDepartmentChatJSON: times are dropped, reversed
                // bounds are swapped, and each day from the earlier to the later bound is included
                // once.
                List<DateTime> _result = new List<DateTime>(); 

                DateTime? dt1 = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));

                DateTime? dt2 = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                int diff = 0;

                if (dt1 > dt2)
                {
                    DateTime? tmp = dt1;
                    dt1 = dt2;
                    dt2 = tmp;
                }


                while (dt2 >= dt1)
                {
                    diff++;
                    if (!_result.Contains(Convert.ToDateTime(dt1)))
                    {
                        _result.Add(Convert.ToDateTime(dt1));
                    }
                    dt1 = ((DateTime)dt1).AddDays(1);
                }


                return _result;
            };

            // Days come out in ascending order, so syncing proceeds from the earliest day to the
            // latest.
            List<DateTime> listDates = GetDatelist(dtStart, dtEnd);
           

            foreach (DateTime item in listDates)
            {
                // Cancellation is checked before each day, so a day already passed to
                // SyncDepartmentChatData runs to the end of that call before the loop stops.
                // worker must not be null, because CancellationPending is read without a check.
                if (worker.CancellationPending)
                {
                    return;
                }
                else
                {
                    // Each day is synced by its own call, with the same worker passed through.
                    SyncDepartmentChatData(item, worker);
                }
            }


        }



    }
}
