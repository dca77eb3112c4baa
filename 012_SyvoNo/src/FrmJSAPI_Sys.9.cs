/*
 * Imports and exports quick-reply phrases and reads and adds tags, each time answering the host
 * page with a JSON string whose "method" names a callback and whose "data" is a second, separately
 * serialized JSON object. The import and export methods show a file dialog on the UI thread
 * through fm.Invoke, then read or write the sheet with NPOI. The import builds a flat array of
 * nodes linked by id and parentid. It resets the partial class's shared fields (datalist,
 * dataarry, pidnumber, dictionary, jaflgnew) before it starts, because the recursive helpers
 * append to datalist. The tag methods post a request encoded by LRPoint to the archives server's
 * "api/tag.ashx" and report whether it returned resultcode "0".
 */
using NPOIHelper = ObviNor.Common.NPOIHelper;
using ObdaNor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Linq;
using NPOI.SS.Util;


namespace SyvoNo
{
    partial class FrmJSAPI_Sys
    {
        /// <summary>
        /// 快捷回复语导入
        /// </summary>
        /// <param name="args"></param>
        /// <param name="fm"></param>
        /// <returns></returns>
        public string Sys_ImportKYLQuickReply(List<string> args, frmMain fm)
        {
            //读取文件
            datalist = new JArray();
            // These fields belong to the partial class and outlive a single call, so they are
            // recreated on every import; otherwise nodes appended by getChildArry in an earlier
            // run would still be in datalist.
            dataarry = new JArray();
            pidnumber = 0;
            // The new root takes the id one past args[1], and every later node counts up from
            // there; for example, args[1] "10" gives the root id 11.
            int bigid = CheckData.Check_Int(args[1]) + 1;
            dictionary = new Dictionary<int, int>();
            string foldPath = "";
            string retMsg = "";
            JObject jSonObj = new JObject();
            JObject jSonData = new JObject();
            bool isCancel = false;
            bool succes = false;
            List<QuickReply> quickReplyList = new List<QuickReply>();
            string qys = "";
            // Gets one key per newly created category id, each with an empty value, so the ids of
            // the groups added by this import can be read back from it.
            jaflgnew = new JObject();
            try
            {

                // The dialog must run on the form's UI thread. Invoke blocks until the delegate
                // returns, so foldPath and isCancel are already set when the checks below read
                // them.
                fm.Invoke(new Action(delegate ()
                {
                    OpenFileDialog dlg = new OpenFileDialog();

                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        foldPath = dlg.FileName;
                        return;
                    }


                    // Reached only when the dialog did not return OK, so an empty path can be told
                    // apart as a cancel rather than a bad path.
                    isCancel = true;


                }));

                if (!string.IsNullOrEmpty(foldPath))
                {
                    JArray itemMoudle = new JArray();

                    // sortid is the next free id. The root, each new category and each phrase take
                    // it in turn and then advance it, so ids are unique and consecutive within one
                    // import.
                    int sortid = bigid;//记录当前id
                    using (FileStream fs = new FileStream(foldPath, FileMode.Open, FileAccess.Read))
                    {
                        // The test is a substring match on the whole path. Any path containing
                        // "xlsx" is opened with XSSFWorkbook, and every other path goes to
                        // NPOIHelper.Import.
                        if (foldPath.Contains("xlsx"))
                        {
                            XSSFWorkbook workbook = new XSSFWorkbook(fs);
                            ISheet sheet = workbook.GetSheetAt(0);
                            bool IsfirstPrint = true;
                            IRow rowa = sheet.GetRow(0);
                            // If the first cell of the header row is null, neither layout is
                            // handled, and the reply carries only success and errormsg.
                            if (rowa.GetCell(0) != null)
                            {
                                // The structured template needs at least four cells whose trimmed
                                // text matches these four captions exactly, in this order. Any
                                // other header falls through to the plain-text branch.
                                if (rowa.Cells.Count >= 4 && rowa.GetCell(0)?.ToString()?.Trim() == "分类名称" && rowa.GetCell(1)?.ToString()?.Trim() == "常用语标题" && rowa.GetCell(2)?.ToString()?.Trim() == "常用语内容" && rowa.GetCell(3)?.ToString()?.Trim() == "快捷键")
                                {
                                    // Row-by-row processing starts one row after the first row, so
                                    // the header itself is never turned into a node.
                                    for (int i = sheet.FirstRowNum + 1; i <= sheet.LastRowNum; i++)
                                    {
                                        //基础数据
                                        IRow row = sheet.GetRow(i);
                                        if (row == null) continue;
                                        JObject itemStr = new JObject();
                                        string strTypeName = row.GetCell(0)?.ToString() ?? "";
                                        // A category value containing both "导入" and "/" keeps only
                                        // the text after the first slash. For "A导入/B", Split gives
                                        // "A导入" (length 3), and Substring(4) yields "B".
                                        if (strTypeName.IndexOf("导入") != -1 && strTypeName.IndexOf("/") != -1)
                                        {
                                            strTypeName = strTypeName.Substring(strTypeName.ToString().Split('/')[0].Length + 1);//截取分组名称
                                        }
                                        // Rows with a blank category are skipped before the root
                                        // check. The dated root is therefore created only when the
                                        // first row with a category is reached.
                                        if (strTypeName == null || strTypeName.Trim().Length == 0)
                                        {
                                            continue;
                                        }

                                        // Defaults to the root, but it is always replaced below by
                                        // the id of the row's category.
                                        int parentidPrint = bigid;

                                        // The level-0 root is emitted once per import, with id
                                        // bigid, parentid -1 and a title of today's date followed
                                        // by "导入". It also goes into quickReplyList, so later
                                        // lookups by title can match it.
                                        if (IsfirstPrint)
                                        {
                                            JObject firstObj = new JObject();
                                            firstObj.Add("id", bigid);
                                            firstObj.Add("title", DateTime.Now.ToString("yyyy-MM-dd") + "导入");
                                            firstObj.Add("parentid", -1);
                                            firstObj.Add("code", "");
                                            firstObj.Add("modifiers", -1);
                                            firstObj.Add("keys", -1);
                                            firstObj.Add("html", "");
                                            firstObj.Add("level", 0);
                                            itemMoudle.Add(firstObj);
                                            QuickReply quick2 = new QuickReply();
                                            quick2.id = bigid;
                                            quick2.title = DateTime.Now.ToString("yyyy-MM-dd") + "导入";
                                            quick2.parentid = -1;
                                            quickReplyList.Add(quick2);
                                            sortid++;
                                            IsfirstPrint = false;
                                        }

                                        //处理分组
                                        if (!quickReplyList.Exists(delegate (QuickReply o) { return o.title == strTypeName; }))
                                        {
                                            QuickReply quick = new QuickReply();
                                            ((JObject)jaflgnew).Add(sortid.ToString(), "");
                                            quick.id = sortid;
                                            quick.title = strTypeName;
                                            quick.parentid = bigid;
                                            itemStr.Add("id", sortid);
                                            itemStr.Add("title", strTypeName);
                                            itemStr.Add("parentid", bigid);
                                            itemStr.Add("code", "");
                                            itemStr.Add("modifiers", 0);
                                            itemStr.Add("keys", 0);
                                            itemStr.Add("html", "");
                                            itemStr.Add("level", 1);
                                            itemMoudle.Add(itemStr);
                                            quickReplyList.Add(quick);
                                            // Phrases in this row and later rows of the same
                                            // category hang under this new level-1 node.
                                            parentidPrint = sortid;
                                            sortid++;
                                        }
                                        else
                                        {
                                            // An existing entry with the same title supplies the
                                            // parent id, so repeated category names share one
                                            // group node.
                                            QuickReply quick = quickReplyList.Find(delegate (QuickReply o) { return o.title == strTypeName; });
                                            parentidPrint = quick.id;
                                        }

                                        //处理组员
                                        QuickReply quick1 = new QuickReply();
                                        quick1.id = sortid;
                                        quick1.parentid = parentidPrint;

                                        JObject item = new JObject();
                                        string title = "";
                                        string html = "";
                                        title = row.GetCell(1)?.ToString();
                                        html = row.GetCell(2)?.ToString();
                                        // A row with a category but a blank title still creates
                                        // its category node (if it was new), yet adds no phrase.
                                        if (title == null || title.Trim().Length == 0)
                                        {
                                            continue;
                                        }
                                        // Missing content is stored as an empty string, so every
                                        // level-2 node carries an "html" key.
                                        if (html == null) html = "";
                                        item.Add("id", sortid);
                                        item.Add("title", title);
                                        item.Add("parentid", parentidPrint);
                                        item.Add("code", "");
                                        item.Add("modifiers", 0);
                                        item.Add("keys", 0);
                                        item.Add("html", html);
                                        item.Add("level", 2);
                                        itemMoudle.Add(item);
                                        quick1.title = title;
                                        quickReplyList.Add(quick1);
                                        // Worked example with args[1] "10" and rows (A,t1),
                                        // (A,t2), (B,t3). The root gets 11, A gets 12, t1 gets 13
                                        // and t2 gets 14, both under 12. B gets 15, and t3 gets 16
                                        // under 15.
                                        sortid++;
                                    }
                                    succes = true;
                                    getChildArrynews(itemMoudle, bigid);
                                    // "quick" holds the flat node array in creation order: root,
                                    // categories and phrases interleaved as their rows were met.
                                    // Type 1 tells the caller it is a structured array.
                                    jSonData.Add("quick", itemMoudle);
                                    jSonData.Add("type", 1);
                                }
                                else
                                {
                                    //其他格式
                                    for (int i = sheet.FirstRowNum; i <= sheet.LastRowNum; i++)
                                    {
                                        IRow row = sheet.GetRow(i);
                                        if (row == null) continue;
                                        if (row.GetCell(0) != null) qys += row.GetCell(0).ToString().Trim();
                                    }
                                    // Type 0 makes "quick" a plain string: the trimmed
                                    // first-column text of every row, header included, joined with
                                    // no separator.
                                    jSonData.Add("type", 0);
                                    jSonData.Add("quick", qys);
                                }
                            }
                        }
                        else//默认格式
                        {
                            DataTable dt = NPOIHelper.Import(foldPath);
                            // Only a non-empty table is examined. The five column names are then
                            // indexed directly, so a table with fewer than five columns throws and
                            // ends in the catch with the damaged-file message.
                            if (dt != null && dt.Rows.Count != 0)
                            {
                                //如果检测到不是常用语导出格式则不做任何处理
                                if (dt.Columns[0].ColumnName == "id" && dt.Columns[1].ColumnName == "分类名称" && dt.Columns[2].ColumnName == "父id" && dt.Columns[3].ColumnName == "标题" && dt.Columns[4].ColumnName == "内容")
                                {
                                    //常用语大类
                                    foreach (DataRow dr in dt.Rows)
                                    {
                                        // Each row becomes one node. The id and parentid are
                                        // copied as strings from the file, and the title falls
                                        // back to the category name when the title cell is empty.
                                        // Level, keys and modifiers are always 0 for this layout.
                                        JObject mouldObj = new JObject();
                                        mouldObj.Add("id", dr["id"].ToString());
                                        if (dr["标题"].ToString() == "")
                                        {
                                            mouldObj.Add("title", dr["分类名称"].ToString());
                                        }
                                        else
                                        {
                                            mouldObj.Add("title", dr["标题"].ToString());
                                        }
                                        mouldObj.Add("keys", 0);
                                        mouldObj.Add("modifiers", 0);
                                        mouldObj.Add("level", 0);
                                        mouldObj.Add("code", "");
                                        mouldObj.Add("parentid", dr["父id"].ToString());
                                        mouldObj.Add("html", dr["内容"].ToString());
                                        itemMoudle.Add(mouldObj);
                                    }

                                    jSonData.Add("type", 1);
                                    jSonData.Add("quick", itemMoudle);
                                }
                            }
                        }
                    }
                    // success is true even when the file matched neither known layout; in that
                    // case data has no "type" or "quick" key.
                    succes = true;
                }
                else
                {
                    // An empty path after a cancel counts as success with the message "已取消". Any
                    // other empty path is reported as failure.
                    if (isCancel)
                    {
                        succes = true;
                        retMsg = "已取消";
                    }
                    else
                    {
                        retMsg = "无效路径";
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is picked by searching the exception text for the localized "in use
                // by another process" phrase. A locked file gets one hint, and every other error
                // is reported as a damaged file, with success left false.
                retMsg = ex.ToString();
                if (ex.ToString().Contains("正由另一进程使用"))
                {
                    retMsg = "导入过程中出现错误，请查看文件是否被占用";
                }
                else
                {
                    retMsg = "导入过程中出现错误，请查看文件是否损坏";
                }
            }
            //导入失败给个提示
            jSonData.Add("success", succes);
            jSonData.Add("errormsg", retMsg);

            // "data" is a JSON string nested inside the outer JSON, so the receiver has to parse
            // twice.
            jSonObj.Add("method", "SysImportKYLQuickReplyCallBack");
            jSonObj.Add("data", JsonConvert.SerializeObject(jSonData));

            return JsonConvert.SerializeObject(jSonObj);
        }
        /// <summary>
        /// Returns, in input order, every element whose value under key, converted with ToString,
        /// equals contains_value as an ordinal, case-sensitive string. An element missing the key
        /// makes the indexer return null, and the ToString call then throws.
        /// </summary>
        public JArray fnQueryQuick(JArray quicklist, string key, string contains_value)
        {
            JArray returnsJa = new JArray();
            for (int i = 0; i < quicklist.Count; i++)
            {
                if (quicklist[i][key].ToString().Equals(contains_value))
                {
                    returnsJa.Add(quicklist[i]);

                }
            }
            return returnsJa;
        }

        /// <summary>
        /// Walks the tree depth-first in pre-order: each direct child of id is appended to the
        /// shared datalist and followed at once by its whole subtree. Each level rescans the full
        /// list, and parentid links must form a tree, since a cycle would recurse without end.
        /// </summary>
        public void getChildArry(JArray quicklist, string id)
        {
            JArray Nextja = fnQueryQuick(quicklist, "parentid", id);//每次递归都先找到全部的下级

            for (int i = 0; i < Nextja.Count; i++)
            {
                ((JArray)datalist).Add(Nextja[i]);

                getChildArry(quicklist, Nextja[i]["id"].ToString());//从每个上级开始递归



            }


        }//递归函数
        /// <summary>
        /// Nodes whose parentid string is "-1" are treated as roots. Each root and then its subtree
        /// is appended to datalist, and that same shared array is returned, so datalist has to be
        /// fresh before the call. For example, 11 (root), 12 (parent 11) and 13 (parent 12) come
        /// out as 11, 12, 13.
        /// </summary>
        public JArray fnQuickRenderWork(JArray quicklist, int parentidg)
        {

            JArray Nextja = fnQueryQuick(quicklist, "parentid", "-1");
            for (int i = 0; i < Nextja.Count; i++)
            {
                ((JArray)datalist).Add(Nextja[i]);
                getChildArry(quicklist, Nextja[i]["id"].ToString());
            }
            return (JArray)datalist;

        }
        /// <summary>
        /// 快捷录入语导出
        /// </summary>
        /// <param name="args"></param>
        /// <param name="fm"></param>
        /// <returns></returns>
        public string SysExportQuickReply(List<string> args, frmMain fm)
        {
            string retMsg = "";
            JObject jSonObj = new JObject();
            JObject jSonData = new JObject();
            bool isCancel = false;
            bool succes = false;
            JObject result = new JObject();
            try
            {
                // args[1] must be a JSON array of node objects with the eight keys written below.
                // A parse failure ends in the outer catch.
                JArray QuickReplyList = JArray.Parse(args[1]);
                string foldPath = "";
                // The save dialog runs on the UI thread with a timestamped .xlsx file name. Invoke
                // returns only after the user has chosen, so foldPath can be tested right after.
                fm.Invoke(new Action(delegate ()//文件



                {
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.Filter = "2007格式 (*.xlsx)|*.xlsx"; //设置文件类型
                    sfd.FileName = DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx";


                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        foldPath = sfd.FileName;
                        return;
                    }
                    isCancel = true;
                }));



                if (!string.IsNullOrEmpty(foldPath))
                {
                    NPOIHelper helper = new NPOIHelper();
                    helper.SaveFile = foldPath;
                    // Row 0 holds the column captions. A failed caption write is logged and sets
                    // retMsg, but the loop keeps going.
                    object[] titlearry = { "id", "title", "parentid", "code", "Modifiers", "Keys", "html", "level" };
                    for (int j = 0; j < titlearry.Length; j++)
                    {
                        try
                        {
                            helper.WriteToCell("sheet1", 0, j, titlearry[j].ToString());
                        }
                        catch (Exception er)
                        {
                            MyDeBug.debug("FrmJSAPI_Sys-SysExportQuickReply" + er.ToString());
                            retMsg = "导出错误";
                        }

                    }
                    // k counts only the records written without error. A failing record adds no
                    // row, so the next good record takes its place; records 1 and 3 succeeding
                    // puts record 3 in sheet row 2.
                    int k = 0;
                    for (int i = 0; i < QuickReplyList.Count; i++)
                    {
                        try
                        {
                            JObject json = JObject.Parse(QuickReplyList[i].ToString());
                            // Every field is URL-decoded before it is written, so the caller sends
                            // URL-encoded values. A missing key also throws here and is reported
                            // with the same over-length message.
                            helper.WriteToCell("sheet1", k + 1, 0, System.Web.HttpUtility.UrlDecode(json["id"].ToString()));
                            helper.WriteToCell("sheet1", k + 1, 1, System.Web.HttpUtility.UrlDecode(json["title"].ToString()));
                            helper.WriteToCell("sheet1", k + 1, 2, System.Web.HttpUtility.UrlDecode(json["parentid"].ToString()));
                            helper.WriteToCell("sheet1", k + 1, 3, System.Web.HttpUtility.UrlDecode(json["code"].ToString()));
                            helper.WriteToCell("sheet1", k + 1, 4, System.Web.HttpUtility.UrlDecode(json["modifiers"].ToString()));
                            helper.WriteToCell("sheet1", k + 1, 5, System.Web.HttpUtility.UrlDecode(json["keys"].ToString()));
                            helper.WriteToCell("sheet1", k + 1, 6, System.Web.HttpUtility.UrlDecode(json["html"].ToString()));
                            helper.WriteToCell("sheet1", k + 1, 7, System.Web.HttpUtility.UrlDecode(json["level"].ToString()));
                            k++;
                        }
                        catch (Exception erro)
                        {
                            // The index is 1-based. retMsg is overwritten by each failure, so only
                            // the last failing record is named, and success still ends up true.
                            retMsg = "第" + (i + 1) + "条数据超长请修改后重新导出";
                            MyDeBug.debug("FrmJSAPI_Sys-SysExportQuickReply1" + erro.ToString());
                        }
                    }
                    // The file is written only after all rows are filled. A failure here skips
                    // success = true and gives the general export error.
                    helper.SaveAsFile();
                    succes = true;
                }
                else
                {
                    if (isCancel)
                    {
                        succes = true;
                        retMsg = "已取消";
                    }
                    else
                    {
                        retMsg = "无效路径";
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Sys-SysExportQuickReply" + ex.ToString());
                retMsg = "导出过程中出现错误";
            }
            jSonData.Add("success", succes);
            jSonData.Add("errormsg", retMsg);

            jSonObj.Add("method", "SysExportQuickReplyCallBack");
            jSonObj.Add("data", JsonConvert.SerializeObject(jSonData));
            return JsonConvert.SerializeObject(jSonObj);
        }

        /// <summary>
        /// 获得标签数据
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public string SysGetTags(List<string> args)
        {
            JObject obj = new JObject();
            JObject data = new JObject();
            string retData = "";
            bool success = false;
            try
            {
                JObject info1 = new JObject();
                // The inner info object (user id, serial number, site id) is encoded with
                // LRPoint.EnString, using the action name and the archives-server key; the outer
                // object carries "act" in the clear.
                info1.Add("act", "gettaginfo");
                JObject info2 = new JObject();
                info2.Add("userid", (string)LRPara.USERID);
                info2.Add("sn", (string)LRPara.SN);
                info2.Add("siteid", (string)LRPara.SITEID);
                info1.Add("info", LRPoint.EnString(info2.ToString(Newtonsoft.Json.Formatting.None), "gettaginfo", EnumLrPointKey.ArchivesServer));
                string retstr = "";
                JObject jb = null;
                // Up to three POSTs are made, stopping at the first one with resultcode "0". An
                // empty reply keeps the previous jb, and a non-JSON reply throws into the catch.
                for (int i = 0; i < 3; i++)
                {
                    retstr = HttpUtil.SendHttpPost((string)LRPara.SWT_ARCHIVES_SERVER_HOST + "api/tag.ashx", info1.ToString(Newtonsoft.Json.Formatting.None), false);
                    if (!string.IsNullOrEmpty(retstr))
                    {
                        jb = JObject.Parse(retstr);
                        if (jb["resultcode"].ToString() == "0")
                        {
                            break;
                        }
                    }
                }
                if (jb != null && jb.ContainsKey("resultcode"))
                {
                    if (jb["resultcode"].ToString() == "0") //验证成功
                    {
                        success = true;
                        // The reply's info field is decoded with the site id. A null result still
                        // leaves success true but returns an empty data string.
                        String info = LRPoint.DeString(jb["info"].ToString(), (string)LRPara.SITEID, EnumLrPointKey.ArchivesServer);
                        JObject jResult = new JObject();
                        if (info != null)
                        {
                            JObject js = (JObject)JObject.Parse(info);
                            // The tag groups are sorted ascending by each group's "order" value,
                            // and the tags are passed through unchanged. Both go out as one
                            // compact JSON string.
                            var jsonObj = new JObject(
                                new JProperty("taggroup", js["taggroup"].OrderBy(p => p["order"])));
                            JObject resarray = jsonObj;
                            jResult.Add("taggroup", resarray["taggroup"]);
                            jResult.Add("tag", js["tag"]);
                            retData = jResult.ToString(Newtonsoft.Json.Formatting.None);
                        }
                    }
                    else
                    {
                        MyDeBug.debug("get taginfo fail1：" + (string)LRPara.SITEID + "," + retstr);
                    }
                }
                else
                {
                    MyDeBug.debug("get taginfo fail：" + (string)LRPara.SITEID + "," + retstr);
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Sys.SysGetTags" + ex.ToString());
            }
            // On any failure, retData stays empty, so the caller gets an empty data string with
            // success false.
            data.Add("data", retData);//返回的主要数据

            data.Add("success", success);
            obj.Add("method", "SysGetTagsCallBack");
            obj.Add("data", JsonConvert.SerializeObject(data));
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>
        /// 新增标签
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public string SysSetTags(List<string> args)
        {
            JObject obj = new JObject();
            JObject data = new JObject();
            bool success = false;
            string erro = "添加标签失败";
            try
            {
                // args[1] must hold name, remark, color and gid. A missing key throws and ends in
                // the catch, leaving the default error text.
                JObject jtag = JObject.Parse(args[1]);
                string name = jtag["name"].ToString();
                string remark = jtag["remark"].ToString();
                string color = jtag["color"].ToString();
                string gid = jtag["gid"].ToString();
                JObject info1 = new JObject();
                info1.Add("act", "addtag");
                JObject info2 = new JObject();
                info2.Add("userid", (string)LRPara.USERID);
                info2.Add("sn", (string)LRPara.SN);
                info2.Add("siteid", (string)LRPara.SITEID);
                info2.Add("name", name);
                info2.Add("remark", remark);
                info2.Add("color", color);
                info2.Add("gid", gid);
                info1.Add("info", LRPoint.EnString(info2.ToString(Newtonsoft.Json.Formatting.None), "addtag", EnumLrPointKey.ArchivesServer));
                // A single POST with no retry, unlike SysGetTags.
                string retstr = HttpUtil.SendHttpPost((string)LRPara.SWT_ARCHIVES_SERVER_HOST + "api/tag.ashx", info1.ToString(Newtonsoft.Json.Formatting.None), false);
                JObject jb = JObject.Parse(retstr);
                // Resultcode "10012" replaces the default message with the duplicate-tag text. Any
                // other code keeps the default, which is sent even when success is true.
                if (jb["resultcode"].ToString() == "10012")
                {
                    erro = "该标签已存在";
                }
                if (string.IsNullOrEmpty(retstr))
                {
                    MyDeBug.debug("初始化站点标签信息失败：" + (string)LRPara.USERID);
                }
                if (jb != null)
                {
                    if (jb.ContainsKey("resultcode"))
                    {
                        // Only resultcode "0" counts as success. Every other code is logged
                        // together with the site id and the raw reply.
                        if (jb["resultcode"].ToString() == "0") //验证成功
                        {
                            success = true;
                        }
                        else
                        {
                            MyDeBug.debug("SysSetTags fail1：" + (string)LRPara.SITEID + "," + retstr);
                        }
                    }
                    else
                    {
                        MyDeBug.debug("SysSetTags fail：" + (string)LRPara.SITEID + "," + retstr);
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("FrmJSAPI_Sys.SysSetTags" + ex.ToString());
            }
            data.Add("success", success);
            data.Add("erro", erro);
            obj.Add("method", "SysSetTagsCallBack");
            obj.Add("data", JsonConvert.SerializeObject(data));
            return JsonConvert.SerializeObject(obj);
        }
    }//FrmJsApi_Sys
}//SyvoNo
