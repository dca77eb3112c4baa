using System.Data;
using System.Data.SQLite;
using System.Runtime.Caching;
using EllaTec.Codes;
using ObdaRa.Code.Common;

namespace ObdaRa.Code
{
    /// <summary>
    /// 消息的发送方（tbchatmessage）
    /// </summary>
    public enum ESendType
    {
        客户方 = 0,
        客服方 = 1
    }

    /// <summary>
    /// 进程内缓存的键
    /// </summary>
    public static class CacheKeys
    {
        public const string UserGroups = "UserGroups";
        public const string AccountName = "AccountName";
    }

    /// <summary>
    /// 进程内缓存（MemoryCache.Default）
    /// </summary>
    public static class MemoryCacheHelper
    {
        public static object GetCacheItem(string key)
        {
            return MemoryCache.Default.Get(key);
        }
    }

    public static class LR_ErrorMessage
    {
        public const string accessFailMsg = "访问失败，请稍后重试";
    }

    /// <summary>
    /// 客户库（db\clientsDbFileName）上的查询
    /// </summary>
    public static class SQLiteHelper
    {
        public static SQLiteDBHelper getConn()
        {
            return DP_tbcustomer.Instance()._DataProvide;
        }

        public static DataTable GetDataTable(SQLiteDBHelper conn, string sql)
        {
            string error = string.Empty;
            DataTable dt = conn.GetDataTableWithParamWithTime(sql, null, 120, ref error);
            if (!string.IsNullOrEmpty(error))
            {
                ErrorLog.AddLog("SQLiteHelper.GetDataTable:" + error);
            }
            return dt;
        }
    }

    public static class ChatExtend
    {
        /// <summary>
        /// 聊天页签上的客户信息（tbcustomer 中 id 为 customerid 的记录，JSON 数组）
        /// </summary>
        public static string GetCustInfoTab(string customerid)
        {
            string error = string.Empty;
            DataTable dt = SQLiteHelper.getConn().GetDataTableWithParamWithTime("select * from tbcustomer where id=@id", new[] { new SQLiteParameter("@id", customerid) }, 120, ref error);
            return (dt ?? new DataTable()).ToJsonStrWithDeraultWay();
        }
    }

    /// <summary>
    /// 页面的统一应答 {isSuccess, msg}
    /// </summary>
    public static class HttpResponseHelper
    {
        public static Newtonsoft.Json.Linq.JObject ResponseJson(bool isSuccess, string msg)
        {
            return new Newtonsoft.Json.Linq.JObject { { "isSuccess", isSuccess }, { "msg", msg } };
        }
    }
}

namespace ObdaRa.Code
{
    /// <summary>
    /// 客户的批量回访（主服务器 HuiFangBatch）
    /// </summary>
    public class tbchatcustomerBll
    {
        public static readonly tbchatcustomerBll instance = new tbchatcustomerBll();

        /// <summary>
        /// 批量回访：data 为回访内容，customers 为客户；返回成功的条数（失败为 0，errmsg 为原因）
        /// </summary>
        public int HuiFangBatch(Newtonsoft.Json.Linq.JObject data, Newtonsoft.Json.Linq.JArray customers, ref string errmsg)
        {
            var request = data == null ? new Newtonsoft.Json.Linq.JObject() : new Newtonsoft.Json.Linq.JObject(data);
            if (customers != null)
            {
                request["customers"] = customers;
            }
            MainServerResultItem result = MainServer.HuiFangBatch(request);
            if (result.Code != 0)
            {
                errmsg = result.Info;
                return 0;
            }
            return customers == null ? 1 : customers.Count;
        }
    }
}
