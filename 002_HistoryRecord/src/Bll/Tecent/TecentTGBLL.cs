/*
 * Exposes a set of native functions to JavaScript running in the Chromium browser hosted by
 * HistoryFrm, and answers each call either by running a JavaScript snippet in one named frame of
 * that browser or, for GetTecentTokens, through the call's return value. The handlers take
 * identity values (websiteid, loginname, sn) from PublicData.Instance.HistoryInitData and send
 * HTTP requests built from Langs.Js fragments; most of them pick between two hosts according to
 * PublicData.Instance.IsShowDebugButton. DoBatchBinding stores its deserialized response in the
 * static TecentLeadsListPageDataCache.cacheResponse, and GetLeadsListFromOpenPlatForm filters that
 * cached list in memory, so filtering has data only after a batch load has filled the cache. Lead
 * export writes either an HTML file through MakeHtmlHeader, MakeTableHeader and MakeTableHtmlBody,
 * or a workbook through NPOIHelper, depending on an export-type argument.
 */
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using HistoryRecord;
using HistoryRecord.Caches;
using HistoryRecord.Common;
using HistoryRecord.Common.Extensions;
using HistoryRecord.Common.Http;
using HistoryRecord.Model;
using HistoryRecord.Model.Tecent;
using HistoryRecord.Services.ServicesInterfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace HistoryRecord.BLL.Tecent
{
    /// <summary>
    /// Functions become visible to page script only through the AddFunction calls in the
    /// constructor; JavaScript reaches these private handlers by the registered names, not by the
    /// C# method names.
    /// </summary>
    public class TecentTGBLL : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// Every callback script is run through this form's Chromium.Browser, always in the frame
        /// named by Langs.Js(5082), so all handlers depend on that frame existing in the loaded
        /// page.
        /// </summary>
        private HistoryFrm _parentForm;

        private readonly IDal _dal;

        /// <summary>
        /// Registers ten script-callable functions, each name coming from a Langs.Js lookup;
        /// changing a lookup id renames the function the page must call, while renaming a C#
        /// handler changes nothing on the script side.
        /// </summary>
        internal TecentTGBLL(HistoryFrm parentForm, IDal iDal)
        {
            _dal = iDal;
            _parentForm = parentForm;

            AddFunction(Langs.Js(119148)).Execute += new CfrV8HandlerExecuteEventHandler(GetTengxunConfig);
            AddFunction(Langs.Js(119182)).Execute += new CfrV8HandlerExecuteEventHandler(LoadBindingInfo);
            AddFunction(Langs.Js(119212)).Execute += new CfrV8HandlerExecuteEventHandler(OpenBindingPage);
            AddFunction(Langs.Js(119242)).Execute += new CfrV8HandlerExecuteEventHandler(OpenTencentOpenPlatformTestPage);
            AddFunction(Langs.Js(119270)).Execute += new CfrV8HandlerExecuteEventHandler(GetTecentTokenState);
            AddFunction(Langs.Js(119308)).Execute += new CfrV8HandlerExecuteEventHandler(GetLawyerPoolRank);
            AddFunction(Langs.Js(119346)).Execute += new CfrV8HandlerExecuteEventHandler(GetTecentTokens);
            AddFunction(Langs.Js(119380)).Execute += new CfrV8HandlerExecuteEventHandler(BatchBindingLeadsForLogin);
            AddFunction(Langs.Js(119420)).Execute += new CfrV8HandlerExecuteEventHandler(ExportLeadsListData);
            AddFunction(Langs.Js(119466)).Execute += new CfrV8HandlerExecuteEventHandler(GetLeadsListFromOpenPlatForm);
        }

        /// <summary>
        /// Asks the service reached by NetCall for an account id and passes it to page script;
        /// every failure, including an exception, is reduced to an empty id, so the callback on the
        /// last line always runs once.
        /// </summary>
        private void GetTecentTokenState(object a1, CfrV8HandlerExecuteEventArgs e)
        {
            string account_id = string.Empty;
            try
            {
                // The request body is a two-field JSON object whose keys and values are Langs.Js
                // constants; NetCall adds identity fields around it as form posts.
                JObject param = new JObject();
                param.Add(Langs.Js(65612), Langs.Js(119520));
                param.Add(Langs.Js(67518), Langs.Js(119570));
                // NetCall returns an empty string on transport errors and exceptions, so this one
                // emptiness check covers both cases.
                string res = NetCall(param.ToString(Newtonsoft.Json.Formatting.None));
                if (!string.IsNullOrEmpty(res))
                {
                    JObject jo = JObject.Parse(res);
                    // A missing flag yields null from the null-conditional chain, and null == true
                    // is false, so only an explicit true reads the id; the id itself falls back to
                    // empty if the nested object or field is absent.
                    if (jo[Langs.Js(65796)]?.Value<bool>() == true)
                    {
                        account_id = jo[Langs.Js(7784)]?[Langs.Js(119588)]?.ToString() ?? string.Empty;
                    }
                }
            }
            catch (Exception)
            {
                
            }
            // The id is concatenated as-is between two script fragments, so its text becomes part
            // of the executed JavaScript.
            _parentForm.Chromium.Browser.GetFrame(Langs.Js(5082)).ExecuteJavaScript(Langs.Js(119620) + account_id + Langs.Js(116382));
        }

        /// <summary>
        /// Reports to page script whether the service accepted a request for the account id given
        /// as the first argument; an empty or missing argument skips the request and reports false.
        /// </summary>
        private void GetLawyerPoolRank(object a1, CfrV8HandlerExecuteEventArgs e)
        {
            bool succ = false;

            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0 && e.Arguments[0].ToString().Length > 0)
                {
                    string account_id = e.Arguments[0].ToString();
                    JObject param = new JObject();
                    param.Add(Langs.Js(65612), Langs.Js(119520));
                    param.Add(Langs.Js(67518), Langs.Js(119676));
                    // Same request shape as GetTecentTokenState but with a different action value
                    // and the account id added as a third field.
                    param.Add(Langs.Js(119588), account_id);
                    string res = NetCall(param.ToString(Newtonsoft.Json.Formatting.None));
                    if (!string.IsNullOrEmpty(res))
                    {
                        JObject jo = JObject.Parse(res);
                        if (jo[Langs.Js(65796)]?.Value<bool>() == true)
                        {
                            succ = true;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            // bool.ToString() gives "True" or "False"; lowering it yields the JavaScript literals
            // true or false for the callback.
            _parentForm.Chromium.Browser.GetFrame(Langs.Js(5082)).ExecuteJavaScript(Langs.Js(119694) + succ.ToString().ToLower() + Langs.Js(116382));
        }

        /// <summary>
        /// Opens an external browser on a URL whose last part is the first script argument; nothing
        /// is reported back to page script, and failures are silently dropped.
        /// </summary>
        private void OpenTencentOpenPlatformTestPage(object a1, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0 && e.Arguments[0].ToString().Length > 0)
                {
                    string json = e.Arguments[0].ToString();
                    // The debug flag swaps the host; the same pair of hosts is used by
                    // GetTengxunConfig.
                    string host = Langs.Js(119750);
                    if (PublicData.Instance.IsShowDebugButton)
                    {
                        host = Langs.Js(119804);
                    }
                    // The argument text is appended directly after the Langs.Js(119836) path
                    // without encoding, so it must already be in the form the target URL expects.
                    var url = Langs.Js(43538) + host + Langs.Js(119836) + json;

                    // Starting the browser on a worker task lets the script call return without
                    // waiting for the external process to launch.
                    Task.Factory.StartNew(() =>
                    {
                        PublicClass.OpenBrowser(url);
                    });
                }
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Fetches configuration with a 2000 ms GET and hands the raw response to page script; page
        /// script always gets exactly one call of the Langs.Js(120116) callback, either with the
        /// server text or with a locally built error object.
        /// </summary>
        private void GetTengxunConfig(object a1, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                string host = Langs.Js(119750);
                if (PublicData.Instance.IsShowDebugButton)
                {
                    host = Langs.Js(119804);
                }
                var loginname = PublicData.Instance.HistoryInitData.loginname;
                var websiteid = PublicData.Instance.HistoryInitData.websiteid;
                var sn = PublicData.Instance.HistoryInitData.sn;
                // The URL pattern prefix, host, path, websiteid, loginname, sn and suffix is
                // shared with GetBindingInfo, SaveBindingInfo and NetCall; only the host and path
                // lookups differ.
                string url = Langs.Js(43538) + host + Langs.Js(119914) + websiteid + Langs.Js(15056) + loginname + Langs.Js(15100) + sn + Langs.Js(120022);
                string retVal = HttpUtil.SendHttpGet(url, 2000);
                if (!string.IsNullOrEmpty(retVal))
                {
                    JObject jo = JObject.Parse(retVal);
                    // A missing code field gives null, and null != 0 is true, so responses without
                    // that field are logged as well as those with a nonzero code; both are still
                    // passed on.
                    if (jo[Langs.Js(15192)]?.Value<int>() != 0)
                    {
                        Logger.debug(Langs.Js(120068) + retVal);
                    }
                    // The response text is inserted as a script expression, so it must be valid
                    // JavaScript (JSON is) for the callback to run.
                    _parentForm.Chromium.Browser.GetFrame(Langs.Js(5082)).ExecuteJavaScript(Langs.Js(120116) + retVal + Langs.Js(2894));
                }
                else
                {
                    // Throwing on an empty response routes it into the catch block so the page
                    // receives the same error object shape as for a network exception.
                    throw new Exception(Langs.Js(120168));
                }
            }
            catch (Exception ex)
            {
                Logger.debug(Langs.Js(120180), ex);

                JObject jo = new JObject();
                // Builds the fallback reply: code -1 plus a message made of a Langs.Js prefix and
                // the exception message, serialized before insertion into the script.
                jo.Add(Langs.Js(15192), -1);
                jo.Add(Langs.Js(15494), Langs.Js(15372) + ex.Message);
                _parentForm.Chromium.Browser.GetFrame(Langs.Js(5082)).ExecuteJavaScript(Langs.Js(120116) + JsonConvert.SerializeObject(jo) + Langs.Js(2894));
            }
        }

        /// <summary>
        /// Forwards the current binding record to page script only when its code field is 0; an
        /// empty response, a nonzero code, a parse error or an exception all end without any
        /// callback.
        /// </summary>
        private void LoadBindingInfo(object a1, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                string res = GetBindingInfo();
                if (!string.IsNullOrEmpty(res))
                {
                    JObject jo = JObject.Parse(res);
                    if (jo[Langs.Js(15192)]?.Value<int>() == 0)
                    {
                        _parentForm.Chromium.Browser.GetFrame(Langs.Js(5082)).ExecuteJavaScript(Langs.Js(120220) + res + Langs.Js(2894));
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Saves binding data given as a JSON argument and always reports {succ, errMsg} to page
        /// script. When the object holds both keys Langs.Js(120268) and Langs.Js(120276) it is
        /// saved as sent; otherwise the stored record is fetched, only its Langs.Js(120290) field
        /// is replaced from the argument, and the merged record is saved.
        /// </summary>
        private void OpenBindingPage(object a1, CfrV8HandlerExecuteEventArgs e)
        {
            bool succ = false;
            string errMsg = string.Empty;
            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0 && e.Arguments[0].ToString().Length > 0)
                {
                    string json = e.Arguments[0].ToString();
                    JObject param = JObject.Parse(json);

                    // Both keys must be present for a full save; an object carrying only one of
                    // them takes the merge path.
                    if (param.ContainsKey(Langs.Js(120268)) && param.ContainsKey(Langs.Js(120276)))
                    {
                        Tuple<bool, string> result = SaveBindingInfo(json);
                        succ = result.Item1;
                        errMsg = result.Item2;
                    }
                    else
                    {
                        // The merge path needs an existing record; an empty fetch result ends with
                        // the Langs.Js(120328) message and succ false.
                        string bindingInfo = GetBindingInfo();
                        if (!string.IsNullOrEmpty(bindingInfo))
                        {
                            JObject jo = JObject.Parse(bindingInfo);
                            jo[Langs.Js(120290)] = param[Langs.Js(120290)];
                            Tuple<bool, string> result = SaveBindingInfo(jo.ToString(Newtonsoft.Json.Formatting.None));
                            succ = result.Item1;
                            errMsg = result.Item2;
                        }
                        else
                        {
                            errMsg = Langs.Js(120328);
                        }
                    }
                }
                else
                {
                    errMsg = Langs.Js(120366);
                }
            }
            catch (Exception ex)
            {
                errMsg = Langs.Js(118436) + ex.Message;
            }
            // The anonymous object serializes as {"succ":...,"errMsg":...}, using the C# local
            // names as JSON keys.
            _parentForm.Chromium.Browser.GetFrame(Langs.Js(5082)).ExecuteJavaScript(Langs.Js(120390) + JsonConvert.SerializeObject(new { succ, errMsg }) + Langs.Js(2894));
        }

        /// <summary>
        /// 获取店铺的所有子账号
        /// </summary>
        private void GetTecentTokens(object a1, CfrV8HandlerExecuteEventArgs e)
        {
            // Unlike the other handlers this answers synchronously through SetReturnValue, so page
            // script receives the JSON string as the call's result.
            try
            {
                // If TecentOpenPlatform is null, the member access throws and the catch supplies
                // the fallback string instead.
                var res = JsonConvert.SerializeObject(PublicData.Instance.HistoryInitData.TecentOpenPlatform.TecentTokens);

                e.SetReturnValue(CfrV8Value.CreateString(res));

            }
            catch (Exception er)
            {
                Logger.debug(Langs.Js(120442), er);
                // The fallback is a fixed Langs.Js string, which lets script distinguish failure
                // without an exception crossing into V8.
                e.SetReturnValue(CfrV8Value.CreateString(Langs.Js(120514)));
            }
        }

        /// <summary>
        /// Validates the four batch-load arguments and, when they pass, starts DoBatchBinding on a
        /// worker task and returns at once. Only failures are reported here, through the
        /// Langs.Js(120730) callback; a started load reports later from DoBatchBinding.
        /// </summary>
        private void BatchBindingLeadsForLogin(object a1, CfrV8HandlerExecuteEventArgs e)
        {
            var value = false;
            var errMsg = string.Empty;
            try
            {
                // Only the presence of one argument is checked; calls with fewer than four make
                // the index reads below throw, which the catch turns into an error message.
                if (e.Arguments != null && e.Arguments.Length > 0)
                {
                    var account_id = e.Arguments[0].ToString();
                    var time_range = e.Arguments[1].ToString();
                    var pageIndex = e.Arguments[2].ToString();
                    var pageSize = e.Arguments[3].ToString();
                    if (string.IsNullOrEmpty(account_id))
                    {
                        throw new Exception(Langs.Js(120522));
                    }

                    if (string.IsNullOrEmpty(pageIndex))
                    {
                        throw new Exception(Langs.Js(120544));
                    }
                    if (string.IsNullOrEmpty(pageSize))
                    {
                        throw new Exception(Langs.Js(120564));
                    }
                    if (string.IsNullOrEmpty(time_range))
                    {
                        throw new Exception(Langs.Js(120584));
                    }

                    // time_range must be a JSON object; parsing only validates it, because the raw
                    // string, not param1, is passed on to DoBatchBinding.
                    var param1 = JObject.Parse(time_range);

                    // A missing key makes the indexer return null and ToString throw, which lands
                    // in the catch, so an absent field and an empty one both end as errors.
                    if (string.IsNullOrEmpty(param1[Langs.Js(120604)].ToString()))
                    {
                        throw new Exception(Langs.Js(120628));
                    }

                    if (string.IsNullOrEmpty(param1[Langs.Js(120648)].ToString()))
                    {
                        throw new Exception(Langs.Js(120668));
                    }

                    if (string.IsNullOrEmpty(param1[Langs.Js(120688)].ToString()))
                    {
                        throw new Exception(Langs.Js(120710));
                    }

                    // The TaskFactory uses the default scheduler, so DoBatchBinding, including its
                    // callbacks, runs on a thread-pool thread.
                    var t = new TaskFactory();
                    t.StartNew(() =>
                    {
                        this.DoBatchBinding(account_id, time_range, pageIndex, pageSize);
                    });
                    // Set only after the task is queued; it suppresses the error callback, leaving
                    // reporting to DoBatchBinding.
                    value = true;

                }
                else
                {
                    errMsg = Langs.Js(120366);
                }
            }
            catch (Exception er)
            {
                errMsg = Langs.Js(118436) + er.Message;
            }

            if (!value)
            {
                _parentForm.Chromium.Browser.GetFrame(Langs.Js(5082)).ExecuteJavaScript(Langs.Js(120730) + errMsg + Langs.Js(120756));
            }
        }

        /// <param name="account_id">账号</param>
        /// <param name="time_range">时间范围</param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        private void DoBatchBinding(string account_id, string time_range, string pageIndex, string pageSize)
        {
            // Runs on a worker thread; requests one page of leads and reports through two
            // callbacks: Langs.Js(121234) receives the raw response on success or an empty value
            // on failure, and on failure Langs.Js(121272) also receives the message.
            var value = false;
            var errMsg = string.Empty;
            var result = string.Empty;
            try
            {
                // Unlike the other requests this host is a fixed TecentDal constant and does not
                // switch with IsShowDebugButton.
                var host = HistoryRecord.DAL.TecentDal.SWT_TXTGGG_HOST;

                var websiteid = PublicData.Instance.HistoryInitData.websiteid;
                var loginname = PublicData.Instance.HistoryInitData.loginname;
                // The same Langs.Js(91980) constant is posted by NetCall under key
                // Langs.Js(64246).
                var bindingopenid = Langs.Js(91980);
                var sn = PublicData.Instance.HistoryInitData.sn;

                // The query is assembled with every value appended directly, so time_range goes
                // out as the JSON text received from page script.
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendFormat(Langs.Js(120846), host);
                stringBuilder.Append(Langs.Js(120940) + websiteid);
                stringBuilder.Append(Langs.Js(15056) + loginname);
                stringBuilder.Append(Langs.Js(15074) + bindingopenid);
                stringBuilder.Append(Langs.Js(15100) + sn);
                stringBuilder.Append(Langs.Js(120960) + account_id);
                stringBuilder.Append(Langs.Js(120988) + time_range);
                stringBuilder.Append(Langs.Js(121016) + pageIndex);
                stringBuilder.Append(Langs.Js(121032) + pageSize);

                Logger.AddDevLog(Langs.Js(121058) + stringBuilder);

                // GET with a 3000 ms timeout; request and response are both written to the dev log
                // around it.
                result = HttpUtil.SendHttpGet(stringBuilder.ToString(), 3000);

                Logger.AddDevLog(Langs.Js(121090) + result);

                if (!string.IsNullOrWhiteSpace(result))
                {
                    // Every non-blank response replaces the shared cache, including responses with
                    // a nonzero code, so a failed load also replaces earlier leads that
                    // GetLeadsListFromOpenPlatForm would filter.
                    TecentLeadsListPageDataCache.cacheResponse = JsonConvert.DeserializeObject<TecenOpenPlatformResponse>(result);
                    // A body that deserializes to null makes this access throw, which the catch
                    // reports like a network error.
                    if (TecentLeadsListPageDataCache.cacheResponse.code == 0)
                    {
                        value = true;
                    }
                    else
                    {
                        #region 错误消息
                        // Prefers message_cn over message; if both are empty, errMsg stays empty
                        // and the error callback runs with an empty message.
                        if (!TecentLeadsListPageDataCache.cacheResponse.message_cn.IsNullOrEmpty())
                        {
                            errMsg = TecentLeadsListPageDataCache.cacheResponse.message_cn;
                        }
                        else if (!TecentLeadsListPageDataCache.cacheResponse.message.IsNullOrEmpty())
                        {
                            errMsg = TecentLeadsListPageDataCache.cacheResponse.message;
                        }
                        #endregion
                    }
                }
                else
                {
                    errMsg = Langs.Js(121132);
                }
            }
            catch (Exception er)
            {
                Logger.debug(Langs.Js(121146),er);
                errMsg = Langs.Js(118436) + er.Message;
                value = false;
            }
            finally
            {
                // The finally block guarantees one report per call, whatever path ended the try.
                if (value)
                {
                    _parentForm.Chromium.Browser.GetFrame(Langs.Js(5082)).ExecuteJavaScript(Langs.Js(121234) + result + Langs.Js(2894));
                }
                else
                {
                    _parentForm.Chromium.Browser.GetFrame(Langs.Js(5082)).ExecuteJavaScript(Langs.Js(121234) + string.Empty + Langs.Js(2894));
                    _parentForm.Chromium.Browser.GetFrame(Langs.Js(5082)).ExecuteJavaScript(Langs.Js(121272) + errMsg + Langs.Js(121330));
                }
            }
        }

        /// <summary>
        /// 导出线索资料
        /// </summary>
        private void ExportLeadsListData(object a1, CfrV8HandlerExecuteEventArgs e)
        {
            // Dispatches an export of lead rows sent from page script; the fourth argument selects
            // the HTML writer or the workbook writer, and any other value exports nothing.
            var errMsg = string.Empty;

            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0)
                {
                    var condition = e.Arguments[0].ToString();
                    var cols = e.Arguments[1].ToString();
                    var data = e.Arguments[2].ToString();
                    var exportType = e.Arguments[3].ToString();

                    // All four arguments must be non-empty; fewer than four arguments throw on the
                    // index reads instead.
                    if (condition.IsNullOrEmpty() || cols.IsNullOrEmpty() || data.IsNullOrEmpty() || exportType.IsNullOrEmpty())
                    {
                        errMsg = Langs.Js(121392);
                    }
                    else if (exportType == Langs.Js(121414))
                    {
                        ExportLeadsListData(condition, cols, data);
                    }
                    else if (exportType == Langs.Js(121426))
                    {
                        ExportLeadsListData2(condition, cols, data);
                    }
                }
            }
            catch (Exception er)
            {
                errMsg = Langs.Js(118436) + er.Message;
            }
        }

        /// <summary>
        /// 导出线索
        /// </summary>
        /// <param name="condition"></param>
        /// <param name="cols"></param>
        /// <param name="data"></param>
        private async void ExportLeadsListData(string condition, string cols, string data)
        {
            // Writes the rows to an HTML file chosen in a save dialog, opens it with the shell's
            // default program, and always reports {value, errMsg} through the format string in
            // Langs.Js(162856).
            bool value = false;
            var errMsg = string.Empty;
            var objCondition = JObject.Parse(condition);
            // The file name is formatted from websiteid and three condition fields; this runs
            // before the try, so a malformed condition never reaches the catch or the callback.
            var fileName = string.Format(Langs.Js(162624), PublicData.Instance.HistoryInitData.websiteid, objCondition[Langs.Js(162688)], objCondition[Langs.Js(120604)], objCondition[Langs.Js(120648)]);
            try
            {
                // The export permission is checked before any dialog; without it the callback
                // reports Langs.Js(162712) with value false.
                if (!PublicData.Instance.HistoryInitData.canExport)
                {
                    errMsg = Langs.Js(162712);
                }
                else
                {
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.FileName = fileName;
                    saveFileDialog.Filter = Langs.Js(146160);
                    // Cancelling the dialog leaves value false and errMsg empty, and the finally
                    // block still reports that to page script.
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        var src = saveFileDialog.FileName;
                        var cols2 = new List<HistoryMainTableColumn>();
                        var objCols = Newtonsoft.Json.Linq.JArray.Parse(cols);
                        foreach(var objCol in objCols)
                        {
                            // Columns whose Langs.Js(162756) flag is true are left out; the flag
                            // is read from every column entry, and the same test selects columns
                            // in the workbook export.
                            if (!objCol[Langs.Js(162756)].Value<bool>())
                            {
                                var col = objCol.ToObject<HistoryMainTableColumn>();
                                cols2.Add(col);
                            }
                        }

                        string tableHeader = MakeTableHeader(cols2);

                        var dataCols = Newtonsoft.Json.Linq.JArray.Parse(data);

                        // The file is written in order: page header, a fixed separator line,
                        // column titles, row cells, then two closing fragments; the writer is
                        // closed before the file is opened.
                        StreamWriter sw = File.CreateText(src);

                        sw.Write(TecentTGBLL.MakeHtmlHeader(objCondition[Langs.Js(120604)].ToString(), objCondition[Langs.Js(120648)].ToString(), dataCols.Count, string.Empty, 0));
                        sw.WriteLine(Langs.Js(146254));

                        sw.Write(tableHeader);
                        // MakeTableHtmlBody contains no await, so its task is already complete
                        // here and the whole export runs on the calling thread.
                        sw.Write(await MakeTableHtmlBody(dataCols, objCondition[Langs.Js(120604)].ToString(), objCondition[Langs.Js(120648)].ToString(), cols2));
                        sw.WriteLine(Langs.Js(44348));

                        sw.WriteLine(Langs.Js(146838));
                        sw.Close();

                        errMsg = Langs.Js(156114);
                        value = true;

                        // Process.Start on a file path opens it with the program associated with
                        // its extension.
                        System.Diagnostics.Process.Start(src);
                    }
                }
            }
            catch (Exception er)
            {
                errMsg = Langs.Js(162768) + er.Message;
                Logger.debug(Langs.Js(162784),er);
            }
            finally
            {
                object jsonData = new { value, errMsg = errMsg };

                Chromium.CfxFrame frame = _parentForm.Chromium.Browser.GetFrame(Langs.Js(5082));
                string excRes = Langs.Js(162856);
                frame.ExecuteJavaScript(string.Format(excRes, JsonConvert.SerializeObject(jsonData)));
            }
        }

        /// <summary>
        /// 返回html头部
        /// </summary>
        /// <returns></returns>
        public static string MakeHtmlHeader(string startTime, string endTime, int count,string orderby,int radiokind)
        {
            // Builds the top of the exported HTML page: style lines using a resolved font name, an
            // optional title block, fixed lines, and a line where two placeholders are replaced by
            // startTime and endTime. Errors are logged and whatever was built so far is returned.
            StringBuilder strOut = new StringBuilder();
            try
            {
                // Font.Name reports the family actually resolved, so a substitute family is
                // written if the requested one is unavailable.
                Font f = new Font(Langs.Js(32758), 9);
                string fontname = f.Name;
                string tempS = Langs.Js(100350);

                // The title block needs more than five '|'-separated pieces and uses them in the
                // order 4, 1, 0, 3, 2, 5; with five or fewer it is left out entirely.
                string[] strTitles = tempS.Split('|');

                strOut.AppendLine(Langs.Js(100432) + fontname + Langs.Js(101066) + fontname + Langs.Js(101208) + fontname + Langs.Js(101352));
                if (strTitles.Length > 5)
                {
                    strOut.Append(Langs.Js(101436) + fontname + Langs.Js(101484) + strTitles[4] + Langs.Js(101538) + fontname + Langs.Js(101484) + strTitles[1] + Langs.Js(101608) + fontname + Langs.Js(101484) + strTitles[0] + Langs.Js(101670) + fontname + Langs.Js(101484) + strTitles[3] + Langs.Js(101736) + fontname + Langs.Js(101484) + strTitles[2] + Langs.Js(101794) + fontname + Langs.Js(101850) + strTitles[5] + Langs.Js(101902));
                }
                strOut.AppendLine(Langs.Js(101910));
                strOut.AppendLine(Langs.Js(102254));
                strOut.AppendLine(Langs.Js(102592));
                strOut.AppendLine(Langs.Js(102784));
                strOut.AppendLine(Langs.Js(103020));
                strOut.AppendLine(Langs.Js(103300));
                strOut.AppendLine(Langs.Js(103634));
                strOut.AppendLine(Langs.Js(103838));
                strOut.AppendLine(Langs.Js(103938));
                strOut.AppendLine(Langs.Js(104040));
                strOut.AppendLine(Langs.Js(104148));
                strOut.AppendLine(Langs.Js(104378));
                strOut.AppendLine(Langs.Js(104620));
                strOut.AppendLine(Langs.Js(105150));
                strOut.AppendLine(Langs.Js(105426));
                strOut.AppendLine(Langs.Js(105552));
                strOut.AppendLine(Langs.Js(105716));
                strOut.AppendLine(Langs.Js(105816));
                strOut.AppendLine(Langs.Js(106322));
                strOut.AppendLine(Langs.Js(121440));
                strOut.AppendLine(Langs.Js(106710));
                strOut.AppendLine(Langs.Js(106870));
                // Two Replace calls insert the time range; a placeholder absent from the template
                // leaves that value out without error.
                strOut.AppendLine(Langs.Js(106930) + Langs.Js(106958).Replace(Langs.Js(106992), startTime).Replace(Langs.Js(107004), endTime));
                strOut.AppendLine(Langs.Js(107828));
            }
            catch (Exception err)
            {
                Logger.debug(Langs.Js(107842),err);
            }

            return strOut.ToString();
        }

        /// <summary>
        /// 返回表头
        /// </summary>
        /// <param name="cols2"></param>
        /// <returns></returns>
        private string MakeTableHeader(List<HistoryMainTableColumn> cols2)
        {
            // Emits one header row: an opening fragment, one cell per kept column title in list
            // order, and a closing fragment, so header cells line up with the body cells written
            // in the same column order.
            StringBuilder strOut = new StringBuilder();
            try
            {
                strOut.AppendLine(Langs.Js(107874));
                foreach (HistoryMainTableColumn col in cols2)
                {
                    strOut.AppendLine(Langs.Js(56112) + col.title + Langs.Js(56124));
                }
                strOut.AppendLine(Langs.Js(56138));
            }
            catch (Exception error)
            {
                Logger.debug(Langs.Js(108022), error);
            }

            return strOut.ToString();
        }

        /// <summary>
        /// Emits one table row per data item and one cell per kept column, reading each value with
        /// SelectToken, so col.field is treated as a JSON path. startTime and endTime do not affect
        /// the output.
        /// </summary>
        private async Task<string> MakeTableHtmlBody(Newtonsoft.Json.Linq.JArray objData, string startTime,string endTime, List<HistoryMainTableColumn> cols2)
        {
            StringBuilder strOut = new StringBuilder();
            try
            {
                foreach (var objOne in objData)
                {
                    strOut.AppendLine(Langs.Js(56024));
                    foreach (var col in cols2)
                    {
                        try
                        {
                            string text = string.Empty;
                            string leadTxt = string.Empty;
                            // A path that matches nothing returns null, which leads to the special
                            // case or an empty cell below.
                            var value = objOne.SelectToken(col.field);
                            if (value != null)
                            {
                                leadTxt = text = value.Value<string>();
                            }else if(col.field == Langs.Js(162962))
                            {
                                var tokenLeadName = objOne.SelectToken(Langs.Js(162972));

                                // If the alternative path is also missing, this throws; the inner
                                // catch logs it and that row gets no cell for the column, shifting
                                // its later cells one place left.
                                leadTxt = text = tokenLeadName.Value<string>();
                            }
                            else
                            {
                                leadTxt = text = "";
                            }
                            // Cell text is HTML-encoded, and null becomes empty, before it is
                            // placed twice in the cell markup.
                            string leadHtml = System.Net.WebUtility.HtmlEncode(leadTxt ?? string.Empty);
                            strOut.AppendLine(Langs.Js(147472) + leadHtml + Langs.Js(54250) + leadHtml + Langs.Js(56124));
                        }
                        catch (Exception error)
                        {
                            Logger.Log(Langs.Js(147622), error.ToString());
                        }
                    }
                    strOut.AppendLine(Langs.Js(56138));
                }
            }
            catch (Exception error)
            {
                Logger.debug(Langs.Js(150568), error);
            }

            return strOut.ToString();
        }

        /// <summary>
        /// Exports rows to a workbook file. Here the save dialog comes before the permission check,
        /// and the callback sits inside the dialog branch, so cancelling sends no report at all.
        /// </summary>
        private async void ExportLeadsListData2(string condition, string cols, string data)
        {
            bool value = false;
            var errMsg = string.Empty;

            var objCondition = JObject.Parse(condition);
            var fileName = string.Format(Langs.Js(162990), PublicData.Instance.HistoryInitData.websiteid, objCondition[Langs.Js(162688)], objCondition[Langs.Js(120604)], objCondition[Langs.Js(120648)]);

            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = Langs.Js(145164);
            saveFileDialog.FileName = fileName;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    if (!PublicData.Instance.HistoryInitData.canExport)
                    {
                        errMsg = Langs.Js(163054);
                    }
                    else
                    {
                        NPOIHelper poiHelper = new NPOIHelper();
                        poiHelper.SaveFile = saveFileDialog.FileName;

                        var objCols = Newtonsoft.Json.Linq.JArray.Parse(cols);
                        var objData = Newtonsoft.Json.Linq.JArray.Parse(data);

                        // More than 50000 rows are refused with Langs.Js(163072); this cap also
                        // keeps row counts below the 59999 check in the workbook writer.
                        if (objData.Count > 50000)
                        {
                            errMsg = Langs.Js(163072);
                        }
                        else
                        {
                            // The two false/0 arguments are passed to parameters that the shown
                            // writer does not read.
                            await ExportLeadsListData(poiHelper, objCols, objData, objCondition[Langs.Js(120604)].ToString(), objCondition[Langs.Js(120648)].ToString(),false,0);
                            // The workbook is saved only after all cells are written, and opened
                            // only after saving.
                            poiHelper.SaveAsFile();
                            errMsg = Langs.Js(156114);
                            value = true;

                            System.Diagnostics.Process.Start(saveFileDialog.FileName);
                        }
                        poiHelper = null;

                        objCols = null;
                        objData = null;
                    }
                }
                catch (Exception er)
                {
                    errMsg = Langs.Js(162768) + er.Message;
                    Logger.debug(Langs.Js(163136), er);
                }

                object jsonData = new { value, errMsg = errMsg };

                Chromium.CfxFrame frame = _parentForm.Chromium.Browser.GetFrame(Langs.Js(5082));
                string excRes = Langs.Js(162856);
                frame.ExecuteJavaScript(string.Format(excRes, JsonConvert.SerializeObject(jsonData)));
            }
        }

        /// <summary>
        ///导出线索
        /// </summary>
        private async Task<bool> ExportLeadsListData(NPOIHelper poiHelper, JArray objCols, JArray objData,string startTime,string endTime,bool isExportChat,int exChatType)
        {
            // Writes a title cell, an optional time-range cell, a header row and one row per data
            // item. Every write uses the same sheet name, Langs.Js(113692) plus "1", since
            // startRow is incremented once and never changes again. Returns true unless an
            // exception escapes the loops.
            bool flag = false;
            try
            {
                List<HistoryMainTableColumn> objCols2 = new List<HistoryMainTableColumn>();
                foreach (var objCol in objCols)
                {
                    if (!objCol[Langs.Js(162756)].Value<bool>())
                    {
                        var col = objCol.ToObject<HistoryMainTableColumn>();
                        objCols2.Add(col);
                        col = null;
                    }
                }
                int startRow = 0;
                int hour = 0;

                startRow++;
                poiHelper.WriteToCell(Langs.Js(113692) + startRow.ToString(), 0, 0, Langs.Js(163196));
                // The range text is written only when both times are non-empty; otherwise an empty
                // string fills the same position.
                if (!string.IsNullOrEmpty(startTime) && !string.IsNullOrEmpty(endTime)) poiHelper.WriteToCell(Langs.Js(113692) + startRow.ToString(), 1, 0, string.Format(Langs.Js(152904), startTime, endTime)); else poiHelper.WriteToCell(Langs.Js(113692) + startRow.ToString(), 1, 0, "");
                foreach (var objOne in objData)
                {   
                    // hour counts data rows. On the first row it is 0, so column titles go out
                    // with 2 as the second WriteToCell argument and data uses hour + 3: row 0 at
                    // 3, row 1 at 4, row n at n + 3. With the 50000-row cap, 59999 is never
                    // reached, so titles are written only once.
                    if ((hour == 59999 || hour == 0))
                    {
                        hour = 0;                        
                        int iColIndex = 0;                        
                        foreach (var col2 in objCols2)
                        {
                            try
                            {
                                // iColIndex advances even when col2 is null, keeping each title at
                                // the same column index as its data cells.
                                if (col2 != null) poiHelper.WriteToCell(Langs.Js(113692) + startRow.ToString(), 2, iColIndex, col2.title);
                                iColIndex++;
                            }catch(Exception error)
                            {
                                Logger.debug(Langs.Js(152936), error);
                            }
                        }
                        // Sets the default column width to 15 each time titles are written.
                        poiHelper.SetDefaultColumnWidth(Langs.Js(113692) + startRow.ToString(), 15);                        
                    }

                    int excIndex = 0;
                    string itemValue = "";
                    foreach(var col2 in objCols2)
                    {
                        // The value is read by JSON path, like the HTML body; itemValue is
                        // declared outside the column loop.
                        var value = objOne.SelectToken(col2.field);
                        if (value != null)
                        {
                            itemValue = value.Value<string>();
                        }
                        poiHelper.WriteToCell(Langs.Js(113692) + startRow.ToString(), (hour + 3), excIndex, itemValue);
                        excIndex++;
                    }
                    hour++;
                }
                flag = true;
            }
            catch (Exception er)
            {
                Logger.debug(Langs.Js(153460), er);
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// 查筛组合
        /// </summary>
        private void GetLeadsListFromOpenPlatForm(object a1, CfrV8HandlerExecuteEventArgs e)
        {
            // Filters the leads cached by DoBatchBinding with the criteria in the first argument
            // and reports {flag, message, data} through Langs.Js(121696). Each non-empty criterion
            // narrows the list in turn, so all given criteria must hold.
            var value = false;
            var errMsg = string.Empty;
            List<leads_info> lstData = new List<leads_info>();

            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0)
                {
                    var param = ((Object)e.Arguments[0]).ToString();

                    if (string.IsNullOrWhiteSpace(param))
                    {
                        errMsg = Langs.Js(121610);
                    }
                    else
                    {
                        // The filter uses the leads_info type itself; its unset properties stay
                        // null or empty and are skipped below.
                        leads_info filter = JsonConvert.DeserializeObject<leads_info>(param);

                        // An empty or missing cache ends with value false and Langs.Js(121626),
                        // which is what callers get before any successful batch load.
                        if (TecentLeadsListPageDataCache.cacheResponse != null && TecentLeadsListPageDataCache.cacheResponse.data != null && TecentLeadsListPageDataCache.cacheResponse.data.leads_info != null && TecentLeadsListPageDataCache.cacheResponse.data.leads_info.Count > 0)
                        {                            
                            // With no criteria this is the cached list itself, and it is
                            // serialized unchanged.
                            lstData = TecentLeadsListPageDataCache.cacheResponse.data.leads_info;
                            // leads_id is applied only when it has a value greater than 0, so 0
                            // acts as no filter.
                            if (filter.leads_id.HasValue && filter.leads_id.Value > 0)
                            {
                                lstData = lstData.Where(x => x.leads_id == filter.leads_id).ToList();
                            }
                            if (!string.IsNullOrWhiteSpace(filter.outer_leads_id))
                            {
                                lstData = lstData.Where(x => x.outer_leads_id == filter.outer_leads_id).ToList();
                            }
                            if(!string.IsNullOrWhiteSpace(filter.chat_id))
                            {
                                lstData = lstData.Where(x => x.chat_id == filter.chat_id).ToList();
                            }
                            if (!string.IsNullOrWhiteSpace(filter.leads_follow_tag))
                            {
                                lstData = lstData.Where(x => x.leads_follow_tag == filter.leads_follow_tag).ToList();
                            }
                            if (!string.IsNullOrWhiteSpace(filter.leads_type))
                            {
                                lstData = lstData.Where(x => x.leads_type == filter.leads_type).ToList();
                            }
                            if (!string.IsNullOrWhiteSpace(filter.leads_sub_type))
                            {
                                lstData = lstData.Where(x => x.leads_sub_type == filter.leads_sub_type).ToList();
                            }
                            if (!string.IsNullOrWhiteSpace(filter.leads_name))
                            {
                                // Name, telephone, location, area and address are substring
                                // matches; the id, tag, type, gender, QQ, WeChat and email
                                // criteria need exact equality.
                                lstData = lstData.Where(x => x.leads_name.Contains(filter.leads_name)).ToList();
                            }
                            if (!string.IsNullOrWhiteSpace(filter.leads_gender))
                            {
                                lstData = lstData.Where(x => x.leads_gender == filter.leads_gender).ToList();
                            }
                            if(!string.IsNullOrWhiteSpace(filter.leads_telephone))
                            {
                                lstData = lstData.Where(x => x.leads_telephone.Contains(filter.leads_telephone)).ToList();
                            }
                            if (!string.IsNullOrWhiteSpace(filter.telephone_location))
                            {
                                lstData = lstData.Where(x => x.telephone_location.Contains(filter.telephone_location)).ToList();
                            }
                            if (!string.IsNullOrWhiteSpace(filter.leads_qq))
                            {
                                lstData = lstData.Where(x => x.leads_qq == filter.leads_qq).ToList();
                            }
                            if (!string.IsNullOrWhiteSpace(filter.leads_wechat))
                            {
                                lstData = lstData.Where(x => x.leads_wechat == filter.leads_wechat).ToList();
                            }
                            if (!string.IsNullOrWhiteSpace(filter.leads_email))
                            {
                                lstData = lstData.Where(x => x.leads_email == filter.leads_email).ToList();
                            }
                            if (!string.IsNullOrWhiteSpace(filter.leads_area))
                            {
                                lstData = lstData.Where(x => x.leads_area.Contains(filter.leads_area)).ToList();
                            }
                            if (!string.IsNullOrWhiteSpace(filter.address))
                            {
                                lstData = lstData.Where(x => x.address.Contains(filter.address)).ToList();
                            }
                            if (!string.IsNullOrWhiteSpace(filter.age))
                            {
                                // The age criterion must look like "min-max". For "20-30" rows
                                // with ages 20 through 29 remain, since the lower bound is
                                // inclusive and the upper exclusive. A bound that parses to 0 or
                                // fails to parse is ignored, and "20" without a dash applies no
                                // age filter.
                                var ages = filter.age.Split('-');
                                if (ages.Length > 1)
                                {
                                    int age2 = 0;
                                    int age1;
                                    int.TryParse(ages[0], out age1);
                                    int.TryParse(ages[1], out age2);
                                    
                                    if (age1 > 0)
                                    {
                                        lstData = lstData.Where(x =>
                                        {
                                            int _age;
                                            // Once a bound applies, rows whose age text does not
                                            // parse as an integer are dropped.
                                            if(int.TryParse(x.age, out _age))
                                            {
                                                return _age >= age1;
                                            }
                                            return false;
                                        }).ToList();
                                    }
                                    if (age2 > 0)
                                    {
                                        lstData = lstData.Where(x => {
                                            int _age;
                                            if (int.TryParse(x.age, out _age))
                                            {
                                                return _age < age2;
                                            }
                                            return false;
                                        }).ToList();
                                    }
                                }
                            }
                            value = true;
                        }
                        else
                        {
                            value = false;
                            errMsg = Langs.Js(121626);
                        }
                    }                    
                }
                else
                {
                    errMsg = Langs.Js(121658);
                }
            }
            catch(Exception er)
            {
                // A throwing substring match on a null field lands here; lstData then holds
                // whatever the earlier filters left, and that list is still sent in the data
                // field.
                value = false;
                errMsg = Langs.Js(118436) + er.Message;
            }
            finally
            {
                JObject jsonData = new JObject();
                jsonData.Add(Langs.Js(121674), value);
                jsonData.Add(Langs.Js(118552), errMsg);
                // JArray.FromObject serializes the remaining leads with the default serializer;
                // the Langs.Js keys give the result its three fields.
                jsonData.Add(Langs.Js(7784), JArray.FromObject(lstData));
                _parentForm.Chromium.Browser.GetFrame(Langs.Js(5082)).ExecuteJavaScript(Langs.Js(121696) + JsonConvert.SerializeObject(jsonData) + Langs.Js(2894));
            }            
        }

        /// <summary>
        /// Fetches the stored binding record with a 2000 ms GET from the host pair
        /// Langs.Js(121768)/Langs.Js(121808); any exception yields an empty string, which callers
        /// treat as no record.
        /// </summary>
        private string GetBindingInfo()
        {
            string retVal = string.Empty;
            try
            {
                string host = Langs.Js(121768);
                if (PublicData.Instance.IsShowDebugButton)
                {
                    host = Langs.Js(121808);
                }
                var loginname = PublicData.Instance.HistoryInitData.loginname;
                var websiteid = PublicData.Instance.HistoryInitData.websiteid;
                var sn = PublicData.Instance.HistoryInitData.sn;
                string url = Langs.Js(43538) + host + Langs.Js(121840) + websiteid + Langs.Js(15056) + loginname + Langs.Js(15100) + sn + Langs.Js(120022);
                retVal = HttpUtil.SendHttpGet(url, 2000);
            }
            catch (Exception)
            {

            }

            return retVal;
        }

        /// <summary>
        /// Posts a binding record to the same host pair and returns (success, message). Code 0
        /// means success; otherwise the message comes from the response's Langs.Js(15494) field,
        /// and if that field is missing the resulting exception text becomes the message.
        /// </summary>
        private Tuple<bool, string> SaveBindingInfo(string json)
        {
            bool succ = false;
            string errMsg = string.Empty;
            try
            {
                string host = Langs.Js(121768);
                if (PublicData.Instance.IsShowDebugButton)
                {
                    host = Langs.Js(121808);
                }
                var loginname = PublicData.Instance.HistoryInitData.loginname;
                var websiteid = PublicData.Instance.HistoryInitData.websiteid;
                var sn = PublicData.Instance.HistoryInitData.sn;
                string url = Langs.Js(43538) + host + Langs.Js(121916) + websiteid + Langs.Js(15056) + loginname + Langs.Js(15100) + sn + Langs.Js(120022);

                // The JSON is sent as the request body with no cookie container and a 2000 ms
                // timeout.
                string res = HttpUtil.SendHttpPost(url, json, (System.Net.CookieContainer)null, 2000);
                if (!string.IsNullOrEmpty(res))
                {
                    JObject jo = JObject.Parse(res);
                    if (jo[Langs.Js(15192)]?.Value<int>() == 0)
                    {
                        succ = true;
                    }
                    else
                    {
                        errMsg = jo[Langs.Js(15494)].ToString();
                    }
                }
                else
                {
                    errMsg = Langs.Js(121992);
                }
            }
            catch (Exception ex)
            {
                errMsg = Langs.Js(118436) + ex.Message;
            }
            return new Tuple<bool, string>(succ, errMsg);
        }

        /// <summary>
        /// Posts the request JSON as one form field together with websiteid, loginname and a fixed
        /// constant to the third host pair, Langs.Js(122008)/Langs.Js(122074), and returns the
        /// response text. A wrapper error or an exception both give an empty string, the value
        /// callers check for.
        /// </summary>
        private string NetCall(string json)
        {
            string retVal = string.Empty;
            try
            {
                string host = Langs.Js(122008);
                if (PublicData.Instance.IsShowDebugButton)
                {
                    host = Langs.Js(122074);
                }
                var loginname = PublicData.Instance.HistoryInitData.loginname;
                var websiteid = PublicData.Instance.HistoryInitData.websiteid;
                var sn = PublicData.Instance.HistoryInitData.sn;
                string url = Langs.Js(43538) + host + Langs.Js(122106) + websiteid + Langs.Js(15056) + loginname + Langs.Js(15100) + sn + Langs.Js(120022);

                wwHttp httpWrapper = new wwHttp();
                // PostMode is set before any AddPostKey call, so the keys below are added under
                // that mode.
                httpWrapper.PostMode = 2;
                httpWrapper.AddPostKey(Langs.Js(2764), websiteid);
                httpWrapper.AddPostKey(Langs.Js(65364), json);
                httpWrapper.AddPostKey(Langs.Js(64232), loginname);
                httpWrapper.AddPostKey(Langs.Js(64246), Langs.Js(91980));

                retVal = httpWrapper.GetUrl(url);
                // Error is read after GetUrl; any text the wrapper returned alongside an error is
                // discarded.
                if (httpWrapper.Error)
                {
                    retVal = string.Empty;
                }
            }
            catch (Exception)
            {

            }

            return retVal;
        }
    }
}
