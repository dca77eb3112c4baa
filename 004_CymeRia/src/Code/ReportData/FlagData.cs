/*
 * Reads and writes per-month date flags stored in the SQLite cache file whose path comes from
 * PublicClass.GetCacheFile. GetFlag picks one SQL text from the report type and time type, binds
 * the month as the string PublicClass.ToMonth_Str makes, and returns one column from the last row
 * read. GetFlags returns the first row's three values for a given time. Both UpdateFlags overloads
 * run one statement and run a second only when the first affects no rows. The standalone overload
 * opens its own connection under PublicClass.LockFlagEnter/LockFlagExit, while the other works
 * inside the caller's connection and transaction.
 */
using System;
using System.Data;
using System.Data.SQLite;


namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 数据日期标志表
    /// </summary>
    public class FlagData
    {
        /// <summary>
        /// 获取报表某月的数据文件中的的最近一个时间点
        /// </summary>
        /// <param name="month">月份</param>
        /// <param name="rt">报表类型</param>
        /// <param name="tt">时间类型</param>
        /// <returns>对应数据文件中的的最近一个日期</returns>
        public static object GetFlag(DateTime month, CymeRia.Code.ReportModel.ReportType rt, CymeRia.Code.ReportModel.TimeType tt)
        {
            // Stays null unless a row is read, so a missing flag, an empty result and a caught
            // exception all give the caller null.
            object lt = null;

            // A null path means there is no cache file; this method throws in that case, whereas
            // GetFlags returns null and UpdateFlags returns false.
            string dbpath = PublicClass.GetCacheFile();
            if (null != dbpath)
            {
                try
                {
                    // The using blocks dispose the connection, command and reader even when an
                    // exception leaves the try.
                    using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(dbpath)))
                    {
                        conn.Open();
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            // Every branch below shares this single month parameter; its value is
                            // the string ToMonth_Str builds from month, not the DateTime itself.
                            SQLiteParameter param = new SQLiteParameter(global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(68250), DbType.String);
                            cmd.Parameters.Add(param);
                            param.Value = PublicClass.ToMonth_Str(month);

                            // Branches are tested top to bottom and the first match sets the SQL
                            // text. Flux, Colligate and Chat split on tt (Date or Hour); for the
                            // other report types tt is not consulted. For example, rt = Chat with
                            // tt = Hour fails the Flux and Colligate tests and the Chat/Date test,
                            // then takes the Chat/Hour branch.
                            if (rt == CymeRia.Code.ReportModel.ReportType.Flux && tt == CymeRia.Code.ReportModel.TimeType.Date)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(68274);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.Flux && tt == CymeRia.Code.ReportModel.TimeType.Hour)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(68462);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.Colligate && tt == CymeRia.Code.ReportModel.TimeType.Date)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(68652);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.Colligate && tt == CymeRia.Code.ReportModel.TimeType.Hour)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(68844);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.Keyword)
                            {
                                // Keyword is matched on rt alone, so every tt value gets the same
                                // query.
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(69038);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.Chat && tt == CymeRia.Code.ReportModel.TimeType.Date)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(69218);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.Chat && tt == CymeRia.Code.ReportModel.TimeType.Hour)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(69400);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.OperatorFirst)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(69584);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.AllOperator)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(69766);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.FluxSource)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(69956);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.FluxDomain)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(70144);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.FluxArea)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(70332);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.ChatSource)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(70516);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.ChatTalkPage)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(70704);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.ChatArea)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(70896);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.ChatDepartment)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(71080);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.OperatorQuality || rt == CymeRia.Code.ReportModel.ReportType.OperatorTalkEvaluate || rt == CymeRia.Code.ReportModel.ReportType.OperatorTalkMark)
                            {
                                // OperatorQuality, OperatorTalkEvaluate and OperatorTalkMark all
                                // share this one query text.
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(71276);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.OperatorFirstNew)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(71468);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.OperatorInNew)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(71662);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.IntegratedSource)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(71850);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.IntegratedDomain)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(72050);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.IntegratedDepartment)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(72250);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.IntegratedArea)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(72458);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.KeywordAnalysis)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(72654);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.FluxDay || rt == CymeRia.Code.ReportModel.ReportType.FluxTime)
                            {
                                // The Day and Time variants of a family share one query, here and
                                // in the three branches that follow.
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(72852);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.ChatDay || rt == CymeRia.Code.ReportModel.ReportType.ChatTime)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(73042);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.IntegratedDay || rt == CymeRia.Code.ReportModel.ReportType.IntegratedTime)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(73232);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.VoiceDay || rt == CymeRia.Code.ReportModel.ReportType.VoiceTime)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(73434);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.VoiceSource)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(73626);
                            }
                            else if (rt == CymeRia.Code.ReportModel.ReportType.VoiceDomain)
                            {
                                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(73816);
                            }

                            using (SQLiteDataReader dr = cmd.ExecuteReader())
                            {
                                // Each row overwrites lt, so when several rows come back the value
                                // from the last one read is returned; with no rows lt stays null.
                                while (dr.Read())
                                {
                                    // A NULL column is returned by the reader as DBNull.Value,
                                    // which is not the same as null, so a caller testing only for
                                    // null sees it as a value.
                                    lt = dr[global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74006)];
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Connection and query errors are logged and swallowed; the method then
                    // returns whatever lt held, which is null unless a row had already been read.
                    MyDeBug.debug(global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74026) + ex.ToString());
                }
            }
            else
            {
                // Unlike failures inside the try, a missing cache path is logged and then raised
                // to the caller as an exception.
                MyDeBug.debug(global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74048));
                throw new Exception(global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74094));
            }

            return lt;
        }

        /// <summary>
        /// 获取报表所有月的数据文件中的的最近一个时间点
        /// </summary>
        /// <returns></returns>
        public static object[] GetFlags(DateTime ctime)
        {
            // No cache file gives null, the same result as an empty result set or a logged error.
            string dbpath = PublicClass.GetCacheFile();
            if (null == dbpath)
            {
                return null;
            }

            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(dbpath)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // Uses the same parameter-name lookup as the month parameter in GetFlag,
                        // but binds it as DateTime and passes ctime directly instead of a month
                        // string.
                        SQLiteParameter param = new SQLiteParameter(global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(68250), DbType.DateTime);
                        cmd.Parameters.Add(param);
                        param.Value = ctime;
                        cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74122);

                        using (SQLiteDataReader dr = cmd.ExecuteReader())
                        {
                            // The return inside the loop means only the first row is used and any
                            // later rows are ignored; the using blocks still dispose the reader,
                            // command and connection on that return.
                            while (dr.Read())
                            {
                                return new object[] { 
                                    dr.GetValue(0),                                 //0Log_Index 数据文件时间
                                    dr.GetValue(1),                                 //1ChatAnalysisFlag 最近一次聊天分析时间
                                    dr.GetValue(2)                                  //2VisitAnalysisFlag 最近一次访问分析时间
                                };
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After logging, control falls through to the final return, so an error looks the
                // same to the caller as finding no row.
                MyDeBug.debug(global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74026) + ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// 更新指定的时间标识
        /// </summary>
        /// <param name="datamonth">数据文件的月,格式:2010-01</param>
        /// <param name="reportname">报表单个时间标志字段名</param>
        /// <param name="lasttime">时间标志字段新的值</param>
        public static bool UpdateFlags(DateTime datamonth, string reportname, DateTime lasttime)
        {
            // A null path returns false before the lock is taken, so no LockFlagExit is needed on
            // this path.
            string dbpath = PublicClass.GetCacheFile();
            if (null == dbpath)
            {
                return false;
            }

            try
            {
                // Taken inside the try so the finally releases it on every exit from the try,
                // including the return true path and after a logged exception; concurrent callers
                // of this overload are serialized here.
                PublicClass.LockFlagEnter();

                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(dbpath)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        // The three parameters are added once and reused unchanged by both
                        // statements below.
                        SQLiteParameter param = new SQLiteParameter(global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(68250), DbType.String);
                        SQLiteParameter pName = new SQLiteParameter(global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74284), DbType.String);

                        bool isInsert;
                        SQLiteParameter param2 = new SQLiteParameter(global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74310), DbType.DateTime);
                        cmd.Parameters.Add(param);
                        cmd.Parameters.Add(pName);
                        cmd.Parameters.Add(param2);
                        param.Value = PublicClass.ToMonth_Str(datamonth);
                        // reportname is bound as a parameter value, not spliced into the SQL text.
                        pName.Value = reportname;
                        param2.Value = (object)lasttime;

                        // The first statement runs with all three values, and i receives the
                        // number of rows it affected.
                        cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74332);
                        int i = cmd.ExecuteNonQuery();
                        // Zero affected rows marks the case named isInsert; any positive count
                        // means the first statement already wrote the flag and the second is
                        // skipped. For example, i = 1 skips the second statement, while i = 0 runs
                        // it with the same month, name and time values.
                        isInsert = i == 0;

                        if (isInsert)
                        {
                            cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74530);
                            cmd.ExecuteNonQuery();
                        }
                    }
                }

                // Reached only after every statement has succeeded; the finally still runs and
                // releases the lock before the value is returned.
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including one raised between the two statements, is logged and the
                // method returns false.
                MyDeBug.debug(global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74724) + ex.ToString());
            }
            finally
            {
                PublicClass.LockFlagExit();
            }

            return false;
        }

        /// <summary>
        /// 更新指定的时间标识
        /// </summary>
        /// <param name="datamonth">数据文件的月,格式:2010-01</param>
        /// <param name="reportname">报表单个时间标志字段名</param>
        /// <param name="lasttime">时间标志字段新的值</param>
        public static bool UpdateFlags(DateTime datamonth, string reportname, DateTime lasttime, SQLiteConnection conn, SQLiteTransaction tran)
        {
            // DateTime.MinValue counts as "no new time": nothing is written and true is returned,
            // so callers can pass an unset time without checking it first.
            if (lasttime == DateTime.MinValue)
            {
                return true;
            }

            // Uses the caller's connection, which must already be open. The command is disposed
            // here, but the connection and transaction stay with the caller. This overload takes
            // no flag lock and catches no exception, so any failure reaches the caller, who can
            // roll back the whole transaction.
            using (SQLiteCommand cmd = new SQLiteCommand(conn))
            {
                // Enlists the command in tran so both statements commit or roll back together with
                // the caller's other work.
                cmd.Transaction = tran;
                SQLiteParameter param = new SQLiteParameter(global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(68250), DbType.String);
                SQLiteParameter pName = new SQLiteParameter(global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74284), DbType.String);
                SQLiteParameter param2 = new SQLiteParameter(global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74310), DbType.DateTime);
                cmd.Parameters.Add(param);
                cmd.Parameters.Add(pName);
                cmd.Parameters.Add(param2);
                param.Value = PublicClass.ToMonth_Str(datamonth);
                pName.Value = reportname;
                param2.Value = (object)lasttime;

                // Same two-step sequence as the standalone overload: the first statement runs, and
                // the second runs only when the first affected zero rows.
                cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74332);
                int i = cmd.ExecuteNonQuery();
                bool isInsert = i == 0;

                if (isInsert)
                {
                    cmd.CommandText = global::btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(74530);
                    cmd.ExecuteNonQuery();
                }
            }

            // Every normal exit returns true; a failure shows only as an exception thrown to the
            // caller.
            return true;
        }
    }
}
