/*
 * Handlers invoked from browser-side script calls (the Chromium V8 event arguments) pass their
 * first string argument to thread-pool workers, which send category or robot-template data to
 * remote endpoints. Each worker builds a new wwHttp request with the unit key, an encrypted c_key
 * payload, a random code and a UTC timestamp, then calls GetUrl and decrypts and parses the reply
 * into a local JObject. A transport error produces an ok=false object carrying the handler's
 * message instead of a parsed reply. Any exception in a worker is written to the debug log and
 * shown in a message box. Because the network work runs on the thread pool, the script-facing
 * handlers return at once.
 */
using System;
using System.Windows.Forms;
using HistoryRecord.Common.Http;
using System.Collections.Generic;
using System.Threading;
using Chromium.Remote.Event;
using Microsoft.Win32;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    internal partial class MisaTo : JSObject
    {
        /// <summary>
        /// The appCode value goes into the query string as c_key, while the separately encrypted
        /// "c_key" field of the same payload goes into the posted fields. If either key is missing,
        /// the indexer yields null and ToString throws, which the catch block handles.
        /// </summary>
        private void AsyncSetRobotTemplateHuaShuData_WXPublic(object param)
        {
            JObject jobject = new JObject();
            string reData = string.Empty;
            try
            {
                // A payload that is not a JSON object fails here or at the next key access, and
                // the catch block handles it.
                JObject jobject2 = JsonConvert.DeserializeObject<JObject>(param.ToString());
                string value = jobject2["appCode"].ToString();
                wwHttp httpHandler = new wwHttp();
                // A fresh handler is made per call, so the timeout and post keys never carry over
                // between requests.
                httpHandler.Timeout = 2;
                httpHandler.AddPostKey("clientCode", PublicData.UnitKey);
                httpHandler.AddPostKey("c_key", Robot.Encrypt(jobject2["c_key"].ToString()));
                // Random.Next's upper bound is exclusive, so this is always a six-digit value from
                // 100000 to 999999.
                httpHandler.AddPostKey("RandomCode", new Random().Next(100000, 1000000).ToString());
                // The timestamp comes from TimeHelper applied to the current time converted to
                // UTC, so the local time zone does not change it.
                httpHandler.AddPostKey("GetTime", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = SystemPara.DY_URL + "/get_robot_details?c_key=" + value + "&ApplicationCode=HUASHUYDTPL";
                reData = httpHandler.GetUrl(url);
                // GetUrl reports transport failures through the Error flag rather than by
                // throwing, so they are checked here and never reach the catch block.
                if (httpHandler.Error)
                {
                    jobject.Add("ok", false);
                    jobject.Add("msg", httpHandler.ErrorMsg);
                }
                else
                {
                    // The reply is decrypted before parsing; a reply that does not decrypt to a
                    // JSON object throws and is handled by the catch block.
                    jobject = JsonConvert.DeserializeObject<JObject>(Robot.Decrypt(reData));
                }
            }
            catch (Exception ex)
            {
                Exception ex2 = ex;
                // Every exception is both written to the log with its full stack trace and shown
                // to the user in a message box (its reason is a string encrypted with a key not in the repo: placeholder).
                MyDebug.debug("异常：" + ((ex2 != null) ? ex2.ToString() : null));
                MessageBox.Show("发生意外错误，错误原因：" + "#15B2DA666DB6F70472BB016DB80BB11162406C2F999DEFBFBA7DBA72F3EE4AFF" + "错误");
            }
        }

        private void SetPrivatePublicCategoriesShenMaData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // When the application name matches this value, the call returns without queuing work,
            // so no request is sent.
            bool flag = PublicData.Instance.APPName == "文峡工单";
            if (flag)
            {
                return;
            }
            string text = string.Empty;
            // The first argument is used only when it exists, its StringValue is non-null and its
            // string form is non-empty. Otherwise text stays empty, and that empty string is still
            // queued to the worker.
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                text = e.Arguments[0].StringValue.ToString();
            }
            // Queuing keeps the HTTP round trip off the thread that raised the script callback.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetPrivatePublicCategoriesShenMaData), text);
        }

        private void AsyncSetPrivatePublicCategoriesShenMaData(object param)
        {
            JObject jobject = new JObject();
            string reData = string.Empty;
            try
            {
                JObject jobject2 = JsonConvert.DeserializeObject<JObject>(param.ToString());
                // The "PrivateCateGories" entry is taken out before the payload is encrypted, so
                // it is only recorded in the operation log and never sent. The removal must come
                // before the payload is serialized for the c_key field.
                if (jobject2["PrivateCateGories"] != null)
                {
                    string value = jobject2["PrivateCateGories"].ToString();
                    jobject2.Remove("PrivateCateGories");
                    // The removed value is logged as a modification (XIUGAI) under the
                    // GONGGONGFENZHIHUASHU content type.
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GONGGONGFENZHIHUASHU, value);
                }
                wwHttp httpHandler = new wwHttp();
                httpHandler.Timeout = 2;
                httpHandler.AddPostKey("clientCode", PublicData.UnitKey);
                // The c_key field carries the whole remaining JSON object, re-serialized, not a
                // single value picked from it.
                httpHandler.AddPostKey("c_key", Robot.Encrypt(jobject2.ToString()));
                httpHandler.AddPostKey("RandomCode", new Random().Next(100000, 1000000).ToString());
                httpHandler.AddPostKey("GetTime", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = SystemPara.ShenMa_URL;
                reData = httpHandler.GetUrl(url);
                if (httpHandler.Error)
                {
                    jobject.Add("ok", false);
                    jobject.Add("msg", httpHandler.ErrorMsg);
                }
                else
                {
                    jobject = JsonConvert.DeserializeObject<JObject>(Robot.Decrypt(reData));
                }
            }
            catch (Exception ex)
            {
                Exception ex2 = ex;
                MyDebug.debug("异常：" + ((ex2 != null) ? ex2.ToString() : null));
                MessageBox.Show("发生意外错误，错误原因：" + "#15B2DA666DB6F70472BB016DB80BB11162406C2F999DEFBFBA7DBA72F3EE4AFF" + "错误");
            }
        }

        private void SetPrivatePublicCategoriesSpeechShenMaData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // This uses the same application-name gate and argument extraction as the other script
            // handlers, so an empty argument still reaches the worker.
            bool flag = PublicData.Instance.APPName == "文峡工单";
            if (flag)
            {
                return;
            }
            string text = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                text = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetPrivatePublicCategoriesSpeechShenMaData), text);
        }

        private void AsyncSetPrivatePublicCategoriesSpeechShenMaData(object param)
        {
            JObject jobject = new JObject();
            string reData = string.Empty;
            try
            {
                // Unlike the category worker above, this one does not parse param, so any string,
                // including an empty one, is encrypted and posted as-is.
                wwHttp httpHandler = new wwHttp();
                httpHandler.Timeout = 2;
                httpHandler.AddPostKey("clientCode", PublicData.UnitKey);
                httpHandler.AddPostKey("c_key", Robot.Encrypt(param.ToString()));
                httpHandler.AddPostKey("RandomCode", new Random().Next(100000, 1000000).ToString());
                httpHandler.AddPostKey("GetTime", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = SystemPara.ShenMa_URL;
                reData = httpHandler.GetUrl(url);
                if (httpHandler.Error)
                {
                    jobject.Add("ok", false);
                    jobject.Add("msg", httpHandler.ErrorMsg);
                }
                else
                {
                    // The decrypted reply replaces the initial empty object only on success. On a
                    // transport error it keeps the ok and msg entries added above.
                    jobject = JsonConvert.DeserializeObject<JObject>(Robot.Decrypt(reData));
                }
            }
            catch (Exception ex)
            {
                Exception ex2 = ex;
                MyDebug.debug("异常：" + ((ex2 != null) ? ex2.ToString() : null));
                MessageBox.Show("发生意外错误，错误原因：" + "#15B2DA666DB6F70472BB016DB80BB11162406C2F999DEFBFBA7DBA72F3EE4AFF" + "错误");
            }
        }

        private void DelPrivatePublicCategoriesSpeechShenMaData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Same gate as the set handler: with a matching application name, nothing is queued.
            bool flag = PublicData.Instance.APPName == "文峡工单";
            if (flag)
            {
                return;
            }
            string text = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                text = e.Arguments[0].StringValue.ToString();
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncDelPrivatePublicCategoriesSpeechShenMaData), text);
        }

        /// <summary>
        /// Delete request for speech categories. It posts to the same ShenMa_URL (XunFei_ShenMA_URL) with the
        /// same fields as the set request, so the caller's payload alone distinguishes a delete
        /// from a set.
        /// </summary>
        private void AsyncDelPrivatePublicCategoriesSpeechShenMaData(object param)
        {
            JObject jobject = new JObject();
            string reData = string.Empty;
            try
            {
                wwHttp httpHandler = new wwHttp();
                httpHandler.Timeout = 2;
                httpHandler.AddPostKey("clientCode", PublicData.UnitKey);
                // The raw argument string is encrypted unchanged, so the script caller alone
                // decides what the request contains.
                httpHandler.AddPostKey("c_key", Robot.Encrypt(param.ToString()));
                httpHandler.AddPostKey("RandomCode", new Random().Next(100000, 1000000).ToString());
                httpHandler.AddPostKey("GetTime", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                string url = SystemPara.ShenMa_URL;
                // This request goes to the same ShenMa_URL as the set worker, with the same four
                // posted fields.
                reData = httpHandler.GetUrl(url);
                if (httpHandler.Error)
                {
                    jobject.Add("ok", false);
                    jobject.Add("msg", httpHandler.ErrorMsg);
                }
                else
                {
                    jobject = JsonConvert.DeserializeObject<JObject>(Robot.Decrypt(reData));
                }
            }
            catch (Exception ex)
            {
                Exception ex2 = ex;
                MyDebug.debug("异常：" + ((ex2 != null) ? ex2.ToString() : null));
                MessageBox.Show("发生意外错误，错误原因：" + "#15B2DA666DB6F70472BB016DB80BB11162406C2F999DEFBFBA7DBA72F3EE4AFF" + "错误");
            }
        }

        private void SetPrivatePublicCategories360Data(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // A matching application name stops the call here, before any argument is read.
            bool flag = PublicData.Instance.APPName == "文峡工单";
            if (flag)
            {
                return;
            }
            string text = string.Empty;
            if (e.Arguments.Length != 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                text = e.Arguments[0].StringValue.ToString();
            }
            // The 360 worker receives the same argument string, taken under the same rules as the
            // other handlers.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.AsyncSetPrivatePublicCategories360Data), text);
        }

        private void AsyncSetPrivatePublicCategories360Data(object param)
        {
            JObject jobject = new JObject();
            string reData = string.Empty;
            try
            {
                // Parsing and the "PrivateCateGories" stripping work as in the ShenMa category
                // worker, including logging under the same operation type and content.
                JObject jobject2 = JsonConvert.DeserializeObject<JObject>(param.ToString());
                if (jobject2["PrivateCateGories"] != null)
                {
                    string value = jobject2["PrivateCateGories"].ToString();
                    jobject2.Remove("PrivateCateGories");
                    OperationLog.AddOperationLog(OperationType.XIUGAI, OperationContent.GONGGONGFENZHIHUASHU, value);
                }
                wwHttp httpHandler = new wwHttp();
                httpHandler.Timeout = 2;
                httpHandler.AddPostKey("clientCode", PublicData.UnitKey);
                httpHandler.AddPostKey("c_key", Robot.Encrypt(jobject2.ToString()));
                httpHandler.AddPostKey("RandomCode", new Random().Next(100000, 1000000).ToString());
                httpHandler.AddPostKey("GetTime", TimeHelper.GetTimeStamp(DateTime.Now.ToUniversalTime()).ToString());
                // This worker differs from the ShenMa category worker only in its target, the
                // Briretro_360URL endpoint.
                string url = SystemPara.Briretro_360URL;
                reData = httpHandler.GetUrl(url);
                if (httpHandler.Error)
                {
                    jobject.Add("ok", false);
                    jobject.Add("msg", httpHandler.ErrorMsg);
                }
                else
                {
                    // As in the other workers, a reply that fails to decrypt or parse throws here
                    // and goes to the catch block.
                    jobject = JsonConvert.DeserializeObject<JObject>(Robot.Decrypt(reData));
                }
            }
            catch (Exception ex)
            {
                Exception ex2 = ex;
                // Exceptions are handled like those of the other workers: logged with their full
                // text, then shown to the user in a message box.
                MyDebug.debug("异常：" + ((ex2 != null) ? ex2.ToString() : null));
                MessageBox.Show("发生意外错误，错误原因：" + "#15B2DA666DB6F70472BB016DB80BB11162406C2F999DEFBFBA7DBA72F3EE4AFF" + "错误");
            }
        }

    }
}
