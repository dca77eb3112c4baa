/*
 * Runs a fixed series of SQLite statements that build per-sync working data from
 * LR_QueryWeiboInfo, into tables whose names start with the current _syncGuid (the _FensiTemp and
 * _ConcatData tables). UpdateWeiboQueryData is the entry point and calls five steps in a set
 * order: select the best-interaction columns, create the FensiTemp rows, fill the ConcatData
 * table, compute the FensiTemp counters and flags, and finally trim LR_QueryWeiboInfo. Each step
 * gets its statements from a matching Get...Sqls builder, runs them through the given
 * DataAccessSqlite, and reports progress under the key "3-0" via CalcProcess. When
 * PublicData.IsOpenEveryUpdateSqlAndWatch is set, a step also times itself with the shared
 * _watchForEveryUpdate and logs the result. Each step catches and logs its own exceptions, so a
 * failed step does not stop the later ones. The outer run is timed separately with _watch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using ZenteTo.Common;

namespace ZenteTo
{
    partial class SynData
    {
        /// <summary>
        /// Stops _watch and logs its elapsed seconds under the name of the calling method, taken
        /// from stack frame 1. NoInlining keeps this method as frame 0 so that frame 1 is the real
        /// caller. It does not reset _watch, so elapsed time keeps adding up until the caller
        /// resets it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StopWatch()
        {
            if (PublicData.IsOpenStopWatch == false)
                return;

            _watch.Stop();
            System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace();
            System.Diagnostics.StackFrame sf = trace.GetFrame(1);
            Loger.Debug(sf.GetMethod().Name + "：sewconds：" + _watch.Elapsed.TotalSeconds, "");
        }

        /// <summary>
        /// The order matters: the FensiTemp rows must exist before UpdateTempTableField updates
        /// them. The delete in UpdateQueryTableDataField runs last, after every step that reads
        /// LR_QueryWeiboInfo. Each step handles its own exceptions, so this catch only sees what
        /// escapes them. The finally clears _watch whether or not it was started.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateWeiboQueryData(DataAccessSqlite dac)
        {
            try
            {
                if (PublicData.IsOpenStopWatch == true)
                    _watch.Start();

                InsertQueryDataTable(dac);
                InsertTempUpdateTable(dac);
                InsertConcatDataTable(dac);

                UpdateTempTableField(dac);
                UpdateQueryTableDataField(dac);

                if (PublicData.IsOpenStopWatch == true)
                {
                    _watch.Stop();
                    Loger.Debug("更新筛选表的粉丝数、关注数、微博数并控制数据条数大小：" + _watch.Elapsed.TotalSeconds, "");
                }
            }
            catch
            {

            }
            finally
            {
                _watch.Reset();
            }
        }

        /// <summary>
        /// Sends both trimming statements to ExecuteSqlTran as one list, not one at a time. It then
        /// counts a single full unit of progress, even though two statements run.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateQueryTableDataField(DataAccessSqlite dac)
        {
            try
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                    _watchForEveryUpdate.Start();

                List<string> sqls = GetUpdateQueryDataSqls();
                dac.ExecuteSqlTran(sqls);

                this.CalcProcess("3-0", 1, 1);

                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                {
                    StringBuilder sbSql = new StringBuilder();
                    foreach (var v in sqls)
                        sbSql.AppendFormat("执行数据操作：", v);

                    _watchForEveryUpdate.Stop();
                    Loger.Debug("更新筛选表数据：" + _watchForEveryUpdate.Elapsed.TotalSeconds + sbSql.ToString(), "");
                }
            }
            catch (Exception ex)
            {
                Loger.ErrLog(ex, "更新筛选表数据", "筛选表更新数据异常, 请点击下方详情按钮参考解决方案~");
            }
            finally
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                    _watchForEveryUpdate.Reset();
            }
        }

        /// <summary>
        /// The delete keeps every row of the current sync. It removes rows of other syncs published
        /// before midnight 30 days before the current date, as given by SQLite's date('now'), and
        /// also rows whose Published_at is the placeholder '-'.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<string> GetUpdateQueryDataSqls()
        {
            List<string> sqls = new List<string>();

            sqls.Add(@"update [LR_QueryWeiboInfo] set ContentTxt30=substr(ContentTxt
                where length(ContentTxt)>30");
            sqls.Add(string.Format(@"delete from [LR_QueryWeiboInfo] where SyncGuid!='{0}' and
                (Published_at<datetime(date('now'),'-30 day') or Published_at=='-')", _syncGuid));

            return sqls;
        }

        /// <summary>
        /// Runs the statements one at a time, in list order. Each CalcProcess call passes the list
        /// size, eight here, as its third argument. The catch sits outside the loop, so an error in
        /// one statement skips all the statements after it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdateTempTableField(DataAccessSqlite dac)
        {
            try
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                    _watchForEveryUpdate.Start();

                List<string> sqls = GetUpdateTempTableSqls();
                foreach (string sql in sqls)
                {
                    dac.ExecSql("脚本为空，不执行运行。");
                    dac.ExecSql(sql);
                    this.CalcProcess("3-0", 1, sqls.Count);
                }

                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                {
                    StringBuilder sbSql = new StringBuilder();
                    foreach (var v in sqls)
                    {
                        sbSql.AppendFormat("执行数据操作：", "脚本为空，不执行运行。");
                        sbSql.AppendFormat("执行数据操作：", v);
                    }

                    _watchForEveryUpdate.Stop();
                    Loger.Debug("更新临时更新表关于微博、关注的人数明细：" + _watchForEveryUpdate.Elapsed.TotalSeconds + sbSql.ToString(), "");
                }
            }
            catch (Exception ex)
            {
                Loger.ErrLog(ex, "更新临时更新表关于微博、关注的人数明细", "临时更新表的关于微博、关注的人数明细异常, 请点击下方详情按钮参考解决方案~");
            }
            finally
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                    _watchForEveryUpdate.Reset();
            }
        }

        /// <summary>
        /// The first two statements group the current sync's posts by Nickname. WeiboCount gets the
        /// number of posts, and FensiWeiboCount gets the sum of ForwardingCount, CommentCount and
        /// PraiseCount. The next four copy one interaction value from the latest post for each
        /// Nickname and ContentWithPic. The last two set ContentQuality. They test
        /// WeiboCount&gt;=2, so they have to come after the statement that fills WeiboCount.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<string> GetUpdateTempTableSqls()
        {
            List<string> sqls = new List<string>();

            sqls.Add(string.Format(@"update [{0}_FensiTemp] set WeiboCount=(select CountTemp from
                (select Nickname,max(Published_at) as LatestTime,count(1) as CountTemp from [LR_QueryWeiboInfo] where SyncGuid='{0}' 
                group by Nickname) a where [LR_QueryWeiboInfo].Nickname=a.Nickname and {0}_FensiTemp.WeiboCount > 0)
                where SyncGuid='{0}'
                ", _syncGuid));
            sqls.Add(string.Format(@"update [{0}_FensiTemp] set FensiWeiboCount=(select
                FensiContentPiclicCount from (select Nickname,sum(ForwardingCount+CommentCount+PraiseCount) as
                FensiContentPiclicCount from [LR_QueryWeiboInfo] where SyncGuid='{0}'  group by Nickname) a 
                where [LR_QueryWeiboInfo].Nickname=a.Nickname and {0}_FensiTemp.FensiWeiboCount > 0)
                 where SyncGuid='{0}'", _syncGuid));
            sqls.Add(string.Format(@"update [{0}_FensiTemp] set FriendForward=(select
                c.FriendForward from [LR_QueryWeiboInfo] where Nickname=b.Nickname and ContentWithPic=a.ContentWithPic
                and Published_at=a.LastPublishTime and SyncGuid='{0}') from (select Nickname,ContentWithPic,max(Published_at)
                as LastPublishTime from [LR_QueryWeiboInfo] where FriendForward>0 and SyncGuid='{0}'group by Nickname,ContentWithPic)
                a where {0}_FensiTemp.FriendForward > 0
                and {0}_FensiTemp.Nickname=a.Nickname and [LR_QueryWeiboInfo].ContentWithPic=a.ContentWithPic 
                 and [LR_QueryWeiboInfo].SyncGuid='{0}'", _syncGuid));
            sqls.Add(string.Format(@"update [{0}_FensiTemp] set FriendComment=(select
                c.FriendComment from [LR_QueryWeiboInfo] where Nickname=b.Nickname and ContentWithPic=a.ContentWithPic
                and Published_at=a.LastPublishTime and SyncGuid='{0}') from (select Nickname,ContentWithPic,max(Published_at)
                as LastPublishTime from [LR_QueryWeiboInfo] where FriendComment>0 and SyncGuid='{0}' group by Nickname,ContentWithPic)
                a where {0}_FensiTemp.FriendComment > 0
                and {0}_FensiTemp.Nickname=a.Nickname and [LR_QueryWeiboInfo].ContentWithPic=a.ContentWithPic 
                 and [LR_QueryWeiboInfo].SyncGuid='{0}'", _syncGuid));
            sqls.Add(string.Format(@"update [{0}_FensiTemp] set FriendPraise=(select
                c.FriendPraise from [LR_QueryWeiboInfo] where Nickname=b.Nickname and ContentWithPic=a.ContentWithPic
                and Published_at=a.LastPublishTime and SyncGuid='{0}') from (select Nickname,ContentWithPic,max(Published_at)
                as LastPublishTime from [LR_QueryWeiboInfo] where FriendPraise>0 and SyncGuid='{0}' group by Nickname,ContentWithPic)
                a where {0}_FensiTemp.FriendPraise > 0
                and {0}_FensiTemp.Nickname=a.Nickname and [LR_QueryWeiboInfo].ContentWithPic=a.ContentWithPic 
                and [LR_QueryWeiboInfo].SyncGuid='{0}'", _syncGuid));
            sqls.Add(string.Format(@"update [{0}_FensiTemp] set PraiseTimeAgv=(select
                c.PraiseTimeAgv from [LR_QueryWeiboInfo] where Nickname=b.Nickname and ContentWithPic=a.ContentWithPic
                and Published_at=a.LastPublishTime and SyncGuid='{0}') from (select Nickname,ContentWithPic,max(Published_at)
                as LastPublishTime from [LR_QueryWeiboInfo] where PraiseTimeAgv>0 and SyncGuid='{0}' group by Nickname,ContentWithPic)
                a where {0}_FensiTemp.LikePer > 0
                and {0}_FensiTemp.Nickname=a.Nickname and [LR_QueryWeiboInfo].ContentWithPic=a.ContentWithPic 
                 and [LR_QueryWeiboInfo].SyncGuid='{0}'", _syncGuid));
            sqls.Add(string.Format(@"
                update [{0}_FensiTemp] set ContentQuality=1 where SyncGuid='{0}' and WeiboCount>=2 and  ContentQuality=0 and ((ForwardPer*100<=30 and (ContentPicLikeCountAgv+TrueFensiDays*2+IsReal+ForwardPer*100+DeviceCount*12/*+IsMobileUb*5*//*+ForwardPerWithRepeate*7*/+HasTaoBaoForward*10+IpNoSameCount*2)>=30) or
                                                                                (ForwardPer*100>30 and (ContentPicLikeCountAgv+TrueFensiDays*2+IsReal+30+DeviceCount*12/*+IsMobileUb*5*/+HasTaoBaoForward*10+IpNoSameCount*2)>=30))
                    "));
            // A second rule, only for rows with Verified<=0. Since DeviceCount is weighted by 12,
            // DeviceCount 1 alone gives 12, which passes the threshold of 8.
            sqls.Add(string.Format(@"
                update [{0}_FensiTemp] set ContentQuality=1 where SyncGuid='{0}' and WeiboCount>=2 and Verified<=0 and ContentQuality=0 and (TrueFensiDays+IsReal+DeviceCount*12+IsCredible*12)>=8
                    "));

            return sqls;
        }

        /// <summary>
        /// Builds a column list from the BestInteraction value of each PublicData.ConfigWeibo entry
        /// and runs one grouped select over the current sync's rows. If no entry gives a column
        /// name, no statement runs, but progress is still counted and the logged SQL is empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InsertQueryDataTable(DataAccessSqlite dac)
        {
            try
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                    _watchForEveryUpdate.Start();

                string bestInteraction = string.Empty;
                StringBuilder bestWeiboColumns = new StringBuilder();
                foreach (JObject jo in PublicData.ConfigWeibo)
                {
                    // The explicit cast of the JToken gives null when the key is missing, and such
                    // entries are skipped by the check below.
                    bestInteraction = (string)jo["BestInteraction"];
                    if (bestInteraction.IsNullOrEmpty() == true)
                    {
                        continue;
                    }
                    // Each name gets a trailing comma. Example: the values "A", "" and "B" build
                    // "A,B,".
                    bestWeiboColumns.AppendFormat(@"{0},", bestInteraction);
                }

                string bestWeiboCfg = bestWeiboColumns.ToString();
                // TrimEnd strips every trailing comma, turning "A,B," into "A,B", which is then
                // placed after IsMobileUb in the column list.
                if(bestWeiboCfg.EndsWith(",")==true)
                {
                    bestWeiboCfg = bestWeiboCfg.TrimEnd(',');
                }

                string sql = string.Empty;
                if (bestWeiboCfg.IsNullOrEmpty() == false)
                {
                    sql = string.Format(
                        @"select SyncGuid,Nickname,FensiNum,IDNum,WeiboNum,IsReal,IsCredible,IpNoSameCount,DeviceCount,
                        OftenResidence,TrueFensiDays,ContentQuality,AvgPublishCountByDay,IsMobileUb,{1},IpBind,IpRisk from [LR_QueryWeiboInfo]
                        where SyncGuid='{0}' group by Nickname order by WeiboCount"
                        , _syncGuid, bestWeiboCfg);

                    dac.ExecSql(sql);
                }

                // This step counts half a unit of progress, while the other steps count a full
                // unit.
                this.CalcProcess("3-0", 0.5, 1);

                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                {
                    _watchForEveryUpdate.Stop();
                    Loger.Debug("插入当前新用户的最佳互动列数据到筛选表：" + _watchForEveryUpdate.Elapsed.TotalSeconds + sql, "");
                }
            }
            catch (Exception ex)
            {
                Loger.ErrLog(ex, "插入当前新用户的最佳互动列数据到筛选表", "插入当前新用户的最佳互动列数据到筛选表异常, 请点击下方详情按钮参考解决方案~");
            }
            finally
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                    _watchForEveryUpdate.Reset();
            }
        }

        /// <summary>
        /// Creates the FensiTemp rows that UpdateTempTableField later updates; those statements
        /// only update existing rows, so they cannot add any.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InsertTempUpdateTable(DataAccessSqlite dac)
        {
            try
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                    _watchForEveryUpdate.Start();

                List<string> sqls = GetUpdateFensiInfoSqls();
                dac.ExecuteSqlTran(sqls);

                this.CalcProcess("3-0", 1, 1);

                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                {
                    StringBuilder sbSql = new StringBuilder();
                    foreach (var v in sqls)
                        sbSql.AppendFormat("执行数据操作：", v);

                    _watchForEveryUpdate.Stop();
                    Loger.Debug("插入微博内容更新的更新临时表：" + _watchForEveryUpdate.Elapsed.TotalSeconds + sbSql.ToString(), "");
                }
            }
            catch (Exception ex)
            {
                Loger.ErrLog(ex, "插入微博内容更新的更新临时表", "插入微博内容更新的更新临时表异常, 请点击下方详情按钮参考解决方案~");
            }
            finally
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                    _watchForEveryUpdate.Reset();
            }
        }

        /// <summary>
        /// Both statements fill every counter column with zero. The first adds one row with a null
        /// Nickname. The second adds one row for each LR_QueryWeiboInfo row of the current sync.
        /// REPLACE INTO in SQLite deletes any row that clashes on a unique constraint before
        /// inserting. So, given such a constraint, a rerun resets existing rows rather than adding
        /// a second copy.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<string> GetUpdateFensiInfoSqls()
        {
            List<string> sqls = new List<string>();

            sqls.Add(string.Format(
                @"Replace INTO [{0}_FensiTemp] (SyncGuid,Nickname,WeiboCount,FensiWeiboCount,FriendForward,FriendComment,FriendPraise,PraiseTimeAgv,BestInteraction) values ('{0}',null,0,0,0,0,0,0,0)"
                , _syncGuid));

            sqls.Add(string.Format(
                @"Replace INTO [{0}_FensiTemp] (SyncGuid,Nickname,WeiboCount,FensiWeiboCount,FriendForward,FriendComment,FriendPraise,PraiseTimeAgv,BestInteraction) select '{0}',Nickname,0,0,0,0,0,0,0
                from [LR_QueryWeiboInfo] WHERE SyncGuid='{0}'"
                , _syncGuid));

            return sqls;
        }

        /// <summary>
        /// Fills the current sync's ConcatData table with per-Nickname joined values. Like the
        /// other steps, it logs its own errors and resets its timer.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InsertConcatDataTable(DataAccessSqlite dac)
        {
            try
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                    _watchForEveryUpdate.Start();

                List<string> sqls = GetUpdateConcatDataSqls();
                dac.ExecuteSqlTran(sqls);

                this.CalcProcess("3-0", 1, 1);

                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                {
                    StringBuilder sbSql = new StringBuilder();
                    foreach (var v in sqls)
                        sbSql.AppendFormat("执行数据操作：", v);

                    _watchForEveryUpdate.Stop();
                    Loger.Debug("插入微博内容更新的垃圾数据表：" + _watchForEveryUpdate.Elapsed.TotalSeconds + sbSql.ToString(), "");
                }
            }
            catch (Exception ex)
            {
                Loger.ErrLog(ex, "插入微博内容更新的垃圾数据表", "插入微博内容更新的垃圾数据表异常, 请点击下方详情按钮参考解决方案~");
            }
            finally
            {
                if (PublicData.IsOpenEveryUpdateSqlAndWatch == true)
                    _watchForEveryUpdate.Reset();
            }
        }

        /// <summary>
        /// lastMonth and today hold the same value, the current local time in the given format.
        /// They fill the third and fourth columns of each inserted row.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private List<string> GetUpdateConcatDataSqls()
        {
            List<string> sqls = new List<string>();

            string lastMonth = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            string today = lastMonth;

            // The inner query turns each positive forwarding, comment or praise count into its own
            // row, with '0' in the other two columns. The outer group then joins the values for
            // each Nickname with commas through concat_group_distinct.
            sqls.Add(string.Format(
                    @"insert into [{0}_ConcatData] select NULL as ID,'{0}','{1}','{2}',a.Nickname,concat_group_distinct(a.FriendForward,'2018-11-22 20:01:00' , ',') FriendForward,
                    concat_group_distinct(a.FriendComment,'2018-11-22 20:01:00',',') FriendComment,concat_group_distinct(a.FriendPraise,'2018-11-22 20:01:00',',') FriendPraise from
                    (
                    SELECT Nickname ,ForwardingCount as FriendForward , '0' as FriendComment,'0' as FriendPraise FROM[LR_QueryWeiBoInfo] where SyncGuid='{0}' AND ForwardingCount > 0 UNION all
                         select Nickname, '0' as FriendForward, CommentCount as FriendComment, '0' as FriendPraise  FROM[LR_QueryWeiBoInfo] where SyncGuid='{0}' AND CommentCount > 0  union
                                         select Nickname, '0' as FriendForward,'0' as FriendComment,PraiseCount as FriendPraise FROM[LR_QueryWeiBoInfo] where SyncGuid='{0}' AND PraiseCount > 0
                                        ) a   group by a.Nickname
                    "
                    , _syncGuid, lastMonth, today));

            // Takes each forwarded post of the current sync and cuts its time to the minute with
            // substr(…,1,16), giving the form "YYYY-MM-DD HH:MM". It then joins content and time
            // for each Nickname with semicolons into the FriendForward column, and leaves the
            // comment and praise columns null.
            sqls.Add(string.Format(
                            @"insert into [{0}_ConcatData] select NULL as ID,'{0}','{1}','{2}',a.Nickname,concat_group_distinct(a.ContentWithPic,Published_at,';') as FriendForward,null as FriendComment,null as FriendPraise from
                            (SELECT Nickname , ContentWithPic, substr(Datetime(Published_at),1,16) AS Published_at FROM[LR_QueryWeiBoInfo] where SyncGuid='{0}' AND ForwardingCount > 0 order by Nickname,Published_at) as a where Nickname!=null
                            group by Nickname order by Nickname,a.Published_at desc
                        "
                    , _syncGuid, lastMonth, today));

            return sqls;
        }
    }
}
