/*
 * Prepares per-account sync time windows, reports progress, exports tables, updates account status
 * in the UI and prunes dated folders. Both ResetSyncTicks overloads read the DBData array from a
 * parsed copy of CompareData. For each BindID they store MinTicks/MaxTicks objects in DicSyncTicks
 * and in the message, customer and account begin-tick dictionaries, calling CalcProcess once per
 * step to advance the shared PublicData progress fields on the UI thread. The
 * ResetBindWeiboAccountStatus overloads change Status and visibility on account models in the left
 * menu list through the dispatcher. DeleteOutTimeFile, run during the midnight minute, passes
 * subfolders of four roots to ExecuteDel, which removes old date-named ones through the recursive
 * DeleteDir.
 */
using ZenteTo.Common;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows;

namespace ZenteTo
{
    partial class SynData
    {
        #region InitAPIParams 初始化WEIBO API 参数

        /// <summary>
        /// Handles a single account: only DBData entries whose BindID equals station are used. For
        /// each match it resets the WeiBoStation ticks record and gives all three begin-tick
        /// dictionaries a window whose Min and Max are both set to two months before now.
        /// </summary>
        private void ResetSyncTicks(string station)
        {

            // Parsing the string form gives a separate JObject, so the query never touches
            // CompareData itself.
            JObject objReset = JObject.Parse(this.CompareData.ToString());
            var item = from JObject obj in objReset["DBData"]
                       where obj["BindID"].ToString() == station
                       select obj;

            foreach (JObject weiboItem in item)
            {
                string bindID = weiboItem["BindID"].ToString();

                #region 赋值数据库的同步时间戳
                //赋值数据库的同步时间戳
                DataAccessSqlite dac = new DataAccessSqlite();
                ResetTicksTableValue(dac, "WeiBoStation");

                long minTicks = 0, maxTicks = 0;
                JObject ticksObj;

                maxTicks = DateTime.Now.AddMonths(-2).Ticks;

                // Min equals Max here, so the window starts as a single point in time rather than
                // a range.
                minTicks = maxTicks;

                //当然是信息表的最大值与最小值区间
                #region 当然是信息表的最大值与最小值区间
                ticksObj = new JObject(
                    new JProperty("MinTicks", minTicks),
                    new JProperty("MaxTicks", maxTicks)
                    );
                string keyMesaage = bindID;
                // A key that is already present is not overwritten; underscores are appended until
                // it is unique, e.g. "A" taken and "A_" taken gives "A__". The customer and
                // account blocks below do the same.
                while (_dicSyncMsgDataBeginTics.ContainsKey(keyMesaage))
                    keyMesaage += "_";

                _dicSyncMsgDataBeginTics.Add(keyMesaage, ticksObj);
                #endregion

                //粉丝数据
                #region 粉丝数据
                ticksObj = new JObject(
                    new JProperty("MinTicks", minTicks),
                    new JProperty("MaxTicks", maxTicks)
                    );
                string keyCustomer = bindID;
                while (_dicSyncCustomerDataBeginTics.ContainsKey(keyCustomer))
                    keyCustomer += "_";
                _dicSyncCustomerDataBeginTics.Add(keyCustomer, ticksObj);
                #endregion

                //账户流水
                #region 账户流水
                ticksObj = new JObject(
                    new JProperty("MinTicks", minTicks),
                    new JProperty("MaxTicks", maxTicks)
                    );
                string keyAccount = bindID;
                while (_dicSyncAccountDataBeginTics.ContainsKey(keyAccount))
                    keyAccount += "_";
                _dicSyncAccountDataBeginTics.Add(keyAccount, ticksObj);
                #endregion

                #endregion
                // Adds one step per matched entry toward a total of accounts times tables, e.g. 3
                // accounts and 4 tables give 12, so one call adds 100/12 ≈ 8.33 percent.
                CalcProcess("同步日期重置", 1, PublicData.ConfigWeibo.Count() * PublicData.DBTableNames.Count);

            }

        }
        /// <summary>
        /// Asks for a path in a save dialog, with the current time in yyyyMMddHHmmss form as the
        /// default name. It writes the table through ExportToExcel and shows a completion message
        /// only when the user confirms; cancelling does nothing.
        /// </summary>
        private void OutputEcxel(DataTable dt)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "Excel表格|*.xls";
            saveFileDialog.FileName = DateTime.Now.ToString("yyyyMMddHHmmss");
            saveFileDialog.Title = "导出文件保存路径";
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                dt.ExportToExcel(saveFileDialog.FileName);

