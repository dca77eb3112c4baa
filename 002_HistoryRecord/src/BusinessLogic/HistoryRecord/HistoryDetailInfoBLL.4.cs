/*
 * Backs the visitor system-analysis page shown in an embedded Chromium view. A JS-callable handler
 * turns the searched text into a query id and pushes it back to the page as JSON.
 * ReturnHtmlForMaliceVisitor turns such a query id into HTML: it selects visitor ids from
 * v_visitors, and AnalysisDataForMaliceVisitor then runs per-visitor queries against
 * v_visitedFiles and the site-wide URL table. From those it builds visit and file totals plus two
 * trees of path nodes, each merged by IP. Both methods use instance state of the partial class
 * (dataAccess, siteDataAccess, webBrowser and the beginDateCache/enddateCache range) rather than
 * taking it as arguments.
 */
using System;
using Net.HtmlUI;
using Newtonsoft.Json;
using HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis;
using System.Threading.Tasks;
using HistoryRecord.Model.SqliteModel.Chart;
using Dapper;
using System.Linq;
using System.Collections.Generic;
using HistoryRecord.Common;
using static HistoryRecord.Common.CommonEnum;

namespace HistoryRecord.BusinessLogic.HistoryRecord
{
    /// <summary>
    /// 访客系统分析
    /// </summary>
    public partial class HistoryDetailInfoBLL : JSObject
    {
        #region 检索恶意访问的访客数据
        /// <summary>
        /// 点击核心表格查看右键切换菜单
        /// </summary>
        /// <param name="sender">触发对象</param>
        /// <param name="e">触发数据</param>
        async void ViewData(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // Starts from a default model, so an absent or empty first argument still gives a
            // non-null info to pass on.
            RightClickAnalysisMaliceVisitorModel info = new RightClickAnalysisMaliceVisitorModel();

            // Only the first script argument is read, as a JSON string that maps onto
            // RightClickAnalysisMaliceVisitorModel.
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                info = JsonConvert.DeserializeObject<RightClickAnalysisMaliceVisitorModel>(e.Arguments[0].ToString());

            try
            {
                FitHistoryDetailConfigInfo(info);//赋值本地数

                // 统计区间
                var beginDate = info.startDate;
                var endDate = info.endDate;
                var findContent = info.findContent;//检索条件

                // The search text is resolved by GetQueryIDForCidOrIp, and whatever object it
                // returns is serialized to JSON for the page.
                var queryIdByCidOrIp = await GetQueryIDForCidOrIp(findContent);
                var queryIdJson = JsonConvert.SerializeObject(queryIdByCidOrIp);
                // Concatenating with empty strings leaves the JSON unchanged, so the script
                // executed in the browser is the JSON text itself.
                global::HistoryRecord.Common.PublicClass.ExecuteJS(string.Concat("", queryIdJson, ""), webBrowser);
            }
            catch (Exception exx)
            {
                // On failure the page's analysisFinish flag is set so the front end can stop
                // waiting, and the inner script try/catch swallows any error in that assignment.
                // The exception is then only logged, because an async void handler has no caller
                // to receive it.
                global::HistoryRecord.Common.PublicClass.ExecuteJS("try{window.analysisFinish=true}catch(ee){}", webBrowser);

                Logger.debug("点击核心表格查看右键切换菜单异常：", exx);
            }
            
        }
        #endregion

        #region 动态渲染-页面-恶意访客详情

