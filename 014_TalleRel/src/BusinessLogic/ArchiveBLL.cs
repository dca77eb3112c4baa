/*
 * Lets the page in the embedded Chromium browser fetch one page of client records from a local
 * SQLite database, filtered by a creation-date range and optionally by keyword and age. The
 * constructor registers GetArchiveWithPaging as a function the page's script can call. When
 * called, the handler runs two parameterized queries on one connection and transaction: one for
 * the requested page of rows, one for the total match count. It then serializes the rows to JSON
 * and calls initArchiveTable in the "main-iframe" frame. Failures are logged only, so the page
 * gets no callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using Chromium;
using Net.HtmlUI;
using TalleRel.Common;
using Newtonsoft.Json;
using TalleRel.Model.Jsons.AsycArchiveData;
using Chromium.Remote.Event;

namespace TalleRel.BusinessLogic
{
    /// <summary>
    /// 前端js回调交互
    /// </summary>
    public partial class ArchiveBLL : JSObject
    {
        /// <summary>
        /// 留给调用者进行参数初始化的
        /// </summary>
        internal ArchiveBLL(frmMain parentForm)
        {
            // Kept so the handler can later reach the form's Chromium browser and call back into
            // the page.
            pForm = parentForm;

            //js交互 添加delegate
            AddFunction("GetArchiveWithPaging").Execute += GetArchiveWithPaging;
        }

        #region js交互

        #region 获取客户档案
        /// <summary>
        /// 获取客户档案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetArchiveWithPaging(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Returns without any callback when there are no arguments or the first (start date)
            // is empty; the other six arguments are read by position without checks.
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                return;
            }
            // Expected argument order: start date, end date, 1-based page index, page size, search
            // keyword, age, max store age.
            string start = e.Arguments[0].ToString();
            string end = e.Arguments[1].ToString();
            string pageIndex = e.Arguments[2].ToString();
            string pageSize = e.Arguments[3].ToString();
            string searchKeyword = ((string)e.Arguments[4].ToString()).Trim();
            string storeAge = ((string)e.Arguments[5].ToString()).Trim();
            string maxStoreAge = e.Arguments[6].ToString();
            maxStoreAge = "0";

            List<ArchiveModel> archiveModelList = new List<ArchiveModel>();
            int totalCount = 0;
            // The database file lives under a per-site "TinyProgram" folder, so each site id reads
            // its own client list.
            string dbPath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection("data source=" + dbPath))
                {
                    conn.Open();
                    using (SQLiteTransaction trans = conn.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(conn))
                        {
                            // Both date bounds are exclusive and compared as text:
                            // datetime(createtime) yields "D HH:MM:SS", which sorts after the bare
                            // "D" of the start parameter, so rows from any time on the start day
                            // match, while every row on the end day sorts after "E" and is left
                            // out. The keyword and age clauses are added only when their inputs
                            // are non-empty, and their parameters are added only under the same
                            // conditions below.
                            cmd.CommandText = string.Format("select * from tb_clients where datetime(createtime) > @startTime and datetime(createtime) < @endTime {0} {1}  limit @pageSize offset @skipCount",
                                string.IsNullOrEmpty(searchKeyword) ? "" : "and (cid like @keyword or remark like @keyword or remarkname like @keyword) ",
                                string.IsNullOrEmpty(storeAge) ? "" : "and age=@age"
                            );
                            SQLiteParameter start_para = new SQLiteParameter("@startTime", Convert.ToDateTime(start).ToString("yyyy-MM-dd"));
                            SQLiteParameter end_para = new SQLiteParameter("@endTime", Convert.ToDateTime(end).ToString("yyyy-MM-dd"));
                            // Page index is 1-based: pageIndex 3 with pageSize 20 gives an offset
                            // of 40, returning rows 41 to 60; a non-numeric value makes int.Parse
                            // throw into the catch below.
                            SQLiteParameter skipCount_para = new SQLiteParameter("@skipCount", (int.Parse(pageIndex) - 1) * int.Parse(pageSize));
                            SQLiteParameter pageSize_para = new SQLiteParameter("@pageSize", pageSize);
                            cmd.Parameters.Add(start_para);
                            cmd.Parameters.Add(end_para);
                            cmd.Parameters.Add(skipCount_para);
                            cmd.Parameters.Add(pageSize_para);
                            if (!string.IsNullOrEmpty(searchKeyword))
                            {
                                // Wrapping in % makes it a substring match on cid, remark or
                                // remarkname; any % or _ typed by the user also acts as a
                                // wildcard.
                                cmd.Parameters.Add(new SQLiteParameter("@keyword", "%" + searchKeyword + "%"));
                            }
                            if (!string.IsNullOrEmpty(storeAge))
                            {
                                // Age is matched by equality with the trimmed text the caller
                                // sent.
                                SQLiteParameter ageParameter = new SQLiteParameter("@age", storeAge);
                                cmd.Parameters.Add(ageParameter);
                            }

                            // Each column is copied as a string, so a NULL column (DBNull) becomes
                            // an empty string in the JSON sent to the page.
                            using (SQLiteDataReader reader = (SQLiteDataReader)cmd.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    ArchiveModel archiveModel = new ArchiveModel();
                                    archiveModel.source = reader["source"].ToString();
                                    archiveModel.language = reader["language"].ToString();
                                    archiveModel.remark = reader["remark"].ToString();
                                    archiveModel.wechatcode = reader["wechatcode"].ToString();
                                    archiveModel.city = reader["city"].ToString();
                                    archiveModel.avatarurl = reader["avatarurl"].ToString();
                                    archiveModel.qq = reader["qq"].ToString();
                                    archiveModel.tick = reader["tick"].ToString();
                                    archiveModel.type = reader["type"].ToString();
                                    archiveModel.createtime = reader["createtime"].ToString();
                                    archiveModel.groupid = reader["groupid"].ToString();
                                    archiveModel.id = reader["id"].ToString();
                                    archiveModel.cid = reader["cid"].ToString();
                                    archiveModel.province = reader["province"].ToString();
                                    archiveModel.sex = reader["sex"].ToString();
                                    archiveModel.nickName = reader["nickname"].ToString();
                                    archiveModel.country = reader["country"].ToString();
                                    archiveModel.gender = reader["gender"].ToString();
                                    archiveModel.bisval = reader["bisval"].ToString();
                                    archiveModel.age = reader["age"].ToString();
                                    archiveModel.tagval = reader["tagval"].ToString();

                                    archiveModelList.Add(archiveModel);
                                }
                            }
                        }

                        // Repeats the first query's filters without limit and offset so the page
                        // can size its pager; the two filter strings must be kept identical or the
                        // count will not match the rows.
                        using (SQLiteCommand cmdTotal = new SQLiteCommand(conn))
                        {
                            cmdTotal.CommandText = string.Format("select count(*) from tb_clients where datetime(createtime) > @startTime and datetime(createtime) < @endTime {0} {1}",
                                string.IsNullOrEmpty(searchKeyword) ? "" : "and (cid like @keyword or remark like @keyword or remarkname like @keyword) ",
                                string.IsNullOrEmpty(storeAge) ? "" : "and age=@age"
                            );
                            SQLiteParameter start_para = new SQLiteParameter("@startTime", Convert.ToDateTime(start).ToString("yyyy-MM-dd"));
                            SQLiteParameter end_para = new SQLiteParameter("@endTime", Convert.ToDateTime(end).ToString("yyyy-MM-dd"));
                            cmdTotal.Parameters.Add(start_para);
                            cmdTotal.Parameters.Add(end_para);
                            if (!string.IsNullOrEmpty(searchKeyword))
                            {
                                cmdTotal.Parameters.Add(new SQLiteParameter("@keyword", "%" + searchKeyword + "%"));
                            }
                            if (!string.IsNullOrEmpty(storeAge))
                            {
                                SQLiteParameter ageParameter = new SQLiteParameter("@age", storeAge);
                                cmdTotal.Parameters.Add(ageParameter);
                            }
                            using (SQLiteDataReader reader = (SQLiteDataReader)cmdTotal.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    // The single result row's column is named after its
                                    // expression, "count(*)", which is why it is looked up by that
                                    // text.
                                    totalCount = int.Parse(reader["count(*)"].ToString()); ;
                                }
                            }
                            // Committed only after both reads finish, so the page rows and the
                            // count are read within the same transaction.
                            trans.Commit();
                        }
                    }
                    // Reached only when both queries succeed; the call passes the row array, the
                    // total count and maxStoreAge as literal script arguments, e.g.
                    // initArchiveTable([...],57,0).
                    pForm.Chromium.Browser.GetFrame("main-iframe").ExecuteJavaScript("initArchiveTable(" + JsonConvert.SerializeObject(archiveModelList) + "," + totalCount + "," + maxStoreAge + ")");
                }
            }
            catch (Exception ex)
            {
                // Bad dates, bad numbers and database errors all end here and are only logged, so
                // the page's table is not updated.
                MyDebug.debug("获取客户档案异常", ex);
            }
        }
        #endregion

        #endregion
    }
}
