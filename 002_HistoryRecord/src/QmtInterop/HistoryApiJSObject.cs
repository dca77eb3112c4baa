/*
 * Exposes named functions to the JavaScript of the history form's embedded browser page, and the
 * constructor binds each name to a handler on this object. Handlers read their arguments from the
 * V8 call. They load or send visitor archive and lead data through the IDal instance, TecentDal,
 * the HTTP helpers and the shared PublicData.Instance.HistoryInitData settings. Results go back to
 * the page by running a JavaScript callback on the form or by setting the call's return value. The
 * archive upload handler builds one JSON document from a visitor row, the page's archive fields,
 * chat records and track rows. InitTrackData shapes each track row and InitAuditData turns the
 * sorted rows into display entries.
 */
using HistoryRecord;
using HistoryRecord.Caches;
using HistoryRecord.DAL;
using HistoryRecord.Common;
using static HistoryRecord.Common.CommonEnum;
using HistoryRecord.Common.Extensions;
using HistoryRecord.Common.Http;
using HistoryRecord.Model.Dtos;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis;
using HistoryRecord.Model.Jsons.VisitorArchives;
using HistoryRecord.Model.SqliteModel.Chart;
using HistoryRecord.Model.Tecent;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Chromium.Remote;
using Chromium.Remote.Event;
using Dapper;
using HistoryRecord.Services.ServicesInterfaces;

namespace HistoryRecord.QmtInterop
{
	/// <summary>
	/// JSObject subclass whose registered functions are the only entry points; each handler ends by
	/// talking back to the page through _historyFrm.
	/// </summary>
	internal class HistoryApiJSObject : JSObject
	{
		/// <summary>
		/// Stores the form that every ExecuteJS callback and ShowMsgBox targets, and the data layer
		/// used by the archive handlers. Then it registers nine function names. These strings are
		/// the identifiers the page script calls, so renaming one breaks the matching page call.
		/// </summary>
		internal HistoryApiJSObject(HistoryFrm historyFrm, IDal dal)
		{
			this._dal = dal;
			this._historyFrm = historyFrm;
			AddFunction("httpGetVisitorArchives").Execute += this.OnHttpGetVisitorArchives;
			AddFunction("_TecentApi_submitArchives").Execute += this.OnTecentApiSubmitArchives;
			AddFunction("_TecentApi_HttpGetVisitorArchives").Execute += this.OnTecentApiHttpGetVisitorArchives;
			AddFunction("_get_system_customerInfoSetting").Execute += this.OnGetSystemCustomerInfoSetting;
			AddFunction("_caiji_data_error_test").Execute += this.OnCaijiDataErrorTest;
			AddFunction("call_tecent_api_gethistoryrecord_internal").Execute += this.OnGetHistoryRecord;
			AddFunction("call_tecent_api_addleads_internal").Execute += this.OnAddLeads;
			AddFunction("call_tecent_api_updateleads_internal").Execute += this.OnUpdateLeads;
			AddFunction("call_tecent_api_updateleadsstatus_internal").Execute += this.OnUpdateLeadsStatus;
		}

		/// <summary>
		/// Fetches a visitor's archive JSON and passes it to the page's getVisitorRecord callback,
		/// together with the visitor type name and color and the operator list. Argument 0 is a
		/// comma-separated "visitorID,siteid,tableSuffix" string and argument 1 is cid. For example
		/// "v1,s2,t3" gives visitorID "v1", siteid "s2" and tableSuffix "t3". If argument 0 is
		/// missing or empty, nothing runs and no callback is made.
		/// </summary>
		public async void OnHttpGetVisitorArchives(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string _json_reply = string.Empty;
			string _customerName = string.Empty;
			string visitorID = string.Empty;
			string siteid = string.Empty;
			string tableSuffix = string.Empty;
			string cid = string.Empty;
			string _customerColor = string.Empty;
			if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				try
				{
					// Parts past the third are ignored. Fewer than three parts, or a missing
					// second argument, throws an index exception into the catch below, and the
					// finally block still answers the page with empty data.
					string[] tempArgumentsArr = e.Arguments[0].ToString().Split(new char[]
					{
						','
					});
					visitorID = tempArgumentsArr[0].ToString();
					siteid = tempArgumentsArr[1].ToString();
					tableSuffix = tempArgumentsArr[2].ToString();
					cid = e.Arguments[1].ToString();
					// The fetch is tried once more when the first reply is null or empty, so the
					// page gets at most two requests' worth of delay before data or an empty
					// result.
					string tempResult = await this._dal.HttpGetVisitorArchives(visitorID, siteid, tableSuffix, cid);
					_json_reply = tempResult;
					tempResult = null;
					if (string.IsNullOrEmpty(_json_reply))
					{
						tempResult = await this._dal.HttpGetVisitorArchives(visitorID, siteid, tableSuffix, cid);
						_json_reply = tempResult;
						tempResult = null;
					}
					// Only the exact text {"state":0} skips parsing. Any other reply, including an
					// empty one after both tries, goes to JObject.Parse, and a parse failure lands
					// in the catch with the name and color left empty.
					if (_json_reply != "{\"state\":0}")
					{
						JObject _json_reply_jObject = new JObject();
						_json_reply_jObject = JObject.Parse(_json_reply);
						// Name and color are looked up only when visitortype exists and is
						// non-empty; otherwise both stay empty strings in the callback.
						if (_json_reply_jObject != null && _json_reply_jObject["visitortype"] != null && _json_reply_jObject["visitortype"].ToString() != string.Empty)
						{
							_customerName = PublicClass.GetSwtNameByIndex(_json_reply_jObject["visitortype"].ToString());
							_customerColor = PublicClass.GetVisitorTypeColorByIndex(_json_reply_jObject["visitortype"].ToString());
						}
					}
				}
				catch (Exception ex)
				{
					Exception exception = ex;
					HistoryRecord.Logger.debug("httpGetVisitorArchives", exception);
				}
				finally
				{
					// Runs whether the fetch succeeded or threw, so the page's getVisitorRecord is
					// called exactly once for every call that passed the argument check.
					JObject _return_json_reply_jObject = new JObject();
					_return_json_reply_jObject.Add("data", _json_reply);
					_return_json_reply_jObject.Add("visitortypename", _customerName);
					_return_json_reply_jObject.Add("visitortypecolor", _customerColor);
					// shippeduids is added only when the operator list exists, so page code must
					// allow the key to be absent.
					if (PublicData.Instance.HistoryInitData.operatorList != null)
					{
						_return_json_reply_jObject.Add("shippeduids", string.Join(",", PublicData.Instance.HistoryInitData.operatorList.ToArray<string>()));
					}
					PublicClass.ExecuteJS("getVisitorRecord(" + ((_return_json_reply_jObject != null) ? _return_json_reply_jObject.ToString() : null) + ")", this._historyFrm);
					_return_json_reply_jObject = null;
				}
				return;
			}
		}

