using HistoryRecord.Model.Jsons.HistoryFrm;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using Chromium;
using System.Web;

namespace ZalneZo
{
    /// <summary>
    /// 获取聊天记录
    /// </summary>
    public partial class GetChat : JSObject
    {
        /// <summary>
        /// 获取聊天记录
        /// </summary>
        /// <param name="param">参数</param>
        public async void GetChatLog(object param)
        {
            try
            {
                // Runs the history fetch off the UI thread; a null result would throw here and
                // land in the catch, which reports an error to the page instead of a list.
                List<ModMakeChatHtml> list = await Task.Factory.StartNew(() => GetChatData(param.ToString()));
                JArray jsonArr = new JArray();
                string msgContent = "";
                // Walks the list from the last entry back to the first, so an answer (Source 4) is
                // remembered before the visitor message (Source 1) that comes before it in the
                // list, and the two are then paired.
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    if (list[i].Source == 4)
                    {
                        // A later Source 4 entry overwrites an unpaired earlier one, so only the
                        // answer nearest a visitor message is kept.
                        msgContent = (string)list[i].MsgContent;
                    }
                    else
                    {
                        if (list[i].Source == 1 && !string.IsNullOrEmpty(msgContent))
                        {
                            string visitorContent = (string)list[i].MsgContent;
                            // A visitor message with this prefix is dropped and the pending answer
                            // is discarded with it, so that answer is never paired with an older
                            // message.
                            if (visitorContent.StartsWith(DecryptString(112474)))
                            {
                                msgContent = "";
                                continue;
                            }

                            // The visitor text and the answer get the same three regex removals
                            // and a trim, so both sides of a pair are compared in the same cleaned
                            // form.
                            string u = new Regex(DecryptString(112494)).Replace(visitorContent, "");
                            u = Regex.Replace(u, DecryptString(112530), "");
                            u = Regex.Replace(u, DecryptString(112560), "");
                            u = u.Trim();

                            // Only the answer is URL-decoded; the visitor text is used as stored.
                            string q = (string)HttpUtility.UrlDecode(msgContent);
                            q = new Regex(DecryptString(112494)).Replace(q, "");
                            q = Regex.Replace(q, DecryptString(112530), "");
                            q = Regex.Replace(q, DecryptString(112560), "");
                            q = q.Trim();

                            // A pair is added only when both sides still have text after cleaning;
                            // either way the pending answer is cleared below.
                            if (!string.IsNullOrEmpty(u) && !string.IsNullOrEmpty(q))
                            {
                                JObject joPart = new JObject();
                                joPart.Add(DecryptString(112574), u);
                                joPart.Add(DecryptString(112592), q);
                                joPart.Add(DecryptString(112616), true);
                                jsonArr.Add(joPart);
                            }
                            // Clearing here keeps one answer from being paired with more than one
                            // visitor message.
                            msgContent = "";
                        }
                    }
                }
                CfxFrame frame = pForm.Chromium.Browser.GetFrame(DecryptString(1634));
                frame.ExecuteJavaScript(DecryptString(112640) + JsonConvert.SerializeObject(jsonArr) + DecryptString(1700));//聊天
            }
            catch (Exception ex)
            {
                MyDebug.debug(DecryptString(45242), ex);
                CfxFrame frame = pForm.Chromium.Browser.GetFrame(DecryptString(1634));
                frame.ExecuteJavaScript(DecryptString(1660) + JsonConvert.SerializeObject(DecryptString(6988)) + DecryptString(1700));//内容
            }
            finally
            {
                // This script runs after both success and failure, so the page always gets a final
                // call once loading ends.
                CfxFrame frame = pForm.Chromium.Browser.GetFrame(DecryptString(1634));
                frame.ExecuteJavaScript(DecryptString(45542));
            }
        }

