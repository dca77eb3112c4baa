/*
 * Exports a user's history records to an Excel file and forwards a result-setting request to a
 * remote service, reporting back to the page script in the embedded Chromium browser.
 * Export_GetExcel runs on a worker task: it pulls GetHistory results page by page, flattens each
 * row into a JObject and hands the whole array to ExcelUtils.ExportToExcel, then calls the page's
 * bindData. SetParaResult sends its JSON argument to the "setpararesult" API and returns the
 * response to the page through JCallback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ObviNo.Codes.Common;
using ObviNo.Codes.Pool;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObviNo.Codes.Bal;
using ObviNo.Codes.Model;
using System.Data.SQLite;
using Chromium;
using Net.HtmlUI;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

using static DorreBex.Code.BelnoRix;
using BelnoRix = DorreBex.Code.BelnoRix;
namespace ObviNo.Codes.Bal
{
    internal partial class HistoryBLL : Net.HtmlUI.JSObject
    {
        public async Task Export_GetExcel(string para, string exportFileName)
        {
            await Task.Run(() =>
            {
                JArray arr = new JArray();
                var param = (JObject)JObject.Parse(para);
                // Page starts at 0 because the loop increments it before each fetch, so the first
                // request is page 1, with 1000 rows per page.
                param["page"] = 0;
                param["limit"] = 1000;
                while (true)
                {
                    param["page"] = BelnoRix.ToInt(param["page"]) + 1;
                    var olddata = GetHistory(param.ToString(), out int totalCount);
                    // The loop stops only when a page comes back empty; totalCount is not
                    // consulted.
                    if (olddata.Count == 0)
                    {
                        break;
                    }
                    for (int i = 0; i < olddata.Count; i++)
                    {
                        JObject row = BelnoRix.ToJObject(olddata[i].ToObjectString(), false);
                        JObject jo = new JObject();
                        // The running number is 1-based and continues across pages, because it is
                        // taken from the size of the accumulated array.
                        jo["no"] = arr.Count + 1;
                        jo["customtag"] = row["customtag"].ToObjectString().Replace("&lt;", "");
                        jo["customerName"] = row["visitorname"].ToObjectString();
                        jo["chatTypeName"] = row["chattype"].ToObjectString();
                        jo["phone"] = row["phone"].ToObjectString();
                        jo["wxnickname"] = AsApplication.WeChatList.GetWeChatName(row["wxname"].ToObjectString());
                        jo["wx1"] = row["wx1"].ToObjectString();
                        jo["wx2"] = row["wx2"].ToObjectString();
                        jo["wx3"] = row["wx3"].ToObjectString();
                        jo["passtime"] = row["passtime"].ToObjectString();
                        jo["adminname"] = row["adminname"].ToObjectString();
                        jo["pullvisitorname"] = row["pullvisitorname"].ToObjectString();
                        // Line breaks are removed and ASCII commas become full-width commas.
                        jo["keywords"] = row["keywords"].ToObjectString().Replace("\r\n", "").Replace(",", "，").Trim(new char[] { ',' });
                        jo["pkfname"] = row["pkfname"].ToObjectString();

                        if (PublicData.ChatTypeInfo.Count > 0 && BelnoRix.IsNotEmpty(jo["chatTypeName"].ToObjectString()))
                        {
                            List<string> typeNames = new List<string>();
                            // The chat type field holds comma-separated ids. Each id is compared
                            // with every ChatTypeInfo entry and the name of each match is
                            // collected, so unknown ids are dropped. For example, "2,5" where only
                            // id 2 is listed, with name "A", becomes "A", and if no id matches the
                            // field becomes an empty joined string.
                            string[] arrTypes = jo["chatTypeName"].ToObjectString().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string chatType in arrTypes)
                            {
                                for (int j = 0; j < PublicData.ChatTypeInfo.Count; j++)
                                {
                                    if (chatType == PublicData.ChatTypeInfo[j]["id"].ToObjectString())
                                    {
                                        typeNames.Add(PublicData.ChatTypeInfo[j]["name"].ToObjectString());
                                    }
                                }
                            }
                            jo["chatTypeName"] = BelnoRix.ToListString<string>(typeNames, ",");
                        }
                        arr.Add(jo);
                    }
                }

                Thread.Sleep(1000);

                bool b = ExcelUtils.ExportToExcel(new List<String>() { "账号异常月份", "晚筛结束时间", "聊天人头象", "客户微信", "微信昵称", "客户姓名", "手机号码", "微信号", "关键词", "分配时间", "分配客服", "回访人群", "回访客服", "聊天记录" }, arr, "", "", exportFileName, (frmMain)pForm);
                // The page script receives 1 when the export succeeded and -1 otherwise.
                pForm.Chromium.Browser.GetFrame(string.Empty).ExecuteJavaScript("bindData(" + (b ? "1" : "-1") + ")");
            });
        }

        public void SetParaResult(string para)
        {
            Task.Run(() =>
            {
                SetParaResultModel rs = new SetParaResultModel();
                try
                {
                    rs = (SetParaResultModel)ServiceHelper.LrclientAPI("setpararesult", BelnoRix.ToJObject(para, false));
                }
                catch (Exception e)
                {
                    ErrorLog.AddErrorLog(e, "前台-设置历史数据");
                }
                // If the API call throws, rs is still the freshly constructed default model, so
                // the page script receives a callback in either case.
                pForm.Chromium.Browser.GetFrame(string.Empty).ExecuteJavaScript("JCallback(" + JsonConvert.SerializeObject(rs) + ")");
            });
        }
    }
}
