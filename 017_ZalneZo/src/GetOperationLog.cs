/*
 * Exposes two functions to the page's JavaScript inside an embedded Chromium browser: one queries
 * the operation log from a remote bot service, the other writes log rows the page supplies to an
 * Excel file. Each handler reads its input as a JSON string from the first V8 argument. Each
 * reports back by running a JavaScript callback in the frame named "mdbhHiddenFrame" of the owning
 * main form. Neither handler returns a value through the V8 call itself.
 */
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Web;
using System.Windows.Forms;

namespace ZalneZo
{
    /// <summary>
    /// JavaScript object whose registered functions run the handlers below when the page calls
    /// them.
    /// </summary>
    class GetOperationLog : JSObject
    {
        /// <summary>
        /// Holds the owning frmMain as Object, so every callback site casts it back to reach its
        /// Chromium browser.
        /// </summary>
        private Object pForm;
        internal GetOperationLog(frmMain parentForm)
        {
            pForm = parentForm;
            // The registered names are the identifiers the page must call; the two handlers share
            // only pForm.
            this.AddFunction("GetOperationLogData").Execute += new CfrV8HandlerExecuteEventHandler(GetOperationLogData);
            this.AddFunction("ExportLogData").Execute += new CfrV8HandlerExecuteEventHandler(ExportLogData);
        }

