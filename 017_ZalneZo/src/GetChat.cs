/*
 * Exposes named functions to the page's JavaScript through a JSObject and runs the handlers when
 * script calls those functions. Each handler reads the V8 call arguments positionally and returns
 * at once when a required value is missing or blank. Network work is handed to the thread pool, so
 * the browser callback returns without waiting. The async workers try TCP or HTTP services and
 * pass results to the record-binding methods. Anything that must reach the page goes through
 * pForm.BeginInvoke on the form's UI thread. pForm is the form passed to the constructor and is
 * shared by every handler that calls back into the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using ZalneZo.Model;
using Chromium.Remote;

namespace ZalneZo
{
    /// <summary>
    /// 聊天
    /// </summary>
    public partial class GetChat : JSObject
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal GetChat(frmMain parentForm)
        {
            // Each string is the exact name page script must call, and the handler attached to its
            // Execute event runs on each such call.
            AddFunction("GetChatWithPaging").Execute += new CfrV8HandlerExecuteEventHandler(GetChatWithPaging);
            AddFunction("UpdateVisitorArchives").Execute += new CfrV8HandlerExecuteEventHandler(UpdateVisitorArchives);

            AddFunction("GetVisitorArchives").Execute += new CfrV8HandlerExecuteEventHandler(GetVisitorArchives);
            AddFunction("GetCustomerTypeBindData").Execute += new CfrV8HandlerExecuteEventHandler(GetCustomerTypeBindData);
            AddFunction("UpdateChat").Execute += new CfrV8HandlerExecuteEventHandler(UpdateChat);
            AddFunction("OpenBrowser").Execute += new CfrV8HandlerExecuteEventHandler(OpenBrowser);
            AddFunction("GetHiddenTel").Execute += new CfrV8HandlerExecuteEventHandler(GetHiddenTel);
            AddFunction("GetTagInfo").Execute += new CfrV8HandlerExecuteEventHandler(GetTagInfo);
            AddFunction("GetRightDetailInfo").Execute += new CfrV8HandlerExecuteEventHandler(GetRightDetailInfo);
            AddFunction("GetCloumn").Execute += new CfrV8HandlerExecuteEventHandler(GetCloumn);
            AddFunction("CompareTag").Execute += new CfrV8HandlerExecuteEventHandler(CompareTag);

            AddFunction("UpdataCustomerType").Execute += new CfrV8HandlerExecuteEventHandler(UpdataCustomerType);

            AddFunction("GetStudyWord").Execute += new CfrV8HandlerExecuteEventHandler(GetStudyWord);
            AddFunction("GetSegmentWord").Execute += new CfrV8HandlerExecuteEventHandler(GetSegmentWord);
            AddFunction("SaveClos").Execute += new CfrV8HandlerExecuteEventHandler(SaveClos);

            // Handlers use pForm to marshal results back to the page.
            pForm = parentForm;
        }

        /// <summary>
        /// 获取聊天
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetChatWithPaging(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            //传入所有参数  cookieid,visitorid,chatid,param,id_value,peldetra_source,isread,last_agentid,last_agentid_h,last_filterword,lastvisitorid,isappointing,last_accountid,usergroup_id,is_sp_openid,is_first_question,openid,specialid,all_usergroup
            JArray jarr = new JArray();
            // Only the first two arguments are checked for blank values. Indexes 0 through 18 are
            // then read directly, so the caller must pass all 19 positional values listed above.
            if (e.Arguments != null && e.Arguments.Length > 0
                && !string.IsNullOrWhiteSpace(((object[])e.Arguments)[0].ToString())
                && !string.IsNullOrWhiteSpace(((object[])e.Arguments)[1].ToString()))
            {
                // Values are stored as strings in call order, so each array position equals its
                // argument position.
                jarr.Add(e.Arguments[0].ToString());
                jarr.Add(e.Arguments[1].ToString());
                jarr.Add(e.Arguments[2].ToString());
                jarr.Add(e.Arguments[3].ToString());
                jarr.Add(e.Arguments[4].ToString());
                jarr.Add(e.Arguments[5].ToString());
                jarr.Add(e.Arguments[6].ToString());
                jarr.Add(e.Arguments[7].ToString());
                jarr.Add(e.Arguments[8].ToString());
                jarr.Add(e.Arguments[9].ToString());
                jarr.Add(e.Arguments[10].ToString());
                jarr.Add(e.Arguments[11].ToString());
                jarr.Add(e.Arguments[12].ToString());
                jarr.Add(e.Arguments[13].ToString());
                jarr.Add(e.Arguments[14].ToString());
                jarr.Add(e.Arguments[15].ToString());
                jarr.Add(e.Arguments[16].ToString());
                jarr.Add(e.Arguments[17].ToString());
                jarr.Add(e.Arguments[18].ToString());

                // The JArray becomes the worker's state object, and the browser callback returns
                // without waiting for the request.
                ThreadPool.QueueUserWorkItem(new WaitCallback(AsynGetChatWithPaging), jarr);
            }
        }

        /// <summary>
        /// 更新访客档案缓存信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateVisitorArchives(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string visitorid;
            // A null, empty or whitespace first argument ends the call and queues nothing.
            if (e.Arguments != null && e.Arguments.Length > 0 && e.Arguments[0] != null)
            {
                if (!string.IsNullOrWhiteSpace((((object[])e.Arguments)[0]).ToString()))
                {
                    visitorid = e.Arguments[0].ToString();
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
            // Although the variable is named visitorid, the worker deserializes this string as
            // JSON into UpdateVisitorArchives_json_input. The argument must therefore carry a JSON
            // object, not a bare id.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncUpdateVisitorArchives), visitorid);
        }

        /// <summary>
        /// The update is tried over TCP first. Only when that returns false does it fall back to
        /// HTTP. Here, only the TCP success path calls bindVisitorArchivesRecord.
        /// </summary>
        public async void AsyncUpdateVisitorArchives(object para)
        {
            // A JSON literal null deserializes to a null model, and in that case nothing is sent.
            ZalneZo.Model.UpdateVisitorArchives_json_input getModel = JsonConvert.DeserializeObject<ZalneZo.Model.UpdateVisitorArchives_json_input>(para.ToString());
            if (getModel != null)
            {
                if (await TCPServerKFpybly01002.VistorMessageService.VistorMessageServiceManage.Instance.UpdateVisitorArchives_fromTcp(getModel))
                {
                    bindVisitorArchivesRecord(getModel);
                }
                else
                {
                    await HttpUpdateVisitorArchives(getModel);
                }
            }
        }

        /// <summary>
        /// 获取访客档案
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetVisitorArchives(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JArray jarr;
            // Only the first argument is validated. The second is read unchecked, so two arguments
            // are expected.
            if (e.Arguments != null && e.Arguments.Length > 0 && e.Arguments[0] != null)
            {
                if (!string.IsNullOrWhiteSpace(((object[])e.Arguments)[0].ToString()))
                {
                    // The worker reads First and Last, so the array must hold exactly these two
                    // values in this order: the visitor value first and the source value second.
                    jarr = new JArray();
                    jarr.Add(e.Arguments[0].ToString());
                    jarr.Add(e.Arguments[1].ToString());
                }
                else
                {
                    return;
                }
            }
            else
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetVisitorArchives), jarr);
        }

        public async void AsyncGetVisitorArchives(object param)
        {
            // When no valid user is set, the HTTP call returns an empty string, and that empty
            // string is still passed on to bindVisitorArchivesRecord.
            string str = await HttpGetVisitorArchives((param as JArray).First.Value<string>(), (param as JArray).Last.Value<string>());
            bindVisitorArchivesRecord(str);
        }

        /// <summary>
        /// Returns false when the model is null, InitData is null, or Userid is "0". Otherwise it
        /// returns the result of the UpdateVisitorArchives overload that takes the model, not the
        /// event handler with the same name.
        /// </summary>
        public async Task<bool> HttpUpdateVisitorArchives(ZalneZo.Model.UpdateVisitorArchives_json_input getModel)
        {
            bool output = false;
            if (getModel != null)
            {
                RobotInitData robotInitData = PublicData.Instance.InitData;
                // A Userid of "0" is treated as no usable user, so no request is made.
                if (robotInitData != null && robotInitData.Userid != "0")
                {
                    output = await UpdateVisitorArchives(getModel);
                }
            }
            return output;
        }

        /// <summary>
        /// Follows the same guard as the update path, but returns an empty string instead of false
        /// when the request is skipped.
        /// </summary>
        public async Task<string> HttpGetVisitorArchives(string visitorid, string peldetra_source)
        {
            string strResult = string.Empty;
            RobotInitData robotInitData = PublicData.Instance.InitData;
            if (robotInitData != null && robotInitData.Userid != "0")
            {
                strResult = await GetChatStatus(visitorid, peldetra_source);
            }
            return strResult;
        }

        /// <summary>
        /// 获取客户类型样式数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetCustomerTypeBindData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // With the default "-1", an item is marked as selected only if its colorIndex is
                // also "-1".
                string zdscustomertype = "-1";
                if (e.Arguments != null && e.Arguments.Length > 0 && e.Arguments[0] != null)
                {
                    if (!string.IsNullOrWhiteSpace(((object[])e.Arguments)[0].ToString()))
                    {
                        string jsonStr = e.Arguments[0].ToString();
                        SetChatType_json_input otmp = JsonConvert.DeserializeObject<SetChatType_json_input>(jsonStr);
                        zdscustomertype = otmp != null ? otmp.zdscustomertype : "-1";

                        RobotInitData robotInitData = PublicData.Instance.InitData;
                        // If InitData or its list is null, the exception goes to the catch block
                        // and the finally block still runs. An empty list sends nothing to the
                        // page.
                        if (robotInitData.customerTypeList.Count() != 0)
                        {
                            JArray jarr = new JArray();
                            List<CustomerColorType> customerTypeList = robotInitData.customerTypeList;
                            if (customerTypeList.Count() > 0)
                            {
                                foreach (CustomerColorType item in customerTypeList)
                                {
                                    // Example: with zdscustomertype "2" and items whose colorIndex
                                    // values are "1", "2" and "3", isSelect comes out as 0, 1 and
                                    // 0.
                                    bool isSelect = zdscustomertype == item.colorIndex ? true : false;
                                    JObject jobj = new JObject();
                                    jobj.Add("name", item.colorName);
                                    jobj.Add("id", item.colorIndex);
                                    // Each entry pairs the item's name and index with the color
                                    // that PublicClass derives from that index.
                                    jobj.Add("color", PublicClass.GetVisitorTypeColorByIndex(item.colorIndex));
                                    jobj.Add("isSelect", isSelect == true ? 1 : 0);
                                    jarr.Add(jobj);
                                }
                            }

                            //发送数据
                            pForm.BeginInvoke((MethodInvoker)delegate
                            {
                                // This runs on the UI thread. The array is serialized without
                                // indentation into one JSON string for CallJSshowCustomerTypeList.
                                pForm.CallJSshowCustomerTypeList(JsonConvert.SerializeObject(jarr, Newtonsoft.Json.Formatting.None));
                            });
                        }
                    }
                }
            }
            catch (Exception ex1)
            {
                // The error is logged and swallowed, so the page gets no error result, only the
                // finish signal below.
                MyDebug.debug("GetCustomerTypeBindData", ex1);
            }
            finally
            {
                // Chat_req_finished is posted on every path: after the list, when input is blank,
                // or after an exception. Because BeginInvoke queues calls in order, a list posted
                // above is delivered before this signal.
                pForm.BeginInvoke((MethodInvoker)delegate
                {
                    pForm.jsCallQuickly("Chat_req_finished");
                });
            }
        }
    }
}
