/*
 * Two handlers for calls from JavaScript in the Chromium-hosted form take a JSON argument, read a
 * command value from it, and post that command with the site id from PublicData to endpoints under
 * SystemPara.WTBotUrl. UsingSpeech makes a single post. DelSpeech first posts to a checking
 * endpoint; if that response's flag is true, it reports at once and makes no second post, and
 * otherwise it posts the same payload to another endpoint. Both report an object with a success
 * flag and a message by running script in the same named browser frame. Any exception is sent to
 * that frame instead, as a fixed encoded message.
 */
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
    internal partial class Speech : JSObject
    {
        #region 讯飞语音操作

        /// <summary>
        /// 使用指令
        /// </summary>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UsingSpeech(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            JObject requestObj = new JObject();
            JObject rspObj = new JObject();
            bool IsSuccess = false;
            // strData stays empty when the argument is missing or blank; the empty string
            // deserializes to null, so the indexer below throws and the catch reports the failure.
            string msg = "", strData = string.Empty;
            JObject pObj_command;
            string strParam;
            string strRsp;
            JObject rspObj_command;
            JObject dataObj;
            string command;
            try
            {
                // 参数
                if (e.Arguments != null && e.Arguments.Length > 0 && !String.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                    strData = e.Arguments[0].ToString();

                // The argument must be a JSON object: an array or scalar fails this cast, and a
                // missing command key makes ToString throw; both end in the catch.
                dataObj = (JObject)JsonConvert.DeserializeObject(strData);

                // 指令
                command = dataObj[Msg.GetMsg(44372)].ToString();

                pObj_command = new JObject();
                // The outgoing body holds exactly two properties, the site id and the command
                // copied unchanged from the caller.
                pObj_command.Add(Msg.GetMsg(2848), PublicData.Instance.InitData.Siteid);
                pObj_command.Add(Msg.GetMsg(44372), command);

                strParam = JsonConvert.SerializeObject(pObj_command, Newtonsoft.Json.Formatting.None); //json格式化

                // 执行
                strRsp = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + Msg.GetMsg(73196), strParam, 30000);

                // An empty reply is treated as a transport failure: IsSuccess stays false and a
                // fixed message is reported, not a server one.
                if (strRsp.Length == 0)
                {
                    MyDebug.debug(Msg.GetMsg(6864));
                    msg = Msg.GetMsg(3026);
                }
                else
                {
                    rspObj_command = (JObject)JsonConvert.DeserializeObject(strRsp);

                    // The flag is read as text and parsed. A JSON true renders as "True" and
                    // parses, while a value such as 1 renders as "1", throws FormatException and
                    // lands in the catch.
                    if (Convert.ToBoolean(rspObj_command[Msg.GetMsg(3162)].ToString()))
                    {
                        IsSuccess = true;
                    }
                    else
                    {
                        MyDebug.debug(Msg.GetMsg(6894) + rspObj_command[Msg.GetMsg(3180)].ToString());  //调试信息

                        // One specific server message is mapped to its own user message; every
                        // other failure text gets this method's generic message.
                        if (rspObj_command[Msg.GetMsg(3180)].ToString() == Msg.GetMsg(3194))
                            msg = Msg.GetMsg(3212);
                        else
                            msg = Msg.GetMsg(73270);
                    }
                }

                rspObj.Add(Msg.GetMsg(3162), IsSuccess);
                rspObj.Add(Msg.GetMsg(3180), msg);

                // The response object is spliced into script text as its JSON rendering, between a
                // fixed prefix and suffix.
                var json1 = ((HtmlUIForm)pForm).Chromium.Browser.GetFrame(Msg.GetMsg(1634));
                json1.ExecuteJavaScript(Msg.GetMsg(73292) + rspObj.ToString() + Msg.GetMsg(1700));
            }
            catch (Exception ex)  //捕捉异常
            {
                MyDebug.debug(ex);
                var json1 = ((HtmlUIForm)pForm).Chromium.Browser.GetFrame(Msg.GetMsg(1634));
                // Only the fixed message is JavaScriptStringEncode'd here, so it can sit inside a
                // JavaScript string literal; the exception itself goes only to the debug log.
                json1.ExecuteJavaScript(Msg.GetMsg(1660) + System.Web.HttpUtility.JavaScriptStringEncode(Msg.GetMsg(73332)) + Msg.GetMsg(1700)); //返回
            }
        }

        /// <summary>
        /// 检查指令
        /// </summary>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DelSpeech(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            JObject requestObj = new JObject();

            JObject rspObj = new JObject();

            bool IsSuccess = false;

            string msg = String.Empty, strData = String.Empty;

            JObject pObj_command;

            string strParam, strRsp, strRsp_command;

            bool blExist;

            JObject rad;

            JObject dataObj;

            string command;

            try
            {
                if (e.Arguments != null && e.Arguments.Length > 0 && !String.IsNullOrWhiteSpace(e.Arguments[0].ToString()))
                    strData = e.Arguments[0].ToString();

                // Input parsing and the request body match UsingSpeech, so the same argument shape
                // is required.
                dataObj = (JObject)JsonConvert.DeserializeObject(strData);

                command = dataObj[Msg.GetMsg(44372)].ToString();

                pObj_command = new JObject();
                pObj_command.Add(Msg.GetMsg(2848), PublicData.Instance.InitData.Siteid);
                pObj_command.Add(Msg.GetMsg(44372), command);

                strParam = JsonConvert.SerializeObject(pObj_command, Newtonsoft.Json.Formatting.None); //json格式化

                // 检查指令
                strRsp = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + Msg.GetMsg(73346), strParam, 30000);

                if (strRsp.Length == 0)
                {
                    MyDebug.debug(Msg.GetMsg(6864)); //写测试日志
                    msg = Msg.GetMsg(3026);
                }
                else
                {
                    rad = (JObject)JsonConvert.DeserializeObject(strRsp);  //字符串转JObject对象

                    blExist = Convert.ToBoolean(rad[Msg.GetMsg(3162)].ToString());

                    // A true flag from the check ends the handler here with success and a fixed
                    // message, using its own script prefix, and the command endpoint is not
                    // called.
                    if (blExist == true)
                    {
                        msg = Msg.GetMsg(73442);

                        rspObj.Add(Msg.GetMsg(3162), true);
                        rspObj.Add(Msg.GetMsg(3180), msg);

                        var json1 = ((HtmlUIForm)pForm).Chromium.Browser.GetFrame(Msg.GetMsg(1634));
                        json1.ExecuteJavaScript(Msg.GetMsg(73476) + rspObj.ToString() + Msg.GetMsg(1700));
                        return;
                    }

                    // 执行指令
                    strRsp_command = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + Msg.GetMsg(73518), strParam, 30000);

                    // Reached only when the check flag is false; empty-reply and flag handling
                    // then match UsingSpeech, but with a different generic failure message.
                    if (strRsp_command.Length == 0)
                    {
                        MyDebug.debug(Msg.GetMsg(6864)); //写测试日志
                        msg = Msg.GetMsg(3026);
                    }
                    else
                    {
                        JObject rspObj_command = (JObject)JsonConvert.DeserializeObject(strRsp_command);

                        if (Convert.ToBoolean(rspObj_command[Msg.GetMsg(3162)].ToString()))
                        {
                            IsSuccess = true;
                        }
                        else
                        {
                            MyDebug.debug(Msg.GetMsg(6894) + rspObj_command[Msg.GetMsg(3180)].ToString());

                            if (rspObj_command[Msg.GetMsg(3180)].ToString() == Msg.GetMsg(3194))
                                msg = Msg.GetMsg(3212);
                            else
                                msg = Msg.GetMsg(73588);
                        }
                    }
                }

                // 解析返回结果
                rspObj.Add(Msg.GetMsg(3162), IsSuccess);
                rspObj.Add(Msg.GetMsg(3180), msg);

                // This report covers three cases: an empty check reply, an empty command reply,
                // and a parsed command reply.
                var json2 = ((HtmlUIForm)pForm).Chromium.Browser.GetFrame(Msg.GetMsg(1634));
                json2.ExecuteJavaScript(Msg.GetMsg(73606) + rspObj.ToString() + Msg.GetMsg(1700));
            }
            catch (Exception ex)   //捕捉脚本异常
            {
                // Failures at any step, including either post, parsing or the frame lookup, end
                // here without partial output from the success path.
                MyDebug.debug(ex);
                var json1 = ((HtmlUIForm)pForm).Chromium.Browser.GetFrame(Msg.GetMsg(1634));
                json1.ExecuteJavaScript(Msg.GetMsg(1660) + System.Web.HttpUtility.JavaScriptStringEncode(Msg.GetMsg(73642)) + Msg.GetMsg(1700));
            }
        }
        #endregion
    }
}
