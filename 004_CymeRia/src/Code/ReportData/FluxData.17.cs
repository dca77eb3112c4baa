/*
 * Builds a JSON array of hourly traffic totals for records whose connect_date falls between two
 * dates. One query on the t_records table of the SQLite cache file is read row by row. Each row's
 * connect_time is parsed to an hour, and its counts are added into that hour's FluxTime bucket,
 * while its pipe-separated cid and ip values are merged into de-duplicated lists. The buckets are
 * sorted by hour, rendered by GetFluxTimeItemJSON with an hour label, and joined into one array
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Data.SQLite;
using System.Data;

namespace CymeRia.Code.ReportData
{
    public partial class FluxData
    {
        // 取時間趨勢報表的JSON
        public string GetFluxTimeJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)
        {
            // Label helper handed to GetFluxTimeItemJSON for each bucket, turning the bucket's
            // hour number into a display label.
            var gtn = new
            {
                // 製作摘要的Label
                GetTimeName = new Func<int, string>(i =>
                {
                    // Format "0" adds no padding, so hour 5 becomes "5時", not "05時".
                    return i.ToString("0") + "時";
                })
            };

            StringBuilder SQL;
            SQLiteParameter[] args;
            Dictionary<int, FluxTime> dctTime;    // id, flux
            List<FluxTime> lst;         // 記錄flux
            string result;              // 回傳JSON
            string items;               // 每小時的JSON
            int totalAttempts;
            int attempts;
            int totalUsers;
            int ips;
            string cid;
            string ip;
            string createTime;		// 建立時間
            DateTime tempTime;
            int hour;
            FluxTime nowData;		// 目前統整的物件

            // 設定SQL陳述式
            SQL = new StringBuilder();
            // BETWEEN includes both ends, so rows dated on dtEnd are counted. Rows are filtered by
            // connect_date, but the hour is taken from connect_time.
            SQL.AppendLine("SELECT `connect_time`, `total_attempts`, `attempts`, `total_users`, `ips`, `cid`, `ip` FROM `t_records` WHERE (`connect_date` BETWEEN @start AND @end)");
            args = new SQLiteParameter[]
			{
				new SQLiteParameter("@start", DbType.Date),
				new SQLiteParameter("@end", DbType.Date),
			};
            // Values are bound through parameters typed DbType.Date rather than being written into
            // the SQL text.
            args[0].Value = dtStart;
            args[1].Value = dtEnd;
            dctTime = new Dictionary<int, FluxTime>();

            // 初始化0~23時的結構
            for (int i = 0; i < 24; i++)
            {
                // Pre-filling hours 0 to 23 makes every hour appear in the output even when no row
                // falls in it. Each bucket also gets its own cid and ip lists.
                FluxTime d = new FluxTime();
                d.Time = i;
                d.TotalAttempts = 0;
                d.listCid = new List<string>();
                d.listIP = new List<string>();
                d.TotalUsers = 0;
                d.Ips = 0;
                d.Attempts = 0;
                nowData = d;
                dctTime.Add(i, nowData);
            }

            // Only the query is guarded. On an exception the error is logged, and the buckets
            // filled so far, plus the zeroed ones, are still turned into JSON.
            try
            {
                // 查詢資料庫
                using (var conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile())))
                {
                    conn.Open();
                    using (var comm = new SQLiteCommand(conn))
                    {
                        comm.CommandText = SQL.ToString();
                        comm.CommandType = CommandType.Text;
                        foreach (var sqlparam in args) comm.Parameters.Add(sqlparam);
                        using (var dr = (SQLiteDataReader)comm.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                // TryParse leaves 0 when it fails, so a non-numeric or NULL column
                                // counts as zero rather than aborting the read.
                                totalAttempts = 0;
                                attempts = 0;
                                totalUsers = 0;
                                ips = 0;
                                int.TryParse(dr["total_attempts"].ToString(), out totalAttempts);
                                int.TryParse(dr["attempts"].ToString(), out attempts);
                                int.TryParse(dr["total_users"].ToString(), out totalUsers);
                                int.TryParse(dr["ips"].ToString(), out ips);
                                cid = dr["cid"].ToString();
                                ip = dr["ip"].ToString();

                                // 取每個狀態發生的時間
                                createTime = dr["connect_time"].ToString();
                                // DateTime.MinValue marks "no usable time". A row with an empty or
                                // unparseable connect_time keeps it and is skipped by the check
                                // below.
                                tempTime = DateTime.MinValue;

                                // 解析發生的小時時間
                                if (createTime.Length > 0)
                                {
                                    DateTime.TryParse(createTime, out tempTime);
                                }
                                if (tempTime == DateTime.MinValue)
                                {
                                    continue;
                                }
                                // A connect_time of 14:35:10 lands in bucket 14, whatever its
                                // date.
                                hour = tempTime.Hour;

                                // 放進hash內
                                if (dctTime.ContainsKey(hour))
                                {
                                    nowData = dctTime[hour];
                                    // Counts are summed across all rows of the same hour,
                                    // regardless of date.
                                    nowData.TotalAttempts += totalAttempts;
                                    nowData.TotalUsers += totalUsers;
                                    nowData.Ips += ips;
                                    nowData.Attempts += attempts;
                                    if (cid != null && cid.Trim().Length > 0)
                                    {
                                        // Splitting on '|' with RemoveEmptyEntries turns "a||b"
                                        // into "a" and "b". Entries are not trimmed, so " a" and
                                        // "a" stay distinct.
                                        nowData.listCid.AddRange(cid.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    }
                                    if (ip != null && ip.Trim().Length > 0)
                                    {
                                        nowData.listIP.AddRange(ip.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    }
                                    // De-duplicating after each row keeps the lists unique as they
                                    // grow. The default string comparison is case-sensitive.
                                    nowData.listCid = nowData.listCid.Distinct().ToList();
                                    nowData.listIP = nowData.listIP.Distinct().ToList();
                                }
                                else
                                {
                                    // Builds a new bucket for an hour not already in the
                                    // dictionary, filled from this row alone.
                                    nowData = new FluxTime();
                                    nowData.Time = hour;
                                    nowData.listCid = new List<string>();
                                    nowData.listIP = new List<string>();
                                    if (cid != null && cid.Trim().Length > 0)
                                    {
                                        nowData.listCid.AddRange(cid.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    }
                                    if (ip != null && ip.Trim().Length > 0)
                                    {
                                        nowData.listIP.AddRange(ip.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));
                                    }
                                    nowData.TotalAttempts = totalAttempts;
                                    nowData.TotalUsers = totalUsers;
                                    nowData.Ips = ips;
                                    nowData.Attempts = attempts;
                                    nowData.listCid = nowData.listCid.Distinct().ToList();
                                    nowData.listIP = nowData.listIP.Distinct().ToList();
                                    dctTime.Add(hour, nowData);
                                }
                            }
                            dr.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("摘要_取時間趨勢_SQL執行錯誤：" + ex.ToString());
            }
            // Sorting by Time gives ascending hour order, independent of how the dictionary
            // enumerates its values.
            lst = dctTime.Values.ToList().OrderBy(p => p.Time).ToList();

            items = string.Join(",", lst.Select(p => GetFluxTimeItemJSON(p, gtn.GetTimeName)));
            // The joined items are wrapped in brackets to form a JSON array. If no items were
            // rendered, the result would be "[]".
            result = string.Concat("[", items, "]");
            return (result);
        }
    }
}
