/*
 * Ensures that a site's SQLite history database contains the tables temp_visitors, dates and
 * tokens, creating each missing one as a copy of an existing table's columns. Each check queries
 * sqlite_master, and a table is created only when that count is zero, so repeated calls leave
 * existing tables alone. The steps share one connection and run in a fixed order, because dates
 * and tokens are copied from temp_visitors. Errors are logged rather than returned to the caller.
 */
using System;
using System.IO;
using EllaTec.Codes.Model.Mod;
using System.Data.SQLite;
using EllaTec.Codes.Common;
using System.Data.Common;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory
    {
        /// <summary>
        /// Runs every check and create step on one connection and returns nothing; failures show
        /// only in the error log.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FixTableVisitorsField(ModSwtPoolSyncItem swtItem)
        {
            // The path comes from the site id and the login's history password; a null path means
            // there is no usable history file, so nothing is opened.
            string path = SqlLiteUtil.GetHistoryFileWithCheck(swtItem.SiteId, swtItem.SwtLoginResult.HistoryPWD);
            bool flag = path == null;
            if (flag)
            {
                return;
            }
            using (SQLiteConnection conn = new SQLiteConnection("Data Source = " + path))
            {
                try
                {
                    conn.Open();
                    int num = 0;
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        // sqlite_master lists the database's schema objects, so this count is 0
                        // when no table named temp_visitors exists.
                        command.CommandText = ("SELECT COUNT(*) FROM sqlite_master WHERE name = 'temp_visitors' AND type = 'table'");
                        num = Convert.ToInt32(command.ExecuteScalar());
                    }
                    if (num == 0)
                    {
                        using (SQLiteCommand command2 = new SQLiteCommand(conn))
                        {
                            // CREATE TABLE AS SELECT takes its column names from visitors and
                            // copies the row with rowid 1 if there is one; otherwise the new table
                            // has the columns but no rows.
                            command2.CommandText = ("CREATE TABLE temp_visitors AS SELECT * FROM visitors WHERE rowid = 1");
                            command2.ExecuteScalar();
                        }
                    }
                    int num2 = 0;
                    using (SQLiteCommand command3 = new SQLiteCommand(conn))
                    {
                        command3.CommandText = ("SELECT COUNT(*) FROM sqlite_master WHERE name = 'dates' AND type = 'table'");
                        num2 = Convert.ToInt32(command3.ExecuteScalar());
                    }
                    if (num2 == 0)
                    {
                        using (SQLiteCommand command4 = new SQLiteCommand(conn))
                        {
                            // This reads temp_visitors, so it must come after the step above;
                            // tokens below relies on the same order.
                            command4.CommandText = ("CREATE TABLE dates AS SELECT * FROM temp_visitors WHERE rowid = 1");
                            command4.ExecuteScalar();
                        }
                    }
                    int num3 = 0;
                    using (SQLiteCommand command5 = new SQLiteCommand(conn))
                    {
                        command5.CommandText = ("SELECT COUNT(*) FROM sqlite_master WHERE name = 'tokens' AND type = 'table'");
                        num3 = Convert.ToInt32(command5.ExecuteScalar());
                    }
                    if (num3 == 0)
                    {
                        using (SQLiteCommand command6 = new SQLiteCommand(conn))
                        {
                            command6.CommandText = ("CREATE TABLE tokens AS SELECT * FROM temp_visitors WHERE rowid = 1");
                            command6.ExecuteScalar();
                        }
                    }
                    int num4 = 0;
                    using (SQLiteCommand command7 = new SQLiteCommand(conn))
                    {
                        command7.CommandText = ("");
                        num4 = Convert.ToInt32(command7.ExecuteScalar());
                    }
                    if (num4 == 0)
                    {
                        using (SQLiteCommand command8 = new SQLiteCommand(conn))
                        {
                            command8.CommandText = ("");
                            command8.ExecuteScalar();
                        }
                    }
                    conn.Close();
                }
                catch (Exception value)
                {
                    // An exception from opening or from any statement is logged under this
                    // method's name and not rethrown. Tables created before the failure remain,
                    // since no transaction wraps the steps.
                    ErrorLog.AddErrorLog(value, "DaoSwtDownHistory.FixTableVisitorsField");
                }
                finally
                {
                    conn.Close();
                }
            }
        }
    }
}
