/*
 * Exposes host operations to page script running in Chromium: each method marked JSFunction is
 * registered under that attribute's name and receives the script's arguments through
 * CfrV8HandlerExecuteEventArgs. Most handlers read a JSON string from the first argument, parse it
 * into a JObject on the calling thread, and pass the work to ThreadTaskHelper.Run. They then
 * return true. The outcome comes back later, either through a same-named overload on this class or
 * through ToJS_Run with a MainServer result. The sync-state handlers instead read or call
 * Code.Common.SyncDataTask synchronously and return its value directly. Each handler with a body
 * catches exceptions, logs the message through ErrorLog and copies it to e.Exception for the
 * calling script.
 */
using EllaTec.Codes;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System;

namespace ObdaRa.Code
{
    public partial class CefAsyncSetting : JSObject
    {
        /// <summary>
        /// JsonIgnore keeps the form reference out of any Json.NET serialization of this object, so
        /// serializing it never walks into the window.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public frmMain MainForm { get; set; }

        [JSFunction("un_appListCount")]
        public void AppListCount(CfrV8HandlerExecuteEventArgs e)
        {
        }

        [JSFunction("un_appListCurAppId")]
        public void AppListCurAppId(CfrV8HandlerExecuteEventArgs e)
        {
        }

        [JSFunction("un_appListChatIndex")]
        public void AppListChatIndex(CfrV8HandlerExecuteEventArgs e)
        {
        }

