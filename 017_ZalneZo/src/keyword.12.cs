/*
 * Three JavaScript-callable handlers that each turn a page request into a JSON POST to the bot
 * service and report the outcome back to the page. Each one stamps the request with the site id
 * from PublicData as "Key", sends it to an endpoint under SystemPara.WTBotUrl and reads the
 * reply's Code and Msg fields. The reply becomes a small JSON object passed to the page function
 * ReturnFun through pForm. The handlers share no state besides PublicData and pForm, and they can
 * be called in any order.
 */
using System;
using System.Windows.Forms;
using Net.HtmlUI;
using Chromium.Remote;
using Chromium.Remote.Event;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace ZalneZo
{
    /// <summary>
    /// 词库管理提供JavaScript调用
    /// </summary>
    internal partial class Keyword : JSObject
    {
        /// <summary>
        /// 更新数货记载的结果
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void UpdatekeyWordLogstate(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // blnState stays false unless the server confirms success, so every early exit from
            // the branches below reports Code false.
            JObject jRetObj = new JObject();
            bool blnState = false;
            string msg = "";
            string strBackInfo = string.Empty;
            try
            {
                // Only the first argument is read; if it is missing or empty, strBackInfo stays
                // empty, the parsing below fails, and control lands in the catch block.
                bool blnHasArgs = e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString());
                if (blnHasArgs)
                {
                    strBackInfo = e.Arguments[0].ToString();
                }

                // The argument must be a JSON object with KeywordStoreID and Keyword fields; if
                // either field is absent, the ToString call throws and the page receives the
                // ErrorMsg callback instead.
                JObject jKeyword = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(strBackInfo);//词库
                string strKeywordStoreID = jKeyword["KeywordStoreID"].ToString();//词库的词库库ID
                string strKeyword = jKeyword["Keyword"].ToString();
                JObject jPost = new JObject();
                // Siteid is sent as the "Key" credential; a server reply of "Key无效" means this
                // value is rejected and the user must log in again.
                jPost["Key"] = PublicData.Instance.InitData.Siteid;
                jPost["KeywordStoreID"] = strKeywordStoreID;
                jPost["Keyword"] = strKeyword;
                jPost["ClientID"] = PublicData.Instance.InitData.Userid;
                // Local time, formatted with a 24-hour clock as year-month-day hour:minute:second.
                jPost["UpdateTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                string strPost = Newtonsoft.Json.JsonConvert.SerializeObject(jPost, Formatting.None);
                // An empty reply is handled below as "no data" rather than as an error.
                string backinfo = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Client/WtBotService", strPost, 30000);
                bool blnIsEmpty = backinfo.Length == 0;
                if (blnIsEmpty)
                {
                    Console.WriteLine("服务器无返回数据");
                    msg = "服务器无返回数据！";
                }
                else
                {
                    JObject jo = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(backinfo);
                    // Convert.ToBoolean accepts "True" or "False" in any case, so a Code of true
                    // passes; any other text throws and is reported through ErrorMsg.
                    bool blnFailed = !Convert.ToBoolean(jo["Code"].ToString());
                    if (blnFailed)
                    {
                        Console.WriteLine("服务器返回错误：" + jo["Msg"].ToString());
                        // Only the exact Msg "Key无效" gets the re-login message; every other server
                        // failure collapses into the generic update-failed text.
                        if (jo["Msg"].ToString() == "Key无效")
                        {
                            msg = "客户端Key无效，请重新登录！";
                        }
                        else
                        {
                            msg = "关键词更新失败！";
                        }
                    }
                    else
                    {
                        blnState = true;
                    }
                }

                // Msg stays empty on success, so the page should read Code rather than Msg to
                // detect the result.
                jRetObj["Code"] = blnState;
                jRetObj["Msg"] = msg;
                // The operation log entry is written whether the update succeeded or not, but only
                // if no exception was thrown before this point.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.TUIJIANZHISHIKU, "");
                // ReturnFun is the shared page callback that all three handlers use for normal
                // results.
                this.pForm.TryCallMethod("ReturnFun", jRetObj.ToString(), "utf-8");
            }
            catch (Exception ex) { Console.WriteLine(ex); this.pForm.TryCallMethod("ErrorMsg", "更新关键词出错！", "utf-8"); }
        }
        /// <summary>
        /// 搜索本地词库
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SearchKeyWord(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject jRetObj = new JObject();
            bool blnState = false;
            string strstate = "";
            string strBackInfo = string.Empty;
            try
            {
                bool blnHasArgs = e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString());
                if (blnHasArgs)
                {
                    strBackInfo = e.Arguments[0].ToString();
                }

                // The search argument needs only a Keyword field; the reply handling below follows
                // the same Code/Msg rules as the update handler.
                JObject jSearch = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(strBackInfo);
                string strKeyword = jSearch["Keyword"].ToString();
                JObject jReqObj = new JObject();
                jReqObj["Key"] = PublicData.Instance.InitData.Siteid;
                jReqObj["Keyword"] = strKeyword;
                string strPost = Newtonsoft.Json.JsonConvert.SerializeObject(jReqObj, Formatting.None);
                // The store id is not sent here, so the request goes out with the site key and the
                // keyword only.
                string backinfo = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Client/SelectKeyWord", strPost, 30000);

                bool blnIsEmpty = backinfo.Length == 0;
                if (blnIsEmpty)
                {
                    Console.WriteLine("服务器无返回数据");
                    strstate = "服务器无返回数据！";
                }
                else
                {
                    JObject jofollowInfo = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(backinfo);
                    bool blnFailed = !Convert.ToBoolean(jofollowInfo["Code"].ToString());
                    if (blnFailed)
                    {
                        Console.WriteLine("服务器返回错误：" + jofollowInfo["Msg"].ToString());
                        if (jofollowInfo["Msg"].ToString() == "Key无效")
                        {
                            strstate = "客户端Key无效，请重新登录！";
                        }
                        else
                        {
                            strstate = "查询失败！";
                        }
                    }
                    else
                    {
                        blnState = true;
                    }
                }

                jRetObj["Code"] = blnState;
                jRetObj["Msg"] = strstate;
                // BackStoreID carries the searched keyword back to the page; nothing from the
                // server reply except its Code and Msg reaches the page.
                jRetObj["BackStoreID"] = strKeyword;
                this.pForm.TryCallMethod("ReturnFun", jRetObj.ToString(), "utf-8");
            }
            catch (Exception ex) { Console.WriteLine(ex); this.pForm.TryCallMethod("ErrorMsg", "检索关键词出错！", "utf-8"); }
        }

        /// <summary>
        /// Reads the keyword count for the current site; it takes no arguments from the page.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void GetreKeywordCount(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject jRetObj = new JObject();
            bool blnState = false;
            string msg = "";
            string strBackInfo = string.Empty;
            // strCount stays empty on any failure, so the page receives an empty string for
            // KeywordCount unless Code is true.
            string strCount = "";
            try
            {
                JObject jPost = new JObject();
                jPost["Key"] = PublicData.Instance.InitData.Siteid;
                string strPost = Newtonsoft.Json.JsonConvert.SerializeObject(jPost, Formatting.None);
                // The raw reply goes into strBackInfo, which here holds the server response rather
                // than a page argument.
                strBackInfo = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "/Client/GetKeywordCount", strPost, 30000);

                bool blnIsEmpty = strBackInfo.Length == 0;
                if (blnIsEmpty)
                {
                    Console.WriteLine("服务器无返回数据");
                    msg = "服务器无返回数据！";
                }
                else
                {
                    JObject jo = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(strBackInfo);//词库
                    bool blnFailed = !Convert.ToBoolean(jo["Code"].ToString());
                    if (blnFailed)
                    {
                        Console.WriteLine("服务器返回错误：" + jo["Msg"].ToString());
                        if (jo["Msg"].ToString() == "Key无效")
                        {
                            msg = "客户端Key无效，请重新登录！";
                        }
                        else
                        {
                            msg = "查询失败！";
                        }
                    }
                    else
                    {
                        // KeywordCount is passed on as text, exactly as the server formatted it.
                        strCount = jo["KeywordCount"].ToString();
                        blnState = true;
                    }
                }

                jRetObj["Code"] = blnState;
                jRetObj["KeywordCount"] = strCount;
                jRetObj["Msg"] = msg;
                // When an exception is thrown, only the console log below is written and no
                // callback reaches the page, unlike the two handlers above.
                this.pForm.TryCallMethod("ReturnFun", jRetObj.ToString(), "utf-8");
            }
            catch (Exception ex) { Console.WriteLine(ex); }
        }

    }
}
