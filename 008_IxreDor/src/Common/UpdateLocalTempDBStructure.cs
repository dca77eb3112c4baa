/*
 * Keeps local SQLite files in step with the columns the client expects, and empties or discards
 * them when needed. The upgrade methods read a file's table structure through
 * SQLiteDataHelper.GetDBStructure. They append one ALTER TABLE ADD COLUMN statement for each
 * column that is missing and send the batch through ExecuteSql in a single call. GetSwtDataColumn
 * does the same lookup on a password-protected history file but only reports whether columns
 * exist. The Clear methods delete every row of one table each, and the IsExitornot methods delete
 * a file whose expected table cannot be read.
 */
using System.Data.SQLite;
using System.IO;
using System.Text;

namespace IxreDor.Common
{
    public class UpdateLocalTempDBStructure
    {

        /// <summary>
        /// Adds any missing columns to the user, message and announcement tables of the given file.
        /// Returns true when nothing was missing or when ExecuteSql returns a positive value for
        /// the batch. Returns false when the structure can't be read, when the batch returns zero
        /// or less, or when anything throws.
        /// </summary>
        public static bool UpdateFastAppDB(string dbpath)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // These names are passed to GetDBStructure and also fix how many tables must come
                // back for the upgrade to go ahead.
                string[] tbNames = new string[] { PublicRes.tbUserInfo, PublicVariable.tbMessage, PublicVariable.tbAnnounce };
                // The connection string carries only the data source, so this file is opened
                // without a password, unlike the history file in GetSwtDataColumn.
                var aimDataSet = SQLiteDataHelper.GetDBStructure("Data Source=" + dbpath, tbNames);
                // Fewer tables than names means at least one table could not be read; no ALTER is
                // attempted then, so a file with only some of the tables is left as it is.
                if (aimDataSet == null || aimDataSet.Tables.Count < tbNames.Length)
                {
                    ErrorLog.AddDebug("本地缓存数据交检索失败! Path=" + dbpath);
                    return false;
                }
                // Tables are matched by TableName in the switch rather than by position, so the
                // order in which GetDBStructure returns them does not matter; the case labels
                // require the PublicRes and PublicVariable names to be constants.
                for (int i = 0; i < tbNames.Length; i++)
                {
                    var comuns = aimDataSet.Tables[i].Columns;  //当前检索的database中的表结构
                    var tbName = aimDataSet.Tables[i].TableName;
                    ///升级界面登录所需要的本地数据表数据结构
                    switch (tbName)
                    {
                        case PublicRes.tbUserInfo:
                            {
                                // Each check is independent, so only absent columns are added. For
                                // example, if tbUserInfo already has UserID and Agent but not
                                // Level or Pattern, two ALTER statements are appended. Once all
                                // columns exist, a later run builds an empty batch and returns
                                // true without touching the file.
                                if (!comuns.Contains("UserID"))
                                {
                                    // Every appended statement ends in a semicolon so several can
                                    // be joined into one script; SQLite's ALTER TABLE adds one
                                    // column per statement, hence one statement per missing
                                    // column.
                                    sb.Append("alter table ");
                                    sb.Append(PublicRes.tbUserInfo + " add column UserID  int;");
                                }
                                if (!comuns.Contains("Agent"))
                                {
                                    sb.Append("alter table ");
                                    sb.Append(PublicRes.tbUserInfo + " add column Agent  nvarchar(100); ");
                                }
                                if (!comuns.Contains("Level"))
                                {
                                    sb.Append("alter table ");
                                    sb.Append(PublicRes.tbUserInfo + " add column Level  nvarchar(100);  ");
                                }
                                if (!comuns.Contains("Pattern"))
                                {
                                    sb.Append("alter table ");
                                    sb.Append(PublicRes.tbUserInfo + " add column Pattern  nvarchar(100);");
                                }
                                break;
                            }
                        case PublicVariable.tbMessage:
                            {
                                if (!comuns.Contains("Time"))
                                {
                                    sb.Append("alter table ");
                                    sb.Append(PublicVariable.tbMessage + " add column Time  varchar(100); ");
                                }
                                break;
                            }
                        case PublicVariable.tbAnnounce:
                            {
                                if (!comuns.Contains("Type"))
                                {
                                    sb.Append("alter table ");
                                    sb.Append(PublicVariable.tbAnnounce + " add column Type  varchar(100);");
                                }
                                if (!comuns.Contains("Status"))
                                {
                                    sb.Append("alter table ");
                                    sb.Append(PublicVariable.tbAnnounce + " add column Status  varchar(100);");
                                }
                                if (!comuns.Contains("Title"))
                                {
                                    sb.Append("alter table ");
                                    sb.Append(PublicVariable.tbAnnounce + " add column Title  varchar(500); ");
                                }
                                if (!comuns.Contains("Content"))
                                {
                                    sb.Append("alter table ");
                                    sb.Append(PublicVariable.tbAnnounce + " add column Content  varchar(100);");
                                }
                                break;
                            }
                    }
                }


