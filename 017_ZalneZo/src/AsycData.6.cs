/*
 * Fetches message records from a remote service and writes them locally, and builds a one-month
 * query string for a chat table. asycGetMsg posts a JSON request carrying the site id, the year,
 * the formatted time and the highest tick found in the given file. It then decompresses and
 * deserializes the reply, buffers the returned list in allMsgList, and hands it to SaveMsgData.
 * BalChatMSg runs the query build on a task while holding the history lock. Both methods report
 * exceptions to a browser frame through JavaScript and return a sentinel value.
 */
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
    partial class AsycData : JSObject
    {
        public async Task<int> asycGetMsg(DateTime time, string ChatAndMsgFilePath)
        {
            int result = 0;
            try
            {
                string maxTick = await this.GetMaxTick(time, StringTable.Get(102026), ChatAndMsgFilePath);

                JObject postData = new JObject();
                postData.Add(StringTable.Get(2848), PublicData.Instance.InitData.Siteid);
                postData.Add(StringTable.Get(49478), time.Year.ToString());
                postData.Add(StringTable.Get(49490), time.ToString(StringTable.Get(105322)));
                // An empty tick from GetMaxTick is never sent as is; a fixed default value goes in
                // its place.
                postData.Add(StringTable.Get(105348), maxTick == "" ? StringTable.Get(45444) : maxTick);
                postData.Add(StringTable.Get(53480), StringTable.Get(105366));
                string postJson = postData.ToString(Formatting.None, new JsonConverter[0]);

                // The timeout is 60000 milliseconds, so a slow server gets a full minute before
                // the call gives up.
                string response = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + StringTable.Get(106270), postJson, 60000);
                response = GzipClass.GZipDecompressString(response);
                // An empty decompressed reply returns 0, the same code as a reply that carries no
                // new messages.
                if (response == "")
                {
                    return result;
                }

                await Task.Factory.StartNew(() => { });

                AsycMsgDataResult msgResult = JsonConvert.DeserializeObject<AsycMsgDataResult>(response);
                // Both branches mean there is nothing to save: a specific server error text, or a
                // success with no error and an empty list.
                if ((!msgResult.Success && msgResult.Error == StringTable.Get(105478))
                    || (msgResult.Success && msgResult.Error == "" && msgResult.List.Count == 0))
                {
                    result = 0;
                }
                else
                {
                    // The total is only set while it is still 0, so the count from the first
                    // non-empty batch stays fixed for later calls.
                    if (PublicData.Instance.totalDataCount == 0)
                    {
                        PublicData.Instance.totalDataCount = msgResult.count;
                    }
                    this.allMsgList.AddRange(msgResult.List);
                    int saveResult = await this.SaveMsgData(this.allMsgList);
                    if (saveResult == 0)
                    {
                        result = -1;
                    }
                    // allMsgList is a shared buffer, and clearing it keeps the next call from
                    // saving these rows again.
                    this.allMsgList.Clear();
                    // The caller receives whatever SaveMsgData returned.
                    result = saveResult;
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                this.pForm.Chromium.Browser.GetFrame(StringTable.Get(1634)).ExecuteJavaScript(string.Concat(new string[]
                {
                    StringTable.Get(1660),
                    JsonConvert.SerializeObject(StringTable.Get(6988)),
                    StringTable.Get(1700)
                }));
                // The value -88 separates a thrown exception from the 0 that means no data.
                result = -88;
            }
            return result;
        }

        public async Task<string> BalChatMSg(DateTime time, string tableName, string filepath)
        {
            return await Task.Factory.StartNew(() =>
            {
                // The exit call in finally releases the lock even when building the query throws.
                LockHistoryClass.LockFlagEnter();
                string result;
                try
                {
                    // The window runs from the given day to the same day one month later, both as
                    // yyyyMMdd. AddMonths clamps a day that does not exist, so the 31st maps to
                    // the last day of a shorter month.
                    string where = string.Concat(new string[]
                    {
                        StringTable.Get(106358),
                        time.ToString("yyyyMMdd").ToString(),
                        StringTable.Get(174),
                        time.AddMonths(1).ToString("yyyyMMdd"),
                        StringTable.Get(256)
                    });
                    string query = BalChatMsg.GetQuery(filepath, tableName, StringTable.Get(106426), where).ToString();
                    result = query;
                }
                catch (Exception ex)
                {
                    MyDebug.debug(ex);
                    this.pForm.Chromium.Browser.GetFrame(StringTable.Get(1634)).ExecuteJavaScript(string.Concat(new string[]
                    {
                        StringTable.Get(1660),
                        JsonConvert.SerializeObject(StringTable.Get(1688)),
                        StringTable.Get(1700)
                    }));
                    // An empty string tells the caller that no query could be built.
                    result = "";
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
                return result;
            });
        }
    }
}
