/*
 * Reads per-operator score rows for a date range from the local SQLite cache table
 * tb_baiduquality_alloperator and returns them as one JSON string for a report page. Each row is
 * parsed into a BaiduQualityAllOperator and, keyed by operator name, added into a
 * BaiduQualityAllOperatorAll running total. The totals, sorted by name, form the "data" array. The
 * per-row list then fills a "chart" array with one entry per calendar day in the range, giving the
 * day's totalnum for at most ten operators. The remaining nested classes are the same score
 * columns grouped by day, account, area or operator, with and without a date.
 */
using CymeRia.Code.ReportModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace CymeRia.Code.ReportData
{
    //百度转化质量分
    public partial class BaiduQuality
    {
        /// <summary>
        /// Static and readonly, so a single object is shared by every BaiduQuality instance and by
        /// every part of this partial class.
        /// </summary>
        private static readonly Object o_SourceVisitors = new Object();
        //每日
        static List<BaiduQualityDay> m_listBaiduQualityeDay = new List<BaiduQualityDay>();
        //账户
        static List<BaiduQualityAccount> m_listBaiduQualityeAccount = new List<BaiduQualityAccount>();
        //地区
        static List<BaiduQualityArea> m_listBaiduQualityArea = new List<BaiduQualityArea>();
        //坐席
        static List<BaiduQualityOperatorFirst> m_listBaiduQualityOperatorFirst = new List<BaiduQualityOperatorFirst>();

        /// <summary>
        /// 全坐席
        /// 数量
        /// </summary>
        static List<BaiduQualityAllOperator> m_listBaiduQualityAllOperator = new List<BaiduQualityAllOperator>();

        /// <summary>
        /// One stored detail record: sync day and version, the Baidu and SWT identifiers, the same
        /// thirteen score columns as the report rows, a state code, a remark, ten free-text
        /// extension fields, a tick count and create/update times.
        /// </summary>
        private class BaiduQualityDetail
        {
            public Int64 ID { get; set; }
            public DateTime SyncDataDay { get; set; }
            public int SyncDataVersionNum { get; set; }
            public string Baidu_SSID { get; set; }
            public string Baidu_AccountID { get; set; }
            public string SWT_ID { get; set; }
            public string SWT_CID { get; set; }
            public string SWT_SID { get; set; }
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
        }
        /// <summary>
        /// Score totals for one date, without any account, area or operator key; totalnum carries
        /// the count column alongside the thirteen scores.
        /// </summary>
        public class BaiduQualityDay
        {
            public DateTime sdate { get; set; }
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
            public int totalnum { get; set; }
        }
        /// <summary>
        /// Score totals for one date and one Baidu account ID, so a range of days yields several
        /// rows per account.
        /// </summary>
        public class BaiduQualityAccount
        {
            public DateTime sdate { get; set; }
            public string Baidu_AccountID { get; set; }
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
            public int totalnum { get; set; }
        }
        /// <summary>
        /// Same columns as BaiduQualityAccount minus the date, so one instance can hold an
        /// account's totals across a whole range.
        /// </summary>
        public class BaiduQualityAccountAll
        {            
            public string Baidu_AccountID { get; set; }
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
            public int totalnum { get; set; }
        }
        /// <summary>
        /// Score totals for one date and one area string.
        /// </summary>
        public class BaiduQualityArea
        {
            public DateTime sdate { get; set; }
            public string area { get; set; }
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
            public int totalnum { get; set; }
        }
        /// <summary>
        /// Area totals with the date dropped, for sums across a range of days.
        /// </summary>
        public class BaiduQualityAreaAll
        {
            public string area { get; set; }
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
            public int totalnum { get; set; }
        }
        /// <summary>
        /// Score totals for one date and one operator name (oname), private to this class.
        /// </summary>
        private class BaiduQualityOperatorFirst
        {
            public DateTime sdate { get; set; }
            public string oname { get; set; }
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
            public int totalnum { get; set; }
        }
        /// <summary>
        /// Operator totals with no date, for sums across a range of days.
        /// </summary>
        private class BaiduQualityOperatorFirstAll
        {
            public string oname { get; set; }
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
            public int totalnum { get; set; }
        }
        /// <summary>
        /// One row of tb_baiduquality_alloperator as read by GetBaiduQualityAllOperatorJSON; the
        /// chart step looks up totalnum here by exact sdate and oname.
        /// </summary>
        private class BaiduQualityAllOperator
        {
            public DateTime sdate { get; set; }
            public string oname { get; set; }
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
            public int totalnum { get; set; }
        }
        /// <summary>
        /// Running sums for one operator across every row of the range; instances live in
        /// dictOperator and each becomes one object in the "data" array.
        /// </summary>
        private class BaiduQualityAllOperatorAll
        {
            public string oname { get; set; }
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
            public int totalnum { get; set; }
        }
        /// <summary>
        /// 获取全坐席
        /// </summary>
        /// <param name="dtStart"></param>
        /// <param name="dtEnd"></param>
        /// <param name="worker"></param>
        /// <returns></returns>
        public string GetBaiduQualityAllOperatorJSON(DateTime dtStart, DateTime dtEnd, System.ComponentModel.BackgroundWorker worker)
        {
            // Both bounds are inclusive; the date values are supplied through parameters rather
            // than pasted into the SQL text.
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" SELECT * FROM tb_baiduquality_alloperator WHERE sdate>=@StartDate AND sdate<=@EndTime ");

            // Both parameters are typed DbType.Date; their names must match the @StartDate and
            // @EndTime placeholders in the query above.
            SQLiteParameter[] parameters ={
                new SQLiteParameter("@StartDate",DbType.Date){Value=dtStart},
                new SQLiteParameter("@EndTime",DbType.Date){Value=dtEnd}
            };

            // Keyed by operator name, with one entry per distinct non-blank oname; the values are
            // summed over every date in the range, so an operator's row count does not matter.
            Dictionary<string, BaiduQualityAllOperatorAll> dictOperator = new Dictionary<string, BaiduQualityAllOperatorAll>();

            // Holds one entry per row with a parseable date; used only by the chart loop to find
            // an operator's totalnum on a given day.
            List<BaiduQualityAllOperator> listAll = new List<BaiduQualityAllOperator>();

            // Any failure while opening or reading the database is logged and swallowed below, so
            // the method still returns well-formed JSON built from whatever rows were read before
            // the error, possibly none.
            try
            {
               
                
                // The database is the local cache file whose path PublicClass supplies; its
                // connection string is built from that path.
                string dbPath = PublicClass.GetCacheFile();
                
                // The using blocks dispose the connection, command and reader even when an
                // exception jumps to the catch.
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(dbPath)))
                {
                    conn.Open();
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        command.CommandText = sbSql.ToString();
                        command.CommandType = CommandType.Text;
                        foreach (SQLiteParameter parameter in parameters)
                        {
                            command.Parameters.Add(parameter);
                        }
                        using (SQLiteDataReader dataReader = command.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                // A NULL column reads as DBNull, whose ToString is an empty
                                // string, so missing names end up as "" here.
                                string oname = dataReader["oname"].ToString();
                                // Rows with empty or whitespace-only names are dropped entirely:
                                // they count neither in the totals nor in the chart.
                                if (oname == null || oname.Trim().Length == 0)
                                {
                                    continue;
                                }

                                decimal service_score=0;
                                decimal quality_score=0;
                                decimal aver_time_score=0;
                                decimal first_time_score=0;
                                decimal max_time_score=0;
                                decimal lose_num_score=0;
                                decimal service_bad_score=0;
                                decimal service_negative_score=0;
                                decimal service_satisfied_score=0;
                                decimal reply_duplicate_score=0;
                                decimal reply_more_contact_score=0;
                                decimal reply_invalid_score = 0;
                                decimal reply_satisfied_score = 0;
                                int totalnum = 0;
                                // TryParse writes 0 to its out variable when parsing fails, so a
                                // NULL or non-numeric cell counts as zero instead of raising an
                                // error.
                                decimal.TryParse(dataReader["service_score"].ToString(), out service_score);
                                decimal.TryParse(dataReader["quality_score"].ToString(), out quality_score);
                                decimal.TryParse(dataReader["aver_time_score"].ToString(), out aver_time_score);
                                decimal.TryParse(dataReader["first_time_score"].ToString(), out first_time_score);
                                decimal.TryParse(dataReader["max_time_score"].ToString(), out max_time_score);
                                decimal.TryParse(dataReader["lose_num_score"].ToString(), out lose_num_score);
                                decimal.TryParse(dataReader["service_bad_score"].ToString(), out service_bad_score);
                                decimal.TryParse(dataReader["service_negative_score"].ToString(), out service_negative_score);
                                decimal.TryParse(dataReader["service_satisfied_score"].ToString(), out service_satisfied_score);
                                decimal.TryParse(dataReader["reply_duplicate_score"].ToString(), out reply_duplicate_score);
                                decimal.TryParse(dataReader["reply_more_contact_score"].ToString(), out reply_more_contact_score);
                                decimal.TryParse(dataReader["reply_invalid_score"].ToString(), out reply_invalid_score);
                                decimal.TryParse(dataReader["reply_satisfied_score"].ToString(), out reply_satisfied_score);
                                // totalnum is parsed as an int; a value with a fractional part or
                                // out of int range fails to parse and becomes 0.
                                int.TryParse(dataReader["totalnum"].ToString(), out totalnum);

                                // The date is read through its text form; an empty string skips
                                // parsing and leaves sdate at DateTime.MinValue, the marker for
                                // "no date".
                                string sSdate = dataReader["sdate"].ToString();
                                DateTime sdate = DateTime.MinValue;
                                if (sSdate.Length > 0)
                                {
                                    DateTime.TryParse(sSdate, out sdate);
                                }

                                // Rows with a missing or unparseable date stay out of listAll, but
                                // the accumulation below still runs, so they add to the operator's
                                // totals and never show in the chart.
                                if (sdate != DateTime.MinValue)
                                {
                                    BaiduQualityAllOperator _BaiduQualityAllOperator = new BaiduQualityAllOperator
                                    {
                                        sdate = sdate,
                                        oname = oname,
                                        service_score = service_score,
                                        quality_score = quality_score,
                                        aver_time_score = aver_time_score,
                                        first_time_score = first_time_score,
                                        max_time_score = max_time_score,
                                        lose_num_score = lose_num_score,
                                        service_bad_score = service_bad_score,
                                        service_negative_score = service_negative_score,
                                        service_satisfied_score = service_satisfied_score,
                                        reply_duplicate_score = reply_duplicate_score,
                                        reply_more_contact_score = reply_more_contact_score,
                                        reply_invalid_score = reply_invalid_score,
                                        reply_satisfied_score = reply_satisfied_score,
                                        totalnum = totalnum
                                    };
                                    listAll.Add(_BaiduQualityAllOperator);

                                }
                                // Adds every score and totalnum field to the existing entry; for
                                // example, two rows for operator "A" with totalnum 3 and 5 leave
                                // the entry at 8, and score fields are summed the same way, not
                                // averaged.
                                if (dictOperator.ContainsKey(oname))
                                {
                                    dictOperator[oname].service_score = dictOperator[oname].service_score + service_score;
                                    dictOperator[oname].quality_score = dictOperator[oname].quality_score + quality_score;
                                    dictOperator[oname].aver_time_score = dictOperator[oname].aver_time_score + aver_time_score;
                                    dictOperator[oname].first_time_score = dictOperator[oname].first_time_score + first_time_score;
                                    dictOperator[oname].max_time_score = dictOperator[oname].max_time_score + max_time_score;
                                    dictOperator[oname].lose_num_score = dictOperator[oname].lose_num_score + lose_num_score;
                                    dictOperator[oname].service_bad_score = dictOperator[oname].service_bad_score + service_bad_score;
                                    dictOperator[oname].service_negative_score = dictOperator[oname].service_negative_score + service_negative_score;
                                    dictOperator[oname].service_satisfied_score = dictOperator[oname].service_satisfied_score + service_satisfied_score;
                                    dictOperator[oname].reply_duplicate_score = dictOperator[oname].reply_duplicate_score + reply_duplicate_score;
                                    dictOperator[oname].reply_more_contact_score = dictOperator[oname].reply_more_contact_score + reply_more_contact_score;
                                    dictOperator[oname].reply_invalid_score = dictOperator[oname].reply_invalid_score + reply_invalid_score;
                                    dictOperator[oname].reply_satisfied_score = dictOperator[oname].reply_satisfied_score + reply_satisfied_score;
                                    dictOperator[oname].totalnum = dictOperator[oname].totalnum + totalnum;
                                }
                                else
                                {
                                    // The first row for a name seeds the accumulator with that
                                    // row's own values, so later rows only need to be added to it.
                                    BaiduQualityAllOperatorAll _BaiduQualityAllOperatorAll = new
                                        BaiduQualityAllOperatorAll
                                        {
                                            oname = oname,
                                            service_score = service_score,
                                            quality_score = quality_score,
                                            aver_time_score = aver_time_score,
                                            first_time_score=first_time_score,
                                            max_time_score=max_time_score,
                                            lose_num_score=lose_num_score,
                                            service_bad_score=service_bad_score,
                                            service_negative_score=service_negative_score,
                                            service_satisfied_score=service_satisfied_score,
                                            reply_duplicate_score=reply_duplicate_score,
                                            reply_more_contact_score=reply_more_contact_score,
                                            reply_invalid_score=reply_invalid_score,
                                            reply_satisfied_score=reply_satisfied_score,
                                            totalnum = totalnum
                                        };
                                    dictOperator.Add(oname, _BaiduQualityAllOperatorAll);
                                }

                            }
                            dataReader.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // The full exception text is written to the debug log with the method name as
                // prefix; nothing is rethrown, so the caller cannot tell a failure from an empty
                // range.
                MyDeBug.debug("GetBaiduQualityAllOperatorJSON:"+ex.ToString());
            }
           
             
            // Sorts by operator name, descending, using the default string comparer, not by any
            // score; names "A", "B", "C" come out as C, B, A, and this order also decides which
            // ten operators the chart gets.
            List<BaiduQualityAllOperatorAll> listOrder = dictOperator.Values.ToList().OrderByDescending(p => p.oname).ToList();
           
                        
            // Each operator becomes one JSON object; names go through PublicClass.UrlEncode so
            // quotes and other special characters cannot break the hand-built text, and every
            // number is written as a quoted string using decimal.ToString(), which follows the
            // current culture. With no operators the join yields an empty string and "data"
            // becomes an empty array.
            string retVal = string.Join(",",
                         listOrder.Select(p => "{" +
                             "\"oname\":\"" + PublicClass.UrlEncode(p.oname) + "\", " +
                             "\"service_score\":\"" + p.service_score.ToString() + "\", " +
                             "\"quality_score\":\"" + p.quality_score.ToString() + "\", " +
                             "\"aver_time_score\":\"" + p.aver_time_score.ToString() + "\"" +
                             ",\"first_time_score\":\"" + p.first_time_score.ToString() + "\"" +
                             ", \"max_time_score\":\"" + p.max_time_score.ToString() + "\"" +
                             ", \"lose_num_score\":\"" + p.lose_num_score.ToString() + "\"" +
                             ", \"service_bad_score\":\"" + p.service_bad_score.ToString() + "\"" +
                             ", \"service_negative_score\":\"" + p.service_negative_score.ToString() + "\"" +
                             ", \"service_satisfied_score\":\"" + p.service_satisfied_score.ToString() + "\"" +
                             ", \"reply_duplicate_score\":\"" + p.reply_duplicate_score.ToString() + "\"" +
                             " , \"reply_more_contact_score\":\"" + p.reply_more_contact_score.ToString() + "\"" +
                             ", \"reply_invalid_score\":\"" + p.reply_invalid_score.ToString() + "\"" +
                             ", \"reply_satisfied_score\":\"" + p.reply_satisfied_score.ToString() + "\"" +
                             ", \"totalnum\":\"" + p.totalnum.ToString() + "\"" +
                             "}")
                        );

            // Builds the list of calendar days between two instants: both are cut to midnight,
            // swapped if given in reverse order, and every day from the earlier to the later is
            // added inclusively; a start at 10:30 on one day and an end two days later gives three
            // midnight values.
            Func<DateTime, DateTime, List<DateTime>> funcGetDate = (dtOne, dtTwo) =>
            {
                List<DateTime> listDate = new List<DateTime>();
                int countDay = 0;
                // Formatting to yyyy-MM-dd and converting back drops the time of day, so the dates
                // later compared with sdate are all at midnight.
                DateTime one = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
                DateTime two = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));
                // Reversed arguments are swapped, so the list always runs forward in time and is
                // never empty.
                if (one > two)
                {
                    DateTime x = one;
                    one = two;
                    two = x;
                }
                while (two >= one)
                {
                    countDay++;

                    if (!listDate.Contains(one))
                    {
                        listDate.Add(one);
                    }
                    one = one.AddDays(1);
                }
                return listDate;
            };

            // The chart gets an entry for every day of the requested range, including days with no
            // rows at all, whose values all come out as 0.
            List<DateTime> listDateTime = funcGetDate(dtStart, dtEnd);

            StringBuilder sbChartXML = new StringBuilder();

            int totalcount = 0;
            // The chart is capped at the first ten operators in the name order above; with 14
            // operators only ten appear, and with 3 all three do.
            totalcount = listOrder.Count >= 10 ? 10 : listOrder.Count;
            
            // Each day becomes an object of the form {"time":"MM-dd","data":[...]}; the year is
            // not written, so a range that crosses a year end shows repeated-looking labels in
            // calendar order.
            foreach (DateTime item in listDateTime)
            {
                sbChartXML.Append("{\"time\":\"" + item.ToString("MM-dd") + "\",\"data\":[ ");
                StringBuilder sbChartXMLData = new StringBuilder();
                for (int i = 0; i < totalcount; i++)
                {
                    // Defaults to 0 when the operator has no row for that day.
                    int add = 0;
                    // A match needs sdate to equal the midnight value exactly and the name to
                    // match exactly.
                    if (listAll.Any(p => p.sdate == item && p.oname == listOrder[i].oname))
                    {
                        // Find returns only the first matching row, so if several rows share a day
                        // and operator, the chart shows that first row's totalnum while the "data"
                        // totals include all of them.
                        add = listAll.Find(p => p.sdate == item && p.oname == listOrder[i].oname).totalnum;
                    }
                    // Every entry ends with a comma, and the last one is stripped after the loop.
                    sbChartXMLData.Append("{\"name\":\"" + PublicClass.UrlEncode(listOrder[i].oname) + "\",\"value\":\"" + add.ToString() + "\"},");
                }
                // With no operators nothing was appended, so there is no comma to remove and the
                // day's array stays as "[ ]".
                if (sbChartXMLData.Length > 0)
                {
                    sbChartXMLData.Remove(sbChartXMLData.Length - 1, 1);
                }
                sbChartXML.Append(sbChartXMLData.ToString());
                sbChartXML.Append("]},");
            }
            // Removes the comma after the last day object; the day list always has at least one
            // entry, so there is always one to remove.
            if (sbChartXML.Length > 0)
            {
                sbChartXML.Remove(sbChartXML.Length - 1, 1);
            }
            // The final shape is {"data":[operator totals], "chart":[per-day entries]}, with both
            // arrays built as raw text rather than through a JSON serializer.
            string result = "{\"data\":[" + retVal + "], \"chart\":[" + sbChartXML.ToString() + "]}";
            return result;       

        }
    }
}
