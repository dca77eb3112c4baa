/*
 * Stores and reads leave-message records in a per-website encrypted SQLite file through Dapper.
 * InitLeaveMessageDB first runs the password probe in CheckingLeaveMessageDBStructure, which
 * deletes a file it cannot read. It then copies the template database from the startup folder's
 * DBTemplate directory when the file is missing or empty. AddLeaveMsgsFromStream parses a
 * space-separated text export into LeaveMsgs objects, normalises them and bulk-inserts them, while
 * GetLeaveMsgs and GetLeaveMsgById read them back on a worker task and the remaining methods
 * change or delete single rows by id. Every connection string comes from GetDBConnStr, and several
 * calls are bracketed by the LockHistoryClass.LockFlagEnter/LockFlagExit pair, exited in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Dapper;
using HistoryRecord.Common;
using HistoryRecord.Common.Extensions;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.LeaveMsg;
using HistoryRecord.Model.SqliteModel.LeaveMsg;
using Newtonsoft.Json;

namespace HistoryRecord.Services
{
    /// <summary>
    /// 留言记录的数据操作
    /// </summary>
    public class LeaveMessageDal
    {
        #region 基础仓库相关字段和构造函数
        /// <summary>
        /// Database file name for this store; used both to build the per-website path and to find
        /// the template copy under DBTemplate.
        /// </summary>
        string dbFileName;
        /// <summary>
        /// Password put into every connection string; if it does not match the file, the probe in
        /// CheckingLeaveMessageDBStructure throws and the file is deleted.
        /// </summary>
        string dbPwd;
        /// <summary>
        /// Connection factory shared by every method except Test2, which builds its own.
        /// </summary>
        public LRHistoryRecordExtend.Common.SqliteHelper sqH;

        /// <summary>
        /// File name and password are read from DBStr once here, and every later path and
        /// connection string is built from these two fields.
        /// </summary>
        public LeaveMessageDal()
        {
            sqH = new LRHistoryRecordExtend.Common.SqliteHelper();
            this.dbFileName = DBStr.DBFileName_LeaveMessage;
            this.dbPwd = DBStr.DBPwd_LeaveMessage;
        }

        /// <summary>
        /// With a null argument the current site in PublicData is used; the path is keyed by
        /// websiteid, so each site gets its own database file.
        /// </summary>
        public string GetDBConnStr(HistoryRecordInitData swtSite = null)
        {
            swtSite = swtSite == null ? PublicData.Instance.HistoryInitData : swtSite;
            string dbPath = DBConn.GetLRDataPath(swtSite.websiteid, this.dbFileName);
            return DBConn.GetSQLiteConnectionString(dbPath, dbPwd);
        }

        /// <summary>
        /// 检查数据库密码，密码错误时删除数据库文件
        /// </summary>
        public void CheckingLeaveMessageDBStructure(HistoryRecordInitData swtSite = null)
        {
            // Same null fallback as GetDBConnStr, so the probed path and the connection string
            // point at the same file.
            swtSite = swtSite != null ? swtSite : PublicData.Instance.HistoryInitData;

            string connStr = GetDBConnStr(swtSite);


            // Set only when the probe throws; the file is deleted after the using block, once the
            // connection has been disposed and no longer holds the file.
            bool pwdIsError = false;
            string dbFilePath = DBConn.GetLRDataPath(swtSite.websiteid, this.dbFileName);

            // Nothing is probed when the file is absent; InitLeaveMessageDB then copies the
            // template in its place.
            if (File.Exists(dbFilePath))
            {
                using (System.Data.IDbConnection conn = sqH.GetConn(connStr))
                {
                    // Any exception from this probe statement counts as a wrong password,
                    // including a file that is not a database at all.
                    string sql = DBStr.SQL_SelectOne;

                    // The returned count is never read; only whether Execute throws matters.
                    int flag = -1;
                    LockHistoryClass.LockFlagEnter();
                    try
                    {
                        Logger.AddDevLog("LeaveMessageDal.CheckingDBStructure检查数据库密码");
                        flag = conn.Execute(sql);
                    }
                    catch (Exception ex)
                    {
                        Logger.debug("LeaveMessageDal.CheckingDBStructure密码错误", ex);
                        pwdIsError = true;
                    }
                    finally
                    {
                        // Exiting in finally keeps the Enter/Exit pair balanced even when the
                        // probe throws.
                        LockHistoryClass.LockFlagExit();
                    }
                }

                if (pwdIsError)
                {
                    Logger.AddDevLog("用户数据库密码错误，清空数据库重建");
                    File.Delete(dbFilePath);
                }
            }
        }
                 
        /// <summary>
        /// 初始化数据库
        /// </summary>
        public string InitLeaveMessageDB(HistoryRecordInitData swtSite = null)
        {
            // Returns the usable database path, or null when any step throws; the exception is
            // only logged.
            try
            {
                swtSite = swtSite == null ? PublicData.Instance.HistoryInitData : swtSite;
                //判断是否密码错误，若是则清空数据库
                this.CheckingLeaveMessageDBStructure(swtSite);

                Logger.AddDevLog("SalesRecordDal.InitDB,sucess");
                // Existence is checked after the probe on purpose: a file just deleted for a wrong
                // password is caught here and replaced by a fresh template copy.
                string dbFilePath = DBConn.GetLRDataPath(swtSite.websiteid, this.dbFileName);
                if (!File.Exists(dbFilePath))
                {
                    Logger.AddDevLog("文件不存在，去默认文件目录下复制模板数据库");
                    //文件不存，去默认文件目录下复制
                    File.Copy(System.Windows.Forms.Application.StartupPath + @"\DBTemplate\" + this.dbFileName, dbFilePath, true);

                    // Only the copy is made; the new file is not probed again, so the template
                    // must match the configured password.
                    return dbFilePath;
                }

                if (File.Exists(dbFilePath))
                {
                    FileInfo dbFileInfo = new FileInfo(dbFilePath);
                    // A zero-length file counts as a missing file; it is deleted and then replaced
                    // by the template.
                    if (dbFileInfo.Length == 0)
                    {
                        Logger.AddDevLog("文件长度为0，去默认文件目录下复制模板数据库");
                        //文件存在，但长度为0的时候
                        File.Delete(dbFilePath);
                        File.Copy(System.Windows.Forms.Application.StartupPath + @"\DBTemplate\" + this.dbFileName, dbFilePath, true);

                        return dbFilePath;
                    }
                    else
                    {
                        //设置成-普通
                        if (File.GetAttributes(dbFilePath) != FileAttributes.Normal)
                            File.SetAttributes(dbFilePath, FileAttributes.Normal);

                        // A file with content is kept, and its attributes are reset to Normal
                        // first, for example when a read-only flag is set.
                        return dbFilePath;
                    }
                }

                // Reached only if the file disappears between the two File.Exists checks.
                return null;
            }
            catch (Exception ex)
            {
                Logger.debug("LeaveMessageDal.InitDB", ex);
                return null;
            }
        }


        /// <summary>
        /// Always targets the current site from PublicData rather than a passed site; errors are
        /// logged and swallowed. GetLeaveMsgs calls it when a read reports a damaged database.
        /// </summary>
        public void DeleteDBFile()
        {
            try
            {
                string dbFilePath = DBConn.GetLRDataPath(PublicData.Instance.HistoryInitData.websiteid, this.dbFileName);

                //删除文件前记录日志
                if (File.Exists(dbFilePath))
                {
                    Logger.AddDevLog("deleteDBFile.删除现有本地数据数据库文件");
                    File.Delete(dbFilePath);
                }
            }
            catch (Exception ex)
            {
                Logger.debug("SalesRecordDal.DeleteDBFile", ex);
            }
        }

        /// <summary>
        /// 数据库清零
        /// </summary>
        public int SetDBEmpty(HistoryRecordInitData swtSite = null)
        {
            // Removes all rows but keeps the file and the table; returns the deleted row count, or
            // -1 when the statement throws.
            swtSite = swtSite == null ? PublicData.Instance.HistoryInitData : swtSite;
            string connStr = GetDBConnStr(swtSite);


            using (System.Data.IDbConnection conn = sqH.GetConn(connStr))
            {
                string sql = "DELETE FROM tb_LeaveMsgs";

                // Staying at -1 on failure lets a caller tell an error apart from an already empty
                // table, which returns 0.
                int flag = -1;
                LockHistoryClass.LockFlagEnter();
                try
                {
                    Logger.AddDevLog("LeaveMessageDal.SetDBEmpty留言清空数据库,sql");
                    flag = conn.Execute(sql);
                }
                catch (Exception ex)
                {
                    Logger.debug("LeaveMessageDal.SetDBEmpty清空数据库异常111", ex);
                    Logger.debug("LeaveMessageDal.SetDBEmpty清空数据库异常111", ex);
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }

                return flag;
            }
        }
        #endregion



        /// <summary>
        /// 往数据库中插入留言数据，用IO流的方式处理硬盘文件资源解决资源占满问题
        /// </summary>
        /// <param name="stream">留言数据流</param>
        /// <param name="swtSite">网站账户</param>
        /// <returns>解析出的留言列表</returns>
        public List<LeaveMsgs> AddLeaveMsgsFromStream(System.IO.Stream stream, HistoryRecordInitData swtSite = null)
        {
            {
                // Returns the parsed list, even when the insert fails; null only when parsing or
                // connection setup throws.
                swtSite = swtSite == null ? PublicData.Instance.HistoryInitData : swtSite;

                // The inserted row count is only logged, never returned.
                int rows = 0;

                try
                {
                    // Times both parsing and inserting; the total in seconds is logged at the end.
                    System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
                    sw.Start();

                    StreamReader sr = new StreamReader(stream);

                    // Columns are split on single spaces and each field is URL-decoded only after
                    // the split, so encoded spaces inside text do not change the column count.
                    char sp = ' ';

                    // The first line is a header and is discarded.
                    string line = sr.ReadLine();//标题

                    List<LeaveMsgs> resultList = new List<LeaveMsgs>();

                    while ((line = sr.ReadLine()) != null)
                    {
                        string[] cols = line.Split(sp);

                        // A line with fewer than 15 columns ends the whole parse, so no lines
                        // after it are read.
                        if (cols.Length < 15)
                        {
                            break;
                        }

                        LeaveMsgs model = new LeaveMsgs();

                        {
                            // actnote is decoded once and stripped of HTML tags.
                            string v = System.Web.HttpUtility.UrlDecode(cols[0]).RemoveHtmlTag();
                            //过滤掉emoji表情
                            if (v.Contains("ue404"))
                                v = v.Replace("ue404", "");
                            model.actnote = v;
                        }
                        model.cid = System.Web.HttpUtility.UrlDecode(cols[1]);
                        model.email = System.Web.HttpUtility.UrlDecode(cols[2]).RemoveHtmlTag();
                        model.frompage = System.Web.HttpUtility.UrlDecode(cols[3]).RemoveHtmlTag();
                        // id stays a string here; the int conversion happens in the insert
                        // projection.
                        model.id = cols[4];
                        // The ip field joins columns 6, 7 and 5 in that order with spaces; for
                        // example, columns 6="a", 7="b" and 5="c" give "a b c".
                        model.ip = string.Concat(System.Web.HttpUtility.UrlDecode(cols[6])
                             , " ", System.Web.HttpUtility.UrlDecode(cols[7]), " ", System.Web.HttpUtility.UrlDecode(cols[5]));//ip地区
                        // lianxi and name are URL-decoded twice because they arrive
                        // double-encoded; for example "%2541" decodes to "%41" and then to "A".
                        model.lianxi = System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(cols[8])).RemoveHtmlTag();
                        model.name = System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(cols[9])).Replace("ue404", "").RemoveHtmlTag();
                        // note is double-decoded and then HTML-encoded, so markup characters are
                        // stored as entities before the tag filter runs on the encoded text.
                        model.note = System.Web.HttpUtility.HtmlEncode(System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(cols[10])).Replace("ue404", "")).RemoveHtmlTag();
                        // shuoming arrives triple-encoded and is decoded three times.
                        model.shuoming = System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode((cols[11])))).Replace("ue404", "").RemoveHtmlTag();
                        model.state = cols[12];
                        // Column 13 is read as a long and used as DateTime ticks before
                        // CN_DateTime turns it into the stored time value.
                        model.time = CheckData.CN_DateTime(new System.DateTime(CheckData.Check_Long(cols[13])));
                        model.kind = cols[14];
                        // oname is converted to a number by Check_Int.
                        model.oname = CheckData.Check_Int(cols[15]);//一个数字
                        // serverkind defaults to "0" and changes only when column 20 supplies
                        // another value.
                        model.serverkind = "0";
                        // Column 16 is optional and fills bm when present.
                        if (cols.Length > 16)
                        {
                            model.bm = System.Web.HttpUtility.UrlDecode(cols[16]);
                        }

                        // Column 20 is optional. "0" replaces bm with a fixed marker text and
                        // keeps serverkind "0", any other non-empty value becomes serverkind, and
                        // an empty value changes nothing. For example, column 20="12" gives
                        // serverkind "12" and leaves bm from column 16.
                        if (cols.Length > 20)
                        {
                            if (!string.IsNullOrEmpty(cols[20]))
                            {
                                if (cols[20] == "0")
                                {
                                    model.bm = "--空值--";
                                }
                                else
                                {
                                    model.serverkind = cols[20];
                                }
                            }
                        }

                        // Kind "0" is reclassified by the prefix of note: the appointment prefix
                        // gives "4", the notification prefix gives "3", and anything else gives
                        // "5". Both prefixes contain no HTML-special characters, so they still
                        // match after the HtmlEncode above.
                        if (model.kind == "0")
                        {
                            if (model.note.StartsWith("[预约留言]"))
                            {
                                model.kind = "4";
                            }
                            else if (model.note.StartsWith("【留言通知】"))
                            {
                                model.kind = "3";

                            }
                            else
                            {
                                model.kind = "5";
                            }
                        }

                        resultList.Add(model);
                    }



                    // The whole stream is parsed before the database is touched, so all rows go
                    // through one connection.
                    string connStr = GetDBConnStr(swtSite);


                    using (System.Data.IDbConnection conn = sqH.GetConn(connStr))
                    {
                        // createtime is taken from the model as it is, because the parser never
                        // assigns it.
                        string sql = @"INSERT INTO tb_LeaveMsgs(id,actnote,bm,cid,createtime,email,frompage,ip,kind,lianxi,name,note,oname,shuoming,state,time,serverkind) VALUES(@id,@actnote,@bm,@cid,@createtime,@email,@frompage,@ip,@kind,@lianxi,@name,@note,@oname,@shuoming,@state,@time,@serverkind)";


                        // The projection is lazy and runs inside Execute. An id that does not
                        // convert to int therefore throws inside the try below, which logs it, and
                        // the parsed list is still returned. Dapper runs the statement once per
                        // element and sums the affected rows.
                        var res = resultList.Select(x => new
                        {
                            id = Convert.ToInt32(x.id),
                            actnote = x.actnote,
                            bm = x.bm,
                            cid = x.cid,
                            createtime = x.createtime,
                            email = x.email,
                            frompage = x.frompage,
                            ip = x.ip,
                            kind = x.kind,
                            lianxi = x.lianxi,
                            name = x.name,
                            note = x.note,
                            oname = x.oname,
                            shuoming = x.shuoming,
                            state = x.state,
                            time = x.time,
                            serverkind = x.serverkind
                        });

                        LockHistoryClass.LockFlagEnter();
                        try
                        {
                            // rows is the total inserted over all elements.
                            rows = conn.Execute(sql, res);

                            Logger.debug("LeaveMessageDal.AddLeaveMsgsFromStream--ADD--LeaveMsgs=" + rows.ToString());
                        }
                        catch (Exception ex)
                        {
                            // Insert errors are logged and swallowed, so a non-null result does
                            // not show that any row was stored.
                            Logger.debug("LeaveMessageDal.AddLeaveMsgsFromStream", ex);
                        }
                        finally
                        {
                            LockHistoryClass.LockFlagExit();
                        }
                    }

                    sw.Stop();
                    Logger.AddDevLog("SalesRecordDal.AddLeaveMsgsFromStream合计" + sw.Elapsed.TotalSeconds.ToString());

                    return resultList;
                }
                catch (Exception ex)
                {
                    // Any parsing exception, such as a short line hitting a missing column index,
                    // ends here and returns null.
                    Logger.debug("LeaveMessageDal.AddLeaveMsgsFromStream", ex);
                    return null;
                }
            }


        }

        /// <summary>
        /// 获取留言数据
        /// </summary>
        public async Task<Tuple<List<LeaveMsgs>, int>> GetLeaveMsgs(LeaveMsgFiltersModel model)
        {
            // The query runs on a separate task; the result pairs one page of rows with the total
            // count of rows matching the filters.
            var task = Task.Factory.StartNew(() =>
            {
                #region 本地数据处理方案
                int totalCount = 0;
                string errMsg = string.Empty;

                #region 外部查询参数
                var list = new List<LeaveMsgs>();

                string listSql = @"SELECT tbL.*  FROM tb_LeaveMsgs AS tbL WHERE 1=1 ";
                string countSql = @"SELECT  count(1)  FROM tb_LeaveMsgs AS tbL WHERE 1=1 ";

                // pageIndex is 1-based; for example, pageIndex 3 and pageSize 20 give " limit
                // 40,20".
                string pageSql = @" limit " + ((model.pageIndex - 1) * model.pageSize).ToString() + "," + model.pageSize.ToString();
                // Newest ids come first; the order is added to both statements but changes nothing
                // for the count.
                string orderSql = " ORDER BY id DESC ";
                //查询参数
                var parameters = new DynamicParameters();
                var sb = new StringBuilder(" ");
                // Rows whose time is null or empty pass both bounds. Bounds are compared as text,
                // which orders correctly only when stored times use the same yyyy-MM-dd HH:mm:ss
                // layout. A null bound becomes the default DateTime, "0001-01-01 00:00:00".
                sb.AppendFormat(" AND (coalesce(time,'')=''  OR time >= '{0}')", model.startTime.GetValueOrDefault().ToString("yyyy-MM-dd HH:mm:ss"));
                sb.AppendFormat(" AND (coalesce(time,'')=''  OR time <='{0}')", model.endTime.GetValueOrDefault().ToString("yyyy-MM-dd HH:mm:ss"));

                // Text filters are bound as parameters and wrapped in % for substring matching;
                // for example "abc" becomes "%abc%".
                if (!string.IsNullOrEmpty(model.shuoming))
                {
                    sb.Append(" AND (coalesce(shuoming,'') like @shuoming)");
                    parameters.Add("@shuoming", "%" + model.shuoming + "%");
                }
                // Kind "0" means every kind, so no kind condition is added.
                if (model.kind != "0")
                {
                    sb.Append(" AND (coalesce(kind,'') = @kind)");
                    parameters.Add("@kind", model.kind);
                }
                // State "2" means no state filter. Otherwise, a value containing "0" requires the
                // viewed state and any other value excludes it, and a value containing "3"
                // requires the replied state and any other value excludes it. For example, state
                // "1" excludes rows in either state.
                if (model.state != "2")
                {
                    //留言状态--“已查看和未查看”
                    if (model.state.Contains("0"))
                    {
                        sb.AppendFormat(" AND (coalesce(state,'') = '已查')", "");
                    }
                    else
                    {
                        sb.AppendFormat(" AND (coalesce(state,'') <> '已查')", "");
                    }

                    //是否已回复
                    if (model.state.Contains("3"))
                    {
                        sb.AppendFormat(" AND (coalesce(state,'') = '已回')", "");
                    }
                    else
                    {
                        sb.AppendFormat(" AND (coalesce(state,'') <> '已回')", "");
                    }

                }
                if (!string.IsNullOrEmpty(model.ip))
                {
                    sb.Append(" AND (coalesce(ip,'') like @ip)");
                    parameters.Add("@ip", "%" + model.ip + "%");
                }
                if (!string.IsNullOrEmpty(model.frompage))
                {
                    sb.Append(" AND (coalesce(frompage,'') like @frompage)");
                    parameters.Add("@frompage", "%" + model.frompage + "%");
                }
                if (!string.IsNullOrEmpty(model.actnote))
                {
                    sb.Append(" AND (coalesce(actnote,'') like @actnote)");
                    parameters.Add("@actnote", "%" + model.actnote + "%");
                }

                // Without the right to view other departments, results are limited to the
                // serverkind codes in ServerKinds. An empty ServerKinds applies no limit at all.
                if (!PublicData.Instance.HistoryInitData.canViewOtherDepartmentLeaveMsg)
                {
                    if (!string.IsNullOrEmpty(PublicData.Instance.HistoryInitData.ServerKinds))
                    {
                        //能看自己部门的数据,按留言所属的客服编码实现
                        var ServerKinds = PublicData.Instance.HistoryInitData.ServerKinds.Split('|').Where(x => !string.IsNullOrEmpty(x)).ToArray();

                        sb.Append(" AND serverkind in @serverKinds");
                        parameters.Add("@serverKinds", ServerKinds);
                        ServerKinds = null;
                    }
                }



                // The list statement gets the filters, order and limit, and the count statement
                // gets the same filters without the limit, so the count covers all pages.
                listSql = listSql + sb.ToString() + orderSql + pageSql;
                countSql = countSql + sb.ToString() + orderSql;

                Logger.AddDevLog("LeaveMessageDal.GetLeaveMsgs" + listSql);
                Logger.AddDevLog("LeaveMessageDal.GetLeaveMsgs" + countSql);
                #endregion
                try
                {
                    // The lock is entered inside the try so that the finally below always exits
                    // it, even if building the connection string throws.
                    LockHistoryClass.LockFlagEnter();
                    string connStr = GetDBConnStr();
                    Logger.AddDevLog("LeaveMessageDal.GetLeaveMsgs打开数据库连接");

                    using (System.Data.IDbConnection conn = sqH.GetConn(connStr))
                    {
                        // Both statements run in one command; they must be read in this order,
                        // count first and then the page.
                        var Multiple = conn.QueryMultiple(countSql + ";" + listSql, parameters);
                        totalCount = Multiple.Read<int>().ToList().FirstOrDefault();
                        list = Multiple.Read<LeaveMsgs>().ToList();
                    }

                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                    Logger.debug("LeaveMessageDal.GetSalesRecords 错误", ex);
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                    //删除被异常破坏的数据库
                    try
                    {
                        // These two SQLite error texts mean the file is damaged or unreadable, so
                        // it is deleted and the next InitLeaveMessageDB copies a fresh template.
                        // The lock is exited before the deletion.
                        if (errMsg.Contains("SQL query error or missing database") || errMsg.Contains("file is encrypted or is not a database"))
                        {
                            Logger.debug("LeaveMessageDal读取留言记录时用户数据库异常破坏，需要重下文件=" + PublicData.Instance.AppTypeName + "\\"
                                + PublicData.Instance.HistoryInitData.websiteid + "\\" + PublicData.Instance.HistoryInitData.loginname
                                + "\\" + this.dbFileName);
                            this.DeleteDBFile();
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.debug("LeaveMessageDal.GetLeaveMsgs.判断数据库错误", ex);
                    }

                }

                // On failure the empty list and a count of 0 are returned, not an exception.
                return new Tuple<List<LeaveMsgs>, int>(list, totalCount);
                #endregion
            });

            var result = await task;

            return result;
        }

        /// <summary>
        /// 按编号获取留言数据
        /// </summary>
        /// <param name="id">留言编号</param>
        public async Task<LeaveMsgs> GetLeaveMsgById(string id)
        {
            // Runs without the lock pair; returns null both when no row has this id and when the
            // query throws.
            var task = Task.Factory.StartNew(() =>
            {
                #region 本地数据处理方案
                string errMsg = string.Empty;
                #region 外部查询参数

                //查询参数
                string sql = "SELECT tbL.*  FROM tb_LeaveMsgs AS tbL WHERE id=@id ";

                #endregion
                try
                {
                    string connStr = GetDBConnStr();
                    using (System.Data.IDbConnection conn = sqH.GetConn(connStr))
                    {
                        var detail = conn.QueryFirstOrDefault<LeaveMsgs>(sql, new { id = id });

                        return detail;
                    }

                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                    Logger.debug("LeaveMessageDal.GetLeaveMsgById 错误", ex);
                    return null;
                }
                #endregion
            });

            var result = await task;

            return result;
        }


        /// <summary>
        /// 更新留言记录
        /// </summary>
        public int UpdateLeaveMsg(LeaveMsgs model)
        {
            // Only bm is written, using model.bm and model.id; other properties of the model are
            // not used by the statement. Returns the changed row count, or 0 on error or when no
            // row has that id.
            string connStr = GetDBConnStr();
            using (System.Data.IDbConnection conn = sqH.GetConn(connStr))
            {
                string sql = $"update tb_LeaveMsgs set bm=@bm where id=@id";

                try
                {
                    var flag = conn.Execute(sql, model);
                    Logger.AddDevLog("LeaveMessageDal.UpdateLeaveMsg修改记录成功" + flag.ToString() + "--" + JsonConvert.SerializeObject(model));
                    return flag;
                }
                catch (Exception ex)
                {
                    Logger.debug("LeaveMessageDal.UpdateLeaveMsg错误", ex);
                    return 0;
                }
            }
        }


        /// <summary>
        /// Sets the handling state of one message after the server accepted it; the number of rows changed.
        /// </summary>
        public int UpdateLeaveMessageStatus(string id, string state)
        {
            using (System.Data.IDbConnection conn = sqH.GetConn(GetDBConnStr()))
            {
                try
                {
                    // 0 means either that no row has this id or that the statement threw; only the
                    // second case is logged.
                    return conn.Execute("update tb_LeaveMsgs set state=@state where id=@id", new { id, state });
                }
                catch (Exception ex)
                {
                    Logger.debug("LeaveMessageDal.UpdateLeaveMessageStatus错误", ex);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Sets the kind mark of one message after the server accepted it; the number of rows changed.
        /// </summary>
        public int ChangeLeaveMessageStatus(string id, string kind)
        {
            using (System.Data.IDbConnection conn = sqH.GetConn(GetDBConnStr()))
            {
                try
                {
                    // As in UpdateLeaveMessageStatus, a result of 0 covers both a missing id and a
                    // logged error.
                    return conn.Execute("update tb_LeaveMsgs set kind=@kind where id=@id", new { id, kind });
                }
                catch (Exception ex)
                {
                    Logger.debug("LeaveMessageDal.ChangeLeaveMessageStatus错误", ex);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns the number of deleted rows, 0 when the id is absent or the statement throws.
        /// </summary>
        public int DeleteLeaveMsgById(string id)
        {
            string connStr = GetDBConnStr();
            using (System.Data.IDbConnection conn = sqH.GetConn(connStr))
            {
                string sql = @"DELETE FROM tb_LeaveMsgs where id=@id";

                try
                {
                    var flag = conn.Execute(sql, new { id = id });
                    Logger.AddDevLog("LeaveMessageDal.DeleteLeaveMsgById删除数据" + flag.ToString() + "--" + id);
                    return flag;
                }
                catch (Exception ex)
                {
                    Logger.debug("LeaveMessageDal.DeleteLeaveMsgById错误", ex);
                    return 0;
                }
            }
        }



        #region 测试方法
        /// <summary>
        /// Inserts one row of fixed values to check the insert path; serverkind is not part of this
        /// statement.
        /// </summary>
        public void Test1()
        {
            string connStr = GetDBConnStr();

            using (System.Data.IDbConnection conn = sqH.GetConn(connStr))
            {
                string sql = @"INSERT INTO tb_LeaveMsgs(id,actnote,bm,cid,createtime,email,frompage,ip,kind,lianxi,name,note,oname,shuoming,state,time) VALUES(@id,@actnote,@bm,@cid,@createtime,@email,@frompage,@ip,@kind,@lianxi,@name,@note,@oname,@shuoming,@state,@time)";


                // id is the current second of the clock, so it is always between 0 and 59.
                var x = new
                {
                    id = DateTime.Now.Second,
                    actnote = "4",
                    bm = "",
                    cid = "",
                    createtime = DateTime.Now,
                    email = "",
                    frompage = "",
                    ip = "",
                    kind = "",
                    lianxi = "",
                    name = "",
                    note = "",
                    oname = "",
                    shuoming = "",
                    state = "",
                    time = DateTime.Now
                };


                LockHistoryClass.LockFlagEnter();
                try
                {
                    var rows = conn.Execute(sql, x);

                    Logger.AddDevLog("LeaveMessageDal.Test1--ADD--LeaveMsgs=" + rows.ToString());


                }
                catch (Exception ex)
                {
                    Logger.debug("LeaveMessageDal.Test1", ex);
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            }
        }


        /// <summary>
        /// Runs a constant SELECT to check that the connection opens with the configured password,
        /// and logs the result as JSON.
        /// </summary>
        public void Test2()
        {
            // This local helper shadows the sqH field for the rest of the method.
            LRHistoryRecordExtend.Common.SqliteHelper sqH = new LRHistoryRecordExtend.Common.SqliteHelper();



            int rows = 0;

            // The inner select yields one row with a=1 and b=2, so a working connection logs a
            // single object.
            string sql = "select tbS.* from (select 1 as a, 2 as b) as tbS";

            string connStr = GetDBConnStr();

            using (System.Data.IDbConnection conn = sqH.GetConn(connStr))
            {
                LockHistoryClass.LockFlagEnter();
                try
                {

                    var result = conn.Query<object>(sql);


                    Logger.debug("LeaveMessageDal.Test2--result=" + JsonConvert.SerializeObject(result));


                }
                catch (Exception ex)
                {
                    Logger.debug("LeaveMessageDal.Test2", ex);
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            }
        }






        /// <summary>
        /// Bulk-loads a local export file through a raw SQLiteCommand inside one transaction, using
        /// the same column layout as AddLeaveMsgsFromStream. It does no tag removal, kind
        /// reclassification or serverkind handling.
        /// </summary>
        public void Test3()
        {


            System.IO.StreamReader sr = new System.IO.StreamReader(@"C:\Users\Administrator\Desktop\liuyan19dota5.txt");



            char sp = ' ';

            string line = sr.ReadLine();//标题

            List<LeaveMsgs> resultList = new List<LeaveMsgs>();

            string connStr = GetDBConnStr();

            var conn = sqH.GetConn(connStr);

            // All rows share this transaction; nothing is stored until Commit below.
            System.Data.IDbTransaction tran = conn.BeginTransaction();

            try
            {
                string sql = @"INSERT INTO tb_LeaveMsgs(id,actnote,bm,cid,createtime,email,frompage,ip,kind,lianxi,name,note,oname,shuoming,state,time) VALUES(@id,@actnote,@bm,@cid,@createtime,@email,@frompage,@ip,@kind,@lianxi,@name,@note,@oname,@shuoming,@state,@time)";

                // One command object is reused for every line; its parameters are rebuilt per line
                // and cleared after each execution.
                using (System.Data.SQLite.SQLiteCommand cmd = new System.Data.SQLite.SQLiteCommand(sql, conn as System.Data.SQLite.SQLiteConnection))
                {
                    while ((line = sr.ReadLine()) != null)
                    {
                        string[] cols = line.Split(sp);

                        if (cols.Length < 15)
                        {
                            // As in AddLeaveMsgsFromStream, a short line stops the load instead of
                            // being skipped.
                            break;
                        }

                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@actnote", System.Web.HttpUtility.UrlDecode(cols[0])));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@cid", System.Web.HttpUtility.UrlDecode(cols[1])));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@email", System.Web.HttpUtility.UrlDecode(cols[2])));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@frompage", System.Web.HttpUtility.UrlDecode(cols[3])));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@id", System.Web.HttpUtility.UrlDecode(cols[4])));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ip", System.Web.HttpUtility.UrlDecode(cols[6]) + " " + System.Web.HttpUtility.UrlDecode(cols[7]) + " " + System.Web.HttpUtility.UrlDecode(cols[5])));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@lianxi", System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(cols[8]))));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@name", System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(cols[9])).Replace("ue404", "")));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@note", System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(cols[10])).Replace("ue404", "")));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@shuoming", System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode((cols[11])))).Replace("ue404", "")));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@state", cols[12]));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@time", CheckData.CN_DateTime(new DateTime(CheckData.Check_Long(cols[13])))));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@kind", cols[14]));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@oname", CheckData.Check_Int(cols[15])));
                        // bm is bound only when column 16 exists.
                        if (cols.Length > 16)
                        {
                            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@bm", System.Web.HttpUtility.UrlDecode(cols[16])));

                        }
                        cmd.ExecuteNonQuery();
                        // Clearing here lets the next line add the same parameter names again
                        // without duplicates.
                        cmd.Parameters.Clear();
                    }
                }


                tran.Commit();//提交事务，若不提交不会生效
            }
            catch (Exception ex)
            {
                Logger.debug("LeaveMessageDal.Test3", ex);
                // On any error every row of this run is rolled back and the exception is rethrown
                // after logging.
                tran.Rollback();
                throw;
            }
            finally
            {
                // The transaction and connection are disposed here by hand because they are not in
                // using blocks.
                if (tran != null)
                    tran.Dispose();
                if (conn != null)
                    conn.Dispose();
            }

        }




        /// <summary>
        /// Times a list-based load of a local export file, using the AddLeaveMsgsFromStream parsing
        /// without tag removal or HtmlEncode and without serverkind.
        /// </summary>
        public void Test4()
        {
            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();



            System.IO.StreamReader sr = new System.IO.StreamReader(@"C:\Users\Administrator\Desktop\liuyan19dota5.txt");



            char sp = ' ';

            string line = sr.ReadLine();//标题

            List<LeaveMsgs> resultList = new List<LeaveMsgs>();

            string sql = @"INSERT INTO tb_LeaveMsgs(id,actnote,bm,cid,createtime,email,frompage,ip,kind,lianxi,name,note,oname,shuoming,state,time) VALUES(@id,@actnote,@bm,@cid,@createtime,@email,@frompage,@ip,@kind,@lianxi,@name,@note,@oname,@shuoming,@state,@time)";

            while ((line = sr.ReadLine()) != null)
            {
                string[] cols = line.Split(sp);

                if (cols.Length < 15)
                {
                    break;
                }

                LeaveMsgs model = new LeaveMsgs();

                model.actnote = System.Web.HttpUtility.UrlDecode(cols[0]);
                model.cid = System.Web.HttpUtility.UrlDecode(cols[1]);
                model.email = System.Web.HttpUtility.UrlDecode(cols[2]);
                model.frompage = System.Web.HttpUtility.UrlDecode(cols[3]);
                model.id = cols[4];
                model.ip = string.Concat(System.Web.HttpUtility.UrlDecode(cols[6])
                     , " ", System.Web.HttpUtility.UrlDecode(cols[7]), " ", System.Web.HttpUtility.UrlDecode(cols[5]));//ip地区
                model.lianxi = System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(cols[8]));
                model.name = System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(cols[9])).Replace("ue404", "");
                model.note = System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(cols[10])).Replace("ue404", "");
                model.shuoming = System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode(System.Web.HttpUtility.UrlDecode((cols[11])))).Replace("ue404", "");
                model.state = cols[12];
                model.time = CheckData.CN_DateTime(new DateTime(CheckData.Check_Long(cols[13])));
                model.kind = cols[14];
                model.oname = CheckData.Check_Int(cols[15]);//一个数字
                if (cols.Length > 16)
                {
                    model.bm = System.Web.HttpUtility.UrlDecode(cols[16]);
                }

                // Here column 20 is prefixed onto bm instead of setting serverkind; for example,
                // column 20="7" and bm "x" give "7-x", while "0" sets a fixed marker text.
                if (cols.Length > 20)
                {
                    if (!string.IsNullOrEmpty(cols[20]))
                    {
                        if (cols[20] == "0")
                        {
                            model.bm = "空值";
                        }
                        else
                        {
                            model.bm = cols[20] + "-" + model.bm;
                        }
                    }
                }

                // Same prefix rule for kind "0" as in AddLeaveMsgsFromStream.
                if (model.kind == "0")
                {
                    if (model.note.StartsWith("[预约留言]"))
                    {
                        model.kind = "4";
                    }
                    else if (model.note.StartsWith("【留言通知】"))
                    {
                        model.kind = "3";
                    }
                    else
                    {
                        model.kind = "5";
                    }
                }

                resultList.Add(model);
            }



            string connStr = GetDBConnStr();


            using (System.Data.IDbConnection conn = sqH.GetConn(connStr))
            {
                // Same lazy per-element projection as in AddLeaveMsgsFromStream, without
                // serverkind, matching this insert statement.
                var res = resultList.Select(x => new
                {
                    id = Convert.ToInt32(x.id),
                    actnote = x.actnote,
                    bm = x.bm,
                    cid = x.cid,
                    createtime = x.createtime,
                    email = x.email,
                    frompage = x.frompage,
                    ip = x.ip,
                    kind = x.kind,
                    lianxi = x.lianxi,
                    name = x.name,
                    note = x.note,
                    oname = x.oname,
                    shuoming = x.shuoming,
                    state = x.state,
                    time = x.time,
                });

                LockHistoryClass.LockFlagEnter();
                try
                {
                    var rows = conn.Execute(sql, res);

                    Logger.AddDevLog("LeaveMessageDal.Test4--ADD--LeaveMsgs=" + rows.ToString());


                }
                catch (Exception ex)
                {
                    Logger.debug("LeaveMessageDal.Test4", ex);
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            }

            sw.Stop();
            // Logs the total time for parsing and inserting in seconds.
            Logger.AddDevLog("SalesRecordDal.JInit合计" + sw.Elapsed.TotalSeconds.ToString());

        }
        #endregion





    }
}
