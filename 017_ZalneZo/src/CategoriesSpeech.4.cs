/*
 * Connects the embedded Chromium page to a remote phone-corpus service. Two V8 handlers read a
 * JSON string from the page's first argument and queue it to thread-pool workers. Those workers
 * post the fields to the service together with the user id, then report back by running a named
 * JavaScript callback. Every worker builds the same reply: a lowercase string flag, a message and
 * a body array. Both add workers also write an operation log entry whatever the outcome. The list
 * query builds its request from the user id alone.
 */
using Chromium;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Windows.Forms;

namespace ZalneZo
{
    internal partial class CategoriesSpeech : JSObject
    {
        /// <summary>
        /// 异步获取话术库中的电话
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsynGetPhoneObtainedCorpusList(Object param)
        {
            //返回接口结果
            JObject pJSObjectResult = new JObject();
            // Stays an empty array unless the service reports success, so every failure path sends
            // the page an empty body.
            JArray pJJArrayResult = new JArray();
            // Set only by the empty-response and service-error branches; it is still empty when an
            // exception is caught, so the page then gets a false flag with no message.
            string pMessage = "";
            bool pbFlag = false;

            //发送调用接口
            string pOutputParameterUrl = null;
            {
                Object pObject = null;

                pObject = new
                {
                    tel = PublicData.Instance.InitData.Userid,
                };

                // Json.NET uses the anonymous object's property names as keys, so the request body
                // carries only the account id under tel.
                pOutputParameterUrl = Newtonsoft.Json.JsonConvert.SerializeObject(pObject);
            }

            try
            {
                // Blocking POST with a 30000 timeout argument; the whole reply text is returned as
                // a string and checked for emptiness before parsing.
                string pOutputParameterResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + @"/Baidu/VeltaFenParaSiri/GetPhoneObtained", pOutputParameterUrl, 30000);

                if (pOutputParameterResult.Length == 0)
                {
                    MyDebug.debug("接口返回结果为空！");

                    pMessage = "接口无返回结果";
                }
                else
                {
                    // The cast assumes the response is a JSON object; an array or scalar reply
                    // throws InvalidCastException, which the catch below handles.
                    JObject pInputParameterResult = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(pOutputParameterResult);

                    // The service flag is read as text and parsed by Convert.ToBoolean, which
                    // accepts true or false in any letter case; any other text, or a missing flag
                    // key, throws into the catch.
                    if (Convert.ToBoolean(pInputParameterResult["flag"].ToString()))
                    {
                        // The body token is turned back into JSON text and re-parsed, then cast to
                        // JArray; a body that is an object throws before pbFlag is set, so the
                        // reply stays false.
                        pJJArrayResult = (JArray)Newtonsoft.Json.JsonConvert.DeserializeObject(pInputParameterResult["body"].ToString());

                        pbFlag = true;
                    }
                    else
                    {
                        MyDebug.debug("接口返回错误：" + pInputParameterResult["message"].ToString());

                        // 重新登录系统
                        if (pInputParameterResult["message"].ToString().Contains("830"))
                        {
                            // Any error message containing the substring 830 maps to the re-login
                            // prompt; every other service error gets the generic message below.
                            pMessage = "重新登录系统（点击【系统更新】）！";
                        }
                        else
                        {
                            pMessage = "接口调用错误";
                        }
                    }
                }
            }
            catch (Exception pException)
            {
                // Network, parse and cast failures all end here, and the reply is still sent to
                // the page with flag false.
                pbFlag = false;
                MyDebug.debug("(LAX_GLW_10_APP_CategoriesSpeech（获取已获取电话）)接口调用失败" + pException.ToString());
            }

            // bool.ToString gives True or False, lowered here so the page receives the string
            // "true" or "false", not a JSON boolean.
            pJSObjectResult.Add(new JProperty("flag", pbFlag.ToString().ToLower()));

            pJSObjectResult.Add(new JProperty("message", pMessage));

            // The object's JSON text is spliced straight into the callback's argument list next,
            // so the page receives it as an object literal passed to AfterPhoneObtainedCorpusList.
            pJSObjectResult.Add(new JProperty("body", pJJArrayResult));

