/*
 * Builds the summary rows of a visitor and chat report from the records in cl.temp_chatdatalist,
 * sliced by department, domain, source, operator, operator and hour, IP, day, week, month and hour
 * of day. Each export groups the records by its key and fills one row per group. A row holds the
 * record count, the summed request and success counts, their difference as invitecount, and a
 * per-visitor occurrence map from GetURIOpenPage; some exports also count talks and campaign
 * visits. The day, week and month exports walk the calendar between cl.dtstart and cl.dtend and
 * look up the matching group for each period. Operator names come from the db dataset: an
 * Operators row gives a servertype, which is parsed as an integer and looked up in Serverkind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using CymeRia.Code.ReportModel;

namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        /// <summary>
        /// Shared report source. Every export reads its records (temp_chatdatalist), its operator
        /// table (temp) or its date range (dtstart, dtend) from this instance, so its contents at
        /// call time decide every result.
        /// </summary>
        public Colligate cl = new Colligate();

        /// <summary>
        /// Max and Min pass cl.max and cl.min through unchanged.
        /// </summary>
        public DateTime Max
        {
            get{
                return cl.max;
            }
        }

        public DateTime Min
        {
            get
            {
                return cl.min;
            }
        }


         /// <summary>
        /// 按部门导出
        /// </summary>
        /// <returns></returns>
        internal List<IntegratedDepartment> ExportByDepartment()
        {
            List<IntegratedDepartment> list = new List<IntegratedDepartment>();
            // Groups by GetVisitorsDepartment. Records with no Visits, or with none of dpmaddress,
            // keyword and arrivalkind set, fall together into the "" group.
            var groups = from v in cl.temp_chatdatalist
                         group v by GetVisitorsDepartment(v) into g
                         select new { key = g.Key, value = g };
            int index = 0;
            foreach (var g in groups)
            {
                IntegratedDepartment id = new IntegratedDepartment();
                // index is 1-based and follows the order of the groups, which LINQ to Objects
                // yields in order of each key's first appearance in temp_chatdatalist.
                id.index = ++index;
                id.department = g.key;
                id.visitorcount = g.value.Count();
                int requestcount = g.value.Sum(v => v.Visitors.requestcount);
                int successcount = g.value.Sum(v => v.Visitors.successcount);
                id.requestcount = requestcount;
                id.successcount = successcount;
                // invitecount is derived: 7 requests and 4 successes give 3. It goes negative if
                // successes exceed requests.
                id.invitecount = requestcount - successcount;
                // In this export talkcount and cpv are fixed at zero.
                id.talkcount = 0;
                id.cpv = 0;
                // turneffect maps each vid to how many records of this group carry it; see
                // GetURIOpenPage.
                id.turneffect = GetURIOpenPage(g.value.Select(v => v.Visitors.vid).ToList());
                list.Add(id);
            }
            return list;

        }

        /// <summary>
        /// 按访客统计记录数
        /// </summary>
        /// <param name="listvisitorid"></param>
        /// <returns></returns>
        private Dictionary<int, int> GetURIOpenPage(List<int> listvisitorid)
        {
            // Counts occurrences per visitor id: [5, 5, 9] gives {5: 2, 9: 1}, and an empty list
            // gives an empty dictionary. The keys come from GroupBy, so they are unique and
            // ToDictionary cannot meet a duplicate.
            return listvisitorid.GroupBy(v => v).ToDictionary(k => k.Key, k => k.Count());
        }

        /// <summary>
        /// 按域名导出
        /// </summary>
        /// <returns></returns>
        internal List<IntegratedDomain> ExportByDomain()
        {
            List<IntegratedDomain> list = new List<IntegratedDomain>();
            // Groups by GetVisitorsDomain, which is Visits.searchurl as is, and records without
            // one share the "" group. Rows are otherwise built as in ExportByDepartment, with
            // talkcount and cpv at zero.
            var groups = from v in cl.temp_chatdatalist
                         group v by GetVisitorsDomain(v) into g
                         select new { key = g.Key, value = g };
            int index = 0;
            foreach (var o in groups)
            {
                IntegratedDomain id = new IntegratedDomain();
                id.index = ++index;
                id.domain = o.key;
                id.visitorcount = o.value.Count();

                int requestcount = o.value.Sum(v => v.Visitors.requestcount);
                int successcount = o.value.Sum(v => v.Visitors.successcount);
                id.requestcount = requestcount;
                id.successcount = successcount;
                id.invitecount = requestcount - successcount;
                id.talkcount = 0;
                id.cpv = 0;
                id.turneffect = GetURIOpenPage(o.value.Select(v => v.Visitors.vid).ToList());
                list.Add(id);
            }
            return list;
        }
        /// <summary>
        /// 按访问来源导出
        /// </summary>
        /// <param name="IsCampaigns"></param>
        /// <returns></returns>
        internal List<IntegratedSource> ExportBySource(bool IsCampaigns)
        {
            List<IntegratedSource> list = new List<IntegratedSource>();
            // The key combines referer, campaign name and campaign flag. One referer can therefore
            // yield several rows when it carries different campaign names or flags.
            var groups = from v in cl.temp_chatdatalist
                         group v by new { source = v.Visits.referer, campaignsname = v.Visits.campaignsname, IsCampaigns = v.Visits.iscampaigns } into g
                         select new { key = g.Key, value = g };
            // The filter applies to the groups after grouping and runs lazily in the foreach. With
            // true, only groups whose flag is true are kept; with false, groups whose flag is
            // false or null are kept.
            if (IsCampaigns == true)
            {
                groups = groups.Where(v => v.key.IsCampaigns == true);
            }
            else
            {
                groups = groups.Where(v => v.key.IsCampaigns == false || v.key.IsCampaigns == null);
            }
            int index = 0;
            foreach (var o in groups)
            {
                IntegratedSource id = new IntegratedSource();
                id.index = ++index;
                // isCampaigns copies the parameter, which after the filter agrees with the group's
                // flag.
                id.isCampaigns = IsCampaigns;
                id.source = o.key.source;
                id.campaignsname = o.key.campaignsname;
                id.visitorcount = o.value.Count();

                int requestcount = o.value.Sum(v => v.Visitors.requestcount);
                int successcount = o.value.Sum(v => v.Visitors.successcount);
                id.requestcount = requestcount;
                id.successcount = successcount;
                id.invitecount = requestcount - successcount;
                id.talkcount = 0;
                id.cpv = 0;
                id.turneffect = GetURIOpenPage(o.value.Select(v => v.Visitors.vid).ToList());
                list.Add(id);
            }
            return list;
        }


        /// <summary>
        /// 按操作员时间导出
        /// </summary>
        /// <returns></returns>
        internal Dictionary<string, List<IntegratedOperatorsTime>> ExportByOperatorsTime()
        {
            // Each row of cl.temp must have id, operatorid and url columns. Every row yields an
            // hourly breakdown, which is merged into the result under the operator's Serverkind
            // name.
            DataTable dtOperator = this.cl.temp;
            Dictionary<string, List<IntegratedOperatorsTime>> list = new Dictionary<string, List<IntegratedOperatorsTime>>();
            DataRow[] drs = dtOperator.Select();
            foreach (DataRow d in drs)
            {
                // index restarts for each operator row. When two rows share a name, the merged
                // list therefore repeats index values.
                int index = 0;
                // A non-empty value from GetOperatorsNameByNO must be integer text, because
                // Convert.ToInt32 throws FormatException otherwise. When no Operators row or no
                // Serverkind row matches, name stays "" and the rows collect under the "" key.
                string a = GetOperatorsNameByNO(d["id"].ToString().Trim());
                string name = "";
                if (a != "")
                {
                    OperatorsDS1.ServerkindRow sr = db.Serverkind.FindByid(Convert.ToInt32(a));
                    if (sr != null) name = sr.name;
                }
                // A record belongs to this operator if its Messages.SID equals the row's trimmed
                // id, or its Messages.id equals the row's trimmed operatorid. The record side is
                // compared without trimming.
                var glist = from v in cl.temp_chatdatalist
                            where (v.Messages.SID == d["id"].ToString().Trim()) || (v.Messages.id == d["operatorid"].ToString().Trim())
                            select v;

                // Drops records whose Visits.referer equals the row's trimmed url, so visits
                // referred from that url are left out of this operator's hours.
                glist = glist.Where(v => v.Visits.referer != d["url"].ToString().Trim());
                // Buckets by calendar date plus hour of Messages.time; the time exports below use
                // Visitors.visittime instead. So 09:10 and 09:50 on one day share a row, while
                // 09:50 on the next day gets its own.
                var groups = from v in glist
                             let dt = v.Messages.time
                             group v by new { date = dt.Date, Hour = dt.Hour } into g
                             select new { key = g.Key, value = g };
                List<IntegratedOperatorsTime> itlist = new List<IntegratedOperatorsTime>();
                foreach (var o in groups)
                {
                    IntegratedOperatorsTime id = new IntegratedOperatorsTime();
                    id.index = ++index;
                    id.sdate = o.key.date;
                    id.nTimeHour = o.key.Hour;
                    id.name = name;
                    id.sid = d["id"].ToString().Trim();


                    // Sub-grouping by vid leaves the totals unchanged: summing the per-visitor
                    // sums equals summing the group directly.
                    var groupsvd = from v in o.value
                                   group v by v.Visitors.vid into vdg
                                   select new { key = vdg.Key, value = vdg };


                    int requestcount = groupsvd.Sum(v => v.value.Sum(c => c.Visitors.requestcount));
                    int successcount = groupsvd.Sum(v => v.value.Sum(c => c.Visitors.successcount));

                    id.requestcount = requestcount;
                    id.successcount = successcount;
                    id.invitecount = requestcount - successcount;
                    // visitorcount counts records, not distinct visitors. The distinct visitors
                    // are the keys of turneffect.
                    id.visitorcount = o.value.Count();
                    // Here cpv counts records whose Visits.Campaigns is non-null. The day, week,
                    // month and hour exports test iscampaigns instead.
                    id.cpv = o.value.Where(c => c.Visits.Campaigns != null).Count();
                    id.turneffect = GetURIOpenPage(o.value.Select(v => v.Visitors.vid).ToList());
                    itlist.Add(id);
                }
                // A name already present appends to its list, and a new name starts one. Calling
                // Add with an existing key would throw.
                if (list.Keys.Contains(name))
                {
                    list[name].AddRange(itlist);
                }
                else
                {
                    list.Add(name, itlist);
                }

            }
            return list;
        }
        /// <summary>
        /// 按操作员导出
        /// </summary>
        /// <returns></returns>
        internal List<IntegratedArea> ExportByOperators()
        {
            List<IntegratedArea> list = new List<IntegratedArea>();
            // Groups by Messages.oid. The key goes straight to GetOperatorsNameByNO, and the
            // Serverkind name found becomes area, or "" when either lookup finds nothing. Distinct
            // oid values that map to the same Serverkind produce separate rows with the same area.
            var dtOperator = from v in cl.temp_chatdatalist
                             group v by v.Messages.oid into g
                             select g;
            int index = 0;
            foreach (var d in dtOperator)
            {
                IntegratedArea id = new IntegratedArea();
                id.index = ++index;
                string sName = GetOperatorsNameByNO(d.Key);
                string name = "";
                if (sName != "")
                {
                    OperatorsDS1.ServerkindRow sr = db.Serverkind.FindByid(Convert.ToInt32(sName));
                    if (sr != null)
                        name = sr.name;
                }
                id.area = name;

                int requestcount = d.Sum(v => v.Visitors.requestcount);
                int successcount = d.Sum(v => v.Visitors.successcount);
                id.requestcount = requestcount;
                id.successcount = successcount;
                id.invitecount = requestcount - successcount;
                id.visitorcount = d.Count();
                // cpv adds one for each record with a non-null Visits.Campaigns. talkcount is not
                // set in this export.
                id.cpv = d.Sum(v => v.Visits.Campaigns == null ? 0 : 1);
                id.turneffect = GetURIOpenPage(d.Select(v => v.Visitors.vid).ToList());
                list.Add(id);
            }

            return list;
        }
        /// <summary>
        /// 按IP导出
        /// </summary>
        /// <returns></returns>
        internal List<IntegratedArea> ExportByIP()
        {
            List<IntegratedArea> list = new List<IntegratedArea>();
            // Produces one row per distinct Visits.ip, with the ip text itself as area.
            var groups = from v in cl.temp_chatdatalist
                         group v by v.Visits.ip into g
                         select new { key = g.Key, value = g };
            int index = 0;
            foreach (var g in groups)
            {
                IntegratedArea id = new IntegratedArea();
                id.index = ++index;
                id.area = g.key;
                id.visitorcount = g.value.Count();
                int requestcount = g.value.Sum(v => v.Visitors.requestcount);
                int successcount = g.value.Sum(v => v.Visitors.successcount);
                id.requestcount = requestcount;
                id.successcount = successcount;
                id.invitecount = requestcount - successcount;
                id.talkcount =0;
                // Summing a constant 0 always gives cpv 0, just as talkcount is fixed at 0 above.
                id.cpv = g.value.Sum(v =>0);
                id.turneffect = GetURIOpenPage(g.value.Select(v => v.Visitors.vid).ToList());
                list.Add(id);
            }
            return list;
        }
        /// <summary>
        /// 按天统计
        /// </summary>
        /// <returns></returns>
        internal List<IntegratedDayTime> ExportByDay()
        {
            // The ToString and Convert round trip drops the time of day. The swap that follows
            // lets cl.dtstart and cl.dtend come in either order.
            DateTime dtOne = Convert.ToDateTime(cl.dtstart.ToString("yyyy-MM-dd"));
            DateTime dtTwo = Convert.ToDateTime(cl.dtend.ToString("yyyy-MM-dd"));
            if (dtOne > dtTwo)
            {
                DateTime temp = dtOne;
                dtOne = dtTwo;
                dtTwo = temp;
            }
            // GetDays returns every date from dtOne through dtTwo inclusive, so the loop makes one
            // row per calendar day.
            List<DateTime> days = GetDays(dtOne, dtTwo);
            // groups is a deferred query keyed by the date of visittime. Records dated outside the
            // range are never looked up, so they never appear.
            var groups = from v in cl.temp_chatdatalist
                         let dt = v.Visitors.visittime
                         group v by new { date = dt.Date } into g
                         select new { key = g.Key, value = g };
            List<IntegratedDayTime> list = new List<IntegratedDayTime>();
            foreach (var d in days)
            {
                IntegratedDayTime id = new IntegratedDayTime();
                id.turneffect = new Dictionary<int, int>();
                id.listCid = new List<string>();
                id.sdate = d;
                var group = groups.Where(v => v.key.date == d).FirstOrDefault();
                // A day with no records still gets a row, with empty turneffect and listCid and
                // every other field at its default. ExportByWeek and ExportByMonth differ here:
                // they skip empty periods.
                if (group == null)
                {
                    list.Add(id);
                    continue;
                }
                else
                {
                    var g = group.value;
                    id.visitorcount = g.Count();

                    int requestcount = g.Sum(v => v.Visitors.requestcount);
                    int successcount = g.Sum(v => v.Visitors.successcount);
                    id.requestcount = requestcount;
                    id.successcount = successcount;
                    id.invitecount = requestcount - successcount;
                    // listCid keeps every non-null, non-empty cid in record order, duplicates
                    // included.
                    id.listCid = g.Where(v => v.Visitors.cid != null && v.Visitors.cid != "").Select(f => f.Visitors.cid).ToList();
                    // talkcount counts records that have a Talks entry whose CID is non-null and
                    // not blank after trimming.
                    id.talkcount = g.Sum(v => {
                        if (v.Talks != null)
                        {
                            if (v.Talks.CID != null && v.Talks.CID.Trim() != "")
                            {
                                return 1;
                            }
                            else
                            {
                                return 0;
                            }
                        }
                        else
                            return 0;
                    });
                    // cpv counts records whose Visits.iscampaigns is true.
                    id.cpv = g.Where(v=>v.Visits.iscampaigns==true).Count();
                    Dictionary<int, int> turneffect = GetURIOpenPage(g.Select(v => v.Visitors.vid).ToList());
                    id.turneffect = turneffect;
                    list.Add(id);
                }
            }

            return list;
        }
        /// <summary>
        /// 按周统计
        /// </summary>
        /// <returns></returns>
        internal List<IntegratedDayTime> ExportByWeek()
        {
            DateTime dtOne = Convert.ToDateTime(cl.dtstart.ToString("yyyy-MM-dd"));
            DateTime dtTwo = Convert.ToDateTime(cl.dtend.ToString("yyyy-MM-dd"));
            if (dtOne > dtTwo)
            {
                DateTime temp = dtOne;
                dtOne = dtTwo;
                dtTwo = temp;
            }
            List<DateTime> days = GetDays(dtOne, dtTwo);
            // Records are keyed by the Monday that starts their week (GetWeek). The loop, however,
            // walks every day of the range, so only days that fall on a Monday can find a group.
            var groups = from v in cl.temp_chatdatalist
                         let dt = v.Visitors.visittime
                         group v by new { date = GetWeek(dt) } into g
                         select new { key = g.Key, value = g };
            List<IntegratedDayTime> list = new List<IntegratedDayTime>();
            foreach (var d in days)
            {
                IntegratedDayTime id = new IntegratedDayTime();
                id.turneffect = new Dictionary<int, int>();
                id.listCid = new List<string>();
                id.sdate = d;
                // Take a range from a Wednesday to the following Tuesday. The only Monday in it is
                // the sixth day. Records from the first Wednesday through Sunday are keyed to the
                // Monday before the range, so they produce no row.
                var group = groups.Where(v => v.key.date == d).FirstOrDefault();
                // Days without a matching week group are skipped. The list thus holds one row per
                // found week that has records, with sdate set to its Monday.
                if (group == null) continue;
                var g = group.value;
                id.visitorcount = g.Count();
                int requestcount = g.Sum(v => v.Visitors.requestcount);
                int successcount = g.Sum(v => v.Visitors.successcount);
                id.requestcount = requestcount;
                id.successcount = successcount;
                id.invitecount = requestcount - successcount;
                id.listCid = g.Where(v => v.Visitors.cid != null && v.Visitors.cid != "").Select(f => f.Visitors.cid).ToList();
                id.talkcount = g.Sum(v =>
                {
                    if (v.Talks != null)
                    {
                        if (v.Talks.CID != null && v.Talks.CID.Trim() != "")
                        {
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else
                        return 0;
                });
                id.cpv = g.Where(v => v.Visits.iscampaigns == true).Count();
                id.turneffect = GetURIOpenPage(g.Select(v => v.Visitors.vid).ToList());
                list.Add(id);
            }

            return list;
        }
        /// <summary>
        /// 按月统计
        /// </summary>
        /// <returns></returns>
        internal List<IntegratedDayTime> ExportByMonth()
        {
            DateTime dtOne = Convert.ToDateTime(cl.dtstart.ToString("yyyy-MM-dd"));
            DateTime dtTwo = Convert.ToDateTime(cl.dtend.ToString("yyyy-MM-dd"));
            if (dtOne > dtTwo)
            {
                DateTime temp = dtOne;
                dtOne = dtTwo;
                dtTwo = temp;
            }
            // GetMonths yields the first day of each month the range touches.
            List<DateTime> days = GetMonths(dtOne, dtTwo);
            // Months are keyed by "yyyy-MM" text and matched against the same format of each month
            // start. Every record in a month of the range therefore lands in that month's row,
            // whatever its day.
            var groups = from v in cl.temp_chatdatalist
                         let dt = v.Visitors.visittime
                         group v by new { date =  dt.ToString("yyyy-MM")} into g
                         select new { key = g.Key, value = g };
            List<IntegratedDayTime> list = new List<IntegratedDayTime>();
            foreach (var d in days)
            {
                IntegratedDayTime id = new IntegratedDayTime();
                id.turneffect = new Dictionary<int, int>();
                id.listCid = new List<string>();
                id.sdate = d;
                var group = groups.Where(v => v.key.date == d.ToString("yyyy-MM")).FirstOrDefault();
                // Months without records produce no row.
                if (group == null) continue;
                var g = group.value;
                id.visitorcount = g.Count();
                int requestcount = g.Sum(v => v.Visitors.requestcount);
                int successcount = g.Sum(v => v.Visitors.successcount);
                id.requestcount = requestcount;
                id.successcount = successcount;
                id.invitecount = requestcount - successcount;
                id.listCid = g.Where(v => v.Visitors.cid != null && v.Visitors.cid != "").Select(f => f.Visitors.cid).ToList();
                id.talkcount = g.Sum(v =>
                {
                    if (v.Talks != null)
                    {
                        if (v.Talks.CID != null && v.Talks.CID.Trim() != "")
                        {
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else
                        return 0;
                });
                id.cpv = g.Where(v => v.Visits.iscampaigns == true).Count();
                id.turneffect = GetURIOpenPage(g.Select(v => v.Visitors.vid).ToList());
                list.Add(id);
            }

            return list;
        }
        /// <summary>
        /// 按小时统计
        /// </summary>
        /// <returns></returns>
        internal List<IntegratedTime> ExportByTime()
        {
            List<IntegratedTime> list = new List<IntegratedTime>();
            // Buckets by the hour of Visitors.visittime across all dates, so 14:05 on one day and
            // 14:40 on another share a row.
            var groups = from v in cl.temp_chatdatalist
                         let dt = v.Visitors.visittime
                         group v by new { Hour = dt.Hour } into g
                         select new { key = g.Key, value = g };
            foreach (var g in groups)
            {
                IntegratedTime it = new IntegratedTime();
                // Here sdate holds the hour number, not a date. The fill loop and the final sort
                // both rely on that.
                it.sdate = g.key.Hour;
                it.nTimeHour = g.key.Hour;
                it.subName = GetTimeHourMessage(g.key.Hour);
                var value = g.value;
                it.visitorcount = value.Count();
                int requestcount = value.Sum(v => v.Visitors.requestcount);
                int successcount = value.Sum(v => v.Visitors.successcount);
                it.requestcount = requestcount;
                it.successcount = successcount;
                it.invitecount = requestcount - successcount;
                it.talkcount = value.Sum(v =>
                {
                    if (v.Talks != null)
                    {
                        if (v.Talks.CID != null && v.Talks.CID.Trim() != "")
                        {
                            return 1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                    else
                        return 0;
                });
                it.cpv = value.Where(v => v.Visits.iscampaigns == true).Count();
                it.turneffect = GetURIOpenPage(value.Select(v => v.Visitors.vid).ToList());
                list.Add(it);
            }
            // Adds a placeholder for each hour from 0 to 23 that has no records, setting only
            // sdate, nTimeHour and subName. The grouped hours are distinct and lie within 0 to 23,
            // so the result always has exactly 24 rows.
            int i = 0;
            while (i <= 23)
            {
                if (!list.Where(v => v.sdate == i).Any())
                {
                    IntegratedTime it = new IntegratedTime();
                    it.sdate = i;
                    it.nTimeHour = i;
                    it.subName = GetTimeHourMessage(i);
                    list.Add(it);
                }
                ++i;
            }
            // Sorting by hour interleaves the grouped rows and the placeholders into 0 to 23
            // order.
            return list.OrderBy(v => v.sdate).ToList();
        }

        /// <summary>
        /// Labels an hour without zero padding: 9 gives "9:00 ~ 10:00", and 23 gives "23:00 ~
        /// 23:59" instead of running to 24:00.
        /// </summary>
        private string GetTimeHourMessage(int nTimeHour)
        {
            string subName = "";
            bool IsLast = (nTimeHour == 23);
            if (IsLast)
            {
                subName = nTimeHour.ToString() + ":00 ~ 23:59";
            }
            else
            {
                subName = nTimeHour.ToString() + ":00 ~ " + (nTimeHour+1).ToString() + ":00";
            }
            return subName;
        }

        #region 统计方法

        /// <summary>
        /// Created with each instance. The operator lookups read its Operators and Serverkind
        /// tables and find names only if those tables hold matching rows.
        /// </summary>
        private CymeRia.Code.DB.OperatorsDS1 db = new Code.DB.OperatorsDS1();
        /// <summary>
        /// 获取访客来源部门
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public string GetVisitorsDepartment(temp_chatdata v)
        {
            // Returns "" when Visits is null. Otherwise it picks the first available of
            // dpmaddress, then keyword prefixed with "搜索：", then arrivalkind, and falls back to
            // "".
            if (v.Visits == null) return "";
            int count = 0;
            if (count == 0)
            {
                if (v.Visits.dpmaddress != "" && v.Visits.dpmaddress != null)
                {
                    return v.Visits.dpmaddress;
                }
            }
            // Takes effect only when dpmaddress is null or empty, so a department address always
            // wins over a search keyword.
            if ((v.Visits.keyword != "" && v.Visits.keyword != null && v.Visits.keyword.Length > 0))
            {
                return "搜索：" + v.Visits.keyword;
            }
            if (v.Visits.arrivalkind != "" && v.Visits.arrivalkind != null)
                return v.Visits.arrivalkind;
            return "";
        }
        /// <summary>
        /// 获取访客来源URL
        /// </summary>
        /// <param name="v"></param>
        /// <returns> 返回域名 </returns>
        public string GetVisitorsDomain(temp_chatdata v)
        {
            // Returns searchurl unchanged, without extracting a host, or "" when it is null or
            // empty.
            if (v.Visits.searchurl != "" && v.Visits.searchurl != null)
                return v.Visits.searchurl;
            return "";
        }

        /// <summary>
        /// 拼接运算符部门
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        public string GetOperatorsNameByNO(string userid)
        {
            // Filters Operators on the Aoperator column with the condition text that
            // PublicClass.CreateRequestConditions builds from userid. Copying the matches into a
            // table and checking its row count only serves to read the first match.
            DataRow[] rows = db.Operators.Select(PublicClass.CreateRequestConditions(db.Operators.AoperatorColumn.ColumnName, userid));
            DataTable dt = rows.Length > 0 ? rows.CopyToDataTable() : null;
            if (dt != null)
            {
                if (dt.Rows.Count > 0)
                {
                    // Returns the first match's servertype column as text, which both operator
                    // exports parse as a Serverkind id. Returns "" when nothing matches.
                    return dt.Rows[0]["servertype"].ToString();
                }
            }
            return "";
        }
        /// <summary>
        /// 周
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DateTime GetWeek(DateTime dt)
        {
            // Maps Sunday (0) to 6 and Monday (1) to 0, so the result is the Monday on or before
            // dt, at midnight. A Wednesday steps back 2 days and a Sunday steps back 6.
            int offset = ((int)dt.DayOfWeek + 6) % 7;
            return dt.Date.AddDays(-offset);
        }
        /// <summary>
        /// 天
        /// </summary>
        /// <param name="dtOne"></param>
        /// <param name="dtTwo"></param>
        /// <returns></returns>
        public List<DateTime> GetDays(DateTime dtOne, DateTime dtTwo)
        {
            List<DateTime> dtrange = new List<DateTime>();
            int i = 0;
            // The time of day is dropped and reversed bounds are swapped, so the list always runs
            // ascending and includes both ends. Equal dates give a single entry.
            DateTime t1 = Convert.ToDateTime(dtOne.ToString("yyyy-MM-dd"));
            DateTime t2 = Convert.ToDateTime(dtTwo.ToString("yyyy-MM-dd"));

            if (t1 > t2)
            {
                DateTime temp = t1;
                t1 = t2;
                t2 = temp;
            }
            while (t2 >= t1)
            {
                i = i + 1;
                if (!dtrange.Contains(t1)) dtrange.Add(t1);
                t1 = t1.AddDays(1);
            }
            return dtrange;
        }

        /// <summary>
        /// 月
        /// </summary>
        /// <param name="dtOne"></param>
        /// <param name="dtTwo"></param>
        /// <returns></returns>
        public List<DateTime> GetMonths(DateTime dtOne, DateTime dtTwo)
        {
            List<DateTime> dtrange = new List<DateTime>();
            int i = 0;
            // Parsing the "yyyy-MM" text gives the first day of that month. A range from mid-March
            // to early May yields March 1, April 1 and May 1, and the loop steps one month at a
            // time.
            DateTime t1 = Convert.ToDateTime(dtOne.ToString("yyyy-MM"));
            DateTime t2 = Convert.ToDateTime(dtTwo.ToString("yyyy-MM"));
            if (t1 > t2)
            {
                DateTime temp = t1;
                t1 = t2;
                t2 = temp;
            }
            while (t2 >= t1)
            {
                i = i + 1;
                if (!dtrange.Contains(t1)) dtrange.Add(t1);
                t1 = t1.AddMonths(1);
            }
            return dtrange;
        }
        #endregion
    }
}
