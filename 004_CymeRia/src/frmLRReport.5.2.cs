/*
 * Serves as the bridge between the form, the page in its embedded Chromium browser, and other
 * processes that send it WM_COPYDATA messages. Handlers called from page script build JSON text by
 * string concatenation and push it back by running a JavaScript function, either in the
 * "main-iframe" frame or through the form's own ExecuteJavascript. The parameter handlers run
 * PublicClass.ResetParameter or UpdateParameter through a delegate's BeginInvoke and then return
 * to the UI thread with Form.BeginInvoke before reading PublicClass.SourceParameter and
 * LandPageParameter. WndProc decodes each copied payload, switches on its action and updates
 * shared PublicClass fields or calls other members of the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using CymeRia.Code;
using CymeRia.Code.ReportModel;
using Chromium.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CymeRia.Code.ReportData;
using Chromium.Remote.Event;
using Chromium;
using CymeRia.Properties;

namespace CymeRia
{
    public partial class frmLRReport : HtmlUIForm
    {
        #region 客户端与http通信事件监听

        /// <summary>
        /// 文件上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FileUpload(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Only .csv files can be picked; the full path and the bare file name both go through
            // PublicClass.UrlEncode before being placed between the quotes of the BindFileName
            // call, so the page receives them in that encoded form.
            OpenFileDialog ofdSourceFile = new OpenFileDialog();
            ofdSourceFile.Filter = "csv文件（*.csv）|*.csv";
            if (ofdSourceFile.ShowDialog() == DialogResult.OK)
            {
                string sourcePath = PublicClass.UrlEncode(ofdSourceFile.FileName);
                string fileName = PublicClass.UrlEncode(ofdSourceFile.SafeFileName);
                // If the page has no "main-iframe" frame, the chosen file is not reported to the
                // page at all.
                if (Chromium.Browser.GetFrame("main-iframe") != null)
                {
                    Chromium.Browser.GetFrame("main-iframe")
                        .ExecuteJavaScript("BindFileName(\"" + sourcePath + "\", \"" + fileName + "\")");
                }

                ofdSourceFile.Dispose();
            }
        }

        /// <summary>
        /// 绑定词典类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InitSeniorKeywordType(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Builds one {"key","value"} object per TempType member: the key is the member's
            // integer value and the value is the URL-encoded Name of its TempTypeAttribute, e.g.
            // members 0 and 1 give {"data":[{"key":"0",...},{"key":"1",...}]}.
            StringBuilder sb = new StringBuilder();
            foreach (CymeRia.Code.ReportData.SeniorKeywordData.TempType sType
                in Enum.GetValues(typeof(CymeRia.Code.ReportData.SeniorKeywordData.TempType)))
            {
                string sName = SeniorKeywordData.GetCustomAttribute<SeniorKeywordData.TempTypeAttribute>(sType).Name;
                sb.Append("{\"key\":\"" + (int)sType + "\",\"value\":\"" +
                          PublicClass.UrlEncode(sName) + "\"},");
            }
            // Removes the comma left after the last object; the length check keeps an enum with no
            // members from calling Remove with a negative index, giving {"data":[]} instead.
            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            // The JSON is spliced into the script unquoted, so BindSeniorKeywordType receives a
            // JavaScript object rather than a string.
            string jsonData = @"{""data"":[" + sb.ToString() + "]}";

            if (Chromium.Browser.GetFrame("main-iframe") != null)
            {
                Chromium.Browser.GetFrame("main-iframe")
                    .ExecuteJavaScript("BindSeniorKeywordType(" + jsonData + ")");
            }
        }

        /// <summary>
        /// 绑定高级查询参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BindParameterData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // ResetParameter runs on a thread-pool thread so the UI is not held up. The JSON is
            // built later on the UI thread, after the reset has returned. The empty catch only
            // covers the reset and the BeginInvoke call, because the inner lambda runs on the UI
            // thread outside this try.
            new Action(() =>
            {
                try
                {
                    PublicClass.ResetParameter();
                    this.BeginInvoke(new Action(() =>
                    {
                        // Each key and value is URL-encoded and wrapped as
                        // {"key":...,"value":...}; an empty collection gives an empty array, e.g.
                        // {"source":[],"landpage":[...]}.
                        string sSource = string.Join(",", from p in PublicClass.SourceParameter select "{\"key\":\"" + HttpUtility.UrlEncode(p.Key) + "\",\"value\":\"" + HttpUtility.UrlEncode(p.Value) + "\"}");
                        string sLandPage = string.Join(",", from p in PublicClass.LandPageParameter select "{\"key\":\"" + HttpUtility.UrlEncode(p.Key) + "\",\"value\":\"" + HttpUtility.UrlEncode(p.Value) + "\"}");

                        string strPara = "{\"source\":[" + sSource + "],\"landpage\":[" + sLandPage + "]}";

                        if (Chromium.Browser.GetFrame("main-iframe") != null)
                        {
                            Chromium.Browser.GetFrame("main-iframe")
                                .ExecuteJavaScript("InitAdvancedQuery(" + strPara + ")");
                        }

                    }));
                }
                catch (Exception) { }
            }).BeginInvoke(null, null);
        }

        /// <summary>
        /// 获取高级设置参数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetParameterData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Follows the same reset-then-serialize order as BindParameterData, but passes the
            // result to InitSettingData through the form's ExecuteJavascript instead of the
            // main-iframe frame.
            new Action(() =>
            {
                try
                {
                    PublicClass.ResetParameter();
                    this.BeginInvoke(new Action(() =>
                    {
                        string sSource = string.Join(",", from p in PublicClass.SourceParameter select "{\"key\":\"" + HttpUtility.UrlEncode(p.Key) + "\",\"value\":\"" + HttpUtility.UrlEncode(p.Value) + "\"}");
                        string sLandPage = string.Join(",", from p in PublicClass.LandPageParameter select "{\"key\":\"" + HttpUtility.UrlEncode(p.Key) + "\",\"value\":\"" + HttpUtility.UrlEncode(p.Value) + "\"}");
                        string strPara = "{\"source\":[" + sSource + "],\"landpage\":[" + sLandPage + "]}";
                        this.ExecuteJavascript("InitSettingData(" + strPara + ")");
                    }));
                }
                catch (Exception) { }
            }).BeginInvoke(null, null);
        }

        /// <summary>
        /// 保存高级设置参数到数据库
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveParameterData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Page script must pass exactly two arguments, the source list and the landing-page
            // list. Any other count reports code "0" to the page and nothing is saved.
            if (e.Arguments.Length != 2)
            {
                ExecuteJavascript("AlertParaErrorMsg(\"0\")");
                return;
            }
            else
            {
                string pameter1 = e.Arguments[0].ToString();
                string pameter2 = e.Arguments[1].ToString();
                // Each argument holds comma-separated "key|value" entries with both halves
                // URL-encoded, e.g. "a%20b|1,c|2" becomes {"a b":"1","c":"2"}.
                string[] strs1 = pameter1.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                string[] strs2 = pameter2.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                Func<string[], Dictionary<string, string>> fx = (strPara) =>
                {
                    var dicPara = new Dictionary<string, string>();
                    for (int i = 0; i < strPara.Length; i++)
                    {
                        // RemoveEmptyEntries drops empty halves, so "k|" yields one part and is
                        // skipped, just like an entry with extra '|' separators.
                        string[] paraKeyValue = strPara[i].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        if (paraKeyValue.Length != 2)
                        {
                            continue;
                        }
                        else
                        {
                            string paraKey = HttpUtility.UrlDecode(paraKeyValue[0]);
                            string paraValue = HttpUtility.UrlDecode(paraKeyValue[1]);
                            // Keys that decode to empty are dropped; for a repeated key the first
                            // entry is kept and later ones are ignored.
                            if(paraKey.Length > 0 && !dicPara.ContainsKey(paraKey))
                            {
                                dicPara.Add(paraKey, paraValue);
                            }
                        }
                    }
                    return dicPara;
                };
                var dicPara1 = fx(strs1);
                var dicPara2 = fx(strs2);
                // Both sets are keyed by their EnumPointType integer value so that UpdateParameter
                // receives them in a single call.
                var dicPara = new Dictionary<int, Dictionary<string, string>>()
                {
                    { (int)EnumPointType.Source, dicPara1},
                    { (int)EnumPointType.LandPage, dicPara2},
                };
                new Action(() =>
                {
                    try
                    {
                        // The database update runs off the UI thread, and its result is acted on
                        // once control is back on the UI thread.
                        bool bIsSuccess = PublicClass.UpdateParameter(dicPara);
                        this.BeginInvoke(new Action(() =>
                        {
                            // On success the page is told first, then the lists are read back from
                            // PublicClass after the update and pushed to InitAdvancedQuery. On
                            // failure code "1" is reported instead.
                            if (bIsSuccess)
                            {
                                ExecuteJavascript("SaveSettingSuccess()");
                                string sSource = string.Join(",", from p in PublicClass.SourceParameter select "{\"key\":\"" + HttpUtility.UrlEncode(p.Key) + "\",\"value\":\"" + HttpUtility.UrlEncode(p.Value) + "\"}");
                                string sLandPage = string.Join(",", from p in PublicClass.LandPageParameter select "{\"key\":\"" + HttpUtility.UrlEncode(p.Key) + "\",\"value\":\"" + HttpUtility.UrlEncode(p.Value) + "\"}");
                                string strPara = "{\"source\":[" + sSource + "],\"landpage\":[" + sLandPage + "]}";
                                if (Chromium.Browser.GetFrame("main-iframe") != null)
                                {
                                    Chromium.Browser.GetFrame("main-iframe")
                                       .ExecuteJavaScript("InitAdvancedQuery(" + strPara + ")");
                                }
                            }
                            else
                            {
                                ExecuteJavascript("AlertParaErrorMsg(\"1\")");
                            }
                        }));
                    }
                    catch (Exception) { }
                }).BeginInvoke(null, null);
            }
        }

        #endregion

        #region 与C#客户端通信

        /// <summary>
        /// 来源关键词动态列
        /// </summary>
        private void SidkindFormat()
        {
            try
            {
                // _sidkind is filled only while it is empty, so repeated calls add no duplicate
                // columns, while the visibility step in finally runs on every call.
                if (_sidkind.Count == 0)
                {
                    // chatkinds holds '|'-separated "key,urlEncodedName" entries, e.g. "1,A|2,B"
                    // gives columns 1 "A" and 2 "B". An entry without a comma throws at items[1];
                    // the catch logs it and ends the loop, keeping the columns added before it.
                    var chatkinds = PublicClass.chatkinds.Split('|');
                    if (!string.IsNullOrEmpty(PublicClass.chatkinds) && chatkinds.Length > 0)
                    {
                        foreach (var item in chatkinds)
                        {
                            if (string.IsNullOrEmpty(item))
                            {
                                continue;
                            }

                            var items = item.Split(',');
                            CymeRia.Code.ReportModel.DynamicCol sidKind = new Code.ReportModel.DynamicCol();
                            sidKind.ColumnKey = PublicClass.ToInt(items[0]);
                            sidKind.ColumnName = HttpUtility.UrlDecode(items[1]);
                            this._sidkind.Add(sidKind);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("chatkinds format:" + ex.Message);
            }
            finally
            {
                // With no saved DynamicCols, the first three columns are shown and the rest keep
                // their current IsDisplay. Otherwise the setting is a comma-separated list of
                // keys, e.g. "1,3" shows columns 1 and 3 and hides every other one. Because this
                // is in finally, it also runs after a parse failure.
                if (string.IsNullOrEmpty(Settings.Default.DynamicCols))
                {
                    _sidkind.Take(3).ToList().ForEach(o => o.IsDisplay = true);
                }
                else
                {
                    var cols = Settings.Default.DynamicCols.Split(',');
                    _sidkind.ForEach(o =>
                    {
                        if (cols.Contains(o.ColumnKey.ToString()))
                        {
                            o.IsDisplay = true;
                        }
                        else
                        {
                            o.IsDisplay = false;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 接收客户端同步推送过来的消息
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            try
            {
                // Only WM_COPYDATA is inspected here. Every message reaches base.WndProc
                // afterwards unless an exception is thrown first; in that case the catch logs it
                // and base.WndProc is not called for that message.
                if (m.Msg == WM_COPYDATA)//判断是否是非托管代码所发的消息
                {
                    COPYDATASTRUCT mystr = new COPYDATASTRUCT();
                    Type mytype = mystr.GetType();
                    // lpData is unpacked by LrPoint.DeString with the key string, URL-decoded and
                    // parsed. Its "msgtext" field is itself JSON carrying "action" and "text".
                    mystr = (COPYDATASTRUCT)m.GetLParam(mytype);
                    string data = HttpUtility.UrlDecode(LrPoint.DeString(mystr.lpData ?? "", "LR_SECRET_KEY"));
                    JObject jdata = JObject.Parse(data);
                    JObject jdmsg = JObject.Parse(PublicClass.CheckString(jdata["msgtext"]));
                    string action = jdmsg["action"].ToString();
                    string str_text = jdmsg["text"].ToString();
                    string sendid = PublicClass.CheckString(jdata["sendid"]);
                    // Both branches set Maximized, so the window ends up maximized whatever its
                    // previous state, and is then raised and activated.
                    if (action == "getfocus")
                    {
                        if (this.WindowState == System.Windows.Forms.FormWindowState.Minimized)
                            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                        else
                            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
                        this.BringToFront();
                        this.Activate();
                    }
                    else if (action.StartsWith("RefreshProgressBar"))
                    {
                        // Any action that begins with RefreshProgressBar matches. Its text is
                        // unpacked a second time the same way, and its "text" field must split on
                        // '|' into exactly four parts. Parts 1 and 2 become integers (0 if
                        // unparsable), part 3 is the label and part 0 is ignored, e.g.
                        // "x|5|10|busy" calls RefreshProgressBar(5, 10, "busy").
                        string str_0 = HttpUtility.UrlDecode(LrPoint.DeString(str_text, "LR_SECRET_KEY"));
                        JObject jmsg = JObject.Parse(str_0);
                        string[] strParas = PublicClass.CheckString(jmsg["text"]).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        if (strParas.Length == 4)
                        {
                            int i, j;
                            int.TryParse(strParas[1], out i);
                            int.TryParse(strParas[2], out j);
                            RefreshProgressBar(i, j, strParas[3]);
                        }
                    }
                    else if (action == "DownLoadLRDataSuccess")
                    {
                        FinishSyncLRData();
                    }
                    else if (action == "changeClientSetting")
                    {
                        // The client database info is serialized as a one-element JSON array,
                        // URL-encoded, passed through LrPoint.EnString with the same key and sent
                        // with a "Client_Resetting:" prefix. Nothing is sent when no info is
                        // returned.
                        LrClientAccess client = new LrClientAccess();
                        LrClientDb dbclient = client.GetClientDbInfoPath();
                        if (dbclient != null)
                        {
                            List<LrClientDb> ldc = new List<LrClientDb>();
                            ldc.Add(dbclient);
                            string str_client_path = JsonConvert.SerializeObject(ldc);
                            str_client_path = LrPoint.EnString(HttpUtility.UrlEncode(str_client_path), "LR_SECRET_KEY");
                            PublicClass.sendAPPMessages("Client_Resetting:" + str_client_path);
                        }
                    }
                    else if (action == "InitSeniorKeyword")
                    {
                        // Text must hold ten non-empty '|'-separated fields in this fixed order,
                        // with list fields sub-split on '、'. An empty field is dropped and moves
                        // every later field up one place. Missing fields or unparsable numbers and
                        // dates throw, and the outer catch logs them.
                        string[] arrs = str_text.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        int i = 0;
                        PublicClass.Columnkey = arrs[i++];
                        PublicClass.TagColumnkey = arrs[i++];
                        PublicClass.KeyDictionaryCount = int.Parse(arrs[i++]);
                        PublicClass.arrSearchTitileValue = arrs[i++].Split(new char[] { '、' }, StringSplitOptions.RemoveEmptyEntries);
                        PublicClass.arrSid = arrs[i++].Split(new char[] { '、' }, StringSplitOptions.RemoveEmptyEntries);
                        PublicClass.arrterminal = arrs[i++].Split(new char[] { '、' }, StringSplitOptions.RemoveEmptyEntries);
                        PublicClass.Requirement = PublicClass.ToInt(arrs[i++]);
                        PublicClass.arrArea = arrs[i++].Split(new char[] { '、' }, StringSplitOptions.RemoveEmptyEntries);
                        PublicClass.startTime = DateTime.Parse(arrs[i++]);
                        PublicClass.endTime = DateTime.Parse(arrs[i++]);
                    }
                    else if (mystr.lpData.StartsWith("DownLoadBusy"))
                    {
                        // TaskStartSuccess is called from a thread-pool task, and the UI thread
                        // then sleeps for 300 ms before the message goes on to base.WndProc.
                        var task = new System.Threading.Tasks.Task(() =>
                        {
                            this.ExecuteJavascript("TaskStartSuccess()");
                        });
                        task.Start();

                        Thread.Sleep(300);
                    }
                    else if (mystr.lpData == "close")
                    {
                        this.Close();
                    }
                }

                base.WndProc(ref m);
            }
            catch (Exception e)
            {
                MyDeBug.debug("frmLRReport-WndProc:" + e.ToString());
            }
        }
        #endregion
    }
}
