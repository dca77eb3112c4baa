/*
 * Serves a function that JavaScript in the embedded Chromium page can call by name. When called,
 * it reads one page of client archive rows from a local SQLite database and counts every row that
 * matches the same filters. It then sends both results back by running initArchiveTable in the
 * frame named main-iframe. The constructor registers the handler. The handler builds two queries
 * that share the same optional filter clauses and parameter values, reads them in one transaction,
 * and serializes the rows to JSON. Results reach the page only through that JavaScript call, so on
 * any caught failure the page gets nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.SQLite;
using TalleRel.Common;
using Chromium.Remote;
using Chromium.Remote.Event;
using Chromium;
using Net.HtmlUI;
using Newtonsoft.Json;
using TalleRel.Model.Jsons;
using TalleRel.Model.Jsons.AsycArchiveData;

namespace TalleRel.BusinessLogic
{
    /// <summary>
    /// 档案业务类
    /// </summary>
    public partial class ArchiveBLL : JSObject
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parentForm"></param>
        internal ArchiveBLL(frmMain parentForm)
        {
            // Keeps the main form so the handler can later reach its Chromium browser and push the
            // query results into the page.
            pForm = parentForm;
            //分页获取档案
            AddFunction("GetArchiveWithPaging").Execute += new CfrV8HandlerExecuteEventHandler(GetArchiveWithPaging);
        }

        #region 获取档案
        /// <summary>
        /// 获取档案方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetArchiveWithPaging(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Arguments arrive by position from the JavaScript caller, and indexes 0 through 6 are
            // read. These reads happen before the try block, so a failure there is not handled by
            // the logging below.
            object[] parms = e.Arguments;//参数：开始时间、结束时间、页码、每页条数、搜索内容、年龄、总条数
            // If there are no arguments or the start time is empty, the handler returns without
            // calling back into the page.
            if (parms != null && parms.Length > 0 && !string.IsNullOrEmpty(parms[0].ToString()))
            {
                //参数：开始时间、结束时间、页码、每页条数、搜索内容、年龄、总条数
                string startTime = parms[0].ToString(), endTime = parms[1].ToString(), pageNo = parms[2].ToString(),
                    pageSize = parms[3].ToString(), searchContent = parms[4].ToString().Trim(), age = parms[5].ToString().Trim(),
                    total = parms[6].ToString();
                // Whatever the caller passed as the seventh argument, the value sent back as the
                // third argument of initArchiveTable is 0.
                total = "0";
                // Holds the total number of rows that match the filters across all pages. It is
                // filled by the count query and sent as the second callback argument.
                int count = 0;//查询到的数据总条数
                // The database file sits under a folder built from the site id plus TinyProgram,
                // with the shared client database file name.
                string dbPath = Common.PublicClass.GetTordeLioDataPath(Common.SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);
                string constring = "data source=" + dbPath;//数据库连接字符串
                // Failures in parsing dates or page numbers, opening the database or running
                // either query are all caught here.
                try
                {
                    List<ArchiveModel> archiveData = new List<ArchiveModel>();//档案数据集合
                    using (SQLiteConnection dbcon = new SQLiteConnection(constring))
                    {
                        dbcon.Open();
                        // Both reads run in this one transaction, so the page rows and the count
                        // come from the same open connection before the commit.
                        SQLiteTransaction trans = dbcon.BeginTransaction();
                        using (SQLiteCommand cmd = new SQLiteCommand(dbcon))
                        {
                            //根据搜索条件来组装sql
                            cmd.CommandText = string.Format("select * from tb_clients where datetime(createtime) > @startTime and datetime(createtime) < @endTime {0} {1}  limit @pageSize offset @skipCount",
                                string.IsNullOrEmpty(searchContent) ? "" : "and (cid like @searchContent or remark like @searchContent or remarkname like @searchContent) ",
                                string.IsNullOrEmpty(age) ? "" : "and age=@age");
                            // Dates are cut to yyyy-MM-dd and compared as text against
                            // datetime(createtime), which adds a time part. So a row created at
                            // any time on the start day compares greater than the start string and
                            // is included. A row on the end day also compares greater than the end
                            // string, so it is excluded.
                            SQLiteParameter startTimeParm = new SQLiteParameter("@startTime", Convert.ToDateTime(startTime).ToString("yyyy-MM-dd")),
                                endTimeParm = new SQLiteParameter("@endTime", Convert.ToDateTime(endTime).ToString("yyyy-MM-dd")),
                                skipCountParm = new SQLiteParameter("@skipCount", (int.Parse(pageNo) - 1) * int.Parse(pageSize)),
                                pageSizeParm = new SQLiteParameter("@pageSize", pageSize);
                            cmd.Parameters.Add(startTimeParm);
                            cmd.Parameters.Add(endTimeParm);
                            cmd.Parameters.Add(skipCountParm);
                            cmd.Parameters.Add(pageSizeParm);
                            if (!string.IsNullOrEmpty(searchContent))
                            {
                                // Wrapping the text in % makes LIKE match it anywhere inside cid,
                                // remark or remarkname.
                                cmd.Parameters.Add(new SQLiteParameter("@searchContent", "%" + searchContent + "%"));
                            }
                            if (!string.IsNullOrEmpty(age))
                            {
                                // The age clause is only added to the SQL when age is non-empty,
                                // so this parameter exists exactly when @age appears in the
                                // command text.
                                var ageParm = new SQLiteParameter("@age", age);
                                cmd.Parameters.Add(ageParm);
                            }
                            using (var dr = cmd.ExecuteReader())
                            {
                                while (dr.Read())
                                {
                                    // One model is built per row, and every column is copied as a
                                    // string through ToString.
                                    ArchiveModel archiveModel = new ArchiveModel();
                                    archiveModel.avatarurl = dr["avatarurl"].ToString();
                                    archiveModel.bisval = dr["bisval"].ToString();
                                    // The model is added before its fields are set. Because the
                                    // list holds a reference, the entry still carries every value
                                    // assigned below.
                                    archiveData.Add(archiveModel);
                                    archiveModel.createtime = dr["createtime"].ToString();
                                    archiveModel.remark = dr["remark"].ToString();
                                    archiveModel.city = dr["city"].ToString();
                                    archiveModel.groupid = dr["groupid"].ToString();
                                    archiveModel.type = dr["type"].ToString();
                                    archiveModel.age = dr["age"].ToString();
                                    archiveModel.nickName = dr["nickname"].ToString();
                                    archiveModel.tagval = dr["tagval"].ToString();
                                    archiveModel.cid = dr["cid"].ToString();
                                    archiveModel.sex = dr["sex"].ToString();
                                    archiveModel.id = dr["id"].ToString();
                                    archiveModel.country = dr["country"].ToString();
                                    archiveModel.source = dr["source"].ToString();
                                    archiveModel.gender = dr["gender"].ToString();
                                    archiveModel.tick = dr["tick"].ToString();
                                    archiveModel.language = dr["language"].ToString();
                                    archiveModel.wechatcode = dr["wechatcode"].ToString();
                                    archiveModel.qq = dr["qq"].ToString();
                                    archiveModel.province = dr["province"].ToString();
                                }
                            }

                            // Repeats the same filters without limit or offset, so the count
                            // covers every matching row and not just the current page.
                            using(SQLiteCommand countCommand = new SQLiteCommand(dbcon))
                            {
                                countCommand.CommandText = string.Format("select count(*) from tb_clients where datetime(createtime) > @startTime and datetime(createtime) < @endTime {0} {1}",
                                                            string.IsNullOrEmpty(searchContent) ? "" : "and (cid like @searchContent or remark like @searchContent or remarkname like @searchContent) ",
                                                            string.IsNullOrEmpty(age) ? "" : "and age=@age");
                                // This command has its own parameter collection, so the date
                                // parameters are built again with the same values as the page
                                // query.
                                SQLiteParameter startTimeParm2 = new SQLiteParameter("@startTime", Convert.ToDateTime(startTime).ToString("yyyy-MM-dd")),
                                    endTimeParm2 = new SQLiteParameter("@endTime", Convert.ToDateTime(endTime).ToString("yyyy-MM-dd"));
                                countCommand.Parameters.Add(startTimeParm2);
                                countCommand.Parameters.Add(endTimeParm2);
                                if (!string.IsNullOrEmpty(searchContent))
                                {
                                    countCommand.Parameters.Add(new SQLiteParameter("@searchContent", "%" + searchContent + "%"));
                                }
                                if (!string.IsNullOrEmpty(age))
                                {
                                    var ageParm = new SQLiteParameter("@age", age);
                                    countCommand.Parameters.Add(ageParm);
                                }
                                using (var dr = countCommand.ExecuteReader())
                                {
                                    while (dr.Read())
                                    {
                                        // The count query returns one row. Its column is named
                                        // count(*) because the expression has no alias.
                                        count = int.Parse(dr["count(*)"].ToString());
                                    }
                                }
                            }

                            // Commit closes the transaction; both statements only read.
                            trans.Commit();
                        }
                    }

                    //将查询结果返回到前端
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("initArchiveTable(" + Newtonsoft.Json.JsonConvert.SerializeObject(archiveData) + "," + count.ToString() + "," + total + ")");
                }
                catch (Exception ex)
                {
                    // The exception is logged and the page is not called, so whatever table it
                    // showed before stays in place.
                    MyDebug.debug("获取客户档案异常", ex);
                }
            }
        }

        #endregion
    }
}
