/*
 * Runs browser-requested tasks for the chat history page. Each V8 handler takes its arguments from
 * JavaScript and queues the work on the thread pool. The worker then posts to the bot service,
 * writes the local SQLite database or saves user settings. It reports back by running a Common.*
 * function in the "mainFrame" frame of pForm's browser. Reading and saving columns share one
 * report model list from PublicClass.GetAllReport, and only its first entry holds the column
 * layout.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Net.HtmlUI;

using ZalneZo.Model;
using ZalneZo.Common;
using HistoryRecord.Model.Jsons.HistoryFrm;
using HistoryRecord.Model;

namespace ZalneZo
{
    public partial class GetChat : JSObject
    {
        /// <summary>
        /// Expects para to be a JSON array string holding the visitor id, session id, consult id
        /// and new-message flag, in that order. It posts an edit notice to the bot service and
        /// changes local rows only when the reply reports success.
        /// </summary>
        private void AsyncUpdateChat(object para)
        {
            JArray ValArray = JArray.Parse(para.ToString());
            try
            {
                // #2015-04-3 增加修改会话状态标志
                string visitorId = ValArray[0].ToString();
                string sessionId = ValArray[1].ToString();
                string consultId = ValArray[2].ToString();
                string newMessageFlag = ValArray[3].ToString();
                //聊天记录修改请求
                bool edittorFlag = false;
                JObject jop = new JObject
                {
                    { "siteid", PublicData.Instance.InitData.Siteid },
                    { "sessionid", sessionId },
                    { "visitorid", visitorId },
                    { "consultid", consultId },
                    { "new_message_flag", newMessageFlag },
                };
                string postData = jop.ToString(Formatting.None);
                string res = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "wtbot_v_sendsessionedittor", postData, 30000);
                // An empty response counts as failure and leaves the database untouched, but the
                // log entry and page callback below still run.
                if (res.Length == 0)
                {
                    MyDebug.debug("聊天记录修改请求失败");
                }
                else
                {
                    JObject resObj = JObject.Parse(res);
                    // Convert.ToBoolean accepts "True" or "False" in any case. A missing "success"
                    // key throws and goes to the catch.
                    if (Convert.ToBoolean(resObj["success"].ToString()))
                    {
                        // The database file is named after the current site id and opened by
                        // relative path.
                        using (SQLiteConnection conn = new SQLiteConnection($"DataSource = {PublicClass.currentSiteId}.db;Version=3;pooling=true;Synchronous=Off;"))
                        {
                            conn.Open();
                            using (SQLiteTransaction tran = (SQLiteTransaction)conn.BeginTransaction())
                            {
                                using (SQLiteCommand cmd = new SQLiteCommand(conn))
                                {
                                    // Flags every detail row of this visitor's session, not just
                                    // one message.
                                    cmd.CommandText = "UPDATE T_HistoryMessageDetail SET EditFlag=1 WHERE VisitorId=@VisitorId AND SessionId=@SessionId";
                                    SQLiteParameter pVisitorId = new SQLiteParameter("@VisitorId", visitorId);
                                    SQLiteParameter pSessionId = new SQLiteParameter("@SessionId", sessionId);
                                    cmd.Parameters.Add(pVisitorId);
                                    cmd.Parameters.Add(pSessionId);

                                    bool okUp = cmd.ExecuteNonQuery() > 0;
                                    if (okUp)
                                    {
                                        edittorFlag = true;
                                    }
                                    tran.Commit();
                                }
                            }
                        }
                    }
                }

                // Logged whether or not the server and database steps succeeded.
                OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.DUIHUAJILU, "");

                // The bool serializes to true or false, which is passed to the page inside a
                // quoted string.
                pForm.Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript("Common.updateChatState('" + JsonConvert.SerializeObject(edittorFlag) + "')");
            }
            catch (Exception E) { MyDebug.debug(E); pForm.Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript("Common.updateChatState('','',false)"); }
            finally
            {
                // Hides the loading indicator on both the success path and the exception path.
                pForm.Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript("Common.showLoading(false)");
            }
        }

        #region 获取隐私店铺提供指定字段

        private void GetCloumn(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = string.Empty;
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetCloumn), param);
        }

        public void AsyncGetCloumn(object param)
        {
            try
            {
                // Chat's properties supply the display titles. A configured column name that
                // matches no property is dropped.
                PropertyInfo[] pros = typeof(Chat).GetProperties();

                // Throws into the catch if no report exists, and the page then gets no callback.
                ReportXMLModel reportModel = PublicClass.GetAllReport()[0];
                // 指定列配置
                List<Colunm> SpecialList = reportModel.ColumnList;
                List<DisplayColumn> dcList = new List<DisplayColumn>();
                for (int j = 0; j < SpecialList.Count; j++)
                {
                    for (int i = 0; i < pros.Length; i++)
                    {
                        if (SpecialList[j].name == pros[i].Name)
                        {
                            string siteId = PublicData.Instance.InitData.Siteid;
                            // The wtbotopenid column is kept only for the two listed site ids and
                            // skipped for every other site.
                            if (siteId != "55122092" && siteId != "00000000" && SpecialList[j].name == "wtbotopenid")
                            {
                                continue;
                            }

                            // If the matching property has no TitleAttrbute, the cast below yields
                            // null and reading title throws, which fails the whole request.
                            var attr = (from atr in pros[i].GetCustomAttributes(true) select atr).FirstOrDefault(p => p is TitleAttrbute);

                            // When visible is false, the column gets an inline style string that
                            // hides it; when true, the field is empty.
                            dcList.Add(new DisplayColumn()
                            {
                                name = SpecialList[j].name,
                                order = SpecialList[j].order,
                                visible = !SpecialList[j].visible ? @"style=""display: none;""" : "",
                                text = ((TitleAttrbute)attr).title
                            });
                        }
                    }
                }

                // Sorts by the stored order, so orders 3, 1, 2 reach the page as 1, 2, 3.
                dcList = dcList.OrderBy(p => p.order).ToList();
                // The JSON is escaped so its quotes survive inside the single-quoted JavaScript
                // literal.
                pForm.Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript("Common.getColumnCallBack('" + HttpUtility.JavaScriptStringEncode(JsonConvert.SerializeObject(dcList)) + "')");
            }
            catch (Exception E)
            {
                MyDebug.debug("获取隐私列失败", E);
            }

        }

        #endregion

        private void SaveClos(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            string param;
            // A missing, null or empty first argument becomes an empty string, which the worker
            // treats as nothing to save.
            if (e.Arguments.Length <= 0 || e.Arguments[0].StringValue == null || string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                param = string.Empty;
            }
            else
            {
                param = e.Arguments[0].StringValue;
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSaveClos), param);
        }
        /// <summary>
        /// 保存列
        /// </summary>
        /// <param name="param"></param>
        public void AsyncSaveClos(object param)
        {
            try
            {
                // With an empty param the save is skipped, but the history view below is still
                // refreshed.
                if (param != null && param.ToString().Length > 0 && (!string.IsNullOrEmpty(param.ToString())))
                {
                    List<Colunm> list = JsonConvert.DeserializeObject<List<Colunm>>(param.ToString());
                    for (int i = 0; i < list.Count; i++)
                    {

                        // Order is rebuilt from list position, so the sequence the page sends
                        // becomes the saved order: the third element gets order 3.
                        list[i].order = i + 1;

                    }

                    // Every report is serialized again so the stored collection keeps all entries,
                    // not only the edited first one.
                    var AllReports = PublicClass.GetAllReport();
                    //列存储是固定模版，只有默认模版
                    AllReports[0].ColumnList = list;


                    StringCollection xml = new StringCollection();
                    foreach (var item in AllReports)
                    {
                        xml.Add(XmlSerializeHelper.XmlSerialize<ReportXMLModel>(item));
                    }
                    // Each report model is stored as one XML string in the DynamicCols setting,
                    // and Save persists it to disk.
                    ZalneZo.Properties.Settings.Default.DynamicCols = xml;//保存报表模型
                    ZalneZo.Properties.Settings.Default.Save();
                }

                // Reloads the history chat view so it uses the new column layout.
                pForm.Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript("Common.getHistoryChatInfo()");
            }
            catch (Exception E)
            {
                MyDebug.debug("保存隐私列失败", E);

                // The error text is escaped before it is embedded in the JavaScript string.
                pForm.Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript("Common.alert('" + HttpUtility.JavaScriptStringEncode(E.Message) + "','error')");
            }
        }

        #region 获取访客电脑隐藏电话

        private void GetHiddenTel(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The first argument is passed on as a raw string, and the worker parses it as JSON
            // into HttpGetHiddenTel_json_input.
            string param = e.Arguments[0].ToString();
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncGetHiddenTel), param);
        }
        /// <summary>
        /// 异步 获取隐藏号码
        /// </summary>
        /// <param name="para"></param>
        public async void AsyncGetHiddenTel(object para)
        {
            var getModel = JsonConvert.DeserializeObject<HttpGetHiddenTel_json_input>(para.ToString());
            var getUrl = await HttpGetHiddenTelAsync(getModel);
            pForm.Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript("Common.getHiddenTelCallBack('" + HttpUtility.JavaScriptStringEncode(getUrl) + "')");
        }

        /// <summary>
        /// 异步获取访客电脑号码
        /// </summary>
        /// <param name="getModel"></param>
        /// <returns></returns>
        public async Task<string> HttpGetHiddenTelAsync(HttpGetHiddenTel_json_input getModel)
        {
            // Wraps the blocking HTTP post in Task.Run. A reply such as
            // {"code":0,"data":{"nums":...}} returns the nums value.
            return await Task.Run(() =>
            {
                var res = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "http_get_hidden_tel_v", JsonConvert.SerializeObject(getModel), 30000);
                // JObject.Parse either returns an object or throws, so a malformed or non-object
                // reply raises an exception instead of returning an empty string.
                if (res.Length > 0 && JObject.Parse(res) is JObject wtbotResult)
                {
                    if ((int)wtbotResult["code"] == 0)
                    {
                        if (wtbotResult["data"] is JObject data)
                        {
                            return (string)data["nums"];
                        }
                    }
                }

                // Returned for an empty reply, a nonzero code, or data that is not an object.
                return "";
            });
        }
        #endregion

    }
}