                // The whole joined script goes to ExecuteSql once, and only a positive return
                // counts as success.
                if (sb.Length > 0)//当前表中存在此表中不存在的字段
                {
                    return 0 < SQLiteDataHelper.ExecuteSql("Data Source=" + dbpath, sb.ToString());
                }

                return true;
            }
            catch (System.Exception ex)
            {
                // Any exception, whether from reading the structure or from running the script, is
                // logged together with the exception and reported as false.
                ErrorLog.AddDebug("升级客户端本地数据库fastapp.db时候出错", ex);
                return false;
            }

        }

        /// <summary>
        /// Same approach, limited to tbUserInfo but with a longer column list: LedgerName,
        /// AccountID and Remark in addition to the four columns that UpdateFastAppDB also adds.
        /// </summary>
        public static bool UpdateClientDB(string dbpath)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                string[] tbNames = new string[] { PublicRes.tbUserInfo };
                var aimDataSet = SQLiteDataHelper.GetDBStructure("Data Source=" + dbpath, tbNames);
                if (aimDataSet == null || aimDataSet.Tables.Count < tbNames.Length)
                {
                    ErrorLog.AddDebug("本地缓存数据交检索失败! Path=" + dbpath);
                    return false;
                }
                // Only the first returned table is inspected. With one name requested it is the
                // only table, and if its TableName is not tbUserInfo nothing is altered and true
                // is returned.
                var comuns = aimDataSet.Tables[0].Columns;  //当前检索的database中的表结构
                var tbName = aimDataSet.Tables[0].TableName;
                ///升级界面登录所需要的本地数据表数据结构
                if (tbName == PublicRes.tbUserInfo)
                {
                    if (!comuns.Contains("LedgerName"))
                    {
                        sb.Append("alter table ");
                        sb.Append(PublicRes.tbUserInfo + " add column LedgerName  varchar(100);");
                    }
                    if (!comuns.Contains("UserID"))
                    {
                        sb.Append("alter table ");
                        sb.Append(PublicRes.tbUserInfo + " add column UserID  int;");
                    }
                    if (!comuns.Contains("Agent"))
                    {
                        sb.Append("alter table ");
                        sb.Append(PublicRes.tbUserInfo + " add column Agent  nvarchar(100); ");
                    }
                    if (!comuns.Contains("Level"))
                    {
                        sb.Append("alter table ");
                        sb.Append(PublicRes.tbUserInfo + " add column Level  nvarchar(100);  ");
                    }
                    if (!comuns.Contains("Pattern"))
                    {
                        sb.Append("alter table ");
                        sb.Append(PublicRes.tbUserInfo + " add column Pattern  nvarchar(100);");
                    }
                    if (!comuns.Contains("AccountID"))
                    {
                        sb.Append("alter table ");
                        sb.Append(PublicRes.tbUserInfo + " add column AccountID  int;");
                    }
                    if (!comuns.Contains("Remark"))
                    {
                        sb.Append("alter table ");
                        sb.Append(PublicRes.tbUserInfo + " add column Remark  varchar(100);");
                    }
                }
               

                if (sb.Length > 0)//当前表中存在此表中不存在的字段
                {
                    return 0 < SQLiteDataHelper.ExecuteSql("Data Source=" + dbpath, sb.ToString());
                }

                return true;
            }
            catch (System.Exception ex)
            {
                ErrorLog.AddDebug("升级公共本地数据库runaccount.db时候出错", ex);
                return false;
            }

        }

        /// <summary>
        /// Both tbUserInfo and tbIPAddress must be readable or false is returned. Only tbIPAddress
        /// has a case in the switch, though, so the user table is checked for presence and never
        /// altered.
        /// </summary>
        public static bool UpdateCusMassDB(string dbpath)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                string[] tbNames = new string[] { PublicRes.tbUserInfo, PublicRes.tbIPAddress };
                var aimDataSet = SQLiteDataHelper.GetDBStructure("Data Source=" + dbpath, tbNames);
                if (aimDataSet == null || aimDataSet.Tables.Count < tbNames.Length)
                {
                    ErrorLog.AddDebug("本地缓存数据交检索失败! Path=" + dbpath);
                    return false;
                }
                for (int i = 0; i < tbNames.Length; i++)
                {
                    var comuns = aimDataSet.Tables[i].Columns;  //当前检索的database中的表结构
                    var tbName = aimDataSet.Tables[i].TableName;
                    ///升级界面登录所需要的本地数据表数据结构
                    switch (tbName)
                    {
                        case PublicRes.tbIPAddress:
                            {
                                if (!comuns.Contains("Remark"))
                                {
                                    sb.Append("alter table ");
                                    sb.Append(PublicRes.tbIPAddress + " add column Remark  varchar(100);");
                                }
                                break;
                            }
                    }
                }


                if (sb.Length > 0)//当前表中存在此表中不存在的字段
                {
                    // As in the other upgrades, ExecuteSql must return a positive value for true;
                    // here the script holds at most the single Remark statement.
                    return 0 < SQLiteDataHelper.ExecuteSql("Data Source=" + dbpath, sb.ToString());
                }

                return true;
            }
            catch (System.Exception ex)
            {
                ErrorLog.AddDebug("升级公共本地数据库runaccount.db时候出错", ex);
                return false;
            }
        }

        /// <summary>
        /// Reports whether the first named table in the per-site offline history file has the
        /// expected columns, without changing the file. tbColumns is used only when that table is
        /// tbLimitNum. For tbCount a fixed list of six columns is checked instead, and any other
        /// table name yields true.
        /// </summary>
        public static bool GetSwtDataColumn(string[] tbNames, string[] tbColumns)
        {
            try
            {
                
                StringBuilder sb = new StringBuilder();
                // The path is the user's Personal folder, then PublicRes.FastAppData, the site ID
                // from PublicData.Instance.InitData and an OfflineDB folder. GetFolderPath gives
                // no trailing separator, so PublicRes.FastAppData has to supply the one after the
                // Personal folder.
                string userDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                string afIDPath = userDataPath + PublicRes.FastAppData + PublicData.Instance.InitData.WebSiteID + @"\OfflineDB\";
                string dbname = PublicClass.swtHistoryDBName;
                // The password from PublicClass.swtHistoryDBPw is put into the connection string
                // after the data source and the database name.
                string dbstate = string.Format("Password={0};", PublicClass.swtHistoryDBPw);
                string Path = "Data Source=" + afIDPath + dbname + ";" + dbstate;

                var aimDataSet = SQLiteDataHelper.GetDBStructure(Path, tbNames);
                // Every requested table must come back, even though only Tables[0] is examined
                // afterwards.
                if (aimDataSet == null || aimDataSet.Tables.Count < tbNames.Length)
                {
                    ErrorLog.AddDebug("数据投注了交检索失败! Path=" + Path);
                    return false;
                }
                var comuns = aimDataSet.Tables[0].Columns;  //当前检索的database中的表结构
                var tbName = aimDataSet.Tables[0].TableName;
                switch (tbName)
                {
                    case PublicRes.tbLimitNum:
                        {
                            // The first name from tbColumns that is missing ends the check with
                            // false; an empty tbColumns passes.
                            foreach (string s in tbColumns)
                            {
                                if (!comuns.Contains(s))
                                {
                                    return false;
                                }
                            }
                            break;
                        }
                    case PublicRes.tbCount:
                        {
                            // The checks stop at the first absent column, so a false result does
                            // not say which one is missing.
                            if (!comuns.Contains("othAddGift")) //其他 加码
                            {
                                return false;
                            }
                            if (!comuns.Contains("othSubGift"))  //其他 减码
                            {
                                return false;
                            }
                            if (!comuns.Contains("xsgChangedGift")) //修改累加码
                            {
                                return false;
                            }
                            if (!comuns.Contains("xsgAdd"))  //添加芯碰 加码
                            {
                                return false;
                            }
                            if (!comuns.Contains("xsgSub"))  //芯碰 减码
                            {
                                return false;
                            }
                            if (!comuns.Contains("xsgChangedAdd"))  //累加码修改
                            {
                                return false;
                            }
                            break;
                        }
                }
            }
            catch (System.Exception ex)
            {
                ErrorLog.AddDebug("查询数据库客户端本地数据库下堂口号swt.db时候出错", ex);
                return false;
            }
            // Reached when the switch found nothing missing or when the table matched no case.
            return true;
        }

        //清空客户端数据库本地数据表中的信息 
        public static void ClearClientsData(string path)
        {

            // Deletes every row of tbUserInfo but keeps the table and its columns. The command is
            // built before Open but executed only after it. Exceptions are caught without logging,
            // so the method returns normally whether or not any rows were removed.
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + path))
            {
                try
                {
                    string delSql = string.Format("delete from {0}", PublicRes.tbUserInfo);
                    SQLiteCommand cmd = new SQLiteCommand(delSql, connection);
                    connection.Open();
                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception e)
                {
                }
                finally
                {
					// Close in finally runs even after a failed Open or execute, and the using
					// block then disposes the connection as well.
					connection.Close();
				}
            }
        }

        //清空快速下载数据库本地数据表中的信息
        public static void ClearFastAppData(string path)
        {
            // Same open, execute and close sequence as ClearClientsData, with the table name
            // written directly in the SQL instead of taken from PublicRes.tbUserInfo.
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + path))
            {
                try
                {
                    string delSql = string.Format(@"DELETE 
											   FROM  tbUserInfo");
                    SQLiteCommand cmd = new SQLiteCommand(delSql, connection);
                    connection.Open();
                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception e)
                {
                }
                finally
                {
					connection.Close();
				}
			}
        }
        //清空快速下载数据库本地数据表中的信息
        public static void ClearFastAppDataMess(string path)
        {
            // Empties tbMessage with the same sequence and the same silent catch.
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + path))
            {
                try
                {
                    string delSql = string.Format(@"DELETE 
											   FROM  tbMessage");
                    SQLiteCommand cmd = new SQLiteCommand(delSql, connection);
                    connection.Open();
                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception e)
                {
                }
                finally
                {
					connection.Close();
				}
            }
        }


        //清空客户端数据库本地数据表IP_List中的信息 
        public static void ClearCusMassData(string path)
        {

            // Empties IP_List with the same sequence; errors are swallowed here too, so the caller
            // gets no result either way.
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + path))
            {
                try
                {
                    string delSql = string.Format(@"DELETE 
											   FROM  IP_List");
                    SQLiteCommand cmd = new SQLiteCommand(delSql, connection);
                    connection.Open();
                    cmd.ExecuteNonQuery();
                }
                catch (System.Exception e)
                {
                }
                finally
                {
					connection.Close();
				}
            }
        }


        /// <summary>
        /// Returns true when tbUserInfo cannot be read from the file, after deleting the file if it
        /// exists. Returns false when the table is present or when anything throws, File.Delete
        /// included, in which case the file may remain.
        /// </summary>
        public static bool IsExitornot(string dbpath)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                string[] tbNames = new string[] { PublicRes.tbUserInfo };
                var aimDataSet = SQLiteDataHelper.GetDBStructure("Data Source=" + dbpath, tbNames);
                if (aimDataSet == null || aimDataSet.Tables.Count < tbNames.Length)
                {
                    // True is returned whether the file was deleted here or never existed.
                    if (File.Exists(dbpath))
                    {
                        File.Delete(dbpath);
                    }
                    ErrorLog.AddDebug("本地缓存数据库下载更新或已损坏! Path=" + dbpath);
                    return true;
                }
                return false;
            }
            catch (System.Exception ex)
            {
                ErrorLog.AddDebug("判断登录数据库下载更新是否出错", ex);
                return false;
            }

        }

        /// <summary>
        /// Same check and deletion as IsExitornot, keyed on tbBackUserInfo instead of tbUserInfo.
        /// </summary>
        public static bool IsExitornotBack(string dbpath)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                string[] tbNames = new string[] { PublicRes.tbBackUserInfo };
                var aimDataSet = SQLiteDataHelper.GetDBStructure("Data Source=" + dbpath, tbNames);
                if (aimDataSet == null || aimDataSet.Tables.Count < tbNames.Length)
                {
                    if (File.Exists(dbpath))
                    {
                        File.Delete(dbpath);
                    }
                    ErrorLog.AddDebug("本地缓存数据库下载更新或已损坏! Path=" + dbpath);
                    return true;
                }
                return false;
            }
            catch (System.Exception ex)
            {
                ErrorLog.AddDebug("判断登录数据库下载更新是否出错", ex);
                return false;
            }

        }

        /// <summary>
        /// Same check and deletion as IsExitornot, keyed on tbBackIPAddress.
        /// </summary>
        public static bool IsExitornotBackCom(string dbpath)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                string[] tbNames = new string[] { PublicRes.tbBackIPAddress };
                var aimDataSet = SQLiteDataHelper.GetDBStructure("Data Source=" + dbpath, tbNames);
                if (aimDataSet == null || aimDataSet.Tables.Count < tbNames.Length)
                {
                    if (File.Exists(dbpath))
                    {
                        File.Delete(dbpath);
                    }
                    ErrorLog.AddDebug("本地缓存数据库下载更新或已损坏! Path=" + dbpath);
                    return true;
                }
                return false;
            }
            catch (System.Exception ex)
            {
                ErrorLog.AddDebug("判断登录数据库下载更新是否出错", ex);
                return false;
            }

        }
    }
}
