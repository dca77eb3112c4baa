/*
 * Sends edits of a customer's details to remote servers, then asks the embedded browser's chat
 * frame to refresh. SetCustomerInfo posts form fields to the update_customer_finish endpoint.
 * These include a tick-based timestamp and a value polled from PublicData, and the call succeeds
 * when the response header "code" is "200". UpdateVisitorArchives builds a JSON archive, encrypts
 * it with PublicClass.EnString keyed to a server chosen from peldetra_source, and posts it; it
 * succeeds when the reply's RetCode is "200". Both methods log exceptions and return false for
 * them, and both run the refresh in finally.
 */
using HistoryRecord.Common.Http;
using System;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System.IO;
using System.Data;
using System.Threading.Tasks;
using Chromium;

using Net.HtmlUI;

using ZalneZo.Model;
using ZalneZo;

namespace ZalneZo
{
    public partial class GetChat : JSObject
    {
        /// <summary>
        /// 设置客服信息
        /// </summary>
        /// <param name="setCustomerInfo"></param>
        /// <returns></returns>
        public async Task<Boolean> SetCustomerInfo(SetCustomerInfoColumn_json_input setCustomerInfo)
        {
            // Stays false on exceptions and HTTP errors; only a "200" header turns it true.
            Boolean returnBool = false;
            try
            {
                StreamReader html = null;
                string date = string.Empty;
                // The timestamp field is the tick count of the checked vtime as a decimal string;
                // for example, a time one second after DateTime.MinValue gives "10000000".
                string issixthree = PublicClass.Check_DateTime(setCustomerInfo.vtime).Ticks.ToString();
                string shortSiteid = PublicClass.GetShortSiteid;
                string siteid = PublicData.Instance.InitData.Userid;
                string lng = PublicData.Instance.lng;

                wwHttp objHttp = new wwHttp();
                objHttp.PostMode = 1;
                objHttp.KeepAlive = true;

                objHttp.AddPostKey("a", shortSiteid);
                objHttp.AddPostKey("username", siteid);//客户组名称 用户名
                objHttp.AddPostKey("cname", setCustomerInfo.cname);//客户姓名，对话中显示的名称
                objHttp.AddPostKey("notes", setCustomerInfo.adminnote);//客户备注 修改客户备注的时候调用
                objHttp.AddPostKey("id", setCustomerInfo.cid);//客户id
                objHttp.AddPostKey("timestamp", issixthree);
                objHttp.AddPostKey("companyid", PublicData.Instance.sn);
                PublicClass.NotificationEllaTec("客服端获取加密程序post客户信息: ", setCustomerInfo.cid);
                Int32 ProcessDataCount = 0;
                string processData = null;
                // Polls GetProcessData while it yields nothing, counting null results from 0
                // through 5, so at most six nulls are tolerated before giving up.
                while (ProcessDataCount <= 5 && string.IsNullOrEmpty(processData))
                {
                    processData = PublicData.Instance.GetProcessData<string>();
                    // Awaiting an empty started task yields control between attempts instead of
                    // waiting a fixed delay.
                    if (processData == null) { await Task.Factory.StartNew(() => { }); ProcessDataCount++; }
                }
                // When no value was obtained the field is still sent, as an empty string, so the
                // request always goes out.
                objHttp.AddPostKey("sixthree", processData == null ? "" : processData);
                // CdnQurey's result is appended to the endpoint path before the post is sent.
                html = objHttp.GetUrlStream(PublicData.Instance.serverurl + "/update_customer_finish" + PublicClass.CdnQurey());
                if (!objHttp.Error)
                {
                    // Success is read from the response header "code", not from the body.
                    String code = objHttp.Headers["code"];
                    if (code == "200") returnBool = true;
                    else returnBool = false;
                    code = null;
                }
                else
                {
                    returnBool = false;
                }
                html = null;
                date = null;
                issixthree = null;
                shortSiteid = null;
                siteid = null;
                lng = null;
                objHttp = null;
                processData = null;

            }
            catch (Exception ex)
            {
                returnBool = false;
                MyDebug.debug("同步客户信息错误 ", ex);
            }
            finally
            {
                // Runs whether the update succeeded, failed or threw; the typeof guard avoids a
                // script error when the page has no UpdateCustomerInfo function.
                pForm.Chromium.Browser.GetFrame("chatFrame").ExecuteJavaScript("if (typeof UpdateCustomerInfo == 'function') {UpdateCustomerInfo()}");
            }

            return returnBool;
        }

