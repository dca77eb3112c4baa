/*
 * Handles calls from an embedded page. Each public method reads its arguments from args as
 * strings, starting at args[1]; args[0] is never read here. Most methods return JSON of the form
 * {method, data}, where method names the page callback and data is itself a serialized JSON
 * string. The spreadsheet methods use fm.Invoke to show file dialogs on the UI thread and read or
 * write workbooks through NPOIHelper. SysGetLog fetches server logs one month at a time before it
 * searches them locally, the invite-count pair loads and saves one encoded site setting, and the
 * service-center calls only log their failures.
 */
using HistoryRecord.Common.Http;
using NPOIHelper = ObviNor.Common.NPOIHelper;
using ObdaNor;
namespace SyvoNo
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;
    using C1.C1Zip;

    internal partial class FrmJSAPI_Sys
    {
        /// <summary>
        /// Imports a settings spreadsheet for one operator. All the work runs inside fm.Invoke,
        /// which blocks until the delegate ends, so resStr and nase are set inside it before they
        /// are read below. A return inside the delegate only leaves the delegate. Because of that,
        /// a cancelled dialog or a failed check yields success false and nase 0. An exception
        /// thrown in the delegate comes back through Invoke and is caught here, and its message
        /// becomes errormsg.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
       public string SysSetEngineImport(List<string> args, frmMain fm)
        {
            JArray ja = new JArray();
            NPOIHelper poiHelper = new NPOIHelper();
            JObject obj3 = new JObject();
            JObject obj2 = new JObject();
            bool resStr = false;
            int nase = 0;
            string msg = "";
            try
            {
                string foldPath = "";
                fm.Invoke(new System.Action(delegate ()
                {
                    // The two isexist flags record which settings rows the operator already has,
                    // and they decide nase once the insert succeeds. isupdatedbite controls
                    // whether the result script is sent to the page.
                    bool isexistassit = false;
                    bool isexistqatype = false;
                    bool isupdatedbite = false;
                    SQLiteHelper sqlh = SQLiteHelper.CreateSQLiteHelper();
                    OpenFileDialog dlg = new OpenFileDialog();
                    // Multiselect is off, so FileName is the single chosen file. The xlsx entry is
                    // listed first in the filter, which makes it the default type.
                    dlg.Multiselect = false;
                    dlg.Filter = "(*.xlsx)|*.xlsx|(*.xls)|*.xls";
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        foldPath = dlg.FileName;
                        string tipStr = "";
                        power_operInsertResult ins_result = new power_operInsertResult();
                        SortedList<string, string> sl = new SortedList<string, string>();
                        poiHelper = new NPOIHelper();
                        // Row 0 of the imported table is used as the header row. hl maps each
                        // column index to its row-0 text, so IndexOf can find a column by that
                        // text.
                        DataTable dt = NPOIHelper.Import(foldPath);
                        List<string> hl = new List<string>();
                        for(int i = 0; i < dt.Columns.Count; i++)
                        {
                            hl.Add(dt.Rows[0][i].ToString());
                        }
                        // Takes the row-0 value of the column whose row-0 entry is 客服账号. If there
                        // is no such column, or its value is empty, the import stops with a tip
                        // before any database work.
                        string operatorname = hl.IndexOf("客服账号") == -1 ? "" : dt.Rows[0][hl.IndexOf("客服账号")].ToString();
                        if (hl.IndexOf("客服账号") == -1 || string.IsNullOrEmpty(operatorname))
                        {
                            tipStr = "请填写客服账号！";
                            LTip.ShowTipsMessage2(tipStr, 0x7d0);
                            return;
                        }
                        // Single quotes are doubled so the operator name stays inside the SQL
                        // string literals. Every later query reuses operatorSql.
                        string operatorSql = operatorname.Replace("'", "''");
                        // This chain of lookups sets the flags. If the operator already has 智能短语
                        // or 快捷键短语 rows, both flags become true. Otherwise a hit on the
                        // messageassistant lookup sets only isexistassit. Failing that, a
                        // qasupplementtype row sets isexistqatype. With neither, an operator with
                        // 自动带出聚合链接 = yes is refused outright.
                        string query = $" select * from t_operatorsvalue where operatorname='{operatorSql}' and (name='智能短语' or name='快捷键短语')";
                        DataTable operators = sqlh.ExecuteDataTable(query);
                        if(operators.Rows.Count <= 0)
                        {
                            query = $" select * from t_operatorsvalue where operatorname='{operatorSql}' and (name='智能短语' or name='快捷键短语') and name='messageassistant'";
                            DataTable assist = sqlh.ExecuteDataTable(query);
                            if (assist.Rows.Count <= 0)
                            {
                                query = $"select * from t_operatorsvalue where operatorname='{operatorSql}' and name='qasupplementtype'";
                                DataTable qatype = sqlh.ExecuteDataTable(query);
                                if (qatype.Rows.Count <= 0)
                                {
                                    query = $"select * from t_operatorsvalue where name='自动带出聚合链接' and value='yes' and operatorname='{operatorSql}'";
                                    DataTable cdsite = sqlh.ExecuteDataTable(query);
                                    if (cdsite.Rows.Count > 0)
                                    {
                                        tipStr = "已经授权自动带出聚合网店的客服不能导入智能桌面工具配置";
                                        LTip.ShowTipsMessage2(tipStr, 0x7d0);
                                        return;
                                    }
                                }
                                else
                                    isexistqatype = true;
                                
                            }
                            else
                            {
                                isexistassit = true;
                            }
                        }
                        else
                        {
                            isexistassit = true;
                            isexistqatype = true;
                        }

                        //获取KEY
                        string value_login = ConfigurationManager.get_login_key();
                        string key = "";
                        // The key is taken from the stored login JSON only when status is success
                        // and data carries a key. Otherwise key stays empty and is still passed to
                        // the insert.
                        JObject jlogin = JsonConvert.DeserializeObject<JObject>(value_login);
                        if (jlogin != null)
                        {
                            if (jlogin["status"].ToString() == "success")
                            {
                                JObject jdata = JObject.Parse(jlogin["data"].ToString());
                                if (jdata["key"] != null)
                                    key = jdata["key"].ToString();
                            }
                        }
                        // Scans every cell, including row 0. The first empty cell stops the
                        // import, and the tip gives its 1-based position. For example, a blank at
                        // dt.Rows[2][0] is reported as row 3, column 1.
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            for (int j = 0; j < dt.Columns.Count; j++)
                            {
                                if (string.IsNullOrEmpty(dt.Rows[i][j].ToString()))
                                {
                                    tipStr = " 第" + (i + 1) + "行，第" + (j + 1) + "列的数据为空！";
                                    LTip.ShowTipsMessage2(tipStr, 0x7d0);
                                    return;
                                }
                                if (string.IsNullOrEmpty(hl[j]))
                                {
                                    tipStr = " 第" + (i + 1) + "列表头为空！";
                                    LTip.ShowTipsMessage2(tipStr, 0x7d0);
                                    return;
                                }
                            }
                        }
                        // DataProcess receives the table, the operator name and the key. On
                        // success, its out result's assist and qatype flags are combined with the
                        // flags found above to decide nase. A false return shows a failure tip and
                        // leaves success false.
                        if (DataProcess.call_power_operInsert(dt, operatorname, key, out ins_result))
                        {
                            // In the assist branch, nase is 1 when the operator had no earlier
                            // phrase or assistant rows. Otherwise it is 2 only if messageassistant
                            // is yes. When there is no messageassistant row, the first phrase row
                            // decides: 智能短语 = yes queues four settings into sl and gives 2.
                            if (ins_result.assist)
                            {
                                if (!isexistassit)
                                    nase = 1;
                                else
                                {
                                    string assistu = $" select * from t_operatorsvalue where name='messageassistant' and operatorname='{operatorSql}'";
                                    DataView assistd = sqlh.ExecuteDataTable(assistu).DefaultView;
                                    if (assistd.Count > 0)
                                    {
                                        if (assistd[0]["value"].ToString().Trim().ToLower() == "yes")
                                            nase = 2;
                                        else
                                            nase = 1;
                                    }
                                    else
                                    {
                                        query = $" select * from t_operatorsvalue where operatorname='{operatorSql}' and (name='智能短语' or name='快捷键短语')";
                                        DataView operatorsd = sqlh.ExecuteDataTable(query).DefaultView;
                                        if (operatorsd[0]["name"].ToString() == "智能短语" && operatorsd[0]["value"].ToString() == "yes")
                                        {
                                            // SortedList.Add throws on a duplicate key. The four
                                            // keys queued here and the one queued in the qatype
                                            // branch all differ, so both groups can be queued in
                                            // the same run.
                                            sl.Add("改写建议", "no");
                                            sl.Add("快捷键短语的版本", "2020");
                                            sl.Add("快捷键短语", "yes");
                                            sl.Add("messageassistant", "yes");
                                            operatorsd.Dispose();
                                            nase = 2;
                                        }
                                        else
                                            nase = 1;
                                    }
                                    assistd.Dispose();
                                }
                            }

                            // This branch runs after the assist branch and overwrites nase
                            // whenever it assigns. nase becomes 1 if the operator had no such rows
                            // or qasupplementtype is local, and 2 otherwise. With no
                            // qasupplementtype row, 自动带出聚合链接 = yes gives 1; anyone else keeps the
                            // earlier nase and gets 自动补充问题与答案 = local queued. Example:
                            // messageassistant yes gives 2, then qasupplementtype local makes it
                            // 1.
                            if (ins_result.qatype)
                            {
                                if (!isexistqatype)
                                    nase = 1;
                                else
                                {
                                    string qauery = $"select * from t_operatorsvalue where operatorname='{operatorSql}' and name='qasupplementtype'";
                                    DataView qad = sqlh.ExecuteDataTable(qauery).DefaultView;
                                    if (qad.Count > 0)
                                    {
                                        if (qad[0]["value"].ToString().Trim().ToLower() == "local")
                                            nase = 1;
                                        else
                                            nase = 2;
                                    }
                                    else
                                    {
                                        string cdquery = $"select * from t_operatorsvalue where name='自动带出聚合链接' and value='yes' and operatorname='{operatorSql}'";
                                        DataView satad = sqlh.ExecuteDataTable(cdquery).DefaultView;
                                        if (satad.Count > 0)
                                            nase = 1;
                                        else
                                            sl.Add("自动补充问题与答案", "local");
                                    }
                                }
                            }
                        }
                        else
                        {
                            tipStr = "添加失败，请重试，或联系管理员";
                            LTip.ShowTipsMessage2(tipStr, 0x7d0);
                            return;
                        }
                        // All queued settings are written in one statement built by
                        // LTools.updateoperatorvaluexml. Any non-negative affected count is
                        // treated as updated, and when nothing is queued the update is treated as
                        // done.
                        if (sl.Count > 0)
                        {
                            string updatequery = LTools.updateoperatorvaluexml(sl, operatorname, operatorname, operatorname);
                            isupdatedbite = sqlh.ExecuteNonQuery(updatequery) >= 0 ? true : false;
                        }
                        else
                        {
                            isupdatedbite = true;
                        }
                        if (isupdatedbite)
                        {
                            // Lines from the querysucceed resource are joined, each preceded by
                            // <br />, and placed into the page's div element by a script run
                            // through LTools.InvokeScript.
                            IList<string> ilContent = LTools.parseHTML("addwizard.resources/querysucceed.txt");
                            string ils = "";
                            for (int i = 0; i < ilContent.Count; i++)
                            {
                                ils = ils + "<br />" + ilContent[i];
                            }
                            StringBuilder sb_html = new StringBuilder();
                            sb_html.Append("<script>");
                            sb_html.Append("document.getElementById(\"div\").innerHTML=\"" + ils + " \"");
                            sb_html.Append(";");
                            sb_html.Append(" $(\".wizardimport .ios-switch .ios-switch-text .ios-switch-txt\").text('保存' + \"(\" + okcount + \") \"); } ");
                            sb_html.Append("</script>");
                            LTools.InvokeScript(fm, sb_html.ToString());
                        }
                        // Success is reported whenever the insert succeeded. If the settings
                        // update did not succeed, only the page script is skipped.
                        resStr = true;
                    }
                }));
            }
            catch (Exception exception)
            {
                msg = exception.Message;
                MyDeBug.debug("FrmJSAPI_Sys-SysSetEngine:" + exception.ToString());
            }
            obj2.Add("success", resStr);
            obj2.Add("errormsg", msg);
            // nase stays 0 on every path that stops before the insert result is checked.
            obj2.Add("nase", nase);
            obj3.Add("method", "SysSetEngineImportCallBack");
            obj3.Add("data", JsonConvert.SerializeObject(obj2));
            return JsonConvert.SerializeObject(obj3);
        }
        /// <summary>
        /// Writes a one-row template: each element of the array in args[1] becomes a header cell in
        /// row 0 of sheet1, in array order. args[1] is parsed before the try block, so malformed
        /// JSON throws to the caller instead of being reported. A save error is only logged by the
        /// inner catch, so a cancelled dialog and a failed save both return code 1 with an empty
        /// errormsg.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
       public string SysSetEngineExport(List<string> args, frmMain fm)
        {
            JArray ja = JArray.Parse(args[1]);
            NPOIHelper poiHelper = new NPOIHelper();
            JObject obj3 = new JObject();
            JObject obj2 = new JObject();
            int code = 1;
            string msg = "";
            try
            {
                string foldPath = "";
                fm.Invoke(new System.Action(delegate ()
                {
                    FileDialog dlg = new SaveFileDialog();
                    dlg.Title = "导出智能桌面工具配置表";
                    dlg.FileName = "新导入表格";
                    dlg.Filter = "(*.xlsx)|*.xlsx|(*.xls)|*.xls";
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        foldPath = dlg.FileName;
                        poiHelper.SaveFile = foldPath;
                        for (int j = 0; j < ja.Count; j++)
                        {
                            poiHelper.WriteToCell("sheet1", 0, j, ja[j].ToString());
                        }
                        try
                        {
                            poiHelper.SaveAsFile();
                            code = 0;
                        }
                        catch (Exception e)
                        {
                            MyDeBug.debug("智能桌面工具配置导出：" + e.ToString());
                        }
                    }
                }));
            }
            catch (Exception exception)
            {
                msg = exception.Message;
                MyDeBug.debug("FrmJSAPI_Sys-SysSetEngine:" + exception.ToString());
            }
            // This reply uses a numeric code, 0 for saved and 1 otherwise, instead of the success
            // flag the other exports send.
            obj2.Add("code", code);
            obj2.Add("errormsg", msg);
            obj3.Add("method", "SysSetEngineExportCallBack");
            obj3.Add("data", JsonConvert.SerializeObject(obj2));
            return JsonConvert.SerializeObject(obj3);
        }
        /// <summary>
        /// Downloads logs for every calendar month from dtBegin through dtEnd in args[1], sending
        /// one POST per month and storing each month through Log. It then answers with
        /// Log.SearchLocal over the same range. Any failed month returns at once with success
        /// "false" as a string, and months fetched before it stay stored. After an exception, obj4
        /// is still the empty object, so data is {}.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
       public string SysGetLog(List<string> args)
        {
            JObject obj2 = new JObject();
            JObject obj3 = new JObject();
            JArray array1 = new JArray();
            JObject obj4 = new JObject();
            Log log = new Log();
            string msg = "";
            string sitenoc = string.Empty;
            // sitenoc is the site id with its first three characters removed. An empty SITEID
            // leaves it empty.
            if ((string)LRPara.SITEID != "") sitenoc = ((string)LRPara.SITEID).Remove(0, 3);
            StreamReader strData = null;
            // logAct is never reassigned, so every request is tagged oact and always carries the
            // two extra tick lines.
            string logAct = "oact";
            try
            {
                JObject postData = JObject.Parse(args[1].ToString());
                DateTime strTime = CheckData.Check_DateTime(postData["dtBegin"].ToString());
                DateTime endTime = CheckData.Check_DateTime(postData["dtEnd"].ToString());
                // If either date comes back as DateTime.MinValue, the call ends with success false
                // before any request is sent.
                if (strTime == DateTime.MinValue || endTime == DateTime.MinValue)
                {
                    obj4.Add("success", "false");
                    obj2.Add("method", "GetUse_logCallBack");
                    obj2.Add("data", JsonConvert.SerializeObject(obj4));
                    return JsonConvert.SerializeObject(obj2);
                }
                string responseHeader = null;
                // Each pass first moves strTime to the 1st of its month, so each request covers
                // one month. The second clause lets the first pass run when dtBegin falls after
                // dtEnd within the same month. Example: a range from the 15th of one month to the
                // 10th of the month two later gives three passes, one on the 1st of each month.
                // The 1st of the following month fails both tests and ends the loop.
                for (; strTime <= endTime || ((strTime.Year == endTime.Year) && (strTime.Month <= endTime.Month)); strTime = strTime.AddMonths(1))
                {
                    strTime = new DateTime(strTime.Year, strTime.Month, 1);
                    wwHttp http = null;
                    if (http == null)
                    {
                        http = new wwHttp();
                        http.Timeout = 180;
                        http.PostMode = 2;
                        http.KeepAlive = true;
                    }
                    else
                    {
                        http.AddPostKey("RESET", "");
                    }
                    // The payload is built line by line in memory: the encrypted site id, the
                    // encrypted month-start ticks, the action, two values from Log.GetDownTicks,
                    // and the serial number. It is flushed before ZipClass compresses it into
                    // msZip, which is attached as post field d.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        using (StreamWriter sw = new StreamWriter(ms))
                        {
                            sw.WriteLine(LRPoint.Encrypt(sitenoc, SystemPara.EncryptKey));
                            sw.WriteLine(LRPoint.Encrypt(strTime.Ticks.ToString(), SystemPara.EncryptKey));
                            sw.WriteLine(logAct);
                            // A null from GetDownTicks ends the whole call with success false.
                            // Only indexes 6 and 5 are sent, in that order.
                            object[] ticks = Log.GetDownTicks(strTime);
                            if (ticks == null)
                            {
                                obj4.Add("success", "false");
                                obj2.Add("method", "GetUse_logCallBack");
                                obj2.Add("data", JsonConvert.SerializeObject(obj4));
                                return JsonConvert.SerializeObject(obj2);
                            }
                            if (logAct == "oact")
                            {
                                sw.WriteLine(ticks[6]);
                                sw.WriteLine(ticks[5]);
                            }
                            sw.WriteLine(LRPara.SN);
                            sw.Flush();
                            MemoryStream msZip = new MemoryStream();
                            ZipClass.CompressStream(ms, msZip);
                            http.AddPostZipFile("d", msZip);
                        }
                    }
                    string postUrl = LRPara.SWT_SERVER_HOST + "oc/LoadActList1.aspx";
                    // The response body stream is kept in strData so the finally block can close
                    // it.
                    strData = http.GetUrlStream(postUrl + CommonClass.CdnQuery());
                    if (http.Error)
                    {
                        obj4.Add("success", "false");
                        obj2.Add("method", "GetUse_logCallBack");
                        obj2.Add("data", JsonConvert.SerializeObject(obj4));
                        return JsonConvert.SerializeObject(obj2);
                    }
                    // The r header carries the outcome. A value ending in " ok" or " finished"
                    // means the body holds log data. Any other value, or a missing header, ends
                    // the call with success false.
                    responseHeader = http.Headers["r"];
                    if (string.IsNullOrEmpty(responseHeader))
                    {
                        obj4.Add("success", "false");
                        obj2.Add("method", "GetUse_logCallBack");
                        obj2.Add("data", JsonConvert.SerializeObject(obj4));
                        return JsonConvert.SerializeObject(obj2);
                    }
                    if (responseHeader.EndsWith(" ok") || responseHeader.EndsWith(" finished"))
                    {
                        // jieya_Stream turns the body into a MemoryStream, and an empty result is
                        // skipped without error. Only the exact value "oact ok" advances the
                        // stored tick for this month, using header l as an int and d as a long. A
                        // finished reply therefore saves data but leaves the tick unchanged.
                        MemoryStream memoryStream = http.jieya_Stream(strData, false);
                        if (memoryStream.Length > 0)
                        {
                            Log.savelogin(memoryStream);
                            if (responseHeader == "oact ok")
                            {
                                Log.updatelogintick(strTime, CheckData.Check_Int(http.Headers["l"]), CheckData.Check_Long(http.Headers["d"]));
                            }
                        }
                    }
                    else
                    {
                        obj4.Add("success", "false");
                        obj2.Add("method", "GetUse_logCallBack");
                        obj2.Add("data", JsonConvert.SerializeObject(obj4));
                        return JsonConvert.SerializeObject(obj2);
                    }
                }
                // The dates are read again from postData because the loop has advanced strTime.
                // type, operatorname and loginip are passed as given, and a missing key throws
                // into the catch.
                DateTime dtBegin = CheckData.Check_DateTime(postData["dtBegin"].ToString());
                DateTime dtEnd = CheckData.Check_DateTime(postData["dtEnd"].ToString());
                obj4 = Log.SearchLocal(dtBegin, dtEnd, postData["type"].ToString(), postData["operatorname"].ToString(), postData["loginip"].ToString());
            }
            catch (Exception e)
            {
                msg = e.Message;
                MyDeBug.debug("FrmJSAPI_Sys-SysGetLog:" + e.ToString());
            }
            finally
            {
                if (strData != null)
                {
                    strData.Close();
                }
            }
            obj2.Add("method", "GetUse_logCallBack");
            obj2.Add("data", JsonConvert.SerializeObject(obj4));
            return JsonConvert.SerializeObject(obj2);
        }
        /// <summary>
        /// Exports operation log rows. args[1] holds an array of JSON objects, args[2] the header
        /// texts, and args[5] the suggested file name. Only the dialog runs on the UI thread; the
        /// sheet is filled and saved afterwards on the calling thread. An empty foldPath after
        /// Invoke means the dialog was cancelled. The argument reads sit before the try block, so
        /// missing or malformed arguments throw to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
       public string SysLogExport(List<string> args, frmMain fm)
        {
            JArray ja = JArray.Parse(args[1]);
            JArray redata = JArray.Parse(args[2]);

            NPOIHelper poiHelper = new NPOIHelper();
            JObject obj2 = new JObject();
            JObject obj3 = new JObject();
            bool sucoss = false;
            string msg = "";
            string strStrTime = "";
            string strEndTime = "";
            strStrTime = args[3];
            strEndTime = args[4];
            string xslname = args[5];
            try
            {
                string foldPath = "";
                fm.Invoke(new System.Action(delegate ()
                {
                    FileDialog dlg = new SaveFileDialog();
                    dlg.Title = "导出操作日志";
                    dlg.FileName = xslname;
                    dlg.Filter = "(*.xlsx)|*.xlsx|(*.xls)|*.xls";
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        foldPath = dlg.FileName;
                    }
                }));
                if (!string.IsNullOrEmpty(foldPath))
                {
                    poiHelper.SaveFile = foldPath;
                    // i is the column index. The header texts go into row 0 in array order.
                    int i = 0;
                    //标题行
                    for (int j = 0; j < redata.Count; j++)
                    {
                        poiHelper.WriteToCell("sheet1", 0, i, redata[j].ToString());
                        i++;
                    }
                    //数据写入
                    for (int x = 0; x < ja.Count; x++)
                    {
                        i = 0;
                        JObject obj = JObject.Parse(ja[x].ToString());    //给动态对象赋值
                        // Cells follow the object's property order and are not matched to header
                        // names, so column k holds the k-th property. Element x of ja lands on
                        // sheet row x + 1, below the header. For example, {a:1,b:2} as element 1
                        // fills row 2, columns 0 and 1.
                        foreach (var it in obj)
                        {
                            poiHelper.WriteToCell("sheet1", x + 1, i, it.Value.ToString());
                            i++;
                        }
                    }
                    poiHelper.SetDefaultColumnWidth("sheet1", 17);
                    // A save error is only logged, so success stays false with an empty errormsg.
                    // errormsg is filled only by exceptions that reach the outer catch.
                    try
                    {
                        poiHelper.SaveAsFile();
                        sucoss = true;
                    }
                    catch (Exception e)
                    {
                        MyDeBug.debug("操作日志导出：" + e.ToString());
                    }
                }
            }
            catch (Exception exception)
            {
                msg = exception.Message;
                MyDeBug.debug("FrmJSAPI_Sys-SysSetEngine:" + exception.ToString());
            }
            
            obj3.Add("success", sucoss);
            obj3.Add("errormsg", msg);
            obj2.Add("method", "SysLogExportCallBack");
            obj2.Add("data", JsonConvert.SerializeObject(obj3));
            return JsonConvert.SerializeObject(obj2);
        }
        /// <summary>
        /// 操作日志导出
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysLogExports(List<string> args, frmMain fm)
        {
            // Writes each element of args[1] as text into column 0 of its own row, starting at row
            // 0, with no header row. i is reset before every write, so only the first column is
            // used. The reply uses the same SysLogExportCallBack name as SysLogExport.
            JArray ja = JArray.Parse(args[1]);
            NPOIHelper poiHelper = new NPOIHelper();
            JObject obj2 = new JObject();
            JObject obj3 = new JObject();
            bool sucoss = false;
            string msg = "";
            try
            {
                string foldPath = "";
                fm.Invoke(new System.Action(delegate ()
               {
                   FileDialog dlg = new SaveFileDialog();
                   dlg.Title = "导出操作日志";
                   dlg.FileName = "操作日志";
                   dlg.Filter = "(*.xlsx)|*.xlsx|(*.xls)|*.xls";
                   if (dlg.ShowDialog() == DialogResult.OK)
                   {
                       foldPath = dlg.FileName;
                   }
               }));
                if (!string.IsNullOrEmpty(foldPath))
                {
                    poiHelper.SaveFile = foldPath;
                    int i = 0;
                    for (int x = 0; x < ja.Count; x++)
                    {
                        i = 0;
                        poiHelper.WriteToCell("sheet1", x, i, ja[x].ToString());
                        i++;
                    }
                    poiHelper.SetDefaultColumnWidth("sheet1", 17);
                    try
                    {
                        poiHelper.SaveAsFile();
                        sucoss = true;
                    }
                    catch (Exception e)
                    {
                        MyDeBug.debug("操作日志导出：" + e.ToString());
                    }
                }

            }
            catch (Exception exception)
            {
                msg = exception.Message;
                MyDeBug.debug("FrmJSAPI_Sys-SysSetEngine:" + exception.ToString());
            }
            obj3.Add("success", sucoss);
            obj3.Add("errormsg", msg);
            obj2.Add("method", "SysLogExportCallBack");
            obj2.Add("data", JsonConvert.SerializeObject(obj3));
            return JsonConvert.SerializeObject(obj2);
        }
        /// <summary>
        /// Exports login log rows the same way as SysLogExport, but spreads them over sheets named
        /// sheet1, sheet2 and so on, each with the header row from args[2]. Here the argument
        /// parsing is inside the try block, so bad input is reported in errormsg instead of being
        /// thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
       public string SysGetLogdengluExport(List<string> args, frmMain fm)
        {
            NPOIHelper poiHelper = new NPOIHelper();
            JObject obj2 = new JObject();
            JObject obj3 = new JObject();
            bool sucoss = false;
            string msg = "";
            string strStrTime = "";
            string strEndTime = "";
            try
            {
                JArray ja = JArray.Parse(args[1]);
                JArray redata = JArray.Parse(args[2]);
                strStrTime = args[3];
                strEndTime = args[4];
                string foldPath = "";
                fm.Invoke(new System.Action(delegate ()
                {
                    FileDialog dlg = new SaveFileDialog();
                    dlg.Title = "导出登录日志";
                    dlg.FileName = "登录日志";
                    dlg.Filter = "(*.xlsx)|*.xlsx|(*.xls)|*.xls";
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        foldPath = dlg.FileName;
                    }
                }));
                if (!string.IsNullOrEmpty(foldPath))
                {
                    poiHelper.SaveFile = foldPath;

                    // sum is the sheet number used in every sheet name. It starts at 1 and only
                    // grows.
                    int sum = 1;
                    int i = 0;
                    int x = 0;
                    for (int j = 0; j < redata.Count; j++)
                    {
                        poiHelper.WriteToCell("sheet" + sum.ToString(), 0, i, redata[j].ToString());
                        i++;
                    }
                    //数据写入
                    for (int y = 0; y < ja.Count; y++)
                    {
                        // x counts data rows on the current sheet. When it reaches 59999, the next
                        // sheet is started with its own header and x restarts at 0, so each sheet
                        // holds 59999 data rows below its header. Example: 130000 rows put 59999
                        // rows on each of sheet1 and sheet2 and the last 10002 on sheet3.
                        if (x % 59999 == 0 && x != 0)
                        {
                            sum++;
                            int z = 0;
                            x = 0;
                            for (int j = 0; j < redata.Count; j++)
                            {
                                poiHelper.WriteToCell("sheet" + sum.ToString(), 0, z, redata[j].ToString());
                                z++;
                            }

                        }
                        i = 0;
                        JObject obj = JObject.Parse(ja[y].ToString());    //给动态对象赋值
                        foreach (var it in obj)
                        {
                            poiHelper.WriteToCell("sheet" + sum.ToString(), x + 1, i, it.Value.ToString());
                            i++;
                        }
                        x++;
                        // The width is set on the current sheet once per row. With an empty ja it
                        // is never set, and sheet1 holds only the header.
                        poiHelper.SetDefaultColumnWidth("sheet" + sum.ToString(), 17);
                    }
                    try
                    {
                        poiHelper.SaveAsFile();
                        sucoss = true;
                    }
                    catch (Exception e)
                    {
                        MyDeBug.debug("操作日志导出：" + e.ToString());
                    }
                }
            }
            catch (Exception exception)
            {
                msg = exception.Message;
                MyDeBug.debug("FrmJSAPI_Sys-SysSetEngine:" + exception.ToString());
            }

            obj3.Add("success", sucoss);
            obj3.Add("errormsg", msg);
            obj2.Add("method", "SysLogExportCallBack");
            obj2.Add("data", JsonConvert.SerializeObject(obj3));
            return JsonConvert.SerializeObject(obj2);
        }
        /// <summary>
        /// Loads the invite counts stored in one site setting and pairs them with the locally known
        /// operators. The request uses act=load and posts the setting key with an empty value. The
        /// reply's r header must be "load ok", and the setting itself comes back in a response
        /// header of the same name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
       public string SysGetInviteCount(List<string> args)
        {
            JObject obj = new JObject();
            JObject tempObj = new JObject();
            JObject invitcount = new JObject();
            string success = "false";
            string errormsg = "";
            string sitenoc = string.Empty;
            if ((string)LRPara.SITEID != "") sitenoc = ((string)LRPara.SITEID).Remove(0, 3);
            string sitetemp = "opm_operatorinvitecount_share";
            try
            {
                wwHttp Http = new wwHttp();
                Http.PostMode = 2;
                Http.KeepAlive = true;
                Http.AddPostKey("sn", LRPara.SN);
                Http.AddPostKey(sitetemp, "");
                string poststr = LRPara.SWT_SERVER_HOST + "oc/SiteSetting.aspx"+CommonClass.CdnQuery()+"siteid=" + sitenoc + "&act=load";
                Http.GetUrl(poststr);

                if (Http.Error == true)
                {
                    errormsg = Http.ErrorMsg;
                }
                else
                {
                    string responseHeader = Http.Headers["r"];
                    if (responseHeader == "load ok")
                    {
                        string nvqi = "";
                        // The header is found by an exact, case-sensitive match over AllKeys and
                        // URL-decoded once. If it is absent, nvqi stays empty and every operator
                        // gets zeros.
                        foreach (string key in Http.Headers.AllKeys)
                        {
                            if (sitetemp.Equals(key))
                            {
                                nvqi = System.Web.HttpUtility.UrlDecode(Http.Headers[key]);
                                break;
                            }
                        }
                        // The lookup runs only when LRPara.OPERATORS is non-empty. Otherwise
                        // success stays false with a fixed message.
                        if (!string.IsNullOrEmpty(LRPara.OPERATORS))
                        {
                            // The decoded text is a comma list of space-separated entries: an
                            // encoded name, the yq count and an optional dh count. For example, "n
                            // 3 1" stores n → "3,1" and "m 2" stores m → "2". Entries with a
                            // single part are dropped, and parts beyond the third are ignored.
                            // Names are URL-decoded again per entry. A repeated name makes
                            // Hashtable.Add throw, and the exception text becomes errormsg.
                            string[] sArray = nvqi.Split(',');
                            Hashtable namestable = new Hashtable();
                            foreach (string i in sArray)
                            {
                                string[] j = i.Split(new char[] { ' ' },StringSplitOptions.RemoveEmptyEntries);
                                if (j.Length > 1)
                                {
                                    if (j.Length > 2)
                                    {
                                        namestable.Add(System.Web.HttpUtility.UrlDecode(j[0]), j[1] + "," + j[2]);
                                    }
                                    else
                                    {
                                        namestable.Add(System.Web.HttpUtility.UrlDecode(j[0]), j[1]);
                                    }
                                }
                            }
                            // Each operator row gets an entry keyed by its name, with yq and dh as
                            // strings. dh falls back to "0" when only yq was stored, and names
                            // that were not found get "0" for both. If GetOperators returns
                            // nothing, success is still true with an empty invitcount.
                            SettingsManage setting2 = new SettingsManage();
                            OperatorsDS_Ext OperatorsExt = null;
                            OperatorsExt = setting2.GetOperators();
                            if (OperatorsExt != null && OperatorsExt.Operators != null)
                            {
                                DataRow[] Operators = OperatorsExt.Operators.Select("");
                                foreach (DataRow Row in Operators)
                                {
                                    JObject tempobject = new JObject();
                                    //获取姓名
                                    string name = Row["name"].ToString();
                                    tempobject.Add("name", name);
                                    //通过姓名匹配 名称是否一致 如果一致 数据库存在 获取不同的 value值
                                    if (namestable.ContainsKey(name))
                                    {
                                        string valuetemp = namestable[name].ToString();
                                        string[] value = valuetemp.Split(',');
                                        if (value.Length > 1)
                                        {
                                            tempobject.Add("yq", value[0]);
                                            tempobject.Add("dh", value[1]);
                                        }
                                        else
                                        {
                                            tempobject.Add("yq", value[0]);
                                            tempobject.Add("dh", "0");
                                        }
                                    }
                                    else
                                    {
                                        tempobject.Add("yq", "0");
                                        tempobject.Add("dh", "0");
                                    }
                                    // JObject.Add throws on a repeated key, so two operator rows
                                    // with the same name end in the catch.
                                    invitcount.Add(name, tempobject);
                                }
                            }
                            success = "true";
                        }
                        else
                        {
                            errormsg = "没有获取到数据";
                        }
                    }
                    else
                    {
                        // Any other r value is passed back to the page as errormsg.
                        errormsg = responseHeader;
                    }
                }
            }
            catch (Exception e)
            {
                errormsg = e.ToString();
                MyDeBug.debug("FrmJSAPI_Sys-SysGetInviteCount:" + e.ToString());
            }
            tempObj.Add("success", success);
            tempObj.Add("errormsg", errormsg);
            tempObj.Add("invitcount", invitcount);
            obj.Add("method", "SysGetInviteCountCallBack");
            obj.Add("data", JsonConvert.SerializeObject(tempObj));
            return JsonConvert.SerializeObject(obj);

        }
        /// <summary>
        /// Asks the service center to remove the operator named in args[1]. It posts {"RemoveName":
        /// ...} as compact JSON, with the site, serial number and current user in the query string.
        /// A reply code other than "0" picks a message, mapping "no site" to a fixed text, but that
        /// message and any exception only go to the debug log. The only return is null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToServiceCenterrRemoveData(List<string> args)
        {
            string rtr = "";
            JObject returnJobj = new JObject();
            try
            {
                returnJobj.Add("RemoveName", args[1].ToString());
                string postData = returnJobj.ToString(Formatting.None);
                string PostRes = HttpUtil.SendHttpPost(SystemPara.ServiceCenter_URL + "api/Operators.ashx" + CommonClass.CdnQuery() + "siteid=" + LRPara.SITEID + " &act=Remove&sn=" + LRPara.SN + "&oname=" + LRPara.USERID, postData, false);
                if (PostRes.Length == 0)
                {
                    rtr = "服务中心server error，请联系客服。";
                }
                else
                {
                    // The reply is URL-decoded before parsing. A reply that is not JSON, or lacks
                    // code or info, throws into the catch and is only logged.
                    PostRes = System.Web.HttpUtility.UrlDecode(PostRes);
                    JObject obj3 = JObject.Parse(PostRes);
                    if (obj3["code"].ToString() != "0")
                    {
                        if (obj3["info"].ToString() == "no site")
                        {
                            rtr = "服务中心暂无授权，请联系客服开通授权。";
                        }
                        else
                        {
                            rtr = obj3["info"].ToString();
                        }
                        MyDeBug.debug("服务中心删除客服异常" + rtr);
                    }
                }
            }
            catch (Exception e)
            {
                MyDeBug.debug("服务中心删除客服异常" + e.ToString());
            }
            return null;
        }
        /// <summary>
        /// Performs the same exchange as the remove call, except that args[1] must itself be a JSON
        /// object. It is re-serialized without indentation and sent with act=ChangeName. Failures
        /// are logged under a different prefix, and the result is again null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string ToServiceCenterEditData(List<string> args)
        {
            string rtr = "";
            JObject returnJobj = new JObject();
            try
            {
                returnJobj = JObject.Parse(args[1].ToString());
                string postData = returnJobj.ToString(Formatting.None);
                string PostRes = HttpUtil.SendHttpPost(SystemPara.ServiceCenter_URL + "api/Operators.ashx" + CommonClass.CdnQuery() + "siteid=" + LRPara.SITEID + " &act=ChangeName&sn=" + LRPara.SN + "&oname=" + LRPara.USERID, postData, false);
                if (PostRes.Length == 0)
                {
                    rtr = "服务中心server error，请联系客服。";
                }
                else
                {
                    PostRes = System.Web.HttpUtility.UrlDecode(PostRes);
                    JObject obj3 = JObject.Parse(PostRes);
                    if (obj3["code"].ToString() != "0")
                    {
                        if (obj3["info"].ToString() == "no site")
                        {
                            rtr = "服务中心暂无授权，请联系客服开通授权。";
                        }
                        else
                        {
                            rtr = obj3["info"].ToString();
                        }
                        MyDeBug.debug("服务中心修改客服异常" + rtr);
                    }
                }
            }
            catch (Exception e)
            {
                MyDeBug.debug("服务中心修改客服异常" + e.ToString());
            }
            return null;
        }
        /// <summary>
        /// Saves invite counts in the format SysGetInviteCount reads back. args[1] holds an
        /// invitcount object whose values each carry name, yq and dh. Each value becomes
        /// "encodedName yq dh", and the entries are joined with commas; for example, two entries
        /// give "n1 3 1,n2 0 0". Names are URL-encoded here and decoded again per entry on load.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysSetInviteCount(List<string> args)
        {
            JObject obj = new JObject();
            JObject tempObj = new JObject();
            string success = "false";
            string errormsg = "";
             string sitenoc = string.Empty;
            try
            {
                JObject invitcount = JObject.Parse(args[1]);
                JObject userinvitcount = JObject.Parse(invitcount["invitcount"].ToString());
                if ((string)LRPara.SITEID != "") sitenoc = ((string)LRPara.SITEID).Remove(0, 3);
                StringBuilder sb = new StringBuilder();
                Char a = ' ';
                foreach (var it in userinvitcount)
                {
                    // A value missing name, yq or dh throws, and the full exception text is
                    // returned as errormsg.
                    sb.Append((System.Web.HttpUtility.UrlEncode(it.Value["name"].ToString()) + a + it.Value["yq"].ToString() + a + it.Value["dh"].ToString()));
                    sb.Append(",");
                }
                // TrimEnd drops the final comma, and an empty invitcount object posts an empty
                // string.
                string nvqi = sb.ToString().TrimEnd(',');
                wwHttp Http = new wwHttp();
                Http.PostMode = 2;
                Http.KeepAlive = true;
                Http.AddPostKey("sn", LRPara.SN);
                Http.AddPostKey("opm_operatorinvitecount_share", nvqi);
                // The save goes to the same SiteSetting page as the load, with act=save. Only an r
                // header of exactly "ok" counts as success, and any other reply gets a fixed retry
                // message.
                string poststr = LRPara.SWT_SERVER_HOST + "oc/SiteSetting.aspx"+CommonClass.CdnQuery()+"siteid=" + sitenoc + "&act=save";
                Http.GetUrl(poststr);

                if (Http.Error == true)
                {
                    errormsg = Http.ErrorMsg;
                }
                else
                {
                    string responseHeader = Http.Headers["r"];
                    if (responseHeader == "ok")
                    {
                        success = "true";
                    }
                    else
                    {
                        errormsg = "操作失败，请重试。如果多次重试仍出现此提示，请联系服务商！";
                    }
                }

            }
            catch (Exception e)
            {
                errormsg = e.ToString();
                MyDeBug.debug("FrmJSAPI_Sys-SysSetInviteCount:" + e.ToString());
            }
            tempObj.Add("success", success);
            tempObj.Add("errormsg", errormsg);
            obj.Add("method", "SysSetInviteCountCallBack");
            obj.Add("data", JsonConvert.SerializeObject(tempObj));
            return JsonConvert.SerializeObject(obj);
        }
    }
}