        /// <summary>
        /// 获取动态页面 --恶意访客详情
        /// </summary>
        /// <param name="queryIdByCidOrIp">巡检id 和 主机查杀（ip）id</param>
        /// <returns></returns>
        public async Task<string> ReturnHtmlForMaliceVisitor(string queryIdByCidOrIp)
        {
            // Stays empty when any step throws, so callers receive an empty string rather than an
            // exception.
            string html = "";
            try
            {
                // Whether the current user may see origin details. It is passed on as cannView and
                // decides both the address filter and which node fields are filled.
                bool canViewOrigin = global::HistoryRecord.Common.PublicData.Instance.HistoryInitData.canViewOrigin;
                bool maliceFlag = false;
                // The tenth entry (index 9) of the MaliceVisitRules setting toggles maliceFlag.
                // Any value other than "1" leaves it false, and then the analysis bounds each
                // visitor's rows by the cached date range.
                if (global::HistoryRecord.Properties.Settings.Default.MaliceVisitRules[9] == "1") maliceFlag = true;

                // GetPartQueryForVisitor builds the clause appended after the table name;
                // maliceFlag and the query id decide which visitors match.
                var partQuery = GetPartQueryForVisitor(maliceFlag, queryIdByCidOrIp);
                var queryForCidOrIp = $"select id from v_visitors {partQuery}";
                // Only the id column is kept. Ids are not de-duplicated here, so a repeated id
                // would be analysed twice.
                var visitorIds = (await dataAccess.GetList<V_visitors>(SWTDBType.历史记录, queryForCidOrIp, new DynamicParameters())).Select(l => l.id).ToList();

                // maliceFlag becomes queryType in the analysis, so it also decides whether address
                // and time are copied onto file nodes.
                var dataForMaliceVisitor = await AnalysisDataForMaliceVisitor(maliceFlag, visitorIds, canViewOrigin, queryIdByCidOrIp);
                html = MakeMaliciousDetailsHtml.MakeMaliceAnalysis(dataForMaliceVisitor);
            }
            catch (Exception ccx)
            {
                Logger.debug("获取动态页面异常：", ccx);
            }

            return html;
        }

