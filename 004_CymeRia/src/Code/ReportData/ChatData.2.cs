/*
 * Reads and writes hourly and daily chat statistics in SQLite stores, and parses the delimited
 * strings kept in their columns. GetAndSaveChatHour_SS queries the history file over two time
 * ranges with optional filters and splits the rows into two lists by a count column. GetChatHour
 * and GetChatDate read rows back from the cache file. AddChatHour and AddChatDate write a whole
 * list as one batched command while holding PublicClass's lock, then update a month flag through
 * FlagData. The private helpers convert between stored strings and dictionaries, integer lists or
 * a host-like prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SQLite;
using System.Data;
using System.ComponentModel;
using System.Threading;
using CymeRia.Code.ReportModel;
using System.Runtime.CompilerServices;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 对话信息相关(包括SourcVisit)
    /// </summary>
    public partial class ChatData
    {
        /// <summary>
        /// Lock object used only by LockFlagEnter and LockFlagExit in this class; the Add methods
        /// lock through PublicClass instead.
        /// </summary>
        private static readonly object o_SourceVisitors = new object();

        /// <summary>
        /// 保存在SS2000转化之中
        /// </summary>
        /// <param name="fromTime"></param>
        /// <param name="toTime"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GetAndSaveChatHour_SS(DateTime fromTime, DateTime toTime, DateTime cfromTime, DateTime ctoTime, string source, string address, string landPage,
             ref List<ChatHour> hourlist, ref List<ChatHour> chourlist, BackgroundWorker worker)
        {
            // Every failure inside is logged and swallowed, so callers get no exception and must
            // inspect the ref lists to see what was read.
            try
            {
                // Opens the password-protected history file, not the cache file used by the other
                // readers in this class.
                using (SQLiteConnection cn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    cn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(cn))
                    {
                        // Four DateTime parameters carry two ranges, fromTime/toTime and
                        // cfromTime/ctoTime, passed as strings formatted by ToDateTime_Str; the
                        // command text must name all four.
                        SQLiteParameter pfromtime1 = new SQLiteParameter(ResumableStr.Get(6024), DbType.DateTime);
                        cmd.Parameters.Add(pfromtime1);
                        pfromtime1.Value = PublicClass.ToDateTime_Str(fromTime);

                        SQLiteParameter ptotime1 = new SQLiteParameter(ResumableStr.Get(6025), DbType.DateTime);
                        cmd.Parameters.Add(ptotime1);
                        ptotime1.Value = PublicClass.ToDateTime_Str(toTime);

                        SQLiteParameter pfromtime2 = new SQLiteParameter(ResumableStr.Get(6026), DbType.DateTime);
                        cmd.Parameters.Add(pfromtime2);
                        pfromtime2.Value = PublicClass.ToDateTime_Str(cfromTime);

                        SQLiteParameter ptotime2 = new SQLiteParameter(ResumableStr.Get(6027), DbType.DateTime);
                        cmd.Parameters.Add(ptotime2);
                        ptotime2.Value = PublicClass.ToDateTime_Str(ctoTime);

                        // The command is assembled in two halves, and each half gets the same
                        // optional filters, so both ranges are narrowed by identical source,
                        // address and landPage conditions.
                        string strWhere = ResumableStr.Get(6020);
                        if (!string.IsNullOrEmpty(source))
                        {
                            // Doubling each single quote lets the value sit inside a quoted SQL
                            // string literal; for example a source of O'Neil is embedded as
                            // O''Neil.
                            strWhere = strWhere + ResumableStr.Get(6022) + source.Replace("'", "''") + ResumableStr.Get(6023);
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            strWhere = strWhere + ResumableStr.Get(6031) + address.Replace("'", "''") + ResumableStr.Get(6023);
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            strWhere = strWhere + ResumableStr.Get(6032) + landPage.Replace("'", "''") + ResumableStr.Get(6023);
                        }
                        // Closes the first half and joins it to the second; the fragment order
                        // here must stay in step with the parameter names above.
                        strWhere = strWhere + ResumableStr.Get(6033);
                        strWhere = strWhere + ResumableStr.Get(6028);
                        strWhere = strWhere + ResumableStr.Get(6034);
                        // Repeats the filter block for the second half; adding a filter to only
                        // one half would make the two result groups disagree.
                        if (!string.IsNullOrEmpty(source))
                        {
                            strWhere = strWhere + ResumableStr.Get(6022) + source.Replace("'", "''") + ResumableStr.Get(6023);
                        }
                        if (!string.IsNullOrEmpty(address))
                        {
                            strWhere = strWhere + ResumableStr.Get(6031) + address.Replace("'", "''") + ResumableStr.Get(6023);
                        }
                        if (!string.IsNullOrEmpty(landPage))
                        {
                            strWhere = strWhere + ResumableStr.Get(6032) + landPage.Replace("'", "''") + ResumableStr.Get(6023);
                        }
                        strWhere = strWhere + ResumableStr.Get(6033);

                        cmd.CommandText = strWhere;

                        // The ref lists are replaced only after the reader opens, so if opening
                        // the connection or running the query fails, the caller's lists stay as
                        // passed in.
                        using (SQLiteDataReader dataReader = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            hourlist = new List<ChatHour>();
                            chourlist = new List<ChatHour>();
                            while (dataReader.Read())
                            {
                                // On cancellation the method returns at once, leaving both lists
                                // holding only the rows read so far.
                                if (worker.CancellationPending)
                                {
                                    dataReader.Close();
                                    cn.Close();
                                    return;
                                }
                                ChatHour chour = new ChatHour();

                                PublicClass.FillHourEntity(dataReader, ref chour);
                                // Rows whose value in this column is 0 go to hourlist and all
                                // others to chourlist; a NULL value makes Convert.ToInt32 throw,
                                // which ends the loop through the catch with partial lists.
                                int cc = Convert.ToInt32(dataReader[ResumableStr.Get(6217)]);
                                if (cc == 0)
                                    hourlist.Add(chour);
                                else
                                    chourlist.Add(chour);
                            }
                        }
                        cn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the full exception text; nothing is rethrown.
                MyDeBug.debug(ResumableStr.Get(6035) + ex.ToString());
            }
        }
        /// <summary>
        /// 获取对话for分小时for SS2000（注意cnt_Conversion不要或者为0）
        /// </summary>
        /// <param name="fromTime"></param>
        /// <param name="toTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ChatHour> GetChatHour(DateTime fromTime, DateTime toTime)
        {
            // The list is created before the try, so a failure returns it empty or holding the
            // rows read before the error instead of null.
            List<ChatHour> list = new List<ChatHour>();
            try
            {
                // Reads from the cache file that AddChatHour writes, without taking PublicClass's
                // lock.
                string strDateCacheFile = PublicClass.GetCacheFile();
                using (SQLiteConnection cn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strDateCacheFile)))
                {
                    cn.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(cn))
                    {
                        SQLiteParameter pfromtime = new SQLiteParameter(ResumableStr.Get(6024), DbType.DateTime);
                        cmd.Parameters.Add(pfromtime);
                        pfromtime.Value = PublicClass.ToDateTime_Str(fromTime);

                        SQLiteParameter ptotime = new SQLiteParameter(ResumableStr.Get(6025), DbType.DateTime);
                        cmd.Parameters.Add(ptotime);
                        ptotime.Value = PublicClass.ToDateTime_Str(toTime);

                        // The stored query text must use the same parameter names as the two
                        // parameters added above.
                        cmd.CommandText = ResumableStr.Get(6029);

                        using (SQLiteDataReader dataReader = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                ChatHour hour = new ChatHour();

                                // FillHourEntity copies the current row's columns into the new
                                // ChatHour; the reader must be positioned on a row by Read first.
                                PublicClass.FillHourEntity(dataReader, ref hour);

                                list.Add(hour);
                            }
                        }

                        cn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug(ResumableStr.Get(6030) + ex.ToString());
            }
            // Returns whatever was collected, including after a logged exception.
            return list;
        }

        /// <summary>
        /// 获取对话for天for SS2000（注意cnt_Conversion不要或者为0）
        /// </summary>
        /// <param name="fromTime"></param>
        /// <param name="toTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ChatDate> GetChatDate(DateTime fromTime, DateTime toTime)
        {
            // Same pattern as GetChatHour but per day, using FillDayEntity and a different stored
            // query; a failure still returns a non-null list.
            List<ChatDate> list = new List<ChatDate>();
            try
            {
                string strDateCacheFile = PublicClass.GetCacheFile();
                using (SQLiteConnection cn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strDateCacheFile)))
                {
                    cn.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(cn))
                    {
                        SQLiteParameter pfromtime = new SQLiteParameter(ResumableStr.Get(6024), DbType.DateTime);
                        cmd.Parameters.Add(pfromtime);
                        pfromtime.Value = PublicClass.ToDateTime_Str(fromTime);

                        SQLiteParameter ptotime = new SQLiteParameter(ResumableStr.Get(6025), DbType.DateTime);
                        cmd.Parameters.Add(ptotime);
                        ptotime.Value = PublicClass.ToDateTime_Str(toTime);

                        // The query reads the day table in the cache file, the one AddChatDate
                        // writes.
                        cmd.CommandText = ResumableStr.Get(6539);

                        using (SQLiteDataReader dataReader = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            while (dataReader.Read())
                            {
                                ChatDate day = new ChatDate();

                                // FillDayEntity populates the ChatDate from the current row, as
                                // FillHourEntity does for hours.
                                PublicClass.FillDayEntity(dataReader, ref day);

                                list.Add(day);
                            }
                        }

                        cn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug(ResumableStr.Get(6557) + ex.ToString());
            }
            return list;
        }


        /// <summary>
        /// 增加社交分小时统计(A,C)
        /// </summary>
        /// <param name="hourList"></param>
        /// <param name="datamonth">数据月份:2013-02-0</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AddChatHour(List<ChatHour> hourList, string datamonth, DateTime flag, BackgroundWorker worker)
        {
            // The caller sees no error from this result; exceptions are only logged.
            bool ret = false;
            try
            {
                // Takes PublicClass's lock before touching the cache file; the finally block
                // releases it on every exit path, including the cancellation return inside the
                // try.
                PublicClass.LockFlagEnter();
                string strDateCacheFile = PublicClass.GetCacheFile();
                using (SQLiteConnection cn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strDateCacheFile)))
                {
                    cn.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(cn))
                    {
                        StringBuilder sb = new StringBuilder();
                        // Each item adds one complete statement with its nine values separated by
                        // the same fragment, so the whole list goes to SQLite in a single
                        // ExecuteNonQuery call.
                        foreach (var item in hourList)
                        {
                            // Cancelling returns before anything is executed and before
                            // FlagData.UpdateFlags, so a cancelled run writes no rows and updates
                            // no flag.
                            if (worker.CancellationPending)
                            {
                                cn.Close();
                                return false;
                            }
                            // Only the time goes through ToDateTime_Str; the counts are written
                            // with ToString, so their numeric formatting decides the stored text.
                            sb.Append(ResumableStr.Get(6580) + PublicClass.ToDateTime_Str(item.hourtime) + ResumableStr.Get(6536)
                                   + item.vc.ToString() + ResumableStr.Get(6536)
                                   + item.cc.ToString() + ResumableStr.Get(6536)
                                   + item.gcc.ToString() + ResumableStr.Get(6536)
                                   + item.bcc.ToString() + ResumableStr.Get(6536)
                                   + item.ecc.ToString() + ResumableStr.Get(6536)
                                   + item.vnm.ToString() + ResumableStr.Get(6536)
                                   + item.snm.ToString() + ResumableStr.Get(6536)
                                   + item.sna.ToString() + ResumableStr.Get(6568));
                        }

                        cmd.CommandText = sb.ToString();
                        // The affected-row count is not checked.
                        int res = cmd.ExecuteNonQuery();

                        cn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed batch is only logged; execution then falls through to the flag update
                // below.
                MyDeBug.debug(ResumableStr.Get(6582)
                    + ex.ToString());
            }
            finally
            {
                // Released here rather than after UpdateFlags, so the flag update runs outside the
                // lock.
                PublicClass.LockFlagExit();
            }
            // Runs even when the insert threw, marking the month with flag; DateTime.Parse is
            // outside the try, so a datamonth it cannot parse throws to the caller.
            FlagData.UpdateFlags(DateTime.Parse(datamonth), ResumableStr.Get(6584), flag);
            return ret;
        }

        /// <summary>
        /// 增加社交分天统计(A,C)
        /// </summary>
        /// <param name="dayList"></param>
        /// <param name="datamonth">数据月份:2013-02-0</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AddChatDate(List<ChatDate> dayList, string datamonth, DateTime flag, BackgroundWorker worker)
        {
            // Mirrors AddChatHour for per-day rows, with a different statement prefix, error
            // prefix and flag name.
            bool ret = false;
            try
            {
                // Lock taken here is released in finally on every path, including the early return
                // on cancellation.
                PublicClass.LockFlagEnter();
                string strDateCacheFile = PublicClass.GetCacheFile();
                using (SQLiteConnection cn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strDateCacheFile)))
                {
                    cn.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(cn))
                    {
                        StringBuilder sb = new StringBuilder();
                        // One statement per ChatDate is appended, keyed by daytime instead of
                        // hourtime, and all of them run as a single command.
                        foreach (var item in dayList)
                        {
                            // Returning here skips both the write and the flag update below.
                            if (worker.CancellationPending)
                            {
                                cn.Close();
                                return false;
                            }
                            sb.Append(ResumableStr.Get(6612) + PublicClass.ToDateTime_Str(item.daytime) + ResumableStr.Get(6536)
                                    + item.vc.ToString() + ResumableStr.Get(6536)
                                    + item.cc.ToString() + ResumableStr.Get(6536)
                                    + item.gcc.ToString() + ResumableStr.Get(6536)
                                    + item.bcc.ToString() + ResumableStr.Get(6536)
                                    + item.ecc.ToString() + ResumableStr.Get(6536)
                                    + item.vnm.ToString() + ResumableStr.Get(6536)
                                    + item.snm.ToString() + ResumableStr.Get(6536)
                                    + item.sna.ToString() + ResumableStr.Get(6568));
                        }
                        // Adds a trailing fragment after the last statement before the batch runs.
                        sb.Append(ResumableStr.EMPTY);
                        cmd.CommandText = sb.ToString();
                        int res = cmd.ExecuteNonQuery();

                        cn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug(ResumableStr.Get(6630)
                    + ex.ToString());
            }
            finally
            {
                PublicClass.LockFlagExit();
            }
            // Called whether or not the batch succeeded, as in AddChatHour, and outside the try,
            // so a bad datamonth throws.
            FlagData.UpdateFlags(DateTime.Parse(datamonth), ResumableStr.Get(6632), flag);
            return ret;
        }


        /// <summary>
        /// Monitor locks are owned by the calling thread and reentrant, so each LockFlagEnter needs
        /// a matching LockFlagExit on the same thread, or other threads block on o_SourceVisitors.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LockFlagEnter()
        {
            Monitor.Enter(o_SourceVisitors);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void LockFlagExit()
        {
            Monitor.Exit(o_SourceVisitors);
        }


        /// <summary>
        /// 字符串参数转为Dictionary
        /// </summary>
        /// <param name="strResult"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<int, int> GetTurnEffecatValue(object strResult)
        {
            // Null, empty or whitespace-only input yields an empty dictionary rather than null.
            if (strResult == null || strResult.ToString().Trim().Length == 0)
            {
                return new Dictionary<int, int>();
            }
            else
            {
                // Two one-character separators built from byte values 8 and 27: the second splits
                // the string into entries and the first splits each entry into key and value.
                string strCompartMin = Encoding.UTF8.GetString(new byte[] {8});
                string strCompartMax = Encoding.UTF8.GetString(new byte[] { 27 });
                Dictionary<int, int> dic = new Dictionary<int, int>();
                // RemoveEmptyEntries skips doubled or trailing outer separators, so they add no
                // entries.
                string[] results = strResult.ToString().Split(strCompartMax.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                foreach (string itemResult in results)
                {
                    string[] itemValues = itemResult.Split(strCompartMin.ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    // Entries without exactly two parts are skipped, such as a lone key or an
                    // entry with an extra separator.
                    if (itemValues.Length != 2)
                    {
                        continue;
                    }
                    int key, value;
                    // TryParse results are ignored, so an unparsable key or value counts as 0.
                    int.TryParse(itemValues[0], out key);
                    int.TryParse(itemValues[1], out value);
                    // Repeated keys are summed: entries 1/5 and 1/2 give key 1 with value 7.
                    if (dic.ContainsKey(key))
                    {
                        dic[key] = dic[key] + value;
                    }
                    else
                    {
                        dic.Add(key, value);
                    }
                }
                return dic;
            }
        }

        /// <summary>
        /// 存放字符串
        /// </summary>
        /// <param name="dic"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetTurnEffectResult(Dictionary<int, int> dic)
        {
            // An empty dictionary maps to an empty string, which GetTurnEffecatValue reads back as
            // an empty dictionary.
            if (dic.Count == 0)
            {
                return "";
            }
            else
            {
                // Must use the same two separators as GetTurnEffecatValue so the output can be
                // parsed back.
                string strCompartMin = Encoding.UTF8.GetString(new byte[] { 8 });
                string strCompartMax = Encoding.UTF8.GetString(new byte[] { 27 });

                // Pairs are written in the dictionary's enumeration order; {1:7, 3:2} becomes 1,
                // inner separator, 7, outer separator, 3, inner separator, 2.
                string strResult = string.Join(strCompartMax, dic.Select(x => x.Key + strCompartMin + x.Value));
                return strResult;
            }
        }

        /// <summary>
        /// 字符串转化为列表
        /// </summary>
        /// <param name="strSidKind"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<int> GetSidKind(object strSidKind)
        {
            // Null or blank input yields an empty list.
            if (strSidKind == null || strSidKind.ToString().Trim().Length == 0)
            {
                return new List<int>();
            }
            else
            {
                // Items are separated by '|' and empty items are dropped.
                string[] arrResult = strSidKind.ToString().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                List<int> list = new List<int>();
                foreach (string itemResult in arrResult)
                {
                    int kind = -1;
                    // TryParse sets kind to 0 when it fails, so a non-numeric item becomes 0 and
                    // is kept; only items that parse to a negative number are skipped.
                    int.TryParse(itemResult, out kind);
                    if (kind < 0)
                        continue;
                    // Duplicates are dropped and first-seen order kept: "3|x|-2|3" gives [3, 0].
                    if (!list.Contains(kind))
                        list.Add(kind);
                }
                return list;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetSourceURL(object strRefer)
        {
            string retStr = "";
            if (strRefer == null || strRefer.ToString().Length == 0)
                return "";
            // Trims surrounding spaces before the check and the prefix stripping.
            strRefer = strRefer.ToString().Trim();
            bool ishttps = strRefer.ToString().Contains("https://");
            if (!ishttps)
                return "";
            strRefer = strRefer.ToString().Replace("http://", "").Replace("http://lbm.cc", "");
            // Keeps everything before the first slash, or the whole remaining text when it has no
            // slash.
            int index = strRefer.ToString().IndexOf("/", 0);
            if (index == -1)
            {
                retStr = strRefer.ToString();
            }
            else
            {
                retStr = strRefer.ToString().Substring(0, index);
            }
            return retStr;
        }
    }
}
