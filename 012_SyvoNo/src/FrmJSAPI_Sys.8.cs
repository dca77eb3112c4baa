/*
 * Imports quick-reply entries from an Excel sheet the user picks and returns them, with a success
 * flag and error text, as a JSON callback string. SysImportKSTQuickReply1 shows the file dialog on
 * the UI thread and reads the sheet into a DataTable. It then turns each row's "/"-separated
 * category path into a flat JArray of nodes, linked by id and parentid under a dated root node.
 * The fields parryid, jaflgnew, jaflg, jss, ssss and parry carry state between it and the two
 * helpers, so the import must reset them and set ssss to 2 before calling getChildArrynews.
 * getorderArrynews then depends on parryid having been filled during the row loop.
 */
using NPOIHelper = ObviNor.Common.NPOIHelper;
namespace SyvoNo
{
    using Newtonsoft.Json.Linq;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Windows.Forms;
    using System.Linq;



    internal partial class FrmJSAPI_Sys
    {
        // 导入快捷回复
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public string SysImportKSTQuickReply1(List<string> args, frmMain fm)
        {
            dataarry = new JArray();
            datalist = new JArray();
            pidnumber = 0;
            // args[1] is taken as the highest id already in use, and the root gets the next one:
            // "100" gives root id 101.
            int bigid = CheckData.Check_Int(args[1]) + 1;
            // iu is the parent id that getChildArrynews requires of a first-level match; it starts
            // equal to the root id.
            int iu = bigid;
            dictionary = new Dictionary<int, int>();
            // parryid collects parent ids whose children getorderArrynews may merge: the root, and
            // each intermediate segment of a multi-level path.
            parryid = new JObject();

            string foldPath = "";
            string str = "";
            JObject result = new JObject();
            JObject o = new JObject();
            bool isCancel = false;
            bool bl = false;
            string flgnewkst = "";
            bool flgIsxls = false;
            List<QuickReply> listr = new List<QuickReply>();

            // jaflgnew records every category node id created below, so getChildArrynews only
            // reworks those nodes; jaflg and jss hold the nodes it has already settled.
            jaflgnew = new JObject();
            jaflg = new JObject();
            jss = new JArray();
            try
            {


                // The dialog must run on the form's UI thread, and Invoke blocks until the
                // delegate returns, so foldPath, flgIsxls and isCancel are set before they are
                // read below.
                fm.Invoke(new Action(delegate ()
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog
                    {
                        Filter = "(*.xls)|*.xls|(*.xlsx)|*.xlsx"
                    };

                    DialogResult dialogResult = openFileDialog.ShowDialog();

                    if (dialogResult == DialogResult.OK)
                    {
                        foldPath = openFileDialog.FileName;
                        if (foldPath.Length > 0)
                        {
                            // The extension is taken from the last dot and compared
                            // case-sensitively, so ".XLSX" matches neither branch and flgIsxls
                            // stays false.
                            string strExtension = foldPath.Substring(foldPath.LastIndexOf('.'));

                            if (strExtension == ".xlsx")
                            {
                                flgIsxls = false;
                            }
                            else if (strExtension == ".xls")
                            {
                                flgIsxls = true;
                            }

                        }
                    }
                    else
                    {
                        isCancel = true;
                    }
                }));

                if (string.IsNullOrEmpty(foldPath) == false)
                {
                    JArray orgarry = new JArray();
                    int bigids = bigid;

                    DataTable dts = new DataTable();
                    if (flgIsxls == true)
                    {
                        dts = NPOIHelper.Import(foldPath);
                    }
                    else
                    {
                        dts =NPOIHelper.Import(foldPath);
                    }
                    bool flg = true;
                    // Six named headers mark layout "1", and exactly three headers mark layout
                    // "2". Any other layout leaves flgnewkst empty: the category is then read from
                    // 分类名称 and the reply from 标题/内容.
                    if (dts.Columns[0].ColumnName == "分类名称" && dts.Columns[1].ColumnName == "常用语标题" && dts.Columns[2].ColumnName == "常用语内容" && dts.Columns[3].ColumnName == "所属" && dts.Columns[4].ColumnName == "语言" && dts.Columns[5].ColumnName == "快捷键")
                    {
                        flgnewkst = "1";
                    }

                    if (dts.Columns.Count == 3 && dts.Columns[0].ColumnName == "分类" && dts.Columns[1].ColumnName == "标题" && dts.Columns[2].ColumnName == "内容")
                    {
                        flgnewkst = "2";
                    }
                    foreach (DataRow item in dts.Rows)
                    {
                        JObject ortmp = new JObject();


                        string strTypeName = "";
                        if (flgnewkst == "2")
                        {
                            strTypeName = item["分类"].ToString();
                        }
                        else
                        {
                            strTypeName = item["分类名称"].ToString();
                        }

                        // In layout "1" a category like "X导入/A/B" loses its first segment and
                        // becomes "A/B".
                        if (flgnewkst == "1" && strTypeName.IndexOf("导入") != -1 && strTypeName.IndexOf("/") != -1)
                        {
                            strTypeName = strTypeName.Substring(strTypeName.ToString().Split('/')[0].Length + 1);
                        }

                        // Rows with a blank category are skipped before any node is made, so they
                        // neither create the root nor use up ids.
                        if (strTypeName == null || strTypeName.Trim().Length == 0)
                        {
                            continue;
                        }
                        // pid ends as the id the reply hangs under: the root by default, the last
                        // path node created, or an existing category found by title.
                        int pid = bigid;
                        // The root is created once, on the first row that has a category. It takes
                        // id bigid, gets today's date plus "导入" as its title, parentid -1 and
                        // level 0, and bigids moves to bigid+1.
                        if (flg == true)
                        {
                            JObject itemdd = new JObject();
                            itemdd.Add("id", bigid);
                            itemdd.Add("title", DateTime.Now.ToString("yyyy-MM-dd") + "导入");
                            itemdd.Add("parentid", -1);
                            itemdd.Add("code", "");
                            itemdd.Add("modifiers", -1);
                            itemdd.Add("keys", -1);
                            itemdd.Add("html", "");
                            itemdd.Add("level", 0);
                            orgarry.Add(itemdd);

                            QuickReply qrs = new QuickReply();
                            qrs.id = bigid;
                            qrs.title = DateTime.Now.ToString("yyyy-MM-dd") + "导入";
                            qrs.parentid = -1;
                            listr.Add(qrs);

                            bigids++;
                            flg = false;

                            ((JObject)parryid).Add(bigid.ToString(), "");
                        }
                        else if (flg == false && orgarry.Count == 0)
                        {
                            iu = bigid + 1;
                        }

                        // listr is searched by exact title. For a multi-level path it holds the
                        // remaining path for each intermediate segment plus the bare last segment,
                        // so a repeated path string reuses an existing entry instead of creating
                        // new nodes.
                        if (listr.Exists(delegate (QuickReply mdls) { return mdls.title == strTypeName; }) == false)
                        {

                            string str1 = "";
                            string str2 = "";
                            int pids = bigid;

                            // Trace for "A/B/C" with bigids 102: the first pass adds node 102 "A"
                            // under the root and records 102 in parryid. The second adds 103 "B"
                            // under 102, then 104 "C" under 103, and breaks with pid 104 and
                            // bigids 105.
                            while (strTypeName.IndexOf("/") != -1)
                            {
                                str1 = strTypeName.Substring(0, strTypeName.ToString().Split('/')[0].Length);
                                str2 = strTypeName.Substring(strTypeName.ToString().Split('/')[0].Length + 1);


                                QuickReply qrs2 = new QuickReply();


                                ((JObject)jaflgnew).Add(bigids.ToString(), "");

                                qrs2.id = bigids;
                                qrs2.title = strTypeName;
                                qrs2.parentid = pids;
                                ortmp = new JObject();
                                ortmp.Add("id", bigids);
                                ortmp.Add("title", str1);
                                ortmp.Add("parentid", pids);
                                ortmp.Add("code", "");
                                ortmp.Add("modifiers", 0);
                                ortmp.Add("keys", 0);
                                ortmp.Add("html", "");
                                ortmp.Add("level", 1);
                                orgarry.Add(ortmp);

                                listr.Add(qrs2);
                                pid = bigids;
                                bigids++;

                                if (str2.IndexOf("/") == -1)
                                {
                                    ortmp = new JObject();



                                    QuickReply qrs1 = new QuickReply();


                                    ((JObject)jaflgnew).Add(bigids.ToString(), "");

                                    qrs1.id = bigids;
                                    qrs1.title = str2;
                                    // listr is only used for title lookups, so this root parentid
                                    // never reaches the result; the JSON node below links to the
                                    // previous segment.
                                    qrs1.parentid = bigid;

                                    ortmp.Add("id", bigids);
                                    ortmp.Add("title", str2);
                                    ortmp.Add("parentid", pid);
                                    ortmp.Add("code", "");
                                    ortmp.Add("modifiers", 0);
                                    ortmp.Add("keys", 0);
                                    ortmp.Add("html", "");
                                    ortmp.Add("level", 1);
                                    orgarry.Add(ortmp);

                                    listr.Add(qrs1);
                                    pid = bigids;
                                    bigids++;
                                    // break leaves strTypeName still containing "/", so the
                                    // single-segment block below is skipped for multi-level paths.
                                    break;
                                }
                                pids = bigids - 1;
                                ((JObject)parryid).Add(pids.ToString(), "");
                                strTypeName = str2;
                            }
                            // A category without "/" becomes one level-1 node under the root. As
                            // the first category, "A" gets id 102 with parentid 101, and ortmp is
                            // still the empty object made at the start of the row.
                            if (strTypeName.IndexOf("/") == -1)
                            {
                                QuickReply qrs = new QuickReply();


                                ((JObject)jaflgnew).Add(bigids.ToString(), "");

                                qrs.id = bigids;
                                qrs.title = strTypeName;
                                qrs.parentid = bigid;
                                ortmp.Add("id", bigids);
                                ortmp.Add("title", strTypeName);
                                ortmp.Add("parentid", bigid);
                                ortmp.Add("code", "");
                                ortmp.Add("modifiers", 0);
                                ortmp.Add("keys", 0);
                                ortmp.Add("html", "");
                                ortmp.Add("level", 1);
                                orgarry.Add(ortmp);
                                listr.Add(qrs);
                                pid = bigids;
                                bigids++;
                            }

                        }
                        else
                        {
                            // The category already exists, so the reply attaches to the id of the
                            // first listr entry with this title.
                            QuickReply mmm = new QuickReply();
                            if (strTypeName.IndexOf("/") != -1)
                            {
                                mmm = listr.Find(delegate (QuickReply mdls) { return mdls.title == strTypeName; });
                            }
                            else
                            {
                                mmm = listr.Find(delegate (QuickReply mdls) { return mdls.title == strTypeName; });
                            }

                            pid = mmm.id;
                        }

                        // Each reply becomes a level-2 node with the next id; after category "A"
                        // above, the first reply gets id 103 under 102.
                        QuickReply qr = new QuickReply();
                        qr.id = bigids;
                        qr.parentid = pid;

                        JObject itemtmp = new JObject();

                        string title = "";
                        string html = "";
                        if (flgnewkst == "1")
                        {
                            title = item["常用语标题"].ToString();
                            html = item["常用语内容"].ToString();
                        }
                        else if (flgnewkst == "2")
                        {
                            title = item["标题"].ToString();
                            html = item["内容"].ToString();
                        }
                        else
                        {
                            title = item["标题"].ToString();
                            html = item["内容"].ToString();
                        }
                        // A blank title skips only the reply; category nodes already created for
                        // this row remain, and their ids are not reclaimed.
                        if (title == null || title.Trim().Length == 0)
                        {
                            continue;
                        }

                        if (html == null)
                        {
                            html = "";
                        }
                        itemtmp.Add("id", bigids);
                        itemtmp.Add("title", title);
                        itemtmp.Add("parentid", pid);
                        itemtmp.Add("code", "");
                        itemtmp.Add("modifiers", 0);
                        itemtmp.Add("keys", 0);
                        itemtmp.Add("html", html);
                        itemtmp.Add("level", 2);
                        orgarry.Add(itemtmp);

                        qr.title = title;
                        listr.Add(qr);
                        bigids++;
                    }

                    bl = true;
                     // Layout "1" gets both post-passes, layout "2" only the depth pass, and other
                     // layouts neither. ssss must be 2 before the first getChildArrynews call,
                     // because that method reads and increments it.
                     if(flgnewkst=="1")
                    {
                        ssss = 2;
                        getChildArrynews(orgarry, iu);
                        getorderArrynews(orgarry, bigid);
                    }
                    else if (flgnewkst == "2")
                    {
                        ssss = 2;
                        getChildArrynews(orgarry, iu);
                    }
                    o.Add("quick", orgarry);
              
                }
                else
                {
                    // An empty path means either a cancel, reported as success with "已取消", or an
                    // OK with no file name, reported as a failure with "无效路径".
                    if (isCancel)
                    {
                        bl = true;
                        str = "已取消";
                    }
                    else
                    {
                        str = "无效路径";
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text is replaced by one of two hints: a message containing the
                // text for a file in use by another process gets the file-in-use hint, and any
                // other failure gets the damaged-file hint.
                str = ex.ToString();
                if (ex.ToString().Contains("正由另一进程使用"))
                {
                    str = "导入过程中出现错误，请查看文件是否被占用";
                }
                else
                {
                    str = "导入过程中出现错误，请查看文件是否损坏";
                }
            }
            // success, errormsg and flgnewkst are sent in every case; flgnewkst is empty when no
            // file was read or the header layout was not recognised.
            o.Add("success", bl);
            o.Add("errormsg", str);
            o.Add("flgnewkst", flgnewkst);
            result.Add("method", "SysImportKSTQuickReplyCallBack");
            // data holds o already serialized, so the returned JSON carries a nested JSON string
            // that the receiver must parse a second time.
            result.Add("data", JsonConvert.SerializeObject(o));
            
            
            return JsonConvert.SerializeObject(result);
        }
        /// <summary>
        /// Rewrites slash-containing titles of created category nodes and gathers nodes into jss.
        /// It recurses with ssss one higher each time until jss is as large as the list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void getChildArrynews(JArray tmpQuickLists, int bigid)
        {
            for (int r = 0; r < tmpQuickLists.Count; r++)
            {
                // A node qualifies for rewriting only if its title still contains "/", splits into
                // at least ssss parts, and its id is in jaflgnew.
                if (tmpQuickLists[r]["title"].ToString().IndexOf("/") != -1
                    && tmpQuickLists[r]["title"].ToString().Split('/').Length >= ssss
                    && ((JObject)jaflgnew)[tmpQuickLists[r]["id"].ToString()] != null)
                {
                    try
                    {
                        for (int k = 0; k < tmpQuickLists.Count; k++)
                        {
                            // Matching can only succeed on the first pass (ssss == 2). Segment 0
                            // must equal another node's title, and that node must sit directly
                            // under bigid; "A/B" next to a root child "A" then becomes "B" under
                            // "A".
                            if (tmpQuickLists[r]["title"].ToString().Split('/').Length >= ssss
                                && tmpQuickLists[r]["title"].ToString().Split('/')[ssss - 2] == tmpQuickLists[k]["title"].ToString()
                                && ssss == 2
                                && (int)tmpQuickLists[k]["parentid"] == bigid)
                            {
                                tmpQuickLists[r]["title"] = tmpQuickLists[r]["title"].ToString().Split('/')[ssss - 1];
                                tmpQuickLists[r]["parentid"] = tmpQuickLists[k]["id"];
                                ((JObject)jaflg)[tmpQuickLists[r]["id"].ToString()] = "";
                                ((JArray)jss).Add(tmpQuickLists[r]);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string strs = ex.ToString();
                    }
                }
                else if (ssss > 2 && ((JObject)jaflg)[tmpQuickLists[r]["id"].ToString()] == null)
                {
                    ((JObject)jaflg)[tmpQuickLists[r]["id"].ToString()] = "";
                    ((JArray)jss).Add(tmpQuickLists[r]);
                }
            }

            bool flg = true;
            // Five nodes without "/" add nothing at ssss 2, then all five at ssss 3; jss reaches
            // 5, so the call returns with ssss at 3.
            if (tmpQuickLists.Count == ((JArray)jss).Count)
            {
                flg = false;
            }
            if (flg == false)
            {
                return;
            }

            // ssss is a shared field, so each recursive call sees the higher depth, and the caller
            // sees the changed value afterward.
            ssss++;
            getChildArrynews(tmpQuickLists, bigid);
        }
        /// <summary>
        /// Merges nodes that share a title into the first one recorded under a parent listed in
        /// parryid, editing the given array in place.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void getorderArrynews(JArray tmpQuickLists, int bigid)
        {
            // parry maps a title to the id, as a string, of the first node with that title whose
            // parent is in parryid.
            parry = new JObject();

            for (int x = 0; x < tmpQuickLists.Count; x++)
            {
                // A title's first occurrence is only recorded, never moved or removed; occurrences
                // whose parent is not in parryid are not recorded.
                if (((JObject)parry)[tmpQuickLists[x]["title"].ToString()] == null)
                {
                    if (((JObject)parryid)[tmpQuickLists[x]["parentid"].ToString()] != null)
                    {
                        ((JObject)parry)[tmpQuickLists[x]["title"].ToString()] = tmpQuickLists[x]["id"].ToString();
                    }
                    continue;
                }

                if (tmpQuickLists[x]["id"] == ((JObject)parry)[tmpQuickLists[x]["title"].ToString()])
                {
                    continue;
                }

                // A later duplicate is merged only when its own parent is also listed in parryid.
                bool ct = ((JObject)parryid)[tmpQuickLists[x]["parentid"].ToString()] != null;
                if (ct == false)
                {
                    continue;
                }


                // Every node with the same title, at any level including level-2 replies, gets the
                // recorded id as parentid; that value is a string token rather than the int the
                // import wrote.
                var qs = tmpQuickLists.Where(e => e["title"].ToString().Equals(tmpQuickLists[x]["title"].ToString())).ToList<JToken>();

                foreach (var item in qs)
                {
                    if (item != null)
                    {
                        item["parentid"] = ((JObject)parry)[tmpQuickLists[x]["title"].ToString()];
                    }
                }

                // The duplicate is removed from the array in place, shifting the later elements
                // down by one.
                tmpQuickLists.RemoveAt(tmpQuickLists.IndexOf(tmpQuickLists[x]));

            }


        }

    }
}
