using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using HistoryRecord.Common;
using HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis;
using HistoryRecord.Model.SqliteModel.Chart;
using HistoryRecord.Services.ServicesInterfaces;
using Newtonsoft.Json.Linq;
using Net.HtmlUI;
using Newtonsoft.Json;

namespace HistoryRecord.BusinessLogic.HistoryRecord
{
    public partial class HistoryDetailInfoBLL : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// Form that owns this object; used by the handlers registered in the constructor.
        /// </summary>
        private HistoryFrm _historyFrmDeep;
        private readonly IDal _iDal;
        #region 信息
        internal HistoryDetailInfoBLL(HistoryFrm parentForm, IDal iDal)
        {
            // Once the application is exiting, the constructor stops here, so no page functions
            // are registered and _iDal stays null.
            if (PublicData.Instance.AppExit) return;
            _iDal = iDal;
            this._historyFrmDeep = parentForm;
            #region 权限共享 此按钮权限归属为融合管理 归属权限设置在新建按钮
            // Each AddFunction call exposes a named function to the embedded page; the page calls
            // it by that name and gets whatever the handler passes to SetReturnValue.
            AddFunction( Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(114572) ).Execute +=
                new CfrV8HandlerExecuteEventHandler( ConfigureSettingPermissions );
            AddFunction( Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(114596) ).Execute +=
                new CfrV8HandlerExecuteEventHandler( ConfigureManageAuthority );
            #region (自定义)属性配置权限 自定义属性分为(自定义属性，属性对比)
            // Custom attributes and attribute comparison share this one permission function.
            AddFunction( Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(114614) ).Execute +=
                new CfrV8HandlerExecuteEventHandler( ConfigureCustomiseAttributesPermissions );
            #endregion
            AddFunction( Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(114640) ).Execute +=
                new CfrV8HandlerExecuteEventHandler( ConfigureShowFieldAuth );
            AddFunction( Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(114658) ).Execute +=
                new CfrV8HandlerExecuteEventHandler( ConfigureConversionTargetPermissions );
            AddFunction( Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(114704) ).Execute +=
                new CfrV8HandlerExecuteEventHandler( ConfigureChangeFieldAuth );
            AddFunction( Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(114762) ).Execute +=
                new CfrV8HandlerExecuteEventHandler( ConfigureChangeViewType );
            AddFunction( Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(114790) ).Execute +=
                new CfrV8HandlerExecuteEventHandler( ConfigureStayTimeKeepPermissions );
            AddFunction( Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(114818) ).Execute +=
                new CfrV8HandlerExecuteEventHandler( ConfigureIsCanUtilizeAIPowerPermissions );
            AddFunction( Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(114850) ).Execute +=
                new CfrV8HandlerExecuteEventHandler( ShowLog );
            AddFunction( Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(114890) ).Execute +=
                new CfrV8HandlerExecuteEventHandler( IsCanUtilizeSecurityProtection );
            #endregion
        }
        /// <summary>
        /// 是否能使用安全防护
        /// </summary>
        private void IsCanUtilizeSecurityProtection(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            bool flg = false;
            // A missing, empty or blank first argument skips the check and returns false.
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                try
                {
                    string ipaddress = e.Arguments[ 0 ].ToString();
                    // Any exception from the check is swallowed, so the page gets false instead of
                    // an error.
                    flg = SwtSecurityProtectionBLL.IsCanUtilizeSecurityProtection( ipaddress );
                }
                catch (Exception)
                {
                }
            }
            // The return value is always set, so the page always receives a boolean.
            e.SetReturnValue(CfrV8Value.CreateBool(flg));
        }

        /// <summary>
        /// 权限分享--是否能使用智能分析
        /// </summary>
        private async void ConfigureIsCanUtilizeAIPowerPermissions(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The answer depends on the currently selected website and the signed-in login; no
            // page arguments are read.
            var canUtilizeAI = WebsiteIdToAccountIdHelper.IsCanUtilizeAIPower(PublicData.SelectWebsiteID,
                                                CommonSpace.LoginID);
            e.SetReturnValue(CfrV8Value.CreateBool(canUtilizeAI));
        }

     
        /// <summary>
        /// 获取AI Hold整句
        /// </summary>
        public async Task<JArray> GetSegmentWord(string text)
        {
            var msgJsonData = new JArray();     
            // The segmentation result is serialized and parsed again so the page receives a plain
            // JSON array.
            var srt= await BLL.AI.WebsiteWordExtraction.SegmentText( text );
            msgJsonData=JArray.Parse( JsonConvert.SerializeObject( srt ) );
            return  msgJsonData ;
        }

        /// <summary>
        /// 获取AI Hold关键词
        /// </summary>
        public async Task< JObject> SegmentWord(string text)
        {
            var msgJsonData = new JObject();
            var objstring = await BLL.AI.WebsiteWordExtraction.SegmentWord(text);
            // Each word is wrapped as an object with a "text" field, so "a","b" becomes
            // [{"text":"a"},{"text":"b"}] under "result".
            var str_Result = from str in objstring select new { text = str };
            msgJsonData["result"] = JArray.Parse(JsonConvert.SerializeObject(str_Result));


            return msgJsonData;
        }


        /// <summary>
        /// 转化追踪--权限分享
        /// </summary>
        private async void ConfigureConversionTargetPermissions(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Returns without setting a value while the application is exiting.
            if (PublicData.Instance.AppExit) return;



            // The check is handed to the shared security handler by name, and that handler sets
            // the return value on e.
            HistorySecurityManagement
                         .SetCfrv8HandlerExecute("ConfigureConversionTargetPermissions", sender, e);
            return;
        }
        /// <summary>
        /// 过滤属性内容
        /// </summary>
        private Model.SqliteModel.Chart.ChatWords FiltratePropertyContent(Model.SqliteModel.Chart.ChatWords chatWords)
        {
             // Each test below blanks the text; later tests then run on the empty string, which
             // matches none of them, so the text ends up empty.
             if (chatWords.text.StartsWith("##HighlightMode##"))
                {
                    chatWords.text = "";
                }

                if (chatWords.text.StartsWith(":i:"))
                {
                    chatWords.text = "";
                }
                // Text mentioning common ad-serving hosts is treated as noise and dropped; ToLower
                // makes the match case-insensitive.
                if (chatWords.text.ToLower().Contains("googlesyndication"))
                {
                    chatWords.text = "";
                }
                if (chatWords.text.ToLower().Contains("doubleclick.net"))
                {
                    chatWords.text = "";
                }
                if (chatWords.text.ToLower().Contains("adservice.google.com"))
                {
                    chatWords.text = "";
                }
                if (chatWords.text.ToLower().StartsWith("error:error"))
                {
                    chatWords.text = "";
                }
                // The leading space is part of the match, so "Error" at the very start is not
                // dropped by this test.
                if (chatWords.text.StartsWith(" Error"))
                {
                    chatWords.text = "";
                }

                if (chatWords.text.StartsWith("'/"))
                {
                    chatWords.text = "";
                }
                 // Known noise substrings are removed from whatever text is left before decoding.
                 chatWords.text = chatWords.text.ToString()
                        .Replace("CRT\\HBBackTrack.exe", "").Replace("NS_ERROR", "").Replace(
                            Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(56286), Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(5966)).Replace(
                                Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(56294), "");

                    // URL decoding runs last, so the prefix and substring tests above see the
                    // encoded form; an encoded "%3Ai%3A" is not caught by the ":i:" test.
                    string str = System.Web.HttpUtility.UrlDecode(chatWords.text);
                    chatWords.text = str;


          return chatWords;
        }

        /// <summary>
        /// 根据参数查询会话HTML数据
        /// </summary>
        /// <param name="queryType">true:按IP查询，false:按CID查询</param>
        /// <param name="idList">需要查询的列表id</param>
        /// <param name="cannview">是否可见ip：true显示，false不显示</param>
        /// <param name="ip">IP</param>
        /// <param name="cid">CID</param>
        /// <returns>会话HTML数据</returns>
        public async Task<HistoryFromInfo_json_output> GetHtmlForInformationDetails(bool queryType, List<int> idList, bool cannview, string queryCidOrIp, string ip, string cid, int visitors_id)
        {
            // The time range and screen type come from shared static state on HistoryFromInfoBLL,
            // not from parameters; dates go out as "yyyy-MM-dd HH:mm:ss".
            return await HistoryFromInfo_json_outputBLL.GetHistoryFromInfoJson(queryType, idList, cannview,
                queryCidOrIp.ToString(), Utils.CheckDateTime(HistoryFromInfoBLL.BeginTime).
                ToString("yyyy-MM-dd HH:mm:ss"), Utils.CheckDateTime(HistoryFromInfoBLL.EndTime).
                ToString("yyyy-MM-dd HH:mm:ss"), ((int)HistoryFromInfoBLL.ScreenType).ToString(), ip, cid, visitors_id);

        }

        /// <summary>
        /// 获取会话信息
        /// </summary>
        public void GetSessionInfoForInfoHtml(V_visitors visitor, string ipfrom1, string ipfrom2, ref VisitorInfo visitorInfo)
        {
            try
            {
                // A null visitor leaves visitorInfo unchanged; the method fills only the fields
                // that have data.
                if (visitor == null) return;
                if (visitor.firstvisit != null)
                {
                    visitorInfo.firstvisit = CheckData.DateTime_ToString(CheckData.Check_DateTime(visitor.firstvisit), Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(42914));
                }
                if (visitor.lastvisit != null)
                {
                    // This writes the formatted value back to visitor.lastvisit, not to
                    // visitorInfo.
                    visitor.lastvisit = CheckData.DateTime_ToString(CheckData.Check_DateTime(visitor.lastvisit),
                        Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(42914));
                }
                // Zero or unparseable counts are left out instead of shown as 0.
                if (CheckData.Check_Int(visitor.visitcount) > 0) visitorInfo.visitcount = visitor.visitcount.ToString();
                if (CheckData.Check_Int(visitor.pvcount) > 0) visitorInfo.pvcount = visitor.pvcount.ToString();
                if (visitor.ip != null) visitorInfo.ip = visitor.ip;
                #region 客户端地区

                string[] ipfrom1_list = null;

                // ipfrom1 is a '|'-separated list; empty entries are dropped, so "a||b" gives
                // ["a","b"].
                if (!string.IsNullOrEmpty(ipfrom1)) ipfrom1_list = ipfrom1.Split(new char[] { '|' },
                    StringSplitOptions.RemoveEmptyEntries);

                if (ipfrom1_list != null && ipfrom1_list.Length > 0)
                {
                    // Admins and operators with IP permission see the visitor's full stored
                    // location; others see only the first entry of ipfrom1.
                    if (PublicData.Instance.HistoryInitData.isAdmin ||
                        PublicData.Instance.HistoryInitData.canShowIpAuthority)
                    {
                        if (!string.IsNullOrEmpty(visitor.ipfrom)) visitorInfo.ipfrom = visitor.ipfrom;
                        // For certain interface languages a fixed suffix is appended to the
                        // location text.
                        if (PublicData.Instance.HistoryInitData.lng == Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(82544)||PublicData.Instance.HistoryInitData.lng==Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(41516) || PublicData
                            .Instance.HistoryInitData.lng==Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(82552)) visitorInfo.ipfrom += Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(50208);
                    }
                    else
                    {
                        visitorInfo.ipfrom = ipfrom1_list[0];
                         if (PublicData.Instance.HistoryInitData.lng == Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(82544)||PublicData.Instance.HistoryInitData.lng==Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(41516) || PublicData
                            .Instance.HistoryInitData.lng==Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(82552)) visitorInfo.ipfrom += Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(50208);
                    }
                }
                else if (!string.IsNullOrEmpty(visitor.ipfrom))
                {
                    // With no usable ipfrom1 list, the stored location is shown as is.
                    visitorInfo.ipfrom = visitor.ipfrom;
                }

                if (!string.IsNullOrEmpty(ipfrom2))
                {
                    if (PublicData.Instance.HistoryInitData.isAdmin ||
                        PublicData.Instance.HistoryInitData.canShowIpAuthority)
                    {
                        if (!string.IsNullOrEmpty(visitor.ipfrom1))
                        {
                            // A cached shared-lookup result is shown as a fixed notice instead of
                            // the raw value.
                            visitorInfo.ipfrom1 = visitor.ipfrom1.IndexOf("ads-in-cache") > -1 ? "访客在锁定下，共享数据中心返回缓存结果" : visitor.ipfrom1;
                        }
                        // Privileged operators see the stored value and ipfrom2 joined by a comma;
                        // if nothing is stored, the result starts with a comma.
                        visitorInfo.ipfrom1 += "," + ipfrom2;
                    }
                    else
                    {
                        visitorInfo.ipfrom1 = ipfrom2;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(visitor.ipfrom1))
                    {
                        visitorInfo.ipfrom1 = visitor.ipfrom1.IndexOf("ads-in-cache") > -1 ? "访客在锁定下，共享数据中心返回缓存结果" : visitor.ipfrom1;
                    }
                }

                #endregion
                if (!string.IsNullOrEmpty(visitor.resolution)) visitorInfo.resolution = visitor.resolution;
                if (visitor.monitor != null)
                {
                    // The stored number is shown as a color-depth description.
                    visitorInfo.monitorDescribe = CheckData.ColorDepthTostring(CheckData.Check_Int(visitor.monitor));
                }
                if (!string.IsNullOrEmpty(visitor.lng)) visitorInfo.lngdispalyname = visitor.lng;
                if (!string.IsNullOrEmpty(visitor.timezone)) visitorInfo.timezone = CheckData.TimeZonetoString(visitor.timezone);
                if (!string.IsNullOrEmpty(visitor.os)) visitorInfo.os = visitor.os;
                if (!string.IsNullOrEmpty(visitor.browser)) visitorInfo.browser = visitor.browser;
                if (!string.IsNullOrEmpty(visitor.useragent)) visitorInfo.useragent = visitor.useragent;
            }
            catch (Exception er)
            {
                Logger.debug(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(115062), er);
                // The error is logged and then rethrown, so callers still see the failure.
                throw;
            }
        }


        /// <summary>
        /// 获取会话访问URL
        /// </summary>
        public TrackData GetTrackDataForHtml(TrackInfo track, DateTime thetime, DateTime thetime0)
        {
            // enter and from are always created, so callers get non-null links even on the early
            // return.
            TrackData data = new TrackData();
            data.enter = new LinkType();
            data.from = new LinkType();
            try
            {
                // Without a URL the result is empty apart from the two blank links.
                if (string.IsNullOrEmpty(track.url))
                {
                    return data;
                }
                // DateTime.MinValue marks the first page of a session: it gets an arrival time
                // instead of a time spent on the page.
                if (thetime0 != DateTime.MinValue)
                {
                    // Whole minutes plus leftover seconds, for example a 125-second gap gives 2
                    // and 5.
                    var tm = (thetime - thetime0).TotalMinutes;
                    double fm = Math.Floor(tm);
                    int miao = (thetime - thetime0).Seconds;
                    // A gap under one second is shown as 1 second so a stay is never shown as
                    // zero.
                    if (fm + miao == 0) miao = 1;

                    data.residenceTime = string.Format(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110658), fm, miao) + Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(5966) + CheckData.DateTime_ToString(thetime, Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(42992)) + Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(5966);
                }
                else
                {
                    data.frist = CheckData.DateTime_ToString(thetime, Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(42902)) + Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(5966);
                }

                // A null search key is treated as empty before decoding.
                string key = JAP.JAPDecode(track.searchkey == null ? "" :track.searchkey);
                bool canviewOrigin = PublicData.Instance.HistoryInitData.canViewOrigin;
                bool canviewKeyword = PublicData.Instance.HistoryInitData.canViewSearchKeyWord;
                if (!string.IsNullOrEmpty(track.refer))
                {
                    // This key value means a search source with no known keyword; the search
                    // engine found from the referrer sets the label.
                    if (key == Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110684))
                    {
                        if (canviewOrigin)
                        {
                            string domain = Common.CheckData.Getdomain(JAP.JAPDecode(track.refer.ToString()));
                            string domain1 = Common.CheckData.GetSearchEngine(JAP.JAPDecode(track.refer.ToString()));
                            // A referrer that is not a known search engine is labelled as a plain
                            // link source.
                            if (string.IsNullOrEmpty(domain1))
                            {
                                data.from.fristName = Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(115116);
                                data.from.titile = JAP.JAPDecode(track.refer.ToString());
                                data.from.linkUrl = JAP.JAPDecode(track.refer.ToString());
                                data.from.value = string.IsNullOrEmpty(track.rtitle) ? domain : track.rtitle.ToString();
                            }
                            else
                            {
                                data.from.fristName = string.Format(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110786), Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110826));
                                data.from.titile = JAP.JAPDecode(track.refer.ToString());
                                data.from.linkUrl = JAP.JAPDecode(track.refer.ToString());
                                data.from.value = string.IsNullOrEmpty(track.rtitle) ? domain : track.rtitle.ToString();
                            }

                        }
                    }
                    else if (!string.IsNullOrEmpty(key) && key != Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110684))
                    {
                        if (canviewOrigin)
                        {
                            // The outer branch already excludes an empty key and this value; the
                            // remaining placeholder keys are replaced by a keyword taken from the
                            // referrer URL, when one is found.
                            if (string.IsNullOrEmpty(key) || key == Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(111010) || key == Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110684) || key == Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(45480) || key.Contains(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(38624)))
                            {
                                string key1 = CheckData.GetSearchKey(JAP.JAPDecode(track.refer.ToString()));
                                if (!string.IsNullOrEmpty(key1))
                                {
                                    key = key1;
                                }
                            }
                            // A key that is exactly this placeholder is shown as a fixed label
                            // instead.
                            if (String.Compare(key, Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(38624)) == 0) key = Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110826);
                            // Without keyword permission the source is still shown, but the
                            // keyword is hidden behind a generic label.
                            if (canviewKeyword)
                            {
                                data.from.fristName = string.Format(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(110786), key);
                                data.from.titile = JAP.JAPDecode(track.refer.ToString());
                                data.from.linkUrl = JAP.JAPDecode(track.refer.ToString());
                                data.from.value = string.IsNullOrEmpty(track.rtitle) ? Common.CheckData.Getdomain(JAP.JAPDecode(track.refer.ToString())) : track.rtitle;
                            }
                            else
                            {
                                data.from.fristName = Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(115138);
                                data.from.titile = JAP.JAPDecode(track.refer.ToString());
                                data.from.linkUrl = JAP.JAPDecode(track.refer.ToString());
                                data.from.value = string.IsNullOrEmpty(track.rtitle) ? Common.CheckData.Getdomain(JAP.JAPDecode(track.refer.ToString())) : track.rtitle;

                            }

                        }
                        else
                        {
                            // Without origin permission there is no source label, but the referrer
                            // link is still shown.
                            data.from.fristName = "";
                            data.from.titile = JAP.JAPDecode(track.refer.ToString());
                            data.from.linkUrl = JAP.JAPDecode(track.refer.ToString());
                            data.from.value = string.IsNullOrEmpty(track.rtitle) ? Common.CheckData.GetLastUrl(JAP.JAPDecode(track.refer.ToString())) : track.rtitle;
                        }
                    }
                    else
                    {
                        data.from.fristName = "";
                        data.from.titile = JAP.JAPDecode(track.refer.ToString());
                        data.from.linkUrl = JAP.JAPDecode(track.refer.ToString());
                        data.from.value = string.IsNullOrEmpty(track.rtitle) ? Common.CheckData.GetLastUrl(JAP.JAPDecode(track.refer.ToString())) : track.rtitle;
                    }
                }
                data.enter.fristName = "";
                data.enter.titile = track.url;
                data.enter.linkUrl = track.url;
                // Without a page title, the link shows the last part of the URL.
                data.enter.value = string.IsNullOrEmpty(track.ptitle) ? CheckData.GetLastUrl(track.url) : track.ptitle;
                data.vTime = track.vtime.ToString(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(42914));
            }
            catch (Exception er)
            {
                Logger.debug(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(115148), er);
                throw;
            }
            // For this one website a visit with no referrer shows the entry page as its source.
            // This runs after the try block, so it also applies to the early return for an empty
            // URL.
            if (Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(115190) == PublicData.Instance.HistoryInitData.websiteid && string.IsNullOrWhiteSpace(track.refer))
            {
                data.from.fristName = data.enter.fristName;
                data.from.titile = data.enter.titile;
                data.from.linkUrl = data.enter.linkUrl;
                data.from.value = data.enter.value;
            }
            return data;
        }
        #endregion
    }

}
