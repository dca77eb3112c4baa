/*
 * Answers a paged chat-history search from the embedded Chromium page and pushes the result back
 * to the page as a script call. The handler reads thirty-one string arguments from the page and
 * builds two SQL queries over the ChatInfo table of the current site's chat database from optional
 * filter fragments. One query reads one page of rows and the other reads the total count. When any
 * visitor-level filter is set, each chat row also drives a query against the VisitInfo table in a
 * separate visit database, and that result decides which Chat objects are added and how the total
 * is weighted. The page list, total and paging values are then serialized into one call to
 * vmMessItem.getdata in the frame named left.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using Chromium.Remote.Event;
using IxreDor.Common;
using IxreDor.Model;
using Net.HtmlUI;
using Newtonsoft.Json;

namespace IxreDor.BusinessLogic
{
	public partial class GetChatBLL : JSObject
	{
		/// <summary>
		/// Runs as a V8 handler, so its only output is the script it runs in the browser frame; it
		/// returns nothing to the caller. Arguments are read by fixed position, so the page must
		/// send all thirty-one of them in this order. Index 16 is the page number, index 17 the
		/// page size and index 18 a value passed straight back to the page.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetChatWithPagingGao(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			// Only a missing or empty first argument stops the handler quietly. If fewer than
			// thirty-one arguments arrive, the indexing below throws before the try block, so the
			// catch at the end never logs it.
			if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				return;
			}
			// Positions 0 and 1 are the start and end dates, which Convert.ToDateTime parses
			// inside the try block; a bad date is caught and logged there rather than here.
			string text = e.Arguments[0].ToString();
			string text2 = e.Arguments[1].ToString();
			string text3 = e.Arguments[2].ToString();
			string text4 = e.Arguments[3].ToString();
			string text5 = e.Arguments[4].ToString();
			string text6 = e.Arguments[5].ToString();
			string text7 = e.Arguments[6].ToString();
			// The status argument becomes a raw SQL fragment. The first literal maps to no
			// condition, the second to a WHERE clause on an empty Receiver, and any other value
			// goes into the SQL text as given.
			if (text7 == "全部")
			{
				text7 = "";
			}
			else if (text7 == "未接入")
			{
				text7 = "WHERE a.Receiver = ''";
			}
			string text8 = e.Arguments[7].ToString();
			string text9 = e.Arguments[8].ToString();
			string text10 = e.Arguments[9].ToString();
			string text11 = e.Arguments[10].ToString();
			string text12 = e.Arguments[11].ToString();
			string text13 = e.Arguments[12].ToString();
			string text14 = e.Arguments[13].ToString();
			string text15 = e.Arguments[14].ToString();
			string text16 = e.Arguments[15].ToString();
			string text17 = e.Arguments[16].ToString();
			string text18 = e.Arguments[17].ToString();
			string text19 = e.Arguments[18].ToString();
			string text20 = e.Arguments[19].ToString();
			string text21 = e.Arguments[20].ToString();
			string text22 = e.Arguments[21].ToString();
			string text23 = e.Arguments[22].ToString();
			string text24 = e.Arguments[23].ToString();
			string text25 = e.Arguments[24].ToString();
			string text26 = e.Arguments[25].ToString();
			string text27 = e.Arguments[26].ToString();
			string text28 = e.Arguments[27].ToString();
			string text29 = e.Arguments[28].ToString();
			string text30 = e.Arguments[29].ToString();
			string text31 = e.Arguments[30].ToString();
			// Writes every received argument as one JSON object to the daily log, under the names
			// the page uses, before any query runs, so a failing search can be matched to its
			// inputs.
			ErrorLog.AddLogOneDay("第一次检索sql开始：" + JsonConvert.SerializeObject(new
			{
				begintime = text,
				endtime = text2,
				taskid = text3,
				keyword = text4,
				ip = text5,
				isnew = text6,
				isjiejue = text7,
				content = text8,
				siteid = text9,
				tag = text10,
				customername = text11,
				nikename = text12,
				managername = text13,
				searchwherechat = text14,
				searchwhere = text15,
				adscode = text16,
				viewshow = text17,
				viewpage = text18,
				viewlimit = text19,
				urlshow = text20,
				urldata = text21,
				visitshow = text22,
				lrsid = text23,
				lrcid = text24,
				isguest = text25,
				isreceptionist = text26,
				isvis = text27,
				srcurlshow = text28,
				srcurl = text29,
				actives = text30,
				inactives = text31
			}));
			// These three hold optional include or exclude LIKE fragments. They stay empty unless
			// both the search text and a mode of exactly include or exclude are supplied; any
			// other mode adds no fragment.
			string text32 = "";
			string text33 = "";
			string text34 = "";
			// The srcurl fragment depends on the argument at index 9 and the mode at index 27, and
			// @srcurl is later bound to that same index-9 value.
			if (text10 != "")
			{
				if (text28 == "include")
				{
					text32 = " AND srcurl like '%'|| @srcurl ||'%'";
				}
				else if (text28 == "exclude")
				{
					text32 = " AND srcurl not like '%'|| @srcurl ||'%'";
				}
			}
			// The ua fragment depends on the argument at index 10 and the mode at index 28, and
			// @ua is bound to that same index-10 value.
			if (text11 != "")
			{
				if (text29 == "include")
				{
					text33 = " AND ua like '%'|| @ua ||'%'";
				}
				else if (text29 == "exclude")
				{
					text33 = " AND ua not like '%'|| @ua ||'%'";
				}
			}
			// The lrip fragment belongs to the VisitInfo query, not the ChatInfo query. Its
			// pattern comes from index 30 and its mode from index 29, and it is bound as
			// @lripfilter on the visit database.
			if (text31 != "")
			{
				if (text30 == "include")
				{
					text34 = " AND lrip like '%'|| @lripfilter ||'%'";
				}
				else if (text30 == "exclude")
				{
					text34 = " AND lrip not like '%'|| @lripfilter ||'%'";
				}
			}
			// Maps the AI-status argument the same way as the status argument. The second literal
			// becomes an AND isAI = 1 fragment, and it is concatenated ahead of the status
			// fragment in both queries.
			if (text27 == "全部")
			{
				text27 = "";
			}
			else if (text27 == "未接入")
			{
				text27 = "AND isAI = 1 ";
			}
			// The list gathers Chat objects for the page and num gathers the total that the page
			// shows. num stays zero if the count query returns no rows.
			List<Chat> list = new List<Chat>();
			int num = 0;
			// The chat database path is built from the current site id. The visit database path
			// below uses the site id from the init data instead, so the two can point at different
			// site folders.
			string tordeLioDataPath = PublicClass.GetTordeLioDataPath(PublicClass.currentSiteId + "TordeLio", PublicClass.chatAndMsgDbFileName);
			try
			{
				// Resolving the visit path inside the try block means a failure to build it is
				// logged like any query error.
				string tordeLioDataPath2 = PublicClass.GetTordeLioDataPath(PublicData.Instance.InitData.WebSiteID + "TordeLio", "WebSiteVisitCountData.db");
				using (SQLiteConnection sqliteConnection = new SQLiteConnection("Data Source=" + tordeLioDataPath))
				{
					// One connection and one transaction serve both the page query and the count
					// query, which are read-only, and the transaction is committed after both have
					// run.
					sqliteConnection.Open();
					using (SQLiteTransaction sqliteTransaction = sqliteConnection.BeginTransaction())
					{
						using (SQLiteCommand sqliteCommand = new SQLiteCommand(sqliteConnection))
						{
							// Each optional filter contributes either an empty string or an AND
							// clause, and the eleven slots fill placeholders {0} to {10} in a
							// fixed order. The date range, the ordering by local creation time and
							// LIMIT @start,@length always follow. The outer select adds
							// countparam, which is the number of ChatInfo rows sharing each row's
							// cid.
							sqliteCommand.CommandText = string.Format("SELECT *,(select count(1) from ChatInfo where cid=a.cid) as countparam FROM (SELECT id,cid,sid,tick,keyword,datetime(createtime,'localtime') as createtime,datetime(endtime,'localtime') as endtime,ip,ipmark,trails,nowcusname,cusmsgcount,vismsgcount,lr_sid,lr_cid FROM ChatInfo a " + text27 + text7 + text32 + text33 + "{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10} AND datetime(createtime,'localtime')>=@starttime AND datetime(createtime,'localtime')<=@endtime ORDER BY datetime(createtime,'localtime') LIMIT @start,@length) a", new object[] {
								string.IsNullOrEmpty(text3) ? "" : " AND taskid = @taskid",
								string.IsNullOrEmpty(text4) ? "" : " AND (keyword like '%'|| @keyword ||'%' OR tickems like '%'|| @keyword ||'%')",
								string.IsNullOrEmpty(text5) ? "" : " AND ip = @ip",
								string.IsNullOrEmpty(text6) ? "" : " AND isnew = @isnew",
								string.IsNullOrEmpty(text8) ? "" : " AND lastmessage like '%'|| @content ||'%'",
								string.IsNullOrEmpty(text9) ? "" : " AND siteid = @siteid",
								string.IsNullOrEmpty(text12) ? "" : " AND nickename like '%'|| @nickename ||'%'",
								string.IsNullOrEmpty(text13) ? "" : " AND managername like '%'|| @managername ||'%'",
								string.IsNullOrEmpty(text14) ? "" : " AND cid in (select DISTINCT(cid) from ChatInfo where (request like '%'||@searchwherechat||'%' or response like '%'||@searchwherechat||'%') AND (datetime(messagetime,'localtime')>=@starttime AND datetime(messagetime,'localtime')<=@endtime))",
								string.IsNullOrEmpty(text15) ? "" : " AND searchwhere like '%'|| @searchwhere ||'%'",
								string.IsNullOrEmpty(text16) ? "" : " AND adscode = @adscode"
							});
							// The start date is bound as given, and both sides of the comparison
							// use SQLite's localtime conversion of createtime.
							SQLiteParameter sqliteparameter = new SQLiteParameter("@starttime", Convert.ToDateTime(text));
							// One day is added to the end date, so a date parsed as midnight still
							// admits every row created during that whole day under the <=
							// comparison.
							SQLiteParameter sqliteparameter2 = new SQLiteParameter("@endtime", Convert.ToDateTime(text2).AddDays(1.0));
							// The offset is (page - 1) * size. For example, page 3 with size 20
							// skips 40 rows, so the query returns rows 41 to 60. Page 1 gives
							// offset 0. A non-numeric page or size throws a FormatException, which
							// the catch below logs.
							SQLiteParameter sqliteparameter3 = new SQLiteParameter("@start", (int.Parse(text17) - 1) * int.Parse(text18));
							// The page size is bound as the original string, and SQLite converts
							// it when it applies LIMIT.
							SQLiteParameter sqliteparameter4 = new SQLiteParameter("@length", text18);
							sqliteCommand.Parameters.Add(sqliteparameter);
							sqliteCommand.Parameters.Add(sqliteparameter2);
							sqliteCommand.Parameters.Add(sqliteparameter3);
							sqliteCommand.Parameters.Add(sqliteparameter4);
							// Parameters are added only when their fragment is present. Binding is
							// by name, so the order of these blocks does not have to follow the
							// placeholder order.
							if (!string.IsNullOrEmpty(text4))
							{
								SQLiteParameter sqliteparameter5 = new SQLiteParameter("@keyword", text4);
								sqliteCommand.Parameters.Add(sqliteparameter5);
							}
							if (!string.IsNullOrEmpty(text6))
							{
								SQLiteParameter sqliteparameter6 = new SQLiteParameter("@isnew", text6);
								sqliteCommand.Parameters.Add(sqliteparameter6);
							}
							if (!string.IsNullOrEmpty(text8))
							{
								SQLiteParameter sqliteparameter7 = new SQLiteParameter("@content", text8);
								sqliteCommand.Parameters.Add(sqliteparameter7);
							}
							if (!string.IsNullOrEmpty(text9))
							{
								SQLiteParameter sqliteparameter8 = new SQLiteParameter("@siteid", text9);
								sqliteCommand.Parameters.Add(sqliteparameter8);
							}
							if (!string.IsNullOrEmpty(text12))
							{
								SQLiteParameter sqliteparameter9 = new SQLiteParameter("@nickename", text12);
								sqliteCommand.Parameters.Add(sqliteparameter9);
							}
							if (!string.IsNullOrEmpty(text13))
							{
								SQLiteParameter sqliteparameter10 = new SQLiteParameter("@managername", text13);
								sqliteCommand.Parameters.Add(sqliteparameter10);
							}
							if (!string.IsNullOrEmpty(text14))
							{
								SQLiteParameter sqliteparameter11 = new SQLiteParameter("@searchwherechat", text14);
								sqliteCommand.Parameters.Add(sqliteparameter11);
							}
							if (!string.IsNullOrEmpty(text15))
							{
								SQLiteParameter sqliteparameter12 = new SQLiteParameter("@searchwhere", text15);
								sqliteCommand.Parameters.Add(sqliteparameter12);
							}
							if (!string.IsNullOrEmpty(text16))
							{
								SQLiteParameter sqliteparameter13 = new SQLiteParameter("@adscode", text16);
								sqliteCommand.Parameters.Add(sqliteparameter13);
							}
							if (!string.IsNullOrEmpty(text3))
							{
								SQLiteParameter sqliteparameter14 = new SQLiteParameter("@taskid", text3);
								sqliteCommand.Parameters.Add(sqliteparameter14);
							}
							if (!string.IsNullOrEmpty(text5))
							{
								SQLiteParameter sqliteparameter15 = new SQLiteParameter("@ip", text5);
								sqliteCommand.Parameters.Add(sqliteparameter15);
							}
							// These two bind only when the fragment strings built earlier are
							// non-empty, which keeps the parameters in step with the SQL text.
							if (text32 != "")
							{
								SQLiteParameter sqliteparameter16 = new SQLiteParameter("@srcurl", text10);
								sqliteCommand.Parameters.Add(sqliteparameter16);
							}
							if (text33 != "")
							{
								SQLiteParameter sqliteparameter17 = new SQLiteParameter("@ua", text11);
								sqliteCommand.Parameters.Add(sqliteparameter17);
							}
							// The page reader stays open while the visitor queries run on their
							// own connections, so the chat connection is never asked to run two
							// commands at once.
							using (SQLiteDataReader sqliteDataReader = sqliteCommand.ExecuteReader())
							{
								while (sqliteDataReader.Read())
								{
									// This test checks whether any visitor-level filter is set:
									// ipmark, trails, nowcusname, isguest, isreceptionist, isvis,
									// lrip or the lrip include/exclude fragment. Without one, each
									// chat row becomes one Chat directly.
									if (!string.IsNullOrEmpty(text20) || !string.IsNullOrEmpty(text21) || !string.IsNullOrEmpty(text22) || !string.IsNullOrEmpty(text23) || !string.IsNullOrEmpty(text24) || !string.IsNullOrEmpty(text25) || !string.IsNullOrEmpty(text26) || !string.IsNullOrEmpty(text34))
									{
										// A new connection and transaction to the visit database
										// are opened for every chat row on the page, so their cost
										// grows with the page size.
										using (SQLiteConnection sqliteConnection2 = new SQLiteConnection("Data Source=" + tordeLioDataPath2))
										{
											sqliteConnection2.Open();
											using (SQLiteTransaction sqliteTransaction2 = sqliteConnection2.BeginTransaction())
											{
												using (SQLiteCommand sqliteCommand2 = new SQLiteCommand(sqliteConnection2))
												{
													// The chat row's cid is matched against
													// VisitInfo.sid. The visitor filters follow in the
													// same slot pattern, and the lrip include/exclude
													// fragment is appended after the formatted part.
													sqliteCommand2.CommandText = string.Format("select sid,ipmark,trails,nowcusname,count(cid) as viscount,lrip from VisitInfo where {0}{1}{2}{3}{4}{5}{6}{7}" + text34,
														string.IsNullOrEmpty(sqliteDataReader["cid"].ToString()) ? "" : "sid = @sid",
														string.IsNullOrEmpty(text20) ? "" : " AND ipmark like '%'|| @ipmark ||'%'",
														string.IsNullOrEmpty(text21) ? "" : " AND trails like '%'|| @trails ||'%'",
														string.IsNullOrEmpty(text22) ? "" : " AND nowcusname like '%'|| @nowcusname ||'%'",
														string.IsNullOrEmpty(text23) ? "" : " AND isguest = @isguest",
														string.IsNullOrEmpty(text24) ? "" : " AND isreceptionist = @isreceptionist",
														string.IsNullOrEmpty(text25) ? "" : " AND isvis = @isvis",
														string.IsNullOrEmpty(text26) ? "" : " AND lrip = @lrip");
													// @sid is bound only when the chat row has a
													// non-empty cid, which matches the condition that
													// put sid = @sid into the SQL.
													if (!string.IsNullOrEmpty(sqliteDataReader["cid"].ToString()))
													{
														SQLiteParameter sqliteparameter18 = new SQLiteParameter("@sid", sqliteDataReader["cid"].ToString());
														sqliteCommand2.Parameters.Add(sqliteparameter18);
													}
													if (!string.IsNullOrEmpty(text20))
													{
														SQLiteParameter sqliteparameter19 = new SQLiteParameter("@ipmark", text20);
														sqliteCommand2.Parameters.Add(sqliteparameter19);
													}
													if (!string.IsNullOrEmpty(text21))
													{
														SQLiteParameter sqliteparameter20 = new SQLiteParameter("@trails", text21);
														sqliteCommand2.Parameters.Add(sqliteparameter20);
													}
													if (!string.IsNullOrEmpty(text22))
													{
														SQLiteParameter sqliteparameter21 = new SQLiteParameter("@nowcusname", text22);
														sqliteCommand2.Parameters.Add(sqliteparameter21);
													}
													if (!string.IsNullOrEmpty(text23))
													{
														SQLiteParameter sqliteparameter22 = new SQLiteParameter("@isguest", text23);
														sqliteCommand2.Parameters.Add(sqliteparameter22);
													}
													if (!string.IsNullOrEmpty(text24))
													{
														SQLiteParameter sqliteparameter23 = new SQLiteParameter("@isreceptionist", text24);
														sqliteCommand2.Parameters.Add(sqliteparameter23);
													}
													if (!string.IsNullOrEmpty(text25))
													{
														SQLiteParameter sqliteparameter24 = new SQLiteParameter("@isvis", text25);
														sqliteCommand2.Parameters.Add(sqliteparameter24);
													}
													if (!string.IsNullOrEmpty(text26))
													{
														SQLiteParameter sqliteparameter25 = new SQLiteParameter("@lrip", text26);
														sqliteCommand2.Parameters.Add(sqliteparameter25);
													}
													// @lripfilter is bound to the pattern from index 30
													// only when the lrip fragment was built, so the
													// placeholder and the parameter appear together.
													if (text34 != "")
													{
														SQLiteParameter sqliteparameter26 = new SQLiteParameter("@lripfilter", text31);
														sqliteCommand2.Parameters.Add(sqliteparameter26);
													}
													// Every row this query returns adds one Chat, and
													// all the Chat fields come from the current chat
													// row. The visit row only controls how many copies
													// are added.
													using (SQLiteDataReader sqliteDataReader2 = sqliteCommand2.ExecuteReader())
													{
														while (sqliteDataReader2.Read())
														{
															// viscount is not read from either reader. It comes
															// from ClientVisitBLL.GetMaxTick, called with the
															// visit database path and the chat row's cid.
															Chat item = new Chat
															{
																id = sqliteDataReader["id"].ToString(),
																sid = sqliteDataReader["sid"].ToString(),
																tick = sqliteDataReader["tick"].ToString(),
																cid = sqliteDataReader["cid"].ToString(),
																keyword = sqliteDataReader["keyword"].ToString(),
																createtime = sqliteDataReader["createtime"].ToString(),
																endtime = sqliteDataReader["endtime"].ToString(),
																ip = sqliteDataReader["ip"].ToString(),
																ipmark = sqliteDataReader["ipmark"].ToString(),
																trails = sqliteDataReader["trails"].ToString(),
																nowcusname = sqliteDataReader["nowcusname"].ToString(),
																cusmsgcount = sqliteDataReader["cusmsgcount"].ToString(),
																vismsgcount = sqliteDataReader["vismsgcount"].ToString(),
																viscount = ClientVisitBLL.GetMaxTick("WebSiteVisitCountData", tordeLioDataPath2, sqliteDataReader["cid"].ToString(), ""),
																lr_sid = sqliteDataReader["lr_sid"].ToString(),
																lr_cid = sqliteDataReader["lr_cid"].ToString()
															};
															// Because one chat row can add more than one Chat
															// here, the list can grow past the page size. The
															// final Take trims it back.
															list.Add(item);
														}
													}
												}
												sqliteTransaction2.Commit();
											}
										}
									}
									else
									{
										// This is the same mapping as the visitor branch, used
										// when no visitor filter is set, so each page row yields
										// exactly one Chat.
										Chat item2 = new Chat
										{
											id = sqliteDataReader["id"].ToString(),
											sid = sqliteDataReader["sid"].ToString(),
											tick = sqliteDataReader["tick"].ToString(),
											cid = sqliteDataReader["cid"].ToString(),
											keyword = sqliteDataReader["keyword"].ToString(),
											createtime = sqliteDataReader["createtime"].ToString(),
											endtime = sqliteDataReader["endtime"].ToString(),
											ip = sqliteDataReader["ip"].ToString(),
											ipmark = sqliteDataReader["ipmark"].ToString(),
											trails = sqliteDataReader["trails"].ToString(),
											nowcusname = sqliteDataReader["nowcusname"].ToString(),
											cusmsgcount = sqliteDataReader["cusmsgcount"].ToString(),
											vismsgcount = sqliteDataReader["vismsgcount"].ToString(),
											viscount = ClientVisitBLL.GetMaxTick("WebSiteVisitCountData", tordeLioDataPath2, sqliteDataReader["cid"].ToString(), ""),
											lr_sid = sqliteDataReader["lr_sid"].ToString(),
											lr_cid = sqliteDataReader["lr_cid"].ToString()
										};
										list.Add(item2);
									}
								}
							}
						}
						// The count command reuses the open connection and transaction. Its WHERE
						// text is built from the same fragments in the same order, so the total
						// matches the page query's filters without LIMIT.
						using (SQLiteCommand sqliteCommand3 = new SQLiteCommand(sqliteConnection))
						{
							// If this filter text is changed, the same change must be made in the
							// page query above. Otherwise the total shown on the page will no
							// longer match the rows that can be paged through.
							sqliteCommand3.CommandText = string.Format("select count(*) as viscount from ChatInfo a " + text27 + text7 + text32 + text33 + "{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10} AND datetime(createtime,'localtime')>=@starttime AND datetime(createtime,'localtime')<=@endtime", new object[] {
								string.IsNullOrEmpty(text3) ? "" : " AND taskid = @taskid",
								string.IsNullOrEmpty(text4) ? "" : " AND (keyword like '%'|| @keyword ||'%' OR tickems like '%'|| @keyword ||'%')",
								string.IsNullOrEmpty(text5) ? "" : " AND ip = @ip",
								string.IsNullOrEmpty(text6) ? "" : " AND isnew = @isnew",
								string.IsNullOrEmpty(text8) ? "" : " AND lastmessage like '%'|| @content ||'%'",
								string.IsNullOrEmpty(text9) ? "" : " AND siteid = @siteid",
								string.IsNullOrEmpty(text12) ? "" : " AND nickename like '%'|| @nickename ||'%'",
								string.IsNullOrEmpty(text13) ? "" : " AND managername like '%'|| @managername ||'%'",
								string.IsNullOrEmpty(text14) ? "" : " AND cid in (select DISTINCT(cid) from ChatInfo where (request like '%'||@searchwherechat||'%' or response like '%'||@searchwherechat||'%') AND (datetime(messagetime,'localtime')>=@starttime AND datetime(messagetime,'localtime')<=@endtime))",
								string.IsNullOrEmpty(text15) ? "" : " AND searchwhere like '%'|| @searchwhere ||'%'",
								string.IsNullOrEmpty(text16) ? "" : " AND adscode = @adscode"
							});
							// The count query needs no @start or @length, because it has no LIMIT
							// clause.
							SQLiteParameter sqliteparameter27 = new SQLiteParameter("@starttime", Convert.ToDateTime(text));
							SQLiteParameter sqliteparameter28 = new SQLiteParameter("@endtime", Convert.ToDateTime(text2).AddDays(1.0));
							sqliteCommand3.Parameters.Add(sqliteparameter27);
							sqliteCommand3.Parameters.Add(sqliteparameter28);
							if (!string.IsNullOrEmpty(text4))
							{
								SQLiteParameter sqliteparameter29 = new SQLiteParameter("@keyword", text4);
								sqliteCommand3.Parameters.Add(sqliteparameter29);
							}
							if (!string.IsNullOrEmpty(text6))
							{
								SQLiteParameter sqliteparameter30 = new SQLiteParameter("@isnew", text6);
								sqliteCommand3.Parameters.Add(sqliteparameter30);
							}
							if (!string.IsNullOrEmpty(text8))
							{
								SQLiteParameter sqliteparameter31 = new SQLiteParameter("@content", text8);
								sqliteCommand3.Parameters.Add(sqliteparameter31);
							}
							if (!string.IsNullOrEmpty(text9))
							{
								SQLiteParameter sqliteparameter32 = new SQLiteParameter("@siteid", text9);
								sqliteCommand3.Parameters.Add(sqliteparameter32);
							}
							if (!string.IsNullOrEmpty(text12))
							{
								SQLiteParameter sqliteparameter33 = new SQLiteParameter("@nickename", text12);
								sqliteCommand3.Parameters.Add(sqliteparameter33);
							}
							if (!string.IsNullOrEmpty(text13))
							{
								SQLiteParameter sqliteparameter34 = new SQLiteParameter("@managername", text13);
								sqliteCommand3.Parameters.Add(sqliteparameter34);
							}
							if (!string.IsNullOrEmpty(text14))
							{
								SQLiteParameter sqliteparameter35 = new SQLiteParameter("@searchwherechat", text14);
								sqliteCommand3.Parameters.Add(sqliteparameter35);
							}
							if (!string.IsNullOrEmpty(text15))
							{
								SQLiteParameter sqliteparameter36 = new SQLiteParameter("@searchwhere", text15);
								sqliteCommand3.Parameters.Add(sqliteparameter36);
							}
							if (!string.IsNullOrEmpty(text16))
							{
								SQLiteParameter sqliteparameter37 = new SQLiteParameter("@adscode", text16);
								sqliteCommand3.Parameters.Add(sqliteparameter37);
							}
							if (!string.IsNullOrEmpty(text3))
							{
								SQLiteParameter sqliteparameter38 = new SQLiteParameter("@taskid", text3);
								sqliteCommand3.Parameters.Add(sqliteparameter38);
							}
							if (!string.IsNullOrEmpty(text5))
							{
								SQLiteParameter sqliteparameter39 = new SQLiteParameter("@ip", text5);
								sqliteCommand3.Parameters.Add(sqliteparameter39);
							}
							if (text32 != "")
							{
								SQLiteParameter sqliteparameter40 = new SQLiteParameter("@srcurl", text10);
								sqliteCommand3.Parameters.Add(sqliteparameter40);
							}
							if (text33 != "")
							{
								SQLiteParameter sqliteparameter41 = new SQLiteParameter("@ua", text11);
								sqliteCommand3.Parameters.Add(sqliteparameter41);
							}
							using (SQLiteDataReader sqliteDataReader3 = sqliteCommand3.ExecuteReader())
							{
								while (sqliteDataReader3.Read())
								{
									// The same visitor-filter test decides how the total is
									// computed, so the page rows and the total follow the same
									// branch for the same inputs.
									if (!string.IsNullOrEmpty(text20) || !string.IsNullOrEmpty(text21) || !string.IsNullOrEmpty(text22) || !string.IsNullOrEmpty(text23) || !string.IsNullOrEmpty(text24) || !string.IsNullOrEmpty(text25) || !string.IsNullOrEmpty(text26) || !string.IsNullOrEmpty(text34))
									{
										// This recomputes the visit path with the same expression
										// used at the top of the try block, so it resolves to the
										// same file.
										tordeLioDataPath2 = PublicClass.GetTordeLioDataPath(PublicData.Instance.InitData.WebSiteID + "TordeLio", "WebSiteVisitCountData.db");
										using (SQLiteConnection sqliteConnection3 = new SQLiteConnection("Data Source=" + tordeLioDataPath2))
										{
											sqliteConnection3.Open();
											using (SQLiteTransaction sqliteTransaction3 = sqliteConnection3.BeginTransaction())
											{
												using (SQLiteCommand sqliteCommand4 = new SQLiteCommand(sqliteConnection3))
												{
													sqliteCommand4.CommandText = string.Format("select sid,ipmark,trails,nowcusname,count(cid) as viscount,lrip from VisitInfo where {0}{1}{2}{3}{4}{5}{6}{7}" + text34,
														string.IsNullOrEmpty(sqliteDataReader3["cid"].ToString()) ? "" : "sid = @sid",
														string.IsNullOrEmpty(text20) ? "" : " AND ipmark like '%'|| @ipmark ||'%'",
														string.IsNullOrEmpty(text21) ? "" : " AND trails like '%'|| @trails ||'%'",
														string.IsNullOrEmpty(text22) ? "" : " AND nowcusname like '%'|| @nowcusname ||'%'",
														string.IsNullOrEmpty(text23) ? "" : " AND isguest = @isguest",
														string.IsNullOrEmpty(text24) ? "" : " AND isreceptionist = @isreceptionist",
														string.IsNullOrEmpty(text25) ? "" : " AND isvis = @isvis",
														string.IsNullOrEmpty(text26) ? "" : " AND lrip = @lrip");
													if (!string.IsNullOrEmpty(sqliteDataReader3["cid"].ToString()))
													{
														SQLiteParameter sqliteparameter42 = new SQLiteParameter("@sid", sqliteDataReader3["cid"].ToString());
														sqliteCommand4.Parameters.Add(sqliteparameter42);
													}
													if (!string.IsNullOrEmpty(text20))
													{
														SQLiteParameter sqliteparameter43 = new SQLiteParameter("@ipmark", text20);
														sqliteCommand4.Parameters.Add(sqliteparameter43);
													}
													if (!string.IsNullOrEmpty(text21))
													{
														SQLiteParameter sqliteparameter44 = new SQLiteParameter("@trails", text21);
														sqliteCommand4.Parameters.Add(sqliteparameter44);
													}
													if (!string.IsNullOrEmpty(text22))
													{
														SQLiteParameter sqliteparameter45 = new SQLiteParameter("@nowcusname", text22);
														sqliteCommand4.Parameters.Add(sqliteparameter45);
													}
													if (!string.IsNullOrEmpty(text23))
													{
														SQLiteParameter sqliteparameter46 = new SQLiteParameter("@isguest", text23);
														sqliteCommand4.Parameters.Add(sqliteparameter46);
													}
													if (!string.IsNullOrEmpty(text24))
													{
														SQLiteParameter sqliteparameter47 = new SQLiteParameter("@isreceptionist", text24);
														sqliteCommand4.Parameters.Add(sqliteparameter47);
													}
													if (!string.IsNullOrEmpty(text25))
													{
														SQLiteParameter sqliteparameter48 = new SQLiteParameter("@isvis", text25);
														sqliteCommand4.Parameters.Add(sqliteparameter48);
													}
													if (!string.IsNullOrEmpty(text26))
													{
														SQLiteParameter sqliteparameter49 = new SQLiteParameter("@lrip", text26);
														sqliteCommand4.Parameters.Add(sqliteparameter49);
													}
													if (text34 != "")
													{
														SQLiteParameter sqliteparameter50 = new SQLiteParameter("@lripfilter", text31);
														sqliteCommand4.Parameters.Add(sqliteparameter50);
													}
													using (SQLiteDataReader sqliteDataReader4 = sqliteCommand4.ExecuteReader())
													{
														while (sqliteDataReader4.Read())
														{
															// For each visit row, its viscount is multiplied by
															// the chat total and added to num. For example, a
															// chat total of 50 and a visit viscount of 2 add
															// 100. A non-numeric value throws and is logged by
															// the catch.
															num += int.Parse(sqliteDataReader4["viscount"].ToString()) * int.Parse(sqliteDataReader3["viscount"].ToString());
														}
													}
												}
												sqliteTransaction3.Commit();
											}
										}
									}
									else
									{
										// With no visitor filter, the total is simply the count(*)
										// of matching ChatInfo rows.
										num += int.Parse(sqliteDataReader3["viscount"].ToString());
									}
								}
							}
							// The commit happens only after both the page query and the count
							// query finish. An exception in either skips it, and the using block
							// disposes the transaction instead.
							sqliteTransaction.Commit();
						}
					}
					// The page receives, in order, up to page-size Chat objects as JSON, the
					// total, and then the values at indexes 18, 16 and 17. Those three are
					// inserted into the script text as given, so they must already be valid script
					// values.
					pForm.Chromium.Browser.GetFrame("left").ExecuteJavaScript(string.Concat(new string[] {
						"vmMessItem.getdata(",
						JsonConvert.SerializeObject(list.Take(int.Parse(text18)).ToList<Chat>()),
						",",
						num.ToString(),
						",",
						text19,
						",",
						text17,
						",",
						text18,
						");"
					}));
				}
			}
			catch (Exception ex)
			{
				// Any exception inside the try block ends up here, including parse, SQL and script
				// errors, and it is only logged. The page then receives no getdata call for this
				// search.
				ErrorLog.AddDebug("获取会话数据出错", ex);
			}
		}
	}
}
