/*
 * Two handlers take JSON from the page's "MainFrame", await HTTP helpers and report back by
 * running JavaScript in that same frame. visitorarchives fetches a visitor's archive and looks up
 * the visitor type's name and color in the customer type list, then passes them to
 * visitorarchivesCallBack. GetHttpCustomerInfo deserializes edited archive fields, saves name or
 * remark through SetCustomerInfo first when either is given, then updates the archive and shows
 * the outcome in imMsgBox. Each does its reporting in a finally block and then calls
 * GetLastCustomerAsync, so the page still hears back after a caught exception.
 */
using System;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Forms;

using Net.HtmlUI;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using ZalneZo.Properties;
using ZalneZo.Model;

namespace ZalneZo
{
    public partial class GetChat : JSObject
    {
        /// <summary>
        /// param must be a JSON array text: element 0 is the visitor data and element 1 the
        /// operator value sent with the request. The result strings start empty, so the callback
        /// still runs with blanks if parsing or the request throws.
        /// </summary>
        public async void visitorarchives(object param)
        {
            string vdata = "";
            string visitor = "";
            string type = "";
            string color = "";
            string operatortb = "";
            var customerTypeList = PublicData.Instance.InitData.customerTypeList;
            try
            {
                this.pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript("");
                var para2 = JArray.Parse(param.ToString());

                vdata = para2[0].ToString();
                operatortb = para2[1].ToString();

                // 获得访客追溯数据
                string resvisitor =  await HttpGetVisitorArchives(vdata, operatortb);
                visitor = resvisitor;

                resvisitor = null;
                // A "001" response skips type lookup, so "001" itself is sent as visitor with
                // empty type and color.
                if (visitor != "001")
                {
                    var visitordata = new JObject();
                    visitordata = JObject.Parse(visitor);

                    for (int i = 0; i < customerTypeList.Count; i++)
                    {
                        // A non-numeric visitor type throws FormatException, which is caught below
                        // and leaves type and color empty. Indexes of 0 or less never match. For
                        // example, type "2" picks the first list entry whose colorIndex is "2".
                        int colorindex = int.Parse(visitordata[PublicClass.orderdatakey["orderdata-visitortype"]].ToString());
                        if (customerTypeList[i].colorIndex.Equals(colorindex.ToString()) && colorindex > 0)
                        {
                            type = customerTypeList[i].colorName;
                            color = PublicClass.GetVisitorTypeColorByIndex(customerTypeList[i].colorIndex);
                            break;
                        }
                    }
                    visitordata = null;
                }
                para2 = null;
            }
            catch (Exception e)
            {
                MyDebug.debug("获取访客追溯接口异常:", e);
            }
            finally
            {
                var operation = new JObject();
                operation.Add("visitor", visitor);
                operation.Add("type", type);
                operation.Add("color", color);
                // This value comes from PublicData, not from the param array, and it must be a
                // JSON array text for JArray.Parse.
                operation.Add("operatortb", JArray.Parse(PublicData.Instance.operatortb));

                // The quote argument makes JsonConvert.ToString emit a single-quoted, escaped
                // JavaScript string, so the callback gets JSON text rather than an object.
                this.pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("visitorarchivesCallBack(", JsonConvert.ToString(operation?.ToString(), '\''), ");"));
                this.pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript("GetLastCustomerAsync();");
            }
        }

        public async void GetHttpCustomerInfo(object param)
        {
            string para = param.ToString();
            bool savehistorycustomerinfo = false;
            UpdateVisitorArchives_json_input chat_input = new UpdateVisitorArchives_json_input();
            try
            {
                this.pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript("");

                // 更新访客存档
                chat_input = JsonConvert.DeserializeObject<UpdateVisitorArchives_json_input>(para);

                SetCustomerInfoColumn_json_input chat_json_input = new SetCustomerInfoColumn_json_input();
                chat_json_input.cid = (string)chat_input.visitorid;
                chat_json_input.cname = (string)chat_input.name;
                chat_json_input.adminnote = (string)chat_input.remark;
                chat_json_input.vtime = (string)chat_input.vtime;
                // When a name or remark is present, the archive is updated only if SetCustomerInfo
                // succeeds. Otherwise the archive update runs directly.
                if (!String.IsNullOrEmpty(chat_json_input.cname) || !String.IsNullOrEmpty(chat_json_input.adminnote))
                {
                    bool issetcustomerinfo = await this.SetCustomerInfo(chat_json_input);
                    if (issetcustomerinfo)
                    {
                        savehistorycustomerinfo = await this.HttpUpdateVisitorArchives(chat_input);
                    }
                }
                else
                {
                    savehistorycustomerinfo = await this.HttpUpdateVisitorArchives(chat_input);
                }
                chat_json_input = null;
            }
            catch (Exception e)
            {
                MyDebug.debug("开启访客追溯失败", e);
            }
            finally
            {
                // 操作日志
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.DUIHUAJILU, "");
                var operation = new JObject();
                operation.Add("isstatus", (JToken)(savehistorycustomerinfo ? "成功" : "失败"));
                // tag is read only on success, so a null chat_input is never dereferenced here.
                operation.Add("cid", (JToken)(savehistorycustomerinfo ? chat_input.tag : ""));
                this.pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript(string.Concat("imMsgBox(", JsonConvert.ToString(string.Concat("修改结果", operation?.ToString()), '\''), ");"));
                this.pForm.Chromium.Browser.GetFrame("MainFrame").ExecuteJavaScript("GetLastCustomerAsync();");
            }
        }
    }
}
