/*
 * Turns one page of visitor-history rows into a single JSON string for the history grid, holding
 * both the rows and the column layout. GetJsonDataForMainTable first rewrites every row in place:
 * it formats times, builds HTML links and labels, masks names and decodes the explain text. It
 * then picks columns from the default report's configuration and sorts them. Finally it packs
 * paging, permission and sort settings from PublicData.Instance into one output object.
 * GetRevisitResult splits the packed revisit field, GetTitle picks column headers, and JsArg
 * escapes values placed inside onclick handlers.
 */
using Dapper;
using HistoryRecord.Common.CustomAttributes;
using HistoryRecord.Model;
using HistoryRecord.Model.Dtos;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.HistoryFrm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace HistoryRecord.Common
{
    /// <summary>
    /// Stateless helpers. Everything they need beyond their arguments is read from the shared
    /// PublicData.Instance and from the report configuration.
    /// </summary>
    public static class GetHisTableData
    {
        /// <summary>
        /// Returns serialized HistoryFrmInit_json_output. The row objects in totalList_forView are
        /// changed in place, so a caller holding the same DTOs sees HTML and formatted strings
        /// afterwards. Any exception during row or column building is logged and rethrown.
        /// </summary>
        public static string GetJsonDataForMainTable(List<V_visitorsOutputDto> totalList_forView, int totalCount, int pageSize, int PageCount, int independentVisitors, int pageIndex, int selectedRow, string reportName)
        {
            List<HistoryMainTableColumn> mList = new List<HistoryMainTableColumn>();
            // Collects "name{id," for each report and is trimmed of its last comma before output.
            string report_category = string.Empty;
            HistoryFrmInit_json_output hfo;
            try
            {
                if (totalList_forView.Count > 0)
                {
                    // The Select lambda changes each DTO and returns the same instance, so ToList
                    // builds a new list over the same objects.
                    totalList_forView = totalList_forView.Select(l =>
                    {
                        if (!string.IsNullOrEmpty(l.extendfield10))
                        {
                            int totalseconds = 0;
                            // Only numeric values are converted through CheckData.SecToHms, and
                            // text that does not parse is left as it is.
                            if (int.TryParse(l.extendfield10, out totalseconds))
                            {
                                l.extendfield10 = CheckData.SecToHms(totalseconds);
                            }
                        }
                        // Treats the value as seconds after 1970-01-01. For example, "90" becomes
                        // "1970-01-01 00:01:30". A non-numeric value makes int.Parse throw, and
                        // the outer catch logs and rethrows it.
                        l.timespan = string.IsNullOrEmpty(l.timespan) ? l.timespan : new DateTime(1970, 1, 1).AddSeconds(int.Parse(l.timespan)).ToString("yyyy-MM-dd HH:mm:ss");
                        l.staytime = string.IsNullOrEmpty(l.staytime) ? l.staytime : new DateTime(1970, 1, 1).AddSeconds(int.Parse(l.staytime)).ToString("yyyy-MM-dd HH:mm:ss");
                        if (!string.IsNullOrEmpty(l.avg_response_time))
                        {
                            // Rounds to the nearest whole second with banker's rounding, so "2.5"
                            // gives 2 and "3.5" gives 4. A negative result such as -7 is flipped
                            // to 7 before the time is formatted.
                            int seconds = (int)(Math.Round(double.Parse(l.avg_response_time), 0, MidpointRounding.ToEven));
                            if (seconds < 0)
                            {
                                seconds *= -1;
                            }
                            l.avg_response_time = new DateTime(1970, 1, 1).AddSeconds(seconds).ToString("yyyy-MM-dd HH:mm:ss");
                        }

                        // vtime, firstvisit, chattime and endtime keep milliseconds, while
                        // lastvisit and peldetra_education are cut to whole seconds. Empty values
                        // stay empty.
                        l.vtime = string.IsNullOrEmpty(l.vtime) ? "" : CheckData.Check_DateTime(l.vtime).ToString("yyyy-MM-dd HH:mm:ss.fff");
                        l.lastvisit = string.IsNullOrEmpty(l.lastvisit) ? "" : CheckData.Check_DateTime(l.lastvisit).ToString("yyyy-MM-dd HH:mm:ss");
                        l.firstvisit = string.IsNullOrEmpty(l.firstvisit) ? "" : CheckData.Check_DateTime(l.firstvisit).ToString("yyyy-MM-dd HH:mm:ss.fff");
                        l.chattime = string.IsNullOrEmpty(l.chattime) ? "" : CheckData.Check_DateTime(l.chattime).ToString("yyyy-MM-dd HH:mm:ss.fff");
                        l.endtime = string.IsNullOrEmpty(l.endtime) ? "" : CheckData.Check_DateTime(l.endtime).ToString("yyyy-MM-dd HH:mm:ss.fff");
                        l.peldetra_education = string.IsNullOrEmpty(l.peldetra_education) ? "" : CheckData.Check_DateTime(l.peldetra_education).ToString("yyyy-MM-dd HH:mm:ss");
                        // In revisit mode the operation cell holds only a fixed label, and no
                        // category or delete links are built.
                        if (PublicData.Instance.IsPeldetraRevisit)
                        {
                            string log = "更新回访/回访结果";
                            l.opt = log;
                        }
                        else if (PublicData.Instance.HistoryInitData.canSetChatCategory)
                        {
                            // Without a visit time the link gets DateTime.MinValue formatted as
                            // "01-01 00:00". This parses the vtime already reformatted above, not
                            // the raw value.
                            string vtime = DateTime.MinValue.ToString("MM-dd HH:mm");
                            if (!string.IsNullOrEmpty(l.vtime))
                            {
                                vtime = DateTime.Parse(l.vtime).ToString("MM-dd HH:mm");
                            }
                            // Every string argument goes through JsArg so quotes cannot break the
                            // onclick call. The numeric id is inserted directly.
                            string newopt = "<a href='javascript:void(0);' onclick=\"SetChatkind('" + l.id.ToString() + "','" + JsArg(l.sid) + "','" + JsArg(vtime) + "','" + JsArg(l.peldetra_id) + "','" + JsArg(l.extendfield3) + "','" + JsArg(l.cid) + "','" + JsArg(l.chatkind) + "')\">设置对话类别</a>";
                            l.opt = newopt;
                        }

                        if (PublicData.Instance.HistoryInitData.canDeleteHistory)
                        {
                            if (!PublicData.Instance.IsPeldetraRevisit)
                            {
                                string vtime = DateTime.MinValue.ToString("MM-dd HH:mm");
                                if (!string.IsNullOrEmpty(l.vtime))
                                {
                                    vtime = DateTime.Parse(l.vtime).ToString("MM-dd HH:mm");
                                }
                                // Appended to whatever category link was built above, so a user
                                // with both permissions gets both links in one cell.
                                l.opt += "<a href='javascript:void(0);' onclick=\"DeleteHistory('" + JsArg(l.cid) + "','" + JsArg(l.sid) + "','" + JsArg(vtime) + "','" + l.id.ToString() + "','0')\">删除</a>";
                            }
                        }

                        // Closes the operation markup only when at least one link or label was
                        // written.
                        if (!string.IsNullOrEmpty(l.opt))
                        {
                            l.opt += "</div>";
                        }

                        if (PublicData.Instance.IsPeldetraRevisit)
                        {
                            // Item1 is the status, Item2 the failure reason and Item3 the time. A
                            // value that splits into fewer than two parts leaves all three empty.
                            Tuple<string, string, string> revisitResult = GetRevisitResult(l.peldetra_industry);
                            l.revisittime = revisitResult.Item3;
                            l.revisitfailedreason = revisitResult.Item2;
                            l.revisitstatus = revisitResult.Item1;

                            l.selectrevisit = "<input type='checkbox' value='' disabled='disabled' />";
                        }

                        // A colors value of -1 leaves colornames untouched. Otherwise a non-empty
                        // name is wrapped in a font tag with the visitor-type icon.
                        if (l.colors != -1)
                        {
                            l.colornames = !string.IsNullOrEmpty(l.colornames.ToString()) ? "<font color=" + l.colors.ToString() + ">&nbsp;<img src='data:image/gif;base64," + PublicClass.GetVisitorTypeColorByIndex(l.colors.ToString()) + "' />&nbsp;" + l.colornames.ToString() + "</font>" : "";
                        }

                        string chatkind = string.Empty;
                        // A chat-kind filter above zero makes every row show the filter's text
                        // instead of its own computed kind.
                        if (PublicData.Instance.HisSearchFilters.chatkind > 0)
                        {
                            chatkind = PublicClass.ChatkindToText(PublicData.Instance.HisSearchFilters.chatkind);
                        }
                        else
                        {
                            chatkind = PublicClass.GetChatKindName(l.chatkind, l.wordscount, l.owordscount);
                        }
                        l.chatkind = chatkind;

                        if (!string.IsNullOrWhiteSpace(l.sidkind))
                        {
                            // A null result falls back to PublicClass.GetCategoryNameByIndex on
                            // the raw value.
                            List<ModSwtChatKindItem> colorIndex = PublicClass.GetChatKindsByIndex(l.sidkind);

                            if (colorIndex != null)
                            {
                                StringBuilder sbColor = new StringBuilder();
                                foreach (var item in colorIndex)
                                {
                                    // IDs below 1000 render as an inline base64 image followed by
                                    // the name. Others render as colored text whose color
                                    // attribute is the first character of the name.
                                    if (item.ID < 1000)
                                    {
                                        sbColor.Append("<img src='data:image/gif;base64,");
                                        sbColor.AppendFormat("{0}", item.IconIndex);
                                        sbColor.Append("'/>");
                                        sbColor.Append(item.Name);
                                        sbColor.Append("&nbsp;");
                                    }
                                    else
                                    {
                                        sbColor.Append("<font color='");
                                        sbColor.AppendFormat("{0}", item.Name.Substring(0, 1));
                                        sbColor.Append("'>");
                                        sbColor.Append(item.Name);
                                        sbColor.Append("</font >");
                                    }
                                }
                                l.sidkind = sbColor.ToString();
                            }
                            else
                            {
                                l.sidkind = PublicClass.GetCategoryNameByIndex(l.sidkind);
                            }
                        }
                        // Drops trailing separators, so "a|b|" becomes "a|b".
                        l.Operators = l.Operators.TrimEnd('|');
                        l.timezone = CheckData.TimeZonetoString(l.timezone);
                        l.startkind = string.IsNullOrWhiteSpace(l.startkind) ? "" : PublicClass.StartkindToString(l.startkind);
                        l.endkind = l.endkind == null ? "" : PublicClass.EndkindToString(l.endkind);
                        // The href carries the whole URL-encoded value, the title the HTML-encoded
                        // raw value, and the visible text the URL-decoded value then HTML-encoded.
                        // The same pattern is used for pageurl and refer.
                        l.firstURl = "<a  target='_blank' title='" + HttpUtility.HtmlEncode(l.firstURl) + "' href='" + HttpUtility.UrlEncode(l.firstURl) + "'>" + HttpUtility.HtmlEncode(HttpUtility.UrlDecode(l.firstURl)) + "</a>";
                        l.pageurl = "<a  target='_blank' title='" + HttpUtility.HtmlEncode(l.pageurl) + "' href='" + HttpUtility.UrlEncode(l.pageurl) + "'>" + HttpUtility.HtmlEncode(HttpUtility.UrlDecode(l.pageurl)) + "</a>";
                        l.refer = "<a  target='_blank' title='" + HttpUtility.HtmlEncode(l.refer) + "' href='" + HttpUtility.UrlEncode(l.refer) + "'>" + HttpUtility.HtmlEncode(HttpUtility.UrlDecode(l.refer)) + "</a>";

                        // Keeps the unmasked name before the display copy goes through
                        // phone-number masking. The masking receives the endtime already
                        // reformatted above.
                        l.cname_real = l.cname;
                        l.cname = PublicClass.HidePhoneNumberForVisitorName(l.cname, l.endtime.ToString(), l.sid);
                        l.adminnote = PublicClass.HidePhoneNumberForVisitorName(l.adminnote, l.endtime.ToString(), l.sid);

                        //客户来源-visitor sources
                        if (!string.IsNullOrEmpty(l.extendfield1))
                        {
                            string typename = "";
                            // Codes outside 0 to 4 leave typename empty, so the field becomes an
                            // empty string.
                            switch (l.extendfield1)
                            {
                                case "0":
                                    typename = "PC-website";
                                    break;
                                case "1":
                                    typename = "iPhone-app";
                                    break;
                                case "2":
                                    typename = "Android";
                                    break;
                                case "3":
                                    typename = "iPad-app";
                                    break;
                                case "4":
                                    typename = "WAP-web";
                                    break;
                            }

                            l.extendfield1 = typename;
                        }

                        //如果是小视通的数据，获取解释栏里的小视通数据
                        if (!string.IsNullOrEmpty(l.peldetra_id))
                        {
                            // These explain rewrites run in sequence. A row matching more than one
                            // condition is transformed more than once, in the order Peldetra, QTT,
                            // then SoGou.
                            l.explain = PeldetraManager.GetExplain(l.explain);
                        }

                        // cid must be non-null here, since StartsWith is called on it directly.
                        if (l.cid.StartsWith("QTT"))
                        {
                            l.explain = ByteDanceTGManage.QTTGetExplain(l.explain);
                        }

                        if (!string.IsNullOrEmpty(l.extendfield3))
                        {
                            if (SoGouTGManage.checkType(l.extendfield3))
                            {
                                l.explain = SoGouTGManage.SoGouGetExplain(l.explain);
                            }
                        }

                        // Joins line breaks into commas, so "a<br/>b<br/>" becomes "a,b". Any
                        // explain containing "device.infoadd" is then blanked entirely.
                        l.explain = l.explain.Replace("<br/>", ",").TrimEnd(',');
                        if (l.explain.Contains("device.infoadd")) l.explain = string.Empty;

                        if(l.peldetra_followcontent != null && l.peldetra_followcontent.Length>0)
                        {
                            // Both keys are read without a presence check, so the content must be
                            // a JSON object holding ProductCount and CouponCount.
                            JObject jo = JObject.Parse(l.peldetra_followcontent);
                            l.NMProductCount = jo["ProductCount"].ToString();
                            l.NMCouponCount = jo["CouponCount"].ToString();                         
                        }

                        if (!string.IsNullOrEmpty(l.peldetra_jobposition))
                        {
                            // The encoded value is used for the title, the href and the link text
                            // alike.
                            string jobposition = HttpUtility.HtmlEncode(l.peldetra_jobposition);
                            l.peldetra_jobposition = "<a target='_blank' title='" + jobposition + "' href='" + jobposition + "'>" + jobposition + "</a>";
                        }

                        if (!string.IsNullOrEmpty(l.ContactType2))
                        {
                            List<string> cts2 = new List<string>();

                            // Each matching region name adds its short form, and the matches are
                            // joined with "、". A value containing the East and Central names gives
                            // "华东、华中". No match clears the field.
                            if (l.ContactType2.Contains("南方地区"))
                            {
                                cts2.Add("南方");
                            }
                            if (l.ContactType2.Contains("华东地区"))
                            {
                                cts2.Add("华东");
                            }
                            if (l.ContactType2.Contains("华南地区"))
                            {
                                cts2.Add("华南");
                            }
                            if (l.ContactType2.Contains("华中地区"))
                            {
                                cts2.Add("华中");
                            }
                            if (cts2.Count> 0)
                            {
                                l.ContactType2 = string.Join("、", cts2);
                            }
                            else
                            {
                                l.ContactType2 = string.Empty;
                            }                            
                        }

                        // Only the exact string "true" shows the red yes marker, and anything
                        // else, including null, shows no.
                        l.extendfield45 = l.extendfield45 == "true" ? "<span style=\"color:#FF0000;\">是</span>" : "<span>否</span>";

                        return l;
                    }).ToList<V_visitorsOutputDto>();

                }

                List<ReportXMLModel> listReport = ComReportConfig.GetAllReport();
                string defaultReportName = PublicData.Instance.DefaultReportName;

                // The user's default report replaces the configured isDefault flags only when a
                // report of that name exists. Otherwise the configured flags stay as they are.
                if (!string.IsNullOrWhiteSpace(defaultReportName) && listReport.Any(x => x.name == defaultReportName))
                {

                    foreach (var item in listReport)
                    {
                        if (item.name == defaultReportName)
                            item.isDefault = true;
                        else
                            item.isDefault = false;
                    }
                }

                // Every report adds to report_category, but columns come only from reports flagged
                // default. If several are flagged, their columns are all added.
                foreach (ReportXMLModel xxx in listReport)
                {
                    report_category += xxx.name + "{" + xxx.id.ToString() + ",";

                    if (xxx != null && !string.IsNullOrEmpty(xxx.name) && xxx.isDefault == true)
                    {
                        // Columns follow the DTO's public properties, and each property is kept
                        // only if a rule below accepts it.
                        PropertyInfo[] props = typeof(V_visitorsOutputDto).GetProperties();
                        foreach (PropertyInfo p in props)
                        {
                            LocalizedDisplayName ldName = (LocalizedDisplayName)p.GetCustomAttributes(true).Where(a => a.GetType().Equals(typeof(LocalizedDisplayName))).FirstOrDefault();
                            if (p.Name == "product")
                            {
                                // The "product" column is fixed, centered and unsortable, and
                                // appears only for users who may delete history or set the chat
                                // category.
                                if (PublicData.Instance.HistoryInitData.canDeleteHistory || PublicData.Instance.HistoryInitData.canSetChatCategory)
                                {
                                    var temp = new HistoryMainTableColumn();
                                    temp.hide = false;
                                    temp.formatter = "";
                                    temp.align = "center";
                                    temp.width = ComReportConfig.GetDefaultRowWidthByName(p.Name);
                                    temp.field = p.Name;
                                    temp.title = GetTitle(p, ldName, reportName);
                                    temp.order = PublicData.Instance.IsPeldetraRevisit ? 1 : 0;
                                    temp.visible = true;
                                    temp.sort = false;
                                    mList.Add(temp);
                                }
                            }
                            else if (PublicData.Instance.IsPeldetraRevisit && p.Name.Equals("peldetra_tag"))
                            {
                                var temp = new HistoryMainTableColumn();
                                temp.hide = false;
                                temp.formatter = "";
                                temp.align = "center";
                                temp.width = ComReportConfig.GetDynamicRowWidthByName(p.Name);
                                temp.field = p.Name;
                                temp.title = GetTitle(p, ldName, reportName);
                                temp.order = PublicData.Instance.IsPeldetraRevisit ? 1 : 0;
                                temp.visible = true;
                                temp.sort = false;
                                mList.Add(temp);
                            }
                            else
                            {
                                // Other properties appear only if the report's column list names
                                // them. The report supplies visibility and order.
                                Colunm l = xxx.ColumnList.Where(c => c.name == p.Name).FirstOrDefault();
                                if (l != null)
                                {
                                    // These four columns belong to revisit mode and are skipped
                                    // otherwise. Even when shown they are never sortable.
                                    if (!PublicData.Instance.IsPeldetraRevisit && (p.Name.Equals("peldetra_tag") || p.Name.Equals("ddd") || p.Name.Equals("peldetra_revisit") || p.Name.Equals("referdomain")))
                                    {
                                        continue;
                                    }
                                    bool like = true; string alignType = "center";
                                    if (p.Name.Equals("peldetra_tag") || p.Name.Equals("ddd") || p.Name.Equals("peldetra_revisit") || p.Name.Equals("referdomain"))
                                    {
                                        like = false;
                                    }
                                    // Long text columns are left-aligned, and every other column
                                    // is centered.
                                    if (p.Name.Equals("peldetra_notes") || p.Name.Equals("pageurl") || p.Name.Equals("explain"))
                                    {
                                        alignType = "left";
                                    }
                                    mList.Add(
                                       new HistoryMainTableColumn()
                                       {
                                           hide = !l.visible,
                                           formatter = "formateShowTooltip",
                                           align = alignType,
                                           width = ComReportConfig.GetDynamicRowWidthByName(p.Name),
                                           field = p.Name,
                                           title = GetTitle(p, ldName, reportName),
                                           order = l == null ? 0 : (string.IsNullOrEmpty(l.name) ? 0 : l.order),
                                           visible = l.visible,
                                           sort = like
                                       }
                                   );
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs and rethrows with the original stack. No JSON is produced when row or
                // column building fails.
                Logger.debug(ex);
                throw;
            }

            // OrderBy keeps equal orders in property order. Fixed columns use order 1 in revisit
            // mode and 0 otherwise.
            mList = mList.OrderBy(l => l.order).ToList();

            // The row-number column is inserted after sorting so it always stays first. Rows are
            // numbered 1 to n within this page only.
            if (PublicData.Instance.PersonalUsageSettingsModel.show_row_number)
            {
                HistoryMainTableColumn tab = new HistoryMainTableColumn()
                {
                    hide = false,
                    formatter = "formateShowTooltip",
                    field = "rownum",
                    title = "",
                    align = "center",
                    width = 35
                };
                mList.Insert(0, tab);
                for (int i = 0; i < totalList_forView.Count; i++)
                {
                    totalList_forView[i].rownum = i + 1;
                }
            }

            // A page size of 0 is sent as 50, and any other value passes through unchanged.
            pageSize = (pageSize == 0 ? 50 : pageSize);
            hfo = new HistoryFrmInit_json_output();
            hfo.selectedRow = selectedRow;
            hfo.Pageindex = pageIndex;
            hfo.PageCount = PageCount;
            hfo.IndependentVisitors = independentVisitors;
            hfo.DataCount = totalCount;
            hfo.main_column = mList;
            hfo.main_data = totalList_forView;
            hfo.can_export = PublicData.Instance.HistoryInitData.canExport ? "true" : "false";
            // Always "true", whatever the user's permissions.
            hfo.can_viewphone = "true";
            // For reports A with id 1 and B with id 2 this gives "A{1,B{2".
            hfo.report_category = report_category.TrimEnd(',').ToString();
            hfo.totalcount = totalCount;
            // Sort field, direction and horizontal scroll come from shared state, so the grid
            // reopens where the user left it.
            hfo.sort_field = PublicData.Instance.SortProperty;
            hfo.sort_type = PublicData.Instance.SortDirection;
            hfo.scrollLeft = PublicData.Instance.ScrollLeft;
            hfo.batch_operation = PublicData.Instance.PersonalUsageSettingsModel.batch_peration;
            hfo.pagesize = pageSize;

            return JsonConvert.SerializeObject(hfo);
        }

        /// <summary>
        /// A title from the report's resources wins. Otherwise the LocalizedDisplayName text is
        /// used, and the bare property name is used when no attribute exists. Only peldetra_tag's
        /// attribute title is wrapped in a colored span.
        /// </summary>
        public static string GetTitle(PropertyInfo p, LocalizedDisplayName ldName, string reportName)
        {
            string mTitle= ComReportConfig.GetFieldDisplayNameFromResource(reportName, p.Name);
            if (!string.IsNullOrEmpty(mTitle))
            {
                return mTitle;
            }

            #region 表头
            if (ldName == null)
            {
                return p.Name;
            }
            else if (p.Name.Equals("peldetra_tag"))
            {
                return "<span style='color:#a349a4;'>" + ldName.ZhcnName + "</span>";
            }
            else return ldName.ZhcnName;
            #endregion
        }

        /// <summary>
        /// Splits the packed value on character 0x1A into status, failure reason and optional time.
        /// For example, "a␚b␚c" gives ("a","b","c") and "a␚b" gives ("a","b",""). Null, empty or
        /// single-part input returns three empty strings, and any exception is logged and
        /// swallowed.
        /// </summary>
        public static Tuple<string, string, string> GetRevisitResult(string result)
        {
            string mresult = string.Empty;
            string failedreason = string.Empty;
            string revisittime = string.Empty;

            try
            {
                //  notconnected\u001A\u001A2018-12-30 14:01:55

                if (!string.IsNullOrEmpty(result))
                {
                    char[] sep = { (char)0x1A };
                    string[] arrRes = result.Split(sep);
                    if (arrRes.Length >= 2)
                    {
                        mresult = arrRes[0];
                        failedreason = arrRes[1];
                        revisittime = arrRes.Length > 2 ? arrRes[2] : string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.debug(ex);
            }

            return new Tuple<string, string, string>(mresult, failedreason, revisittime);
        }

        /// <summary>
        /// Null becomes empty. JavaScript escaping keeps quotes and backslashes from ending the
        /// single-quoted argument. HTML encoding is applied last because the browser HTML-decodes
        /// the onclick attribute before running it as script.
        /// </summary>
        private static string JsArg(string value)
        {
            return HttpUtility.HtmlEncode(HttpUtility.JavaScriptStringEncode(value ?? string.Empty));
        }

    }
}
