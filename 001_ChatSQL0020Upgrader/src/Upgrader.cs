/*
 * Compares the schemas of two SQLite databases by reading sqlite_master from each and, for every
 * object in the second (baseline) database, recording whether the first (target) lacks it or
 * stores different CREATE text. IsDataBaseHasDifference must run first, because it fills ds1, ds2
 * and lstData, which DoUpgrade and BuildAddColumnSql read. DoUpgrade then applies each recorded
 * difference to the target. Missing objects are created from their stored SQL, changed tables only
 * gain the columns found by parsing both CREATE TABLE texts, and other changed objects are dropped
 * and recreated. Statements go to sumSQL, messages to sbLog and caught exceptions to sumExcetion,
 * while status moves from Default through Doing to Done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ChatSQL0020Upgrader.Common;
using System.Security.Cryptography;
using ChatSQL0020Upgrader.Models;
using System.Data;

namespace ChatSQL0020Upgrader
{
    using System;

    /// <summary>
    /// SQLite 数据库架构升级器，用于比较两个数据库，并在需要时生成并执行 SQL 以将目标数据库的模式与基准数据库对齐。
    /// </summary>
    public class Upgrader
    {
        /// <summary>
        /// 用于记录执行过程中发生的每一条信息的字符串构建器。
        /// </summary>
        public StringBuilder sbLog;

        /// <summary>
        /// 执行过程中遇到的异常列表。
        /// </summary>
        public List<Exception> sumExcetion;

        /// <summary>
        /// 执行过程中使用的 SQL 语句列表。
        /// </summary>
        public List<string> sumSQL;

        /// <summary>
        /// 目标数据库连接（要执行更改的数据库）。
        /// </summary>
        private DbHelperSQLite db1;

        /// <summary>
        /// 基准数据库连接（提供最新的模式）。
        /// </summary>
        private DbHelperSQLite db2;

        /// <summary>
        /// 从目标数据库（master 表）中查询出的模式信息。
        /// </summary>
        private DataSet ds1;

        /// <summary>
        /// 从基准数据库（master 表）中查询出的模式信息。
        /// </summary>
        private DataSet ds2;

        /// <summary>
        /// 升级器的当前运行状态。
        /// </summary>
        public EnumUpgraderStatus status;

        /// <summary>
        /// 发现的数据库差异列表。
        /// </summary>
        private List<DataBaseDifference> lstData;

        /// <summary>
        /// 构造函数：初始化两个 SQLite 连接并初始化内部状态。
        /// </summary>
        /// <param name="connstring1">目标数据库的连接字符串。</param>
        /// <param name="connstring2">基准数据库的连接字符串。</param>
        public Upgrader(string connstring1, string connstring2)
        {
            this.sbLog = new StringBuilder();
            this.sumExcetion = new List<Exception>();
            this.sumSQL = new List<string>();
            this.db1 = new DbHelperSQLite();
            this.db2 = new DbHelperSQLite();
            // Both stay null until IsDataBaseHasDifference queries them; BuildAddColumnSql later
            // reads ds1 to get the target's current table definitions.
            this.ds1 = null;
            this.ds2 = null;
            this.status = EnumUpgraderStatus.Default;
            this.lstData = new List<DataBaseDifference>();

            db1.connectionString = connstring1;
            db2.connectionString = connstring2;
        }

        /// <summary>
        /// 检测基准数据库与目标数据库之间是否存在差异。
        /// </summary>
        /// <returns>
        /// 返回一个元组，其中：Item1 标识是否存在差异（true 表示存在），Item2 为检测过程中记录的日志。
        /// </returns>
        public Tuple<bool, string> IsDataBaseHasDifference()
        {
            bool flag = false;
            try
            {
                try
                {
                    //获取连接1架构
                    string sql1 = @"select * from sqlite_master";
                    // The query is added to sumSQL before it runs, so it is listed even when the
                    // query throws.
                    this.sumSQL.Add(sql1);
                    this.ds1 = this.db1.Query(sql1);
                    if (ds1 == null || ds1.Tables.Count == 0) //空数据库
                    {
                        this.sbLog.Append("数据库1为空或不是有效数据库，将生成全部脚本；");
                    }
                }
                catch (Exception e)
                {
                    // Logs only the text before the first semicolon, e.g. "Data
                    // Source=a.db;Version=3" gives "Data Source=a.db". With no semicolon IndexOf
                    // returns -1 and Substring throws, which escapes this catch and reaches the
                    // outer one.
                    var Head = db1.connectionString.Substring(0, db1.connectionString.IndexOf(";"));
                    this.sbLog.AppendFormat("连接数据库失败【{0}】,原因：【{1}】；", Head, e.Message);
                    this.sumExcetion.Add(e);
                }
                try
                {
                    //获取连接2架构
                    string sql2 = @"select * from sqlite_master";
                    this.sumSQL.Add(sql2);
                    this.ds2 = this.db2.Query(sql2);

                    if (ds2 == null || ds2.Tables.Count == 0) //空数据库
                    {
                        this.sbLog.Append("数据库2为空或中不存在架构对象，不需要升级；");
                    }
                }
                catch (Exception ex)

                {
                    var Head = db2.connectionString.Substring(0, db2.connectionString.IndexOf(";"));
                    this.sbLog.AppendFormat("连接数据库失败【{0}】,原因：【{1}】；", Head, ex.Message);
                    this.sumExcetion.Add(ex);
                }

                //开始对比   T2的架构对比T1缺少的架构--需要创建到T1

                if (ds2 != null && ds2.Tables.Count > 0)
                {
                    // Only baseline objects are walked, so objects that exist only in the target
                    // are never reported or removed.
                    foreach (DataRow row2 in ds2.Tables[0].Rows)
                    {
                        // Objects are matched by name alone. This needs ds1 to hold a table: when
                        // the target query failed or returned no tables, this line throws, the
                        // outer catch logs it and no differences are recorded.
                        DataRow TempRow = ds1.Tables[0].Select(string.Format("name='{0}'", row2["name"])).FirstOrDefault();
                        if (TempRow != null) // 名字存在 判断是否 一致  
                        {
                            // An exact string comparison of the stored CREATE text, so a change in
                            // whitespace or letter case alone marks the object outmoded. A NULL
                            // sql value becomes an empty string on both sides and compares equal.
                            if (TempRow["sql"].ToString() != row2["sql"].ToString()) //过时了可能需要修改 
                            {
                                // T1过时
                                DataBaseDifference data2 = new DataBaseDifference();
                                data2.Description = "过时了可能需要修改";
                                data2.Category = EnumDifferenceCategory.outmoded;
                                data2.Name = row2["name"].ToString(); ;
                                data2.Sql = row2["sql"].ToString(); ;
                                data2.Tbl_name = row2["tbl_name"].ToString(); ;
                                data2.Type = row2["type"].ToString(); ;
                                data2.Rootpage = Convert.ToInt32(row2["rootpage"]);
                                this.lstData.Add(data2);

                            }
                        }
                        else
                        {
                            // T1缺少架构  记录
                            DataBaseDifference data1 = new DataBaseDifference();
                            data1.Description = "缺少架构";
                            data1.Category = EnumDifferenceCategory.deficiency;
                            data1.Name = row2["name"].ToString(); ;
                            data1.Sql = row2["sql"].ToString(); ;
                            data1.Tbl_name = row2["tbl_name"].ToString(); ;
                            data1.Type = row2["type"].ToString(); ;
                            data1.Rootpage = Convert.ToInt32(row2["rootpage"]);
                            this.lstData.Add(data1);

                        }
                    }

                }
                // lstData is never cleared, so a second call on the same instance appends the same
                // differences again and DoUpgrade would apply them twice.
                if (this.lstData != null && this.lstData.Count > 0)
                {
                    flag = true;
                }
            }
            catch (Exception innerEx)
            {
                this.sumExcetion.Add(innerEx);
                this.sbLog.Append("对比发生异常：" + innerEx.Message);
            }
            // Item2 is the whole log accumulated so far, not only the messages from this call.
            return new Tuple<bool, string>(flag, sbLog.ToString());
        }

        /// <summary>
        /// 根据检测到的差异生成并执行对应的 SQL 语句，完成数据库架构升级。
        /// </summary>
        /// <remarks>
        /// 执行流程概述：
        /// 1. 若存在差异，依次处理每个差异项；
        /// 2. 对于缺少架构（deficiency）的项，直接执行 difference.Sql；
        /// 3. 对于过时的表，生成并执行为表添加缺少字段的 SQL；
        /// 4. 对于过时的其他架构对象（视图、索引、触发器），先删除再按新的定义创建；
        /// 5. 每条执行的 SQL 都会记录到 sumSQL，执行结果写入 sbLog，异常写入 sumExcetion；
        /// 6. 最后在 finally 中将状态设置为 Done。
        /// </remarks>
        public void DoUpgrade()
        {
            status = EnumUpgraderStatus.Doing;
            try
            {
                // Without a prior call to IsDataBaseHasDifference the list is empty, and the
                // method only moves status to Doing and then Done.
                if (this.lstData.Count > 0)
                {
                    this.sbLog.AppendLine("开始执行升级：");
                    // Differences are applied in the baseline's sqlite_master row order. A failure
                    // in a missing-object or non-table branch is caught per item, so the loop goes
                    // on to the next difference.
                    foreach (DataBaseDifference difference in this.lstData)
                    {
                        if (difference.Category == EnumDifferenceCategory.deficiency)
                        {
                            try
                            {
                                sumSQL.Add(difference.Sql);
                                int num1 = this.db1.ExecuteSql(difference.Sql);
                                this.sbLog.AppendLine("成功执行对象类型【" + difference.Type + "】对象名【" + difference.Name + "】，执行结果：" + num1.ToString());
                            }
                            catch (Exception ex)
                            {
                                this.sbLog.AppendLine("成功执行对象类型【" + difference.Type + "】对象名【" + difference.Name + "】，执行异常：" + ex.Message);
                                this.sumExcetion.Add(ex);
                            }
                        }
                        else
                        {
                            // 过时 处理方案
                            if (difference.Type == "table")
                            {
                                string str2;
                                // For example, target "t(id INTEGER)" and baseline "t(id INTEGER,
                                // age INT)" give str1 "alter table [t] add column age INT;" and
                                // str2 "age".
                                string str1 = BuildAddColumnSql(difference, out str2);
                                sumSQL.Add(str1);
                                // This branch has no try of its own, so an exception here reaches
                                // the outer catch and ends the loop over the remaining
                                // differences. When no new columns exist, str1 is an empty string
                                // and is still passed to ExecuteSql.
                                int num1 = db1.ExecuteSql(str1);
                                sbLog.AppendLine("执行表格[" + difference.Name + "]，需要更新字段[" + str2 + "]，执行结果：" + num1.ToString());

                            }
                            else
                            {
                                //差异视图、索引、触发器需要处理
                                try
                                {
                                    // Drop and create are sent as one string, e.g. "Drop view
                                    // v1;CREATE VIEW v1 AS SELECT ...;", with the name inserted
                                    // unquoted.
                                    string str1 = "Drop " + difference.Type + " " + difference.Name + ";" + difference.Sql + ";";
                                    sumSQL.Add(str1);
                                    int num1 = this.db1.ExecuteSql(str1);
                                    this.sbLog.AppendLine("成功执行对象类型【" + difference.Type + "】对象名【" + difference.Name + "】，执行结果：" + num1.ToString());
                                }
                                catch (Exception ex)
                                {
                                    this.sbLog.AppendLine("成功执行对象类型【" + difference.Type + "】对象名【" + difference.Name + "】，执行异常：" + ex.Message);
                                    this.sumExcetion.Add(ex);
                                }
                                
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                this.sumExcetion.Add(ex);
            }
            finally
            {
                // Done is set even when exceptions occurred, so callers must inspect sumExcetion
                // and sbLog to learn whether every step succeeded.
                status = EnumUpgraderStatus.Done;
            }
        }

        /// <summary>
        /// 生成为表添加缺少字段的 SQL
        /// </summary>
        /// <param name="o">过时的表</param>
        /// <param name="s">需要添加的字段名，以逗号分隔</param>
        /// <returns></returns>
        private string BuildAddColumnSql(DataBaseDifference o ,out string s)
        {
            StringBuilder rt = new StringBuilder();
            s = "";
            try
            {
                //表格--构建架构  临时表 T1里面的    简称T1
                string sql1 = "";
                // Reads the target's own CREATE TABLE text from ds1 by name. If no row matches,
                // both out values stay empty and an empty string is returned.
                DataRow[] T1 = this.ds1.Tables[0].Select("name='" + o.Name + "'");
                if (T1 != null && T1.Length > 0)
                {
                    sql1 = T1[0]["sql"].ToString();
                    var tbinfo1 = ParseColumns(sql1);
                    var tbinfo2 = ParseColumns(o.Sql);
                    // Keeps baseline column names the target lacks. Columns removed from or
                    // redefined in the baseline produce no statement, because only names are
                    // compared.
                    var Q = tbinfo2.Keys.ToArray().Except(tbinfo1.Keys.ToArray()).ToArray();
                    {
                        s = string.Join(",", Q);
                        foreach (var W in Q)
                        {
  
                                // Each added column reuses the full baseline segment for that
                                // column, e.g. "age INT DEFAULT 0", as the column definition.
                                rt.AppendFormat("alter table [{0}] add column {1};" , o.Name, tbinfo2[W])  ;
  
                        }
                    }
                    
                }

            }
            catch (Exception ex)
            {
                sumExcetion.Add(ex);
                sbLog.AppendFormat("为表更新字段时发生异常：" + ex.Message);
            }
            return rt.ToString();
        }

   

        /// <summary>
        /// 解析 CREATE TABLE 语句头中的列定义并返回按列名索引的列定义字典。
        /// </summary>
        /// <param name="sql">CREATE TABLE 的完整 SQL 文本。</param>
        /// <returns>
        /// 返回一个字典，键为列名（去除引号），值为对应的列定义单元（例如 "col" INTEGER PRIMARY KEY 等）。
        /// 如果解析出错则返回已解析出的部分（并向 sumExcetion/sbLog 记录异常信息）。
        /// </returns>
        private Dictionary<string, string> ParseColumns(string sql)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            try
            {
                //清理換行符
                sql = sql.Replace("\r", "");
                sql = sql.Replace("\n", "");
                //截取第一个"("到最后一个 ")"之间的字符串
                sql = sql.Substring(sql.IndexOf("(") + 1, sql.LastIndexOf(")") - sql.IndexOf("(") - 1);
                // Splitting on every comma also splits type arguments and table constraints, e.g.
                // "DECIMAL(10,2)" or "PRIMARY KEY(a,b)", into extra segments, each keyed by its
                // first word.
                string[] us = sql.Split(',');
                foreach (string u in us)
                {
                    if (u.Contains("--")) continue;
                    string uu = u;
                    if (uu.StartsWith(" ")) uu = uu.TrimStart();
                    // The key is the segment's first word with brackets, single quotes and double
                    // quotes removed, so "[name] TEXT" is keyed as "name".
                    string n = uu.Split(' ')[0].Replace("[", "").Replace("]", "").Replace("'","").Replace("\"", "");
                    // A repeated key makes Add throw, which ends parsing and returns only the
                    // columns added before it.
                    dic.Add(n, uu);
                }
            }
            catch (Exception ex)
            {
                sumExcetion.Add(ex);
                sbLog.AppendFormat("提取表里字段时发生异常：" + ex.Message);
            }
            return dic;

        }

    }
}
