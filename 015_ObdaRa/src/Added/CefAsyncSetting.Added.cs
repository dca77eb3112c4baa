using System;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObdaRa.Code
{
    /// <summary>
    /// Members of CefAsyncSetting that its pieces call and that no piece holds.
    /// </summary>
    public partial class CefAsyncSetting : JSObject
    {
        /// <summary>
        /// 把主服务器的返回结果交给页面（FromCsharpEvent）
        /// </summary>
        private void ToJS_Run(MainServerResultItem result)
        {
            AddCommand(MainForm, Commandstr.Execute, JsonConvert.SerializeObject(result), "FromCsharpEvent");
        }

        /// <summary>
        /// 在页面执行命令：调用页面函数 callbackFunction(json)
        /// </summary>
        private static void AddCommand(frmMain form, Commandstr command, string json, string callbackFunction)
        {
            if (command == Commandstr.Execute)
            {
                form.ExecuteJavascript(callbackFunction + "(" + json + ")");
            }
        }

        private void AddApp(JObject data)
        {
            ToJS_Run(MainServer.AddApp(data));
        }

        private void UpdateApp(JObject data)
        {
            ToJS_Run(MainServer.UpdateApp(data));
        }

        private void DeleteApp(string appId)
        {
            ToJS_Run(MainServer.DeleteApp(new JObject { { "AppID", appId } }));
        }

        private void GetAppList()
        {
            ToJS_Run(MainServer.GetAppList());
        }

        /// <summary>客户库（tbcustomer）</summary>
        private object m_Environment
        {
            get { return DP_tbcustomer.Instance(); }
        }

        /// <summary>缓存的页面数据：CityData 为地市列表（JSON 数组）；本程序中没有代码填充它</summary>
        private readonly DataRepoList m_DataRepoList = new DataRepoList();

        private class DataRepoList
        {
            public string CityData { get; set; } = "[]";
        }

        #region 同步进度（SyncData）
        private static readonly object syncDataLock = new object();

        /// <summary>是否有同步正在进行</summary>
        private static bool IsDoingSyncData { get; set; }

        /// <summary>上一次同步的结果（空为成功）</summary>
        private static string LastSyncResult { get; set; } = string.Empty;

        private static string SyncProgressTitle { get; set; } = string.Empty;
        private static string SyncProgressFirst { get; set; } = string.Empty;
        private static string SyncProgressSecond { get; set; } = string.Empty;
        private static string ShownProgressTitle { get; set; } = string.Empty;
        private static string ShownProgressFirst { get; set; } = string.Empty;
        private static string ShownProgressSecond { get; set; } = string.Empty;

        /// <summary>取得同步权：没有同步在进行时开始一次同步并返回 true</summary>
        private static bool BeginSyncData()
        {
            lock (syncDataLock)
            {
                if (IsDoingSyncData)
                {
                    return false;
                }
                IsDoingSyncData = true;
                return true;
            }
        }

        private static void EndSyncData()
        {
            lock (syncDataLock)
            {
                IsDoingSyncData = false;
            }
        }

        private static void SetSyncProgress(string title, string first, string second)
        {
            lock (syncDataLock)
            {
                SyncProgressTitle = title;
                SyncProgressFirst = first;
                SyncProgressSecond = second;
            }
        }

        /// <summary>记下已显示的进度；与上次显示的相同时返回 false</summary>
        private static bool UpdateShownProgress(string title, string first, string second)
        {
            lock (syncDataLock)
            {
                if (title == ShownProgressTitle && first == ShownProgressFirst && second == ShownProgressSecond)
                {
                    return false;
                }
                ShownProgressTitle = title;
                ShownProgressFirst = first;
                ShownProgressSecond = second;
                return true;
            }
        }

        /// <summary>会话记入所属月份</summary>
        private static void CashItemChat(tbchatModel item, DateTime month)
        {
            item.datamonth = month;
        }

        /// <summary>消息记入所属月份</summary>
        private static void CashItemChatMsg(tbchatmessageModel item, DateTime month)
        {
            item.datamonth = month;
        }
        #endregion
    }
}
