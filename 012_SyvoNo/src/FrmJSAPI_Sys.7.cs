/*
 * Saves and imports quick-reply entries for a browser-facing API, and every method reports back as
 * a JSON envelope naming a script callback. SysSetQuickReply turns a JSON array into
 * tab-separated, URL-encoded lines, compresses them, posts them to the server, and on a confirmed
 * save sends a process message carrying the same data. The two import methods show a dialog on the
 * UI thread through fm.Invoke, read the chosen path with NPOIHelper.Import and turn the rows into
 * a "quick" array. Both import methods first reset the shared fields dataarry, datalist, pidnumber
 * and dictionary. The getChildArry2 overloads then walk datalist by parentid and append to
 * dataarry.
 */
using HistoryRecord.Common.Http;
using NPOIHelper = ObviNor.Common.NPOIHelper;
using C1.C1Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using System.Windows.Forms;

namespace SyvoNo
{
    partial class FrmJSAPI_Sys
    {
        /// <summary>
        /// 保存快捷回复
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysSetQuickReply(List<string> args)
        {
            string text = "";//返回提示文本
            JObject responses = new JObject();//返回的总数据
            JObject responses_data = new JObject();//返回的data
            bool haserr = false;
            bool isok = false;
            string act = "";
            try
            {
                // args[1] must be a JSON object with "data", "ispublic" and "lang". A missing key
                // makes ToString throw, and the catch below turns that into the generic failure
                // text.
                JObject root = JObject.Parse(args[1]);
                JArray jars = JArray.Parse(((object)(root["data"])).ToString());
                // Only the exact string "1" means public, and any other value saves a private set.
                // The same test chooses loaduserid further down.
                act = ((object)(root["ispublic"])).ToString() == "1" ? "save public" : "save private";

                MemoryStream dataStream = new MemoryStream();

                StreamWriter cannSw = new StreamWriter(dataStream);


                // Fields are joined with a tab. UrlEncode turns tabs and newlines inside values
                // into %09 and %0a, so each entry stays on one line with eight fields.
                char tabchar = ((char)9);

                for (int i = 0; i < jars.Count; i++)
                {
                    JObject rootst = JObject.Parse(((object)(jars[i])).ToString());
                    string sst = "";
                    // The field order is id, title, parentid, an always-empty fourth field,
                    // modifiers, keys, html and level. This matches the eight columns the import
                    // method checks.
                    sst = HttpUtility.UrlEncode(((object)(rootst["id"])).ToString()) + tabchar.ToString() +
                        HttpUtility.UrlEncode(((object)(rootst["title"])).ToString()) + tabchar.ToString() +
                        HttpUtility.UrlEncode(((object)(rootst["parentid"])).ToString()) + tabchar.ToString() +
                        string.Empty + tabchar.ToString() +
                        HttpUtility.UrlEncode(((object)(rootst["modifiers"])).ToString()) + tabchar.ToString() +
                        HttpUtility.UrlEncode(((object)(rootst["keys"])).ToString()) + tabchar.ToString() +
                        HttpUtility.UrlEncode(((object)(rootst["html"])).ToString()) + tabchar.ToString() +
                        HttpUtility.UrlEncode(((object)(rootst["level"])).ToString());

                    cannSw.WriteLine(sst);
                }
                // Without this flush the StreamWriter buffer may not yet be in dataStream, and the
                // compressed payload could come out short or empty.
                cannSw.Flush();

                MemoryStream msst = new MemoryStream();

                ZipClass.CompressStream(dataStream, msst);


                string siteid_st = string.Empty;
                // The first three characters of SITEID are dropped for the query string. A
                // non-empty SITEID shorter than three characters makes Remove throw, which ends in
                // the generic failure.
                if ((string)LRPara.SITEID != "")
                    siteid_st = ((string)LRPara.SITEID).Remove(0, 3);

                wwHttp http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;

                http.AddPostKey("sn", (string)LRPara.SN);
                http.AddPostZipFile("cann", msst);
                // The query carries siteid, act, a tick value taken from DateTime.Now.Ticks, the
                // operator id and the language. The compressed stream goes in the "cann" post
                // field.
                http.GetUrl((string)LRPara.SWT_SERVER_HOST + "oc/OperatorCann.aspx" + CommonClass.CdnQuery() + "siteid=" + siteid_st + "&act=" + act + "&tick=" + DateTime.Now.Ticks.ToString() + "&oname=" + (string)LRPara.USERID + "&lng=" + ((object)(root["lang"])).ToString());

                msst.Close();

                if (http.Error)
                {
                    text = http.ErrorMsg;
                    isok = false;
                    haserr = true;
                }
                else
                {
                    // The outcome is read from the "r" response header, not the body. Only the
                    // exact text "save ok" counts as success.
                    string rspText = http.Headers["r"];
                    if (rspText == "save ok")
                    {
                        isok = true;//对response 的success 赋值为true

                        //写入后返回新的data值
                        JObject root_sysinfu_getconfig = new JObject();
                        // The message asks the receiver to apply the saved set. Its "text" is
                        // itself a compact JSON string holding siteid, userid, the original array
                        // and loaduserid.
                        root_sysinfu_getconfig["action"] = "set_quick";
                        //content
                        JObject texrt_sysinfu_savedata = new JObject();
                        texrt_sysinfu_savedata.Add("siteid", (string)LRPara.SITEID);
                        texrt_sysinfu_savedata.Add("userid", (string)LRPara.USERID);
                        texrt_sysinfu_savedata.Add("content", ((JToken)jars).ToString(Formatting.None));
                        // loaduserid is empty for a public set and the current user id for a
                        // private one.
                        texrt_sysinfu_savedata.Add("loaduserid", (string)(((object)(root["ispublic"])).ToString() == "1" ? string.Empty : LRPara.USERID));
                        root_sysinfu_getconfig["text"] = ((JToken)texrt_sysinfu_savedata).ToString(Formatting.None);

                        ProcessMessage msgact_opc = new ProcessMessage();
                        msgact_opc.msgtype = "SyvoNo";
                        msgact_opc.msgtext = JsonConvert.SerializeObject(root_sysinfu_getconfig);
                        // The current process's main window handle goes in as sendid, and
                        // callbackfunction names the script function meant to receive the reply.
                        msgact_opc.sendid = System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle.ToString();
                        msgact_opc.callbackfunction = "SysSetQuickReplyCallBack";

                        SendProcessMessage.Send(msgact_opc);
                    }
                    else
                    {
                        isok = false;
                        text = "编辑失败";
                        haserr = true;
                    }
                }
            }
            catch (System.Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Sys-SysSetQuickReply:" + e.ToString());
                isok = false;
                text = "编辑失败";
                haserr = true;
            }
            finally
            {

            }

            //返回值
            if (haserr)
            {
                // The envelope is built only when haserr is set, so it always carries success
                // false. Its "data" is a serialized string inside the outer JSON, not a nested
                // object.
                responses_data.Add("success", isok);
                responses_data.Add("errormsg", text);
                responses.Add("method", "SysSetQuickReplyErrCallBack");
                responses.Add("data", JsonConvert.SerializeObject(responses_data));
                string returnSt = JsonConvert.SerializeObject(responses);
                return returnSt;
            }
            else
            {
                // A successful save returns null, so the caller gets no envelope on that path.
                return null;
            }

        }