        /// <summary>
        /// 更新客户备注
        /// </summary>
        /// <param name="getModel"></param> 
        /// <returns></returns>
        public async Task<Boolean> UpdateVisitorArchives(UpdateVisitorArchives_json_input getModel)
        {
            Boolean returnBool = false;
            string returnString = string.Empty;
            try
            {

                JObject postData = new JObject();
                JObject archiveData = new JObject();
                string pdtServer = string.Empty;
                // An empty or whitespace source selects the "cn" host and "v" = "cn"; any other
                // value selects the global host and "en". The chosen host goes into "h" and also
                // keys the encryption below.
                if (string.IsNullOrWhiteSpace(getModel.peldetra_source))
                {
                    pdtServer = "chat-cn.example";

                    postData.Add("h", pdtServer);
                    archiveData.Add("v", "cn");
                }
                else
                {
                    pdtServer = "chat-global.example";

                    postData.Add("h", pdtServer);
                    archiveData.Add("v", "en");
                }
                archiveData.Add("t", PublicClass.GetShortSiteid);
                archiveData.Add("companyid", PublicData.Instance.sn);
                archiveData.Add("a", PublicData.Instance.InitData.Siteid);
                archiveData.Add("ref", getModel.visfrom);
                archiveData.Add("o", getModel.vid);
                archiveData.Add("v1", getModel.vlevel);
                archiveData.Add("v2", getModel.question);
                archiveData.Add("v3", getModel.evaluate);
                archiveData.Add("v4", getModel.isblack);
                archiveData.Add("v5", getModel.iscompetitor);
                archiveData.Add("v6", getModel.visitortype);
                archiveData.Add("type", getModel.vname);
                archiveData.Add("v7", getModel.vtel);
                archiveData.Add("v8", getModel.remark);

                string colorname = "";
                // With an empty type list the lookup is skipped and cstate is sent as "".
                if (PublicData.Instance.InitData.customerTypeList.Count > 0)
                {
                    // cstate becomes visitortype itself when some type's colorName equals it,
                    // otherwise "". For example, "red" with a type named "red" gives "red", and
                    // "red" with no such type gives "".
                    CustomerColorType ctype = PublicData.Instance.InitData.customerTypeList.Where(l => l.colorName == getModel.visitortype).FirstOrDefault();
                    colorname = ctype == null ? "" : PublicData.Instance.InitData.customerTypeList.Where(l => l.colorName == getModel.visitortype).FirstOrDefault().colorName;
                    ctype = null;
                }
                archiveData.Add("cstate", colorname);//客户颜色
                archiveData.Add("u", PublicClass.GetShortSiteid);//客服shortsiteid

                // The whole archive is serialized, encrypted and nested under "r", so the outer
                // body carries only "h" and "r".
                postData.Add("r", PublicClass.EnString(JsonConvert.SerializeObject(archiveData), pdtServer, EnumLrPointKey.ArchivesServer));

                // Task.Run moves the blocking post off the caller's thread; 60000 is passed as the
                // timeout argument.
                var html = await Task.Run(() => HttpUtil.SendHttpPost(PublicData.Instance.InitData.swtArchivesServerurl + "/archivesSubmitAsync", JsonConvert.SerializeObject(postData), 60000));
                string result = html;
                html = null;
                // An empty reply, a reply without RetCode, or a RetCode other than "200" all leave
                // the result false.
                if (!string.IsNullOrWhiteSpace(result))
                {
                    JObject getresult_jobj = (JObject)JsonConvert.DeserializeObject(result);
                    if (getresult_jobj != null && getresult_jobj.ContainsKey("RetCode"))
                    {
                        if (getresult_jobj["RetCode"].ToString() == "200")
                        {
                            returnBool = true;
                        }
                        else
                        {
                            returnString = "RetCode";
                        }
                    }
                    else
                    {
                        returnString = "提交失败";
                    }
                    getresult_jobj = null;
                }
                else
                {
                    returnString = "提交失败";
                }
                postData = null;
                archiveData = null;
                pdtServer = null;
                colorname = null;
                result = null;
            }
            catch (Exception ex)
            {
                // The exception message is kept as the failure reason and the error is logged; the
                // method then returns false.
                returnString = ex.Message;
                MyDebug.debug("提交存档出错了 ", ex);
            }
            finally
            {
                // Same refresh as in SetCustomerInfo, so the chat page reloads customer data after
                // every archive attempt.
                pForm.Chromium.Browser.GetFrame("chatFrame").ExecuteJavaScript("if (typeof UpdateCustomerInfo == 'function') {UpdateCustomerInfo()}");
            }
            return returnBool;
        }
    }
}