                System.Windows.Forms.MessageBox.Show("导出完成");
            }
        }

        /// <summary>
        /// The running count PublicData.ProcessCalc is increased on the calling thread. The
        /// percentage is computed later on the UI thread through BeginInvoke, so it reflects the
        /// count at that later moment. The first parameter is only used as the description text.
        /// </summary>
        private void CalcProcess(string bindID, double cal, int maxcal)
        {

            PublicData.ProcessCalc += cal;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                PublicData.Desc = bindID;
                // This is double division, so a maxcal of 0 yields infinity, or NaN when the count
                // is also 0, rather than an exception.
                PublicData.Process = PublicData.ProcessCalc * 100.0 / maxcal;
                // ProcessMax only ever rises, so the highest percentage seen stays in place even
                // if Process later falls.
                PublicData.ProcessMax = PublicData.ProcessMax < PublicData.Process ? PublicData.Process : PublicData.ProcessMax;
            }
            ));
        }

        /// <summary>
        /// 重置数据查询开始结束时间参数
        /// </summary>
        private void ResetSyncTicks()
        {
            // Builds the window for every account and every table in PublicData.DBTableNames, with
            // both loops running in parallel and sharing one DataAccessSqlite instance.
            JObject objReset = JObject.Parse(this.CompareData.ToString());
            DataAccessSqlite dac = new DataAccessSqlite();

            Parallel.ForEach(objReset["DBData"].Cast<JObject>(), weiboItem =>
            {
                string bindID = weiboItem["BindID"].ToString();

                #region 赋值数据库的同步时间戳
                //清空数据库的同步时间戳
                Parallel.ForEach(PublicData.DBTableNames, TbName =>
                {
                    this.CalcProcess("同步日期重置", 1, PublicData.ConfigWeibo.Count() * PublicData.DBTableNames.Count);

                    long minTicks = 0, maxTicks = 0;
                    JObject ticksObj;

                    //同步时间表有记录则取其区间并清空，否则从数据表获取
                    bool hasTicks = GetMaxTicksFromTicksTable(dac, TbName + bindID, out minTicks, out maxTicks);
                    if (hasTicks)
                        ResetTicksTableValue(dac, TbName + bindID);
                    else
                        dac.GetMaxTicks(TbName, bindID, out minTicks, out maxTicks);

                    ticksObj = new JObject();
                    // Only non-Fans tables are limited to the last year. A bound of 0, meaning no
                    // data, or one older than 365 days becomes one year ago; e.g. a MinTicks from
                    // 400 days back is moved up to exactly one year ago.
                    if (TbName != "Fans")
                    {
                        //仅获取一年内的数据，用户可以根据需要补数据
                        if (minTicks == 0 || (DateTime.Now - new DateTime(minTicks)).TotalDays > 365)
                            minTicks = DateTime.Now.AddYears(-1).Ticks;

                        if (maxTicks == 0 || (DateTime.Now - new DateTime(maxTicks)).TotalDays > 365)
                            maxTicks = DateTime.Now.AddYears(-1).Ticks;
                    }

                    ticksObj.Add(new JProperty("MinTicks", minTicks));
                    ticksObj.Add(new JProperty("MaxTicks", maxTicks));
                    // The key joins table name and account, e.g. "Message" and "123" give
                    // "Message123".
                    DicSyncTicks.Add(TbName + bindID, ticksObj);

                    // The begin-tick entry is added only if absent, so an entry already created
                    // for this account, such as by the station overload, is kept as it is.
                    if (TbName == "Account" && !_dicSyncAccountDataBeginTics.ContainsKey(bindID))
                    {
                        _dicSyncAccountDataBeginTics.Add(bindID, new JObject(
                            new JProperty("MinTicks", minTicks),
                            new JProperty("MaxTicks", maxTicks)
                            ));
                    }

                    if (TbName == "Message" && !_dicSyncMsgDataBeginTics.ContainsKey(bindID))
                    {
                        _dicSyncMsgDataBeginTics.Add(bindID, new JObject(
                            new JProperty("MinTicks", minTicks),
                            new JProperty("MaxTicks", maxTicks)
                            ));
                    }

                    if (TbName == "Customer" && !_dicSyncCustomerDataBeginTics.ContainsKey(bindID))
                    {
                        _dicSyncCustomerDataBeginTics.Add(bindID, new JObject(
                            new JProperty("MinTicks", minTicks),
                            new JProperty("MaxTicks", maxTicks)
                            ));
                    }
                });
                #endregion
            });
        }

        /// <summary>
        /// Inserts the collected fan records into the Fans table in ascending DateTicks order,
        /// between BeginTransaction and Commit on dac.DBConn. TicksList is replaced by its sorted
        /// copy.
        /// </summary>
        private void SaveFriends()
        {

            DataAccessSqlite dac = new DataAccessSqlite();
            dac.DBConn.Open();
            SQLiteTransaction tran = dac.DBConn.BeginTransaction();

            //根据Ticks进行排序,依照发布时间的前后顺序插入
            TicksList = TicksList.OrderBy(m => m.DateTicks).ToList();

            foreach (JObject obj in TicksList)
            {
                dac.Insert("Fans", obj);
            }
            tran.Commit();
            dac.DBConn.Close();
        }

        /// <summary>
        /// Looks up the WeiboID and token bound to Bind; only the first row read is used. On the UI
        /// thread, and waiting for it to finish, it finds the sub-item with that ID and token and
        /// sets its status. Any exception is swallowed, so the method fails silently.
        /// </summary>
        public void ResetBindWeiboAccountStatus(string Bind, string msg)
        {
            try
            {

                #region 更新微博、TOKEN状态
                //根据BindID查找微博数据
                string sql = "select b.WeiboID,a.AccessToken from WeiBoAccount a inner join AppToken b on(a.AppTokenID=b.AppTokenID) where BindID='{0}'";
                // A null Bind becomes empty, and single quotes are doubled, so a'b is embedded as
                // 'a''b'.
                sql = string.Format(sql, (Bind ?? "").Replace("'", "''"));
                SQLiteDataReader dr = new DataAccessSqlite().GetDataReaderBySql(sql);
                //找到微博数据，点赞与留言后可执行更新
                if (dr.Read())
                {
                    string weiboID = dr["WeiboID"].ToString();
                    string curtoken = dr["AccessToken"].ToString();

                    this.Dispatcher.Invoke(new Action(() =>
                    {

                        var mview = this.MainUC.LeftMenu1.MainList.ItemsSource as IEnumerable<ZenteTo.Models.WeiboAccountModel>;
                        if (mview != null)
                        {

                            // Iterating a ToList copy keeps the loop independent of changes made
                            // to the bound list during it.
                            foreach (var accModelView in mview.ToList())
                            {
                                if (accModelView != null)
                                {
                                    var accModel = accModelView.SubList.FirstOrDefault(m => m.ID == weiboID && m.Token == curtoken);

                                    if (accModel != null)
                                    {
                                        accModel.Status = msg;
                                        // An unbinding message hides the item's controls and, if
                                        // it belongs to the current token, recomputes the current
                                        // account. Any other message shows the controls and hides
                                        // the token marker.
                                        if (msg == "关系解除")
                                        {
                                            accModel.ControlVisualbility = Visibility.Collapsed;
                                            if (accModelView.ID == PublicData.CurToken.ToString())
                                            {
                                                PublicData.CurWeiboAccount = null;
                                                PublicData.CurWeiboAccount = AccountBase.GetCurrentWeiboAccount();
                                            }

                                        }
                                        else
                                        {
                                            accModel.ControlVisualbility = Visibility.Visible;
                                            accModel.TokenVisualble = Visibility.Collapsed;
                                        }
                                    }
                                }
                            }

                        }
                    }));
                }
                dr.Close();
                #endregion
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resets the save path to the application base directory plus SaveData and clears
        /// lastFileName. It then applies msg to every sub-item whose token marker is hidden and
        /// hides its controls. Nothing changes in the UI if MainUC is null.
        /// </summary>
        public void ResetBindWeiboAccountStatus(string msg)
        {
            SavePath = AppDomain.CurrentDomain.BaseDirectory + "SaveData";
            lastFileName = "";



            #region 更新微博状态
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (this.MainUC == null)
                    return;

                var mview = this.MainUC.LeftMenu1.MainList.ItemsSource as IEnumerable<ZenteTo.Models.WeiboAccountModel>;

                //1、TOKEN找不到  2、uid没有 不用说更新状态
                if (mview != null)
                {

                    //遍历应用
                    foreach (var accModelView in mview.ToList())
                    {
                        //遍历TOKEN
                        if (accModelView != null && accModelView.SubList != null)
                        {
                            foreach (var accModel in accModelView.SubList.Where(p => p.TokenVisualble == Visibility.Collapsed))
                            {
                            
                                accModel.Status = msg;
                                accModel.ControlVisualbility = Visibility.Collapsed;
                            }

                        }

                    }

                }
            }));


            #endregion
        }



        /// <summary>
        /// 删除过时的文件
        /// </summary>
        public void DeleteOutTimeFile()
        {

            // Cleanup runs only when called during local minute 00:00. A call at any other time
            // returns at once, and several calls within that minute each run it again.
            if (DateTime.Now.Hour == 0 && DateTime.Now.Minute == 0)
            {
                try
                {

                    #region 清理路径数据
                    if (Directory.Exists(ZenteTo.Common.PublicData._Save_Html_Path))
                    {
                        //获取所有文件夹
                        var dics = Directory.GetDirectories(ZenteTo.Common.PublicData._Save_Html_Path);

                        //开始删除
                        this.ExecuteDel(dics);
                    }

                    if (Directory.Exists(ZenteTo.Common.PublicData._Save_Excel_Path))
                    {
                        //获取所有文件夹
                        var dics = Directory.GetDirectories(ZenteTo.Common.PublicData._Save_Excel_Path);


                        //开始删除
                        this.ExecuteDel(dics);
                    }

                    if (Directory.Exists(ZenteTo.Common.PublicData._Save_Image_Path))
                    {
                        //获取所有文件夹
                        var dics = Directory.GetDirectories(ZenteTo.Common.PublicData._Save_Image_Path);


                        //开始删除
                        this.ExecuteDel(dics);
                    }


                    #endregion

                    #region 清理数据库数据
                    // This relative path is resolved against the current working directory, not
                    // the base directory used for SavePath above.
                    if (Directory.Exists("SaveData"))
                    {
                        //获取所有文件夹
                        var dics = Directory.GetDirectories("SaveData");


                        //开始删除
                        this.ExecuteDel(dics);
                    }
                    #endregion
                }
                catch
                {


                }
            }
        }

        /// <summary>
        /// Deletes folders whose name is a date on or before now minus PublicData.MaxDay days. With
        /// MaxDay 7, a folder dated exactly seven days ago parses at midnight, which is earlier
        /// than the cutoff's time of day, so it is deleted.
        /// </summary>
        private void ExecuteDel(string[] dics)
        {
            DateTime DeleteDate = DateTime.Now.AddDays(-1 * PublicData.MaxDay);
            foreach (string strDir in dics)
            {

                string s = new DirectoryInfo(strDir).Name;

                // Only names of exactly 10 characters containing a hyphen are parsed. A name that
                // passes this test but is not a real yyyy-MM-dd date makes ParseExact throw, which
                // ends the loop inside the caller's catch.
                if (-1 == s.IndexOf('-', 0) || s.Length != 10)
                    continue;

                s = s.Substring(0, 10);

                DateTime tt = DateTime.ParseExact(s, "yyyy-MM-dd", null);

                if (tt.CompareTo(DeleteDate) <= 0)
                {

                    DeleteDir(strDir);

                    // The one-second pause after each deletion means N old folders take at least N
                    // seconds to remove.
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Removes a folder tree depth-first: it deletes files directly, recurses into any entry
        /// that is not a file, and removes the folder once empty. Any exception stops that level
        /// silently and can leave part of the tree behind.
        /// </summary>
        public void DeleteDir(string file)
        {
            try
            {

                //去除文件夹和子文件的只读属性
                //去除文件夹的只读属性
                DirectoryInfo fileInfo = new DirectoryInfo(file);
                fileInfo.Attributes = FileAttributes.Normal & FileAttributes.Directory;

                //去除文件的只读属性
                System.IO.File.SetAttributes(file, System.IO.FileAttributes.Normal);

                //判断文件夹是否还存在
                if (Directory.Exists(file))
                {
                    foreach (string f in Directory.GetFileSystemEntries(file))
                    {
                        if (System.IO.File.Exists(f))
                        {
                            //如果有子文件删除文件
                            System.IO.File.Delete(f);
                        }
                        else
                        {
                            //循环递归删除子文件夹
                            DeleteDir(f);
                        }
                    }

                    //删除空文件夹
                    Directory.Delete(file);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