        /// <summary>
        /// 导入快捷回复
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysImportQuickReply(List<string> args,frmMain fm)
        {
            // These fields are reset on every call because the recursive helpers read and write
            // them between calls.
            dataarry = new JArray();
            datalist = new JArray();
            pidnumber = 0;
            // bigid and bignewid both start from the same args[1] value. bigid is raised by one
            // before use as the base id.
            int bigid = CheckData.Check_Int(args[1]);
            int bignewid = CheckData.Check_Int(args[1]);
            int smallint = 0;
            dictionary = new Dictionary<int, int>();
            string foldPath = "";
            string msg = "";//返回提示文本
            JObject responses = new JObject();//返回的总数据
            JObject responses_data = new JObject();//返回的data
            bool isCancel = false;//是否返回了删除状态
            bool isok = false;//是否操作成功
            bool isNextStep = true;//是否进行下一步操作，如果数据不符合格式就不进行下步操作

            //打开win7文件对话窗口
            try
            {
                // Invoke runs the dialog on the form's UI thread and blocks until it closes.
                // foldPath and isCancel are therefore settled before the check below.
                fm.Invoke(new Action(() =>
                {
                    // A file is chosen (the sheet that Sys_ExportQuickReply writes): NPOIHelper.Import cannot read a folder.
                    OpenFileDialog fb = new OpenFileDialog();
                    fb.Filter = "2007格式 (*.xlsx)|*.xlsx|(*.xls)|*.xls";
                    if (fb.ShowDialog() == DialogResult.OK)
                        foldPath = fb.FileName;
                    else
                        isCancel = true;
                }));
                if (!string.IsNullOrEmpty(foldPath))
                {
                    // A null table or one with no rows gives "无有效数据" and success false.
                    DataTable dt1 = NPOIHelper.Import(foldPath);
                    if (dt1 != null && dt1.Rows.Count != 0)
                    {
                        try
                        {
                            JArray rows = new JArray();
                            JObject row = new JObject();
                            // With args[1] giving 100, bigid becomes 101, and that value is also
                            // kept in the idnumber field.
                            bigid += 1;
                            int oldid = bigid;//excel中原id,第一级为自建
                            int newid = bigid;//导入后的id,第一级为自建
                            idnumber = bigid;
                            int pid = 0;//每行数据存进excel中的上级id
                            string strTypeName = "";
                            bool IsCommonDll = false;
                            // The sheet must have exactly eight columns with these names, in this
                            // order and with this case. Any other layout stops the import with
                            // "格式不匹配".
                            if (dt1.Columns.Count == 8 && dt1.Columns[0].ColumnName == "id" && dt1.Columns[1].ColumnName == "title" && dt1.Columns[2].ColumnName == "parentid" && dt1.Columns[3].ColumnName == "code" && dt1.Columns[4].ColumnName == "Modifiers" && dt1.Columns[5].ColumnName == "Keys" && dt1.Columns[6].ColumnName == "html" && dt1.Columns[7].ColumnName == "level")
                            {
                            }
                            else
                            {
                                isNextStep = false;
                                msg = "格式不匹配";
                            }
                            if (isNextStep)
                            {
                                JArray rows1 = new JArray();
                                // The script waiting window is opened in the "_iframe" frame
                                // before the rows are copied.
                                fm.Chromium.Browser.GetFrame("_iframe").ExecuteJavaScript("OpenWaitWindow()");
                                foreach (DataRow dr in dt1.Rows)
                                {
                                    JObject row1 = new JObject();
                                    // "keys" and "modifiers" are read in lower case although the
                                    // header says Keys and Modifiers. DataRow name lookup falls
                                    // back to a case-insensitive match, so the values are found.
                                    row1.Add("id", CheckData.Check_Int(dr["id"].ToString()));
                                    row1.Add("title", dr["title"].ToString());
                                    row1.Add("keys", dr["keys"].ToString());
                                    row1.Add("modifiers",dr["modifiers"].ToString());
                                    // level is always written as 0 here, whatever the sheet holds.
                                    // The sheet's code column is copied instead.
                                    row1.Add("level", 0);
                                    row1.Add("code", dr["code"].ToString());
                                    row1.Add("parentid", CheckData.Check_Int(dr["parentid"].ToString()));
                                    row1.Add("html", dr["html"].ToString());
                                    rows.Add(row1);
                                }
                                isok = true;
                                responses_data.Add("quick", rows);
                            }

                        }
                        catch (Exception e)
                        {
                            // A failure while copying rows leaves isok false and sends only the
                            // error text. Any rows already built are dropped because "quick" is
                            // never added.
                            MyDeBug.debug("FrmJSAPI_Sys-SysExportQuickReply" + e.ToString());
                            msg = "导入过程中出现错误";
                        }
                    }
                    else
                    {
                        msg = "无有效数据";
                    }
                }
                else
                {
                    if (isCancel)
                    {
                        // A cancelled dialog counts as success with "已取消", so the script can tell
                        // it apart from a bad path.
                        isok = true;
                        msg = "已取消";
                    }
                    else
                    {
                        msg = "无效路径";
                    }
                }
            }
            catch (System.Exception e)
            {
                msg = e.ToString();
                // The file-in-use case is found by searching the exception text for the localized
                // message. Every other failure is reported as a possibly damaged file.
                if (e.ToString().Contains("正由另一进程使用"))
                {
                    msg = "导入过程中出现错误，请查看文件是否被占用";
                }
                else
                {
                    msg = "导入过程中出现错误，请查看文件是否损坏";
                }
            }



            //返回值
            responses_data.Add("success", isok);
            responses_data.Add("errormsg", msg);
            // Unlike the save method, this always returns an envelope, on success, cancel and
            // error alike.
            responses.Add("method", "SysImportQuickReplyCallBack");
            responses.Add("data", JsonConvert.SerializeObject(responses_data));
            string returnSt = JsonConvert.SerializeObject(responses);

            return returnSt;
        }
        /// <summary>
        /// 为dataarry赋值
        /// </summary>
        /// <param name="bigoldpid"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void getChildArry2(int bigoldpid)
        {
            try
            {
                // Children are matched by comparing parentid and the requested id as strings. The
                // list is built before the loop, so reusing bigoldpid below does not change which
                // children are visited.
                List<JToken> wjjs = ((JToken)datalist).Children().Where(x => x["parentid"].ToString() == bigoldpid.ToString()).ToList();
                if (wjjs != null)
                {
                    for (int i = 0; i < wjjs.Count; i++)//wjjs一级文件数据
                    {
                        bigoldpid = CheckData.Check_Int(wjjs[i]["id"]);
                        ((JArray)dataarry).Add(wjjs[i]);
                        getChildArry2(bigoldpid);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Errors are only logged. Whatever was appended to dataarry before the failure
                // stays there.
                MyDeBug.debug("FrmJSAPI_Sys-SysExportQuickReply-getChildArry2" + ":" + e.ToString());
            }

        }
        /// <summary>
        /// Copies the subtree under the old id bigoldpid from datalist into dataarry and gives each
        /// copied node a new id. dictionary maps each old parent id to the new parent id, and the
        /// first visit to an old id records bignewpid for it. A later call for an id already in the
        /// map reuses the stored parent instead. Each child's new id is the Max of dataarry's
        /// entries plus one. When dataarry is empty, Max returns null and the child takes bigid.
        /// The child's parentid is then rewritten, the child is appended, and its own children are
        /// handled recursively under the new id. The JTokens in datalist are changed in place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void getChildArry2(int bigid, int bigoldpid, int bignewpid)
        {
            try
            {
                int parentid = 0;//给close时用
                bool haschild = dictionary.Keys.Contains(bigoldpid);//判断父级数据是否是前几级遗留数据
                if (haschild)//直接添加的子级数据
                {
                    parentid = dictionary[bigoldpid];
                }
                else//非添加，而是一个文件夹的子级
                {
                    parentid = bignewpid;
                    dictionary.Add(bigoldpid, bignewpid);
                }
                List<JToken> wjjs = ((JToken)datalist).Children().Where(x => x["parentid"].ToString() == bigoldpid.ToString()).ToList();
                if (wjjs != null)
                { //对数据进行重新赋值
                    for (int i = 0; i < wjjs.Count; i++)//wjjs子集数据
                    {
                        bigoldpid = CheckData.Check_Int(wjjs[i]["id"]);
                        JToken idprent;//获取最大ID
                        idprent = ((JToken)dataarry).Children().Select(jt => jt).Max();
                        if (idprent != null)
                            wjjs[i]["id"] = CheckData.Check_Int(idprent) + 1;
                        else
                            wjjs[i]["id"] = bigid;
                        wjjs[i]["parentid"] = parentid;
                        bignewpid = CheckData.Check_Int(idprent) + 1;
                        ((JArray)dataarry).Add(wjjs[i]);
                        getChildArry2(CheckData.Check_Int(idprent) + 1, bigoldpid, bignewpid);
                    }
                }
            }
            catch (System.Exception e)
            {
                MyDeBug.debug("FrmJSAPI_Sys-SysExportQuickReply-getChildArry2" + ":" + e.ToString());
            }
        }
        /// <summary>
        /// 导入可用key（新）
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string SysImportKSTQuickReply(List<string> args, frmMain fm)
        {
            // The same shared fields are reset as in the other import, plus the jaflgnew, jaflg
            // and jss fields used by this method and getChildArrynews.
            dataarry = new JArray();
            datalist = new JArray();
            pidnumber = 0;
            // Unlike the other import, bigid is raised here at once. With args[1] giving 100, the
            // import root gets id 101.
            int bigid = CheckData.Check_Int(args[1]) + 1;
            dictionary = new Dictionary<int, int>();
            string foldPath = "";
            string msg = "";//返回提示文本
            JObject responses = new JObject();//返回的总数据
            JObject responses_data = new JObject();//返回的data
            bool isCancel = false;//是否返回了删除状态
            bool isok = false;//是否操作成功
            bool flgnewkst = false;//表格首行为新版标题时为真

            List<QuickReply> quicks = new List<QuickReply>();//有parentid是为了随时获取到父级中的id
            QuickReply quick;
            jaflgnew = new JObject();
            jaflg = new JObject();
            jss = new JArray();
            //打开win7文件对话窗口
            try
            {
                fm.Invoke(new Action(() =>
                {
                    // A FolderBrowserDialog supplies the path here, and that path goes straight to
                    // NPOIHelper.Import.
                    FolderBrowserDialog fb = new FolderBrowserDialog();
                    fb.Description = "";
                    fb.RootFolder = Environment.SpecialFolder.MyComputer;
                    if (fb.ShowDialog() == DialogResult.OK)
                        foldPath = fb.SelectedPath;
                    else
                        isCancel = true;
                }));
                if (!string.IsNullOrEmpty(foldPath))
                {
                    JArray rows = new JArray();

                    string strTypeName = "";
                    int idnumbernew = bigid;

                    DataTable dt1 = NPOIHelper.Import(foldPath);
                    bool isFirst = true;//首条数据前先添加导入根目录

                    // The sheet counts as the new layout only when its first six columns carry
                    // these names in this order. Otherwise the old "标题" and "内容" columns are read
                    // further down.
                    if (dt1.Columns[0].ColumnName == "分类名称" && dt1.Columns[1].ColumnName == "常用语标题" && dt1.Columns[2].ColumnName == "常用语内容" && dt1.Columns[3].ColumnName == "所属" && dt1.Columns[4].ColumnName == "语言" && dt1.Columns[5].ColumnName == "快捷键")
                    {
                        flgnewkst = true;
                    }

                    foreach (DataRow dr in dt1.Rows)
                    {
                        JObject row;
                        strTypeName = dr["分类名称"].ToString();

                        // In the new layout a category holding both "导入" and "/" loses its first
                        // path segment. For example "Root导入/Sales" becomes "Sales".
                        if (flgnewkst && strTypeName.IndexOf("导入") != -1 && strTypeName.IndexOf("/") != -1)//只有“导入”或数据没有“/”则不操作，需要根据扩展名判断(1.9)
                        {
                            strTypeName = strTypeName.Substring(strTypeName.ToString().Split('/')[0].Length + 1);
                        }

                        // Rows with a blank category are skipped before anything is created,
                        // including the import root.
                        if (strTypeName == null || strTypeName.Trim().Length == 0)
                        {
                            continue;
                        }
                        int idextend = 0;
                        // The first usable row creates one root node, titled with today's date
                        // plus "导入", with parentid -1 and level 0. idnumbernew then moves past the
                        // root id.
                        if (isFirst)
                        {
                            row = new JObject();
                            row.Add("id", bigid);
                            row.Add("title", DateTime.Now.ToString("yyyy-MM-dd") + "导入");
                            row.Add("parentid", -1);
                            row.Add("code", "");
                            row.Add("modifiers", -1);
                            row.Add("keys", -1);
                            row.Add("html", "");
                            row.Add("level", 0);
                            rows.Add(row);
                            QuickReply quick2 = new QuickReply();
                            quick2.id = bigid;
                            quick2.title = DateTime.Now.ToString("yyyy-MM-dd") + "导入";
                            quick2.parentid = -1;
                            quicks.Add(quick2);
                            idnumbernew++;
                            isFirst = false;
                        }
                        // Categories are matched by title in quicks, so repeated names share one
                        // level-1 node under the root. jaflgnew records each new category id as a
                        // key.
                        if (!quicks.Exists(x => x.title == strTypeName))
                        {
                            QuickReply quick1 = new QuickReply();
                            ((JObject)jaflgnew).Add(idnumbernew.ToString(), "");//记录新建分类，判断是不是新数据
                            quick1.id = idnumbernew;
                            quick1.title = strTypeName;
                            quick1.parentid = bigid;
                            row = new JObject();
                            row.Add("id", idnumbernew);
                            row.Add("title", strTypeName);
                            row.Add("parentid", bigid);
                            row.Add("code", "");
                            row.Add("modifiers", 0);
                            row.Add("keys", 0);
                            row.Add("html", "");
                            row.Add("level", 1);
                            rows.Add(row);
                            quicks.Add(quick1);
                            // Worked ids for a first row in category A: root 101, category A 102,
                            // the reply 103. A later row in A reuses parent 102 and takes the next
                            // free id.
                            idextend = idnumbernew;
                            idnumbernew++;
                        }
                        else
                        {
                            QuickReply quick2 = quicks.Find(x => x.title == strTypeName);
                            idextend = quick2.id;
                        }
                        quick = new QuickReply();

                        quick.id = idnumbernew;
                        quick.parentid = idextend;
                        JObject rows2 = new JObject();
                        string strTitle = "";
                        string htmlTitle = "";
                        if (flgnewkst)
                        {
                            strTitle = dr["常用语标题"].ToString();
                            htmlTitle = dr["常用语内容"].ToString();
                        }
                        else
                        {
                            strTitle = dr["标题"].ToString();
                            htmlTitle = dr["内容"].ToString();
                        }
                        // A row with a blank title is skipped after its category was handled, so
                        // the category node can still be created without any reply under it.
                        if (strTitle == null || strTitle.Trim().Length == 0)
                        {
                            continue;
                        }
                        if (htmlTitle == null)
                            htmlTitle = "";
                        rows2.Add("id", idnumbernew);
                        rows2.Add("title", strTitle);
                        rows2.Add("parentid", idextend);
                        rows2.Add("code", "");
                        rows2.Add("modifiers", 0);
                        rows2.Add("keys", 0);
                        rows2.Add("html", htmlTitle);
                        // Reply nodes are level 2 with code, modifiers and keys set to 0. Only
                        // title and html come from the sheet.
                        rows2.Add("level", 2);
                        rows.Add(rows2);
                        quick.title = strTitle;
                        quicks.Add(quick);
                        idnumbernew++;
                    }
                    isok = true;
                    //开始循环判断数据均组新换组，并判断某个群组已拥有相同问候语标题时保留最大id
                    if (flgnewkst)
                    {
                        // getChildArrynews runs only for the new layout and works on the same rows
                        // array before it is returned.
                        getChildArrynews(rows, bigid);
                    }
                    responses_data.Add("quick", rows);

                }
                else
                {
                    if (isCancel)
                    {
                        isok = true;
                        msg = "已取消";
                    }
                    else
                    {
                        msg = "无效路径";
                    }
                }

            }
            catch (System.Exception e)
            {
                // Missing old-layout columns, a null table or an unreadable path all end here. The
                // text shown is chosen the same way as in the other import.
                msg = e.ToString();
                if (e.ToString().Contains("正由另一进程使用"))
                {
                    msg = "导入过程中出现错误，请查看文件是否被占用";
                }
                else
                {
                    msg = "导入过程中出现错误，请查看文件是否损坏";
                }
            }

            //返回值
            responses_data.Add("success", isok);
            responses_data.Add("errormsg", msg);
            // flgnewkst tells the script which sheet layout was detected, and it is sent even when
            // the import failed.
            responses_data.Add("flgnewkst", flgnewkst);
            responses.Add("method", "SysImportKSTQuickReplyCallBack");
            responses.Add("data", JsonConvert.SerializeObject(responses_data));
            string returnSt = JsonConvert.SerializeObject(responses);

            return returnSt;
        }
    }

}
