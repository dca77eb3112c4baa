/*
 * Builds a spreadsheet from a JSON request and saves it to a path the caller chooses, then reports
 * the outcome as a small JSON object. The request's "jalist" value is itself JSON text, and that
 * text's own "jalist" array holds one record per row. NPOIHelper writes each record into eight
 * columns under a fixed header row. Every exception is caught, so callers always get a result
 * string.
 */
using System;
using System.Data.SQLite;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Web;
using ObviNor.Common;

namespace ObdaNor.Dal
{
    public class DaoHistorical
    {
        /// <summary>
        /// Returns text such as {"success": true, "error": ""}; error is set only in the
        /// cancellation case handled in the catch block.
        /// </summary>
        public static string GetTalkexcelall(string paras)
        {
            JObject ret = new JObject();
            string strerror = "";
            bool blsuc = false;
            int r = 0;
            try
            {
            JArray jalist = new JArray();
            JObject objpara = (JObject)JObject.Parse(paras);

            // The nested value is parsed in two steps: first as an object, then its inner "jalist"
            // as an array.
            string jalistpara = objpara["jalist"].ToString();
            string filepath = objpara["filepath"].ToString();
                    
            JObject data = (JObject)JObject.Parse(jalistpara.ToString());
            jalist = (JArray)JArray.Parse(data["jalist"].ToString());

            JObject jparetu = new JObject();
            string filenames = "历史记录";
            filenames = filenames + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";
            NPOIHelper npo = new NPOIHelper();
            npo.SaveFile = filepath;

            // Row 0 holds the header, and data rows start at row 1.
            npo.WriteToCell("sheet1", r, 0, "临时身份");
                npo.WriteToCell("sheet1", r, 1, "永久身份");
                    npo.WriteToCell("sheet1", r, 2, "消息类型");
                npo.WriteToCell("sheet1", r, 3, "消息内容");
                    npo.WriteToCell("sheet1", r, 4, "对话开始时间");
                    npo.WriteToCell("sheet1", r, 5, "对话结束时间");
                npo.WriteToCell("sheet1", r, 6, "客服消息总数");
                    npo.WriteToCell("sheet1", r, 7, "访客消息总数");

            int num = 1;
            // Rows are written at r + 1 and r grows once per record, so record i lands on row i +
            // 1. Because num never changes, every row goes to sheet1. A missing field makes
            // ToString throw on null, which ends the export with success false.
            for (int i = 0; i < jalist.Count; i++)
            {
                    string out1 = "";
                    npo.WriteToCell("sheet" + num.ToString(), r + 1, 0, jalist[i]["sid"].ToString());
                    npo.WriteToCell("sheet" + num.ToString(), r + 1, 1, jalist[i]["cid"].ToString());
                    // Source codes 0 to 3 each map to a fixed label; any other code leaves this
                    // column empty.
                    if (jalist[i]["source"].ToString() == "0")
                    {
                        out1 = "客户:";
                    }
                    if (jalist[i]["source"].ToString() == "2")
                    {
                        out1 = "系统消息:";
                    }
                if (jalist[i]["source"].ToString() == "1")
                {
                    out1 = "客服:";
                }
                    if (jalist[i]["source"].ToString() == "3")
                    {
                        out1 = "开场白消息:";
                    }
                    npo.WriteToCell("sheet" + num.ToString(), r + 1, 2, out1);
                    npo.WriteToCell("sheet" + num.ToString(), r + 1, 3, jalist[i]["content"].ToString());
                    npo.WriteToCell("sheet" + num.ToString(), r + 1, 4, jalist[i]["createtime"].ToString());
                    npo.WriteToCell("sheet" + num.ToString(), r + 1, 5, jalist[i]["endtime"].ToString());
                    npo.WriteToCell("sheet" + num.ToString(), r + 1, 6, jalist[i]["vismsgcount"].ToString());
                    npo.WriteToCell("sheet" + num.ToString(), r + 1, 7, jalist[i]["cusmsgcount"].ToString());
                r++;
            }
            npo.SaveAsFile();

            blsuc = true;
            }
            catch (Exception e)
            {
                // An exception with the message "no file!" is reported as "cancel" and not logged;
                // every other exception is logged and leaves error empty.
                if (e.Message== "no file!")
                {
                    strerror = "cancel";
                }
                else
                    MyDebug.debug("历史记录获取表格数据异常", e);
            }

            // blsuc becomes true only after SaveAsFile returns without throwing.
            ret.Add("success", blsuc);
            ret.Add("error", strerror);
            return ret.ToString();
        }
    }
}
