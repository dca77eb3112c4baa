/*
 * Builds the HTML fragments for the right-hand panels of a history-detail page from model objects.
 * It covers a summary of source, chat-effect, dialogue, invitation and browsing figures, the
 * visitor information blocks, the chat transcript, the browsing trail and a quality-check table.
 * Each public method fills a local StringBuilder and returns its text, and most catch and log
 * exceptions, so a failure gives empty or partial markup instead of an exception. For the
 * transcript, MakeChatHtml hands each record to MakeHistoryChatHtml, which normalizes the text and
 * picks a layout by message kind. Visitor, operator and file messages then go through
 * DisposeChatContent, which recognizes card, form and image formats. Apart from settings read
 * through PublicData.Instance, nothing is kept between calls.
 */
using HistoryDetailSystemsAnalysis = HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis;
using HistoryRecord.Model;
using HistoryRecord.Model.BaiduNM;
using HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using JAP = ZalneZo.JAP;

namespace HistoryRecord.Common
{
    /// <summary>
    /// Every member is static and writes into its own local StringBuilder, so no member depends on
    /// another having been called first.
    /// </summary>
    public class MakeRightDetailsHtml
    {
        /// <summary>
        /// 生成顶级HTML
        /// </summary>
        /// <param name="sysModel">顶级数据源</param>
        /// <returns></returns>
        public static string MakeSystemHtml(HtmlModelForSystem sysModel)
        {
            // The catch replaces this builder with a new one instead of keeping it. Any exception
            // in any section therefore discards everything already appended, and the caller gets
            // an empty string rather than a half-built set of tables.
            StringBuilder strbld = new StringBuilder();
            try
            {
                // A null model is not an error: nothing is appended and the method returns an
                // empty string.
                if (sysModel != null)
                {
                    #region 来源信息框

                    strbld.AppendFormat(@" <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">
                                            <tbody>", new object[] { });

                    // The empty SourceInfo div and the changeEngine_time_city cell are only
                    // anchors. Nothing is written into them here.
                    strbld.AppendFormat(@"<tr><td class=""bg"" nowrap=""nowrap""><strong>来源信息</strong>
                                        	</td>
                                        	<td id=""changeEngine_time_city"" class=""textRight editbtn glyphicon glyphicon-edit"">
                                        		<div class=""auto-btn"" id=""SourceInfo""></div>
                                        	</td></tr>", new object[] { });

                    // Each source row gets a fixed HisDetails_Info_Source_ id so page code can
                    // find the value cell. The value itself is inserted through the {0}
                    // placeholder as given.
                    strbld.AppendFormat(@"<tr><td nowrap=""nowrap"" width=""120px"" align=""right"">访问URL：</td>
                                        	<td id=""HisDetails_Info_Source_url"">{0}</td>
										</tr>", sysModel.Source_Url);

                    strbld.AppendFormat(@"<tr><td nowrap=""nowrap"" width=""120px"" align=""right"">搜索词：</td>
											           <td id=""HisDetails_Info_Source_SearchEngines"">{0}</td>
											    </tr>", sysModel.Source_SearchEngines);

                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">入口：</td>
											<td id=""HisDetails_Info_Source_ExternalLinksEnter"">{0}</td>
										</tr>", sysModel.Source_ExternalLinksEnter);

                    // The invalid-chat and no-chat counts appear here and again in the chat-effect
                    // box below, under different ids. Both places must be updated if the model
                    // fields change.
                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">无效交谈：</td>
											<td id=""HisDetails_Info_Source_ChatEffect_Invalid"">{0}</td>
										</tr>", sysModel.ChatEffect_Invalid);

                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">未交谈：</td>
											<td id=""HisDetails_Info_Source_ChatEffect_NoChat"">{0}</td>
										</tr>", sysModel.ChatEffect_NoChat);

                    // AccessInfoList must be non-null before this point. A null list throws here,
                    // and the catch turns the whole result into an empty string. An empty list
                    // skips the access rows and also the friend-link row.
                    if (sysModel.AccessInfoList.Count > 0)
                    {
                        // OrderBy is stable, so records with equal vtime keep their original
                        // relative order. The sorted copy is stored back on the model, so the
                        // caller's object shows the ascending order after this call.
                        sysModel.AccessInfoList = sysModel.AccessInfoList.OrderBy(t => t.vtime).ToList();
                        foreach (HistoryDetailSystemsAnalysis.TrackInfo track in sysModel.AccessInfoList)
                        {
                            // Plus signs become spaces and nothing else is decoded. For example, a
                            // searchkey of "red+shoes" is shown as "red shoes", while a "%20" in
                            // it stays as written.
                            string searchKey = track.searchkey.Replace("+", " ");
                            // The referrer is encoded in two layers for the onclick argument.
                            // JavaScriptStringEncode makes it a valid string literal inside
                            // cilick_url('...'), and HtmlAttributeEncode is applied last because
                            // the browser decodes attribute entities before the script sees the
                            // value.
                            string referScript = HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(track.refer));
                            // alt, title and data-url are read as plain attribute text, so only
                            // the attribute layer is applied there.
                            string referAttr = HttpUtility.HtmlAttributeEncode(track.refer);
                            // Each access row shows the visit time, formatted through CheckData in
                            // yyyy-MM-dd HH:mm:ss, and a link to the referrer. The link text is
                            // the HTML-encoded search key, if any, then a space, then the domain
                            // that CheckData.Getdomain takes from the decoded referrer. With a
                            // blank key the text starts with that space.
                            strbld.AppendFormat(@"<tr><td nowrap=""nowrap"" width=""120px"" align=""right""></td><td class=""access-info"">{0}</td></tr>",
                                CheckData.DateTime_ToString(CheckData.Check_DateTime(track.vtime), "yyyy-MM-dd HH:mm:ss")
                                + @" <a class=""text-decoration_line_a"" onclick=""DetailsPage.cilick_url('" + referScript
                                + @"')"" alt=""" + referAttr
                                + @""" title=""" + referAttr
                                + @""" data-url=""" + referAttr
                                + @""">" + (string.IsNullOrWhiteSpace(searchKey) ? "" : HttpUtility.HtmlEncode(searchKey))
                                + " " + HttpUtility.HtmlEncode(CheckData.Getdomain(JAP.JAPDecode(track.refer))) + "</a>");
                        }
                        // The friend-link row sits inside the Count check, so it appears only when
                        // there is at least one access record. Its value is placed into the cell
                        // as markup.
                        if (!string.IsNullOrWhiteSpace(sysModel.FriendLink))
                            strbld.AppendFormat(@"<tr><td colspan=""2"">{0}</td></tr>", sysModel.FriendLink);
                    }

                    // The explanation row is written only when there is text, and it is hidden
                    // with display:none, so the value is in the page but not shown.
                    if (!string.IsNullOrEmpty(sysModel.Source_Explain))
                        strbld.AppendFormat(@"<tr style=""display: none""><td nowrap=""nowrap"" width=""120px""></td><td id=""HisDetails_Info_Source_Explain"" class=""read"">{0}</td>
										</tr>", sysModel.Source_Explain);

                    strbld.AppendFormat(@"</tbody></table>", new object[] { });

                    #endregion

                    #region 聊天效果
                    // The chat-effect box repeats the header layout of the source box, with its
                    // own edit anchor (change_back and ChatEffect).
                    strbld.AppendFormat(@" <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">
                                            <tbody>", new object[] { });

                    strbld.AppendFormat(@"<tr><td class=""bg"" nowrap=""nowrap"">
                                           <strong>聊天效果</strong>
                                        	</td>
                                       	<td id=""change_back"" class=""textRight editbtn glyphicon glyphicon-edit"">
                                            <div class=""auto-btn"" id=""ChatEffect""></div>
                                        	</td></tr>", new object[] { });

                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">未交谈：</td>
											<td id=""ChatEffect_NoChat"">{0}</td>
										</tr>", sysModel.ChatEffect_NoChat);

                    strbld.AppendFormat(@" <tr><td nowrap=""nowrap"" width=""120px"" align=""right"">无效交谈：</td>
											           <td id=""ChatEffect_Invalid"">{0}</td>
											    </tr>", sysModel.ChatEffect_Invalid);

                    // The normal, good and very-good counts are always written but hidden. Only
                    // no-chat and invalid are visible in this box.
                    strbld.AppendFormat(@"<tr style=""display: none""><td nowrap=""nowrap"" width=""120px"" align=""right"">普通：</td>
											<td id=""ChatEffect_Normal"">{0}</td>
										</tr>", sysModel.ChatEffect_Normal);

                    strbld.AppendFormat(@"<tr style=""display: none""><td nowrap=""nowrap"" width=""120px"" align=""right"">较好：</td>
											<td id=""ChatEffect_Good"">{0}</td>
										</tr>", sysModel.ChatEffect_Good);

                    strbld.AppendFormat(@" <tr style=""display: none""><td nowrap=""nowrap"" width=""120px"" align=""right"">很好：</td>
											<td id=""ChatEffect_VeryGood"">{0}</td>
										</tr>", sysModel.ChatEffect_VeryGood);

                    // As in the source box, the explanation row exists only when
                    // ChatEffect_Explain is non-empty.
                    if (!string.IsNullOrEmpty(sysModel.ChatEffect_Explain))
                        strbld.AppendFormat(@"<tr style=""display: none""><td width=""120px""></td><td id=""ChatEffect_Explain"" class=""read"">{0}</td>
										</tr>", sysModel.ChatEffect_Explain);

                    strbld.AppendFormat(@"</tbody></table>", new object[] { });
                    #endregion

                    #region 对话统计

                    strbld.AppendFormat(@" <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">
                                            <tbody>", new object[] { });

                    // This header spans both columns and has no edit anchor, unlike the two boxes
                    // above it.
                    strbld.AppendFormat(@"<tr><td colspan=""2"" class=""bg"" nowrap=""nowrap""><strong>对话统计</strong></td></tr>", new object[] { });

                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">活跃对话量：</td>
											<td id=""ChatStatistics_ActiveDialogue"">{0}</td>
										</tr>", sysModel.ChatStatistics_ActiveDialogue);

                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">访客发送信息：</td>
											<td id=""ChatStatistics_GuestSendInformation"">{0}</td>
										</tr>", sysModel.ChatStatistics_GuestSendInformation);

                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">平均每轮对话数：</td>
											<td id=""ChatStatistics_EveryConversation"">{0}</td>
										</tr>", sysModel.ChatStatistics_EveryConversation);

                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">单轮对话最大条数：</td>
											<td id=""ChatStatistics_SingleDialogue"">{0}</td>
										</tr>", sysModel.ChatStatistics_SingleDialogue);

                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">小于3轮对话数：</td>
											<td id=""ChatStatistics_SmallDialogue"">{0}</td>
										</tr>", sysModel.ChatStatistics_SmallDialogue);

                    strbld.AppendFormat(@" <tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">发送信息：</td>
											<td id=""ChatStatistics_SentInformation"">{0}</td>
										</tr>", sysModel.ChatStatistics_SentInformation);

                    // The hidden explanation cell is always empty here, unlike the other boxes,
                    // which fill theirs from the model.
                    strbld.AppendFormat(@"<tr style=""display: none""><td width=""120px""></td><td id=""ChatStatistics_Explain"" class=""read""></td></tr>", new object[] { });

                    strbld.AppendFormat(@"</tbody></table>", new object[] { });

                    #endregion

                    #region 邀请统计

                    strbld.AppendFormat(@" <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">
                                            <tbody>", new object[] { });

                    strbld.AppendFormat(@"<tr><td colspan=""2"" class=""bg"" nowrap=""nowrap""><strong>邀请统计</strong></td></tr>", new object[] { });

                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">接受邀请：</td>
											<td id=""Invitation_AcceptInvitation"">{0}</td>
										</tr>", sysModel.Invitation_AcceptInvitation);

                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">拒绝邀请：</td>
											<td id=""Invitation_RefusingInvitation"">{0}</td>
										</tr>", sysModel.Invitation_RefusingInvitation);

                    // Same empty hidden explanation cell as the dialogue box, kept so each box
                    // ends with a row of class read.
                    strbld.AppendFormat(@"<tr style=""display: none""><td width=""120px""></td><td id=""Invitation_Explain"" class=""read""></td></tr>", new object[] { });

                    strbld.AppendFormat(@"</tbody></table>", new object[] { });

                    #endregion

                    #region 浏览统计

                    strbld.AppendFormat(@" <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">
                                            <tbody>", new object[] { });

                    strbld.AppendFormat(@"<tr><td colspan=""2"" class=""bg"" nowrap=""nowrap""><strong>浏览统计</strong></td></tr>", new object[] { });

                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">累计停留时间：</td>
											<td id=""Visit_AccumulativeTime"">{0}</td>
										</tr>", sysModel.Visit_AccumulativeTime);

                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">累计浏览页数：</td>
											<td id=""Visit_AccumulativePageTime"">{0}</td>
										</tr>", sysModel.Visit_AccumulativePageTime);

                    // The cell id uses a different wording from the model property it shows. Page
                    // code finds the cell by the id, so renaming either side does not affect the
                    // other.
                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">平均每次浏览页数：</td>
											<td id=""Visit_EveryTimeBrowsePageTime"">{0}</td>
										</tr>", sysModel.Visit_AverageEachTimePageTime);

                    strbld.AppendFormat(@" <tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">浏览大于3页：</td>
											<td id=""Visit_LargePages"">{0}</td>
										</tr>", sysModel.Visit_LargePages);

                    strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">浏览小于3页：</td>
											<td id=""Visit_SmallPages"">{0}</td>
										</tr>", sysModel.Visit_SmallPages);

                    // Only the browsing box and the first two boxes have a model-filled
                    // explanation. This one is also written only when there is text.
                    if (!string.IsNullOrEmpty(sysModel.Visit_Explain))
                        strbld.AppendFormat(@"<tr style=""display: none""><td width=""120px""></td><td id=""Visit_Explain"" class=""read"">{0}</td>
									</tr>", sysModel.Visit_Explain);

                    strbld.AppendFormat(@"</tbody></table>", new object[] { });

                    #endregion
                }
            }
            catch (Exception ex)
            {
                // The log keeps the exception. Resetting the builder is what guarantees the empty
                // result described at its declaration.
                Logger.debug("生成详单HTML异常！", ex);
                strbld = new StringBuilder();
            }
            return strbld.ToString();
        }

        /// <summary>
        /// 生成访客信息栏HTML
        /// </summary>
        /// <param name="inforList"></param>
        /// <returns></returns>
        public static string MakeInforHtml(List<HistoryDetailSystemsAnalysis.VisitorInfo> inforList)
        {
            // A null list returns an empty string. Each visitor is built inside its own try, so
            // one bad item does not stop the others.
            StringBuilder strbld = new StringBuilder();
            if (inforList != null)
            {
                // index advances only after a visitor's block finishes without error. The
                // chatinfo_ and ConversationalBasicInformation_ suffixes therefore stay
                // consecutive over the visitors that rendered. Markup a failing visitor had
                // already appended stays in the output.
                int index = 0;
                foreach (HistoryDetailSystemsAnalysis.VisitorInfo item in inforList)
                {
                    try
                    {
                        strbld.AppendFormat(@" 
                                            <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">
											<tbody>
                                            <tr>", new object[] { });

                        strbld.AppendFormat(@"<td id=""chatinfo_{0}""><div class=""visit-time"">", index);

                        // item.time becomes part of the format string itself rather than an
                        // argument, so it must not contain braces or AppendFormat throws. The {0}
                        // is always filled with an empty string.
                        strbld.AppendFormat(item.time + @"</div>{0}</td></tr>", "");

                        strbld.AppendFormat(@"</tbody></table>", new object[] { });

                        // The edit anchor's id carries the visitor index, so each visitor block
                        // has its own ConversationalBasicInformation_n element.
                        strbld.AppendFormat(@"<table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">
											<tbody><tr>
											<td class=""textRight editbtn glyphicon glyphicon-edit"">
												<div id=""ConversationalBasicInformation_{0}"" class=""block-model"">
													<p onclick=""DetailsPage.editBottom('ConversationalBasicInformation',0)"">编辑</p>                                                
													</div><!--layer-model -->
											</td>
										</tr>", index);

                        strbld.AppendFormat(@"</tbody></table>", new object[] { });

                        strbld.AppendFormat(@" <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">
                                            <tbody>", new object[] { });

                        strbld.AppendFormat(@"<tr><td colspan=""2"" class=""bg"" nowrap=""nowrap""><strong>{0}</strong></td></tr>", "会话基本信息");

                        strbld.AppendFormat(@"</tbody></table>", new object[] { });

                        strbld.AppendFormat(@" <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">
                                            <tbody>", new object[] { });

                        // The id suffix is the fixed word CId and {2} is always empty. The cid is
                        // encoded twice for the HisDetailsPage.DealOtherCid('...') argument
                        // (script string, then attribute) and HTML-encoded once for the visible
                        // text.
                        strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">唯一ID:</td>
											<td id=""HisDetails_Info_Visitor_{0}"" onclick=""HisDetailsPage.DealOtherCid('{1}')"">{2}{3}</td>
										</tr>", "CId", HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(item.cid)), "", HttpUtility.HtmlEncode(item.cid));

                        // This optional row, like the ones after it, is written only when its
                        // field has non-whitespace text, so a blank field leaves no empty row
                        // behind.
                        if (!string.IsNullOrWhiteSpace(item.chatkind))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">会话系：</td>
											<td id=""HisDetails_Info_Visitor_ChatKind_{0}"">{1}</td>
										</tr>", "ChatKind", item.chatkind);

                        if (!string.IsNullOrWhiteSpace(item.startkind))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">初始会话模型：</td>
											<td id=""HisDetails_Info_Visitor_StartKind_{0}"">{1}</td>
										</tr>", "StartKind", item.startkind);

                        if (!string.IsNullOrWhiteSpace(item.endkind))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">最后会话模型：</td>
											<td id=""HisDetails_Info_Visitor_EndKind_{0}"">{1}</td>
										</tr>", "EndKind", item.endkind);

                        if (!string.IsNullOrWhiteSpace(item.cname))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">访客名称：</td>
											<td id=""HisDetails_Info_Visitor_CName_{0}"">{1}</td>
										</tr>", "CName", HttpUtility.HtmlEncode(item.cname));

                        if (!string.IsNullOrWhiteSpace(item.explain))
                        {
                            try
                            {
                                // The explanation is split on commas, every piece containing
                                // "finCType" is dropped, and the remaining pieces are joined with
                                // no separator. For example, "a,finCType=1,b" is shown as "ab".
                                string[] objArray = item.explain.Split(new string[] { "," }, StringSplitOptions.None);
                                string str = "";
                                foreach (string t in objArray)
                                {
                                    if (!t.Contains("finCType"))
                                        str += t;
                                }
                                strbld.AppendFormat(@"<tr>
									<td nowrap=""nowrap"" width=""120px"" align=""right"">说明：</td>
									<td id=""HisDetails_Info_Visitor_Explain_{0}"">{1}</td>
								</tr>", "Explain", HttpUtility.HtmlEncode(str));
                            }
                            catch (Exception)
                            {
                                // If the split fails, the raw explanation is logged and the row is
                                // skipped. The rest of the visitor block continues.
                                Logger.debug("访客说明 ：" + item.explain);
                            }
                        }

                        // DateTime.Parse uses the current culture. A value equal to
                        // DateTime.MinValue hides the row, and text that cannot be parsed throws
                        // to the visitor's catch, which drops the rest of that block. The row
                        // shows the original string, not a reformatted date.
                        if (!string.IsNullOrWhiteSpace(item.firstvisit))
                            if (DateTime.Parse(item.firstvisit) != DateTime.MinValue)
                                strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">首次访问：</td>
											<td id=""HisDetails_Info_Visitor_FirstVisit_{0}"">{1}</td>
										</tr>", "FirstVisit", item.firstvisit);

                        if (!string.IsNullOrWhiteSpace(item.lastvisit))
                            if (DateTime.Parse(item.lastvisit) != DateTime.MinValue)
                                strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">上次访问：</td>
											<td id=""HisDetails_Info_Visitor_LastVisit_{0}"">{1}</td>
										</tr>", "LastVisit", item.lastvisit);

                        if (!string.IsNullOrWhiteSpace(item.visitcount))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">访问次数：</td>
											<td id=""HisDetails_Info_Visitor_VisitCount_{0}"">{1}</td>
										</tr>", "VisitCount", item.visitcount);

                        if (!string.IsNullOrWhiteSpace(item.pvcount))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">累计访问：</td>
											<td id=""HisDetails_Info_Visitor_PVCount_{0}"">{1}</td>
										</tr>", "PVCount", item.pvcount);

                        strbld.AppendFormat(@"</tbody></table>", new object[] { });

                        strbld.AppendFormat(@" <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">
                                            <tbody>", new object[] { });

                        strbld.AppendFormat(@"<tr><td colspan=""2"" class=""bg"" nowrap=""nowrap""><strong>{0}</strong></td></tr>", "访问统计");

                        strbld.AppendFormat(@"</tbody></table>", new object[] { });

                        strbld.AppendFormat(@" <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">
                                            <tbody>", new object[] { });

                        // The statistics section writes the first-visit and last-visit rows again,
                        // with the same checks and ids as in the basic section.
                        if (!string.IsNullOrWhiteSpace(item.firstvisit))
                            if (DateTime.Parse(item.firstvisit) != DateTime.MinValue)
                                strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">首次访问：</td>
											<td id=""HisDetails_Info_Visitor_FirstVisit_{0}"">{1}</td>
										</tr>", "FirstVisit", item.firstvisit);

                        if (!string.IsNullOrWhiteSpace(item.lastvisit))
                            if (DateTime.Parse(item.lastvisit) != DateTime.MinValue)
                                strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">上次访问：</td>
											<td id=""HisDetails_Info_Visitor_LastVisit_{0}"">{1}</td>
										</tr>", "LastVisit", item.lastvisit);

                        // The visit-count row here carries the PVCount suffix in its id, not the
                        // VisitCount suffix used above.
                        if (!string.IsNullOrWhiteSpace(item.visitcount))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">访问次数：</td>
											<td id=""HisDetails_Info_Visitor_PVCount_{0}"">{1}</td>
										</tr>", "PVCount", item.visitcount);

                        if (!string.IsNullOrWhiteSpace(item.lastvisit))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">累计访问：</td>
											<td id=""HisDetails_Info_Visitor_TimeCount_{0}"">{1}</td>
										</tr>", "TimeCount", item.lastvisit);

                        // IP fields are HTML-encoded before insertion, like the name and the
                        // device fields below.
                        if (!string.IsNullOrWhiteSpace(item.ip))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">客户端IP：</td>
											<td id=""HisDetails_Info_Visitor_IP_{0}"">{1}</td>
										</tr>", "IP", HttpUtility.HtmlEncode(item.ip));

                        if (!string.IsNullOrWhiteSpace(item.ipv6))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">客户端IPv6：</td>
											<td id=""HisDetails_Info_Visitor_IPv6_{0}"">{1}</td>
										</tr>", "IPv6", HttpUtility.HtmlEncode(item.ipv6));

                        if (!string.IsNullOrWhiteSpace(item.ipfrom))
                        {
                            // One fixed region label is replaced by another before display. The
                            // assignment changes item.ipfrom on the caller's object, so the list
                            // keeps the rewritten text after this call.
                            if (item.ipfrom.Contains("中国元宇宙一部"))
                                item.ipfrom = item.ipfrom.Replace("中国元宇宙一部", "中国域名控股有限公司");
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">客户端IP所在地区：</td>
											<td id=""HisDetails_Info_Visitor_IpFrom_{0}"">{1}</td>
										</tr>", "IpFrom", HttpUtility.HtmlEncode(item.ipfrom));
                        }
                        //没有ipv6地址，就忽略这个标签
                        if (!string.IsNullOrWhiteSpace(item.ipfrom1))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">客户端IPv6所在地区：</td>
											<td id=""HisDetails_Info_Visitor_IPv6From_{0}"">{1}</td>
										</tr>", "IPv6From", HttpUtility.HtmlEncode(item.ipfrom1));

                        strbld.AppendFormat(@"</tbody></table>", new object[] { });

                        strbld.AppendFormat(@" <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">
                                            <tbody>", new object[] { });

                        // The device section follows the same pattern of a bold header table
                        // followed by a table of optional rows.
                        strbld.AppendFormat(@"<tr><td colspan=""2"" class=""bg"" nowrap=""nowrap""><strong>{0}</strong></td></tr>", "设备信息");

                        strbld.AppendFormat(@"</tbody></table>", new object[] { });

                        strbld.AppendFormat(@" <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">
                                            <tbody>", new object[] { });

                        if (!string.IsNullOrWhiteSpace(item.resolution))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">分辨率：</td>
											<td id=""HisDetails_Info_Visitor_Resolution_{0}"">{1}</td>
										</tr>", "Resolution", HttpUtility.HtmlEncode(item.resolution));

                        if (!string.IsNullOrWhiteSpace(item.monitorDescribe))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">显示器：</td>
											<td id=""HisDetails_Info_Visitor_MonitorDescribe_{0}"">{1}</td>
										</tr>", "MonitorDescribe", HttpUtility.HtmlEncode(item.monitorDescribe));

                        if (!string.IsNullOrWhiteSpace(item.lngdispalyname))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">浏览器语言：</td>
											<td id=""HisDetails_Info_Visitor_LngDispalyName_{0}"">{1}</td>
										</tr>", "LngDispalyName", HttpUtility.HtmlEncode(item.lngdispalyname));

                        if (!string.IsNullOrWhiteSpace(item.timezone))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">客户端时区：</td>
											<td id=""HisDetails_Info_Visitor_TimeZone_{0}"">{1}</td>
										</tr>", "TimeZone", HttpUtility.HtmlEncode(item.timezone));

                        if (!string.IsNullOrWhiteSpace(item.os))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">操作系统：</td>
											<td id=""HisDetails_Info_Visitor_OS_{0}"">{1}</td>
										</tr>", "OS", HttpUtility.HtmlEncode(item.os));

                        if (!string.IsNullOrWhiteSpace(item.browser))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">浏览器：</td>
											<td id=""HisDetails_Info_Visitor_Browser_{0}"">{1}</td>
										</tr>", "Browser", HttpUtility.HtmlEncode(item.browser));

                        if (!string.IsNullOrWhiteSpace(item.useragent))
                            strbld.AppendFormat(@"<tr>
											<td nowrap=""nowrap"" width=""120px"" align=""right"">客户端型号：</td>
											<td id=""HisDetails_Info_Visitor_UserAgent_{0}"">{1}</td>
										</tr>", "UserAgent", HttpUtility.HtmlEncode(item.useragent));

                        strbld.AppendFormat(@"</tbody></table>", new object[] { });

                        strbld.AppendFormat(@"</tbody></table>", new object[] { });

                        strbld.AppendFormat(@"</tbody></table>", new object[] { });

                        strbld.AppendFormat(@"</tbody></table>", new object[] { });
                        // Reached only when the whole visitor block was built, which keeps the
                        // index consecutive as described at its declaration.
                        index++;
                    }
                    catch (Exception e)
                    {
                        // After the exception is logged, the loop moves to the next visitor
                        // without removing what the failed one had appended.
                        Logger.debug("生成访客信息栏Html异常", e);
                    }
                }
            }
            return strbld.ToString();
        }

        /// <summary>
        /// 生成聊天记录HTML
        /// </summary>
        /// <param name="chartList"></param>
        /// <param name="cid"></param>
        /// <returns></returns>
        public static string MakeChatHtml(List<HistoryDetailSystemsAnalysis.ChatRecordForHtml> chartList, string cid)
        {
            // The list is not null-checked. A null list throws inside the try and the method
            // returns an empty string. An exception in any record stops the loop, but markup from
            // records already handled is kept.
            StringBuilder strbld = new StringBuilder();
            // index numbers the per-record elements chatrecord_, chatrecord_btn_ and
            // chatrecord_table_, so page code can address one conversation's header, button cell
            // and table.
            int index = 0;
            try
            {
                foreach (HistoryDetailSystemsAnalysis.ChatRecordForHtml chat in chartList)
                {
                    strbld.AppendFormat(@" <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">
                                            <tbody>", new object[] { });

                    strbld.AppendFormat(@"<tr><td id=""chatrecord_{0}""><div class=""visit-time"">", index);

                    // ChatDate is joined into the format string like item.time in MakeInforHtml,
                    // so it must not contain braces. {1} gives the button cell its index.
                    strbld.AppendFormat(chat.ChatDate + @"</div>{0}</td><td id=""chatrecord_btn_{1}""></td></tr>", "", index);

                    strbld.AppendFormat(@"</tbody></table>", new object[] { });

                    strbld.AppendFormat(@" <table class=""content-table"" id=""chatrecord_table_{0}"" border=""0"" cellspacing=""0"" cellpadding=""0"">
                                            <tbody>", index);

                    strbld.AppendFormat(@"<tr><td colspan=""2"" class=""session-id"">{0}</td></tr>", chat.Sessionid);

                    strbld.AppendFormat(@"<tr><td colspan=""2"" class=""bg""></td></tr>", new object[] { });

                    // VisitorType decides the line under the session id: 1 repeats the session id
                    // with a label, 2 shows a no-records notice, and any other value gives an
                    // empty row.
                    if (chat.VisitorType == 1)
                        strbld.AppendFormat(@"<tr><td colspan=""2"">{0}</td></tr>", "会话ID：" + chat.Sessionid);
                    else if (chat.VisitorType == 2)
                        strbld.AppendFormat(@"<tr><td colspan=""2"">{0}</td></tr>", "无聊天记录");
                    else
                        strbld.AppendFormat(@"<tr><td colspan=""2""></td></tr>", new object[] { });

                    strbld.AppendFormat(@"</tbody></table>", new object[] { });

                    // Type 2 records never render messages. For other types, an empty message list
                    // still emits an empty chat-list element, so the page always has the list.
                    if (chat.VisitorType != 2)
                    {
                        if (chat != null && chat.ChatRecordList.Count == 0)
                        {
                            string emptyHtml = @"<ul class=""chat-list""></ul>";
                            strbld.Append(emptyHtml);
                        }
                        else
                        {
                            foreach (HistoryDetailSystemsAnalysis.ChatRecordContent record in chat.ChatRecordList)
                            {
                                // Quoted-message records, kind 31 whose text starts with
                                // <CITEMSG>, are not passed to MakeHistoryChatHtml. After the
                                // marker is removed, the text is split on '|' and fields 5, 6 and
                                // 7 are URL-decoded as the quoted id, time and text. For example,
                                // "<CITEMSG>a|b|c|d|e|42|t|hi" gives id "42", time "t" and text
                                // "hi".
                                if (record.Kind == 31 && record.Text.StartsWith("<CITEMSG>"))
                                {
                                    try
                                    {
                                        string citeValue = record.Text.Replace("<CITEMSG>", "");
                                        if (!string.IsNullOrEmpty(citeValue))
                                        {
                                            string citeMsgId = string.Empty;
                                            string citeMsgTime = string.Empty;
                                            string citeMsgText = string.Empty;
                                            string[] citeArr = citeValue.Split('|');
                                            if (citeArr != null && citeArr.Length != 0)
                                            {
                                                if (citeArr.Length > 5)
                                                    citeMsgId = HttpUtility.UrlDecode(citeArr[5]);
                                                if (citeArr.Length > 6)
                                                    citeMsgTime = HttpUtility.UrlDecode(citeArr[6]);
                                                if (citeArr.Length > 7)
                                                    citeMsgText = HttpUtility.UrlDecode(citeArr[7]);
                                            }
                                            // The quote is handed to
                                            // CheckData.DealVisitorMsgCiteMsgInfo only when both
                                            // id and text are present. A missing time alone does
                                            // not suppress it.
                                            if (!string.IsNullOrEmpty(citeMsgId) && !string.IsNullOrEmpty(citeMsgText))
                                                CheckData.DealVisitorMsgCiteMsgInfo(strbld, citeMsgId, citeMsgTime, citeMsgText);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    // All other records are rendered one at a time. An empty
                                    // result, such as a kind with no layout, appends nothing.
                                    string chatHtml = MakeHistoryChatHtml(cid, record.Kind, record.Amendtime, record.Text, record.Operator, record.Guestname, record.OfflineMsg, chat.ChatRecordList);
                                    if (!string.IsNullOrEmpty(chatHtml))
                                        strbld.Append(chatHtml);
                                }
                            }
                        }
                    }
                    strbld.Append(@"</tbody></table>");
                    strbld.Append(@"</tbody></table>");
                    strbld.Append(@"</tbody></table>");
                    // index advances once per conversation, whatever its type or number of
                    // messages.
                    index++;
                }
            }
            catch (Exception ex)
            {
                Logger.debug("生成聊天记录Html异常", ex);
            }
            return strbld.ToString();
        }

        /// <summary>
        /// Newtonsoft.Json writes the list as a JSON array. A null list gives the text "null".
        /// </summary>
        internal static string SerializeQualityDetail(List<HistoryDetailSystemsAnalysis.BaiduQualityDetailData> qualityList)
        {
            return JsonConvert.SerializeObject(qualityList);
        }

        /// <summary>
        /// 字符转图片
        /// </summary>
        /// <param name="kind"></param>
        /// <param name="text"></param>
        /// <param name="amendtime"></param>
        /// <param name="cid"></param>
        /// <returns></returns>
        static string DisposeChatContent(int kind, string text, DateTime amendtime, string cid)
        {
            // Used for the bodies of visitor, operator and file messages. It recognizes a few
            // structured formats by prefix and otherwise passes the text through unchanged. An
            // exception is logged and only what was already appended is returned.
            StringBuilder strbld = new StringBuilder();
            try
            {
                // Emoji are converted before format detection, so the prefix checks below test the
                // converted text. When the helper reports no conversion, the original text is
                // kept.
                if (EmojiUtil.EmojiToImageString(PublicData.Instance.HistoryInitData.serverurl, text, out string content))
                {
                    text = content;
                }

                string strMsg = text;
                // The text is split on '|' once, up front. Only the first branch below uses this
                // array; the others split again themselves.
                string[] strMsgArr = strMsg.Split('|');

                string strOrginalValue = string.Empty;
                string strLastValue = string.Empty;
                string UrlValue = string.Empty;
                string TitleValue = string.Empty;
                string btnValue = string.Empty;
                string DetailsValue = string.Empty;

                // In this format, field 2 is a comma list whose last item ends in a double quote.
                // The text after the last comma, up to that last quote, becomes UrlValue, and the
                // title and details values are derived from it. For example, field 2 of a,b,img1"
                // gives UrlValue img1, TitleValue img1开场白 and DetailsValue
                // img1&type=ThanksAndVisitingCardGraphicDetails.
                if (strMsg.StartsWith(PeldetraManager.MsgChatToHtmlNoBtnHead))
                {
                    if (strMsgArr.Length > 2)
                    {
                        strOrginalValue = strMsgArr[2].ToString();
                        strLastValue = strOrginalValue.Substring(strOrginalValue.LastIndexOf(",") + 1, strOrginalValue.Length - strOrginalValue.LastIndexOf(",") - 1);
                        // If the last item has no double quote, LastIndexOf returns -1 and
                        // Substring throws. The catch logs it and the method returns an empty
                        // string.
                        UrlValue = strLastValue.Substring(0, strLastValue.LastIndexOf("\""));
                        TitleValue = UrlValue + "开场白";
                        DetailsValue = UrlValue + "&type=ThanksAndVisitingCardGraphicDetails";
                    }

                    if (strMsgArr.Length > 0)
                    {
                        // Field 1 selects the layout. v3 writes the reply paragraph, plus a button
                        // paragraph whose data-itemValue and text are field 3 when that field is
                        // non-empty. v1 and v2 add TitleValue after the dot in data-dateTime. Any
                        // other value writes nothing. data-dateTime always starts with the
                        // URL-encoded field 2 followed by a dot, and data-src-big is UrlValue with
                        // "big" appended.
                        if (strMsgArr[1].Equals("v3"))
                        {
                            btnValue = string.Empty;

                            if (strMsgArr.Length > 3)
                            {
                                btnValue = strMsgArr[3];
                                if (!string.IsNullOrEmpty(btnValue))
                                    strbld.AppendFormat(@"<p class=""reply"" data-gb=""chat"" data-dateTime=""{0}."" data-type=""ThanksAndVisitingCardGraphicReply"" data-src=""{1}"" data-href=""{2}"" data-hrefTitle=""{3}"" data-src-big=""{4}"" ></p>{5}",
                                        HttpUtility.UrlEncode(strOrginalValue), UrlValue, DetailsValue, TitleValue, UrlValue + "big", "<p class=\"reply-btn show cursor\" data-gb=\"chat\" data-action=\"btn\" data-itemValue=\"" + btnValue + "\">" + btnValue + "</p>");
                                else
                                    strbld.AppendFormat(@"<p class=""reply"" data-gb=""chat"" data-dateTime=""{0}."" data-src=""{1}"" data-href=""{2}"" data-hrefTitle=""{3}"" data-src-big=""{4}"" ></p>{5}",
                                        HttpUtility.UrlEncode(strOrginalValue), UrlValue, DetailsValue, TitleValue, UrlValue + "big", "");
                            }
                            else
                                strbld.AppendFormat(@"<p class=""reply"" data-gb=""chat"" data-dateTime=""{0}."" data-src=""{1}"" data-href=""{2}"" data-hrefTitle=""{3}"" data-src-big=""{4}"" ></p>{5}",
                                   HttpUtility.UrlEncode(strOrginalValue), UrlValue, DetailsValue, TitleValue, UrlValue + "big", "");


                        }
                        else if (strMsgArr[1].Equals("v1"))
                            strbld.AppendFormat(@"<p class=""reply"" data-gb=""chat"" data-dateTime=""{0}.{3}"" data-src=""{1}"" data-href=""{2}"" data-hrefTitle=""{3}"" data-src-big=""{4}"" ></p>{5}",
                                   HttpUtility.UrlEncode(strOrginalValue), UrlValue, DetailsValue, TitleValue, UrlValue + "big", "");
                        else if (strMsgArr[1].Equals("v2"))
                            strbld.AppendFormat(@"<p class=""reply"" data-gb=""chat"" data-dateTime=""{0}.{3}"" data-src=""{1}"" data-href=""{2}"" data-hrefTitle=""{3}"" data-src-big=""{4}"" ></p>{5}",
                                 HttpUtility.UrlEncode(strOrginalValue), UrlValue, DetailsValue, TitleValue, UrlValue + "big", "");
                    }
                }
                else if (strMsg.StartsWith("<v"))//商品、优惠券、日记本卡片
                {
                    // Card format: field 1 is the card type (v1 product, v2 coupon, v3 diary book)
                    // and field 2 is the card's JSON. Fewer than three fields or an unknown type
                    // produce nothing.
                    string[] cardArr = strMsg.Split('|');
                    if (cardArr != null && cardArr.Length > 2)
                    {
                        string cardType = cardArr[1];
                        if (cardType == "v1")
                        {
                            // The JSON is URL-encoded twice, so it is decoded twice. For example,
                            // %257B becomes %7B and then {. MakeHistoryChatHtml skips its
                            // whitespace rewriting for "<v" text so this payload reaches here
                            // unchanged.
                            string productJson = HttpUtility.UrlDecode(HttpUtility.UrlDecode(cardArr[2]));
                            if (!string.IsNullOrEmpty(productJson))
                            {
                                BaiduNM_ProductData product = null;
                                try
                                {
                                    // Malformed JSON is ignored. A card is rendered only when
                                    // deserialization gives an object with a non-empty goodsId.
                                    product = JsonConvert.DeserializeObject<BaiduNM_ProductData>(productJson);
                                }
                                catch
                                {
                                }
                                if (product != null && !string.IsNullOrEmpty(product.goodsId))
                                    strbld.AppendLine(PeldetraManager.MakeBaiduNMCardHtml(cardType, product));
                            }
                        }
                        else if (cardType == "v2")
                        {
                            string couponJson = HttpUtility.UrlDecode(HttpUtility.UrlDecode(cardArr[2]));
                            if (!string.IsNullOrEmpty(couponJson))
                            {
                                BaiduNM_CouponData coupon = null;
                                try
                                {
                                    coupon = JsonConvert.DeserializeObject<BaiduNM_CouponData>(couponJson);
                                }
                                catch
                                {
                                }
                                // Same rule for coupons: no card unless couponId is present.
                                if (coupon != null && !string.IsNullOrEmpty(coupon.couponId))
                                    strbld.AppendLine(PeldetraManager.MakeBaiduNMCardHtml(cardType, coupon));
                            }
                        }
                        else if (cardType == "v3")
                        {
                            string diaryBookJson = HttpUtility.UrlDecode(HttpUtility.UrlDecode(cardArr[2]));
                            if (!string.IsNullOrEmpty(diaryBookJson))
                            {
                                BaiduNM_DiaryBookData diaryBook = null;
                                try
                                {
                                    diaryBook = JsonConvert.DeserializeObject<BaiduNM_DiaryBookData>(diaryBookJson);
                                }
                                catch
                                {
                                }
                                // Same rule for diary books, keyed on diaryBookId.
                                if (diaryBook != null && !string.IsNullOrEmpty(diaryBook.diaryBookId))
                                    strbld.AppendLine(PeldetraManager.MakeBaiduNMCardHtml(cardType, diaryBook));
                            }
                        }
                    }
                }
                else if (strMsg.Contains("finCType"))//表单信息
                {
                    string[] fieldArr = strMsg.Split('|');
                    if (fieldArr.Length > 1)
                    {
                        strbld.AppendFormat(@"<table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0"">", new object[] { });
                        strbld.AppendFormat(@"<tbody>", new object[] { });
                        strbld.AppendFormat(@"<tr><td colspan=""2""><table>", new object[] { });
                        foreach (string field in fieldArr)
                        {
                            string[] pair = field.Split('\u001b');
                            if (pair.Length > 1)
                            {
                                // The line breaks only space out the generated markup and do not
                                // affect how the table displays.
                                strbld.AppendFormat("\r\n", new object[] { });
                                // Labels and values are concatenated into the format string rather
                                // than passed as arguments, so they must not contain braces. They
                                // are inserted as given.
                                strbld.AppendFormat(@"<tr><td nowrap=""nowrap"" align=""right"">" + pair[0] + "：</td>", new object[] { });
                                strbld.AppendFormat(@"<td>" + pair[1] + "</td>", new object[] { });
                                strbld.AppendFormat(@"</tr>", new object[] { });
                                strbld.AppendFormat("\r\n", new object[] { });
                            }
                        }
                        strbld.AppendFormat(@"</table></td></tr>", new object[] { });
                        strbld.AppendFormat(@"</tbody></table>", new object[] { });
                    }
                }
                else if (strMsg.ToLower().Contains(PeldetraManager.MsgChatToHtmlAllBtnHead))//all版
                {
                    string response = HtmlTagsCheck.ConvertBigImgToAtag(strMsg);
                    strbld.Append(response);
                }
                else
                {
                    // Text matching none of the formats is appended unchanged.
                    strbld.Append(strMsg);
                }
            }
            catch (Exception err)
            {
                Logger.debug("显示图片信息Html出错", err);
            }

            return strbld.ToString();
        }

        /// <summary>
        /// Renders one chat message as a list item chosen by kind. The text goes through a fixed
        /// order of rewrites: account-specific conversion, site-capture unwrapping, phone masking,
        /// message-app unwrapping, whitespace conversion and quick-reply expansion. The switch then
        /// sees only the final text. Kinds without a case return an empty string, and an exception
        /// returns what was already appended.
        /// </summary>
        public static string MakeHistoryChatHtml(string cid, int kind, DateTime amendtime, string text, string toperator, string guestname, bool offlinemsg, List<HistoryDetailSystemsAnalysis.ChatRecordContent> chatRecordList)//toperator||guestname
        {
            StringBuilder strbld = new StringBuilder();
            // A null or empty text is treated as an empty string, so the later prefix tests never
            // see null.
            string strMsg = !string.IsNullOrEmpty(text) ? text : "";

            // The time label keeps only hours and minutes, HH:mm, of amendtime.
            string _strClassCss_lb = CheckData.DateTime_ToString(amendtime, "HH:mm");
            try
            {
                #region 处理字符信息
                //帐户特殊字符处理
                if (cid.ToUpper().StartsWith("A_")) TencentTGManage.ConvertContentToSWT(ref kind, ref strMsg);

                if (strMsg.StartsWith("WSMS1"))// 如果是网址收录类型解析出内容
                {
                    try
                    {
                        // Only text with exactly three '|' fields is unwrapped, to its URL-decoded
                        // third field. Other field counts are left as they are, and a decoding
                        // error is ignored.
                        if (strMsg.Split('|').Length == 3)
                            strMsg = HttpUtility.UrlDecode(strMsg.Split('|')[2]);
                    }
                    catch (Exception)
                    {
                    }
                }

                // Phone masking runs on the unwrapped text, before any other format is recognized,
                // so every later branch sees the masked text.
                strMsg = PublicClass.HidePhoneNumberForChatContent(strMsg, amendtime, cid);

                if (strMsg.StartsWith("<&WHATSAPPTYPE>"))
                {
                    string[] strTempArry = strMsg.Split('|');
                    // At least five fields are needed. The shown text becomes "WhatsApp:" followed
                    // by the URL-decoded field 4, and the other fields are dropped.
                    if (strTempArry.Length >= 5)
                        strMsg = "WhatsApp:" + HttpUtility.UrlDecode(strTempArry[4]);
                }

                // Except for "<v" card payloads, line breaks and literal backslash-n sequences are
                // removed and every space becomes &nbsp;, so runs of spaces survive in HTML. For
                // example, "a  b" becomes "a&nbsp;&nbsp;b".
                if (!CheckData.Check_String(strMsg).StartsWith("<v"))
                    strMsg = strMsg.Replace("\n", "").Replace("\r", "").Replace(" ", "&nbsp;").Replace("\\n", "");
                if (strMsg.Contains("<div id=\"inPerugiaMapImageLink\">") && strMsg.Contains("before=\"Piazza Italia"))
                {
                    strMsg = strMsg.Replace("图：", "").Replace("谷歌地图——", "");

                    string pattern = @"before=""Piazza\sItalia\n(.*?)""";
                    Match result = Regex.Match(strMsg, pattern, RegexOptions.IgnoreCase);
                    string strAddr = result.Groups["1"].Value;
                    if (!string.IsNullOrEmpty(strAddr))
                    {
                        strMsg = strMsg.Replace(strAddr, "&brvbar;");

                        string strContent = string.Format("<a href=\"https://www.google.com.hk/maps/place/{0}\" target=\"_blank\">查看地图</a>", HttpUtility.UrlEncode(strAddr));
                        strMsg = strMsg.Replace("我的位置在“Piazza Italia", strContent);
                    }
                }

                // Quick replies match their prefix in any case. Field 1 is split on '&' to find
                // the quickReplyRecord= and quickRelayDesc= parts. The number that is shown is the
                // whole of field 1, not just the record part.
                if (strMsg.ToLower().StartsWith("<quickreply>")) //处理快捷回复
                {

                    string[] strings = strMsg.Split(new char[] { '|' });
                    if (strings.Length > 0)
                    {
                        string[] strTemp = strings[1].Split('&');
                        string studentID = strings[1];
                        string studentIDTemp = "";
                        string quickRelayDesc = "";
                        foreach (var itemTemp in strTemp)
                        {
                            if (itemTemp.Contains("quickReplyRecord="))
                                studentIDTemp = itemTemp.Replace("quickReplyRecord=", "");
                            if (itemTemp.Contains("quickRelayDesc="))
                                quickRelayDesc = itemTemp.Replace("quickRelayDesc=", "");

                        }
                        // With field 1 "quickReplyRecord=QuickReplyRecord&quickRelayDesc=hi", the
                        // text becomes a plain description: the whole field 1 as the number and
                        // "hi" as the description. Any other record value gives instead a
                        // view-record link carrying the URL-encoded field 1, followed by the
                        // description.
                        if (studentIDTemp == "QuickReplyRecord")
                            strMsg = string.Format("快捷回复描述\r\n快捷回复咨询编号：{0}\r\n描　　述：{1}", studentID, quickRelayDesc);
                        else
                        {
                            StringBuilder strbld2 = new StringBuilder();
                            strbld2.Append("");
                            strbld2.AppendFormat(@"<a class=""daohang"" onclick=""DetailsPage.onclickViewChatRecord('{0}')"">查看咨询记录√</a>",
                                 HttpUtility.UrlEncode(studentID));
                            strbld2.AppendFormat(@"快捷回复咨询编号：{0}",
                                 quickRelayDesc);
                            strMsg = strbld2.ToString();
                        }
                    }
                }

                #endregion
                #region 分类处理聊天内容

                // Every layout uses the guest name. A missing name becomes the default label, and
                // a given name is HTML-encoded first.
                if (string.IsNullOrEmpty(guestname))
                    guestname = "访客";
                else
                    guestname = HttpUtility.HtmlEncode(guestname);
                // kind is cast straight to Enums.ChatWordKind. A value with no case below falls
                // through and the method returns an empty string.
                switch ((Enums.ChatWordKind)kind)
                {
                    // A system message addressed to the guest: shown with the guest avatar and the
                    // text as the body, without passing through DisposeChatContent.
                    case Enums.ChatWordKind.SysWordForGuest:
                        {
                            strbld.AppendFormat(@" <li class=""self"">
														<span class=""time"">{0}</span>
														<img class=""tx"" src=""./resource/images/guest.png"" alt=""头像网图"">
														<div class=""message"">
															<p class=""title"">{1}</p>
															<div class=""message-content"">{2}</div>
														</div>
														</li>", _strClassCss_lb, string.Format("网站系统消息：发送给{0}", guestname), strMsg);
                        }
                        break;
                    case Enums.ChatWordKind.ServerKindTick:
                        {
                            if (!string.IsNullOrEmpty(strMsg))
                            {
                                // A tick message needs at least two '|' fields and shows only
                                // field 1 as an interval line. Shorter text produces nothing.
                                string[] tickArr = strMsg.Split('|');
                                if (tickArr.Length > 1)
                                    strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, tickArr[1]);
                            }
                        }
                        break;
                    case Enums.ChatWordKind.VisitorWord:
                        {
                            // FormatMargin runs before the sound check, so the sound prefix test
                            // sees the reformatted text.
                            strMsg = PublicClass.FormatMargin(strMsg);
                            strbld.AppendFormat(@"<li class=""self""><span class=""time"">{1}</span>
														<img class=""tx"" src=""./resource/images/guest.png"" alt=""头像网图"">
														<div class=""message"">
															<p class=""title"">{0}</p>", guestname, _strClassCss_lb);

                            // For sound messages, field 0, which still begins with the marker,
                            // goes to AudioPlayer.DealSoundHttpPath and field 1 is the duration.
                            // The text is rebuilt with a comma. For example, "<SOUNDTYPE>a.amr|5"
                            // becomes "<SOUNDTYPE>" plus the resolved path plus ",5".
                            if (strMsg.StartsWith("<SOUNDTYPE>"))
                            {
                                string[] strMsgArr = strMsg.Split('|');
                                string soundPath = string.Empty;
                                string timeLength = string.Empty;
                                if (strMsgArr.Length > 0)
                                    soundPath = AudioPlayer.DealSoundHttpPath(strMsgArr[0]);
                                if (strMsgArr.Length > 1)
                                    timeLength = strMsgArr[1];
                                strMsg = "<SOUNDTYPE>" + soundPath + "," + timeLength;
                            }

                            strbld.AppendFormat(@"<div class=""message-content"">{0}</div>
														</div>
														</li>", DisposeChatContent(kind, strMsg, amendtime, cid));
                        }
                        break;
                    case Enums.ChatWordKind.OperatorWord:
                        {
                            // The personal setting decides the layout. When it is on, operator
                            // messages use the same left-hand layout as visitors, with the
                            // operator avatar. When it is off, the item gets the operator class
                            // and an extra operator-content wrapper.
                            if (PublicData.Instance.PersonalUsageSettingsModel.chat_msg_all_justifyleft)
                            {
                                strbld.AppendFormat(@"<li class=""self""><span class=""time"">{1}</span>
														<img class=""tx"" src=""./resource/images/xinx.png"" alt=""头像网图"">
														<div class=""message"">
															<p class=""title"">{0}</p>", toperator, _strClassCss_lb);
                                strbld.AppendFormat(@"<div class=""message-content"">{0}</div>
														</div>
														</li>", DisposeChatContent(kind, strMsg, amendtime, cid));
                            }
                            else
                            {
                                strbld.AppendFormat(@"<li class=""self operator""><span class=""time"">{1}</span>
														<img class=""tx"" src=""./resource/images/xinx.png"" alt=""头像网图"">
														<div class=""message"">
															<p class=""title"">{0}</p>", toperator, _strClassCss_lb);
                                strbld.Append(@"<div class=""operator-content"">");
                                strbld.AppendFormat(@"<div class=""message-content"">{0}</div>
														</div>
														</li>", DisposeChatContent(kind, strMsg, amendtime, cid));
                                strbld.Append(@"</div>");
                            }
                        }
                        break;
                    case Enums.ChatWordKind.FileUpload:
                        {
                            strMsg = PublicClass.FormatMargin(strMsg);
                            // The file-upload marker in the text is replaced by the (possibly
                            // encoded) guest name before the body is processed.
                            strMsg = strMsg.Replace(PeldetraManager.GuestFileBegin, guestname);
                            strbld.AppendFormat(@"<li class=""self""><span class=""time"">{1}</span>
														<img class=""tx"" src=""./resource/images/guest.png"" alt=""头像网图"">
														<div class=""message"">
															<p class=""title"">{0}</p>", guestname, _strClassCss_lb);
                            strbld.AppendFormat(@"<div class=""message-content"">{0}</div>
														</div>
														</li>", DisposeChatContent(kind, strMsg, amendtime, cid));
                        }
                        break;
                    case Enums.ChatWordKind.GuestTel:
                        {
                            string[] strTelArr = strMsg.Split('|');

                            // Only text with exactly two '|' fields renders. It shows URL-decoded
                            // field 1 as the sender number and field 0 as the target, then appends
                            // the raw text after a clearing div.
                            if (strTelArr.Length == 2)
                                strbld.Append(string.Format(@" <li class=""self"">
														<span class=""time"">{0}</span>
														<img class=""tx"" src=""./resource/images/xinx.png"" alt=""头像网图"">
														<div class=""message"">
															<p class=""title"">{1}</p>
															<div class=""message-content"">访客&nbsp;{2}&nbsp;--&nbsp;信息发送给&nbsp;{3}</div>
<div class=""cb""></div>{4}</div>
														</li>", _strClassCss_lb, string.Format("信息由{0}发出来源于访客端", guestname), HttpUtility.UrlDecode(strTelArr[1]), HttpUtility.UrlDecode(strTelArr[0]), strMsg));
                        }
                        break;
                    case Enums.ChatWordKind.SysWordForOperator:
                        {
                            // For operator-side system messages, the branches are tested in order
                            // and the first matching prefix wins. Where a new prefix is placed
                            // therefore decides which text it claims. Text matching no prefix ends
                            // in the offline, link or button-operation layouts at the bottom.
                            if (string.Equals(strMsg, "WORDCHANGE") || string.Equals(strMsg, "Wordchange"))
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, string.Format("访客{0}改变了访问页面", guestname));
                            else if (strMsg.StartsWith("WORDCHANGE"))
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb
                                    , string.Format("访客{0}的访问页面改为<a href=\"{1}\" target=\"_blank\">{1}</a>", guestname, HttpUtility.UrlDecode(strMsg.Replace("WORDCHANGE", ""))));
                            else if (strMsg.StartsWith("WORDCHANGEERR"))//访问页面改变打开失败
                            {
                                string[] strArr = strMsg.Split('|');
                                if (strArr.Length >= 3)
                                    strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb
                                        , string.Format("访客{0}的访问页面{1}改为<a href=\"{2}\" target=\"_blank\">{2}</a>", guestname, HttpUtility.UrlDecode(strArr[1]), HttpUtility.UrlDecode(strArr[2])));
                            }
                            else if (strMsg.StartsWith("WordchangeDesc"))
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, string.Format("访客{0}的访问页面改为{1}", guestname, strMsg.Replace("WordchangeDesc", "")));
                            else if (strMsg.StartsWith("SysChangeWordForGuest"))
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, string.Format("修改访客{0}{1}", guestname, strMsg.Replace("SysChangeWordForGuest", "")));
                            else if (strMsg.StartsWith("操作"))
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, string.Format("{0}", strMsg.Replace("操作", "")));
                            else if (strMsg.StartsWith("访客跳转到"))
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, string.Format("{0}", strMsg.Replace("访客跳转到", "")));
                            else if (strMsg.StartsWith(PeldetraManager.msgSubmitTbnAccountName))
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, string.Format("已发送淘宝账号名信息"));
                            else if (strMsg.StartsWith(PeldetraManager.invitationConnectErrMsgHead))
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, strMsg.Replace(PeldetraManager.invitationConnectErrMsgHead, ""));
                            else if (strMsg.StartsWith("VisitorComeMsg"))
                            {
                                string value = strMsg.Replace("VisitorComeMsg", "");
                                strbld.AppendFormat(@"<li class=""interval"">
										<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, value);
                            }
                            else if (strMsg.StartsWith("VisitorLeaveMsg"))
                            {
                                string value = strMsg.Replace("VisitorLeaveMsg", "");
                                strbld.AppendFormat(@"<li class=""interval"">
										<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, value);
                            }
                            else if (strMsg.StartsWith(PeldetraManager.jsAndJqueryErrMsgHead))
                                strbld.AppendFormat(@"<li class=""interval_ex""><span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb,
                                     strMsg.Replace(PeldetraManager.jsAndJqueryErrMsgHead, ""));
                            else if (strMsg.StartsWith(PeldetraManager.msgToKefu))
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, string.Format("发给客服：{0}", strMsg.Replace(PeldetraManager.msgToKefu, "")));
                            else if (strMsg.StartsWith(PeldetraManager.messageForTu))
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, string.Format("换图时发送稍等信息：{0}", strMsg.Replace(PeldetraManager.messageForTu, "")));
                            else if (strMsg.StartsWith(PeldetraManager.inviteVoiceMsgFlagHead))
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, string.Format("请求视频"));
                            else if (strMsg.StartsWith(PeldetraManager.invitationMsgFlagHead))
                            {
                                if (strMsg.StartsWith(PeldetraManager.invitationMsgFlagHeadOperatorRevoke))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.invitationMsgFlagHeadOperatorRevoke, "");
                                    toperator = PeldetraManager.mangerBeShortNameForServer + "撤销了邀请：";
                                }
                                else if (strMsg.StartsWith(PeldetraManager.invitationMsgFlagHeadOperatorRevokeForAuto))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.invitationMsgFlagHeadOperatorRevokeForAuto, "");
                                    toperator = "系统：";
                                }
                                else if (strMsg.StartsWith(PeldetraManager.baiduVisitorInviteMsgFlagHeadForAutoAnswer))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.baiduVisitorInviteMsgFlagHeadForAutoAnswer, "");
                                    toperator = PeldetraManager.baiduAutoMsgName;
                                    // A leading agent-name marker switches to the agent label and
                                    // is removed from the text.
                                    if (strMsg.StartsWith("<智能体名称>"))
                                    {
                                        toperator = PeldetraManager.baiduRobotZhiNengTiMsgName;
                                        strMsg = strMsg.Replace("<智能体名称>", "");
                                    }
                                }
                                else if (strMsg.StartsWith(PeldetraManager.qudaoVisitorInviteMsgFlagHeadForAutoAnswer))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.qudaoVisitorInviteMsgFlagHeadForAutoAnswer, "");
                                    toperator = QuDao360TGManage.qudaoAutoMsgName;
                                    if (strMsg.StartsWith("<智能体名称>"))
                                    {
                                        toperator = QuDao360TGManage.qudaoRobotZhiNengTiMsgName;
                                        strMsg = strMsg.Replace("<智能体名称>", "");
                                    }
                                }
                                else if (strMsg.StartsWith(PeldetraManager.YunYingVisitorInviteMsgFlagHeadForAutoAnswer))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.YunYingVisitorInviteMsgFlagHeadForAutoAnswer, "");
                                    toperator = PeldetraManager.YunYingAutoMsgName;
                                }
                                else if (strMsg.StartsWith(PeldetraManager.visitorInviteMsgFlagHeadForYSKAutoAnswer))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.visitorInviteMsgFlagHeadForYSKAutoAnswer, "");
                                    toperator = PeldetraManager.YSKAutoMsgName;
                                    if (strMsg.StartsWith("<智能体名称>"))
                                    {
                                        toperator = "阅识课智能体";
                                        strMsg = strMsg.Replace("<智能体名称>", "");
                                    }
                                }
                                else if (strMsg.StartsWith(PeldetraManager.visitorInviteMsgFlagHeadForNoLongerSendEmail))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.visitorInviteMsgFlagHeadForNoLongerSendEmail, "");
                                }
                                else if (strMsg.StartsWith(PeldetraManager.visitorInviteMsgFlagHeadForNoLongerSendEmailForOFFLINE))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.visitorInviteMsgFlagHeadForNoLongerSendEmailForOFFLINE, "");
                                }
                                else if (strMsg.StartsWith(PeldetraManager.QQGameToAskFriedTagHead))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.QQGameToAskFriedTagHead, "");
                                }
                                else if (strMsg.StartsWith(PeldetraManager.cniaofangInviteTagHead))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.cniaofangInviteTagHead, "");
                                }
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, string.Format("{0}", strMsg.Replace(PeldetraManager.invitationMsgFlagHead, "")));
                            }
                            else if (strMsg.StartsWith(PeldetraManager.sendAutoMessageMsgFlagHead))
                            {
                                //如果以发送自动回复信息的标志头开头，解析出系统发送回去的信息
                                if (strMsg.StartsWith(PeldetraManager.visitorInviteMsgFlagHeadForAutoAnswer))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.visitorInviteMsgFlagHeadForAutoAnswer, "");
                                    toperator = PeldetraManager.mangerBeShortNameForServer + "发送了自动回应信息：";
                                }
                                else if (strMsg.StartsWith(PeldetraManager.visitorInviteMsgFlagHeadForAutoAnswerForClickSend))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.visitorInviteMsgFlagHeadForAutoAnswerForClickSend, "");
                                    toperator = "系统发送了自动回应信息：";
                                }
                                else if (strMsg.StartsWith(PeldetraManager.YunYingVisitorInviteMsgFlagHeadForAutoAnswer))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.YunYingVisitorInviteMsgFlagHeadForAutoAnswer, "");
                                    toperator = PeldetraManager.YunYingAutoMsgName;
                                }
                                else if (strMsg.StartsWith(PeldetraManager.visitPicMsgFlagHeadForPELDETRAOpActionAutoAnswer))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.visitPicMsgFlagHeadForPELDETRAOpActionAutoAnswer, "");
                                    toperator = "系统发送了图片信息：";
                                }
                                else if (strMsg.StartsWith(PeldetraManager.visitExpressionMsgFlagHeadForPELDETRAOpActionAutoAnswer))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.visitExpressionMsgFlagHeadForPELDETRAOpActionAutoAnswer, "");
                                    toperator = "系统发送了表情信息：";
                                }
                                else if (strMsg.StartsWith(PeldetraManager.visitxstOpDefAutoMsgFlagHeadForPELDETRAOpActionAutoAnswer))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.visitxstOpDefAutoMsgFlagHeadForPELDETRAOpActionAutoAnswer, "");
                                    toperator = "系统发送了常用回复规则：";
                                }
                                else if (strMsg.StartsWith(PeldetraManager.visitMulxstOpDefAutoMsgFlagHeadForPELDETRAOpActionAutoAnswer))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.visitMulxstOpDefAutoMsgFlagHeadForPELDETRAOpActionAutoAnswer, "");
                                    toperator = "系统发送了多媒体文件：";
                                }
                                else if (strMsg.StartsWith(PeldetraManager.autoCallTelOnlyCanUseOnPcClientHeadFlag))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.autoCallTelOnlyCanUseOnPcClientHeadFlag, "");
                                    toperator = "系统发送了软电话按钮代码";
                                }
                                else if (strMsg.StartsWith(PeldetraManager.sendAutoMessageMsgFlagHead))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.sendAutoMessageMsgFlagHead, "");
                                    toperator = "系统发送了信息：";
                                }
                                else if (strMsg.StartsWith(PeldetraManager.autoReplayForWhiteListForMemDataBaseClearExpired))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.autoReplayForWhiteListForMemDataBaseClearExpired, "");
                                    // Here and in the next few branches, the remaining text is
                                    // folded into the label as well as left in strMsg. Both are
                                    // printed, so the remainder appears twice.
                                    toperator = "系统规定" + strMsg;
                                }
                                else if (strMsg.StartsWith(PeldetraManager.autoChangeBlackOrWhiteListen))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.autoChangeBlackOrWhiteListen, "");
                                    toperator = "系统清除" + strMsg;
                                }

                                else if (strMsg.StartsWith(PeldetraManager.autoReplayForTopVisitCountInit))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.autoReplayForTopVisitCountInit, "");
                                    toperator = "系统限制会话" + strMsg;
                                }
                                else if (strMsg.StartsWith(PeldetraManager.CommonReplayConfig))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.CommonReplayConfig, "");
                                    toperator = "系统发送常用语配置信息" + strMsg;
                                }

                                else if (strMsg.StartsWith(PeldetraManager.autoReplayForAutoBackChatContext))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.autoReplayForAutoBackChatContext, "");
                                    toperator = "系统自动发送恢复会话信息";
                                }
                                else if (strMsg.StartsWith(PeldetraManager.autoReplayForAutoBackChatContextChange))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.autoReplayForAutoBackChatContextChange, "");
                                    toperator = "系统自动发送" + strMsg;
                                }
                                else if (strMsg.StartsWith(PeldetraManager.CallTelTemp))
                                {
                                    strMsg = strMsg.Replace(PeldetraManager.CallTelTemp, "");
                                    toperator = "系统发送了语音电话信息：";
                                }
                                else
                                    toperator = "系统发送了信息：";
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, HttpUtility.UrlDecode(toperator + strMsg));
                            }
                            else if (strMsg.StartsWith(PeldetraManager.redInfoFromVisitorMessageHead))
                            {
                                // This case writes a paragraph instead of a list item and ignores
                                // the message text.
                                strbld.AppendFormat(@" <p class=""example m""><span>{0}</span></p>", (PeldetraManager.mangerBeShortNameForServer + "修改访客页面"));
                            }
                            else if (strMsg.StartsWith(PeldetraManager.messageForQQBrowser))
                            {
                                strMsg = strMsg.Replace(PeldetraManager.messageForQQBrowser, "");
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, string.Format("【提示】请尽量提醒访客使用浑然的浏览器，如Chrome、Firefox【QQ浏览器用户注意】若QQ浏览器无法正常发送信息，请在QQ浏览器浏览页面的左下角选择“急速模式”，即可正常发送。部分电脑需选&quot;兼容模式&quot;"));
                            }

                            else if (strMsg.StartsWith(PeldetraManager.messageForRecordVisit))
                            {
                                // The text left after the head is the step number. For example, a
                                // remainder of 3 shows as "用户态：第3步访问".
                                string step = strMsg.Replace(PeldetraManager.messageForRecordVisit, "");
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb,
                                 string.Format("用户态：第{0}步访问 ", step));
                            }
                            else if (offlinemsg)
                            {
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, string.Format("离线消息：{0}", strMsg));
                            }
                            else if (strMsg.StartsWith("<a class=\"daohang\" href=\" +" + CheckData.ServerHttpPath("vfahsxBaR36UMkYMyGpy") + "?action=openBizzVisitRecord&kind=1&cid=\">查看咨询记录</a>"))
                            {
                                strbld.AppendFormat(@"<li class=""interval"">
												<span class=""time"">{0}</span><span class=""] about-read c-pointer "" data-key=""info"">{1}</span></li>", _strClassCss_lb, string.Format(strMsg));
                            }
                            else
                            {
                                // The fallback for operator-side system text is a button-operation
                                // bubble that shows the text as given.
                                strbld.AppendFormat(@"<li class=""self"">
												<span class=""time"">{0}</span>
												<img class=""tx"" src=""./resource/images/xinx.png"" alt=""头像网图"">
												<div class=""message"">
													<p class=""title"">{1}</p>
													<div class=""message-content"">{2}</div>
												</div></li>", _strClassCss_lb, PeldetraManager.mangerBeShortNameForServer + "按钮操作", strMsg);
                            }
                        }
                        break;
                    case Enums.ChatWordKind.RobotQuestion:
                        {
                            strbld.AppendFormat(@"<li class=""self c-radius""><span class=""time"">{0}</span>
													<img class=""tx"" src=""./resource/images/guest.png"" alt=""头像网图"">
													<div class=""message"">
													<p class=""title"">{1}&nbsp;&nbsp;问</p>
													<div class=""message-content"">{2}</div>
												</div>
											   </li>",
                                                      _strClassCss_lb, guestname, strMsg);
                        }
                        break;
                    case Enums.ChatWordKind.RobotQuestionAnswer:
                        {
                            // An answer with no operator takes the robot name from the shared
                            // history data.
                            if (string.IsNullOrEmpty(toperator))
                                toperator = PublicData.Instance.HistoryInitData.robotName;
                            strbld.AppendFormat(@"<li class=""self c-radius""><span class=""time"">{0}</span>
													<img class=""tx"" src=""./resource/images/guest.png"" alt=""头像网图"">
													<div class=""message"">
													<p class=""title"">由{1}回复&nbsp;&nbsp;答</p>
													<div class=""message-content"">{2}</div>
												</div>
											   </li>", _strClassCss_lb,
                                               toperator, strMsg);
                        }
                        break;
                    case Enums.ChatWordKind.LiuYan:
                        {
                            // The leave-message text is split on ":::::" (the IgnoreCase option
                            // has no effect on this delimiter). Later pieces are re-joined with
                            // <BR> when they contain the screen-file marker, and with the original
                            // delimiter otherwise. For example, "a:::::b:::::Mc", where M is the
                            // marker, becomes "a:::::b<BR>Mc".
                            string[] strArray = System.Text.RegularExpressions.Regex.Split(strMsg, ":::::", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                            string strTemp = "";
                            int i = 0;
                            foreach (var item in strArray)
                            {
                                if (i == 0)
                                    strTemp += item;
                                else
                                {
                                    if (item.Contains(PeldetraManager.RestoreScreenFileBegin))
                                        strTemp += "<BR>" + item;
                                    else
                                        strTemp += ":::::" + item;
                                }
                                i++;
                            }

                            // The time appears twice, in the time span and again before the
                            // message text.
                            strbld.Append(@"<li class=""self c-radius"">
                                        <span class=""time"">" + _strClassCss_lb + @"</span>
													<img class=""tx"" src=""./resource/images/guest.png"" alt=""头像网图"">
													<div class=""message"">
													<p class=""title"">访客" + guestname + @"在页面留言：</p>
													<div class=""message-content"">" + CheckData.DateTime_ToString(amendtime, "HH:mm") + @" 留言：" + strTemp + @"</div>
												</div>
											   </li>");
                        }
                        break;
                }
                #endregion
            }
            catch (Exception _err)
            {
                // After the exception is logged, whatever the chosen case had already appended is
                // returned.
                Logger.debug("访问记录生成出错！", _err);
            }

            return strbld.ToString(); ;
        }

        #region 脚印

        /// <summary>
        /// 生成浏览轨迹的HTML信息
        /// </summary>
        /// <param name="trailList"></param>
        /// <returns></returns>
        public static string MakeTrailHtml(List<HistoryDetailSystemsAnalysis.TrackData> trailList)
        {
            // The list is not null-checked, and unlike the other builders there is no outer catch,
            // so a null list throws to the caller. An empty list returns an empty string.
            StringBuilder strbld = new StringBuilder();
            // strHis opens another table and is written whenever the calendar day changes between
            // two consecutive rows.
            string strHis = @" <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0""><tbody>";

            if (trailList.Count == 0)
                strbld.Append(@"");
            else
            {
                strbld.AppendFormat(@" <table class=""content-table"" style=""overflow-x:hidden;word-wrap:break-word;word-break:break-all;white-space:normal;border-collapse: collapse;"" border=""0"" cellspacing=""0"" cellpadding=""0"">
                                            <tbody><tr><td class=""bg"" nowrap=""nowrap""><strong>对话详单</strong></td></tr>", new object[] { });

                // MinValue means no row has been written yet, so the first row never gets a day
                // separator.
                DateTime preTime = DateTime.MinValue;

                foreach (HistoryDetailSystemsAnalysis.TrackData item in trailList)
                {
                    // Each trail item has its own try. An item that fails, for example one with a
                    // null from or enter part, is logged and skipped, and the rest of the list
                    // continues.
                    try
                    {
                        //处理xss攻击--避免前端页面出现js
                        if (item.enter != null)
                        {
                            if (item.enter.fristName != null)
                            {
                                // Removes the encoded angle brackets &#60; and &#62; from every
                                // text field. Link URLs are then also URL-encoded, so quotes and
                                // brackets become %xx inside onclick and the attributes. This
                                // changes the caller's items, and running the method twice on the
                                // same list would encode the URLs a second time.
                                item.enter.fristName = item.enter.fristName.Replace("&#60;", "").Replace("&#62;", "");
                            }
                            if (item.enter.linkUrl != null)
                            {
                                item.enter.linkUrl = item.enter.linkUrl.Replace("&#60;", "").Replace("&#62;", "");
                                item.enter.linkUrl = HttpUtility.UrlEncode(item.enter.linkUrl);
                            }
                            if (item.enter.titile != null)
                            {
                                item.enter.titile = item.enter.titile.Replace("&#60;", "").Replace("&#62;", "");
                            }
                            if (item.enter.value != null)
                            {
                                item.enter.value = item.enter.value.Replace("&#60;", "").Replace("&#62;", "");
                            }
                        }
                        if (item.from != null)
                        {
                            if (item.from.fristName != null)
                            {
                                item.from.fristName = item.from.fristName.Replace("&#60;", "").Replace("&#62;", "");
                            }
                            if (item.from.linkUrl != null)
                            {
                                item.from.linkUrl = item.from.linkUrl.Replace("&#60;", "").Replace("&#62;", "");
                                item.from.linkUrl = HttpUtility.UrlEncode(item.from.linkUrl);
                            }
                            if (item.from.titile != null)
                            {
                                item.from.titile = item.from.titile.Replace("&#60;", "").Replace("&#62;", "");
                            }
                            if (item.from.value != null)
                            {
                                item.from.value = item.from.value.Replace("&#60;", "").Replace("&#62;", "");
                            }
                        }

                        // Three layouts are chosen by whether vTime and from.linkUrl are blank.
                        // With no vTime but a source link, the item's frist time is used. With
                        // both, vTime is used. With vTime but no source link, a compact row with
                        // the residence time is written. An item with neither writes nothing.
                        if (string.IsNullOrWhiteSpace(item.vTime) && !string.IsNullOrWhiteSpace(item.from.linkUrl))
                        {
                            // Days are compared as yyyy-MM-dd text, so the time of day is ignored.
                            // Two rows on the same day get no separator; the first row of a later
                            // day gets one.
                            if (!(DateTime.Parse(item.frist).ToString("yyyy-MM-dd")).Equals(preTime.ToString("yyyy-MM-dd")) && preTime != DateTime.MinValue)
                                strbld.AppendFormat(strHis, new object[] { });//分割线
                            strbld.AppendFormat(@"<tr><td><a class=""text_a""><div class=""detailed-list-wrap""><strong class=""dl-name"">{0}</strong>
                                                        <p class=""url_list"" ><a class=""text-decoration_line_a"" onclick=""DetailsPage.cilick_url('" + item.from.linkUrl + @"')"" alt=""" + item.from.linkUrl + @""" title=""" + item.from.linkUrl + @""">{1}</a>&nbsp;{2}</p>
                                                    </div></a></td></tr><tr>
                                                    <td><a class=""text_a""><div class=""detailed-list-wrap""><b class=""dl-name"">{3}</b><p class=""url_list"" ><a class=""text-decoration_line_a"" onclick=""DetailsPage.cilick_url('" + item.enter.linkUrl + @"')"" alt=""" + item.enter.linkUrl + @""" title=""" + item.enter.linkUrl + @""">{4}</a>&nbsp;{5}</p></div></a></td></tr>",
                                                    item.frist + (string.IsNullOrWhiteSpace(item.from.fristName) ? "" : item.from.fristName), item.from.titile, item.from.value, "页面", item.enter.titile, item.enter.value);
                            // preTime is updated only for rows actually written, so skipped items
                            // do not affect where separators fall.
                            preTime = DateTime.Parse(item.frist);
                        }
                        else if (!string.IsNullOrWhiteSpace(item.vTime) && !string.IsNullOrWhiteSpace(item.from.linkUrl))
                        {
                            if (!(DateTime.Parse(item.vTime).ToString("yyyy-MM-dd")).Equals(preTime.ToString("yyyy-MM-dd")) && preTime != DateTime.MinValue)
                                strbld.AppendFormat(strHis, new object[] { });//分割线
                            strbld.AppendFormat(@"<tr><td><a class=""text_a""><div class=""detailed-list-wrap""><strong class=""dl-name"">{0}</strong>
                                                        <p class=""url_list"" ><a class=""text-decoration_line_a"" onclick=""DetailsPage.cilick_url('" + item.from.linkUrl + @"')"" alt=""" + item.from.linkUrl + @""" title=""" + item.from.linkUrl + @""">{1}</a>&nbsp;{2}</p>
                                                    </div></a></td></tr><tr>
                                                    <td><a class=""text_a""><div class=""detailed-list-wrap""><b class=""dl-name"">{3}</b><p class=""url_list"" ><a class=""text-decoration_line_a"" onclick=""DetailsPage.cilick_url('" + item.enter.linkUrl + @"')"" alt=""" + item.enter.linkUrl + @""" title=""" + item.enter.linkUrl + @""">{4}</a>&nbsp;{5}</p></div></a></td></tr>",
                                                    item.vTime + (string.IsNullOrWhiteSpace(item.from.fristName) ? "" : item.from.fristName), item.from.titile, item.from.value, "页面", item.enter.titile, item.enter.value);
                            preTime = DateTime.Parse(item.vTime);
                        }
                        else if (!string.IsNullOrWhiteSpace(item.vTime) && string.IsNullOrWhiteSpace(item.from.linkUrl))
                        {
                            if (!(DateTime.Parse(item.vTime).ToString("yyyy-MM-dd")).Equals(preTime.ToString("yyyy-MM-dd")) && preTime != DateTime.MinValue)
                                strbld.AppendFormat(strHis, new object[] { });//分割线
                            // In the compact row, {0} is the residence time, {1} the fixed word 页面
                            // (used twice), {2} the entry page title and {3} its value. The source
                            // and entry URLs go only into the onclick calls.
                            strbld.AppendFormat(@"<tr><td><a style=""padding-right: 0px;"" class=""text_a""><div class=""detailed-list-wrap""><strong class=""dl-name"">{0} &nbsp;<a class=""text-decoration_line_a"" onclick=""DetailsPage.cilick_url('" + item.enter.linkUrl + @"')"">{2}</a></strong> &nbsp;
                                                    <p class=""url_list"" >{1}&nbsp; 从 <a class=""text-decoration_line_a"" onclick=""DetailsPage.cilick_url('" + item.from.linkUrl + @"')"">{1}</a> 进入 <a class=""text-decoration_line_a"" onclick=""DetailsPage.cilick_url('" + item.enter.linkUrl + @"')"">{3}</a></p>
                                                    </div></a></td></tr>",
                                                    item.residenceTime, "页面", item.enter.titile, item.enter.value);
                            preTime = DateTime.Parse(item.vTime);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.debug("生成浏览轨迹的HTML信息错误", ex);
                    }
                }
                // Closes the outer trail table. It is only written when the list was non-empty.
                strbld.AppendFormat(@"</tbody></table>", new object[] { });
            }
            return strbld.ToString();
        }

        #endregion

        /// <summary>The start data of the page's malicious-visitor panel (it holds no fields).</summary>
        public static Model.Jsons.SerachMaliceVisitor.SearchMaliceVisitor_json_output GetInitMaliceData()
        {
            return new Model.Jsons.SerachMaliceVisitor.SearchMaliceVisitor_json_output();
        }

        /// <summary>
        /// The Baidu quality-check scores of the chat (table History_Baidu_Quality_Info_Detail), one row each, in the
        /// table style of the other detail blocks; no rows give an empty block.
        /// </summary>
        public static string MakeBaiduQualityHtml(List<HistoryDetailSystemsAnalysis.BaiduQualityDetailData> qualityList)
        {
            StringBuilder strbld = new StringBuilder();
            if (qualityList == null || qualityList.Count == 0) return string.Empty;
            strbld.Append(@" <table class=""content-table"" border=""0"" cellspacing=""0"" cellpadding=""0""><tbody><tr><td class=""bg"" nowrap=""nowrap"" colspan=""5""><strong>质检</strong></td></tr>");
            foreach (var item in qualityList)
            {
                // Each row has five cells: the day as yyyy-MM-dd, the HTML-encoded operator, the
                // service and quality scores as given, and the HTML-encoded remark. This matches
                // the five-column span of the header.
                strbld.AppendFormat(@"<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td></tr>",
                    CheckData.DateTime_ToString(item.SyncDataDay, "yyyy-MM-dd"), HttpUtility.HtmlEncode(item.Operator),
                    item.service_score, item.quality_score, HttpUtility.HtmlEncode(item.Remark));
            }
            strbld.Append("</tbody></table>");
            return strbld.ToString();
        }
    }
}
