/*
 * Brings local SQLite database files up to the column layout the program expects by adding any
 * missing columns. Each method reads the structure of its named tables through
 * SQLiteDataHelper.GetDBStructure and checks a column on the first returned table. Any needed
 * ALTER statements are gathered in a StringBuilder and run in one ExecuteSql batch. A method
 * returns true when nothing was missing or the batch reports a positive count, and false on
 * missing structure or any exception.
 */
using System;
using System.Text;
using System.Data;

namespace TalleRel.Common
{
    public class UpdateLocalTempDBStructure
    {
        /// <summary>
        /// 更新FastApp表结构
        /// </summary>
        public static bool UpdateFastAppDB(string dbpath)
        {
            try
            {
                StringBuilder sqlLine = new StringBuilder();
                // Both tables must come back, so if only tb_chat is found then Tables.Count is 1,
                // which is less than 2, and the method returns false without changing anything.
                string[] tablenames = new string[] { "tb_chat", "tb_msg" };
                DataSet ds = SQLiteDataHelper.GetDBStructure("data source=" + dbpath, tablenames);
                if (ds == null || ds.Tables.Count < tablenames.Length)
                {
                    MyDebug.debug("UpdateFastAppDB_StructureUpgrading(NoDS)：" + dbpath);
                    return false; ;
                }
                else
                {
                    bool blRlst;
                    // tb_chat.xcxtype (the visitor kind that DaoHistorical reads and filters by) is made by no CREATE text
                    if (ds.Tables[0].TableName == "tb_chat" && !ds.Tables[0].Columns.Contains("xcxtype"))
                    {
                        sqlLine.Append("alter table tb_chat add COLUMN xcxtype TEXT;");
                    }
                    // An empty builder means the schema is already current, so the file is not
                    // written to.
                    if (sqlLine.Length <= 0)
                    {
                        blRlst = true;
                    }
                    else
                    {
                        // Success here depends only on ExecuteSql giving a value greater than
                        // zero.
                        blRlst = 0 < SQLiteDataHelper.ExecuteSql("data source=" + dbpath, sqlLine.ToString());
                    }
                    return blRlst;
                }
            }
            catch (Exception ee)
            {
                // The exception is logged and swallowed, so callers see the same false as when the
                // structure could not be read.
                MyDebug.debug("UpdateFastAppDB异常：", ee);
                return false;
            }
        }
        /// <summary>
        /// 更新Client表结构
        /// </summary>
        public static bool UpdateClientDB(string dbpath)
        {
            try
            {
                StringBuilder sqlLine = new StringBuilder();
                string[] tablenames = new string[] { "tb_clients" };
                DataSet ds = SQLiteDataHelper.GetDBStructure("data source=" + dbpath, tablenames);
                if (ds == null || ds.Tables.Count < tablenames.Length)
                {
                    MyDebug.debug("UpdateClientDB_StructureUpgrading(NoDS)：" + dbpath);
                    return false;
                }
                else
                {
                    DataColumnCollection dcc = ds.Tables[0].Columns;
                    // The name check guards against the helper returning some other table first,
                    // in which case no SQL is built and true is returned.
                    string tablename = (string)ds.Tables[0].TableName;
                    //检查tb_clients的列内容
                    if (tablename == "tb_clients")
                    {
                        bool blNeed_inc_mark_1 = !dcc.Contains("mark1");
                        if (blNeed_inc_mark_1)
                        {
                            sqlLine.Append("alter table tb_clients add COLUMN mark1 TEXT;");
                            // Filling every existing row with an empty string leaves old rows
                            // holding '' rather than NULL in the new column.
                            sqlLine.Append("update tb_clients set mark1='';");
                        }
                    }
                    bool blRlt;
                    if (sqlLine.Length <= 0)
                    {
                        blRlt=true;
                    }
                    else
                    {
                        blRlt=0 < SQLiteDataHelper.ExecuteSql("data source=" + dbpath, sqlLine.ToString());
                    }
                    return blRlt;
                }
            }
            catch (Exception ee)
            {
                // This logs and swallows the exception, so callers get false here just as when the
                // structure is missing.
                MyDebug.debug("UpdateClientDB异常：", ee);
                return false;
            }
        }

        #region[类生成块] new UpdateLocalTempDBStructure()
		/// <summary>
		/// 构造类实例
		/// </summary>
        public UpdateLocalTempDBStructure()
		{
		}
		#endregion
    }
}
