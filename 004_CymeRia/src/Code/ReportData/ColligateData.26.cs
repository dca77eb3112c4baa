/*
 * Turns flat visitor records, held either as a list of Visitors objects or as DataTable rows with
 * matching column names, into report rows for time slots. The slots are minute indexes
 * (MinuteVisitors), calendar days (ThreadDateParam), and hours or ten-minute marks
 * (ThreadHourParam). Most methods work the same way: a LINQ query groups the records by a key and
 * computes, per group, a record count, a distinct count under a comparer, a stay-time sum, counts
 * of valid, home-page and closed-browser records, and a dynamic-column dictionary. A loop then
 * walks every slot in range, adding a default row where no group matches and a filled row where
 * one does. The DynamicCol list passed in is shared: the hour and day methods write its Value
 * fields and put those same objects into the output rows.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using CymeRia.Code.ReportModel;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 综合数据获取
    /// </summary>
    public partial class ColligateData
    {
        /// <summary>
        /// The constructor does nothing; all the methods below are static and read no instance
        /// state.
        /// </summary>
        public ColligateData()
        {
        }

        #region 按时间间隔获取一定时间段数据

        /// <summary>
        /// 传入的数据
        /// </summary>
        /// <param name="lstMinuteVisitor">按分钟统计的list,传入的数据</param>
        /// <param name="nBeginMinute">开始时间，该分钟</param>
        /// <param name="nEndMinute">结束时间，该分钟</param>
        /// <param name="dic">动态统计列</param>
        /// <returns>返回数据</returns>
        public static List<MinuteVisitors> GetDataByInterval(List<CymeRia.Code.ReportModel.Visitors> lstMinuteVisitor, int nBeginMinute, int nEndMinute, List<DynamicCol> dic)
        {
            //存储数据：新访人数，总访问人数，访问总时间，受访页面总量，搜索引擎访问总量
            //返回数据：系统访问时间，访问次数，新帐号数，总访问人数，新访问人数，总访问时间，总受访页面数，搜索引擎访问量，关闭浏览器数
            List<MinuteVisitors> lstMVs = new List<MinuteVisitors>();

            // Groups by the m_clientIP field, and the loop below matches each group key to a
            // minute index through int.Parse, so a record joins slot i only when its m_clientIP
            // text is the number i; a record with "5" lands in minute 5. ToList<dynamic> runs the
            // grouping once, and the loop reads the anonymous fields late-bound.
            List<dynamic> list = (from g in lstMinuteVisitor
                                  group g by g.m_clientIP into gg
                                  select new
                                  {
                                      cip = gg.Key,
                                      cnt = gg.Count(),
                                      distinctCnt = gg.Distinct(new ReportModel.VisitorCidComparer()).Count(),
                                      ptime = gg.Sum(g => g.m_pageStayTime),
                                      nVid = gg.ToList().FindAll(g => g.m_isValid == "1").Count(),
                                      visitHomePage = gg.ToList().FindAll(g => g.m_IsVisitHomePage == true).Count(),
                                      browseCloseNum = gg.ToList().FindAll(g => g.m_browseState == 2).Count(),

                                      lstCols = GroupForeach(gg, dic)
                                  }).ToList<dynamic>();

            // With no records the result is an empty list, not a run of default minutes; default
            // rows are only made for gaps when at least one group exists.
            if (list == null || list.Count < 1)
            {
                return lstMVs;
            }

            MinuteVisitors mv = null;

            // The range is half-open: begin 0 and end 60 yields 60 rows with indexes 0..59. If end
            // is not greater than begin, the list stays empty.
            for (int i = nBeginMinute; i < nEndMinute; ++i)
            {
                // Every group key is parsed again for each minute, and Find returns the first
                // match, so the search costs minutes × groups. A key that is not an integer makes
                // int.Parse throw a FormatException.
                dynamic first = list.Find((d) => int.Parse(d.cip) == i);

                if (null == first)
                {
                    // Gap minutes get a row reset by SetDefault, with only the minute index set
                    // afterwards.
                    mv = new MinuteVisitors();

                    mv.SetDefault();

                    mv.m_minuteIndex = (ushort)i;

                    lstMVs.Add(mv);
                    continue;
                }

                mv = new MinuteVisitors();

                mv.m_minuteIndex = (ushort)i;
                // Counts are narrowed to ushort. In the default unchecked context only the low 16
                // bits survive, so 70000 records would read as 4464.
                mv.m_iSystemVisitingMinute = (ushort)(first.cnt);                                       //系统访问时间（受访页面数量）
                mv.m_iSystemVisitorCount = (ushort)(first.distinctCnt);                                 //访问次数
                mv.m_iSystemNewUserCount = 0;                                                           //新帐号数
                // Visitor count and total user count both take the distinct count from
                // VisitorCidComparer; new users, visited pages and search-engine visits are fixed
                // at 0.
                mv.m_iSystemTotalUserCount = (ushort)(first.distinctCnt);                               //总访问人数（现在统计的真实访问人数）
                mv.m_iSystemNewVisitingMinute = (ushort)(first.nVid);                                   //新访问人数（有效访问人数）
                mv.m_iSytemTotalVisitingMinute = (ushort)first.ptime;                                   //总访问时间
                mv.m_iSystemTotalVisitedPage = 0;                                                       //总受访页面数
                mv.m_iSearchEngineVisitTimes = 0;                                                       //搜索引擎访问量
                mv.m_iCloseBrowserTimes = (ushort)first.browseCloseNum;                                   //关闭浏览器数   

                // The dictionary built for the group is cast back from dynamic; if GroupForeach
                // returns any other type, this throws InvalidCastException.
                Dictionary<string, int> lstCols = (Dictionary<string, int>)first.lstCols;

                // Adds exactly one entry per dic column, in dic order, so lstCol position j lines
                // up with dic[j]. A column name missing from this group's dictionary adds 0.
                // Counting keys gives the same answer as a key lookup.
                for (int j = 0; j < dic.Count; ++j)
                {
                    if (lstCols.Keys.Count(f => f == dic[j].Name) == 0)
                    {
                        mv.lstCol.Add(0);
                    }
                    else
                    {
                        mv.lstCol.Add(lstCols[dic[j].Name]);
                    }
                }

                lstMVs.Add(mv);
            }

            return lstMVs;
        }

        /// <summary>
        /// 传入的数据
        /// </summary>
        /// <param name="lstMinuteVisitor">按分钟统计的list,传入的数据</param>
        /// <param name="nBeginMinute">开始时间，该分钟</param>
        /// <param name="nEndMinute">结束时间，该分钟</param>
        /// <param name="dic">动态统计列</param>
        /// <returns>返回数据</returns>
        public static List<MinuteVisitors> GetDataByInterval(DataTable lstMinuteVisitor, int nBeginMinute, int nEndMinute, List<DynamicCol> dic)
        {
            // This is the DataTable form of the minute method above. It reads the columns by name,
            // and its counts skip rows whose m_clientIP converts to the string "0".
            List<MinuteVisitors> lstMVs = new List<MinuteVisitors>();

            // The query is deferred, never materialised. Each FirstOrDefault in the loop below
            // therefore reruns the grouping and every aggregate, including GroupDataTableForeach,
            // once per minute.
            var query =
                from IAR in lstMinuteVisitor.AsEnumerable()
                group IAR by new
                {
                    //按IP分组
                    client_IP = IAR["m_clientIP"]
                } into GroupById
                select new
                {
                    //IP
                    client_IP = GroupById.Key.client_IP,
                    //访问次数
                    count = GroupById.Count(r => Convert.ToString(r["m_clientIP"]) != "0"),
                    //访问页面数
                    distinctCount = GroupById.Distinct(new ReportModel.VisitorDataTableCidComparer()).Count(r => Convert.ToString(r["m_clientIP"]) != "0"),
                    sumCount = GroupById.Sum(p => Convert.ToInt32(p["m_pageStayTime"])),
                    //有效访问
                    nVid = GroupById.ToList<DataRow>().FindAll(g => g["m_isValid"].ToString() == "1").Count,
                    //访问首页
                    visitHomePage = GroupById.ToList<DataRow>().FindAll(g => Convert.ToBoolean(g["m_IsVisitHomePage"]) == true).Count,
                    //浏览器状态
                    browseState = GroupById.ToList<DataRow>().FindAll(g => Convert.ToInt32(g["m_browseState"]) == 2).Count,

                    lstCols = GroupDataTableForeach(GroupById, dic)
                };

            MinuteVisitors mv = null;

            // Unlike the list form, there is no early return. An empty table gives one default row
            // for every minute from nBeginMinute up to nEndMinute.
            for (int i = nBeginMinute; i < nEndMinute; ++i)
            {
                // Group keys are object column values converted with Convert.ToInt32; a row whose
                // m_clientIP is "7" fills minute 7. A key that can't be converted throws.
                var first = query.FirstOrDefault(d => Convert.ToInt32(d.client_IP) == i);

                if (first == null)
                {
                    mv = new MinuteVisitors();
                    mv.SetDefault();
                    mv.m_minuteIndex = (ushort)i;
                    lstMVs.Add(mv);
                    continue;
                }

                mv = new MinuteVisitors();

                mv.m_minuteIndex = (ushort)i;

                // The record count here excludes rows whose IP converts to "0". A group keyed "0"
                // therefore gives zeros when it matches minute 0.
                mv.m_iSystemVisitingMinute = (ushort)(first.count);                                       //系统访问时间（受访页面数量）

                mv.m_iSystemVisitorCount = (ushort)(first.distinctCount);                                 //访问次数
                mv.m_iSystemNewUserCount = 0;                                                            //新帐号数
                mv.m_iSystemTotalUserCount = (ushort)(first.distinctCount);                               //总访问人数（现在统计的真实访问人数）
                mv.m_iSystemNewVisitingMinute = (ushort)(first.nVid);                                     //新访问人数（有效访问人数）
                mv.m_iSytemTotalVisitingMinute = (ushort)(first.sumCount);                                 //总访问时间
                mv.m_iSystemTotalVisitedPage = 0;                          //总受访页面数
                mv.m_iSearchEngineVisitTimes = 0;                          //搜索引擎访问量
                mv.m_iCloseBrowserTimes = (ushort)(first.browseState);                                    //关闭浏览器数

                // Same mapping as the list form: one lstCol entry per dic column, 0 when the group
                // has no value for that name.
                for (int j = 0; j < dic.Count; ++j)
                {
                    if (first.lstCols.Keys.Count(f => f == dic[j].Name) == 0)
                    {
                        mv.lstCol.Add(0);
                        continue;
                    }

                    mv.lstCol.Add(first.lstCols[dic[j].Name]);
                }

                lstMVs.Add(mv);
            }


            return lstMVs;
        }

        #endregion

        #region 按小时获取一天的数据

        /// <summary>
        /// 传入的数据
        /// </summary>
        /// <param name="lstMinuteVisitor">按分钟统计的list,传入的数据</param>
        /// <param name="dic">动态统计列</param>
        /// <returns>返回数据</returns>
        public static List<ThreadHourParam> GetThreadHourParams(List<CymeRia.Code.ReportModel.Visitors> lstMinuteVisitor, List<DynamicCol> dic)
        {
            // Delegates to the overload that groups by hour and minute, passing 0 and 24 as the
            // range arguments.
            return GetThreadHourParams(lstMinuteVisitor, 0, 24, dic);
        }


        /// <summary>
        /// 传入的数据
        /// </summary>
        /// <param name="lstMinuteVisitor">按分钟统计的list,传入的数据</param>
        /// <param name="dic">动态统计列</param>
        /// <returns>返回数据</returns>
        public static List<ThreadHourParam> GetThreadHourParams(DataTable lstMinuteVisitor, List<DynamicCol> dic)
        {
            // Delegates to the DataTable hour-and-minute overload. There, 24 is the nEndMinute
            // loop bound, so with a ten-minute step the loop visits i = 0, 10 and 20.
            return GetThreadHourParams(lstMinuteVisitor, 0, 24, dic);
        }

        #endregion

        #region 按天获取数据

        /// <summary>
        /// 传入的数据
        /// </summary>
        /// <param name="lstMinuteVisitor">按分钟统计的list,传入的数据</param>
        /// <param name="dateTimeFrom">开始时间</param>
        /// <param name="dateTimeTo">结束时间</param>
        /// <param name="dic">动态统计列</param>
        /// <returns>返回数据</returns>
        public static List<ThreadDateParam> GetThreadDateTimes(List<CymeRia.Code.ReportModel.Visitors> lstMinuteVisitor, DateTime dateTimeFrom, DateTime dateTimeTo, List<DynamicCol> dic)
        {
            //存储数据：新访人数，总访问人数，访问总时间，受访页面总量，搜索引擎访问总量
            //返回数据：时间，系统访问时间，访问次数，新帐号数，总访问人数，新访问人数，总访问时间，总受访页面数，搜索引擎访问量，关闭浏览器数
            List<ThreadDateParam> lsTHPs = new List<ThreadDateParam>();

            // Groups by the calendar date of m_beginTime, so every record from one day falls into
            // one group whatever its time.
            List<dynamic> list = (from g in lstMinuteVisitor
                                  group g by new { g.m_beginTime.Date } into gg
                                  select new
                                  {
                                      date = gg.Key.Date,
                                      cnt = gg.Count(),
                                      distinctCnt = gg.Distinct(new ReportModel.VisitorCidComparer()).Count(),
                                      ptime = gg.Sum(g => g.m_pageStayTime),
                                      nVid = gg.ToList().FindAll(g => g.m_isValid == "1").Count(),
                                      visitHomePage = gg.ToList().FindAll(g => g.m_IsVisitHomePage == true).Count(),
                                      browseCloseNum = gg.ToList().FindAll(g => g.m_browseState == 2).Count(),

                                      lstCols = GroupForeach(gg, dic)
                                  }).ToList<dynamic>();


            // With no records, every day from dateTimeFrom to dateTimeTo inclusive gets a default
            // row carrying the full dic list; a From and To two days apart gives three rows.
            if (list == null || list.Count == 0)
            {
                ThreadDateParam thp = null;

                // Both ends are cut to midnight, so the loop steps whole days and includes the
                // last day even when dateTimeTo has a time part. A To earlier than From yields no
                // rows.
                for (DateTime i = dateTimeFrom.Date; i <= dateTimeTo.Date; i = i.AddDays(1))
                {
                    thp = new ThreadDateParam();

                    thp.SetDefault();
                    thp.date = i;
                    thp.cols = dic;

                    lsTHPs.Add(thp);
                }

                return lsTHPs;
            }

            dynamic first = null;

            for (DateTime i = dateTimeFrom.Date; i <= dateTimeTo.Date; i = i.AddDays(1))
            {
                // The key comes back boxed through dynamic. It is unboxed as DateTime? and
                // compared with Equals, which matches because both sides are midnight of the same
                // date.
                first = list.Find((d) => (d.date as DateTime?).Equals(i));

                if (null == first)
                {
                    ThreadDateParam thp = new ThreadDateParam();

                    thp.SetDefault();
                    thp.date = i;
                    thp.cols = dic;

                    lsTHPs.Add(thp);
                    continue;
                }

                // A matched day gets a fresh row. Day rows use the Hour-named fields of
                // ThreadDateParam for the same quantities that the minute rows hold.
                ThreadDateParam tuple = new ThreadDateParam();

                tuple.date = i;                                                                     //时间
                tuple.iSystemVisitingHour = (ushort)(first.cnt);                                      //系统访问时间（受访页面数量）
                tuple.iSystemVisitorCount = (ushort)(first.distinctCnt);                                   //访问次数
                tuple.iSystemNewUserCount = 0;                                                              //新帐号数
                tuple.iSystemTotalUserCount = (ushort)(first.distinctCnt);                                 //总访问人数（现在统计的真实访问人数）
                tuple.iSystemNewVisitingHour = (ushort)(first.nVid);                                      //新访问人数（有效访问人数）
                tuple.iSytemTotalVisitingHour = (ushort)first.ptime;                                    //总访问时间
                tuple.iSystemTotalVisitedPage = 0;                          //总受访页面数
                tuple.iSearchEngineVisitTimes = 0;                          //搜索引擎访问量
                tuple.iCloseBrowserTimes = (ushort)first.browseCloseNum;                                     //关闭浏览器数

                // The row's cols is emptied and rebuilt from only the dic columns this day's group
                // has values for. Absent names are skipped instead of being written as 0.
                tuple.cols.Clear();

                Dictionary<string, int> lstCols = (Dictionary<string, int>)first.lstCols;

                for (int j = 0; j < dic.Count; ++j)
                {
                    if (lstCols.Keys.Count(f => f == dic[j].Name) == 0)
                    {
                        continue;
                    }

                    // Writes Value onto the DynamicCol held in dic, as a string of the group's
                    // integer, then adds that object to the row.
                    dic[j].Value = lstCols[dic[j].Name].ToString();

                    tuple.cols.Add(dic[j]);
                }

                lsTHPs.Add(tuple);
            }



            return lsTHPs;
        }


        /// <summary>
        /// 传入的数据
        /// </summary>
        /// <param name="lstMinuteVisitor">按分钟统计的list,传入的数据</param>
        /// <param name="dic">动态统计列</param>
        /// <returns>返回数据</returns>
        public static List<ThreadDateParam> GetThreadDateTimes(DataTable lstMinuteVisitor, List<DynamicCol> dic)
        {
            //存储数据：新访人数，总访问人数，访问总时间，受访页面总量，搜索引擎访问总量
            //返回数据：时间，系统访问时间，访问次数，新帐号数，总访问人数，新访问人数，总访问时间，总受访页面数，搜索引擎访问量，关闭浏览器数
            List<ThreadDateParam> lsTHPs = new List<ThreadDateParam>();

            // Groups DataTable rows by the date of the m_begintime column. The query is deferred,
            // so each Min, Max and FirstOrDefault below runs it again.
            var query =
               from IAR in lstMinuteVisitor.AsEnumerable()
               group IAR by new
               {
                   //按时间分组
                   date = Convert.ToDateTime(IAR["m_begintime"]).Date
               } into GroupById
               select new
               {
                   date = GroupById.Key.date,
                   count = GroupById.Count(),
                   distinctCount = GroupById.Distinct(new CymeRia.Code.ReportModel.VisitorDataTableCidComparer()).Count(),
                   sumCount = GroupById.Sum(p => Convert.ToInt32(p["m_pageStayTime"])),
                   nVid = GroupById.ToList<DataRow>().FindAll(g => g["m_isValid"].ToString() == "1").Count,
                   visitHomePage = GroupById.ToList<DataRow>().FindAll(g => Convert.ToBoolean(g["m_IsVisitHomePage"]) == true).Count,
                   browseState = GroupById.ToList<DataRow>().FindAll(g => Convert.ToInt32(g["m_browseState"]) == 2).Count,

                   lstCols = GroupDataTableForeach(GroupById, dic)
               };

            if (query.Count() == 0)
            {
                ThreadDateParam thp = null;

                for (var i = query.Min(c => c.date).Date; i <= query.Max(c => c.date).Date; i = i.AddDays(1))
                {
                    thp = new ThreadDateParam();

                    thp.SetDefault();
                    thp.date = i;
                    thp.cols = dic;

                    lsTHPs.Add(thp);
                }

                return lsTHPs;
            }

            var tuple = new ThreadDateParam();

            // With no date parameters, the range runs from the earliest to the latest date
            // present, inclusive. Data on day 1 and day 4 gives four rows, with days 2 and 3 as
            // default rows holding the full dic list.
            for (var i = query.Min(c => c.date).Date; i <= query.Max(c => c.date).Date; i = i.AddDays(1))
            {
                // Both sides are midnight values from .Date, so == matches a group to its day
                // exactly.
                var first = query.FirstOrDefault(d => d.date == i);

                if (first == null)
                {
                    tuple = new ThreadDateParam();
                    tuple.SetDefault();
                    tuple.date = i;
                    tuple.cols = dic;

                    lsTHPs.Add(tuple);
                    continue;
                }
                tuple = new ThreadDateParam();

                tuple.date = i;                                             //日期
                tuple.iSystemVisitingHour = (ushort)(first.count);                                       //系统访问时间（受访页面数量）
                tuple.iSystemVisitorCount = (ushort)(first.distinctCount);                                   //访问次数
                tuple.iSystemNewUserCount = 0;                                                              //新帐号数
                tuple.iSystemTotalUserCount = (ushort)(first.distinctCount);                                 //总访问人数（现在统计的真实访问人数）
                tuple.iSystemNewVisitingHour = (ushort)(first.nVid);                                      //新访问人数（有效访问人数）
                tuple.iSytemTotalVisitingHour = (ushort)(first.sumCount);                                 //总访问时间
                tuple.iSystemTotalVisitedPage = 0;                          //总受访页面数
                tuple.iSearchEngineVisitTimes = 0;                          //搜索引擎访问量
                tuple.iCloseBrowserTimes = (ushort)(first.browseState);                                    //关闭浏览器数
                // new decimal() is 0m.
                tuple.nullNum = new decimal();   //空的统计使用

                tuple.cols.Clear();

                // Rebuilds cols with only the names this day has, writing each Value onto the
                // shared dic object as in the list form.
                for (int j = 0; j < dic.Count; ++j)
                {
                    if (first.lstCols.Keys.Count(f => f == dic[j].Name) == 0)
                    {
                        continue;
                    }

                    dic[j].Value = first.lstCols[dic[j].Name].ToString();
                    tuple.cols.Add(dic[j]);
                }
                lsTHPs.Add(tuple);
            }

            return lsTHPs;
        }

        #endregion

        #region 把每天的所有小时的数据计算成一行的数据

        /// <summary>
        /// 传入的数据
        /// </summary>
        /// <param name="lstMinuteVisitor">按分钟统计的list,传入的数据</param>
        /// <param name="dic">动态统计列</param>
        /// <returns>返回数据</returns>
        public static List<ThreadHourParam> GetThreadHourParams(List<List<CymeRia.Code.ReportModel.Visitors>> lstMinuteVisitor, List<DynamicCol> dic)
        {
            //存储数据：新访人数，总访问人数，访问总时间，受访页面总量，搜索引擎访问总量
            //返回数据：时间，系统访问时间，访问次数，新帐号数，总访问人数，新访问人数，总访问时间，总受访页面数，搜索引擎访问量，关闭浏览器数

            List<ThreadHourParam> lsTHPs = new List<ThreadHourParam>();

            // Flattens the inner lists and then groups by hour alone, so the same hour from
            // different lists merges: 9:05 in one list and 9:40 in another both count toward hour
            // 9.
            List<dynamic> list = (from l in lstMinuteVisitor
                                  from g in l
                                  group g by new { g.m_beginTime.Hour } into gg
                                  select new
                                  {
                                      hour = gg.Key.Hour,
                                      cnt = gg.Count(),
                                      distinctCnt = gg.Distinct(new ReportModel.VisitorCidComparer()).Count(),
                                      ptime = gg.Sum(g => g.m_pageStayTime),
                                      nVid = gg.ToList().FindAll(g => g.m_isValid == "1").Count(),
                                      visitHomePage = gg.ToList().FindAll(g => g.m_IsVisitHomePage == true).Count(),
                                      browseCloseNum = gg.ToList().FindAll(g => g.m_browseState == 2).Count(),

                                      lstCols = GroupForeach(gg, dic)
                                  }).ToList<dynamic>();

            // With no records, returns 24 default rows for hours 0..23, each carrying the full dic
            // list.
            if (null == list || list.Count == 0)
            {
                ThreadHourParam thp = null;

                for (int i = 0; i < 24; ++i)
                {
                    thp = new ThreadHourParam();

                    thp.SetDefault();
                    thp.nHour = (ushort)i;
                    thp.cols = dic;

                    lsTHPs.Add(thp);
                }

                return lsTHPs;
            }


            ThreadHourParam tuple = null;

            for (int i = 0; i < 24; ++i)
            {
                // The hour key is read through dynamic and cast to int. Hours run 0–23, so the
                // loop can reach every group.
                dynamic first = list.Find((d) => (int)d.hour == i);

                if (null == first)
                {
                    tuple = new ThreadHourParam();

                    tuple.SetDefault();
                    tuple.nHour = (ushort)i;
                    tuple.cols = dic;


                    lsTHPs.Add(tuple);
                    continue;
                }

                tuple = new ThreadHourParam();

                tuple.nHour = (ushort)i;
                // Fills the row from the group's aggregates, narrowed to ushort as in the other
                // methods.
                tuple.iSystemVisitingHour = (ushort)(first.cnt);                                      //系统访问时间（受访页面数量）
                tuple.iSystemVisitorCount = (ushort)(first.distinctCnt);                                   //访问次数
                tuple.iSystemNewUserCount = 0;                                                              //新帐号数
                tuple.iSystemTotalUserCount = (ushort)(first.distinctCnt);                                 //总访问人数（现在统计的真实访问人数）
                tuple.iSystemNewVisitingHour = (ushort)(first.nVid);                                      //新访问人数（有效访问人数）
                tuple.iSytemTotalVisitingHour = (ushort)first.ptime;                                    //总访问时间
                tuple.iSystemTotalVisitedPage = 0;                                                          //总受访页面数
                tuple.iSearchEngineVisitTimes = 0;                                                           //搜索引擎访问量
                tuple.iCloseBrowserTimes = (ushort)first.browseCloseNum;                                     //关闭浏览器数

                // Clears cols and refills it with only the dic columns present in this hour's
                // dictionary, writing each Value onto the shared dic object.
                tuple.cols.Clear();

                Dictionary<string, int> lstCols = (Dictionary<string, int>)first.lstCols;

                for (int j = 0; j < dic.Count; ++j)
                {
                    if (lstCols.Keys.Count(f => f == dic[j].Name) == 0)
                    {
                        continue;
                    }

                    dic[j].Value = lstCols[dic[j].Name].ToString();

                    tuple.cols.Add(dic[j]);
                }

                lsTHPs.Add(tuple);
            }

            return lsTHPs;
        }

        #endregion

        #region 按小时获取一天的数据For综合分析统计

        /// <summary>
        /// 传入的数据
        /// </summary>
        /// <param name="lstMinuteVisitor">按分钟统计的list,传入的数据</param>
        /// <param name="dic">动态统计列</param>
        /// <returns>返回数据</returns>
        public static List<ThreadHourParam> GetThreadHourParams(List<CymeRia.Code.ReportModel.Visitors> lstMinuteVisitor, int nBeginMinute, int nEndMinute, List<DynamicCol> dic)
        {
            //存储数据：新访人数，总访问人数，访问总时间，受访页面总量，搜索引擎访问总量
            //返回数据：时间，系统访问时间，访问次数，新帐号数，总访问人数，新访问人数，总访问时间，总受访页面数，搜索引擎访问量，关闭浏览器数

            List<ThreadHourParam> lsTHPs = new List<ThreadHourParam>();

            // Groups by the hour and minute of m_beginTime. The key is stored as a KeyValuePair of
            // hour to minute, so records from different days at the same clock minute merge.
            List<dynamic> list = (from g in lstMinuteVisitor
                                  group g by new { g.m_beginTime.Hour, g.m_beginTime.Minute } into gg
                                  select new
                                  {
                                      hourmin = new KeyValuePair<int, int>(gg.Key.Hour, gg.Key.Minute),
                                      cnt = gg.Count(),
                                      distinctCnt = gg.Distinct(new ReportModel.VisitorCidComparer()).Count(),
                                      ptime = gg.Sum(g => g.m_pageStayTime),
                                      nVid = gg.ToList().FindAll(g => g.m_isValid == "1").Count(),
                                      visitHomePage = gg.ToList().FindAll(g => g.m_IsVisitHomePage == true).Count(),
                                      browseCloseNum = gg.ToList().FindAll(g => g.m_browseState == 2).Count(),

                                      lstCols = GroupForeach(gg, dic)
                                  }).ToList<dynamic>();

            // With no records, returns a single default row at hour 0, not a full day of slots.
            if (list == null || list.Count < 1)
            {
                ThreadHourParam hp2 = new ThreadHourParam();

                hp2.SetDefault();
                hp2.nHour = (ushort)0;
                hp2.cols = dic;

                lsTHPs.Add(hp2);
                return lsTHPs;
            }

            // Builds 144 slot labels, 24 hours × minutes 0, 10, 20, 30, 40 and 50, written without
            // padding, such as "9:0" or "13:50".
            List<string> xdic = new List<string>();

            string m_strCompartMin = ":";
            for (int i = 0; i < 24; i++)
            {
                for (int j = 0; j <= 50; j = j + 10)
                {
                    xdic.Add((i.ToString() + m_strCompartMin + j.ToString()));
                }
            }

            // String order puts "10:0" before "9:0". Here the order only decides the order in
            // which default rows are added, and the final sort by hour reorders them.
            xdic.Sort(new Comparison<string>((p, q) => p.CompareTo(q)));

            // Labels of the groups present, in the same "hour:minute" format. Only groups whose
            // minute is 0, 10, …, 50 can equal a slot label: a 9:10 group fills slot "9:10", while
            // a 9:17 group matches no slot.
            List<string> list1 = (from g in list
                                    select ((KeyValuePair<int, int>)g.hourmin).Key.ToString() + m_strCompartMin + ((KeyValuePair<int, int>)g.hourmin).Value.ToString()).ToList<string>();

            list1.Sort(new Comparison<string>((p, q) => p.CompareTo(q)));



            // Each slot without a same-label group adds one default row for its hour. If groups
            // exist only at 9:10, hour 9 gets five default rows and the other hours get six each.
            foreach (string item in xdic)
            {
                if (list1.Contains(item))
                    continue;

                dynamic first;
                // Looks for any group in the slot's hour, taking the hour from the text before the
                // colon. Both branches below add a default row with the same hour, differing only
                // in where that hour value comes from.
                first = list.Where(p => p.hourmin.Key == Convert.ToInt32(item.Split(':')[0])).FirstOrDefault();

                if (null == first)
                {
                    ThreadHourParam hp2 = new ThreadHourParam();

                    hp2.SetDefault();
                    hp2.nHour = (ushort)int.Parse(item.Split(':')[0]);
                    hp2.cols = dic;

                    lsTHPs.Add(hp2);
                    continue;
                }

                ThreadHourParam hp = new ThreadHourParam();
                hp.SetDefault();
                hp.nHour = (ushort)first.hourmin.Key;
                hp.cols = dic;
                lsTHPs.Add(hp);
            }

            List<ThreadHourParam> thpList;

            // Adds one data row per hour-minute group, including minutes off the ten-minute grid.
            // Only nHour is set on these rows, not nMin, and their column list comes from
            // GetRightDict with the group dictionary and dic.
            thpList = (from d in list
                        select new ThreadHourParam()
                        {
                            nHour = (ushort)(d.hourmin.Key),
                            iSystemVisitingHour = (ushort)(d.cnt),                                //系统访问时间（受访页面数量）
                            iSystemVisitorCount = (ushort)(d.distinctCnt),                              //访问次数
                            iSystemNewUserCount = 0,                                                              //新帐号数
                            iSystemTotalUserCount = (ushort)(d.distinctCnt),                             //总访问人数（现在统计的真实访问人数）
                            iSystemNewVisitingHour = (ushort)(d.nVid),                                  //新访问人数（有效访问人数）
                            iSytemTotalVisitingHour = (ushort)d.ptime,                                      //总访问时间
                            iSystemTotalVisitedPage = 0,                                                          //总受访页面数
                            iSearchEngineVisitTimes = 0,                                                           //搜索引擎访问量
                            iCloseBrowserTimes = (ushort)d.browseCloseNum,                                     //关闭浏览器数

                            nullNum = new decimal(),   //空的统计使用
                            cols = GetRightDict(d.lstCols, dic)
                        }).ToList<ThreadHourParam>();


            lsTHPs.AddRange(thpList);
            // Merges the default and data rows by hour. List.Sort is not stable, so rows that
            // share an hour have no set order among themselves.
            lsTHPs.Sort((d1, d2) => d1.nHour.CompareTo(d2.nHour));


            return lsTHPs;
        }

        /// <summary>
        /// 传入的数据
        /// </summary>
        /// <param name="lstMinuteVisitor">按分钟统计的list,传入的数据</param>
        /// <param name="dic">动态统计列</param>
        /// <returns>返回数据</returns>
        public static List<ThreadHourParam> GetThreadHourParams(DataTable lstMinuteVisitor, int nBeginMinute, int nEndMinute, List<DynamicCol> dic)
        {
            //存储数据：新访人数，总访问人数，访问总时间，受访页面总量，搜索引擎访问总量
            //返回数据：时间，系统访问时间，访问次数，新帐号数，总访问人数，新访问人数，总访问时间，总受访页面数，搜索引擎访问量，关闭浏览器数
            List<ThreadHourParam> lsTHPs = new List<ThreadHourParam>();

            // Groups by the full begin DateTime, seconds included, so rows at the same minute but
            // different seconds form separate groups; hour and minute are then taken from each
            // key. The query is deferred and rerun on every FirstOrDefault.
            var query =
               from IAR in lstMinuteVisitor.AsEnumerable()
               group IAR by new
               {
                   //按时间分组
                   time = Convert.ToDateTime(IAR["m_begintime"])
               } into GroupById
               select new
               {
                   hour = GroupById.Key.time.Hour,
                   minute = GroupById.Key.time.Minute,
                   count = GroupById.Count(),
                   distinctCount = GroupById.Distinct(new CymeRia.Code.ReportModel.VisitorDataTableCidComparer()).Count(),
                   sumCount = GroupById.Sum(p => Convert.ToInt32(p["m_pageStayTime"])),
                   nVid = GroupById.ToList<DataRow>().FindAll(g => g["m_isValid"].ToString() == "1").Count(),
                   visitHomePage = GroupById.ToList<DataRow>().FindAll(g => Convert.ToBoolean(g["m_IsVisitHomePage"]) == true).Count(),
                   browseState = GroupById.ToList<DataRow>().FindAll(g => Convert.ToInt32(g["m_browseState"]) == 2).Count(),

                   lstCols = GroupDataTableForeach(GroupById, dic)
               };

            if (query.Count() == 0)
            {
                ThreadHourParam thp = null;

                DataRow row = lstMinuteVisitor.Rows[0];

                DateTime dt = Convert.ToDateTime(row["m_begintime"]);

                thp = new ThreadHourParam();

                thp.SetDefault();
                thp.nHour = (ushort)dt.Hour;
                thp.nMin = (ushort)dt.Minute;
                thp.cols = dic;

                lsTHPs.Add(thp);

                return lsTHPs;
            }

            ThreadHourParam tuple = new ThreadHourParam();

            // Steps through i = 0, 10, 20 … below nEndMinute and matches a group only by its
            // minute field in any hour, taking the first such group. Values of i from 60 up can
            // never match, since minutes run 0–59.
            for (int i = 0; i < nEndMinute; i = i + 10)
            {
                var first = query.FirstOrDefault(d => d.minute == i);

                if (first == null)
                {
                    tuple = new ThreadHourParam();
                    tuple.SetDefault();
                    // A gap slot's offset is split into hour and minute: i = 70 gives hour 1,
                    // minute 10.
                    tuple.nHour = (ushort)(i / 60);
                    tuple.nMin = (ushort)(i % 60);
                    tuple.cols = dic;

                    lsTHPs.Add(tuple);
                    continue;
                }

                tuple = new ThreadHourParam();

                tuple.nHour = (ushort)i;                                                               //小时
                // Fills counts from the group found for this minute, narrowed to ushort.
                tuple.iSystemVisitingHour = (ushort)(first.count);                                     //系统访问时间（受访页面数量）
                tuple.iSystemVisitorCount = (ushort)(first.distinctCount);                             //访问次数
                tuple.iSystemNewUserCount = 0;                                                         //新帐号数
                tuple.iSystemTotalUserCount = (ushort)(first.distinctCount);                           //总访问人数（现在统计的真实访问人数）
                tuple.iSystemNewVisitingHour = (ushort)(first.nVid);                                   //新访问人数（有效访问人数）
                tuple.iSytemTotalVisitingHour = (ushort)(first.sumCount);                              //总访问时间
                tuple.iSystemTotalVisitedPage = 0;                          //总受访页面数
                tuple.iSearchEngineVisitTimes = 0;                          //搜索引擎访问量
                tuple.iCloseBrowserTimes = (ushort)(first.browseState);                                //关闭浏览器数
                tuple.nullNum = new decimal();                                                         //空的统计使用

                tuple.cols.Clear();

                // Rebuilds cols from the dic columns present in this group, writing Value onto
                // each shared dic object before adding it.
                for (int j = 0; j < dic.Count; ++j)
                {
                    if (first.lstCols.Keys.Count(f => f == dic[j].Name) == 0)
                    {
                        continue;
                    }

                    dic[j].Value = first.lstCols[dic[j].Name].ToString();

                    tuple.cols.Add(dic[j]);
                }

                lsTHPs.Add(tuple);
            }

            return lsTHPs;
        }

        #endregion
    }
}
