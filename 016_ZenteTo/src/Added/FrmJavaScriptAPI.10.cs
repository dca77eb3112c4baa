using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using Newtonsoft.Json.Linq;
using ZenteTo.Common;

namespace ZenteTo
{
    // Dispatch targets of FrmJavaScriptFun.bgw_DoWork that the first commit does not hold under their own names:
    // each joins the GetLocalData query that does the work, in the reply shape of GetProfileInfo (state, data).
    internal partial class FrmJavaScriptAPI
    {
        /// <summary>RUF_Station_ThePGC_SY: the customers' short names (GetLocalData.GetFirstCustomersInfo).</summary>
        internal object GetFirstCustomersInfo(List<string> args)
        {
            return LocalReply("GetFirstCustomersInfo", () => GetLocalData.GetFirstCustomersInfo());
        }

        /// <summary>SYF_GetAllCustomerLists: the customers' labels (GetLocalData.GetAllCustomers).</summary>
        internal object GetAllCustomersInfo(List<string> args)
        {
            return LocalReply("GetAllCustomersInfo", () => GetLocalData.GetAllCustomers());
        }

        /// <summary>LRF_GetFensiTypeInfoNew: the fan types of the local cache (GetLocalData.GetFensiTypeInfo).</summary>
        internal object GetFensiTypeInfoNew(List<string> args)
        {
            return LocalReply("GetFensiTypeInfoNew", () => GetLocalData.GetFensiTypeInfo(JObject.Parse(args[1])));
        }

        /// <summary>SYF_GetDailyReport: the daily statistics page (GetLocalData.GetDailyStatisticsData).</summary>
        internal object GetDailyData(List<string> args)
        {
            return LocalReply("GetDailyData", () => GetLocalData.GetDailyStatisticsData(JObject.Parse(args[1]).ToObject<Dictionary<string, object>>()));
        }

        /// <summary>RUF_StationSeetingsManage_Show_SY: saves an account's remark (GetLocalData.UpdateSimpleName).</summary>
        internal object SetSimpleName(List<string> args)
        {
            return LocalReply("SetSimpleName", () =>
            {
                JObject jo = JObject.Parse(args[1]);
                GetLocalData.UpdateSimpleName(ConvertTo.ToObjectString(jo["CompanyUID"]), ConvertTo.ToObjectString(jo["SimpleName"]));
                return "";
            });
        }

        /// <summary>
        /// SYF_WorkStat_Status: an account's Weibo posts with their statistics binding (CommonSqlText.GetStatisticsStatusDataSql),
        /// newest first.
        /// </summary>
        internal object GetStatisticsStatusData(List<string> args)
        {
            return LocalReply("GetStatisticsStatusData", () =>
            {
                JObject jo = JObject.Parse(args[1]);
                string sql = string.Format(CommonSqlText.GetStatisticsStatusDataSql, "and a.Company_UID = @CompanyUID", "order by a.Status_CreateTime desc");
                DataSet ds = new DataAccessSqlite().Query(sql, new[] { new System.Data.SQLite.SQLiteParameter("@CompanyUID", ConvertTo.ToObjectString(jo["CompanyUID"])) });
                return OutRet.JsonResultData("Success", Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0]), string.Empty, 0L, 0, 0);
            });
        }

        /// <summary>
        /// SYF_WorkStat_UI_SY: exports the statistics table (GetLocalData.GetStatisticsDataForExport) to an Excel file
        /// that the user picks in the save dialog of InvokeMethod, in the reply form of ExportHtmlHistoryData.
        /// </summary>
        internal object ExportExcelData(List<string> args)
        {
            JObject call_json = new JObject();
            call_json["CallBackApiName"] = "ExportExcelDataOk";
            JObject data = new JObject();
            try
            {
                DataSet ds = GetLocalData.GetStatisticsDataForExport(JObject.Parse(args[1]));
                if (ds.Tables.Count == 0)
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
                thN.Start(string.Format("统计数据_{0}.xls", DateTime.Now.ToString("yyyyMMddHHmmss")));
                thN.Join();
                if (string.IsNullOrEmpty(SaveExcelFilePath))
                {
                    data["status"] = "fail";
                    data["msg"] = "未选文件";
                    call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");
                    return call_json;
                }
                new NPOIHelper(SaveExcelFilePath) { SaveFile = SaveExcelFilePath }.DataSetToExcelFile(ds);
                data["status"] = "ok";
                data["msg"] = "已导出";
            }
            catch (Exception ex)
            {
                data["status"] = "fail";
                data["msg"] = "异常";
                Loger.ErrLog("导出表格出错", ex.Message);
            }
            call_json["CallBackArgs"] = data.ToString().Replace("\r\n", "");
            return call_json;
        }

        private static JObject LocalReply(string method, Func<string> query)
        {
            JObject jObject = new JObject();
            try
            {
                jObject["state"] = "success";
                jObject["data"] = query();
            }
            catch (Exception ex)
            {
                jObject["state"] = "fail";
                jObject["data"] = "err:" + ex.Message;
                Loger.ErrLog("FrmJavaScriptAPI." + method + "异常", ex.ToString());
            }
            return jObject;
        }
    }
}
