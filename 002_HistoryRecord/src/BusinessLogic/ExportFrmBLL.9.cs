/*
 * Writes a list of visitor chat records into a spreadsheet through NPOIHelper and returns true on
 * success or false if anything in the export throws. The sheet layout is fixed: row 0 holds a
 * banner, row 1 holds the time-range condition, row 2 holds the column titles, and visitor data
 * starts at row 3. Each visitor becomes one row whose cells are formatted per field name through a
 * large switch. When chat export is on, that visitor's messages are read from the history database
 * and written either as separate rows below the visitor or as one combined text cell.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using HistoryRecord.Model;
using Net.HtmlUI;
using System.Windows.Forms;
using Newtonsoft.Json;
using HistoryRecord.Common;
using HistoryRecord.Model.Dtos;
using static HistoryRecord.Common.CommonEnum;
using HistoryRecord.Model.SqliteModel.Chart;
using AutoMapper;
using Dapper;
using System.Web;
using Newtonsoft.Json.Linq;

namespace HistoryRecord.BusinessLogic
{
    public partial class ExportFrmBLL : JSObject
    {
        public async System.Threading.Tasks.Task<bool> ConverSearchChatHistoryToHtmlAndExport(int exChatType, NPOIHelper poiHelper, List<V_visitors> vList, bool isExportChat, string sTime, string eTime)
        {
            // Stays false unless the whole loop finishes; any exception that escapes the inner
            // handlers is caught at the bottom, logged and returned as false.
            bool result = false;
            try
            {
                // Columns are read from these mapped DTOs, not from vList, and the loop below
                // overwrites their time fields in place.
                List<V_visitorsOutputDto> visitorsList = Mapper.Map<List<V_visitors>, List<V_visitorsOutputDto>>(vList);

                // The same visible and CanExportThisColum filter is applied to these columns in
                // both the header loop and the data loop, so header column colNo and data column j
                // refer to the same field.
                List<HistoryMainTableColumn> mainTableColumn = GetHistoryHead(PublicData.Instance.DefaultReportName);
                int sheetNo = 0;
                int rowNo = 0;

                sheetNo = sheetNo + 1;
                // Row 0 gets one of two fixed banner texts, chosen by the IsMinusVersion flag.
                if (PublicData.Instance.HistoryInitData.IsMinusVersion)
                    poiHelper.WriteToCell("Sheet" + sheetNo.ToString(), 0, 0, "软件体验版 更多功能购买联系QQ000000000");
                else
                    poiHelper.WriteToCell("Sheet" + sheetNo.ToString(), 0, 0, "VENDOR.EXAMPLE | 关于本软件 更多功能购买地址：http://www.vendor.example");

                // The condition line in row 1 is written only when both bounds are non-empty;
                // otherwise the cell is written as an empty string.
                if (!string.IsNullOrEmpty(sTime) && !string.IsNullOrEmpty(eTime))
                    poiHelper.WriteToCell("Sheet" + sheetNo.ToString(), 1, 0, String.Format("当前条件 开始时间：{0} 结束时间：{1}", sTime, eTime));
                else
                    poiHelper.WriteToCell("Sheet" + sheetNo.ToString(), 1, 0, "");

                // rowNo counts visitor rows and message rows together; every cell is written at
                // rowNo + 3 to leave room for the banner, condition and header rows.
                foreach (var v in visitorsList)
                {
                    // The four time fields are passed through CheckData.GetStringDataTime before
                    // any column reads them, so the switch below sees the converted strings.
                    v.vtime = CheckData.GetStringDataTime(v.vtime, "");
                    v.lastvisit = CheckData.GetStringDataTime(v.lastvisit, "");
                    v.firstvisit = CheckData.GetStringDataTime(v.firstvisit, "");
                    v.chattime = CheckData.GetStringDataTime(v.chattime, "");
                    //判断是否为xstweb来源的会话
                    bool isxtsVisit = !String.IsNullOrEmpty(v.peldetra_source) && v.peldetra_source.Equals("xstweb");

                    // Both word counts are computed once per visitor because the chatkind column
                    // needs them for kinds 5 to 7.
                    int wordscount = CheckData.Check_Int(v.wordscount);
                    int owordscount = CheckData.Check_Int(v.owordscount);

                    // The header is written when rowNo is 0, which is true for the first visitor,
                    // and again whenever rowNo reaches 59999, after which rowNo is set back to 0.
                    // The header always goes to row 2.
                    if (rowNo == 59999 || rowNo == 0)
                    {
                        rowNo = 0;
                        int colNo = 0;
                        foreach (HistoryMainTableColumn l in mainTableColumn
                                                            .Where(l => l.visible && PublicClass.CanExportThisColum(l.field)))
                        {
                            // Each header cell has its own try so one failing write is logged
                            // without stopping the export; colNo is advanced only when the write
                            // does not throw.
                            try
                            {
                                if (l != null)
                                    poiHelper.WriteToCell("Sheet" + sheetNo.ToString(), 2, colNo, l.title);
                                colNo++;
                            }
                            catch (Exception ex)
                            {
                                Logger.debug("导出的数据异常-Excel0", ex);
                            }
                        }
                        // The default width of 15 is set once each time the header is written.
                        poiHelper.SetDefaultColumnWidth("Sheet" + sheetNo.ToString(), 15);
                    }

                    // j is the data column index and ends equal to the number of exported columns,
                    // which the combined-chat mode later uses as the column for the chat text. ik
                    // holds the text for the current cell and is declared outside the loop, so a
                    // case that does not assign it leaves the previous column's value.
                    int j = 0;
                    string ik = "";
                    foreach (HistoryMainTableColumn l in mainTableColumn
                                                        .Where(l => l.visible && PublicClass.CanExportThisColum(l.field)))
                    {
                        // WriteTagCell is called for every column before the property value is
                        // looked up.
                        WriteTagCell(poiHelper, sheetNo, rowNo, v, j, ik, l);
                        // The property is found by reflection using the column's field name. A
                        // field with no matching property makes GetProperty return null, and the
                        // call on it throws into the outer catch, which ends the export with
                        // false.
                        Object aj = v.GetType().GetProperty(l.field).GetValue(v, null);
                        // Null values write nothing, but j is still incremented below, so later
                        // cells stay under their headers.
                        if (aj != null)
                        {
                            string field = l.field;
                            switch (field)
                            {
                                case "content":
                                case "all_content":
                                case "edit_content":
                                    string ntr = CheckData.Check_String(v.GetType().GetProperty("content").GetValue(v, null));
                                    if (!String.IsNullOrEmpty(ntr) && ntr.Split('\u001a').Length >= 2)
                                    {
                                        int i2 = 0;
                                        //提交
                                        if (l.field.Equals("edit_content"))
                                            i2 = 1;
                                        //接收
                                        if (l.field.Equals("content"))
                                            i2 = 2;
                                        ik = ntr.Split('\u001a')[i2];
                                    }
                                    break;
                                case "usetimes":
                                    // Seconds become h:m:s without zero padding. For example, 3725
                                    // gives DivRem(3725, 3600) = 1 with remainder 125, then
                                    // DivRem(125, 60) = 2 with remainder 5, so the cell shows
                                    // "1:2:5".
                                    int s = CheckData.Check_Int(aj);

                                    int hours = Math.DivRem(s, 3600, out int f);
                                    int min = Math.DivRem(f, 60, out f);
                                    ik = hours + ":" + min + ":" + f;
                                    break;
                                case "chatkind":
                                    int kindVal = CheckData.Check_Int(aj);
                                    // Only kinds 5, 6 and 7 use the overload that also takes the
                                    // visitor's and operator's word counts.
                                    if (kindVal > 4 && kindVal < 8)
                                        ik = PublicClass.ChatkindToText(kindVal, wordscount, owordscount);
                                    else
                                        ik = PublicClass.ChatkindToText(kindVal);
                                    break;
                                case "keyword":
                                    // The keyword is trimmed in stages that depend on the record.
                                    // Records with a peldetra_id lose leading parenthesised and
                                    // bracketed course info. Records whose cid starts with "BD"
                                    // lose markers at the start and end. Records whose
                                    // extendfield3 passes the SoGouTGManage check always lose the
                                    // end marker, and lose the title only when IsQuanzishouji also
                                    // holds.
                                    string keyword = CheckData.Check_String(aj);
                                    if (!string.IsNullOrEmpty(v.peldetra_id))
                                    {
                                        keyword = PeldetraManager.RemoveAllCourseInfoInBeginParentheses(keyword);
                                        keyword = PeldetraManager.RemoveAllCourseInfoInBeginBrackets(keyword);
                                    }
                                    if (v.cid.StartsWith("BD"))
                                    {
                                        keyword = ByteDanceTGManage.RemoveKeywordWordBeginMd(keyword);
                                        keyword = ByteDanceTGManage.RemoveKeywordWordEndMd(keyword);
                                    }

                                    if (!string.IsNullOrEmpty(v.extendfield3))
                                    {
                                        if (SoGouTGManage.CheckHasQuanziGuanggaoWord(v.extendfield3))
                                        {
                                            if (SoGouTGManage.IsQuanzishouji(v.cid, v.sid))
                                            {
                                                keyword = SoGouTGManage.removeSougouQuanziTitle(keyword);
                                            }
                                            keyword = SoGouTGManage.removeEndMd(keyword);
                                        }
                                    }
                                    // HTML formatting is cleaned before entities are decoded. A
                                    // keyword that contains the fixed landing-page referrer string
                                    // is blanked.
                                    ik = CheckData.CleanHtmlFormat(keyword);
                                    ik = HttpUtility.HtmlDecode(ik);
                                    if (ik.Contains("https://landing.example/default/splitScreen?referrer=https%3A%2F%2Fwww.baidu.com%2Fbaidu.php"))
                                    {
                                        ik = "";
                                    }
                                    break;
                                case "startkind":
                                    ik = PublicClass.StartkindToString(aj);
                                    break;
                                case "endkind":
                                    ik = PublicClass.EndkindToString(aj);
                                    break;
                                case "word":
                                    // The word, referurl and chaturl columns are URL-decoded so
                                    // percent-escaped text is readable in the sheet.
                                    ik = HttpUtility.UrlDecode(aj.ToString());
                                    break;
                                case "referurl":
                                    ik = HttpUtility.UrlDecode(aj.ToString());
                                    break;
                                case "chaturl":
                                    ik = HttpUtility.UrlDecode(aj.ToString());
                                    break;
                                case "timezone":
                                    ik = CheckData.TimeZonetoString(aj);
                                    break;
                                case "ip":
                                    ik = aj.ToString();
                                    break;
                                case "area":
                                    ik = aj.ToString();
                                    break;
                                case "remark":
                                    ik = aj.ToString();
                                    // Runs of CR or LF are collapsed to one space so remark and
                                    // memo stay on one visual line in the cell.
                                    ik = Regex.Replace(ik, "[\\r\\n]+", " ");
                                    break;
                                case "memo":
                                    ik = aj.ToString();
                                    ik = Regex.Replace(ik, "[\\r\\n]+", " ");
                                    break;
                                case "staytimes":
                                    // Uses the same h:m:s conversion as usetimes. For example, 59
                                    // gives "0:0:59".
                                    int st = CheckData.Check_Int(aj);

                                    int stHours = Math.DivRem(st, 3600, out int stSec);
                                    int stMin = Math.DivRem(stSec, 60, out stSec);
                                    ik = stHours + ":" + stMin + ":" + stSec;
                                    break;
                                case "usedeviceos":
                                    ik = PublicClass.CheckChatKindText(aj.ToString());
                                    break;
                                case "source":
                                    // The source value is mapped to text only for cid values
                                    // starting with "BD"; every other source is written as stored.
                                    if (v.cid.StartsWith("BD"))
                                        ik = PublicClass.ConvertByteDanceTGKindToText(aj.ToString());
                                    else
                                        ik = aj.ToString();
                                    break;
                                case "timestr":
                                    // A numeric value is treated as seconds added to
                                    // DateTime.MinValue. For example, 90 gives "0001-01-01
                                    // 00:01:30". A non-numeric value is written unchanged.
                                    int s2 = -1;
                                    if (Int32.TryParse(aj.ToString(), out s2))
                                    {
                                        DateTime n = DateTime.MinValue;
                                        n = n.AddSeconds(s2);
                                        ik = n.ToString("yyyy-MM-dd HH:mm:ss");
                                    }
                                    else
                                        ik = aj.ToString();
                                    break;
                                case "lastmove":
                                    if (!String.IsNullOrEmpty(aj.ToString()))
                                    {
                                        // The value is parsed as a double and rounded
                                        // half-to-even, so "2.5" becomes 2 and "3.5" becomes 4. A
                                        // non-numeric string throws into the outer catch.
                                        int mouseTime = (int)Math.Round(double.Parse(aj.ToString()), 0, MidpointRounding.ToEven);
                                        if (mouseTime > 0)
                                        {

                                            DateTime n2 = DateTime.MinValue;
                                            n2 = n2.AddSeconds(mouseTime);
                                            ik = n2.ToString("yyyy-MM-dd HH:mm:ss");
                                        }
                                        else if (mouseTime < 0)
                                        {
                                            mouseTime = mouseTime * (-1);
                                            DateTime n2 = DateTime.MinValue;
                                            n2 = n2.AddSeconds(mouseTime);
                                            ik = n2.ToString("yyyy-MM-dd HH:mm:ss");
                                        }
                                        else
                                            ik = String.Empty;
                                    }
                                    else
                                        ik = aj.ToString();
                                    break;
                                case "pagevisit":
                                    string json = aj.ToString();
                                    // The text is not parsed; it is checked for four substrings,
                                    // and each one found adds a label in a fixed order. For
                                    // example, text containing both "IsFirst=" and "interval"
                                    // gives "首次访问,刷新页面". An empty value leaves ik unchanged.
                                    if (!String.IsNullOrEmpty(json))
                                    {
                                        List<string> pageVisit = new List<string>();
                                        if (json.Contains("IsFirst="))
                                        {
                                            pageVisit.Add("首次访问");
                                        }
                                        if (json.Contains("interval"))
                                        {
                                            pageVisit.Add("刷新页面");
                                        }
                                        if (json.Contains("IsIdentityType="))
                                        {
                                            pageVisit.Add("会话身份改");
                                        }
                                        if (json.Contains("IsReferUrlChange="))
                                        {
                                            pageVisit.Add("追踪源地址");
                                        }
                                        if (pageVisit.Count > 0)
                                        {
                                            ik = String.Join(",", pageVisit);
                                        }
                                        else
                                            ik = String.Empty;
                                        pageVisit = null;
                                    }
                                    break;
                                case "recordkind":
                                    // A value of "1" maps to the seven-day label and any other
                                    // value maps to the custom-record label.
                                    if (aj != null)
                                        ik = aj.ToString() == "1" ? "七天记录" : "自定义记录";
                                    break;
                                default:
                                    // All other fields are written as their string form. The
                                    // xstweb check here only blanks values that
                                    // CheckIsBaiduAppMsgCenterUrl matches.
                                    if (isxtsVisit && (!(!l.field.Equals("chaturl") && !l.field.Equals("referurl")) || l.field.Equals("word")))
                                    {
                                        if (PeldetraManager.CheckIsBaiduAppMsgCenterUrl(aj.ToString()))
                                            ik = "";
                                        else
                                            ik = aj.ToString();
                                    }
                                    else
                                        ik = aj.ToString();
                                    break;
                            }
                            // Row offset 3 skips the banner, condition and header rows.
                            poiHelper.WriteToCell("Sheet" + sheetNo.ToString(), rowNo + 3, j, ik);
                        }
                        j++;
                    }

                    if (isExportChat)
                    {
                        // The visitor's messages are looked up by matching visitoridsort against
                        // the visitor's id, using a parameter instead of building the id into the
                        // SQL text.
                        DynamicParameters p2 = new DynamicParameters();
                        string sql = "SELECT * FROM chatwords WHERE visitoridsort=@visitoridsort";
                        p2.Add("visitoridsort", v.id, null, null, null);
                        List<ChatWords> chatWordsList = await _dal.GetList<ChatWords>(SWTDBType.历史记录, sql, p2);


                        // exChatType 0 writes each message on its own row under the visitor. Any
                        // other value joins all messages into one cell in that visitor's row.
                        if (exChatType == 0)
                        {
                            // Messages start one row below the visitor row, and column 0 holds the
                            // time, column 1 the speaker label and column 2 the text.
                            rowNo = rowNo + 1;
                            // Messages are sorted by amendtime so they appear in order in the
                            // sheet.
                            foreach (ChatWords c in chatWordsList.OrderBy(l => l.amendtime).ToList())
                            {
                                // For cid values whose uppercase form has this prefix, kind and
                                // text are converted first. They are copied to locals because
                                // properties cannot be passed by ref, and the results are written
                                // back to c.
                                if (v.cid.ToUpper().StartsWith("BAIDU_QUEEN"))
                                {
                                    int kind = c.kind;
                                    string text = c.text;
                                    TencentTGManage.ConvertContentToSWT(ref kind, ref text);
                                    c.kind = kind;
                                    c.text = text;
                                }
                                string s1 = "";
                                // Kind 3 is labelled with its literal plus the operator name in
                                // parentheses when one is present. Text starting with a backslash
                                // and a quote is blanked.
                                if (c.kind == 3)
                                {
                                    s1 = "客户说";
                                    if (!String.IsNullOrEmpty(c.cw_operator))
                                        s1 = s1 + "(" + c.cw_operator + ")";
                                    if (c.text.StartsWith("\\\""))
                                    {
                                        c.text = "";
                                    }
                                    // Text starting with "[{" gets an extra suffix on the label.
                                    // Every "[{" is removed and the rest is parsed as a JArray to
                                    // read the first element's Message. If parsing fails, the text
                                    // with "[{" removed is kept.
                                    if (c.text.StartsWith("[{"))
                                    {
                                        s1 += "说";
                                        try
                                        {
                                            JArray a = JArray.Parse(c.text.Replace("[{", ""));
                                            c.text = a[0]["Message"].ToString();
                                        }
                                        catch (Exception e)
                                        {
                                            c.text = c.text.Replace("[{", "");
                                        }
                                    }
                                }
                                else if (c.kind == 2)
                                {
                                    s1 = "访客说";
                                    if (c.text.StartsWith("\\\""))
                                    {
                                        c.text = "";
                                    }
                                }
                                else if (c.kind == 31 && c.text.StartsWith("SystemPlugin"))
                                {
                                    s1 = "系统插件";
                                    c.text = c.text.Replace("SystemPlugin", "");
                                    if (c.text.StartsWith("{{nick}}"))
                                    {
                                        s1 += "说";
                                        c.text = c.text.Replace("{{nick}}", "");
                                    }
                                }
                                else
                                    continue;

                                poiHelper.WriteToCell("Sheet" + sheetNo.ToString(), rowNo + 3, 0, c.amendtime.ToString("yyyy-MM-dd HH:mm:ss"));
                                poiHelper.WriteToCell("Sheet" + sheetNo.ToString(), rowNo + 3, 1, s1);

                                // Text that is empty after removing HTML tags is written as the
                                // emoji-or-image placeholder.
                                string cont = PublicClass.RemoveHtmlTag(c.text);
                                poiHelper.WriteToCell("Sheet" + sheetNo.ToString(), rowNo + 3, 2, String.IsNullOrEmpty(cont) ? "[表情或图片]" : cont);
                                rowNo = rowNo + 1;
                            }
                        }
                        else
                        {
                            // s2 collects every kept message of this visitor and is written to a
                            // single cell.
                            string s2 = string.Empty;
                            foreach (ChatWords c in chatWordsList.OrderBy(l => l.amendtime).ToList())
                            {
                                if (v.cid.ToUpper().StartsWith("BAIDU_QUEEN"))
                                {
                                    int kind = c.kind;
                                    string text = c.text;
                                    TencentTGManage.ConvertContentToSWT(ref kind, ref text);
                                    c.kind = kind;
                                    c.text = text;
                                }
                                string s1 = string.Empty;
                                if (c.kind == 3)
                                {
                                    s1 = "客户说";
                                    if (!string.IsNullOrEmpty(c.cw_operator))
                                    {
                                        s1 = s1 + "(" + c.cw_operator + ")";
                                    }
                                    if (c.text.StartsWith("\\\""))
                                    {
                                        c.text = "";
                                    }
                                    if (c.text.StartsWith("[{"))
                                    {
                                        s1 += "说";
                                        try
                                        {
                                            JArray a = JArray.Parse(c.text.Replace("[{", ""));
                                            c.text = a[0]["Message"].ToString();
                                        }
                                        catch (Exception e)
                                        {
                                            c.text = c.text.Replace("[{", "");
                                        }
                                    }
                                }
                                else if (c.kind == 2)
                                {
                                    s1 = "访客说";
                                    if (c.text.StartsWith("\\\""))
                                    {
                                        c.text = "";
                                    }
                                }
                                else if (c.kind == 31 && c.text.StartsWith("SystemPlugin"))
                                {
                                    s1 = "系统插件";
                                    c.text = c.text.Replace("SystemPlugin", "");
                                    if (c.text.StartsWith("{{nick}}"))
                                    {
                                        s1 += "说";
                                        c.text = c.text.Replace("{{nick}}", "");
                                    }
                                }
                                else if (c.kind == 31)
                                {
                                    if (c.text.StartsWith("baidu:"))
                                    {
                                        s1 = PeldetraManager.baiduAutoMsgName;
                                        c.text = c.text.Replace("baidu:", "");
                                        if (c.text.StartsWith("独立事业：自动回复内容介绍产品"))
                                        {
                                            s1 = PeldetraManager.baiduRobotZhiNengTiMsgName;
                                            c.text = c.text.Replace("独立事业：自动回复内容介绍产品", "");
                                        }
                                    }
                                    else if (c.text.StartsWith("SOGouWebSiteRobotTempSendMsg://"))
                                    {
                                        s1 = PeldetraManager.baiduAutoMsgName;
                                        c.text = c.text.Replace("SOGouWebSiteRobotTempSendMsg://", "");
                                        if (c.text.StartsWith("route_id=zhinengkefu"))
                                        {
                                            s1 = QuDao360TGManage.qudaoRobotZhiNengTiMsgName;
                                            c.text = c.text.Replace("route_id=zhinengkefu", "");
                                        }
                                    }
                                    else if (c.text.StartsWith("AutoReplyAcceptor://"))
                                    {
                                        s1 = "自动回复context";
                                        c.text = c.text.Replace("AutoReplyAcceptor://", "");
                                    }
                                    else if (c.text.StartsWith("https://"))
                                    {
                                        s1 = "自动回复context";
                                        c.text = c.text.Replace("https://", "").Replace("http://", "");
                                    }
                                    else if (c.text.StartsWith("AutoReply///"))
                                    {
                                        s1 = "自动回复context";
                                        c.text = c.text.Replace("AutoReply///", "");
                                    }
                                    else
                                        continue;
                                }
                                else
                                    continue;
                                // The timestamp is added to the label only when the label is
                                // non-empty. For example, label X, time T and text "hi" add
                                // "X(T)hi" followed by a blank line.
                                if (!String.IsNullOrEmpty(s1))
                                {
                                    s1 += "(" + c.amendtime.ToString("yyyy-MM-dd HH:mm:ss") + ")";
                                }
                                s2 = s2 + s1;
                                string cont = PublicClass.RemoveHtmlTag(c.text);
                                s2 += String.IsNullOrEmpty(cont) ? "[表情或图片]" : cont;
                                s2 = s2 + "\r\n\r\n";
                            }

                            // The combined text goes in column j, one past the last data column.
                            // If the write throws, an empty cell is written instead.
                            try
                            {
                                poiHelper.WriteToCell("Sheet" + sheetNo.ToString(), rowNo + 3, j, s2);
                            }
                            catch (Exception e)
                            {
                                poiHelper.WriteToCell("Sheet" + sheetNo.ToString(), rowNo + 3, j, "");
                            }
                            s2 = null;
                        }
                    }

                    // The row advances once more after each visitor. In per-row mode this puts the
                    // next visitor below that visitor's last message row.
                    rowNo = rowNo + 1;
                }

                result = true;

            }
            catch (Exception ex)
            {
                // Any failure anywhere in the export, including the database query, is logged and
                // reported to the caller as false.
                Logger.debug("导出的数据异常-Excel2", ex);
                result = false;
            }
            return result;
        }
    }
}
