/*
 * Exposes history-detail functions to the JavaScript of a Chromium-hosted page and provides
 * helpers for the page's detail view. The constructor registers named functions whose Execute
 * events go to permission handlers, a log display and a security-protection check, and each
 * handler answers through SetReturnValue. Other members wrap AI word-extraction results as JSON,
 * clean chat text, and fetch session detail data using the shared time range and screen type on
 * HistoryFromInfoBLL. The parent form and data-access object are stored once in the constructor
 * and are left unset when the application is exiting.
 */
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
        /// Parent history form from the constructor; stays null if the constructor returned early.
        /// </summary>
        private HistoryFrm _historyFrmDeep;
        /// <summary>
        /// Data-access object assigned only in the constructor; null when the application was
        /// already exiting.
        /// </summary>
        private readonly IDal _iDal;
        #region 信息
        internal HistoryDetailInfoBLL(HistoryFrm parentForm, IDal iDal)
        {
            // When exiting, nothing below runs, so none of the page functions are registered and
            // both fields stay null.
            if (PublicData.Instance.AppExit) return;
            _iDal = iDal;
            this._historyFrmDeep = parentForm;
            #region 权限共享 此按钮权限归属为融合管理 归属权限设置在新建按钮
            // Each AddFunction registers a page-callable function named by the fd3vS7Ypfk value
            // for that number and binds its Execute event to a handler of this class.
            AddFunction( Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(114572) ).Execute +=
                new CfrV8HandlerExecuteEventHandler( ConfigureSettingPermissions );
            AddFunction( Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(114596) ).Execute +=
                new CfrV8HandlerExecuteEventHandler( ConfigureManageAuthority );
            #region (自定义)属性配置权限 自定义属性分为(自定义属性，属性对比)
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
            // Stays false when there is no argument, the argument is empty, or the check throws.
            bool flg = false;
            if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                // Exceptions are swallowed so the page still receives a boolean.
                try
                {
                    string ipaddress = e.Arguments[ 0 ].ToString();
                    flg = SwtSecurityProtectionBLL.IsCanUtilizeSecurityProtection( ipaddress );
                }
                catch (Exception)
                {
                }
            }
            // Runs on every path, so the page always gets a return value.
            e.SetReturnValue(CfrV8Value.CreateBool(flg));
        }

        /// <summary>
        /// 权限分享--是否能使用智能分析
        /// </summary>
        private async void ConfigureIsCanUtilizeAIPowerPermissions(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Result depends only on the globally selected website ID and the current login ID,
            // not on the call's arguments.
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
            var srt= await BLL.AI.WebsiteWordExtraction.SegmentText( text );
            // The SegmentText result is serialized and parsed back, so it must serialize to a JSON
            // array or JArray.Parse throws.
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
            // Wraps each returned word in an object with a text property, e.g. words a and b
            // become {"result":[{"text":"a"},{"text":"b"}]}.
            var str_Result = from str in objstring select new { text = str };
            msgJsonData["result"] = JArray.Parse(JsonConvert.SerializeObject(str_Result));


            return msgJsonData;
        }


        /// <summary>
        /// 转化追踪--权限分享
        /// </summary>
        private async void ConfigureConversionTargetPermissions(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Skips the permission check entirely once the application is exiting.
            if (PublicData.Instance.AppExit) return;



            // Passes this handler's name with the original sender and arguments to the shared
            // permission logic.
            HistorySecurityManagement
                         .SetCfrv8HandlerExecute("ConfigureConversionTargetPermissions", sender, e);
            return;
        }
        /// <summary>
        /// 过滤属性内容
        /// </summary>
        private Model.SqliteModel.Chart.ChatWords FiltratePropertyContent(Model.SqliteModel.Chart.ChatWords chatWords)
        {
             // Each check blanks the text and later checks then see an empty string; text must not
             // be null or StartsWith throws. Marker prefixes are case-sensitive, while the
             // ad-domain and error:error checks compare lowercased text.
             if (chatWords.text.StartsWith("##HighlightMode##"))
                {
                    chatWords.text = "";
                }

                if (chatWords.text.StartsWith(":i:"))
                {
                    chatWords.text = "";
                }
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
                // Only matches with the leading space, e.g. " Error loading" is blanked but "Error
                // loading" is kept.
                if (chatWords.text.StartsWith(" Error"))
                {
                    chatWords.text = "";
                }

                if (chatWords.text.StartsWith("'/"))
                {
                    chatWords.text = "";
                }
                 // Removal of these substrings runs even on text that passed every check, e.g.
                 // "NS_ERROR foo" becomes " foo".
                 chatWords.text = chatWords.text.ToString()
                        .Replace("CRT\\HBBackTrack.exe", "").Replace("NS_ERROR", "").Replace(
                            Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(56286), Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(5966)).Replace(
                                Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(56294), "");

                    // Decoding comes after all checks and replacements, so they operate on the
                    // still-encoded form; e.g. "a%20b" becomes "a b" and "+" becomes a space.
                    string str = System.Web.HttpUtility.UrlDecode(chatWords.text);
                    chatWords.text = str;


          // Returns the same instance that was passed in, now modified in place.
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
            // The time range comes from the shared BeginTime and EndTime, normalized by
            // Utils.CheckDateTime and formatted as "yyyy-MM-dd HH:mm:ss". The screen type is sent
            // as its integer value in text form. queryCidOrIp must not be null, because ToString
            // is called on it.
            return await HistoryFromInfo_json_outputBLL.GetHistoryFromInfoJson(queryType, idList, cannview,
                queryCidOrIp.ToString(), Utils.CheckDateTime(HistoryFromInfoBLL.BeginTime).
                ToString("yyyy-MM-dd HH:mm:ss"), Utils.CheckDateTime(HistoryFromInfoBLL.EndTime).
                ToString("yyyy-MM-dd HH:mm:ss"), ((int)HistoryFromInfoBLL.ScreenType).ToString(), ip, cid, visitors_id);

        }

        // GetSessionInfoForInfoHtml and GetTrackDataForHtml (used by the detail query of HistoryDetailInfoBLL.3) stand in
        // HistoryDetailInfoBLL.Join.cs: this piece stays out of the build.
        #endregion
    }

}
