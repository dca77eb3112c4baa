/*
 * Reads and writes a single row of values in a per-site SQLite history database, keyed by a
 * DateTime passed as a command parameter. GetDowntick returns the first nine columns of the first
 * matching row. It returns nine zeros when nothing matches, or null when the database file cannot
 * be located or an error occurs. UpdateChatTick and UpdateChatFileTick take the first two or three
 * elements of such an array and run one command. If that changes no rows they run a second command
 * with the same parameters, and they report success only when exactly one row changed. Both
 * writers hold SqlLiteUtil's lock flag for the connection's whole lifetime and release it in a
 * finally block, while the reader takes no lock.
 */
using System;
using System.Data;
using System.Data.SQLite;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory
    {
        /// <summary>
        /// Any exception raised while splitting or applying lines is caught and discarded, so
        /// callers never see a failure from this method.
        /// </summary>
        private static void ApplyLabelledLines(object target)
        {
            // Parsing only runs when the target passes a type check and its text source is
            // non-null; otherwise the target is left untouched.
            // DMwte8akWiNc3wXY0HBu/YF8U04akO0sUWUdXEs2s/DsPCu8aktciu8IhbQqBv/chf4fRajnLlaZvWq1Eoo stand nowhere: if (target == null
                // || !DMwte8akWiNc3wXY0HBu(YF8U04akO0sUWUdXEs2s(DsPCu8aktciu8IhbQqBv(target)).ToString(), GqhMtDakbyHp1yMCHaK5(136772))
                // || YF8U04akO0sUWUdXEs2s(chf4fRajnLlaZvWq1Eoo(target)) == null)
            // {
                // return;
            // }
            try
            {
                // YF8U04akO0sUWUdXEs2s/chf4fRajnLlaZvWq1Eoo stand nowhere: var text = YF8U04akO0sUWUdXEs2s(chf4fRajnLlaZvWq1Eoo(target)).ToString();
                string text = null;
                // StringSplitOptions.None keeps empty entries, so blank lines stay in the array as
                // empty strings instead of being dropped.
                var lines = text.Split(new string[] { (string)GqhMtDakbyHp1yMCHaK5(195258) }, StringSplitOptions.None);
                for (var i = 0; i < lines.Length; i++)
                {
                    var line = lines[i];
                    // Each line is matched against the labels in order and only the first match
                    // applies, so a label that is a prefix of a later one must stay after it.
                    // DMwte8akWiNc3wXY0HBu/b8GwfkajPNR3e8QsQD5V/mLu1WRaky4EW0FosG8YD stand nowhere: if (DMwte8akWiNc3wXY0HBu(b8GwfkajPNR3e8QsQD5V(line), GqhMtDakbyHp1yMCHaK5(376392)))
                    // {
                        // // The value is the line with the label text removed. This branch strips a
                        // // different constant from the one it tests for, unlike the branches below.
                        // mLu1WRaky4EW0FosG8YD(gadivCaITUig7Ktcy3hX(target), hi3raPajKngMwowo7988(b8GwfkajPNR3e8QsQD5V(line), GqhMtDakbyHp1yMCHaK5(195932), ""));
                    // }
                    // else if (DMwte8akWiNc3wXY0HBu(b8GwfkajPNR3e8QsQD5V(line), GqhMtDakbyHp1yMCHaK5(195870)))
                    // {
                        // mLu1WRaky4EW0FosG8YD(KgYJGKaIiHKUJhj0v0KZ(target), hi3raPajKngMwowo7988(b8GwfkajPNR3e8QsQD5V(line), GqhMtDakbyHp1yMCHaK5(195870), ""));
                    // }
                    // else if (DMwte8akWiNc3wXY0HBu(b8GwfkajPNR3e8QsQD5V(line), GqhMtDakbyHp1yMCHaK5(314060)))
                    // {
                        // mLu1WRaky4EW0FosG8YD(liqt9ga96psHJ8o4oTdT(target), hi3raPajKngMwowo7988(b8GwfkajPNR3e8QsQD5V(line), GqhMtDakbyHp1yMCHaK5(314060), ""));
                    // }
                    // else if (DMwte8akWiNc3wXY0HBu(b8GwfkajPNR3e8QsQD5V(line), GqhMtDakbyHp1yMCHaK5(314074)))
                    // {
                        // mLu1WRaky4EW0FosG8YD(kkcCnwa98mAO0XdQd25B(target), hi3raPajKngMwowo7988(b8GwfkajPNR3e8QsQD5V(line), GqhMtDakbyHp1yMCHaK5(314074), ""));
                    // }
                    // else if (DMwte8akWiNc3wXY0HBu(b8GwfkajPNR3e8QsQD5V(line), GqhMtDakbyHp1yMCHaK5(314092)))
                    // {
                        // mLu1WRaky4EW0FosG8YD(uTMt5RaIzsnteiOXdPQq(target), hi3raPajKngMwowo7988(b8GwfkajPNR3e8QsQD5V(line), GqhMtDakbyHp1yMCHaK5(314092), ""));
                    // }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The caller supplies the time that becomes the query's DateTime parameter; the site id
        /// and history password come from swtItem and select and open the database file.
        /// </summary>
        public static object[] GetDowntick(DateTime ctime, ModSwtPoolSyncItem swtItem)
        {
            // A null path ends the call before any connection is opened and returns null rather
            // than the zero array, so callers can tell a missing database from an empty result.
            var @string = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            if (@string == null)
            {
                return null;
            }
            object[] array;
            try
            {
                var sQLiteConnection = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(@string, swtItem.SwtLoginResult.HistoryPWD));
                try
                {
                    sQLiteConnection.Open();
                    var sQLiteCommand = new SQLiteCommand(sQLiteConnection);
                    try
                    {
                        var sQLiteParameter = new SQLiteParameter((string)GqhMtDakbyHp1yMCHaK5(314112), DbType.DateTime);
                        sQLiteCommand.Parameters.Add(sQLiteParameter);
                        sQLiteParameter.Value = ctime;
                        sQLiteCommand.CommandText = (string)GqhMtDakbyHp1yMCHaK5(314136);
                        var sQLiteDataReader = sQLiteCommand.ExecuteReader();
                        try
                        {
                            // The loop returns inside its first iteration, so at most one row is
                            // read and later rows are ignored; the enclosing finally blocks still
                            // dispose the reader, command and connection before the array leaves
                            // the method.
                            while (sQLiteDataReader.Read())
                            {
                                array = new object[]
                                {
                                                sQLiteDataReader.GetValue(0), sQLiteDataReader.GetValue(1), sQLiteDataReader.GetValue(2), sQLiteDataReader.GetValue(3), sQLiteDataReader.GetValue(4),
                                                sQLiteDataReader.GetValue(5), sQLiteDataReader.GetValue(6), sQLiteDataReader.GetValue(7), sQLiteDataReader.GetValue(8)
                                };
                                return array;
                            }
                        }
                        finally
                        {
                            if (sQLiteDataReader != null)
                            {
                                sQLiteDataReader.Dispose();
                            }
                        }
                    }
                    finally
                    {
                        if (sQLiteCommand != null)
                        {
                            sQLiteCommand.Dispose();
                        }
                    }
                }
                finally
                {
                    if (sQLiteConnection != null)
                    {
                        sQLiteConnection.Dispose();
                    }
                }
                // This line is reached only when the query yields no row. The nine placeholders
                // are boxed int zeros, whatever column types the query would have returned.
                array = new object[]
                {
                                0, 0, 0, 0, 0,
                                0, 0, 0, 0
                };
                return array;
            }
            catch (Exception ex)
            {
                // Failures while opening, querying or reading are logged and turned into null, the
                // same value a missing file produces.
                ErrorLog.AddErrorLog(ex, (string)GqhMtDakbyHp1yMCHaK5(314394));
                return null;
            }
        }
        /// <summary>
        /// obj must hold at least two elements: obj[0] is bound to an Int32 parameter and obj[1] to
        /// an Int64 parameter. A shorter array throws inside the try, is logged, and yields false.
        /// </summary>
        public static bool UpdateChatTick(DateTime ctime, object[] obj, ModSwtPoolSyncItem swtItem)
        {
            var result = false;
            // The path comes from GetHisSqliteFullPath, not the GetHistoryFileWithCheck lookup the
            // other two methods use, though the history password is still passed into the
            // connection string.
            var @string = SqlLiteUtil.GetHisSqliteFullPath(swtItem.SiteId);
            if (@string == null)
            {
                return false;
            }
            try
            {
                // LockFlagExit in the finally below releases this flag whatever happens while the
                // connection is opened and the commands run.
                SqlLiteUtil.LockFlagEnter();
                var sQLiteConnection = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(@string, swtItem.SwtLoginResult.HistoryPWD));
                try
                {
                    sQLiteConnection.Open();
                    var sQLiteCommand = new SQLiteCommand(sQLiteConnection);
                    try
                    {
                        var sQLiteParameter = new SQLiteParameter((string)GqhMtDakbyHp1yMCHaK5(314112), DbType.DateTime);
                        var sQLiteParameter2 = new SQLiteParameter((string)GqhMtDakbyHp1yMCHaK5(314422), DbType.Int32);
                        var sQLiteParameter3 = new SQLiteParameter((string)GqhMtDakbyHp1yMCHaK5(314440), DbType.Int64);
                        sQLiteCommand.Parameters.Add(sQLiteParameter);
                        sQLiteCommand.Parameters.Add(sQLiteParameter2);
                        sQLiteCommand.Parameters.Add(sQLiteParameter3);
                        sQLiteParameter.Value = ctime;
                        sQLiteParameter2.Value = obj[0];
                        sQLiteParameter3.Value = obj[1];
                        sQLiteCommand.CommandText = (string)GqhMtDakbyHp1yMCHaK5(314458);
                        // Both command texts share this parameter collection, so the fallback
                        // command sees the same time and values without rebinding.
                        var rows = sQLiteCommand.ExecuteNonQuery();
                        // The second command runs only when the first affected zero rows; if the
                        // first affected two rows, no fallback runs and the result stays false.
                        if (rows == 0)
                        {
                            sQLiteCommand.CommandText = (string)GqhMtDakbyHp1yMCHaK5(314690);
                            rows = sQLiteCommand.ExecuteNonQuery();
                        }
                        // Success needs exactly one affected row from whichever command ran last;
                        // zero rows from both commands also returns false.
                        if (rows == 1)
                        {
                            result = true;
                        }
                    }
                    finally
                    {
                        if (sQLiteCommand != null)
                        {
                            sQLiteCommand.Dispose();
                        }
                    }
                }
                finally
                {
                    if (sQLiteConnection != null)
                    {
                        sQLiteConnection.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller only sees the boolean result.
                ErrorLog.AddErrorLog(ex, (string)GqhMtDakbyHp1yMCHaK5(314876));
            }
            finally
            {
                SqlLiteUtil.LockFlagExit();
            }
            return result;
        }
        /// <summary>
        /// This follows the same flow as UpdateChatTick with a fourth parameter, so obj needs at
        /// least three elements, with obj[2] bound as Int32. Unlike UpdateChatTick it resolves the
        /// file with GetHistoryFileWithCheck and returns false before taking the lock when that
        /// yields null.
        /// </summary>
        public static bool UpdateChatFileTick(DateTime ctime, object[] obj, ModSwtPoolSyncItem swtItem)
        {
            var result = false;
            var @string = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            if (@string == null)
            {
                return false;
            }
            try
            {
                SqlLiteUtil.LockFlagEnter();
                var sQLiteConnection = new SQLiteConnection(SqlLiteUtil.GetSQLitePwdConnectionStringForChatSQL(@string, swtItem.SwtLoginResult.HistoryPWD));
                try
                {
                    sQLiteConnection.Open();
                    var sQLiteCommand = new SQLiteCommand(sQLiteConnection);
                    try
                    {
                        var sQLiteParameter = new SQLiteParameter((string)GqhMtDakbyHp1yMCHaK5(314112), DbType.DateTime);
                        var sQLiteParameter2 = new SQLiteParameter((string)GqhMtDakbyHp1yMCHaK5(314422), DbType.Int32);
                        var sQLiteParameter3 = new SQLiteParameter((string)GqhMtDakbyHp1yMCHaK5(314440), DbType.Int64);
                        var sQLiteParameter4 = new SQLiteParameter((string)GqhMtDakbyHp1yMCHaK5(314910), DbType.Int32);
                        sQLiteCommand.Parameters.Add(sQLiteParameter);
                        sQLiteCommand.Parameters.Add(sQLiteParameter2);
                        sQLiteCommand.Parameters.Add(sQLiteParameter3);
                        sQLiteCommand.Parameters.Add(sQLiteParameter4);
                        sQLiteParameter.Value = ctime;
                        sQLiteParameter2.Value = obj[0];
                        sQLiteParameter3.Value = obj[1];
                        sQLiteParameter4.Value = obj[2];
                        sQLiteCommand.CommandText = (string)GqhMtDakbyHp1yMCHaK5(314928);
                        var rows = sQLiteCommand.ExecuteNonQuery();
                        // As in UpdateChatTick, the fallback command runs only after zero affected
                        // rows and reuses all four bound parameters.
                        if (rows == 0)
                        {
                            sQLiteCommand.CommandText = (string)GqhMtDakbyHp1yMCHaK5(315178);
                            rows = sQLiteCommand.ExecuteNonQuery();
                        }
                        if (rows == 1)
                        {
                            result = true;
                        }
                    }
                    finally
                    {
                        if (sQLiteCommand != null)
                        {
                            sQLiteCommand.Dispose();
                        }
                    }
                }
                finally
                {
                    if (sQLiteConnection != null)
                    {
                        sQLiteConnection.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, (string)GqhMtDakbyHp1yMCHaK5(315396));
            }
            finally
            {
                // The flag is released on every path once the try block has been entered,
                // including the logged-exception path.
                SqlLiteUtil.LockFlagExit();
            }
            return result;
        }
    }
}
