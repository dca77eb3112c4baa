/*
 * Reads and writes per-account tick records in a SQLite file whose path is a Trim-produced prefix
 * plus the login result's ObjectId and ".db", and splits down-list messages into fields of a
 * dynamic row. GetDowntick returns the first matching row's nine columns. UpdateChatTick and
 * UpdateChatFileTick bind a time plus values from the caller's array and run one statement,
 * falling back to a second when the first affects no rows. Both update methods run between
 * SqliteCacheService.BreakdownRefresh and FlushWal, and each database method returns null or false
 * when ObjectId is missing.
 */
using System;
using System.Data.SQLite;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory2
    {
        /// <summary>
        /// Writes marker-tagged pieces of the row's Message into Field1 to Field5, with the marker
        /// text removed. Members are resolved at runtime through dynamic, so any object exposing
        /// Type, Message and FieldN.Value works.
        /// </summary>
        private static void ParseDownList(object item)
        {
            string[] ss;
            string[] aa;
            int i = 0;
            string s;
            bool needTag2, needBr, needClickjacking, needLegacy, hasThree;
            dynamic row = item;
            // The item null test comes first, so the dynamic member lookups never run on a null
            // item.
            if (item == null || !row.Type.ToString().Contains("DOWN_LIST。") || row.Message == null)
            {
                return;
            }

            // Any exception raised inside, including a runtime binder failure when the row lacks a
            // FieldN member, is caught and discarded, and fields already assigned keep their
            // values.
            try
            {
                string m = row.Message.ToString();

                // Each split segment is tested on its own, and segments that contain none of the
                // five markers are skipped.
                ss = m.Split(new string[] { "下线数据://" }, StringSplitOptions.None);
                aa = ss;
                for (i = 0; i < aa.Length; i++)
                {
                    s = aa[i];

                    needTag2 = s.Contains(Trim(195932));
                    needBr = s.Contains(Trim(195870));
                    needClickjacking = s.Contains(Trim(314060));
                    needLegacy = s.Contains(Trim(314074));
                    hasThree = s.Contains(Trim(314092));

                    // The tests run in a fixed priority order and the first match wins. A segment
                    // holding both the first and second markers only sets Field1, and the second
                    // marker's text stays in that value. A later segment with the same marker
                    // overwrites the earlier value.
                    if (needTag2)
                    {
                        row.Field1.Value = s.Replace(Trim(195932), "");
                        continue;
                    }

                    if (needBr)
                    {
                        row.Field2.Value = s.Replace(Trim(195870), "");
                        continue;
                    }

                    if (needClickjacking)
                    {
                        row.Field3.Value = s.Replace(Trim(314060), "");
                        continue;
                    }

                    if (needLegacy)
                    {
                        row.Field4.Value = s.Replace(Trim(314074), "");
                        continue;
                    }

                    if (hasThree)
                    {
                        row.Field5.Value = s.Replace(Trim(314092), "");
                        continue;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the first nine columns of the first row the query yields for ctime. It returns
        /// nine zeros when no row matches, and null when ObjectId is missing or any step throws.
        /// </summary>
        public static object[] GetDowntick(DateTime ctime, ModSwtPoolSyncItem swtItem)
        {
            string ccs1 = swtItem.SwtLoginResult?.ObjectId;
            object[] result;
            if (ccs1 == null)
            {
                return null;
            }
            try
            {
                var conn = new SQLiteConnection(Trim(35330 * 8.70557e-07) + swtItem.SwtLoginResult.ObjectId + ".db");
                try
                {
                    conn.Open();
                    var com = new SQLiteCommand(conn);
                    try
                    {
                        // The query takes a single DateTime parameter, bound to ctime.
                        var pmore = new SQLiteParameter(Trim(314112), System.Data.DbType.DateTime);

                        com.Parameters.Add(pmore);
                        pmore.Value = ctime;

                        com.CommandText = Trim(314136);
                        var reader = com.ExecuteReader();
                        try
                        {
                            // Only the first row is read. Returning inside the loop still runs the
                            // finally blocks, which dispose the reader, then the command, then the
                            // connection.
                            while (reader.Read())
                            {
                                result = new object[] {
                    reader.GetValue(0), reader.GetValue(1), reader.GetValue(2), reader.GetValue(3), reader.GetValue(4),
                    reader.GetValue(5),
                    reader.GetValue(6), reader.GetValue(7), reader.GetValue(8)
                };
                                return result;
                            }
                        }
                        finally
                        {
                            if (reader != null)
                                reader.Dispose();
                        }
                    }
                    finally
                    {
                        if (com != null)
                            com.Dispose();
                    }
                }
                finally
                {
                    if (conn != null)
                        conn.Dispose();
                }

                // Reached only when the reader had no rows. Callers can tell this case from a
                // failure, which returns null.
                return new object[] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };
            }
            catch (Exception ex)
            {
                // The error is logged and null is returned, so callers cannot tell a failure from
                // a missing ObjectId.
                ErrorLog.AddErrorLog(ex, Trim(314394));
                return null;
            }
        }

        /// <summary>
        /// Stores two values from obj for ctime. It returns true only when the statement that ran
        /// last affected exactly one row.
        /// </summary>
        public static bool UpdateChatTick(DateTime ctime, object[] obj, ModSwtPoolSyncItem swtItem)
        {
            bool success = false;
            string ccs0 = swtItem.SwtLoginResult?.ObjectId;
            if (ccs0 == null)
            {
                return false;
            }

            try
            {
                // BreakdownRefresh runs before the connection opens. FlushWal in the finally block
                // runs on success and on failure, but not after the early return for a missing
                // ObjectId.
                SqliteCacheService.BreakdownRefresh();
                using (var conn = new SQLiteConnection(Trim(34377 * 7.362147e-06) + swtItem.SwtLoginResult.ObjectId + ".db"))
                {
                    conn.Open();
                    using (var com = new SQLiteCommand(conn))
                    {
                        var pmore = new SQLiteParameter(Trim(314112), System.Data.DbType.DateTime);
                        var ptext = new SQLiteParameter(Trim(314440), System.Data.DbType.Int64);
                        var pstyle = new SQLiteParameter(Trim(314422), System.Data.DbType.Int32);

                        com.Parameters.Add(pmore);
                        com.Parameters.Add(pstyle);
                        com.Parameters.Add(ptext);
                        pmore.Value = ctime;
                        // obj needs at least two elements. A shorter array throws here, the
                        // exception is logged, and the method returns false.
                        pstyle.Value = obj[0];
                        ptext.Value = obj[1];

                        com.CommandText = Trim(314458);
                        int count = com.ExecuteNonQuery();

                        // When the first statement matches no rows, the second statement runs with
                        // the same bound parameters.
                        if (count == 0)
                        {
                            com.CommandText = Trim(314690);
                            count = com.ExecuteNonQuery();
                        }

                        // Any count other than one, such as two rows affected, leaves success
                        // false.
                        if (count == 1)
                        {
                            success = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, Trim(314876));
            }
            finally
            {
                SqliteCacheService.FlushWal();
            }

            return success;
        }

        /// <summary>
        /// Follows the same pattern as UpdateChatTick with three values from obj: obj[0] as Int32,
        /// obj[1] as Int64 under the same parameter name UpdateChatTick uses for its second value,
        /// and obj[2] as Int32. obj therefore needs at least three elements.
        /// </summary>
        public static bool UpdateChatFileTick(DateTime ctime, object[] obj, ModSwtPoolSyncItem swtItem)
        {
            bool success = false;
            string ccs1 = swtItem.SwtLoginResult?.ObjectId;
            if (ccs1 == null)
            {
                return false;
            }
            try
            {
                SqliteCacheService.BreakdownRefresh();
                using (var conn = new SQLiteConnection(Trim(34172 * 1.38544584873402e-06) + swtItem.SwtLoginResult.ObjectId + ".db"))
                {
                    conn.Open();
                    using (var com = new SQLiteCommand(conn))
                    {
                        var pmore = new SQLiteParameter(Trim(314112), System.Data.DbType.DateTime);
                        var pstyle = new SQLiteParameter(Trim(314422), System.Data.DbType.Int32);
                        var psize = new SQLiteParameter(Trim(314440), System.Data.DbType.Int64);
                        var ptext = new SQLiteParameter(Trim(314910), System.Data.DbType.Int32);

                        com.Parameters.Add(pmore);
                        com.Parameters.Add(pstyle);
                        com.Parameters.Add(psize);
                        com.Parameters.Add(ptext);
                        pmore.Value = ctime;
                        pstyle.Value = obj[0];
                        psize.Value = obj[1];
                        ptext.Value = obj[2];

                        com.CommandText = Trim(314928);
                        int count = com.ExecuteNonQuery();

                        // The second statement runs only if the first affected zero rows, and it
                        // reuses all four bound parameters.
                        if (count == 0)
                        {
                            com.CommandText = Trim(315178);
                            count = com.ExecuteNonQuery();
                        }

                        if (count == 1)
                        {
                            success = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and the method returns false, while FlushWal still runs in
                // the finally block.
                ErrorLog.AddErrorLog(ex, Trim(315396));
            }
            finally
            {
                SqliteCacheService.FlushWal();
            }
            return success;
        }
    }
}
