using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZenteTo.Common;

namespace ZenteTo
{
    // Dispatch targets of the page bridge (FrmJavaScriptFun) and a member of FrmJavaScriptAPI.3 that the first commit
    // calls but holds nowhere; each answers in the reply form of its neighbours (CallBackApiName / CallBackArgs).
    internal partial class FrmJavaScriptAPI
    {
        /// <summary>
        /// SYF_WorkStat_ContactList_SY: exports the searched history (args[1]: the search of GetHistoryList with
        /// _total and pagesize) to an Excel file chosen in the save dialog, page by page like ExportHtmlHistoryData.
        /// </summary>
        internal object ExportExcelHistoryData(List<string> args)
        {
            JObject call_json = new JObject();
            call_json["CallBackApiName"] = "ExportExcelHistoryDataOk";
            JObject data = new JObject();
            try
            {
                if (!PublicData.Initcomplete)
                {
                    data["status"] = "fail";
                    data["msg"] = "初始化失败";
                    call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");
                    return call_json;
                }
                JObject argsObj = JObject.Parse(args[1]);
                double pages = Math.Ceiling(ConvertTo.ToDouble(argsObj["_total"]) / ConvertTo.ToDouble(argsObj["pagesize"]));
                if (!(pages > 0))
                {
                    data["status"] = "fail";
                    data["msg"] = "搜索后没有数据";
                    call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");
                    return call_json;
                }
                SaveExcelFilePath = string.Empty;
                Thread thN = new Thread(new ParameterizedThreadStart(InvokeMethod));
                thN.IsBackground = true;
                thN.SetApartmentState(ApartmentState.STA);
                thN.Start(string.Format("历史数据_{0}.xls", DateTime.Now.ToString("yyyyMMddHHmmss")));
                thN.Join();
                if (string.IsNullOrEmpty(SaveExcelFilePath))
                {
                    data["status"] = "fail";
                    data["msg"] = "未选文件";
                    call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");
                    return call_json;
                }
                // Each page's rows are the "data" list of its answer (GetLocalData.GetHistoryDataWeiboList).
                List<JObject> rows = new List<JObject>();
                for (int i = 1; i <= pages; i++)
                {
                    argsObj["page"] = i;
                    args[1] = argsObj.ToString(Formatting.None);
                    JObject page = JObject.Parse(ConvertTo.ToObjectString(GetHistoryList(args)["Data"]));
                    if (page["data"] is JArray statuses)
                    {
                        rows.AddRange(statuses.OfType<JObject>());
                    }
                }
                DataTable dt = new DataTable("历史数据");
                foreach (JObject row in rows)
                {
                    foreach (JProperty p in row.Properties())
                    {
                        if (!dt.Columns.Contains(p.Name))
                        {
                            dt.Columns.Add(p.Name);
                        }
                    }
                }
                foreach (JObject row in rows)
                {
                    DataRow dr = dt.NewRow();
                    foreach (JProperty p in row.Properties())
                    {
                        dr[p.Name] = ConvertTo.ToObjectString(p.Value);
                    }
                    dt.Rows.Add(dr);
                }
                if (dt.Rows.Count == 0)
                {
                    data["status"] = "fail";
                    data["msg"] = "搜索后没有数据";
                    call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");
                    return call_json;
                }
                DataSet ds = new DataSet();
                ds.Tables.Add(dt);
                new NPOIHelper(SaveExcelFilePath) { SaveFile = SaveExcelFilePath }.DataSetToExcelFile(ds);
                data["status"] = "ok";
                data["msg"] = "已导出";
            }
            catch (Exception ex)
            {
                data["status"] = "fail";
                data["msg"] = "异常";
                Loger.ErrLog("导出历史表格出错", ex.Message);
            }
            call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");
            return call_json;
        }

        /// <summary>
        /// f766b3d1d0de89d2c894368d3763382f: downloads the voice message at args[1].url into the account's voice folder
        /// (kept once loaded) and answers its local path.
        /// </summary>
        internal object LoadVoice(List<string> args)
        {
            return VoiceReply("LoadVoiceOk", args, false);
        }

        /// <summary>SYS_LoadVoice: loads the voice message like LoadVoice and plays it with the system's player.</summary>
        internal object PlayVoice(List<string> args)
        {
            return VoiceReply("PlayVoiceOk", args, true);
        }

        private JObject VoiceReply(string method, List<string> args, bool play)
        {
            JObject call_json = new JObject();
            call_json["CallBackApiName"] = method;
            JObject data = new JObject();
            try
            {
                string url = ConvertTo.ToObjectString(JObject.Parse(args[1])["url"]);
                if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                {
                    data["status"] = "fail";
                    data["msg"] = "参数不对";
                    call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");
                    return call_json;
                }
                string name = Path.GetFileName(uri.AbsolutePath);
                string path = Path.Combine(PublicData.LrDataPath, PublicData.LrID, "Weibo", "voice", string.IsNullOrEmpty(name) ? url.GetHashCode().ToString("x") : name);
                if (!File.Exists(path) && !DownloadFile.DownloadSaveFile(uri.AbsoluteUri, path))
                {
                    data["status"] = "fail";
                    data["msg"] = "下载失败";
                    call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");
                    return call_json;
                }
                if (play)
                {
                    System.Diagnostics.Process.Start(path);
                }
                data["status"] = "ok";
                data["path"] = path;
            }
            catch (Exception ex)
            {
                data["status"] = "fail";
                data["msg"] = "异常";
                Loger.ErrLog("语音出错", ex.Message);
            }
            call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");
            return call_json;
        }

        /// <summary>
        /// Keeps the counts that the server answered to SetStatisticsData (CommentNum, LikeNum, TransferNum of the
        /// post jo.mid) in the local status table, one row a post and day.
        /// </summary>
        private void UpdateLocalStatisticsData(JObject jo, string responseHtml)
        {
            JObject counts = JsonConvert.DeserializeObject(responseHtml) as JObject;
            if (counts == null)
            {
                return;
            }
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            new DataAccessSqlite().ExecuteSql(
                "REPLACE INTO Weibo_StatusCountInfo (Company_UID, Status_ID, CountDate, CommentNum, LikeNum, TransferNum, StatisticsTime, Create_Time, Update_Time) "
                + "VALUES (@company, @status, @day, @comment, @like, @transfer, @now, @now, @now)",
                new SQLiteParameter("@company", ConvertTo.ToObjectString(jo["CompanyUID"])),
                new SQLiteParameter("@status", ConvertTo.ToObjectString(jo["mid"])),
                new SQLiteParameter("@day", DateTime.Now.ToString("yyyy-MM-dd")),
                new SQLiteParameter("@comment", ConvertTo.ToInt(counts["CommentNum"])),
                new SQLiteParameter("@like", ConvertTo.ToInt(counts["LikeNum"])),
                new SQLiteParameter("@transfer", ConvertTo.ToInt(counts["TransferNum"])),
                new SQLiteParameter("@now", now));
        }
    }
}
