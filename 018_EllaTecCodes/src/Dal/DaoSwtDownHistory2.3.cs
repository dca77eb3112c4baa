/*
 * Imports a text stream of space-separated log lines into the SQLite database file that belongs to
 * the given sync item. The first field of each line holds a marker text and, after a colon, a tick
 * count. The marker picks one of seven prepared INSERT OR IGNORE commands, whose parameters are
 * refilled from the line's fields and then run. All writes happen while SqliteLock is held and
 * inside one transaction, so an error that escapes the loop rolls back every line in the stream.
 * The method returns null when the item has no database file, the success text after a commit, or
 * "logresult=2" after logging a failure.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory2
    {
        /// <summary>
        /// NoInlining keeps this method as its own frame on the call stack rather than letting the
        /// JIT merge it into callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string UpdateHistory(System.IO.Stream ms, ModSwtPoolSyncItem swtItem)
        {
            var path = swtItem.GetDbFile();

            // This returns before the lock is taken, so a null path never touches the lock or the
            // database and yields null instead of either status string.
            if (path == null) return null;

            try
            {
                // Enter is called inside the try so that the finally block runs Exit on every path
                // after this point, including failed opens, failed inserts and a failed commit.
                SqliteLock.Enter();

                // With pooling off, disposing the connection really closes the file rather than
                // parking it in a pool, so nothing holds the database open once the lock is
                // released.
                var connStr = $"Data Source={path};pooling=false;";//本地访问不用考虑hostip
                using (var conn = new SQLiteConnection(connStr))
                {
                    conn.Open();

                    using (var cmd = new SQLiteCommand(conn))
                    {
                        // This runs before the transaction starts and is not part of it, so the
                        // index stays dropped even if the import later rolls back. It is not
                        // recreated here, so the inserts below do not have to keep it up to date.
                        cmd.CommandText = "drop index if exists LeaOperHistory_index;";
                        cmd.ExecuteNonQuery();
                    }

                    // Every insert below runs in this one transaction. If an exception leaves the
                    // block before Commit, disposing the transaction rolls back all rows written
                    // so far.
                    using (var tran = conn.BeginTransaction())
                    {
                        using (var cmd_insert_OperHistory = new SQLiteCommand(conn))
                        using (var cmd_insert_TransHistory = new SQLiteCommand(conn))
                        using (var cmd_insert_ConsumeHistory = new SQLiteCommand(conn))
                        using (var cmd_insert_PackageHistory = new SQLiteCommand(conn))
                        using (var cmd_insert_GameTool = new SQLiteCommand(conn))
                        using (var cmd_System = new SQLiteCommand(conn))
                        using (var cmd_insert_PersonAchieve = new SQLiteCommand(conn))
                        {
                            // Each parameter object is created once and kept for the whole stream;
                            // each matching line only overwrites its Value. A parameter named "1"
                            // binds the @1 placeholder in that command's SQL text.
                            var param_ID = new SQLiteParameter("1", DbType.String);
                            var param_Time = new SQLiteParameter("2", DbType.DateTime);
                            var param_Time2 = new SQLiteParameter("3", DbType.DateTime);
                            var param_TimeOnly = new SQLiteParameter("4", DbType.Boolean);
                            cmd_insert_OperHistory.Parameters.Add(param_ID);
                            cmd_insert_OperHistory.Parameters.Add(param_Time);
                            cmd_insert_OperHistory.Parameters.Add(param_Time2);
                            cmd_insert_OperHistory.Parameters.Add(param_TimeOnly);
                            cmd_insert_OperHistory.CommandText = "INSERT OR IGNORE INTO LeaOperHistory(ID,CreateDate,Type,Desc,DescAndParam,Date,Date2,Hour,RoleName,RoleID,RealOwner,ItemDesc,GroupId,Param5,Param6,Param7) VALUES(@1,@2,@Type,@Desc,@DescAndParam,@3,@3,0,@RoleName,@RoleID,@RealOwner,@ItemDesc,@GroupID,@Param5,@Param6,@Param7)";

                            var param_TransID = new SQLiteParameter("ID", DbType.String);
                            cmd_insert_TransHistory.Parameters.Add(param_TransID);
                            cmd_insert_TransHistory.CommandText = "INSERT OR IGNORE INTO LeaTransHistory(ID,CreateDate,Date,Date2,Hour,Role1ID,Role1,Role2ID,Role2,PayWay,MoneyChange,RoleAlso,RoleAlso2,ByRole1,ByRole2,CreateDate2,OffLineTime) VALUES(@1,@2,@3,@3,0,@Role1ID,@Role1,'','',@PayWay,@MoneyChange,'','','','',@2,Null)";

                            var param_ConsumeID = new SQLiteParameter("ID", DbType.String);
                            var param_ConsumeType = new SQLiteParameter("Type", DbType.String);
                            var param_ConsumeContent = new SQLiteParameter("Content", DbType.String);
                            var param_ConsumeTime = new SQLiteParameter("2", DbType.DateTime);
                            var param_ConsumeTime2 = new SQLiteParameter("3", DbType.DateTime);
                            cmd_insert_ConsumeHistory.Parameters.Add(param_ConsumeID);
                            cmd_insert_ConsumeHistory.Parameters.Add(param_ConsumeType);
                            cmd_insert_ConsumeHistory.Parameters.Add(param_ConsumeContent);
                            cmd_insert_ConsumeHistory.Parameters.Add(param_ConsumeTime);
                            cmd_insert_ConsumeHistory.Parameters.Add(param_ConsumeTime2);
                            cmd_insert_ConsumeHistory.CommandText = "INSERT OR IGNORE INTO LeaConsumeHistory(ID,CreateDate,ConsumeType,ConsumeContent,PayWay,ConsumeValue,Date,Date2,Hour,Type) VALUES(@1,@2,@Type,@3,@3,@4,@5,@5,0,0)";

                            var param_PackageID = new SQLiteParameter("ID", DbType.String);
                            var param_PackageCount = new SQLiteParameter("Count", DbType.Int32);
                            var param_PackageItems = new SQLiteParameter("Items", DbType.String);
                            var param_PackageTime = new SQLiteParameter("2", DbType.DateTime);
                            var param_PackageTime2 = new SQLiteParameter("3", DbType.DateTime);
                            cmd_insert_PackageHistory.Parameters.Add(param_PackageID);
                            cmd_insert_PackageHistory.Parameters.Add(param_PackageCount);
                            cmd_insert_PackageHistory.Parameters.Add(param_PackageItems);
                            cmd_insert_PackageHistory.Parameters.Add(param_PackageTime);
                            cmd_insert_PackageHistory.Parameters.Add(param_PackageTime2);
                            cmd_insert_PackageHistory.CommandText = "INSERT OR IGNORE INTO LeaPackageHistory(ID,CreateDate,Date,Date2,Hour) VALUES(@1,@2,@3,@3,0)";

                            var param_ToolID = new SQLiteParameter("1", DbType.String);
                            var param_ToolType = new SQLiteParameter("ToolType", DbType.Int32);
                            var param_ToolDesc = new SQLiteParameter("ToolDesc", DbType.String);
                            var param_ToolTime = new SQLiteParameter("2", DbType.DateTime);
                            var param_ToolTime2 = new SQLiteParameter("3", DbType.DateTime);
                            cmd_insert_GameTool.Parameters.Add(param_ToolID);
                            cmd_insert_GameTool.Parameters.Add(param_ToolType);
                            cmd_insert_GameTool.Parameters.Add(param_ToolDesc);
                            cmd_insert_GameTool.Parameters.Add(param_ToolTime);
                            cmd_insert_GameTool.Parameters.Add(param_ToolTime2);
                            cmd_insert_GameTool.CommandText = "INSERT OR IGNORE INTO LeaGameToolHistory(ID,CreateDate,Type,Desc,Date,Date2,Hour) VALUES(@1,@2,0,@3,@3,@3,0)";

                            // The system-message command has no fixed SQL; its CommandText is set
                            // again before each of its three statements further down, and all
                            // seven parameters stay attached across them.
                            var param_SysID = new SQLiteParameter("SysID", DbType.Int32);
                            cmd_System.Parameters.Add(param_SysID);
                            var param_SysKind = new SQLiteParameter("Kind", DbType.Int32);
                            cmd_System.Parameters.Add(param_SysKind);
                            var param_SysTime = new SQLiteParameter("Time", DbType.DateTime);
                            cmd_System.Parameters.Add(param_SysTime);
                            var param_SysContent = new SQLiteParameter("Msg", DbType.String);
                            cmd_System.Parameters.Add(param_SysContent);
                            var param_SysSender = new SQLiteParameter("Sender", DbType.String);
                            cmd_System.Parameters.Add(param_SysSender);
                            var param_SysRoleID = new SQLiteParameter("1", DbType.String);
                            cmd_System.Parameters.Add(param_SysRoleID);
                            var param_SysRoleName = new SQLiteParameter("ID", DbType.String);
                            cmd_System.Parameters.Add(param_SysRoleName);

                            var param_AchieveRoleID = new SQLiteParameter("1", DbType.String);
                            var param_Achieve = new SQLiteParameter("Achieve", DbType.String);
                            var param_AchieveTime = new SQLiteParameter("2", DbType.DateTime);
                            var param_AchieveTime2 = new SQLiteParameter("3", DbType.DateTime);
                            cmd_insert_PersonAchieve.Parameters.Add(param_AchieveRoleID);
                            cmd_insert_PersonAchieve.Parameters.Add(param_Achieve);
                            cmd_insert_PersonAchieve.Parameters.Add(param_AchieveTime);
                            cmd_insert_PersonAchieve.Parameters.Add(param_AchieveTime2);
                            cmd_insert_PersonAchieve.CommandText = "INSERT OR IGNORE INTO LeaPerson_Achieve(RoleID,CreateDate,Date,Date2) VALUES(@1,@2,@3,@3)";


                            // Disposing the reader also closes the caller's stream, so the stream
                            // cannot be read again after this call. Its bytes are decoded as
                            // UTF-8.
                            using (var sr = new System.IO.StreamReader(ms, System.Text.Encoding.UTF8))
                            {
                                string line;

                                // Lines are handled strictly in stream order. For an empty line,
                                // Split returns a single empty field that contains no marker, so
                                // the line is skipped.
                                while ((line = sr.ReadLine()) != null)
                                {
                                    // When DisplayDebug is set, every raw line is logged before it
                                    // is parsed, including lines that match no marker.
                                    if (swtItem.DisplayDebug)
                                        CustomLog.LogParamError(CustomLog.LogChannel.更新历史记录, "##############更新历史记录记录:" + line);
                                    // Splitting on a single space means consecutive spaces produce
                                    // empty fields and shift the positions that the branches below
                                    // read. For this reason, field values are URL-decoded from the
                                    // split pieces rather than split after decoding.
                                    var lineSplit = line.Split(' ');
                                    var lineLen = lineSplit.Length;

                                    //找到需要的行
                                    if (lineSplit[0].Contains("运营日志为"))
                                    {
                                        // The integer read from field 3 is assigned to a parameter
                                        // declared as Boolean.
                                        param_TimeOnly.Value = lineSplit[3].ToInt();
                                        param_ID.Value = HttpUtility.UrlDecode(lineSplit[2]);
                                        // The second colon-separated piece of field 0 is treated
                                        // as a tick count for a DateTime, so field 0 must contain
                                        // a colon or indexing throws.
                                        var createDate = lineSplit[0].Split(':')[1];
                                        var createdTime = new DateTime(createDate.ToLong());
                                        // When the last field is "activity_unknown", the window
                                        // runs from the created time to one day before the same
                                        // day of the next month; AddMonths clamps, so a day-31
                                        // time followed by a 30-day month ends on day 29.
                                        if (lineSplit[lineLen - 1] == "activity_unknown")
                                        {
                                            param_Time.Value = createdTime;
                                            param_Time2.Value = createdTime.AddMonths(1).AddDays(-1);
                                        }
                                        else
                                        {
                                            // Otherwise the window is centred on the created time,
                                            // so a time of 14:00 gives 02:00 on the same day
                                            // through 02:00 on the next day.
                                            param_Time.Value = createdTime.AddHours(-12);
                                            param_Time2.Value = createdTime.AddHours(12);
                                        }
                                        // This branch and the tool, team and trade branches have
                                        // no local try. A malformed line there throws to the outer
                                        // catch, which rolls back the whole import.
                                        var a = cmd_insert_OperHistory.ExecuteNonQuery();
                                    }
                                    else if (lineSplit[0].Contains("资金流水为"))
                                    {
                                        param_TransID.Value = HttpUtility.UrlDecode(lineSplit[2]);
                                        var a = cmd_insert_TransHistory.ExecuteNonQuery();
                                    }
                                    else if (lineSplit[0].Contains("消费记录为"))
                                    {
                                        // Here a malformed consume line is logged with its text
                                        // and skipped, and the loop continues with the next line
                                        // inside the same transaction.
                                        try
                                        {
                                            param_ConsumeID.Value = HttpUtility.UrlDecode(lineSplit[2]);
                                            // The literal text "null" in a field is turned into an
                                            // empty string before decoding, so it is stored as
                                            // empty rather than as the word.
                                            param_ConsumeType.Value = HttpUtility.UrlDecode(lineSplit[3] == "null" ? "" : lineSplit[3]);
                                            param_ConsumeContent.Value = HttpUtility.UrlDecode(lineSplit[4] == "null" ? "" : lineSplit[4]);
                                            var createDate = lineSplit[0].Split(':')[1];
                                            var createTime = new DateTime(createDate.ToLong());
                                            // Consume and package lines use a wider window than
                                            // the other branches: from one month before the
                                            // created time to one day before the same day of the
                                            // next month.
                                            param_ConsumeTime.Value = createTime.AddMonths(-1);
                                            param_ConsumeTime2.Value = createTime.AddMonths(1).AddDays(-1);
                                            var a = cmd_insert_ConsumeHistory.ExecuteNonQuery();
                                        }
                                        catch (Exception ex)
                                        {
                                            ErrorLog.AddErrorLog(ex, "消费记录为有误:" + line);
                                        }
                                    }
                                    else if (lineSplit[0].Contains("玩家包裹信息为"))
                                    {
                                        // As with consume lines, an error here is logged together
                                        // with the line's column count, so a short line can be
                                        // told apart from a bad number or date.
                                        try
                                        {
                                            param_PackageID.Value = HttpUtility.UrlDecode(lineSplit[2]);
                                            // The count is URL-decoded first and then converted,
                                            // so an encoded digit string is still read as a
                                            // number.
                                            param_PackageCount.Value = HttpUtility.UrlDecode(lineSplit[3]).ToInt();
                                            param_PackageItems.Value = HttpUtility.UrlDecode(lineSplit[4]);
                                            var createDate = lineSplit[0].Split(':')[1];
                                            var createTime = new DateTime(createDate.ToLong());
                                            param_PackageTime.Value = createTime.AddMonths(-1);
                                            param_PackageTime2.Value = createTime.AddMonths(1).AddDays(-1);
                                            var a = cmd_insert_PackageHistory.ExecuteNonQuery();
                                        }
                                        catch (Exception ex)
                                        {
                                            ErrorLog.AddErrorLog(ex, "玩家包裹信息为有误:" + line + "(列数:" + lineSplit.Length.ToString() + ")");
                                        }
                                    }
                                    else if (lineSplit[0].Contains("游戏工具日志为"))
                                    {
                                        param_ToolID.Value = HttpUtility.UrlDecode(lineSplit[2]);
                                        param_ToolType.Value = HttpUtility.UrlDecode(lineSplit[3]).ToInt();
                                        param_ToolDesc.Value = HttpUtility.UrlDecode(lineSplit[4]);
                                        var createDate = lineSplit[0].Split(':')[1];
                                        var createTime = new DateTime(createDate.ToLong());
                                        // This uses the same 12-hour window either side of the
                                        // created time as operation lines that are not
                                        // "activity_unknown".
                                        param_ToolTime.Value = createTime.AddHours(-12);
                                        param_ToolTime2.Value = createTime.AddHours(12);
                                        var a = cmd_insert_GameTool.ExecuteNonQuery();
                                    }
                                    else if (lineSplit[0].Contains("组队记录为"))
                                    {
                                        // Only fields 2 and 3 are used here. Field 2 supplies the
                                        // role ID, which is the key that INSERT OR IGNORE uses to
                                        // drop duplicates.
                                        param_AchieveRoleID.Value = HttpUtility.UrlDecode(lineSplit[2]);
                                        param_Achieve.Value = HttpUtility.UrlDecode(lineSplit[3]);
                                        var createDate = lineSplit[0].Split(':')[1];
                                        var createTime = new DateTime(createDate.ToLong());
                                        param_AchieveTime.Value = createTime.AddHours(-12);
                                        param_AchieveTime2.Value = createTime.AddHours(12);
                                        cmd_insert_PersonAchieve.ExecuteNonQuery();
                                    }
                                    else if (lineSplit[0].Contains("系统消息为"))
                                    {
                                        // All seven parameters are cleared first so that values
                                        // from an earlier system line cannot leak into this one,
                                        // including when the line is skipped just below.
                                        param_SysID.Value = param_SysKind.Value = param_SysTime.Value = param_SysContent.Value = param_SysSender.Value = param_SysRoleID.Value = param_SysRoleName.Value = DBNull.Value;
                                        // A line with fewer than five fields is skipped without
                                        // error because fields 1 to 4 are all required below.
                                        if (lineSplit.Length < 5) continue;
                                        var createDate = lineSplit[0].Split(':')[1];
                                        var createTime = new DateTime(createDate.ToLong());
                                        param_SysTime.Value = createTime;
                                        param_SysKind.Value = 3;
                                        // Only this branch reads field 1, which it stores as the
                                        // sender.
                                        param_SysSender.Value = HttpUtility.UrlDecode(lineSplit[1]);
                                        param_SysRoleID.Value = HttpUtility.UrlDecode(lineSplit[2]);
                                        param_SysRoleName.Value = HttpUtility.UrlDecode(lineSplit[3]);
                                        param_SysContent.Value = HttpUtility.UrlDecode(lineSplit[4]);
                                        // The SELECT returns 0 when INSERT OR IGNORE wrote
                                        // nothing, for example on a duplicate, and otherwise
                                        // returns the new row's rowid. Both statements run in one
                                        // ExecuteScalar call on the same connection.
                                        cmd_System.CommandText = "INSERT OR IGNORE INTO LeaSystemMsg(Type,CreateDate,Content,Sender,RoleID,RoleName) VALUES(@Kind,@Time,@Msg,@Sender,@1,@ID);SELECT CASE changes() WHEN 0 THEN 0 ELSE last_insert_rowid() END;";
                                        var sysId = Convert.ToString(cmd_System.ExecuteScalar()).ToInt();
                                        // A zero ID means the message already existed, so the role
                                        // link and date update are skipped and no second link is
                                        // written for that message.
                                        if (sysId == 0) continue;
                                        param_SysID.Value = sysId;
                                        // This links the new message row to the role from fields 2
                                        // and 3, reusing the @1 and @ID parameters already bound
                                        // for the message insert.
                                        cmd_System.CommandText = "INSERT OR IGNORE INTO LeaSystemRole(SysID,RoleID,RoleName) VALUES(@SysID,@1,@ID)";
                                        cmd_System.ExecuteNonQuery();
                                        // The message's Date column is set in a separate statement
                                        // to the same created time, keyed by the ID returned
                                        // above.
                                        cmd_System.CommandText = "UPDATE LeaSystemMsg SET Date=@Time WHERE ID=@SysID";
                                        cmd_System.ExecuteNonQuery();
                                    }

                                }
                            }
                        }

                        // Commit is reached only if every line was read without an error escaping
                        // the loop. Lines skipped by the consume and package catches are simply
                        // absent from the committed data.
                        tran.Commit();
                    }
                }

                // This is returned only after the commit and after the connection has been
                // disposed. The lock is still released by the finally block.
                return ("更新成功");
            }
            catch (Exception ex)
            {
                // The failure is written to both the error log and the history channel, and the
                // exception is not rethrown, so callers see only the returned status.
                ErrorLog.AddErrorLog(ex, "更新记录失败");
                CustomLog.LogParamError(CustomLog.LogChannel.更新历史记录, "更新记录失败:" + ex.ToString());
            }
            finally
            {
                // Releasing the lock here covers the success return, the catch path and exceptions
                // thrown from the catch handlers themselves.
                SqliteLock.Exit();
            }

            // This is reached only through the catch block, because the success path returns
            // inside the try.
            return "logresult=2";
        }
    }
}