        /// <summary>
        /// 解析恶意访客详情页数据
        /// </summary>
        /// <returns></returns>
        public async Task<MaliceVisitorAnalysis> AnalysisDataForMaliceVisitor(bool queryType,
            List<int> idList, bool cannView, string queryCidOrIp)
        {

            // Running totals over all analysed visitors: index 0 accumulates visit counts and
            // index 1 file counts. The list goes into the result as it stands.
            List<TrackInfo> viewAndFilesCount = new List<TrackInfo>()
            {
                new TrackInfo(){name = "访问",value = 0.0f, itemStyle = new{normal=new{color="#92D0A7"}}},
                new TrackInfo(){name = "文件",value = 0.0f, itemStyle = new{normal=new{color="#2EC7C9"}}}
            }; // 用于判断是否能调用访问 和文件数量

            string[] normalColor = new string[] { "#CFE6FD", "#FFE1E9", "#B0D7F4", "#FBC2D1" };
            int[] highColor = new int[] { 7388975, 4030604 };
            string tempColor = "#D5F0DD";

            // normalColor2 holds integers and hicColor holds hex strings. One of them goes into
            // ipAccessAnalysis.highColor depending on cannView, hence the object cast there.
            int[] normalColor2 = new int[] { 8769736, 1640169, 7388975, 2999530, 4030604, 9498256 };
            string[] hicColor = new string[] { "#af89ee", "#697cdb", "#08c1f0", "#83c474", "#ffb119", "#f87878" };

            // Pre-built so the catch handler has an object to work on and return.
            var result = new MaliceVisitorAnalysis();
            try
            {
                // afPathList gets one first-visit node per visitor that has rows, and spPathList
                // gets one last-visit node per row of the time-locate query. Both are merged by IP
                // after the loop.
                List<LinkTypeForHtml> afPathList = new List<LinkTypeForHtml>();
                List<LinkTypeForHtml> spPathList = new List<LinkTypeForHtml>();
                // Each id runs up to seven queries. Visitor ids are interpolated as integers,
                // while dates and the searched address go through parameters.
                foreach (var id in idList)
                {
                    // 检索控制
                    string queryClac = $"visitorID={id} and  earliestVisitTime>=@beginDate  and  earliestVisitTime<=@endDate ";
                    var queryParams = new DynamicParameters();
                    // 无权限
                    if (!string.Equals(queryType, false))
                    {
                        // With queryType true the filter is the visitor id alone, so no date or
                        // address parameters are added and queryParams stays empty.
                        queryClac = $"visitorID={id} ";
                    } 
                    else
                    {
                        // Without view rights, rows are further restricted to the searched client
                        // id or IP passed in as queryCidOrIp.
                        if (!cannView)
                        {
                            queryClac = $"visitorID={id} and accessCidOrIp=@queryCidOrIp and  earliestVisitTime>=@beginDate  and  earliestVisitTime<=@endDate ";
                            queryParams.Add("queryCidOrIp", queryCidOrIp);
                        }
                        // The date bounds come from the instance caches, not from arguments. Both
                        // are added in every non-queryType case, with or without the address
                        // filter.
                        queryParams.Add("beginDate", beginDateCache);
                        queryParams.Add("endDate", enddateCache);
                    }

                    // 统计访问量和文件数
                    var aqgueryCount = $"{SQLConditionCopyDaima.GetNormalVisitorVisitedInfo}, sum(count) as visitCount,sum(fileCount) as fileCount from v_visitedFiles where {queryClac}  GROUP BY  visitorID ORDER BY visitCount  DESC LIMIT 10";

                    // The WHERE clause fixes one visitorID and the query groups by visitorID, so
                    // it yields at most one row despite LIMIT 10.
                    var visitedInfo = await dataAccess.GetList<VisitedFileData>(SWTDBType.访客分析, aqgueryCount, queryParams);
                    // Sums add into the shared totals; for example, visitors with 3 and 5 visits
                    // give viewAndFilesCount[0].value = 8.
                    visitedInfo.ForEach(l => {
                        viewAndFilesCount[0].value = viewAndFilesCount[0].value + l.visitCount;
                        viewAndFilesCount[1].value = viewAndFilesCount[1].value + l.fileCount;
                    });

                    // 恶意访客(按照访问排序获取一个)
                    var query = $"select count,fileCount,accessCidOrIp, lastVisitorAdress,name,falg, displayDir,url from v_visitedFiles where {queryClac} ORDER BY count DESC LIMIT 1";
                    // The single row with the highest count becomes the data for this visitor's
                    // first-visit node.
                    var visiterTouch = await dataAccess.GetList<V_visitedFiles>(SWTDBType.访客分析, query, queryParams);

                    // With no matching rows, the id is skipped and adds no nodes. The totals query
                    // above used the same filter, so it contributed nothing for this id either.
                    if (visiterTouch.Count == 0) continue;//为了避免数据库中访客被删除

                    // 获取路径
                    string HcUrlQuery = SQLConditionCopyDaima.GetUrlStaticInfoQuery(visiterTouch[0].url);
                    // Looks up the top row's URL in the site database; when a row is found, its
                    // displayDir replaces the one read from v_visitedFiles.
                    var excuteHcUrlQuery = await siteDataAccess.GetList<v_urlStaticInfo>(SWTDBType.整站数据, HcUrlQuery);
                    if (excuteHcUrlQuery.Count > 0) visiterTouch[0].displayDir = excuteHcUrlQuery[0].displayDir;

                    // 获取访客记录
                    var queryRecord = $"{SQLConditionCopyDaima.GetNormalVisitorVisitedInfo}, sum(count)as visitCount, sum(fileCount)as fileCount,lastVisitorAdress, lastVisitType, lastVisitTime  from v_visitedFiles where {queryClac}  group by visitorID  ORDER BY earliestVisitTime DESC LIMIT 5";
                    var visitRecord = await dataAccess.GetList<VisitedFileData>(SWTDBType.访客分析, queryRecord, queryParams);

                    // 访客时间定位分析
                    var factQuery = $"{SQLConditionCopyDaima.GetVisitorTimeLocateInfo} sum(count) as visitCount,sum(fileCount)as fileCount,lastVisitorAdress,visitorID,lastVisitType, lastVisitTime  from v_visitedFiles where {queryClac} group by visitorID ORDER BY earliestVisitTime DESC";
                    // Grouped by visitorID under a single-visitor filter, so it normally returns
                    // one row. Each row it returns becomes one last-visit node below.
                    var factQueryData = await dataAccess.GetList<VisitedFileData>(SWTDBType.访客分析, factQuery, queryParams);

                    // 查询相关文件
                    var relevantQuery = $"{SQLConditionCopyDaima.GetNormalVisitorVisitedInfo},sum(count)as visitCount, sum(fileCount)as fileCount, url,accessCidOrIp from v_visitedFiles where {queryClac}  group by url ORDER BY visitCount DESC,fileCount DESC,filePath DESC";
                    // One row per URL, ordered by visits, then files, then path. This list
                    // supplies the file nodes for both trees.
                    var relevantData = await dataAccess.GetList<VisitedFileData>(SWTDBType.访客分析, relevantQuery, queryParams);

                    // 获取文件名和目录
                    string HcUrlQuery2 = SQLConditionCopyDaima.GetUrlStaticInfoQueryPrefix();
                    var urlParams = new DynamicParameters();
                    int urlIndex = 0;
                    foreach (var c in relevantData)
                    {
                        // Each URL gets its own parameter name; for example, two URLs give
                        // "`url`=@url0 or`url`=@url1 or", bound as url0 and url1.
                        HcUrlQuery2 =  HcUrlQuery2 + $"`url`=@url{urlIndex} or";
                        urlParams.Add($"url{urlIndex}", c.url);
                        urlIndex++;
                    }
                    // The returned static-info rows supply displayDir for file nodes in both node
                    // loops below.
                    var excuteHcUrlQuery2 = await siteDataAccess.GetList<v_urlStaticInfo>(SWTDBType.整站数据, HcUrlQuery2.Remove(HcUrlQuery2.Length - 2, 2), urlParams); // 去掉最后的or

                    // 添加触发页面，去掉相同的
                    foreach (var spitem in factQueryData)
                    {
                        // The last-visit node is keyed by the visitor's last address and id and
                        // tagged with the last visit type.
                        LinkTypeForHtml spData = new LinkTypeForHtml((int)PublicEnum.Entry.lastVisitor
                            , "相关文件", spitem.lastVisitorAdress, spitem.visitorID, spitem.lastVisitType);
                        // FileVisitors[0] is this alternative entry and FileVisitors[1] is the
                        // per-visitor contract node added next. The merges after the loop rely on
                        // this order.
                        spData.FileVisitors.Add(new FileVisitorsForHtml((int)PublicEnum.Entry.alternative
                            , "最后访问", "32F267AB_query1", "相关文件", spitem.lastVisitType));

                        // Carries the visitor's summed files and visits and the last visit time,
                        // with cannView passed along.
                        spData.FileVisitors.Add(FileVisitorsForHtml.WithIpContract(visitorIDCache: spitem.visitorID
                            , 文件数: spitem.fileCount, 访问量: spitem.visitCount, 更新时间: spitem.lastVisitTime,cannView2:cannView));

                        #region 筛选匹配路径
                        foreach (var a in relevantData)
                        {
                            // 构建节点
                            FileVisitorsForHtml fFilesData = new FileVisitorsForHtml((int)PublicEnum.Entry.normal, a.name
                                    , "EFEC9CA7_query1", "相关文件", spitem.lastVisitType);

                            // Only the first static-info row with the same URL fills in path and
                            // counts. A URL without such a row leaves the node with just its name.
                            foreach (var x in excuteHcUrlQuery2)
                            {
                                if (a.url == x.url)
                                {
                                    fFilesData.FilePath = x.displayDir;
                                    fFilesData.Count = a.visitCount;
                                    fFilesData.FileCount = a.fileCount;

                                    // Address and time are copied onto file nodes only for viewers
                                    // with rights or when queryType is set.
                                    if (cannView || queryType)
                                    {
                                        fFilesData.CidOrIp = spitem.lastVisitorAdress;
                                        fFilesData.UpdateTime = spitem.lastVisitTime;
                                    }

                                    break;
                                }
                            }
                            ;

                            // 关联IP 
                            var ipItem = spData.FileVisitors.FindAll(l => l.VisitorID == spitem.visitorID && spitem.lastVisitorAdress == a.accessCidOrIp);
                            // Candidates are matched on the visitor id. The address test compares
                            // spitem's last-visit address with the row's address, not with the
                            // candidate node's own address.
                            if (ipItem.Count > 0)
                            {
                                // 添加不重复的
                                if (spData.FileVisitors.FindAll(l => l.VisitorID == spitem.visitorID).FindAll(l => l.CidOrIp == ipItem[0].CidOrIp).Count == 0)
                                    ipItem[0].FileVisitors.Add(fFilesData);
                            }
                            else
                            {
                                // 添加不重复的
                                if (spData.FileVisitors.FindAll(l => l.VisitorID == spitem.visitorID).FindAll(l => l.CidOrIp == a.accessCidOrIp).Count == 0)
                                    spData.FileVisitors.Add(FileVisitorsForHtml.GetOneForHtnl(a.accessCidOrIp));
                            }

                        }
                        #endregion


                        // One node is added per time-locate row even if its IP repeats; repeats
                        // are folded in the second merge.
                        spPathList.Add(spData);
                    }

                    // 添加访问路径，去掉相同的
                    LinkTypeForHtml afData = new LinkTypeForHtml((int)PublicEnum.Entry.firstVisitor
                        , "最先访问", visiterTouch[0].accessCidOrIp, id, visiterTouch[0].falg, canView: cannView, queryType: queryType);
                    // Uses the same two-entry layout as the last-visit node, built from the top
                    // v_visitedFiles row and the outer visitor id. canView and queryType also go
                    // to the constructor.
                    afData.FileVisitors.Add(new FileVisitorsForHtml((int)PublicEnum.Entry.alternative
                        , "相关文件", "32F267AB_query1", "相关文件", visiterTouch[0].falg));

                    afData.FileVisitors.Add(FileVisitorsForHtml.WithIpContract(visitorIDCache: id
                        , 文件数: visiterTouch[0].fileCount, 访问量: visiterTouch[0].count, 更新时间: visiterTouch[0].lastVisitTime,cannView2:cannView));

                    #region 筛选匹配路径
                        // Mirrors the last-visit loop, but file nodes take the top row's address
                        // and time.
                        foreach (var d in relevantData)
                        {
                            // 构建节点
                            FileVisitorsForHtml fFilesData = new FileVisitorsForHtml((int)PublicEnum.Entry.normal, d.name
                                , "EFEC9CA7_query1", "相关文件", d.falg);

                            foreach (var x in excuteHcUrlQuery2)
                            {
                                if (d.url == x.url)
                                {
                                    fFilesData.FilePath = x.displayDir;
                                    fFilesData.Count = d.visitCount;
                                    fFilesData.FileCount = d.fileCount;

                                    if (cannView || queryType)
                                    {
                                        fFilesData.CidOrIp = visiterTouch[0].lastVisitorAdress;
                                        fFilesData.UpdateTime = visiterTouch[0].lastVisitTime;
                                    }

                                    break;
                                }
                            }
                            ;

                            // 关联IP 
                            var ipItem = afData.FileVisitors.FindAll(l => l.VisitorID == id && d.accessCidOrIp == l.CidOrIp);
                            // Here the address test compares each row's address with the node's
                            // CidOrIp. When no node for this visitor has that address, an address
                            // node from GetOneForHtnl is appended.
                            if (ipItem.Count > 0)
                            {
                                // 添加不重复的
                                if (afData.FileVisitors.FindAll(l => l.VisitorID == id).FindAll(l => l.CidOrIp == ipItem[0].CidOrIp).Count == 0)
                                    ipItem[0].FileVisitors.Add(fFilesData);
                            }
                            else
                            {
                                // 添加不重复的
                                if (afData.FileVisitors.FindAll(l => l.VisitorID == id).FindAll(l => l.CidOrIp == d.accessCidOrIp).Count == 0)
                                    afData.FileVisitors.Add(FileVisitorsForHtml.GetOneForHtnl(d.accessCidOrIp));
                            }
                        }
                    #endregion

                    // One first-visit node is added per visitor that had at least one row.
                    afPathList.Add(afData);
                }

                // 重构1（首节点挂载相同环节，无需切换）
                var afPathList2 = new List<LinkTypeForHtml>();
                // Folds first-visit nodes by IP: the first node for an IP is kept and later ones
                // are merged into it, so the result keeps idList order.
                foreach (var item in afPathList)
                {
                    if (afPathList2.Count == 0)
                    {
                        afPathList2.Add(item);
                    }
                    else
                    {
                        // 判断已有跟添加
                        if (afPathList2.FindAll(l => l.IP == item.IP).Count == 0)
                            afPathList2.Add(item);
                        else
                        {
                            // 注意id获取值
                            var querySubsetPath = afPathList2.Where(l => l.IP == item.IP).ToList()[0];
                            // If no child of the kept node shares a VisitorID with the newcomer's
                            // FileVisitors[0], that entry is appended. Otherwise the children of
                            // the newcomer's contract node are grafted onto the matching child.
                            if (querySubsetPath.FileVisitors.Where(l => l.VisitorID == item.FileVisitors[0].VisitorID).ToList().Count == 0)
                                querySubsetPath.FileVisitors.Add(item.FileVisitors[0]);
                            else
                            {
                                // 相同则挂载子节点(还要去除相同的哪个文件)
                                var newAddPath = item.FileVisitors[1].FileVisitors;
                                // Only the first child whose VisitorID equals the newcomer's own
                                // VisitorID receives the graft.
                                foreach (var target in querySubsetPath.FileVisitors)
                                {
                                    if (target.VisitorID == item.VisitorID)
                                    {
                                        foreach (var mounted in target.FileVisitors)
                                        {
                                            // Drops incoming children whose VisitorID equals that
                                            // of any already mounted child; for example, mounted
                                            // ids {4, 7} and incoming {4, 9} leave only 9.
                                            newAddPath = newAddPath.FindAll(l => l.VisitorID != mounted.VisitorID).ToList();
                                        }

                                        // Existing children are marked hasNext = false before new
                                        // ones are appended, so appended children keep whatever
                                        // flag they came with.
                                        target.FileVisitors.ForEach(l => l.hasNext = false);

                                        if (newAddPath.Count > 0) target.FileVisitors.AddRange(newAddPath);

                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // 重构2
                var spPathList2 = new List<LinkTypeForHtml>();
                // Uses the same IP fold for last-visit nodes, but a repeated visitor under an IP
                // already kept is dropped rather than grafted.
                foreach (var item in spPathList)
                {
                    if (spPathList2.Count == 0)
                    {
                        spPathList2.Add(item);
                    }
                    else
                    {
                        if (spPathList2.FindAll(l => l.IP == item.IP).Count == 0)
                            spPathList2.Add(item);
                        else
                        {
                            var querySubsetPath = spPathList2.Where(l => l.IP == item.IP).ToList()[0]; // 去重一样的IP
                            if (querySubsetPath.FileVisitors.Where(l => l.VisitorID == item.FileVisitors[0].VisitorID).ToList().Count == 0)
                                querySubsetPath.FileVisitors.Add(item.FileVisitors[0]);
                        }

                    }
                }

                // cannView picks which of these two members of the class goes into highColor.
                var color = cannView ? 人均文件访问量 : 类型文件归属;
                // Only the merged lists go into the result; the unmerged afPathList and spPathList
                // are discarded.
                result = new MaliceVisitorAnalysis()
                {
                    maliceVisitorMode = new MaliceVisitorMode()
                    {
                        viewAndFilesCount = viewAndFilesCount,
                        typeCategoryAnalysis = new TypeCategoryAnalysis()
                        {
                            highColor = color,
                            normalColor = normalColor
                        }
                    },
                    ipPathAnalysis = new AnalysisPathOption()
                    {
                        analysisPathNode = afPathList2,
                        analysisPathContext = new string[2] { "访问路线分析", "10" }
                    },
                    ipAccessAnalysis = new AnalysisPathOption()
                    {
                        highColor = cannView ? (object)normalColor2 : hicColor,
                        analysisPathContext = new string[2] { "相关文件分析", "9" },
                        analysisPathNode = spPathList2
                    }
                };

            }
            catch (Exception) { result.ipPathAnalysis.analysisPathNode.Clear(); result.ipAccessAnalysis.analysisPathNode.Clear(); }

            // Callers get the fully built analysis, or, after a failure, whatever result holds
            // once the catch has cleared its two node lists.
            return result;
        }
        #endregion

    }
}
