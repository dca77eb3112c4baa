/*
 * Keeps a list of pending send messages in a password-protected local SQLite file and mirrors it
 * in the in-memory AsApplication.LocalSendMsgList. InitCache fills that list from the file on a
 * thread-pool thread. SavaData and UpdateCishu change the file first and touch the list only when
 * a row was affected, so the two stay in step. Every operation rebuilds the connection string
 * through GetDB, which creates the database on first use. The shared reader/writer lock lets reads
 * run side by side while each write runs alone.
 */
using System;
using System.Data;
using System.Data.SQLite;

using EllaTec.Codes.DBHelper;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public class DaoLocalSendMsg
    {
        /// <summary>
        /// Base part of the database password; GetDB appends the per-install file name to it.
        /// </summary>
        private const string DbPassword = "YOUR_DB_PASSWORD";

        /// <summary>
        /// Guards the database file: GetData takes the reader side, SavaData and UpdateCishu the
        /// writer side, and each releases it in finally.
        /// </summary>
        private static System.Threading.ReaderWriterLock _RWL = new System.Threading.ReaderWriterLock();

        public static void InitCache()
        {
            #region 缓存消息
          
                // Queued work returns at once, so the list may still be empty or partly filled
                // when InitCache returns.
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(obj =>
                {
                    try
                    {
                        DataTable dataTable = GetData();
                        // GetData returns null if the read failed, which is why null is checked as
                        // well as the row count.
                        if (dataTable != null && dataTable.Rows.Count > 0)
                        {
                            foreach (DataRow row in dataTable.Rows)
                            {
                                ModLocalSendMsgItem modInfo = new ModLocalSendMsgItem();
                                modInfo.ID = row["ID"].ToLong();
                                modInfo.Content = row["Content"].ToObjectString();
                                modInfo.Cishu = row["Cishu"].ToInt();
                                EllaTec.Codes.Pool.AsApplication.LocalSendMsgList.Add(modInfo);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Codes.Common.ErrorLog.AddErrorLog(ex);
                    }
                }));
            
            #endregion
        }

        /// <summary>
        /// 本地化数据库连接
        /// </summary>
        /// <returns></returns>
        private static string GetDB()
        {
            string localDbFile = "";
            string _db = "";
            try
            {
                // The generated name is saved to settings so that later calls and later runs open
                // the same folder and derive the same password.
                if (string.IsNullOrEmpty(EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.Others_LocalSendMsgLocalFileName))
                {
                    EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.Others_LocalSendMsgLocalFileName = Guid.NewGuid().ToString();
                    Common.AppConfigClass.SaveSystemSettingInfoItem(Common.EnumAppConfigNodeType.Others);
                }
                string localDataPath = EllaTec.Codes.Pool.SystemPara.LocalDataPath + @"\LocalSendMsg\";
                if (!System.IO.Directory.Exists(localDataPath)) System.IO.Directory.CreateDirectory(localDataPath);
                // Gives LocalDataPath\LocalSendMsg\<name>\localSendMsg.db, one subfolder per
                // generated name.
                localDbFile = localDataPath + EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.Others_LocalSendMsgLocalFileName + @"\localSendMsg.db";
                string password = DbPassword + EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.Others_LocalSendMsgLocalFileName;
                if (System.IO.File.Exists(localDbFile))
                {
                }
                else
                {
                    // When the per-install file is missing, the template shipped beside the
                    // executable is copied in with overwrite, and ReSetPWD is given the file, the
                    // combined password and the base password.
                    string currentFilePath = System.Windows.Forms.Application.StartupPath + @"\LocalSendMsg\localSendMsg.db";
                    System.IO.Directory.CreateDirectory(localDataPath + EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.Others_LocalSendMsgLocalFileName);
                    System.IO.File.Copy(currentFilePath, localDbFile, true);
                    Common.SqlLiteUtil.ReSetPWD(localDbFile, password, DbPassword);
                }
                _db = string.Format("Data Source=" + localDbFile + ";Password={0}", password);
            }
            catch (Exception ex)
            {
                // If anything above throws, the error is logged and _db keeps its initial ""
                // value, which is returned.
                Codes.Common.ErrorLog.AddErrorLog(ex, "线程加载DaoLocalSendMsg.GetDB");
            }
            return _db;
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="content"></param>
        public static void SavaData(string content)
        {
            bool result = false;
            try
            {
                // A timeout of -1 waits without limit for every reader and writer to finish.
                _RWL.AcquireWriterLock(-1);

                // The ID comes from the in-memory list, not the table, so the list must already
                // hold the stored rows for IDs to line up.
                long maxID = EllaTec.Codes.Pool.AsApplication.LocalSendMsgList.GetNewID();
                // New messages start with Cishu 1.
                int num = SqliteHelper.ExecuteNonQuery(GetDB(), "INSERT INTO tbData (ID, Content,Cishu) VALUES (@ID, @Content,@Cishu)", CommandType.Text, new SQLiteParameter[] { new SQLiteParameter("@ID", maxID), new SQLiteParameter("@Content", content), new SQLiteParameter("@Cishu", 1) });
                // The item is added to the list only after the insert reports at least one
                // affected row.
                if (result = (num > 0))
                {
                    ModLocalSendMsgItem modInfo = new ModLocalSendMsgItem() 
                    { ID=maxID, Content= content, Cishu=1 };
                    EllaTec.Codes.Pool.AsApplication.LocalSendMsgList.Add(modInfo);
                }
            }
            catch (Exception ex)
            {
                Codes.Common.ErrorLog.AddErrorLog(ex, "线程加载DaoLocalSendMsg.SavaData");
            }
            finally
            {
                _RWL.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// 更新次数
        /// </summary>
        /// <param name="id"></param>
        public static void UpdateCishu(long id)
        {
            bool result = false;
            try
            {
                _RWL.AcquireWriterLock(-1);

                // The SQL sets no lower bound: a row at 1 becomes 0, and a further call makes it
                // -1. An unknown ID affects no rows, and the list is left unchanged.
                int num = SqliteHelper.ExecuteNonQuery(GetDB(), "UPDATE tbData SET Cishu=Cishu-1 where ID=@ID", CommandType.Text, new SQLiteParameter[] { new SQLiteParameter("@ID", id) });
                if (result = (num > 0))
                {
                    EllaTec.Codes.Pool.AsApplication.LocalSendMsgList.UpdateCishu(id);
                }
            }
            catch (Exception ex)
            {
                Codes.Common.ErrorLog.AddErrorLog(ex, "线程加载DaoLocalSendMsg.UpdateCishu");
            }
            finally
            {
                _RWL.ReleaseWriterLock();
            }
        }

        public static System.Data.DataTable GetData()
        {
            System.Data.DataTable dataTable = null;
            try
            {
                // Reader locks can be held by several threads at once but block while a write is
                // in progress.
                _RWL.AcquireReaderLock(-1);

                dataTable = SqliteHelper.GetDataTable(GetDB(), "select * from tbData ", CommandType.Text, null);
            }
            catch (Exception ex)
            {
                Codes.Common.ErrorLog.AddErrorLog(ex, "线程加载DaoLocalSendMsg.GetData");
            }
            finally
            {
                _RWL.ReleaseReaderLock();
            }
            // Returns null when the query threw, and an empty table when no rows are stored.
            return dataTable;
        }



    }
}