        /// <summary>
        /// The first argument must be a JSON object string. Parsing happens on the calling thread,
        /// so malformed JSON fails here and is reported to the script. The add itself runs in the
        /// JObject overload of AddApp, scheduled through ThreadTaskHelper.Run.
        /// </summary>
        [JSFunction("un_addApp")]
        public void AddApp(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // If the call has no arguments, the indexer throws and control goes to the catch
                // below.
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                // The delegate captures this call's own jObject, so overlapping calls from the
                // page do not share parsed data.
                ThreadTaskHelper.Run(delegate
                {
                    AddApp(jObject);
                }, true);
                // This true only says that the argument parsed and the work was handed off.
                // Nothing the delegate produces ever reaches this return value.
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                // The message is written to the error log and then set on e.Exception, which
                // reports this call to the script as failed.
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        /// <summary>
        /// Same flow as un_addApp: the JSON is parsed here, then the JObject overload of UpdateApp
        /// does the work through ThreadTaskHelper.Run.
        /// </summary>
        [JSFunction("un_updateApp")]
        public void UpdateApp(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                ThreadTaskHelper.Run(delegate
                {
                    UpdateApp(jObject);
                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        /// <summary>
        /// Unlike the add and update handlers, the first argument is used as a plain id string and
        /// is not parsed. Any string, including an empty one, is passed on to the string overload
        /// of DeleteApp.
        /// </summary>
        [JSFunction("un_deleteApp")]
        public void DeleteApp(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var appId = e.Arguments[0].StringValue;
                ThreadTaskHelper.Run(delegate
                {
                    DeleteApp(appId);
                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        /// <summary>
        /// The token string goes unparsed to the string overload of IsAuthOK. This handler returns
        /// true whenever the hand-off succeeds, so the script can only learn the check's answer
        /// from what that overload reports.
        /// </summary>
        [JSFunction("un_authIsOK")]
        public void IsAuthOK(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var strToken = e.Arguments[0].StringValue;
                ThreadTaskHelper.Run(delegate
                {
                    IsAuthOK(strToken);
                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }


        #region 账号设置

        /// <summary>
        /// Every account handler in this region does the same thing: it parses the first argument
        /// as a JSON object and runs the same-named JObject overload through ThreadTaskHelper.Run.
        /// </summary>
        [JSFunction("un_addKFAccount")]
        public void AddKFAccount(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                ThreadTaskHelper.Run(delegate
                {
                    AddKFAccount(jObject);
                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("un_updateKFAccount")]
        public void UpdateKFAccount(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                ThreadTaskHelper.Run(delegate
                {
                    UpdateKFAccount(jObject);
                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        /// <summary>
        /// Deleting an account takes a JSON object, not a bare id string as un_deleteApp does, so
        /// the script must wrap the identifier in an object.
        /// </summary>
        [JSFunction("un_deleteKFAccount")]
        public void DeleteKFAccount(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                ThreadTaskHelper.Run(delegate
                {
                    DeleteKFAccount(jObject);
                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }


        /// <summary>
        /// The script receives only true here. Any URL has to come back through the JObject
        /// overload of GetKFAccountUrl running on the worker.
        /// </summary>
        [JSFunction("un_getKFAccountUrl")]
        public void GetKFAccountUrl(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                ThreadTaskHelper.Run(delegate
                {
                    GetKFAccountUrl(jObject);
                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        /// <summary>
        /// The parsed object is handed to the JObject overload of CreateKFAccountUrl. The call
        /// returns true as soon as that hand-off is made.
        /// </summary>
        [JSFunction("un_createKFAccountUrl")]
        public void CreateKFAccountUrl(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                ThreadTaskHelper.Run(delegate
                {
                    CreateKFAccountUrl(jObject);
                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        #endregion

        #region 客户资料(合并客户)


        /// <summary>
        /// 客户列表
        /// </summary>
        [JSFunction("un_getCustomerList")]
        public void GetCustomerList(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The customer list is not returned from this call. The JObject overload of
                // GetCustomerList receives the parsed query, and the call itself just returns
                // true.
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                ThreadTaskHelper.Run(delegate
                {
                    GetCustomerList(jObject);
                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        #endregion

        #region 档案

        /// <summary>
        /// From here on, handlers call a MainServer method on the worker and pass its result to
        /// ToJS_Run. That is how the answer travels back to the page, rather than through e's
        /// return value.
        /// </summary>
        [JSFunction("UpdateCustomerInfoAsync")]
        public void UpdateCustomerInfoAsync(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                ThreadTaskHelper.Run(delegate
                {
                    ToJS_Run(MainServer.UpdateCustomerInfo(jObject));
                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        /// <summary>
        /// 获取开场白
        /// </summary>
        [JSFunction("GetKaiChangBaiAsync")]
        public void GetKaiChangBaiAsync(CfrV8HandlerExecuteEventArgs e)
        {
            // No argument is read, so a call with no arguments still reaches the hand-off.
            // MainServer.GetKaiChangBai then runs on the worker and its result goes to ToJS_Run.
            try
            {
                ThreadTaskHelper.Run(delegate
                {
                    ToJS_Run(MainServer.GetKaiChangBai());
                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("UpdateKaiChangBaiAsync")]
        public void UpdateKaiChangBaiAsync(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                ThreadTaskHelper.Run(delegate
                {
                    // The update result from MainServer.UpdateKaiChangBai is forwarded with
                    // ToJS_Run, not returned to the caller.
                    ToJS_Run(MainServer.UpdateKaiChangBai(jObject));
                }, true);

                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }


        #endregion

        #region 回访备注

        [JSFunction("HuiFangRecordAsync")]
        public void HuiFangRecordAsync(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                // The route is chosen from the raw JSON text, not from the parsed object. Only
                // four spellings select MainServer.HuiFang: "visitorsId":"", "visitorsId":null,
                // "visitorsId": null and "visitorsId": "". For example, {"visitorsId":""} goes to
                // HuiFang. {"visitorsId":"v1"}, a payload with no visitorsId key, or {"visitorsId"
                // : null} with a space before the colon all go to HuiFangRecord. A matching key
                // anywhere in the text counts, even inside a nested object.
                var flg = stringValue.Contains("\"visitorsId\":\"\"") || stringValue.Contains("\"visitorsId\":null") || stringValue.Contains("\"visitorsId\": null")
                    || stringValue.Contains("\"visitorsId\": \"\"");
                // Each branch queues one MainServer call and forwards its result through ToJS_Run;
                // only the method called differs.
                if (flg == true)
                {
                    ThreadTaskHelper.Run(delegate
                    {
                        ToJS_Run(MainServer.HuiFang(jObject));
                    }, true);
                }
                else
                {
                    ThreadTaskHelper.Run(delegate
                    {

                        ToJS_Run(MainServer.HuiFangRecord(jObject));
                    }, true);
                }
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("HuiFangRecordSubAsync")]
        public void HuiFangRecordSubAsync(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                // MainServer.HuiFangRecordSub receives the parsed object unchanged, and its result
                // is forwarded to the page.
                ThreadTaskHelper.Run(delegate
                {
                    ToJS_Run(MainServer.HuiFangRecordSub(jObject));

                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("HuiFangRecordTermAsync")]
        public void HuiFangRecordTermAsync(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                // The term query's result from MainServer.HuiFangTerm reaches the script only
                // through ToJS_Run.
                ThreadTaskHelper.Run(delegate
                {
                    ToJS_Run(MainServer.HuiFangTerm(jObject));
                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }


        [JSFunction("HuiFangRecordBatchAsync")]
        public void HuiFangRecordBatchAsync(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                // The batch payload is passed whole to MainServer.HuiFangBatch; no per-item
                // handling happens here.
                ThreadTaskHelper.Run(delegate
                {
                    ToJS_Run(MainServer.HuiFangBatch(jObject));

                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }



        #endregion



        #region 数据库备份恢复

        /// <summary>
        /// The sync-state handlers below run synchronously on the calling thread and return values
        /// from Code.Common.SyncDataTask directly, so the page can poll them. Getters read its
        /// fields; setters call its methods and return whatever those methods return.
        /// </summary>
        [JSFunction("IsSyncDataState")]
        public void IsSyncDataState(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                e.SetReturnValue(Code.Common.SyncDataTask.IsSyncDataState);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("SetSyncDataStateInfoStart")]
        public void SetSyncDataStateInfoStart(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Whatever SetSyncDataStateInfoStart returns is passed straight through to the
                // script.
                e.SetReturnValue(Code.Common.SyncDataTask.SetSyncDataStateInfoStart());
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("SetSyncDataTextInstructionInfo")]
        public void SetSyncDataTextInstructionInfo(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Three arguments are required; with fewer, the indexer throws and the script
                // receives the exception message instead of a value. The strings are passed to
                // SetSyncDataTextInstructionInfo in argument order.
                var stringValue1 = e.Arguments[0].StringValue;
                var stringValue2 = e.Arguments[1].StringValue;
                var stringValue3 = e.Arguments[2].StringValue;
                e.SetReturnValue(Code.Common.SyncDataTask.SetSyncDataTextInstructionInfo(stringValue1, stringValue2, stringValue3));
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        /// <summary>
        /// The script name SetSyncDataStateStop maps to SyncDataTask.SetSyncDataStateInfoStop.
        /// </summary>
        [JSFunction("SetSyncDataStateStop")]
        public void SetSyncDataStateStop(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                e.SetReturnValue(Code.Common.SyncDataTask.SetSyncDataStateInfoStop());
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("SetSyncDataStateErrMsgInfo")]
        public void SetSyncDataStateErrMsgInfo(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue1 = e.Arguments[0].StringValue;
                e.SetReturnValue(Code.Common.SyncDataTask.SetSyncDataStateErrMsgInfo(stringValue1));
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("GetSyncDataTextInstruction")]
        public void GetSyncDataTextInstruction(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The instruction, progress1 and progress2 getters read the fields without a
                // suffix; the three getters further down read the separately named Last fields.
                e.SetReturnValue(Code.Common.SyncDataTask.syncDataTextInstruction);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("GetSyncDataTextInstructionProgress1")]
        public void GetSyncDataTextInstructionProgress1(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                e.SetReturnValue(Code.Common.SyncDataTask.syncDataTextInstructionProgress1);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }


        [JSFunction("GetSyncDataTextInstructionProgress2")]
        public void GetSyncDataTextInstructionProgress2(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                e.SetReturnValue(Code.Common.SyncDataTask.syncDataTextInstructionProgress2);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("GetSyncDataTextErrMsg")]
        public void GetSyncDataTextErrMsg(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                e.SetReturnValue(Code.Common.SyncDataTask.syncDataTextErrMsg);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        /// <summary>
        /// This script name has no Last suffix, but it calls
        /// SyncDataTask.SetSyncDataTextInstructionInfoLast, not SetSyncDataTextInstructionInfo. Its
        /// three arguments are passed in order.
        /// </summary>
        [JSFunction("SetSyncDataTextInstruction")]
        public void SetSyncDataTextInstruction(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue1 = e.Arguments[0].StringValue;
                var stringValue2 = e.Arguments[1].StringValue;
                var stringValue3 = e.Arguments[2].StringValue;
                e.SetReturnValue(Code.Common.SyncDataTask.SetSyncDataTextInstructionInfoLast(stringValue1, stringValue2, stringValue3));
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("GetSyncDataTextInstructionLast")]
        public void GetSyncDataTextInstructionLast(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                e.SetReturnValue(Code.Common.SyncDataTask.syncDataTextInstructionLast);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("GetSyncDataTextInstructionProgress1Last")]
        public void GetSyncDataTextInstructionProgress1Last(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                e.SetReturnValue(Code.Common.SyncDataTask.syncDataTextInstructionProgress1Last);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("GetSyncDataTextInstructionProgress2Last")]
        public void GetSyncDataTextInstructionProgress2Last(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                e.SetReturnValue(Code.Common.SyncDataTask.syncDataTextInstructionProgress2Last);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        /// <summary>
        /// Blocks the thread that delivered the script call for the given number of milliseconds,
        /// and sets no return value. Thread.Sleep treats -1 as an indefinite wait and throws
        /// ArgumentOutOfRangeException for any other negative value, which the catch logs and
        /// reports. A value of 0 only gives up the rest of the time slice.
        /// </summary>
        [JSFunction("SleepMilliseconds")]
        public void SleepMilliseconds(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var mseTick = e.Arguments[0].IntValue;
                System.Threading.Thread.Sleep(mseTick);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("AddLog")]
        public void AddLog(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The null check covers an absent array as well as an empty one. With no argument,
                // the current syncDataTextErrMsg is logged instead, so the page can record the
                // stored sync error without passing it.
                if (e.Arguments != null && e.Arguments.Length > 0)
                {
                    var msg = e.Arguments[0].StringValue;
                    ErrorLog.AddLog(msg);
                }
                else
                {
                    ErrorLog.AddLog(Code.Common.SyncDataTask.syncDataTextErrMsg);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        [JSFunction("getLastDatabaseUpdateDateTime")]
        public void getLastDatabaseUpdateDateTime(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // This returns the current clock, not a stored update time. The local DateTime is
                // wrapped with the local offset, and ToUnixTimeSeconds counts UTC seconds, so the
                // number does not depend on the time zone. The JValue holds a long, whose ToString
                // gives bare digits, for example "1000".
                var unixJsonStr = new JValue(new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds()).ToString();
                e.SetReturnValue(unixJsonStr);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message);
                e.Exception = ex.Message;
            }
        }


        [JSFunction("SyncDataCustomerDB")]
        public void SyncDataCustomerDB(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                // Customer database sync follows the parse-then-hand-off pattern.
                // MainServer.SyncDataCustomerDB's result goes to ToJS_Run, while this call returns
                // true.
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);

                ThreadTaskHelper.Run(delegate
                {
                    ToJS_Run(MainServer.SyncDataCustomerDB(jObject));
                }, true);

                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }


        [JSFunction("IsTextSyncDataHistory")]
        public void IsTextSyncDataHistory(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Returns true only when the instruction value converts to zero or less and
                // progress1 converts to zero or more. For example, instruction "0" with progress1
                // "3" gives true, while instruction "2" gives false whatever progress1 is. Both
                // values are read at call time, so the answer can change between polls.
                if (Code.Common.SyncDataTask.syncDataTextInstruction.ToInt() <= 0 && Code.Common.SyncDataTask.syncDataTextInstructionProgress1.ToInt() >= 0)
                {
                    e.SetReturnValue(true);
                }
                else
                {
                    e.SetReturnValue(false);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        #endregion

        #region 会话记录

        /// <summary>
        /// 返回jObject 
        /// </summary>
        [JSFunction("getLastDatabaseUpdateDateTimeChat")]
        public void GetLastDatabaseUpdateDateTimeChat(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The same UTC-based seconds value as getLastDatabaseUpdateDateTime is wrapped in
                // an object under the key "unix". JObject.ToString uses indented formatting, so
                // the script receives multi-line JSON text that it must parse.
                var jObject = new JObject();
                jObject["unix"] = new DateTimeOffset(DateTime.Now).ToUnixTimeSeconds();

                var strjObject = jObject.ToString();

                e.SetReturnValue(strjObject);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message);
                e.Exception = ex.Message;
            }
        }


        [JSFunction("SyncDataChatDB")]
        public void SyncDataChatDB(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);

                ThreadTaskHelper.Run(delegate
                {
                    // The chat database sync result from MainServer.SyncDataChatDB is forwarded
                    // through ToJS_Run.
                    ToJS_Run(MainServer.SyncDataChatDB(jObject));
                }, true);

                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }

        /// <summary>
        /// Not exposed to script. It compares the year-and-month text of both arguments, ignoring
        /// day and time, and returns that text when they match, otherwise an empty string. For
        /// example, two times in the same month of the same year give that month as "yyyy-MM",
        /// while the same month in different years gives "".
        /// </summary>
        public string GetMonthYearString(DateTime dateTime1, DateTime dateTime)
        {
            if (dateTime1.ToString("yyyy-MM") == dateTime.ToString("yyyy-MM"))
                return dateTime.ToString("yyyy-MM");
            else
                return "";
        }

        [JSFunction("SyncDataChat")]
        public void SyncDataChat(CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var stringValue = e.Arguments[0].StringValue;
                var jObject = Newtonsoft.Json.Linq.JObject.Parse(stringValue);
                ThreadTaskHelper.Run(delegate
                {
                    // MainServer.SyncDataChat receives the parsed object on the worker, and its
                    // result is sent to the page with ToJS_Run.
                    ToJS_Run(MainServer.SyncDataChat(jObject));
                }, true);
                e.SetReturnValue(true);
            }
            catch (Exception ex)
            {
                ErrorLog.AddLog(ex.Message); e.Exception = ex.Message;
            }
        }
        #endregion

    }
}