		/// <summary>
		/// Saves the page's edited archive. It first sets the visitor's name and note through
		/// HttpSetVisitorInfo, then updates the archive through the data layer, and finally calls
		/// the page's DestroyLeadsMenu with the outcome. Argument 0 is the archive JSON and
		/// argument 1 is a token string handed to HttpUpdateVisitorArchives.
		/// </summary>
		public async void OnTecentApiSubmitArchives(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			UpdateVisitorArchives_json_input jsonData = new UpdateVisitorArchives_json_input();
			string _updateVisitorArchives_json_input_str = string.Empty;
			bool flag = false;
			string _xtokenString = string.Empty;
			if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				// While session data is syncing, the handler shows a message, tells the page to
				// cancel through cal_tecent_api_cancel and returns. DestroyLeadsMenu is not called
				// in that case.
				if (PublicData.Instance.IsSyncData)
				{
					this._historyFrm.ShowMsgBox("正在同步会话数据...", 7);
					PublicClass.ExecuteJS("cal_tecent_api_cancel();", this._historyFrm);
					return;
				}
				_updateVisitorArchives_json_input_str = e.Arguments[0].ToString();
				_xtokenString = e.Arguments[1].ToString();
				try
				{
					// A deserialize failure, or a null name hitting RemoveHtmlTag, goes to the
					// catch. flag then stays false and the page gets a failure result.
					jsonData = JsonConvert.DeserializeObject<UpdateVisitorArchives_json_input>(_updateVisitorArchives_json_input_str);
					jsonData.name = jsonData.name.RemoveHtmlTag();
					HistoryRecord.Model.Jsons.SetChatCategory.ChatCustomerNote setCustomerInfo = new HistoryRecord.Model.Jsons.SetChatCategory.ChatCustomerNote
					{
						cid = jsonData.visitorid,
						cname = jsonData.name,
						adminnote = jsonData.remark,
						vtime = jsonData.vtime
					};
					bool isVisitorInfoSet = await this.HttpSetVisitorInfo(setCustomerInfo);
					// HttpUpdateVisitorArchives runs when the visitor info was set, and runs again
					// whenever flag is still false. It is therefore attempted once when
					// HttpSetVisitorInfo fails and up to twice when it succeeds.
					if (isVisitorInfoSet)
					{
						flag = await this._dal.HttpUpdateVisitorArchives(jsonData, _xtokenString);
					}
					if (!flag)
					{
						flag = await this._dal.HttpUpdateVisitorArchives(jsonData, _xtokenString);
					}
					if (flag)
					{
						HistoryRecord.Logger.debug(string.Concat(new string[]
						{
							"更新访客：",
							jsonData.visitorid,
							"，姓名：",
							jsonData.name
						}));
					}
				}
				catch (Exception ex)
				{
					Exception ex2 = ex;
					HistoryRecord.Logger.debug("httpGetVisitorArchives", ex2);
				}
				finally
				{
					// Finds the customer type entry whose colorName equals the submitted
					// visitortype and takes its colorIndex. That index drives the colored tag
					// fragment below; with no match or an empty list no fragment is built.
					string _customerName = "";
					if (PublicData.Instance.HistoryInitData.customerTypeList.Count > 0)
					{
						CustomerColorType jsonData2 = PublicData.Instance.HistoryInitData.customerTypeList.Where((CustomerColorType l) => l.colorName == jsonData.visitortype).FirstOrDefault<CustomerColorType>();
						_customerName = ((jsonData2 == null) ? "" : PublicData.Instance.HistoryInitData.customerTypeList.Where((CustomerColorType l) => l.colorName == jsonData.visitortype).FirstOrDefault<CustomerColorType>().colorIndex);
						jsonData2 = null;
					}
					string _customerColor = string.Empty;
					if (!string.IsNullOrEmpty(_customerName))
					{
						// The HTML fragment shows the index, a color swatch from
						// GetVisitorTypeColorByIndex and the type name, and it reaches the page as
						// cname_cnote.
						_customerColor = string.Concat(new string[]
						{
							"<div class=\"extend_item\"><span>",
							_customerName,
							"</span><span class=\"-tag-block-level-8\" style=\"background-color:",
							PublicClass.GetVisitorTypeColorByIndex(_customerName),
							"\"></span>",
							jsonData.visitortype,
							"</div>"
						});
					}
					// requiresucc is "1" or "0". Every other field is blank on failure, so the
					// page must check requiresucc before using them. visitorid here carries
					// jsonData.id, not jsonData.visitorid.
					JObject _jo_equire = new JObject();
					_jo_equire.Add("requiresucc", flag ? "1" : "0");
					_jo_equire.Add("visitorid", flag ? jsonData.id : "");
					_jo_equire.Add("cname", flag ? jsonData.name : "");
					_jo_equire.Add("cnote", flag ? jsonData.remark : "");
					_jo_equire.Add("cname_cnote", flag ? _customerColor : "");
					_jo_equire.Add("cqq", flag ? jsonData.tag : "");
					PublicClass.ExecuteJS("DestroyLeadsMenu(" + ((_jo_equire != null) ? _jo_equire.ToString() : null) + ")", this._historyFrm);
					_customerName = null;
					_customerColor = null;
					_jo_equire = null;
				}
			}
		}

		/// <summary>
		/// Collects everything known about one visitor and posts it as a single JSON document to
		/// the configured archive server, then shows a message box with the result. jsonData.id
		/// names the per-visitor tables: v_{id}_visitors, chatrecord_{id} and visitoranalysis_{id},
		/// each passed through SafeTableKey first.
		/// </summary>
		public async void OnTecentApiHttpGetVisitorArchives(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			string _result = "";
			bool flag = false;
			string _updateVisitorArchives_json_input_str = string.Empty;
			JObject returnjson = new JObject();
			UpdateVisitorArchives_json_input jsonData = new UpdateVisitorArchives_json_input();
			// If argument 0 is missing or empty, nothing runs and no message box appears.
			if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
			{
				_updateVisitorArchives_json_input_str = e.Arguments[0].ToString();
				try
				{
					jsonData = JsonConvert.DeserializeObject<UpdateVisitorArchives_json_input>(_updateVisitorArchives_json_input_str);
					// Dapper maps result columns to V_visitors properties by name, so the column
					// aliases in this query must keep matching those property names.
					string sql = string.Concat(new string[]
					{
						"select  s.alias ckename,v.cname cname,v.firstURl,'' loadadvurl,v.cid qq,v.ip,v.country,v.area,v.ipfrom,v.ipfrom1,s.browser  explorer,s.os,v.language ,v.resolution,v.visitcount,s.screencolor color,v.country country1,v.refer ,if( v.isleaveads=1 and v.optflag using binary '3','■','□') AS isleaveads,if(v.kefu_ref is not null and v.kefu_ref!='' and v.optflag using binary '3',if(u.uname is null,'未知员工',u.uname),'无')  rename ,s.visitsource source,v.vtime stime,IF(s.useragent LIKE '%mobile%','mobile',IF(s.useragent LIKE '%android%','android',IF(s.useragent LIKE '%ipad%','ipad','mobile'))) AS browsent,v.headimgurl,s.country2 yc,s.country2 cye,'' address,v.ch,v.searchkey,v.alias,v.regtime,s.regcountry,s.useragent from v_",
						SafeTableKey(jsonData.id),
						"_visitors"
					});
					V_visitors visitorData = await this._dal.GetSingle<V_visitors>(SWTDBType.历史记录, sql, new DynamicParameters());
					// The "visitor" section comes from the database row. cname is passed through
					// RemoveHtmlTag, and channel is derived from the referrer by
					// CheckData.GetSearchEngine.
					JObject jsondata_menu_head = new JObject
					{

						{"siteid", PublicData.Instance.HistoryInitData.websiteid},
						{"cid", visitorData.cid},
						{"cname", visitorData.cname.RemoveHtmlTag()},
						{"cnote", visitorData.adminnote},
						{"vtime", visitorData.vtime},
						{"visitortimes", visitorData.visitcount},
						{"lastrenchi", visitorData.Operator},
						{"purl", visitorData.refer},
						{"furl", visitorData.firstURl},
						{"lasturl", visitorData.pageurl},
						{"loadadvurl", ""},
						{"ip", visitorData.ip},
						{"ipfrom1", visitorData.ipfrom1},
						{"ipfrom", visitorData.ipfrom},
						{"resolution", visitorData.resolution},
						{"monitor", visitorData.monitor},
						{"lng", visitorData.lng},
						{"timezone", visitorData.timezone},
						{"os", visitorData.os},
						{"explorer", visitorData.browser},
						{"ua", visitorData.useragent},
						{"explain", visitorData.explain},
						{
							"searchkey",
							visitorData.searchkey
						},
						{
							"channel",
							CheckData.GetSearchEngine(visitorData.refer)
						}
					};
					returnjson.Add("visitor", jsondata_menu_head);
					// The "visitorarchives" section echoes the page's submitted fields, with the
					// name again passed through RemoveHtmlTag.
					JObject jsondata_menu_other = new JObject
					{

						{"name", jsonData.name.RemoveHtmlTag()},
						{"mobile", jsonData.mobile},
						{"wxcode", jsonData.wxcode},
						{"guishuoperator", jsonData.guishuoperator},
						{"remark", jsonData.remark},
						{"visitortype", jsonData.visitortype},
						{"qq", jsonData.qq},
						{"sex", jsonData.sex},
						{"age", jsonData.age},
						{"email", jsonData.email},
						{"tag", jsonData.tag},
						{"address", jsonData.address}
					};
					returnjson.Add("visitorarchives", jsondata_menu_other);
					// scheme is the serialized customer type list, or an empty JSON array when the
					// list is empty, so the key is always an array.
					returnjson.Add("scheme", JArray.Parse((PublicData.Instance.HistoryInitData.customerTypeList.Count > 0) ? JsonConvert.SerializeObject(PublicData.Instance.HistoryInitData.customerTypeList) : "[]"));
					returnjson.Add("tagInfo", PublicData.Instance.HistoryInitData.tagInfo);
					string sql2 = string.Concat(new string[]
					{
						"select f.ServiceKind kind,f.Answer txt,date_format(f.Reply_Time,'%Y-%m-%d %H:%i:%s') time,IFNULL(f.Reply,f.Que) bizmsg,f.amendtime amendtime,f.websitename webname,f.operator operator from chatrecord_",
						SafeTableKey(jsonData.id),
						" f where (f.Answer is not null or f.Que is not null) AND f.optflag using binary '3' order by f.Reply_Time"
					});
					// The SQL orders the chat rows by Reply_Time. The projection keeps that order,
					// sets type to an empty string and takes time from Amendtime.
					List<ChatRecord> _logRecords = await this._dal.GetList<ChatRecord>(SWTDBType.历史记录, sql2, new DynamicParameters());
					var value = (from l in _logRecords
					select new
					{
						type = "",
						kind = CheckData.Check_Int(l.Kind),
						txt = l.Text,
						time = l.Amendtime,
						operators = l.Operator
					}).ToList();
					returnjson.Add("records", JArray.Parse((value.Count > 0) ? JsonConvert.SerializeObject(value) : "[]"));
					// Track data has its own try. Any failure here, including one rethrown by
					// InitTrackData or a date parse in the sort, only leaves out the "visitinfo"
					// key while the upload still goes ahead.
					try
					{
						string _trackData_tableName = "visitoranalysis_" + SafeTableKey(jsonData.id);
						List<TrackInfo> _json_result = new List<TrackInfo>();
						_json_result = await this._dal.GetList<TrackInfo>(SWTDBType.历史记录, _trackData_tableName, new DynamicParameters());
						List<TrackData> _trackdata_output = new List<TrackData>();
						string _searchkey = null;
						StringBuilder compareUrl = new StringBuilder();
						DateTime lasttime = DateTime.MinValue;
						// lasttime starts at DateTime.MinValue, so InitTrackData treats the first
						// row as the entry visit and gives each later row a stay time measured
						// from the row before it. The result therefore depends on the order in
						// which the rows come back.
						foreach (TrackInfo item2 in _json_result)
						{
							bool flag2 = !string.IsNullOrEmpty(item2.searchkey);
							if (flag2)
							{
								_searchkey = item2.searchkey;
							}
							DateTime visitTime = CheckData.Check_DateTime(item2.vtime);
							string dd = (item2.searchkey == null) ? "" : item2.searchkey;
							_trackdata_output.Add(this.InitTrackData(item2, visitTime, lasttime));
							lasttime = visitTime;
						}
						// Rows without frist get their vTime copied in, so every row has a sort
						// key. Rows with an empty url have neither value and sort first as
						// DateTime.MinValue.
						_trackdata_output = _trackdata_output.Select(delegate (TrackData l)
						{
							bool flag3 = l.frist == null;
							if (flag3)
							{
								l.frist = l.vTime;
							}
							return l;
						}).ToList<TrackData>();
						_trackdata_output = _trackdata_output.OrderBy((TrackData l) => (l.frist == null) ? DateTime.MinValue : DateTime.Parse(l.frist)).ToList<TrackData>();
						JArray jsondata_audit = this.InitAuditData(_trackdata_output);
						returnjson.Add("visitinfo", jsondata_audit);
					}
					catch (Exception ex)
					{
						Exception exception = ex;
						HistoryRecord.Logger.debug("_responseVisitInfo_:", exception);
					}
					// operator is the logged-in name from the shared init data.
					returnjson.Add("operator", PublicData.Instance.HistoryInitData.loginname);
					string siteInfo_url = PublicData.Instance.HistoryInitData.submitArchivesServerurl;
					HistoryRecord.Logger.AddDevLog("server_url_UpdateArchivesHttpServer:" + siteInfo_url);
					HistoryRecord.Logger.AddDevLog("_updateArchives_params = " + returnjson.ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]));
					string _wwHttp_result = null;
					// Sites matched by IsSiteMatch use the synchronous SendHttpsPost with a fresh
					// cookie container and a 10000 timeout. All other sites use the async
					// SendHttpPostAsync with a 60000 timeout.
					bool flag3 = LORRARIABusinessUtil.IsSiteMatch(PublicData.Instance.HistoryInitData.websiteid);
					if (flag3)
					{
						_wwHttp_result = CustomerHttpUtil.SendHttpsPost(siteInfo_url, returnjson.ToString(Newtonsoft.Json.Formatting.None), new CookieContainer(), 10000);
					}
					else
					{
						_wwHttp_result = await HistoryRecord.Common.Http.HttpUtil.SendHttpPostAsync(siteInfo_url, returnjson.ToString(Newtonsoft.Json.Formatting.None), 60000);
					}
					HistoryRecord.Logger.AddDevLog("_wwHttp_result = " + _wwHttp_result);
					// An empty reply counts as failure. A non-empty reply must be JSON with a
					// "status" key, and only the value "success" sets flag.
					bool flag4 = !string.IsNullOrEmpty(_wwHttp_result);
					if (flag4)
					{
						try
						{
							JObject _zhishi_json2 = JObject.Parse(_wwHttp_result);
							bool flag5 = _zhishi_json2["status"].ToString() == "success";
							if (flag5)
							{
								_result = "客户资料上传成功！";
								flag = true;
							}
							else
							{
								// On a non-success status the message appends status and order_id.
								// If either key is missing, the lookup throws into the catch and
								// the parse error message is shown instead.
								_result = string.Format(string.Concat("客户资料上传失败！status：", _zhishi_json2["status"].ToString(), _zhishi_json2["order_id"].ToString()), new object[0]);
							}
							_zhishi_json2 = null;
						}
						catch (Exception ex2)
						{
							Exception ex3 = ex2;
							HistoryRecord.Logger.debug("_TecentApi_HttpGetVisitorArchives", ex3);
							_result = "客户资料解析异常";
						}
					}
					else
					{
						_result = "客户资料上传失败！";
					}
					visitorData = null;
					jsondata_menu_head = null;
					jsondata_menu_other = null;
					_logRecords = null;
					value = null;
					siteInfo_url = null;
					_wwHttp_result = null;
				}
				catch (Exception ex4)
				{
					Exception ex5 = ex4;
					HistoryRecord.Logger.debug("_TecentApi_HttpGetVisitorArchives", ex5);
					_result = "客户资料上传失败！";
				}
				finally
				{
					// Runs once per call that passed the argument check. Message type 2 is shown
					// for success and 7 for every failure path.
					this._historyFrm.ShowMsgBox(_result, flag ? 2 : 7);
				}
			}
		}

		/// <summary>
		/// Returns a comma-terminated list of tick values, one for each calendar month of the
		/// visitor's visits other than the month of currentTicks. Months are keyed as "Year_Month"
		/// without padding, and the first visit in row order sets each month's value. For example,
		/// if currentTicks falls in month M and the visits fall in M, N, N and P, the result is
		/// "ticksOfFirstN,ticksOfFirstP,". No qualifying visits gives an empty string.
		/// </summary>
		public async Task<string> GetVisitorMonth(string cid, string currentTicks)
		{
			string allDateList = "";
			ArrayList arrayList = new ArrayList();
			DateTime time = new DateTime(CheckData.Check_Long(currentTicks));
			// Seeding the list with the current month's key keeps that month out of the result.
			arrayList.Add(time.Year.ToString() + "_" + time.Month.ToString());
			string visitorTableName = "v_" + SafeTableKey(cid) + "_visitors";
			List<Visitors> visitors = await this._dal.GetList<Visitors>(SWTDBType.历史记录, visitorTableName, new DynamicParameters());
			List<Visitors> _lmo = visitors;
			DateTime _visitordate = DateTime.MinValue;
			foreach (Visitors item in _lmo)
			{
				// A visit with a null vtime throws here, and the exception propagates to the
				// caller.
				_visitordate = item.vtime.Value;
				bool flag = !arrayList.Contains(_visitordate.Year.ToString() + "_" + _visitordate.Month.ToString());
				if (flag)
				{
					allDateList = allDateList + _visitordate.Ticks.ToString() + ",";
					arrayList.Add(_visitordate.Year.ToString() + "_" + _visitordate.Month.ToString());
				}
			}
			return allDateList;
		}

		/// <summary>
		/// Posts the visitor's name and note to the server's SetVisitorByIndependentPage_HTTP.aspx
		/// page. If the server accepts, the same change is written locally. It returns true only
		/// when the response header dotype equals a fixed value. Any exception, including a vtime
		/// that Convert.ToDateTime rejects, returns false.
		/// </summary>
		public async Task<bool> HttpSetVisitorInfo(HistoryRecord.Model.Jsons.SetChatCategory.ChatCustomerNote setCustomerInfo)
		{
			bool result = false;
			try
			{
				StreamReader response = null;
				string httpTream = string.Empty;
				string _islogintime = Convert.ToDateTime(setCustomerInfo.vtime).Ticks.ToString();
				string _loginsiteid = PublicClass.GetShortSiteid;
				string _loginusername = PublicData.Instance.HistoryInitData.loginname;
				string flag = PublicData.Instance.HistoryInitData.lng;
				wwHttp objwwHttp = new wwHttp
				{
					PostMode = 1,
					KeepAlive = true
				};
				objwwHttp.AddPostKey("siteid", _loginsiteid);
				objwwHttp.AddPostKey("loginusername", _loginusername);
				objwwHttp.AddPostKey("cname", setCustomerInfo.cname);
				objwwHttp.AddPostKey("cnote", setCustomerInfo.adminnote);
				objwwHttp.AddPostKey("cid", setCustomerInfo.cid);
				objwwHttp.AddPostKey("ilt", _islogintime);
				objwwHttp.AddPostKey("ts", PublicData.Instance.HistoryInitData.sn);
				// tk carries the GetVisitorMonth list measured from the current time, so the
				// server receives one tick value for each past visit month.
				string _result = await this.GetVisitorMonth(setCustomerInfo.cid, DateTime.Now.Ticks.ToString());
				objwwHttp.AddPostKey("tk", _result);
				response = objwwHttp.GetUrlStream(PublicData.Instance.HistoryInitData.serverurl + "/postrequest/SetVisitorByIndependentPage_HTTP.aspx" + PublicClass.CdnQurey());
				// A transport error reported by wwHttp returns false and logs ErrorMsg; the header
				// check below is then skipped.
				bool flag2 = objwwHttp.Error;
				if (flag2)
				{
					result = false;
					HistoryRecord.Logger.debug("设置访客姓名备注_http服务异常:" + objwwHttp.ErrorMsg);
				}
				else
				{
					string ressult = objwwHttp.Headers["dotype"];
					bool flag3 = ressult == "20041029";
					if (flag3)
					{
						// Once the header matches, the result is true whether or not a local row
						// changed. Only a changed row writes an operation log entry.
						int count = await this._dal.UpdateCustomerInfo(setCustomerInfo.cname, setCustomerInfo.cid, setCustomerInfo.adminnote);
						bool flag4 = count > 0;
						if (flag4)
						{
							string extendData = "客户Id：" + setCustomerInfo.cid + "，姓名：" + setCustomerInfo.cname + "，备注：" + setCustomerInfo.adminnote;
							OnLineOptLog.AddPubOperationLog(OnLineOptLog.PubOperationType.Add, OnLineOptLog.PubOperationContent.HisEditCnameCnote, extendData, extendData);
							result = true;
						}
						else
						{
							result = true;
						}
					}
					else
					{
						result = false;
					}
				}
			}
			catch (Exception ex)
			{
				Exception exception = ex;
				result = false;
				HistoryRecord.Logger.debug("HttpSetVisitorInfo", exception);
			}
			return result;
		}

		/// <summary>
		/// Returns the shared tagInfo JSON as a string. The argument values are never read, only
		/// whether any were passed; with none, the empty object text "{}" is returned.
		/// </summary>
		private void OnGetSystemCustomerInfoSetting(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			try
			{
				JObject jsondata = new JObject();
				bool flag = e.Arguments == null || e.Arguments.Length == 0;
				if (flag)
				{
					e.SetReturnValue(CfrV8Value.CreateString(jsondata.ToString()));
				}
				else
				{
					try
					{
						jsondata = PublicData.Instance.HistoryInitData.tagInfo;
						e.SetReturnValue(CfrV8Value.CreateString(jsondata.ToString()));
					}
					catch (Exception ex)
					{
						Exception exception = ex;
						HistoryRecord.Logger.debug("_get_system_customerInfoSetting", exception);
						e.SetReturnValue(CfrV8Value.CreateString(jsondata.ToString()));
					}
				}
			}
			catch (Exception ex2)
			{
				Exception exception2 = ex2;
				HistoryRecord.Logger.debug("historyform异常：_get_system_customerInfoSetting", exception2);
			}
		}

		/// <summary>
		/// Returns true when two comma-separated lists differ as multisets and false when they hold
		/// the same items in any order. Argument 0 is trackOrigin and argument 1 is searchKey. No
		/// arguments, a missing second argument, or any exception returns false.
		/// </summary>
		private void OnCaijiDataErrorTest(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			bool flag = e.Arguments == null || e.Arguments.Length == 0;
			if (flag)
			{
				e.SetReturnValue(CfrV8Value.CreateBool(false));
			}
			else
			{
				try
				{
					string trackOrigin = e.Arguments[0].StringValue;
					string searchKey = e.Arguments[1].StringValue;
					// Exactly one empty side counts as a mismatch. Two empty sides fall through to
					// the comparison, where both become a single empty item and match.
					bool flag2 = (trackOrigin == "" && searchKey != "") || (trackOrigin != "" && searchKey == "");
					if (flag2)
					{
						e.SetReturnValue(CfrV8Value.CreateBool(true));
					}
					else
					{
						List<string> trackOriginList = trackOrigin.Split(new char[]
						{
							','
						}).ToList<string>().OrderBy((string o) => o).ToList<string>();
						List<string> searchKeyList = searchKey.Split(new char[]
						{
							','
						}).ToList<string>().OrderBy((string o) => o).ToList<string>();
						// Sorting both lists before joining makes order irrelevant. For example,
						// "b,a" against "a,b" gives "a,b" on both sides and returns false, while
						// "a,a" against "a" returns true because repeats count.
						bool flag3 = string.Join(",", trackOriginList) != string.Join(",", searchKeyList);
						if (flag3)
						{
							e.SetReturnValue(CfrV8Value.CreateBool(true));
							trackOriginList = null;
						}
						else
						{
							e.SetReturnValue(CfrV8Value.CreateBool(false));
							trackOriginList = null;
						}
					}
				}
				catch (Exception ex)
				{
					Exception exception = ex;
					HistoryRecord.Logger.debug("_caiji_data_error_test", exception);
					e.SetReturnValue(CfrV8Value.CreateBool(false));
				}
			}
		}

		/// <summary>
		/// Turns one track row into a TrackData with an enter link (the visited page) and a from
		/// link (the referrer). It sets either an entry time or a stay time, depending on whether
		/// lasttime is the MinValue start marker. enter and from are always created, so later code
		/// can read them without null checks.
		/// </summary>
		private TrackData InitTrackData(TrackInfo item, DateTime visitTime, DateTime lasttime)
		{
			TrackData result = new TrackData
			{
				enter = new LinkType(),
				from = new LinkType()
			};
			try
			{
				// A row without a url returns with only the empty enter and from objects. frist
				// and vTime then stay null, and the site-specific copy at the end is skipped.
				bool flag = string.IsNullOrEmpty(item.url);
				if (flag)
				{
					return result;
				}
				else
				{
					StringBuilder compareUrl = new StringBuilder();
					compareUrl.Append("localurl[{}]fromurl");
					// For every row after the first, the stay time is the floor of the total
					// minutes plus the seconds component of the gap. For example, a 125 second gap
					// gives "2 分 5 秒". The result is followed by the visit time as HH:mm:ss, with
					// "[{}]" after each part.
					bool flag2 = lasttime != DateTime.MinValue;
					if (flag2)
					{
						TimeSpan ts = visitTime - lasttime;
						double allMinute = Math.Floor(ts.TotalMinutes);
						int Seconds = ts.Seconds;
						// A gap that rounds to zero minutes and zero seconds, such as 0.5 seconds,
						// is shown as one second so it never reads as zero.
						bool flag3 = allMinute + (double)Seconds == 0.0;
						if (flag3)
						{
							Seconds = 1;
						}
						result.residenceTime = string.Format("{0} 分 {1} 秒", allMinute, Seconds) + "[{}]" + CheckData.DateTime_ToString(visitTime, "HH:mm:ss") + "[{}]";
					}
					else
					{
						result.frist = CheckData.DateTime_ToString(visitTime, "MM-dd HH:mm:ss") + "[{}]";
						compareUrl.Append(CheckData.DateTime_ToString(visitTime, "MM-dd HH:mm:ss") + "[{}]");
					}
					// The search key and the referrer are passed through ZalneZo.JAP.JAPDecode
					// before any comparison or display, and a null search key is decoded as an
					// empty string.
					string searchkey = ZalneZo.JAP.JAPDecode((item.searchkey == null) ? "" : item.searchkey);
					bool isAdmin = PublicData.Instance.HistoryInitData.isAdmin;
					bool canViewOrigin = PublicData.Instance.HistoryInitData.canViewOrigin;
					bool canViewSearchKeyWord = PublicData.Instance.HistoryInitData.canViewSearchKeyWord;
					// The from link is filled only when a referrer exists; otherwise it stays
					// empty, except for the site-specific copy at the end.
					bool flag4 = !string.IsNullOrEmpty(item.refer);
					if (flag4)
					{
						// With the "无搜索词" marker, the referrer is shown only to users who may view
						// origins. It gets the "搜索|" prefix when GetSearchEngine recognises the
						// referrer, and its label is rtitle or the referrer's domain.
						bool flag5 = searchkey == "无搜索词";
						if (flag5)
						{
							bool flag6 = canViewOrigin;
							if (flag6)
							{
								string ORDomain = CheckData.Getdomain(ZalneZo.JAP.JAPDecode(item.refer.ToString()));
								string searchengine = CheckData.GetSearchEngine(ZalneZo.JAP.JAPDecode(item.refer.ToString()));
								bool flag7 = string.IsNullOrEmpty(searchengine);
								if (flag7)
								{
									result.from.fristName = "";
									result.from.titile = ZalneZo.JAP.JAPDecode(item.refer.ToString());
									result.from.linkUrl = ZalneZo.JAP.JAPDecode(item.refer.ToString());
									result.from.value = (string.IsNullOrEmpty(item.rtitle) ? ORDomain : item.rtitle.ToString());
								}
								else
								{
									result.from.fristName = string.Format("{0}", "搜索|");
									result.from.titile = ZalneZo.JAP.JAPDecode(item.refer.ToString());
									result.from.linkUrl = ZalneZo.JAP.JAPDecode(item.refer.ToString());
									result.from.value = (string.IsNullOrEmpty(item.rtitle) ? ORDomain : item.rtitle.ToString());
								}
							}
						}
						else
						{
							// With any other non-empty search key and origin viewing allowed, the
							// key becomes the from prefix. Users without canViewSearchKeyWord see
							// only "搜索|".
							bool flag8 = !string.IsNullOrEmpty(searchkey) && searchkey != "无搜索词";
							if (flag8)
							{
								bool flag9 = canViewOrigin;
								if (flag9)
								{
									// Placeholder keys such as "(空)", "(not set)" or ones
									// containing "（未提供）" are replaced by a keyword taken from the
									// referrer, when one is found. A key that is still exactly
									// "（未提供）" then becomes the "搜索|" prefix.
									bool flag10 = string.IsNullOrEmpty(searchkey) || searchkey == "(空)" || searchkey == "无搜索词" || searchkey == "(not set)" || searchkey.Contains("（未提供）");
									if (flag10)
									{
										string _currentkeyword = CheckData.GetSearchKey(ZalneZo.JAP.JAPDecode(item.refer.ToString()));
										bool flag11 = !string.IsNullOrEmpty(_currentkeyword);
										if (flag11)
										{
											searchkey = _currentkeyword;
										}
									}
									bool flag12 = string.Compare(searchkey, "（未提供）") == 0;
									if (flag12)
									{
										searchkey = "搜索|";
									}
									bool flag13 = canViewSearchKeyWord;
									if (flag13)
									{
										result.from.fristName = string.Format("{0}", searchkey);
										result.from.titile = ZalneZo.JAP.JAPDecode(item.refer.ToString());
										result.from.linkUrl = ZalneZo.JAP.JAPDecode(item.refer.ToString());
										result.from.value = (string.IsNullOrEmpty(item.rtitle) ? CheckData.Getdomain(ZalneZo.JAP.JAPDecode(item.refer.ToString())) : item.rtitle);
									}
									else
									{
										result.from.fristName = "搜索|";
										result.from.titile = ZalneZo.JAP.JAPDecode(item.refer.ToString());
										result.from.linkUrl = ZalneZo.JAP.JAPDecode(item.refer.ToString());
										result.from.value = (string.IsNullOrEmpty(item.rtitle) ? CheckData.Getdomain(ZalneZo.JAP.JAPDecode(item.refer.ToString())) : item.rtitle);
									}
								}
								else
								{
									result.from.fristName = "";
									result.from.titile = ZalneZo.JAP.JAPDecode(item.refer.ToString());
									result.from.linkUrl = ZalneZo.JAP.JAPDecode(item.refer.ToString());
									result.from.value = (string.IsNullOrEmpty(item.rtitle) ? CheckData.GetLastUrl(ZalneZo.JAP.JAPDecode(item.refer.ToString())) : item.rtitle);
								}
							}
							else
							{
								result.from.fristName = "";
								result.from.titile = ZalneZo.JAP.JAPDecode(item.refer.ToString());
								result.from.linkUrl = ZalneZo.JAP.JAPDecode(item.refer.ToString());
								result.from.value = (string.IsNullOrEmpty(item.rtitle) ? CheckData.GetLastUrl(ZalneZo.JAP.JAPDecode(item.refer.ToString())) : item.rtitle);
							}
						}
					}
					// The enter link always uses the raw url, with ptitle as its label or
					// GetLastUrl(url) when ptitle is empty. vTime is set only on this path.
					result.enter.fristName = "";
					result.enter.titile = item.url;
					result.enter.linkUrl = item.url;
					result.enter.value = (string.IsNullOrEmpty(item.ptitle) ? CheckData.GetLastUrl(item.url) : item.ptitle);
					result.vTime = item.vtime.ToString("yyyy-MM-dd HH:mm:ss");
				}
			}
			catch (Exception ex)
			{
				Exception exception = ex;
				HistoryRecord.Logger.debug("_initTrackData", exception);
				// The exception is logged and rethrown, so the caller's track-data catch drops the
				// whole visitinfo section rather than this single row.
				throw;
			}
			// For one fixed websiteid and a blank referrer, the from link copies the enter link,
			// so the row renders through the branch that expects a from link.
			bool flag14 = "16432755" == PublicData.Instance.HistoryInitData.websiteid && string.IsNullOrWhiteSpace(item.refer);
			if (flag14)
			{
				result.from.fristName = result.enter.fristName;
				result.from.titile = result.enter.titile;
				result.from.linkUrl = result.enter.linkUrl;
				result.from.value = result.enter.value;
			}
			return result;
		}

		/// <summary>
		/// Builds one JSON entry per track row holding a compareurl fragment and a compareurlTime.
		/// It strips line breaks from the link fields and URL-encodes both links, and it changes
		/// the TrackData items in place. A row that throws is logged and skipped, and the rest are
		/// still processed. An empty list returns an empty array.
		/// </summary>
		private JArray InitAuditData(List<TrackData> _trackdata)
		{
			JArray result = new JArray();
			bool flag = _trackdata.Count > 0;
			if (flag)
			{
				DateTime freq = DateTime.MinValue;
				foreach (TrackData item in _trackdata)
				{
					try
					{
						JObject jsondata = new JObject();
						// CR and LF are removed so that no field can split the quoted fragment
						// text across lines.
						bool flag2 = item.enter != null;
						if (flag2)
						{
							bool flag3 = item.enter.fristName != null;
							if (flag3)
							{
								item.enter.fristName = item.enter.fristName.Replace("\r", "").Replace("\n", "");
							}
							bool flag4 = item.enter.linkUrl != null;
							if (flag4)
							{
								item.enter.linkUrl = item.enter.linkUrl.Replace("\r", "").Replace("\n", "");
								// string.Format treats braces in its format text as placeholders,
								// and the links are concatenated into that text. UrlEncode turns
								// braces and quotes into percent escapes, so link text cannot
								// break the Format call or the quoted fragment.
								item.enter.linkUrl = HttpUtility.UrlEncode(item.enter.linkUrl);
							}
							bool flag5 = item.enter.titile != null;
							if (flag5)
							{
								item.enter.titile = item.enter.titile.Replace("\r", "").Replace("\n", "");
							}
							bool flag6 = item.enter.value != null;
							if (flag6)
							{
								item.enter.value = item.enter.value.Replace("\r", "").Replace("\n", "");
							}
						}
						bool flag7 = item.from != null;
						if (flag7)
						{
							bool flag8 = item.from.fristName != null;
							if (flag8)
							{
								item.from.fristName = item.from.fristName.Replace("\r", "").Replace("\n", "");
							}
							bool flag9 = item.from.linkUrl != null;
							if (flag9)
							{
								item.from.linkUrl = item.from.linkUrl.Replace("\r", "").Replace("\n", "");
								item.from.linkUrl = HttpUtility.UrlEncode(item.from.linkUrl);
							}
							bool flag10 = item.from.titile != null;
							if (flag10)
							{
								item.from.titile = item.from.titile.Replace("\r", "").Replace("\n", "");
							}
							bool flag11 = item.from.value != null;
							if (flag11)
							{
								item.from.value = item.from.value.Replace("\r", "").Replace("\n", "");
							}
						}
						// Rows are split by which of vTime and from.linkUrl are present. With no
						// vTime but a from link, the time comes from frist. With both, it comes
						// from vTime. With vTime but no from link, a shorter enter-only fragment
						// is built. A row with neither is left out.
						bool flag12 = string.IsNullOrWhiteSpace(item.vTime) && !string.IsNullOrWhiteSpace(item.from.linkUrl);
						if (flag12)
						{
							// The literal backslash-u0000 text between the from and enter links is
							// a JSON escape that separates the two URLs inside compareurl.
							jsondata.Add("compareurl", string.Format(string.Concat(new string[]
							{
								"\"visitjump\":\"",
								item.from.linkUrl,
								"\",\"visitjumpvalue_parent\":\"",
								item.from.linkUrl,
								"\",\"compareurl\":\"",
								item.from.linkUrl,
								"\\u0000",
								item.enter.linkUrl,
								"\",\"visitjumpvalue_parent\":\"",
								item.enter.linkUrl,
								"\",\"visitjumpvalue\":\"",
								item.enter.linkUrl,
								"\""
							}), item.frist + (string.IsNullOrWhiteSpace(item.from.fristName) ? "" : item.from.fristName), item.from.titile, item.from.value, "", item.enter.titile, item.enter.value));
							// compareurlTime is frist parsed and rewritten as yyyy-MM-dd HH:mm:ss.
							// If it cannot be parsed, this row alone is dropped by the catch.
							jsondata.Add("compareurlTime", DateTime.Parse(item.frist).ToString("yyyy-MM-dd HH:mm:ss"));
							result.Add(jsondata);
						}
						else
						{
							bool flag13 = !string.IsNullOrWhiteSpace(item.vTime) && !string.IsNullOrWhiteSpace(item.from.linkUrl);
							if (flag13)
							{
								jsondata.Add("compareurl", string.Format(string.Concat(new string[]
								{
									"\"visitjump\":\"",
									item.from.linkUrl,
									"\",\"visitjumpvalue_parent\":\"",
									item.from.linkUrl,
									"\",\"compareurl\":\"",
									item.from.linkUrl,
									"\\u0000",
									item.enter.linkUrl,
									"\",\"visitjumpvalue_parent\":\"",
									item.enter.linkUrl,
									"\",\"visitjumpvalue\":\"",
									item.enter.linkUrl,
									"\""
								}), item.vTime + (string.IsNullOrWhiteSpace(item.from.fristName) ? "" : item.from.fristName), item.from.titile, item.from.value, "", item.enter.titile, item.enter.value));
								jsondata.Add("compareurlTime", DateTime.Parse(item.vTime).ToString("yyyy-MM-dd HH:mm:ss"));
								result.Add(jsondata);
							}
							else
							{
								bool flag14 = !string.IsNullOrWhiteSpace(item.vTime) && string.IsNullOrWhiteSpace(item.from.linkUrl);
								if (flag14)
								{
									// The enter-only fragment goes with the stay-time text in
									// residenceTime, since a row here had no referrer to show.
									jsondata.Add("compareurl", string.Format(string.Concat(new string[]
									{
										"\"visitjump\":\"",
										item.enter.linkUrl,
										"\",\"visitjumpvalue_parent\":\"",
										item.from.linkUrl,
										"\",\"compareurl\":\"",
										item.enter.linkUrl,
										"\""
									}), item.residenceTime, "", item.enter.titile, item.enter.value));
									jsondata.Add("compareurlTime", DateTime.Parse(item.vTime).ToString("yyyy-MM-dd HH:mm:ss"));
									result.Add(jsondata);
								}
							}
						}
					}
					catch (Exception ex)
					{
						Exception exception = ex;
						HistoryRecord.Logger.debug("__initAuditData", exception);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Looks up the lead for a visitor after checking that a stored token links the current
		/// website id to the visitor's extendfield7 account. The result is sent to the page as a
		/// gethistoryrecord-complete CustomEvent. If argument 0 is missing or empty, nothing runs
		/// and no event is sent.
		/// </summary>
		private void OnGetHistoryRecord(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			bool flag = e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].ToString());
			if (!flag)
			{
				int _code = -1;
				bool _isTokenVerified = false;
				string _errText = string.Empty;
				LeadsInfo leadsInfo = null;
				try
				{
					string _requestDataJson = e.Arguments[0].ToString();
					V_visitorsOutputDto visitor = JsonConvert.DeserializeObject<V_visitorsOutputDto>(_requestDataJson);
					// The token check passes when any stored token has Swt_ID equal to the current
					// website id and Account_ID equal to extendfield7.
					_isTokenVerified = PublicData.Instance.HistoryInitData.TecentOpenPlatform.TecentTokens.Any((TecentToken x) => x.Swt_ID == PublicData.Instance.HistoryInitData.websiteid && x.Account_ID == visitor.extendfield7);
					bool flag2 = _isTokenVerified;
					if (flag2)
					{
						// code is 1 when a lead comes back. It is 0 when there is no lead and no
						// error text, with a fixed "not yet in the customer pool" message. It
						// stays -1 when the call returned error text or threw.
						Tuple<LeadsInfo, string> _httpGetLeadsResult = TecentDal.HttpGetLeadsByCid(visitor, PublicData.Instance.HistoryInitData);
						bool flag3 = _httpGetLeadsResult.Item1 != null;
						if (flag3)
						{
							_code = 1;
							leadsInfo = _httpGetLeadsResult.Item1;
						}
						else
						{
							bool flag4 = _httpGetLeadsResult.Item2.IsNullOrEmpty();
							if (flag4)
							{
								_code = 0;
								_errText = "当前访客尚未添加到商家客户池中";
							}
							else
							{
								_errText = _httpGetLeadsResult.Item2;
							}
						}
					}
					else
					{
						_errText = "SWTE-Token-ID:" + visitor.extendfield7 + "与当前商家认证关系不匹配，请重新登录。";
					}
				}
				catch (Exception ex)
				{
					Exception ex2 = ex;
					_errText = "接口请求异常：" + ex2.Message;
					HistoryRecord.Logger.debug("call_tecent_api_gethistoryrecord_internal异常:" + ex2.ToString());
				}
				// The event detail always has code, errText, data and isTokenVerified; data is
				// null whenever no lead was found.
				JObject _request_result = new JObject();
				_request_result.Add("code", _code);
				_request_result.Add("errText", _errText);
				_request_result.Add("data", (leadsInfo != null) ? JToken.FromObject(leadsInfo) : null);
				_request_result.Add("isTokenVerified", _isTokenVerified);
				PublicClass.ExecuteJS("window.dispatchEvent(new CustomEvent('micro-qiao_response-event-type-gethistoryrecord-complete', { detail:" + ((_request_result != null) ? _request_result.ToString() : null) + " }));", this._historyFrm);
				return;
			}
		}

		/// <summary>
		/// Adds a lead from the page's JSON after the same token check, using AduserID as the
		/// account. It stamps the site id and the create, update and action times before the call.
		/// The result is sent as an addleads-complete CustomEvent.
		/// </summary>
		private void OnAddLeads(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			bool flag = e.Arguments == null || e.Arguments.Length == 0;
			if (!flag)
			{
				int _code = -1;
				// isTokenVerified starts true, so a null request body or an exception before the
				// check still reports true together with code -1.
				bool _isTokenVerified = true;
				string _errText = string.Empty;
				string flag2 = "wejh588e7";
				LeadsInfo _newRecord = null;
				try
				{
					string _requestDataJson = e.Arguments[0].ToString();
					LeadsInfo submitLeads = JsonConvert.DeserializeObject<LeadsInfo>(_requestDataJson);
					bool flag3 = submitLeads != null;
					if (flag3)
					{
						_isTokenVerified = PublicData.Instance.HistoryInitData.TecentOpenPlatform.TecentTokens.Any((TecentToken x) => x.Swt_ID == PublicData.Instance.HistoryInitData.websiteid && x.Account_ID == submitLeads.AduserID);
						bool flag4 = _isTokenVerified;
						if (flag4)
						{
							// SWTID and every timestamp are overwritten here, so values the page
							// sends for them are ignored.
							submitLeads.SWTID = PublicData.Instance.HistoryInitData.websiteid;
							submitLeads.CreateTime = DateTime.Now;
							submitLeads.UpdateTime = DateTime.Now;
							submitLeads.LeadsActionTime = DateTime.Now;
							Tuple<bool, string> httpAddLeadsResult = TecentDal.HttpAddLeads(submitLeads, PublicData.Instance.HistoryInitData);
							bool flag5 = httpAddLeadsResult.Item1;
							if (flag5)
							{
								// On success the returned record is read from TecentLeadsCache by
								// SWTVisitID, so data is null if the cache has no entry for it.
								_newRecord = TecentLeadsCache.Instance.Get(submitLeads.SWTVisitID);
								_code = 1;
								PublicClass.ExecuteJS("1;", this._historyFrm);
							}
							else
							{
								_errText = httpAddLeadsResult.Item2;
							}
						}
						else
						{
							_errText = "AduserID:" + submitLeads.AduserID + "与当前商家认证关系不匹配，请重新登录。";
						}
					}
				}
				catch (Exception ex)
				{
					Exception ex2 = ex;
					_errText = "接口请求异常：" + ex2.Message;
					HistoryRecord.Logger.debug("call_tecent_api_addleads_internal异常:" + ex2.ToString());
				}
				// callMethodName is a fixed string for each handler. The three lead handlers
				// dispatch the same event name, so page listeners tell them apart by that value.
				JObject _request_result = new JObject();
				_request_result.Add("code", _code);
				_request_result.Add("errText", _errText);
				_request_result.Add("callMethodName", flag2);
				_request_result.Add("data", (_newRecord != null) ? JToken.FromObject(_newRecord) : null);
				_request_result.Add("isTokenVerified", _isTokenVerified);
				PublicClass.ExecuteJS("window.dispatchEvent(new CustomEvent('micro-qiao_response-event-type-addleads-complete', { detail:" + ((_request_result != null) ? _request_result.ToString() : null) + " }));", this._historyFrm);
				return;
			}
		}

		/// <summary>
		/// Updates a lead from the page's JSON after the token check on AduserID. Only the site id
		/// and UpdateTime are stamped, and unlike the add and status handlers it does not run the
		/// "1;" script on success.
		/// </summary>
		private void OnUpdateLeads(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			bool flag = e.Arguments == null || e.Arguments.Length == 0;
			if (!flag)
			{
				int _code = -1;
				bool _isTokenVerified = true;
				string _errText = string.Empty;
				string flag2 = "web5sk28d";
				LeadsInfo _newRecord = null;
				try
				{
					string _requestDataJson = e.Arguments[0].ToString();
					LeadsInfo updateLeads = JsonConvert.DeserializeObject<LeadsInfo>(_requestDataJson);
					bool flag3 = updateLeads != null;
					if (flag3)
					{
						_isTokenVerified = PublicData.Instance.HistoryInitData.TecentOpenPlatform.TecentTokens.Any((TecentToken x) => x.Swt_ID == PublicData.Instance.HistoryInitData.websiteid && x.Account_ID == updateLeads.AduserID);
						bool flag4 = _isTokenVerified;
						if (flag4)
						{
							updateLeads.SWTID = PublicData.Instance.HistoryInitData.websiteid;
							updateLeads.UpdateTime = DateTime.Now;
							Tuple<bool, string> httpSetterminalValueResult = TecentDal.HttpUpdateLeads(updateLeads, PublicData.Instance.HistoryInitData);
							bool flag5 = httpSetterminalValueResult.Item1;
							if (flag5)
							{
								_newRecord = TecentLeadsCache.Instance.Get(updateLeads.SWTVisitID);
								_code = 1;
							}
							else
							{
								_errText = httpSetterminalValueResult.Item2;
							}
						}
						else
						{
							_errText = "AduserID:" + updateLeads.AduserID + "与当前商家认证关系不匹配，请重新登录。";
						}
					}
				}
				catch (Exception ex)
				{
					Exception ex2 = ex;
					_errText = "接口请求异常：" + ex2.Message;
					HistoryRecord.Logger.debug("call_tecent_api_updateleads_internal异常:" + ex2.ToString());
				}
				JObject _request_result = new JObject();
				_request_result.Add("code", _code);
				_request_result.Add("errText", _errText);
				_request_result.Add("callMethodName", flag2);
				_request_result.Add("data", (_newRecord != null) ? JToken.FromObject(_newRecord) : null);
				_request_result.Add("isTokenVerified", _isTokenVerified);
				// Uses the addleads-complete event name like the add handler; the callMethodName
				// value in the detail identifies this handler.
				PublicClass.ExecuteJS("window.dispatchEvent(new CustomEvent('micro-qiao_response-event-type-addleads-complete', { detail:" + ((_request_result != null) ? _request_result.ToString() : null) + " }));", this._historyFrm);
				return;
			}
		}

		/// <summary>
		/// Updates a lead's status from the page's JSON after the token check on AduserID. It
		/// stamps the site id and UpdateTime, reads the updated record from the cache on success,
		/// and reports through the shared addleads-complete event.
		/// </summary>
		private void OnUpdateLeadsStatus(object sender, CfrV8HandlerExecuteEventArgs e)
		{
			bool flag = e.Arguments == null || e.Arguments.Length == 0;
			if (!flag)
			{
				int _code = -1;
				bool _isTokenVerified = true;
				string _errText = string.Empty;
				string flag2 = "wele88frr";
				LeadsInfo _newRecord = null;
				try
				{
					string _requestDataJson = e.Arguments[0].ToString();
					LeadsInfo updateLeads = JsonConvert.DeserializeObject<LeadsInfo>(_requestDataJson);
					bool flag3 = updateLeads != null;
					if (flag3)
					{
						_isTokenVerified = PublicData.Instance.HistoryInitData.TecentOpenPlatform.TecentTokens.Any((TecentToken x) => x.Swt_ID == PublicData.Instance.HistoryInitData.websiteid && x.Account_ID == updateLeads.AduserID);
						bool flag4 = _isTokenVerified;
						if (flag4)
						{
							updateLeads.SWTID = PublicData.Instance.HistoryInitData.websiteid;
							updateLeads.UpdateTime = DateTime.Now;
							Tuple<bool, string> httpUpdateLeadsStatus = TecentDal.HttpUpdateLeadsStatus(updateLeads, PublicData.Instance.HistoryInitData);
							bool flag5 = httpUpdateLeadsStatus.Item1;
							if (flag5)
							{
								_newRecord = TecentLeadsCache.Instance.Get(updateLeads.SWTVisitID);
								_code = 1;
								PublicClass.ExecuteJS("1;", this._historyFrm);
							}
							else
							{
								_errText = httpUpdateLeadsStatus.Item2;
							}
						}
						else
						{
							_errText = "AduserID:" + updateLeads.AduserID + "与当前商家认证关系不匹配，请重新登录。";
						}
					}
				}
				catch (Exception ex)
				{
					Exception ex2 = ex;
					_errText = "接口请求异常：" + ex2.Message;
					HistoryRecord.Logger.debug("call_tecent_api_updateleadsstatus_internal异常:" + ex2.ToString());
				}
				JObject _request_result = new JObject();
				_request_result.Add("code", _code);
				_request_result.Add("errText", _errText);
				_request_result.Add("callMethodName", flag2);
				_request_result.Add("data", (_newRecord != null) ? JToken.FromObject(_newRecord) : null);
				_request_result.Add("isTokenVerified", _isTokenVerified);
				PublicClass.ExecuteJS("window.dispatchEvent(new CustomEvent('micro-qiao_response-event-type-addleads-complete', { detail:" + ((_request_result != null) ? _request_result.ToString() : null) + " }));", this._historyFrm);
				return;
			}
		}

		/// <summary>
		/// Removes every character except ASCII letters, digits and underscore, and turns null into
		/// an empty string. For example, "ab-12.c" becomes "ab12c". Values spliced into the
		/// per-visitor table names pass through here first.
		/// </summary>
		private static string SafeTableKey(string value)
		{
			return Regex.Replace(value ?? string.Empty, "[^0-9A-Za-z_]", string.Empty);
		}

		/// <summary>
		/// Target form for every ExecuteJS callback and message box raised by these handlers.
		/// </summary>
		private HistoryFrm _historyFrm;

		/// <summary>
		/// Data layer for the archive, visitor and chat queries; the lead handlers use TecentDal
		/// instead.
		/// </summary>
		private readonly IDal _dal;
	}
}
