/*
 * Exposes a SetCutomerInfo function to the page hosted in the Chromium browser. When the page
 * calls it, the code reads a JSON customer note from the first argument and posts the customer's
 * name, note and id to the server together with login data and earlier visit times. If the server
 * reports success, it also updates the local record, and it always writes the outcome back into
 * the page. GetVisitorVtimeStr builds the visit-time list from the local visitors table.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using Chromium;
using Chromium.Remote.Event;
using Dapper;
using HistoryRecord.Common;
using static HistoryRecord.Common.CommonEnum;
using HistoryRecord.Model.SqliteModel.Chart;
using HistoryRecord.Services.ServicesInterfaces;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Common.Http;

namespace HistoryRecord.BusinessLogic.HistoryRecord
{
    /// <summary>
    /// 设置客户资料
    /// </summary>
    public class SetCutomerInfoBLL : JSObject
    {
        private HistoryFrm ParentForm;

        private readonly IDal _IDal;
        /// <summary>
        /// Registers the callable name on this JSObject, so page script can invoke SetCutomerInfo
        /// once the object is bound to the browser.
        /// </summary>
        internal SetCutomerInfoBLL(HistoryFrm parentForm, IDal iDal)
        {
            _IDal = iDal;

            ParentForm = parentForm;


            AddFunction("SetCutomerInfo").Execute += SetCutomerInfo;
        }

        private async void SetCutomerInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            var result = new Message_output();
            try
            {
                var _cInfo = new global::HistoryRecord.Model.Jsons.SetChatCategory.ChatCustomerNote();
                StreamReader _Urlstream = null;
                var jsonString = string.Empty;

                // With no usable argument, jsonString stays empty. If parsing then gives no
                // object, reading _cInfo.vtime throws, and the catch reports a failure.
                if (e.Arguments != null && e.Arguments.Length > 0 && !string.IsNullOrEmpty(((object)e.Arguments[0]).ToString()))
                    jsonString = ((object)e.Arguments[0]).ToString();

                _cInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<global::HistoryRecord.Model.Jsons.SetChatCategory.ChatCustomerNote>(jsonString);
                // vtime must be text that Convert.ToDateTime can parse, and it is sent as a tick
                // count.
                var _codeTicks = Convert.ToDateTime(_cInfo.vtime).Ticks.ToString();
                var _siteid = PublicClass.GetShortSiteid;
                var _loginname = PublicData.Instance.HistoryInitData.loginname;
                var _lng = PublicData.Instance.HistoryInitData.lng;


                var whttp = new wwHttp();
                whttp.PostMode = 1;
                whttp.KeepAlive = true;

                whttp.AddPostKey("siteid", _siteid);
                whttp.AddPostKey("loginname", _loginname);
                whttp.AddPostKey("cname", _cInfo.cname);
                whttp.AddPostKey("adminnote", _cInfo.adminnote);
                whttp.AddPostKey("cid", _cInfo.cid);
                whttp.AddPostKey("codeTicks", _codeTicks);
                whttp.AddPostKey("sn", PublicData.Instance.HistoryInitData.sn);

                //取最近的访问时间
                var _vtime = await GetVisitorVtimeStr(_cInfo.cid, DateTime.Now.Ticks.ToString());
                whttp.AddPostKey("vtime", _vtime);
                //请求对方接口成功后并添加到sqlite
                _Urlstream = whttp.GetUrlStream(PublicData.Instance.HistoryInitData.serverurl + "jsonp/SetCinfo" + PublicClass.CdnQurey());

                if (whttp.Error)
                {
                    result.Message = whttp.ErrorMsg;
                }
                else
                {
                    // Success is read from the Oper-Status response header, not from the body.
                    // Only the exact text "true" counts.
                    var str = whttp.Headers["Oper-Status"];
                    if (str == "true")
                    {
                        int _isInSqlite;
                        var i = await _IDal.UpdateCustomerInfo(_cInfo.cname, _cInfo.cid, _cInfo.adminnote);

                        _isInSqlite = i;
                        // If the server accepted the change but no local row was updated, result
                        // keeps its initial Message_output values.
                        if (_isInSqlite > 0)

                        {
                            result.Message = "修改客人资料成功";
                            result.Type = "0";
                        }
                    }
                    else
                    {
                        // Type "0" marks success and "1" marks failure for the page.
                        result.Message = "修改客人资料遇到未知问题，请联系管理员";
                        result.Type = "1";
                    }
                }


            }
            catch (Exception ex)
            {
                result.Message = "修改客人资料遇到未知问题，请联系管理员";
                result.Type = "1";

                Logger.debug(ex);
            }
            finally
            {
                //页面结果为true则成功
                ParentForm.Chromium.Browser.GetFrame("result").ExecuteJavaScript("$('#postResult').text('" + HttpUtility.JavaScriptStringEncode(result.Message) + "');$('#postResult').val('" + HttpUtility.JavaScriptStringEncode(result.Type) + "');");
            }
        }


        /// <summary>
        /// Returns one tick value per distinct earlier year and month, each followed by "|", newest
        /// first. It returns an empty string when no such visits exist.
        /// </summary>
        public async Task<string> GetVisitorVtimeStr(string cid, string currentTicks)
        {
            string _vtime = "";
            ArrayList arrayList = new ArrayList();
            var _time = new DateTime(CheckData.Check_Long(currentTicks));
            // The current month's key is seeded first, so rows from that month never match and are
            // skipped.
            arrayList.Add(_time.Year.ToString() + "年" + _time.Month.ToString());
            // vtime holds .NET ticks. Dividing by 10,000,000 gives seconds since year 1, and
            // subtracting 62,135,596,800 shifts them to Unix seconds so SQLite can group by year
            // and month.
            var sql = "SELECT * FROM visitors where cid=@cid GROUP BY strftime('%Y-%m', datetime(vtime/10000000-62135596800,'unixepoch')) ORDER BY vtime DESC; ";
            var parameters = new DynamicParameters();
            parameters.Add("cid", cid);
            var list = await _IDal.GetList<Visitors>(SWTDBType.历史记录, sql, parameters);


            var _otime = DateTime.MinValue;
            foreach (Visitors item in list)
            {
                _otime = item.vtime.Value;

                // Keys are the year, 年, then the unpadded month, so month 3 gives "…年3". Each
                // month key is appended at most once.
                if (!arrayList.Contains(_otime.Year.ToString() + "年" + _otime.Month.ToString()))
                {
                    _vtime += _otime.Ticks.ToString() + "|";
                    arrayList.Add(_otime.Year.ToString() + "年" + _otime.Month.ToString());
                }
            }
            return _vtime;
        }
    }
}