            ((Net.HtmlUI.HtmlUIForm)pForm).ExecuteJavascript("AfterPhoneObtainedCorpusList(" + pJSObjectResult.ToString() + ")");
        }

        /// <summary>
        /// 电话语料库中添加电话
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddPhoneCorpus(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string pMobiles = string.Empty;

            // Only a non-empty first argument is forwarded; with no arguments or an empty string
            // the handler returns without queueing work, and the page gets no callback at all.
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                // pMobiles carries the page's whole JSON text, which AsynAddPhoneCorpus parses for
                // section, industry, mobiles and an optional content key.
                pMobiles = e.Arguments[0].StringValue.ToString();
            }
            else
            {
                return;
            }

            //异步添加
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynAddPhoneCorpus), pMobiles);
        }

        /// <summary>
        /// 异步添加电话
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsynAddPhoneCorpus(Object param)
        {
            //返回接口结果
            JObject pJSObjectResult = new JObject();
            JArray pJJArrayResult = new JArray();
            string pMessage = "";
            // Filled only from the optional content key and used only as the operation log detail;
            // it is never sent to the service.
            string pContent = "";
            bool pbFlag = false;

            //从Chrominum获取数据
            JObject json_PhoneCorpus = (JObject)JsonConvert.DeserializeObject(param.ToString());

            //发送调用接口
            string pOutputParameterUrl = null;
            {
                Object pObject = null;

                // section, industry and mobiles are read through the indexer and ToString, so each
                // key must exist in the page's JSON, and each value is sent as text.
                pObject = new
                {
                    tel = PublicData.Instance.InitData.Userid,
                    section = json_PhoneCorpus["section"].ToString(),
                    industry = json_PhoneCorpus["industry"].ToString(),
                    mobiles = json_PhoneCorpus["mobiles"].ToString(),
                };

                // content is optional; when the key is absent the log entry gets an empty detail
                // string.
                if (json_PhoneCorpus["content"] != null)
                {
                    pContent = json_PhoneCorpus["content"].ToString();
                }

                pOutputParameterUrl = Newtonsoft.Json.JsonConvert.SerializeObject(pObject);
            }

            try
            {
                // Runs on the thread-pool thread queued by AddPhoneCorpus; the request goes to
                // AddPhoneCorpus, and the reply is handled like the list query except that a
                // service error reports the add-failed message.
                string pOutputParameterResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + @"/Baidu/VeltaFenParaSiri/AddPhoneCorpus", pOutputParameterUrl, 30000);

                if (pOutputParameterResult.Length == 0)
                {
                    MyDebug.debug("接口返回结果为空！");

                    pMessage = "接口无返回结果";
                }
                else
                {
                    //处理接口结果
                    JObject pInputParameterResult = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(pOutputParameterResult);

                    if (Convert.ToBoolean(pInputParameterResult["flag"].ToString()))
                    {
                        pJJArrayResult = (JArray)Newtonsoft.Json.JsonConvert.DeserializeObject(pInputParameterResult["body"].ToString());

                        pbFlag = true;
                    }
                    else
                    {
                        MyDebug.debug("接口返回错误：" + pInputParameterResult["message"].ToString());

                        // 重新登录系统
                        if (pInputParameterResult["message"].ToString().Contains("830"))
                        {
                            pMessage = "重新登录系统（点击【系统更新】）！";
                        }
                        else
                        {
                            pMessage = "添加失败";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                pbFlag = false;
                MyDebug.debug("(LAX_GLW_10_APP_CategoriesSpeech（电话话术库）)写日志失败" + ex.ToString());
            }

            pJSObjectResult.Add(new JProperty("flag", pbFlag.ToString().ToLower()));

            pJSObjectResult.Add(new JProperty("message", pMessage));

            // After the reply is assembled, the operation log entry is written on every attempt,
            // successful or not, and only then does the page callback run.
            pJSObjectResult.Add(new JProperty("body", pJJArrayResult));

            //操作日志(添加话术库内容)
            OperationLog.AddOperationLog(OperationType.TIANJIE, OperationContent.HUASHUKU, pContent);

            ((Net.HtmlUI.HtmlUIForm)pForm).ExecuteJavascript("AfterAddPhoneCorpus(" + pJSObjectResult.ToString() + ")");
        }

        /// <summary>
        /// 已获取电话语料库中添加电话
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddObtainedPhoneCorpus(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string pMobiles = string.Empty;

            // Same guard as AddPhoneCorpus: an absent or empty first argument ends the call with
            // no worker queued and no callback.
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                pMobiles = e.Arguments[0].StringValue.ToString();
            }
            else
            {
                return;
            }

            //异步添加
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsynAddObtainedPhoneCorpus), pMobiles);
        }

        /// <summary>
        /// 异步已获取电话添加
        /// </summary>
        /// <param name="param"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AsynAddObtainedPhoneCorpus(Object param)
        {
            //返回接口结果
            JObject pJSObjectResult = new JObject();
            JArray pJJArrayResult = new JArray();
            string pMessage = "";
            bool pbFlag = false;

            //从Chrominum获取数据
            JObject json_PhoneCorpus = (JObject)JsonConvert.DeserializeObject(param.ToString());

            //发送调用接口
            string pOutputParameterUrl = null;
            {
                Object pObject = null;

                // Same fields as AsynAddPhoneCorpus but without content, so a content key in the
                // page's JSON is ignored here.
                pObject = new
                {
                    tel = PublicData.Instance.InitData.Userid,//账号
                    section = json_PhoneCorpus["section"].ToString(),
                    industry = json_PhoneCorpus["industry"].ToString(),
                    mobiles = json_PhoneCorpus["mobiles"].ToString(),
                };

                pOutputParameterUrl = Newtonsoft.Json.JsonConvert.SerializeObject(pObject);
            }

            try
            {
                // Posted to AddPhoneObtained; the reply is parsed, checked for the 830 re-login
                // case and defaulted exactly as in AsynAddPhoneCorpus.
                string pOutputParameterResult = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + @"/Baidu/VeltaFenParaSiri/AddPhoneObtained", pOutputParameterUrl, 30000);

                if (pOutputParameterResult.Length == 0)
                {
                    MyDebug.debug("接口返回结果为空！");

                    pMessage = "接口无返回结果";
                }
                else
                {
                    //处理接口结果
                    JObject pInputParameterResult = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(pOutputParameterResult);

                    if (Convert.ToBoolean(pInputParameterResult["flag"].ToString()))
                    {
                        pJJArrayResult = (JArray)Newtonsoft.Json.JsonConvert.DeserializeObject(pInputParameterResult["body"].ToString());

                        pbFlag = true;
                    }
                    else
                    {
                        MyDebug.debug("接口返回错误：" + pInputParameterResult["message"].ToString());

                        // 重新登录系统
                        if (pInputParameterResult["message"].ToString().Contains("830"))
                        {
                            pMessage = "重新登录系统（点击【系统更新】）！";
                        }
                        else
                        {
                            pMessage = "添加失败";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                pbFlag = false;
                MyDebug.debug("(LAX_GLW_10_APP_CategoriesSpeech（已获取电话）)写日志失败" + ex.ToString());
            }

            pJSObjectResult.Add(new JProperty("flag", pbFlag.ToString().ToLower()));

            pJSObjectResult.Add(new JProperty("message", pMessage));

            // The following log entry uses the same type and content codes as AsynAddPhoneCorpus
            // but an empty detail string, and it is likewise written whatever the outcome, before
            // AfterAddObtainedPhoneCorpus runs.
            pJSObjectResult.Add(new JProperty("body", pJJArrayResult));

            //操作日志(添加话术库内容)
            OperationLog.AddOperationLog(OperationType.TIANJIE, OperationContent.HUASHUKU, "");

            ((Net.HtmlUI.HtmlUIForm)pForm).ExecuteJavascript("AfterAddObtainedPhoneCorpus(" + pJSObjectResult.ToString() + ")");
        }
    }
}
