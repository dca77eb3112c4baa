/*
 * Exposes five named functions to the JavaScript of the page hosted in the main form's Chromium
 * browser, and answers each call by running script back in the browser's main frame. The
 * constructor binds each function name to an Execute handler. A page call reaches a handler, which
 * reads the first argument as a string (a JSON task for the fetch handlers), asks the IDal data
 * layer or the PublicData singleton for data, and passes the outcome to a page callback as
 * serialized JSON. Every handler except the auth-URL one wraps its work in loader.open() and
 * loader.close(), so the page shows a busy state until the reply has been sent. The two fetch
 * handlers always answer with an object holding result, searchType, msg and data, and the general
 * one can narrow the returned list with a DataTable filter taken from the request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using HistoryRecord.Model.BaiduNM;
using System.Data;
using HistoryRecord.Services.ServicesInterfaces;
using HistoryRecord.Common;
using Newtonsoft.Json;

namespace HistoryRecord.BLL.BaiduNM
{
    /// <summary>
    /// 说明：百度联盟系统业务逻辑层
    /// </summary>
    public class BaiduNMBLL : JSObject
    {
        //系统主窗口
        HistoryFrm _mainForm;
        /// <summary>
        /// 数据接口
        /// </summary>
        private readonly IDal _dal;

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="parentForm">系统主窗口.</param>
        /// <param name="iDal">数据接口.</param>
        internal BaiduNMBLL(HistoryFrm parentForm, IDal iDal)
        {
            // The form and data layer are stored before any function is registered, because the
            // handlers read both fields and could otherwise run with nulls. Each AddFunction name
            // is the identifier the page calls. Its Execute event is raised with the page's
            // arguments in e.Arguments.
            _dal = iDal;
            _mainForm = parentForm;
            //导入推广信息
            AddFunction("BaiduNM_databox_importin").Execute += new CfrV8HandlerExecuteEventHandler(OnImportIn);
            //导出推广信息
            AddFunction("BaiduNM_databox_importout").Execute += new CfrV8HandlerExecuteEventHandler(OnImportOut);
            //请求数据任务
            AddFunction("BaiduNM_getData").Execute += new CfrV8HandlerExecuteEventHandler(OnGetData);
            //请求商品数据
            AddFunction("BaiduNM_getItemData").Execute += new CfrV8HandlerExecuteEventHandler(OnGetItemData);
            //请求域名
            AddFunction("BaiduNM_getAuthUrl").Execute += new CfrV8HandlerExecuteEventHandler(OnGetAuthUrl);
        }

        //请求域名
        private void OnGetAuthUrl(object a, CfrV8HandlerExecuteEventArgs e)
        {
            // Runs synchronously with no loader. Its only input is the admin flag from the shared
            // init data, and it ignores the call's arguments.
            try
            {
                // The reply is a single quoted code, '01' when HistoryInitData.isAdmin is true and
                // '02' otherwise, passed to the page's authurl callback. GetFrame("") is the frame
                // lookup every handler here uses to reach the page.
                _mainForm.Chromium.Browser.GetFrame("").ExecuteJavaScript("baidunm.authurl('" + (PublicData.Instance.HistoryInitData.isAdmin ? "01" : "02") + "');");
            }
            catch (Exception ex)
            {
                // Script or data failures are only logged, so the page gets no callback in that
                // case.
                Logger.debug("$:获取需求网址出错！", ex);
            }
        }

        /// <summary>
        /// 导入推广信息
        /// </summary>
        private async void OnImportIn(object a, CfrV8HandlerExecuteEventArgs e)
        {
            // Rejects a missing or empty first argument before the loader is opened. That return
            // skips the try/finally, so loader.close() is not sent for a call that never opened
            // it.
            string _json = string.Empty;
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(CheckData.Check_String(e.Arguments[0])))
            {
                return;
            }
            try
            {
                // The loader is shown before the await, so it stays visible while the data layer
                // works. The finally block closes it after the await completes or throws.
                _mainForm.Chromium.Browser.GetFrame("").ExecuteJavaScript("loader.open();");
                _json = CheckData.Check_String(e.Arguments[0]);
                // The raw argument string goes to the data layer unparsed. Whatever JObject comes
                // back is serialized as-is into the import-in callback, with no reshaping into the
                // result/msg/data form used by the fetch handlers.
                JObject jsonResult = await _dal.BaiduNMCommonConfig(_json);
                _mainForm.Chromium.Browser.GetFrame("").ExecuteJavaScript("baidunm.databox_importin(" + Newtonsoft.Json.JsonConvert.SerializeObject(jsonResult) + ");");
            }
            catch (Exception ex)
            {
                // An exception from the data call or the script call is logged here. The page then
                // receives only the loader.close() from finally.
                Logger.debug("$:导入推广信息出错", ex);
            }
            finally
            {
                _mainForm.Chromium.Browser.GetFrame("").ExecuteJavaScript("loader.close();");
            }
        }

        /// <summary>
        /// 导出推广信息
        /// </summary>
        private void OnImportOut(object a, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Nothing is fetched here. The reply is
                // PublicData.Instance.HistoryInitData.operatorList serialized with Json.NET, so
                // the page sees the in-memory list as it stands when the call arrives.
                _mainForm.Chromium.Browser.GetFrame("").ExecuteJavaScript("loader.open();");
                //返回推广信息
                _mainForm.Chromium.Browser.GetFrame("").ExecuteJavaScript("baidunm.databox_importout(" + Newtonsoft.Json.JsonConvert.SerializeObject(PublicData.Instance.HistoryInitData.operatorList) + ");");
            }
            catch (Exception ex)
            {
                Logger.debug("$:导出推广信息出错", ex);
            }
            finally
            {
                // Runs in finally, so the loader is closed even when serialization or the first
                // script call throws.
                _mainForm.Chromium.Browser.GetFrame("").ExecuteJavaScript("loader.close();");
            }
        }

        /// <summary>
        /// 请求数据
        /// </summary>
        private async void OnGetData(object a, CfrV8HandlerExecuteEventArgs e)
        {
            string taskJson = string.Empty;
            //默认都返回错误结果
            bool hasReturn = false;
            // The reply object is filled exactly once. A branch that gets a usable answer sets
            // hasReturn before adding keys, and the fallback below adds keys only when hasReturn
            // is false. This matters because JObject.Add throws on a key that is already present.
            JObject result = new JObject();

            // Same guard as the import handler: an empty first argument returns before
            // loader.open(), and no reply or loader.close() is sent.
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(CheckData.Check_String(e.Arguments[0])))
            {
                return;
            }
            try
            {
                //加载数据
                _mainForm.Chromium.Browser.GetFrame("").ExecuteJavaScript("loader.open();");
                //取得助手合集
                taskJson = CheckData.Check_String(e.Arguments[0]);
                //定义请求任务
                string searchType = string.Empty;
                string searchBeginDate = string.Empty;
                string searchEndDate = string.Empty;
                string taskSearch = string.Empty;
                // The task JSON is expected to carry searchType, searchBeginDate, searchEndDate
                // and searchKey. searchType picks one of three branches ("01", "02", "03"), and
                // any other value falls through to the retry reply.
                if (!string.IsNullOrEmpty(taskJson))
                {
                    JObject taskObj = null;
                    try
                    {
                        // A parse error, or any exception inside the branches including the
                        // awaited data calls, is swallowed by the empty catch below. hasReturn
                        // then stays false, and the page gets the fallback reply instead of a log
                        // entry.
                        taskObj = JObject.Parse(taskJson);
                        //确认有请求任务
                        if (taskObj != null)
                        {
                            searchType = CheckData.Check_String(taskObj["searchType"]);
                            searchBeginDate = CheckData.Check_String(taskObj["searchBeginDate"]);
                            searchEndDate = CheckData.Check_String(taskObj["searchEndDate"]);
                            taskSearch = CheckData.Check_String(taskObj["searchKey"]);
                            // An end date that arrives as the literal text "null" is treated as no
                            // end date and sent to the data layer as an empty string.
                            if (searchEndDate == "null")
                            {
                                searchEndDate = string.Empty;
                            }
                            //根据请求类型开始查询 - 商品、优惠券、推广账户余额
                            if (searchType == "01")
                            {
                                //查询商品数据
                                JObject productResult = await _dal.GetBaiduNMData(searchType, searchBeginDate, searchEndDate);

                                // A service reply counts as an answer only when it is non-null and
                                // has a "result" key. A null or keyless reply leaves hasReturn
                                // false, which produces the retry message.
                                if (productResult != null && productResult.ContainsKey("result"))
                                {
                                    hasReturn = true;
                                    // The three fields are read as strings, so "data" is held as
                                    // JSON text and deserialized below into the typed list for
                                    // this search type.
                                    string result_result = CheckData.Check_String(productResult["result"]);
                                    string result_msg = CheckData.Check_String(productResult["msg"]);
                                    string result_data = CheckData.Check_String(productResult["data"]);

                                    // Only the string "1" is treated as success. Any other result
                                    // code is passed on to the page together with the service's
                                    // msg and a null data field.
                                    if (result_result == "1")
                                    {
                                        List<BaiduNM_ProductData> productDatas = null;
                                        List<BaiduNM_ProductData> productDataAll = null;
                                        try
                                        {
                                            // If the data text cannot be deserialized, the catch
                                            // replaces it with an empty list. The page then still
                                            // receives a success reply, with an empty data array.
                                            productDataAll = JsonConvert.DeserializeObject<List<BaiduNM_ProductData>>(result_data);
                                        }
                                        catch
                                        {
                                            productDataAll = new List<BaiduNM_ProductData>();
                                        }

                                        // Filtering runs only when the list has items and
                                        // searchKey is non-empty. Otherwise the whole deserialized
                                        // list is returned unchanged.
                                        if (productDataAll != null && productDataAll.Count > 0 && !string.IsNullOrEmpty(taskSearch))
                                        {
                                            //根据表查询
                                            DataTable dt = CheckData.ToDataTable(productDataAll);
                                            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                                            {
                                                // searchKey is used directly as a DataTable.Select
                                                // filter expression, evaluated against the columns
                                                // that CheckData.ToDataTable builds from the list. A
                                                // key such as a comparison on one column keeps only
                                                // matching rows. A valid key that matches nothing
                                                // gives an empty array, and an invalid expression
                                                // throws into the swallowed catch.
                                                DataRow[] drs = dt.Select(taskSearch);
                                                if (drs != null)
                                                {
                                                    productDatas = CheckData.RowsToList<BaiduNM_ProductData>(drs);
                                                }
                                                drs = null;
                                            }
                                            // Returning an empty list instead of null keeps data
                                            // an array when the table is empty or the filter
                                            // yields nothing.
                                            if (productDatas == null)
                                            {
                                                productDatas = new List<BaiduNM_ProductData>();
                                            }
                                            dt = null;
                                        }
                                        else
                                        {
                                            productDatas = productDataAll;
                                        }

                                        // On success msg is always an empty string and data is the
                                        // chosen list, serialized and turned back into a JArray so
                                        // it is embedded as a JSON array and not as a quoted
                                        // string.
                                        result.Add("result", result_result);
                                        result.Add("searchType", searchType);
                                        result.Add("msg", "");
                                        result.Add("data", CheckData.StringToJArray(JsonConvert.SerializeObject(productDatas)));

                                        productDatas = null;
                                        productDataAll = null;
                                    }
                                    else
                                    {
                                        // Failure keeps the service's own result code and message,
                                        // and sets data to null.
                                        result.Add("result", result_result);
                                        result.Add("searchType", searchType);
                                        result.Add("msg", result_msg);
                                        result.Add("data", null);
                                    }
                                    result_result = null;
                                    result_msg = null;
                                    result_data = null;
                                }
                                productResult = null;
                            }
                            else if (searchType == "02")
                            {
                                //查询优惠券数据

                                //调用接口
                                searchEndDate = string.Empty;
                                // For searchType "02" the end date is cleared just before this
                                // call, so only the begin date reaches the data layer, whatever
                                // end date the task carried.
                                JObject couponResult = await _dal.GetBaiduNMData(searchType, searchBeginDate, searchEndDate);

                                if (couponResult != null && couponResult.ContainsKey("result"))
                                {
                                    hasReturn = true;
                                    string result_result = CheckData.Check_String(couponResult["result"]);
                                    string result_msg = CheckData.Check_String(couponResult["msg"]);
                                    string result_data = CheckData.Check_String(couponResult["data"]);

                                    if (result_result == "1")
                                    {
                                        List<BaiduNM_CouponData> couponDatas = null;
                                        List<BaiduNM_CouponData> couponDataAll = null;
                                        try
                                        {
                                            couponDataAll = JsonConvert.DeserializeObject<List<BaiduNM_CouponData>>(result_data);
                                        }
                                        catch
                                        {
                                            couponDataAll = new List<BaiduNM_CouponData>();
                                        }

                                        // Same filter rules as the "01" branch: the list is
                                        // narrowed only when it is non-empty and searchKey is set,
                                        // with DataTable.Select applied to the table built from
                                        // coupon records.
                                        if (couponDataAll != null && couponDataAll.Count > 0 && !string.IsNullOrEmpty(taskSearch))
                                        {
                                            //根据表查询
                                            DataTable dt = CheckData.ToDataTable(couponDataAll);
                                            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                                            {
                                                DataRow[] drs = dt.Select(taskSearch);
                                                if (drs != null)
                                                {
                                                    couponDatas = CheckData.RowsToList<BaiduNM_CouponData>(drs);
                                                }
                                                drs = null;
                                            }
                                            if (couponDatas == null)
                                            {
                                                couponDatas = new List<BaiduNM_CouponData>();
                                            }
                                            dt = null;
                                        }
                                        else
                                        {
                                            couponDatas = couponDataAll;
                                        }

                                        result.Add("result", result_result);
                                        result.Add("searchType", searchType);
                                        result.Add("msg", "");
                                        result.Add("data", CheckData.StringToJArray(JsonConvert.SerializeObject(couponDatas)));

                                        couponDatas = null;
                                        couponDataAll = null;
                                    }
                                    else
                                    {
                                        result.Add("result", result_result);
                                        result.Add("searchType", searchType);
                                        result.Add("msg", result_msg);
                                        result.Add("data", null);
                                    }
                                    result_result = null;
                                    result_msg = null;
                                    result_data = null;
                                }
                                couponResult = null;
                            }
                            else if (searchType == "03")
                            {
                                //查询账户余额数据

                                //调用接口
                                JObject balanceResult = await _dal.GetBaiduNMData(searchType, searchBeginDate, searchEndDate);

                                // Branch "03" passes both dates through unchanged. Apart from the
                                // element type, its validation, filtering and reply shape match
                                // the other two branches.
                                if (balanceResult != null && balanceResult.ContainsKey("result"))
                                {
                                    hasReturn = true;
                                    string result_result = CheckData.Check_String(balanceResult["result"]);
                                    string result_msg = CheckData.Check_String(balanceResult["msg"]);
                                    string result_data = CheckData.Check_String(balanceResult["data"]);

                                    if (result_result == "1")
                                    {
                                        List<BaiduNM_DiaryBookData> diaryBookDatas = null;
                                        List<BaiduNM_DiaryBookData> diaryBookDataAll = null;
                                        try
                                        {
                                            diaryBookDataAll = JsonConvert.DeserializeObject<List<BaiduNM_DiaryBookData>>(result_data);
                                        }
                                        catch
                                        {
                                            diaryBookDataAll = new List<BaiduNM_DiaryBookData>();
                                        }

                                        // As in the other branches, an empty list or empty
                                        // searchKey skips the DataTable step and returns the full
                                        // list.
                                        if (diaryBookDataAll != null && diaryBookDataAll.Count > 0 && !string.IsNullOrEmpty(taskSearch))
                                        {
                                            //根据表查询
                                            DataTable dt = CheckData.ToDataTable(diaryBookDataAll);
                                            if (dt != null && dt.Rows != null && dt.Rows.Count > 0)
                                            {
                                                DataRow[] drs = dt.Select(taskSearch);
                                                if (drs != null)
                                                {
                                                    diaryBookDatas = CheckData.RowsToList<BaiduNM_DiaryBookData>(drs);
                                                }
                                                drs = null;
                                            }
                                            if (diaryBookDatas == null)
                                            {
                                                diaryBookDatas = new List<BaiduNM_DiaryBookData>();
                                            }
                                            dt = null;
                                        }
                                        else
                                        {
                                            diaryBookDatas = diaryBookDataAll;
                                        }

                                        result.Add("result", result_result);
                                        result.Add("searchType", searchType);
                                        result.Add("msg", "");
                                        result.Add("data", CheckData.StringToJArray(JsonConvert.SerializeObject(diaryBookDatas)));

                                        diaryBookDatas = null;
                                        diaryBookDataAll = null;
                                    }
                                    else
                                    {
                                        result.Add("result", result_result);
                                        result.Add("searchType", searchType);
                                        result.Add("msg", result_msg);
                                        result.Add("data", null);
                                    }
                                    result_result = null;
                                    result_msg = null;
                                    result_data = null;
                                }
                                balanceResult = null;
                            }
                        }
                    }
                    catch
                    {
                    }
                    // Execution reaches here after the try/catch whether a branch answered, the
                    // search type was unknown, or an exception was swallowed.
                    taskObj = null;
                }
                // The fallback reply puts result as the number 1 (not the string "1"), with null
                // data and a retry message. searchType is empty if parsing failed before it was
                // read.
                if (!hasReturn)
                {
                    result.Add("result", 1);
                    result.Add("searchType", searchType);
                    result.Add("msg", "未获取到数据，请重试！");
                    result.Add("data", null);
                }
                // The finished object goes to the page's taskdone callback as a JSON literal
                // inside the script call, so exactly one completion callback is sent per accepted
                // request unless building or sending the reply throws.
                _mainForm.Chromium.Browser.GetFrame("").ExecuteJavaScript("baidunm.taskdone(" + Newtonsoft.Json.JsonConvert.SerializeObject(result) + ");");
                result = null;
                //释放资源
                searchType = null;
                searchBeginDate = null;
                searchEndDate = null;
                taskSearch = null;
            }
            catch (Exception ex)
            {
                Logger.debug("$推广请求数据出错", ex);
            }
            finally
            {
                // The finally block closes the loader after every accepted request, including the
                // outer catch path where no taskdone callback was sent.
                _mainForm.Chromium.Browser.GetFrame("").ExecuteJavaScript("loader.close();");
            }
        }
        /// <summary>
        /// 请求商品数据
        /// </summary>
        private async void OnGetItemData(object a, CfrV8HandlerExecuteEventArgs e)
        {
            string taskJson = string.Empty;
            // Rejects an empty first argument before the loader opens, the same as the other
            // handlers. The reply object and hasReturn are created only after this check, inside
            // the try.
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(CheckData.Check_String(e.Arguments[0])))
            {
                return;
            }
            try
            {
                bool hasReturn = false;
                JObject result = new JObject();
                //加载数据
                _mainForm.Chromium.Browser.GetFrame("").ExecuteJavaScript("loader.open();");
                //取得助手合集
                taskJson = CheckData.Check_String(e.Arguments[0]);
                //定义请求任务
                string searchType = string.Empty;
                string searchBeginDate = string.Empty;
                if (!string.IsNullOrEmpty(taskJson))
                {
                    JObject taskObj = null;
                    try
                    {
                        // Only searchType and searchBeginDate are read from the task. Both go to a
                        // separate data-layer call, and no end date or filter key is used.
                        taskObj = JObject.Parse(taskJson);
                        //确认有请求任务
                        if (taskObj != null)
                        {
                            searchType = CheckData.Check_String(taskObj["searchType"]);
                            searchBeginDate = CheckData.Check_String(taskObj["searchBeginDate"]);
                            //查询商品数据
                            JObject itemResult = await _dal.GetBaiduNMItemListTypeData(searchType, searchBeginDate);

                            // As in the general fetch, a null reply or one without a "result" key
                            // leaves hasReturn false, and the page gets the retry message.
                            if (itemResult != null && itemResult.ContainsKey("result"))
                            {
                                hasReturn = true;
                                string result_result = CheckData.Check_String(itemResult["result"]);
                                string result_msg = CheckData.Check_String(itemResult["msg"]);
                                string result_data = CheckData.Check_String(itemResult["data"]);

                                if (result_result == "1")
                                {
                                    List<BaiduNM_ItemInfoData> itemdatas = null;
                                    try
                                    {
                                        // A deserialization failure becomes an empty list, and the
                                        // reply still carries the success code with an empty data
                                        // array.
                                        itemdatas = JsonConvert.DeserializeObject<List<BaiduNM_ItemInfoData>>(result_data);
                                    }
                                    catch
                                    {
                                        itemdatas = new List<BaiduNM_ItemInfoData>();
                                    }

                                    // The reply has the same four-field shape as the general
                                    // fetch. Here the list is returned without any DataTable
                                    // filtering.
                                    result.Add("result", result_result);
                                    result.Add("searchType", searchType);
                                    result.Add("msg", "");
                                    result.Add("data", CheckData.StringToJArray(JsonConvert.SerializeObject(itemdatas)));

                                    itemdatas = null;
                                }
                                else
                                {
                                    result.Add("result", result_result);
                                    result.Add("searchType", searchType);
                                    result.Add("msg", result_msg);
                                    result.Add("data", null);
                                }
                                result_result = null;
                                result_msg = null;
                                result_data = null;
                            }
                            itemResult = null;
                        }
                    }
                    catch
                    {
                    }
                    taskObj = null;
                }
                // Because the empty catch above swallows parse and data-call errors, this fallback
                // is the only reply for them. It uses the numeric result 1 with null data.
                if (!hasReturn)
                {
                    result.Add("result", 1);
                    result.Add("searchType", searchType);
                    result.Add("msg", "未获取到日期，请重试！");
                    result.Add("data", null);
                }
                // The outcome goes to a separate itemtaskdone callback, so the page can tell item
                // replies from general task replies.
                _mainForm.Chromium.Browser.GetFrame("").ExecuteJavaScript("baidunm.itemtaskdone(" + Newtonsoft.Json.JsonConvert.SerializeObject(result) + ");");
                result = null;
                //释放资源
                searchType = null;
                searchBeginDate = null;
            }
            catch (Exception ex)
            {
                Logger.debug("$推广请求商品数据出错", ex);
            }
            finally
            {
                // The loader is closed whether the reply was sent or the outer catch logged a
                // failure.
                _mainForm.Chromium.Browser.GetFrame("").ExecuteJavaScript("loader.close();");
            }
        }
    }
}
