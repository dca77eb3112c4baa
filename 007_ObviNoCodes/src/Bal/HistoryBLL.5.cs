/*
 * Three handlers each take a JSON string from the embedded page, do their work through DaoChat or
 * ServiceHelper, and answer by running a JavaScript callback in one named frame of the form's
 * Chromium browser. GetMsgHtml turns stored chat rows into a JSON array and adds visitor archive
 * data. SaveUserNickName passes the raw parameter to an archive update, and GetUserNickNameInfo
 * queries the archive. Each handler logs exceptions raised in its try block under "HistoryBLL" and
 * still calls its callback with the error text.
 */
using ObviNo.Codes.Common;
using ObviNo.Codes.Dal;
using ObviNo.Codes.Model;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;

using static DorreBex.Code.BelnoRix;
namespace ObviNo.Codes.Bal
{
    partial class HistoryBLL : JSObject
    {
        /// <summary>
        /// 加载聊天记录
        /// </summary>
        /// <param name="para"></param>
        public void GetMsgHtml(string para)
        {
            // ism becomes true only after rows were converted; m carries either the empty-history
            // notice or an exception message.
            bool ism = false;
            var jaObj = new JObject();
            string m = string.Empty;

            try
            {
                // A missing key makes the indexer return null, so ToString throws and control goes
                // to the catch.
                var jobpara = para.ToJObject();
                var userName = jobpara["ea58a7428b1ecc99"].ToString();
                var nickName = jobpara["9234116bba559eb0"].ToString();

                // The tuple holds the message rows in Item1, while Item2 and Item3 are single
                // values copied onto every row's model.
                var htmldata = DaoChat.GetMsgInfoBySessionId(userName);
                JArray jarrr = new JArray();
                if (htmldata != null && htmldata.Item1 != null && htmldata.Item1.Rows.Count > 0)
                {
                    if (htmldata.Item1 != null && htmldata.Item1.Rows.Count > 0)
                    {
                        foreach (DataRow dr in htmldata.Item1.Rows)
                        {
                            MakeChatHtmlModel mkModel = new MakeChatHtmlModel();
                            mkModel.AppId = htmldata.Item2;
                            //时间
                            mkModel.CreateTime = dr["8897078c104c6bb7"].ToString();
                            //消息类型
                            mkModel.MsgType = Convert.ToInt32(dr["beae7f31a0c0dd20"].ToString());
                            //内容
                            mkModel.Message = dr["9b2eb5f73346e634"].ToString();


                            //原消息服务id
                            mkModel.MsgId = dr["3214b4ecb8a92aa6"].ToString();
                            //消息源
                            mkModel.Source = Convert.ToInt32(dr["06d44f51b9a20419"].ToString());
                            //昵称
                            mkModel.NickName = htmldata.Item3;
                            mkModel.ServiceUserName = dr["c6a05e3b19f7d284"].ToString();

                            //实体转固定参数json
                            jarrr.Add(mkModel.GetJson());
                        }
                        ism = true;
                    }
                }
                else
                {
                    // With no rows the empty array is still sent, so the page always gets the
                    // array key when no exception occurs.
                    m = "暂无历史记录";
                }

                jaObj.Add("9689e9df83835449", jarrr);
                // The archive lookup runs whether or not any history rows were found.
                var userModel = ServiceHelper.GetVisitorArchives(nickName);
                jaObj.Add("a0c6e8250552ff7c", userModel.ToJObject());
            }
            catch(Exception ex)
            {
                m = ex.Message;
                ErrorLog.AddErrorLog(ex, "HistoryBLL");
            }


            // These two keys are added outside the try, so the page receives the flag and message
            // on success and on failure alike.
            jaObj.Add("0c517e2b34862b71", ism);
            jaObj.Add("7d3f1a92c4e8b056", m);
            pForm.Chromium.Browser.GetFrame("0abb7f348477cedc").ExecuteJavaScript($"setResult({JsonConvert.SerializeObject(jaObj)});");
        }

        /// <summary>
        /// 保存备注表数据
        /// </summary>
        /// <param name="para"></param>
        public void SaveUserNickName(string para)
        {
            SetParaResultModel model = new SetParaResultModel();


            try
            {
                // The unparsed para string goes straight to the update; m holds its failure
                // reason.
                var result = ServiceHelper.UpdateVisitorArchives(para, out string m);

                // On success only code is set to 0; on failure only errmsg is filled.
                if (result)
                    model.code = 0;
                else
                    model.errmsg = m;
            }
            catch (Exception ex)
            {
                model.errmsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "HistoryBLL");
            }

            // If GetJson returns null, the script becomes setRemarkResult() with no argument.
            pForm.Chromium.Browser.GetFrame("0abb7f348477cedc").ExecuteJavaScript($"setRemarkResult({model.GetJson()?.ToString()});");
        }

        /// <summary>
        /// 查询备注表数据
        /// </summary>
        /// <param name="para"></param>
        public void GetUserNickNameInfo(string para)
        {
            JObject jaObj = new JObject();
            bool ism = false;
            string m = string.Empty;
            try
            {
                var jobpara = para.ToJObject();
                var nickName = jobpara["e41b9c07d2a6f385"].ToString();
                // The nickname is echoed back so the page can match the reply to its request.
                jaObj.Add("e41b9c07d2a6f385", nickName);

                //查询备注表
                var userModel = (SetParaResultModel)ServiceHelper.GetVisitorArchives("9234116bba559eb0", jobpara);


                // A code of 0 is treated as success; any other code passes errmsg back to the
                // page.
                var IsSelectUserNickHtml = userModel.code == 0;
                if (IsSelectUserNickHtml)
                    ism = true;
                else
                    m = userModel.errmsg;
            }
            catch (Exception ex)
            {
                m = ex.Message;
                ErrorLog.AddErrorLog(ex, "HistoryBLL");
            }

            jaObj.Add("0c517e2b34862b71", ism);
            jaObj.Add("7d3f1a92c4e8b056", m);
            pForm.Chromium.Browser.GetFrame("0abb7f348477cedc").ExecuteJavaScript($"getRemarkResult({JsonConvert.SerializeObject(jaObj)});");
        }
    }
}
