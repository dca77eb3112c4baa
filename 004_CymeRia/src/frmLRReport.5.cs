/*
 * Bridges the report page running in the embedded Chromium browser and the host form. Some methods
 * build JSON or JavaScript text and push it into the page, either as a return value or by running
 * script in the "btnSaveFilePath" frame or the main frame. Others are V8 handlers that the page
 * calls, which run report-parameter work on a background delegate and marshal page calls back to
 * the UI thread with Invoke. WndProc takes WM_COPYDATA string commands from other processes and
 * turns them into window, progress and sync-finish actions. _sidkind is filled once from
 * PublicClass.chatkinds and is then reused to decide which sensitive-keyword columns the table
 * shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using CymeRia.Code.ReportModel;
using Net.HtmlUI;
using Chromium;
using Chromium.Remote.Event;
using System.Runtime.CompilerServices;
using CymeRia.Code.ReportData;
using CymeRia.Code;
using System.Data.SQLite;

namespace CymeRia
{
    public partial class frmLRReport : HtmlUIForm
    {
        #region  获取整体报告动态列

        #region Json 序列化输出

        #region 获取归集结果Json
        /// <summary>
        /// 获取归集结果Json
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t">时间类型</param>
        /// <param name="coll"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ColligateToJson<T>(Code.ReportModel.TimeType t, List<T> coll)
            where T : Colligate,new()
        {
            // Returns an empty string when t is neither Date nor Hour, so callers get no JSON at
            // all for other time types.
            string strResult = string.Empty;
            if (t == Code.ReportModel.TimeType.Date)
            {
                // The JSON is built by hand: daytime is written as a quoted string, and every
                // metric is written unquoted as a number through ToString.
                List<ColligateDate> erh = coll as List<ColligateDate>;
                strResult = "[";
                foreach (var e in erh)
                {
                    strResult += "{";
                    strResult += "\"daytime\" : \"" + e.daytime.ToString() + "\",";
                    strResult += "\"vc\" : " + e.vc.ToString() + ",";
                    strResult += "\"uv\" : " + e.uv.ToString() + ",";
                    strResult += "\"pv\" : " + e.pv.ToString() + ",";
                    strResult += "\"rc\" : " + e.rc.ToString() + ",";
                    strResult += "\"ic\" : " + e.ic.ToString() + ",";
                    strResult += "\"ec\" : " + e.ec.ToString() + ",";
                    // Each sensitive-keyword count becomes an extra property on the row object,
                    // named by its dictionary key, so rows can carry different sets of columns.
                    if (e.sidkind != null)
                    {
                        foreach (var p in e.sidkind)
                        {
                            strResult += "\"" + p.Key + "\" : " + p.Value.ToString() + ",";
                        }
                    }
                    // Each field is written with a trailing comma, and this trim removes the last
                    // one before the object closes. For example, a row with vc=1 and no sidkind
                    // ends as ..."ec" : 0} rather than "ec" : 0,}.
                    strResult = strResult.TrimEnd(',');
                    strResult += "},";
                }
                // Removes the comma left by the last row. An empty list has nothing to trim and
                // gives "[]".
                strResult = strResult.TrimEnd(',');
                strResult += "]";
            }
            else if (t == Code.ReportModel.TimeType.Hour)
            {
                List<ColligateHour> erh = coll as List<ColligateHour>;
                strResult = "[";

                foreach (var h in erh)
                {
                    strResult += "{";
                    // The hour value is placed inside quotes, like daytime in the Date branch, and
                    // the page receives it as a string.
                    strResult += "\"hour\" : \"" + h.hour + "\",";
                    strResult += "\"vc\" : " + h.vc.ToString() + ",";
                    strResult += "\"uv\" : " + h.uv.ToString() + ",";
                    strResult += "\"pv\" : " + h.pv.ToString() + ",";
                    strResult += "\"rc\" : " + h.rc.ToString() + ",";
                    strResult += "\"ic\" : " + h.ic.ToString() + ",";
                    strResult += "\"ec\" : " + h.ec.ToString() + ",";
                    if (h.sidkind != null)
                    {
                        foreach (var p in h.sidkind)
                        {
                            strResult += "\"" + p.Key + "\" : " + p.Value.ToString() + ",";
                        }
                    }
                    strResult = strResult.TrimEnd(',');
                    strResult += "},";

                }
                strResult = strResult.TrimEnd(',');
                strResult += "]";
            }
            return strResult;
        }
        #endregion

        #region 根据选择的报告类型获取 相应枚举类型

        /// <summary>
        /// 根据选择的报告类型获取 相应枚举类型
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private ReportType GetReportType(string value)
        {
            // Flux is the fallback when no member matches, which covers null, empty and unknown
            // values.
            ReportType rt = ReportType.Flux;
            foreach (ReportType r in Enum.GetValues(typeof(ReportType)))
            {
                int e = (int)r;
                // Matches on the enum's numeric value written as text, not on its name. For
                // example, "2" selects the member whose value is 2, and a name such as "Flux"
                // matches nothing and falls back to the default.
                if (e.ToString() == value)
                {
                    rt = r;
                    break;
                }
            }
            return rt;
        }

        #endregion

        #region 解析敏感关键字
        /// <summary>
        /// 解析敏感关键字
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SidkindFormat()
        {
            try
            {
                // The list is parsed only while empty, so later calls reuse the columns built on
                // the first call.
                if (_sidkind.Count == 0)
                {
                    // chatkinds holds entries separated by '|', each of the form "field,name". For
                    // example, "a, Alpha|b, Beta" gives Field "a" and Name "Alpha", then Field "b"
                    // and Name "Beta".
                    string[] kinds = PublicClass.chatkinds.Split('|');
                    if (!string.IsNullOrWhiteSpace(PublicClass.chatkinds) && kinds.Length > 0)
                    {
                        foreach (string s in kinds)
                        {
                            if (!string.IsNullOrWhiteSpace(s))
                            {
                                string[] ss = s.Split(',');
                                DynamicCol col = new DynamicCol();
                                col.Field = ss[0].Trim();
                                // Only leading spaces are stripped from the name. That matters
                                // because the finally block compares names exactly against the
                                // page's checked list.
                                col.Name = ss[1].TrimStart();
                                _sidkind.Add(col);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An entry without a comma throws on ss[1]. The exception is reported through
                // Result, and columns already added stay in _sidkind.
                Result("前台获取自定义敏感字追加表头出现问题：" + ex.ToString());
            }
            finally
            {
                // The finally block runs even after a parse failure, so column visibility is
                // always synced with whatever _sidkind holds.
                if (string.IsNullOrWhiteSpace(this.Eval("top.GetCheckedSensitiveKeyNames()").ToString()))
                {
                    // When nothing is checked on the page, only the first three columns receive a
                    // call and are shown. The remaining columns are left untouched, not hidden.
                    _sidkind.Take(3).ToList().ForEach(o => DynamicTableColByException(o, true));
                }
                else
                {
                    List<string> cols = this.Eval("top.GetCheckedSensitiveKeyNames()").ToString().Split(',').ToList();
                    // Otherwise each column is shown if its Name appears in the comma-separated
                    // checked list and hidden if not.
                    _sidkind.ForEach(o => { if (cols.Contains(o.Name)) DynamicTableColByException(o, true); else DynamicTableColByException(o, false); } );
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// 打开文件事件处理方法。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FileUpload(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = "添加文件";
            // Cancelling the dialog returns here, and the page receives no callback.
            bool dialogResult = ofd.ShowDialog() == DialogResult.OK;
            if (!dialogResult)
            {
                return;
            }
            // JavaScriptStringEncode escapes backslashes and quotes so the path fits safely inside
            // the single-quoted JS literal below. For example, C:\a\b.txt is sent as C:\\a\\b.txt.
            string filepath = System.Web.HttpUtility.JavaScriptStringEncode(ofd.FileName);
            string fileName = System.Web.HttpUtility.JavaScriptStringEncode(ofd.SafeFileName);
            // The callback runs only when the page contains the "btnSaveFilePath" frame. Without
            // that frame the chosen file is silently dropped.
            if (this.Chromium.Browser.GetFrame("btnSaveFilePath") != null)
            {
                this.Chromium.Browser.GetFrame("btnSaveFilePath").ExecuteJavaScript(string.Format("window.OpenFileOver('{0}','{1}');", filepath, fileName), null, 0);
            }
            ofd.Dispose();
        }

        /// <summary>
        /// 获取关键词的属性
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitSeniorKeywordType(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            // Builds one {"id","para"} object per TempType member: id is the member's numeric
            // value and para is its attribute converted to text.
            foreach (SeniorKeywordData.TempType st in Enum.GetValues(typeof(SeniorKeywordData.TempType)))
            {
                var temptypeatt = SeniorKeywordData.GetCustomAttribute<SeniorKeywordData.TempTypeAttribute>(st);
                // Convert.ToString turns a null attribute into an empty string, so a member
                // without the attribute still produces a valid entry.
                string strPara = Convert.ToString(temptypeatt);
                sb.Append("{" + string.Format(@"""id"" :""{0}"",""para"" : ""{1}""", (int)st, System.Web.HttpUtility.JavaScriptStringEncode(strPara)) + "}" + ",");
            }
            if (sb.Length > 0)
            {
                // Drops the trailing comma from the last entry. If the enum has no members the
                // result is "[]".
                sb.Remove(sb.Length - 1, 1);
            }
            string data = "[" + sb.ToString() + "]";
            if (this.Chromium.Browser.GetFrame("btnSaveFilePath") != null)
            {
                // Assigns the array to a global variable in the frame rather than calling a
                // function, so page code reads it later.
                string strJs = string.Format(@"PartitioningCompetrtion={0};", data);
                this.Chromium.Browser.GetFrame("btnSaveFilePath").ExecuteJavaScript(strJs, null, 0);
            }
        }

        /// <summary>
        /// 绑定参数数据。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindParameterData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The delegate's BeginInvoke runs the work on a thread-pool thread, so the V8 handler
            // returns at once.
            new Action(() =>
            {
                try
                {
                    CreateReportCategoryPara();

                    // The page call is marshalled back to the UI thread with Invoke. If
                    // CreateReportCategoryPara throws, the empty catch discards the exception and
                    // the modal stays open.
                    this.Invoke(new Action(() => MainFT.Eval("window.$App.CloseModel();")));
                }
                catch (Exception)
                {
                }
            }).BeginInvoke(null, null);
        }
        /// <summary>
        /// 获取参数数据。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetParameterData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            new Action(() =>
            {
                try
                {
                    CreateReportCategoryPara();

                    this.Invoke(new Action(() =>
                    {
                        // Unlike BindParameterData, this also starts the page's file upload before
                        // closing the modal.
                        this.Eval("window.appFunc.fileUpload();");

                        this.Eval("window.$App.CloseModel();");
                    }));
                }
                catch (Exception)
                {
                }
            }).BeginInvoke(null, null);
        }
        /// <summary>
        /// 保存参数数据。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveParameterData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Expects exactly two arguments, the chart parameters and the data parameters, in that
            // order.
            if (e.Arguments.Length != 2)
            {
                this.Eval("window.$App.Msg(\"参数个数不正确\");");
                return;
            }
            string strChartPara = e.Arguments[0].ToString(), strDataPara = e.Arguments[1].ToString();
            string[] strPara1 = strChartPara.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Parses comma-separated "key|value" pairs and URL-decodes both parts. Entries that do
            // not split into exactly two parts are skipped, as are empty keys, and for a duplicate
            // key the first value wins. For example, "a%20b|1,c|2,c|3" gives {"a b":"1","c":"2"}.
            Func<string[], Dictionary<string, string>> fuc = (strPara) =>
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                for (int i = 0; i < strPara.Length; i++)
                {
                    string[] strKeyValue = strPara[i].Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strKeyValue.Length != 2)
                        continue;
                    string key = System.Web.HttpUtility.UrlDecode(strKeyValue[0]);
                    string value = System.Web.HttpUtility.UrlDecode(strKeyValue[1]);
                    if (key.Length > 0 && !dic.ContainsKey(key))
                    {
                        dic.Add(key, value);
                    }
                }
                return dic;
            };
            Dictionary<string, string> dicPic1 = fuc(strPara1);

            string[] strPara2 = strDataPara.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            Dictionary<string, string> dicPic2 = fuc(strPara2);
            // Keys 1 and 2 tag the chart and data groups. Newtonsoft serialises this as
            // {"1":{...},"2":{...}}, which is passed straight into the ReloadIframe call.
            Dictionary<int, Dictionary<string, string>> dicPara = new Dictionary<int, Dictionary<string, string>>() { { 1, dicPic1 }, { 2, dicPic2 } };
            new Action(() =>
            {
                // Sends one Result message per group, then reloads the page frame. Both steps run
                // on a background thread.
                dicPara.ForEach(o => Result(string.Format(@"window.$App.Msg(""{0}--{1};"");", o.Key, o.Value.Values.Implode("|"))));
                this.Chromium.Browser.MainFrame.ExecuteJavaScript(string.Format(@"window.ReloadIframe({0});", Newtonsoft.Json.JsonConvert.SerializeObject(dicPara)), null, 0);
            }).BeginInvoke(null, null);
        }

        /// <summary>
        /// 处理其他进程发来的窗体显示、同步进度及同步完成消息。
        /// </summary>
        /// <param name="m"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void WndProc(ref Message m)
        {
            try
            {
                var isCopyData = m.Msg == WM_COPYDATA;
                if (isCopyData)
                {
                    var getStructType = typeof(COPYDATASTRUCT);
                    var d = (COPYDATASTRUCT)m.GetLParam(getStructType);
                    // The string command is read from the COPYDATASTRUCT sent with the message.
                    if (d.lpData == "ShowForm")
                    {
                        // Both branches maximise, so the window ends maximised whatever its
                        // previous state.
                        if (this.WindowState == FormWindowState.Minimized)
                        {
                            this.WindowState = FormWindowState.Maximized;
                        }
                        else
                        {
                            this.WindowState = FormWindowState.Maximized;
                        }
                        this.Activate();
                        this.BringToFront();
                    }
                    else if (d.lpData.StartsWith("Progress"))
                    {
                        //同步进度数据 数据格式 Progress|当前位置|总数|中心名称
                        string[] strPara = d.lpData.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        // The message must split into exactly four non-empty parts. A count that
                        // fails to parse becomes 0 through TryParse. For example,
                        // "Progress|3|10|X" calls RefreshProgressBar(3, 10, "X").
                        if (strPara.Length == 4)
                        {
                            int current, total;
                            int.TryParse(strPara[1], out current);
                            int.TryParse(strPara[2], out total);
                            RefreshProgressBar(current, total, strPara[3]);
                        }
                    }
                    else if (d.lpData == "FinishSync")
                    {
                        FinishSyncLRData();
                    }
                    else if (d.lpData == "CloseForm")
                    {
                        this.Close();
                    }
                }
                // Runs for every message, including handled copy-data commands, so default window
                // processing still takes place. It is skipped only when an earlier step throws.
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                // Any exception is reported through Result instead of propagating out of the
                // message loop.
                Result("窗体解析异常:" + ex.ToString());
            }
        }

        #endregion
    }
}
