/*
 * Opens a SQLite database file tied to one sync item and runs four pairs of scalar queries against
 * it, each query text coming from StrDoor.tDoor1 by number. In each pair, the second query runs
 * only when the first returns zero. Any exception goes to the error log instead of propagating,
 * and the connection is closed on every path.
 */
using System;
using System.Data.SQLite;

using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using Dapper;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Dal {
    public partial class DaoSwtDownHistory2 {
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public static void FixTableVisitorsField(ModSwtPoolSyncItem swtItem) {

            // A null or empty SwtLoginResult is replaced by a value derived from the item's SN;
            // any other value is used as the file directly.
            string swt_data_file = string.IsNullOrEmpty(swtItem.SwtLoginResult) ? StrDoor.tDoor1(swtItem.SN, StrDoor.EngineCPU) : swtItem.SwtLoginResult;
            // Only null stops here; an empty string returned by the fallback is not checked.
            if (swt_data_file == null) {
                return;
            }
            using (SQLiteConnection conn = new SQLiteConnection(string.Format(StrDoor.tDoor1(258363), swt_data_file))) {
                try {
                    conn.Open();

                    int havesaleCount = 0;
                    using (SQLiteCommand cmd = new SQLiteCommand(conn)) {
                        cmd.CommandText = StrDoor.tDoor1(263418);
                        // ExecuteScalar yields the first column of the first row, and a null
                        // result converts to 0, which triggers the follow-up query.
                        havesaleCount = Convert.ToInt32(cmd.ExecuteScalar());
                    }

                    // For example, if the first query gives 0 and the second gives 5,
                    // havesaleCount ends at 5; a non-zero first result skips the second query.
                    if (havesaleCount == 0) {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn)) {
                            cmd.CommandText = StrDoor.tDoor1(263636);
                            havesaleCount = Convert.ToInt32(cmd.ExecuteScalar());
                        }
                    }

                    int memberCount = 0;
                    using (SQLiteCommand cmd = new SQLiteCommand(conn)) {
                        cmd.CommandText = StrDoor.tDoor1(263758);
                        memberCount = Convert.ToInt32(cmd.ExecuteScalar());
                    }

                    if (memberCount == 0) {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn)) {
                            cmd.CommandText = StrDoor.tDoor1(263966);
                            memberCount = Convert.ToInt32(cmd.ExecuteScalar());
                        }
                    }

                    int handselCount = 0;
                    using (SQLiteCommand cmd = new SQLiteCommand(conn)) {
                        cmd.CommandText = StrDoor.tDoor1(264060);
                        handselCount = Convert.ToInt32(cmd.ExecuteScalar());
                    }

                    if (handselCount == 0) {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn)) {
                            cmd.CommandText = StrDoor.tDoor1(264280);
                            handselCount = Convert.ToInt32(cmd.ExecuteScalar());
                        }
                    }

                    int couponCount = 0;
                    using (SQLiteCommand cmd = new SQLiteCommand(conn)) {
                        cmd.CommandText = StrDoor.tDoor1(264388);

                        couponCount = Convert.ToInt32(cmd.ExecuteScalar());
                    }

                    if (couponCount == 0) {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn)) {
                            cmd.CommandText = StrDoor.tDoor1(264616);
                            // For this last pair, the follow-up result is kept only in a local.
                            int effectedRowCount = Convert.ToInt32(cmd.ExecuteScalar());
                        }
                    }
                    conn.Close();
                }
                catch (Exception ex) {
                    // A failure at any step skips the remaining queries and is logged with the
                    // tDoor1 text as context.
                    ErrorLog.AddErrorLog(ex, StrDoor.tDoor1(264748));
                }
                finally {
                    // Runs even after an exception, so a failed query still closes the connection.
                    conn.Close();
                }
            }
        }
    }
}
