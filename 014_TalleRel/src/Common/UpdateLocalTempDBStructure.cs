/*
 * Adds missing columns to tables in a local SQLite database file whose path is passed in,
 * prefixing it with "data source=" to form the connection string. Each method reads the current
 * columns with SQLiteDataHelper.GetDBStructure, appends ALTER TABLE (and sometimes fill)
 * statements only for absent columns, and sends them as one batch to SQLiteDataHelper.ExecuteSql.
 * It returns true when nothing needed adding or the batch returned a value above zero. It logs
 * through MyDebug and returns false when fewer tables come back than were asked for, or on any
 * exception.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Data.SQLite;
namespace TalleRel.Common
{
    public class UpdateLocalTempDBStructure
    {
        /// <summary>
        /// Adds the xcxtype column to tb_chat when it is missing and fills it with empty strings;
        /// tb_msg is read but no statement is built for it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  static  Boolean UpdateFastAppDB(String dbpath)
        {
            Boolean result = true;
            String[] tbs = { "tb_chat", "tb_msg" };
            try
            {
                StringBuilder sb = new StringBuilder();
                DataSet ds = SQLiteDataHelper.GetDBStructure("data source=" + dbpath, tbs);
                if (ds != null && ds.Tables.Count >= tbs.Length)
                {
                    Boolean xcxtypeIsNull = false;
                    // Columns are taken by position, but only the table whose name is tb_chat can
                    // add SQL.
                    for (int i = 0; i < tbs.Length;i++ )
                    {
                        DataColumnCollection dc = ds.Tables[i].Columns;
                        string tableName = ds.Tables[i].TableName;
                        if (tableName == "tb_chat")
                        {
                            xcxtypeIsNull = !dc.Contains("xcxtype");
                            if (xcxtypeIsNull)
                            {
                                sb.Append("alter table tb_chat add COLUMN xcxtype TEXT;");
                            }
                        }
                    }
                    // The fill is appended after the loop so it follows the ALTER in the same
                    // batch; for a missing column the batch is "alter table tb_chat add COLUMN
                    // xcxtype TEXT;update tb_chat set xcxtype='';".
                    if(xcxtypeIsNull){
                        sb.Append("update tb_chat set xcxtype='';");
                    }

                    // An empty builder means every checked column already exists, which counts as
                    // success without opening a write.
                    if (sb.Length > 0)
                    {
                        result = SQLiteDataHelper.ExecuteSql("data source=" + dbpath, sb.ToString()) > 0;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    MyDebug.debug("UpdateFastAppDB_StructureUpgrading(NoDS)：" + dbpath);
                    result = false;
                }
            }
            catch (Exception uex) { MyDebug.debug("UpdateFastAppDB异常：", uex); result = false; }
            return result;
        }

        /// <summary>
        /// Adds mark1 and mark2 to tb_clients when absent; the return value follows the same rules as
        /// UpdateFastAppDB.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Boolean UpdateClientDB(String dbpath)
        {
            Boolean result = true;
            String[] tbs = { "tb_clients" };
            try
            {
                StringBuilder sb = new StringBuilder();
                DataSet ds = SQLiteDataHelper.GetDBStructure("data source=" + dbpath, tbs);
                if (ds != null && ds.Tables.Count >= tbs.Length)
                {
                    DataColumnCollection dc = ds.Tables[0].Columns;
                    String tableName=ds.Tables[0].TableName;
                    if (tableName == "tb_clients")
                    {
                        Boolean iniIsNull = !dc.Contains("mark1");
                        if (iniIsNull)
                        {
                            sb.Append("alter table tb_clients add COLUMN mark1 TEXT;");
                            // Existing rows get empty text rather than NULL in mark1, while mark2
                            // below is added without a fill and stays NULL for them.
                            sb.Append("update tb_clients set mark1='';");
                        }
                        // mark2 (subscribe-message state, SendSubscribe and the profile sync) is made by no CREATE text
                        if (!dc.Contains("mark2"))
                        {
                            sb.Append("alter table tb_clients add COLUMN mark2 TEXT;");
                        }
                    }

                    if (sb.Length > 0)
                    {
                        // Success depends on ExecuteSql returning a value above zero for the whole
                        // batch.
                        result = SQLiteDataHelper.ExecuteSql("data source=" + dbpath, sb.ToString()) > 0;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    MyDebug.debug("UpdateClientDB_StructureUpgrading(NoDS)：" + dbpath);
                    result = false;
                }
            }
            catch (Exception uex) { MyDebug.debug("UpdateClientDB异常：", uex); result = false; }
            return result;
        }
    }
}