        /// <summary>
        /// 获取隐藏手机号码
        /// </summary>
        /// <param name="para">参数</param>
        public async void GetHiddenTel(object para)
        {
            try
            {
                string argu = string.Empty;
                string html = "";
                string htmlData = string.Empty;
                // Expects at least five comma-separated fields; fewer fields throw
                // IndexOutOfRangeException, which the outer catch only logs, so the page gets no
                // reply.
                argu = para.ToString();

                HttpGetHiddenTel_json_input input = new HttpGetHiddenTel_json_input();
                input.tel_id = argu.Split(',')[0];
                input.endtick = argu.Split(',')[1];

                htmlData = argu.Split(',')[2];
                input.mytel = argu.Split(',')[3];
                string mytel = argu.Split(',')[4];
                string end_tick = string.Empty;
                string content = string.Empty;
                try
                {
                    // A failure in the request is caught by the inner catch and reported to the
                    // page as an error message.
                    content = await HttpGetHiddenTelAsync(input);
                    if (!string.IsNullOrEmpty(content))
                    {
                        // Limit responses are checked first, and the method returns so none of the
                        // later branches also writes to the page.
                        if (content.Contains(DecryptString(112670)) || content.Contains(DecryptString(112694)))
                        {
                            CfxFrame frame = pForm.Chromium.Browser.GetFrame(DecryptString(1634));
                            frame.ExecuteJavaScript(DecryptString(1660) + JsonConvert.SerializeObject(DecryptString(112706)) + DecryptString(1700));//限制内容
                            return;
                        }
                        if (content.Contains(DecryptString(112796)))
                        {
                            // The response is replaced with a fixed value before it is split on
                            // '|', so the page gets that value rather than the service text.
                            content = DecryptString(112808);
                            CfxFrame frame = pForm.Chromium.Browser.GetFrame(DecryptString(1634));
                            // Each value is JavaScript-string-encoded before it is placed into the
                            // script, so quotes or line breaks in the data cannot break the
                            // generated call.
                            frame.ExecuteJavaScript(string.Concat(new string[] { DecryptString(112842), HttpUtility.JavaScriptStringEncode(htmlData), DecryptString(112864), HttpUtility.JavaScriptStringEncode(content.Split('|')[0])/* 原来的手机号码 */, DecryptString(112876), HttpUtility.JavaScriptStringEncode(mytel), DecryptString(112886) }));//生成html
                            return;
                        }
                        if (content.StartsWith(DecryptString(112894)))//如果判断不为真实号码
                        {
                            html = content;
                            CfxFrame frame = pForm.Chromium.Browser.GetFrame(DecryptString(1634));
                            frame.ExecuteJavaScript(DecryptString(1660) + JsonConvert.SerializeObject(content) + DecryptString(1700));//内容
                            return;
                        }
                        // Any other non-empty response is treated as the number; the part before
                        // the first '|' is shown.
                        CfxFrame frame1 = pForm.Chromium.Browser.GetFrame(DecryptString(1634));
                        frame1.ExecuteJavaScript(string.Concat(new string[] { DecryptString(112842), HttpUtility.JavaScriptStringEncode(htmlData), DecryptString(112864), HttpUtility.JavaScriptStringEncode(content.Split('|')[0])/* 原来的手机号码 */, DecryptString(112876), HttpUtility.JavaScriptStringEncode(mytel), DecryptString(112886) }));//生成html

                    }
                    else
                    {
                        CfxFrame frame1 = pForm.Chromium.Browser.GetFrame(DecryptString(1634));
                        frame1.ExecuteJavaScript(DecryptString(1660) + JsonConvert.SerializeObject(DecryptString(112904)) + DecryptString(1700));//内容
                    }
                }
                catch (Exception ex)
                {
                    CfxFrame frame = pForm.Chromium.Browser.GetFrame(DecryptString(1634));
                    frame.ExecuteJavaScript(DecryptString(1660) + JsonConvert.SerializeObject(DecryptString(112960)) + DecryptString(1700));//内容
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug(DecryptString(45326), ex);
            }
        }
    }
}
