/*
 * Compares the schemas of two SQLite databases by reading each one's sqlite_master rows, then
 * brings the first database up to the second's schema. IsDataBaseHasDifference fills ds1, ds2 and
 * diffList, so it must run before DoUpgrade, which reads diffList and, through DoAlterTable, ds1.
 * Objects missing from the first database are created from the second's SQL. Changed tables get
 * ALTER TABLE ADD statements for columns whose names appear only in the new definition, and other
 * changed objects are dropped and recreated. Comparison and upgrade statements go to sumSQL,
 * failures to sumExcetion and sbLog, and DoUpgrade always finishes by adding a fixed list of
 * columns through DoAddField.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Web;
using System.IO;
using EllaTec.Codes.Common;
using Dapper;
using System.Data.SQLite;

namespace EllaTec.Codes.ChatSQL0020Upgrader
{
    public class Upgrader
    {
        /// <summary>
        /// 获取数据库的差异信息
        /// </summary>
        public StringBuilder sbLog;
        /// <summary>
        /// 异常集合
        /// </summary>
        public List<Exception> sumExcetion;
        /// <summary>
        /// 修改SQL结构的语句集合
        /// </summary>
        public List<string> sumSQL;

        /// <summary>
        /// 使用SQLite帮助类 1
        /// </summary>
        DbHelperSQLite db1 = null;

        /// <summary>
        /// 使用SQLite帮助类 2
        /// </summary>
        DbHelperSQLite db2 = null;

        /// <summary>
        /// 数据结构1
        /// </summary>
        System.Data.DataSet ds1 = null;


        /// <summary>
        /// 数据结构2
        /// </summary>
        System.Data.DataSet ds2 = null;

        /// <summary>
        /// 更新程序的状态
        /// </summary>
        public EnumUpgraderStatus status = EnumUpgraderStatus.Default;

        /// <summary>
        /// 不同的差异内容集合
        /// </summary>
        public List<DataBaseDifference> diffList;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="connstring1"></param>
        /// <param name="connstring2"></param>
        public Upgrader(string connstring1, string connstring2)
        {

            // db1 is the database that gets changed, and every write in this class goes through
            // it; db2 is only read, as the reference schema.
            db1 = new DbHelperSQLite();
            db2 = new DbHelperSQLite();
            db1.connectionString = connstring1;
            db2.connectionString = connstring2;
            sbLog = new StringBuilder();
            sumExcetion = new List<Exception>();
            sumSQL = new List<string>();
            diffList = new List<DataBaseDifference>();
        }


        /// <summary>
        /// Returns true, together with the accumulated log text, when at least one object in the
        /// second database is missing from the first or has a different stored definition there.
        /// Differences are appended to diffList, which starts empty from the constructor.
        /// </summary>
        public Tuple<bool, string> IsDataBaseHasDifference()
        {
            bool result = false;
            try
            {

                //检查旧版本的数据表
                try
                {
                    // Ordering by type groups the rows by object kind, so objects of the same kind
                    // are later processed together.
                    string sql = "SELECT * FROM sqlite_master ORDER BY type";
                    sumSQL.Add(sql); ds1 = db1.Query(sql);
                    if (ds1 == null || ds1.Tables.Count == 0)
                        sbLog.Append("\r\n[老数据库没获取到数据结构]");
                }
                catch (Exception ex1)
                {
                    // Only the part of the connection string before "Password" goes into the log,
                    // which keeps a password given under that key out of it. When the key is
                    // absent, IndexOf returns -1 and the whole string is logged. The match is
                    // case-sensitive.
                    int pwdIndex1 = db1.connectionString.IndexOf("Password");
                    string excetion = pwdIndex1 >= 0 ? db1.connectionString.Substring(0, pwdIndex1) : db1.connectionString;
                    sbLog.AppendFormat("\r\n老数据库{0}发生错误：msg:{1}\r\n", excetion, ex1.Message);
                    sumExcetion.Add(ex1);
                }

                //检查新版本的数据表
                try
                {
                    string sql = "SELECT * FROM sqlite_master ORDER BY type";
                    sumSQL.Add(sql); ds2 = db2.Query(sql);

                    if (ds2 == null || ds2.Tables.Count == 0)
                        sbLog.Append("\r\n[新数据库没获取到数据结构]");
                }
                catch (Exception ex2)
                {
                    int pwdIndex2 = db2.connectionString.IndexOf("Password");
                    string excetion = pwdIndex2 >= 0 ? db2.connectionString.Substring(0, pwdIndex2) : db2.connectionString;
                    sbLog.AppendFormat("\r\n新数据库{0}发生错误：msg:{1}\r\n", excetion, ex2.Message);
                    sumExcetion.Add(ex2);
                }


                //检查是否有不同的地方，有不同就返回True
                if (ds2 != null && ds2.Tables.Count > 0)
                {
                    // The comparison runs one way only: each object of the second database is
                    // looked up by name in the first, so objects that exist only in the first
                    // produce no entry. If the first query failed, ds1 is null and the lookup
                    // throws into the outer catch, and result stays false.
                    foreach (DataRow dr2 in ds2.Tables[0].Rows)
                    {
                        // The name is placed between single quotes in a DataTable filter
                        // expression, and only the first matching row is used.
                        DataRow dr1 = ds1.Tables[0].Select(string.Format("[Name]='{0}'", dr2["Name"])).FirstOrDefault();
                        if (dr1 != null)
                        {
                            // Plain text comparison of the stored CREATE statements, so any
                            // textual change marks the object as outmoded. A null sql value
                            // becomes an empty string, so two null definitions compare equal.
                            if (dr1["sql"].ToString() != dr2["sql"].ToString())
                            {
                                DataBaseDifference diff = new DataBaseDifference();
                                diff.Description = "老数据库这个对象说明已过期";
                                diff.Category = EnumDifferenceCategory.outmoded;
                                diff.Name = dr2["Name"].ToString();
                                diff.Sql = dr2["sql"].ToString();
                                diff.Tbl_name = dr2["tbl_name"].ToString();
                                diff.Type = dr2["type"].ToString();
                                diff.Rootpage = Convert.ToInt32(dr2["rootpage"]);
                                diffList.Add(diff);
                            }
                        }

                        //如果老数据库没有定义，则新增
                        else
                        {
                            DataBaseDifference diff = new DataBaseDifference();
                            diff.Description = "老数据库没有定义该对象";
                            diff.Category = EnumDifferenceCategory.deficiency;
                            diff.Name = dr2["Name"].ToString();
                            diff.Sql = dr2["sql"].ToString();
                            diff.Tbl_name = dr2["tbl_name"].ToString();
                            diff.Type = dr2["type"].ToString();
                            diff.Rootpage = Convert.ToInt32(dr2["rootpage"]);
                            diffList.Add(diff);
                        }
                    }
                }

                //如果diffList的个数大于0
                if (diffList != null && diffList.Count > 0)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                sumExcetion.Add(ex);
                sbLog.Append("\r\n[检查数据库结构对比出错]" + ex.Message);
            }
            return Tuple.Create(result, sbLog.ToString());
        }

        /// <summary>
        /// 执行升级
        /// </summary>
        public void DoUpgrade()
        {
            status = EnumUpgraderStatus.Doing;
            int result;
            try
            {
                //获取新旧数据库结构的不同
                if (diffList.Count > 0)
                {
                    sbLog.AppendLine("[开始升级数据库结构]");
                    // IsDataBaseHasDifference produces only deficiency and outmoded entries, so
                    // the else branch below handles outmoded ones.
                    foreach (DataBaseDifference diff in diffList)
                    {
                        //如果种类是缺失的，那么执行加入
                        if (diff.Category == EnumDifferenceCategory.deficiency)
                        {
                            try
                            {
                                sumSQL.Add(diff.Sql);
                                // A missing object is created by running the second database's own
                                // CREATE statement against db1. The logged result is whatever
                                // ExecuteSql returns.
                                result = db1.ExecuteSql(diff.Sql);
                                sbLog.AppendLine("[执行语句]" + diff.Type + " " + diff.Name + "，执行结果：" + result);
                            }
                            catch (Exception ex)
                            {
                                sbLog.AppendLine("[执行语句]" + diff.Type + " " + diff.Name + "，执行结果：" + ex.Message);
                                sumExcetion.Add(ex);
                            }
                        }

                        //状态是过去的，那么执行更新,添加新字段
                        else
                        {
                            //添加新字段
                            if (diff.Type == "table")
                            {
                                // Table changes only add columns whose names are new. Removed or
                                // retyped columns are left as they are. This branch has no inner
                                // try, so an exception here reaches the outer catch and the
                                // remaining differences are not processed.
                                string newSql, newTA; newSql = DoAlterTable(diff, out newTA);
                                // Empty when the new definition adds no column names, so nothing
                                // is executed for that table.
                                if (newSql.IsNotEmpty())
                                {
                                    sumSQL.Add(newSql);
                                    result = db1.ExecuteSql(newSql);
                                    sbLog.AppendLine("[更新表]" + diff.Name + "，" + newTA + "，执行结果：" + result);
                                }
                            }
                            else
                            {
                                //如果是升级视图
                                try
                                {
                                    // Non-table objects are replaced in one batch. For example, a
                                    // view V becomes "DROP view V;" followed by the new CREATE
                                    // VIEW text, using the type string exactly as sqlite_master
                                    // stores it.
                                    string sql = "DROP " + diff.Type + " " + diff.Name + ";\r\n" + diff.Sql + ";\r\n";
                                    if (sql.IsNotEmpty())
                                    {
                                        sumSQL.Add(sql);
                                        result = db1.ExecuteSql(sql);
                                        sbLog.AppendLine("[升级 " + diff.Type + "]" + diff.Name + "，执行结果：" + result);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    sbLog.AppendLine("[升级 " + diff.Type + "]" + diff.Name + "，执行结果：执行失败：" + ex.Message);
                                    sumExcetion.Add(ex);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                sumExcetion.Add(ex);
            }
            finally
            {
                // Done is set before DoFieldUpgrade runs, and the finally block runs it even when
                // the loop threw.
                status = EnumUpgraderStatus.Done;
                DoFieldUpgrade();
            }
        }

        /// <summary>
        /// 执行表字段升级
        /// </summary>
        public void DoFieldUpgrade()
        {
            //检查所有表和字段是否有需要补充的。
            DoAddField("BusiPros", "BusiProName", "INTEGER DEFAULT(0)");
            // Each call has its own try, so one failed column is logged and the following calls
            // still run. All of them target db1.
            DoAddField("BusiPros", "BusiProIndex", "INTEGER DEFAULT(0)");
            DoAddField("BusiProducts", "BusiProIndex", "INTEGER DEFAULT(0)");
            DoAddField("SkillGroups", "BusiProIndex", "INTEGER DEFAULT(0)");
        }

        /// <summary>
        /// 对表增加新的字段
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="ColumnName"></param>
        /// <param name="Parameters"></param>
        private void DoAddField(string TableName, string ColumnName, string Parameters)
        {
            try
            {
                int i = 0;
                // Presence is tested by a substring LIKE over the table's CREATE text. A count of
                // 0 means the column name appears nowhere in it. Any other text that contains the
                // name, such as a longer column name, also counts as present.
                string strInvDt = $"SELECT COUNT(1) FROM  sqlite_master WHERE type='table' and tbl_name ='{TableName}' and sql like '%{ColumnName}%'";
                i = Convert.ToInt32(db1.GetSingle(strInvDt));
                if (i == 0)
                {
                    string sql = "Alter TABLE " + TableName + $" add {ColumnName} {Parameters};\r\n";
                    // The ALTER statement runs through GetSingle and its value is discarded.
                    // Errors here go to ErrorLog, not to sumExcetion or sbLog.
                    Convert.ToInt32(db1.GetSingle(sql));
                    ErrorLog.AddLog(TableName + "." + ColumnName + "升级完成");
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, TableName + "." + ColumnName + "升级出错");
            }
        }
        /// <summary>
        /// 获取要更改表格Sql
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private string DoAlterTable(DataBaseDifference obj, out string SQLNEWTABLE)
        {
            // Builds one ALTER TABLE ADD per column name found in the new definition but not in
            // the first database's stored one, and returns SQLNEWTABLE as those names joined by
            // commas for the log. Example: old "CREATE TABLE T (A int, B text)" and new "CREATE
            // TABLE T (A int, B text, C int DEFAULT 0)" give difFieldName ["C"] and "ALTER TABLE
            // [T] ADD C int DEFAULT 0;". The result is an empty string when no row matches or an
            // error occurs.
            StringBuilder sbf = new StringBuilder();
            SQLNEWTABLE = "";
            
            try
            {
                string oldSql = "";
                // Uses the ds1 loaded by IsDataBaseHasDifference rather than querying db1 again.
                DataRow[] rows = ds1.Tables[0].Select($"[Name]='{obj.Name}'");
                if (rows != null && rows.Length > 0)
                {
                    oldSql = rows[0]["sql"].ToString();
                    var oldFieldCol = getDictFromSql(oldSql);
                    var newFieldCol = getDictFromSql(obj.Sql);
                    string[] difFieldName = newFieldCol.Keys.ToArray().Except(oldFieldCol.Keys.ToArray()).ToArray();
                    SQLNEWTABLE = string.Join(",", difFieldName);
                    foreach (string fieldName in difFieldName)
                    {
                        sbf.AppendFormat("ALTER TABLE [{0}] ADD {1};\r\n", obj.Name, newFieldCol[fieldName]);
                    }
                }
            }
            catch (Exception ex)
            {
                sumExcetion.Add(ex);
                sbLog.AppendFormat("[获取结构集合出错]{0}\r\n", ex.Message);
            }
            return sbf.ToString();
        }

        /// <summary>
        /// Turns CREATE TABLE text into a map from column name to that column's full definition
        /// text. It takes the text between the first "(" and the last ")", splits it on every comma
        /// and skips pieces containing "CONSTRAINT ". A repeated name makes Add throw, and the
        /// catch returns the entries gathered up to that point.
        /// </summary>
        Dictionary<string, string> getDictFromSql(string ttt)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            try
            {
                ttt = ttt.Replace("[S].[DBO].", "");
                ttt = ttt.Replace("[s].[dbo].", "");
                ttt = ttt.Substring(ttt.IndexOf("(") + 1, ttt.LastIndexOf(")") - ttt.IndexOf("(") - 1);
                string[] pams = ttt.Split(',');
                foreach(string item in pams)
                {
                    if (item.Contains("CONSTRAINT "))
                    {
                        continue;
                    }
                    string its = item;
                    if (its.StartsWith(" ")) its = its.TrimStart();
                    // The name is the first space-separated token with brackets and PK markers
                    // removed. For example, "[Id](PK) INTEGER" gives "[Id](PK)", then "Id(PK)",
                    // then "Id".
                    string itemName = its.Split(' ')[0].Replace("[", "").Replace("]", "").Replace("(PK)", "").Replace("（PK）", "");
                    // The stored value is the whole trimmed piece, which DoAlterTable uses
                    // directly as the ADD clause.
                    result.Add(itemName, its);
                }
            }
            catch (Exception ex)
            {
                sumExcetion.Add(ex);
                sbLog.AppendFormat("[把结构sql转成字典出错]{0}\r\n", ex.Message);
            }

            return result;
        }

        /// <summary>
        /// 获取sql中表是否有缺失字段
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private string getMissSql(DataBaseDifference obj)
        {
            StringBuilder sbf = new StringBuilder();
            try
            {
                List<string> newSqlCol = new List<string>();
                //获取表的字段
                System.Data.DataSet ds2 = db1.Query(string.Format("PRAGMA table_info([{0}])", obj.Name));
                if (ds2 != null && ds2.Tables.Count > 0)
                {
                    foreach (DataColumn dc2 in ds2.Tables[0].Columns)
                    {
                        newSqlCol.Add(dc2.ColumnName);
                    }
                }
                if (newSqlCol.Count > 0)
                {
                    string allFieldSql = string.Join(",", newSqlCol);
                    sbf.Append("INSERT INTO " + obj.Name + "(" + allFieldSql + ")\r\n");
                    sbf.Append("SELECT " + allFieldSql + " ");
                    sbf.Append("FROM " + obj.Name + "_nnn;\r\n");
                }
            }
            catch (Exception ex)
            {
                sbLog.AppendLine("[获取缺失sql出错]" + ex.Message); sumExcetion.Add(ex);
            }
            return sbf.ToString();
        }
    }
}