        /// <summary>
        /// 获取操作日志数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetOperationLogData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            String errMsg = "";
            JObject jobjStr = new JObject();
            JObject cspara = new JObject();
            JArray tasklist = new JArray();
            string robotKeyxed = "";
            bool isSucees = false;
            try
            {
                // Every key read below must exist in the argument; a missing key makes ToString
                // throw, which lands in the catch path.
                cspara = JObject.Parse(e.Arguments[0].ToString());
                JObject jobj = new JObject();
                // The site id comes from shared application data, not from the page; the remaining
                // fields are copied as strings.
                jobj.Add("siteid", PublicData.Instance.InitData.Siteid);
                jobj.Add("sdate", cspara["sdate"].ToString());
                jobj.Add("edate", cspara["edate"].ToString());
                jobj.Add("type", cspara["type"].ToString());
                jobj.Add("taskName", cspara["taskName"].ToString());
                jobj.Add("taskRange", cspara["taskRange"].ToString());
                jobj.Add("taskProductName", cspara["taskProductName"].ToString());
                jobj.Add("sduijie", cspara["sduijie"].ToString());
                string jobstr = jobj.ToString(Formatting.None);
                // Posts compact JSON with a 30000 ms timeout; an empty string is treated as a
                // failed request.
                string result = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "senditem/task/GetWorkOperationLog",jobstr,30000);
                if ("".Length == result.Length)
                {
                    MyDebug.debug("网络请求异常!");
                    errMsg = "网络请求异常!";
                }
                else
                {
                    JObject resultObj = JObject.Parse(result);
                    // The service's isSucess value must parse as a boolean, otherwise the catch
                    // path runs.
                    if(!bool.Parse(resultObj["isSucess"].ToString()))
                    {
                        MyDebug.debug("数据获取失败!:"+resultObj["errMsg"].ToString());
                        // This one service error is passed on as the code "keyxedEmpty" so the
                        // page can tell it apart; every other failure gets the generic message.
                        if (resultObj["errMsg"].ToString() == "KeyxedEmpty")
                        {
                            errMsg = "keyxedEmpty";
                        }
                        else
                        {
                            errMsg = "获取数据失败!";
                        }
                    }
                    else
                    {
                        // On success the returned Result string is parsed into the task array and
                        // the service's keyxed value is passed through.
                        tasklist = (JArray)JArray.Parse(resultObj["Result"].ToString());
                        robotKeyxed = resultObj["keyxed"].ToString();
                        isSucees = true;
                    }
                }
                // The reply always has these four fields; on failure Result is an empty array and
                // keyxed is empty.
                jobjStr.Add("isSucess", isSucees);
                jobjStr.Add("errMsg",errMsg);
                jobjStr.Add("keyxed",robotKeyxed);
                jobjStr.Add("Result", tasklist);
                var frame = ((frmMain)pForm).Chromium.Browser.GetFrame("mdbhHiddenFrame");
                frame.ExecuteJavaScript("getOperationLogQuerySuccess(" + jobjStr + ")");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                var frame = ((frmMain)pForm).Chromium.Browser.GetFrame("mdbhHiddenFrame");
                // On an exception the callback receives a bare JSON string rather than the
                // four-field object, so the page must handle both shapes.
                frame.ExecuteJavaScript("getOperationLogQuerySuccess(" + JsonConvert.SerializeObject("获取数据异常!") + ")");
            }
        }
        /// <summary>
        /// 导出日志数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ExportLogData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject jobjStr = new JObject();
            bool isSucess = false;
            bool iscancle = false;
            string errMsg = "";
            try
            {
                // The argument must be a JSON array of row objects; any parse error goes straight
                // to the catch below.
                JArray tasklist = (JArray)JArray.Parse(e.Arguments[0].ToString());
                string path = "" ;
                System.Windows.Forms.SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                saveFileDialog1.Filter = "Excel files (*.xlsx)|*.xlsx";
                saveFileDialog1.FileName = "执行任务记录.xlsx";
                // The dialog blocks until the user picks a file or cancels; a cancel leaves path
                // empty and sets iscancle.
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    path = saveFileDialog1.FileName;
                }
                else
                {
                    iscancle = true;
                }
                if (!String.IsNullOrEmpty(path))
                {
                    NPOIHelper npoiHelper = new NPOIHelper();
                    npoiHelper.SaveFile = path;
                    // The header goes in row 0, so data rows start at row 1.
                    string[] title = new string[] { "组名称", "组范围", "计划名称", "执行结果", "执行时间" };
                    for (int i = 0; i < title.Length; i++)
                    {
                        // A failed header cell only records an error message; writing continues
                        // and the export can still report success.
                        try
                        {
                            npoiHelper.WriteToCell("Sheet1", 0, i, title[i].ToString());
                        }
                        catch (Exception)
                        {
                            errMsg = "发送至bot失败，请重试!";
                        }
                    }
                    // id runs alongside i, so item i goes to sheet row i + 1; for example, the
                    // third item (i = 2) is written to row 3.
                    int id = 0;
                    for (int i = 0; i < tasklist.Count; i++)
                    {
                        JObject obj = (JObject)JObject.Parse(tasklist[i].ToString());
                        // Columns 0 to 4 take sdate, taskRange, edate, execResult and execTime in
                        // that order, each URL-decoded first.
                        npoiHelper.WriteToCell("Sheet1", id + 1, 0, HttpUtility.UrlDecode(obj["sdate"].ToString()));
                        npoiHelper.WriteToCell("Sheet1", id + 1, 1, HttpUtility.UrlDecode(obj["taskRange"].ToString()));
                        npoiHelper.WriteToCell("Sheet1", id + 1, 2, HttpUtility.UrlDecode(obj["edate"].ToString()));
                        npoiHelper.WriteToCell("Sheet1", id + 1, 3, HttpUtility.UrlDecode(obj["execResult"].ToString()));
                        npoiHelper.WriteToCell("Sheet1", id + 1, 4, HttpUtility.UrlDecode(obj["execTime"].ToString()));
                        id++;
                    }
                    // The file is written only after all rows are filled, so a throw while writing
                    // rows leaves nothing saved.
                    npoiHelper.SaveAsFile();
                    isSucess = true;
                }
                else
                {
                    // A cancel counts as success, with a message, so the page does not treat it as
                    // an error.
                    if (iscancle)
                    {
                        isSucess = true;
                        errMsg = "操作已取消！";
                    }
                    else
                    {
                        errMsg = "路径无效！";
                    }
                }
            }catch (Exception)
            {
                // This callback fires in addition to the exportFail call below, which still runs
                // after the catch.
                var frame = ((frmMain)pForm).Chromium.Browser.GetFrame("mdbhHiddenFrame");
                frame.ExecuteJavaScript("getOperationLogQuerySuccess(" +  JsonConvert.SerializeObject("提交失败！请重试！") + ")");
                errMsg = "提交失败！请重试！";
            }
            jobjStr.Add("isSucess",isSucess);
            jobjStr.Add("errMsg",errMsg);
            var frame1 = ((frmMain)pForm).Chromium.Browser.GetFrame("mdbhHiddenFrame");
            // exportFail is called on every path, including success, and isSucess tells the page
            // which case occurred.
            frame1.ExecuteJavaScript("OperationLog.exportFail(" + jobjStr + ")");
        }
    }
}
