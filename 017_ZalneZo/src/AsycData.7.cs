/*
 * Adds to AsycData an awaitable popup method that runs its work as a started task and returns that
 * task's string.
 */
using Net.HtmlUI;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Threading.Tasks;
using System.Web;
namespace ZalneZo
{
    /// <summary>
    /// 异步请求 获取数据
    /// </summary>
    internal partial class AsycData : JSObject
    {
        public async Task<string> SafeExcutePopup(DateTime time,string tableName,string filepath)
        {
            // The task returns an empty string whatever time, tableName and filepath hold, so
            // every await yields "".
            return await Task.Factory.StartNew(() => {
                return "";
            });
        }
    }
}
