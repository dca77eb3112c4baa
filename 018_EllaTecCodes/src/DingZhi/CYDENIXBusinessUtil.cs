/*
 * Calls a remote robot service for the CYDENIX custom sites to fetch candidate answers, push
 * answer info and submit question–answer pairs. All three calls post to the same dispatch
 * endpoint. Each names its operation in serviceName and attaches a freshly generated requestId and
 * a body, and a response code of 0 counts as success. On a non-zero code, errorMsg is filled from
 * the response message, or a fixed fallback text, and the request and response are logged. On an
 * exception the call only logs, leaving errorMsg empty and returning the default result.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;

namespace EllaTec.Codes.DingZhi
{
    /// <summary>
    /// 智能机器人自定义方法类
    /// </summary>
    public static class CYDENIXBusinessUtil
    {
        /// <summary>
        /// 接口地址
        /// </summary>
        private static string HttpUrl { get { return System.Configuration.ConfigurationManager.AppSettings["CYDENIX_ROBOT_HOST"] ?? "http://robot-api.example"; } }

        /// <summary>
        /// Each read calls StringUtil.GetNewGuid again, so every request built below gets its own
        /// requestId rather than one shared value.
        /// </summary>
        private static string reqId { get { return StringUtil.GetNewGuid(); } }
        #region 通用开发方法

        /// <summary>
        /// 是否定制智能机器人
        /// </summary>
        /// <param name="siteId"></param>
        /// <returns></returns>
        public static bool IsDingZhiRobot(string siteId)
        {
            // Exact, case-sensitive comparison against two fixed site ids; a null siteId compares
            // unequal and returns false.
            return siteId == "CYDENIX" || siteId == "NJH995679339";
        }

        /// <summary>
        /// 获取机器人相似答案
        /// </summary>
        /// <param name="content">自然语言信息</param>
        /// <param name="ssid">唯一机器人标识）</param>
        /// <param name="serviceName">考试名称</param>
        /// <param name="errorMsg">错误信息</param>
        /// <returns></returns>
        public static JArray GetAnswerList(string content, string ssid, string serviceName, out string errorMsg)
        {
            // Starts empty so that a failed call or an exception returns an empty array rather
            // than null.
            JArray returnData = new JArray();
            errorMsg = "";
            try
            {
                string url = HttpUrl + "/api/driver/api/driver/dispatch";
                // The outer serviceName selects the remote operation. The inner one, inside body,
                // carries the caller's serviceName argument, because anonymous-type property names
                // become the JSON keys.
                var data = new
                {
                    serviceName = "getAnswerList",//接口名称
                    requestId = reqId,
                    body = new
                    {
                        content,//自然语言
                        ssid,
                        serviceName
                    }
                };
                string res = HttpUtil.SendHttpPost(url, data.ToJsonStrWithDeraultWay());
                JObject resObj = res.ToJObject(true);
                // A response code of 0 is the only success case; any other value goes to the error
                // branch.
                bool isCode0 = resObj["code"].ToInt() == 0;
                if (isCode0)
                {
                    // The data token is turned back into text and re-parsed as a JArray.
                    returnData = resObj["data"].ToObjectString().ToJArray(true);
                }
                else
                {
                    errorMsg = resObj["message"].ToObjectString();
                    if (errorMsg.IsEmpty())
                    {
                        errorMsg = "请求失败！";
                    }
                    // Logs the URL, the request JSON and the raw response together so that a
                    // failed call can be reproduced.
                    ErrorLog.AddLog("url:" + url + Environment.NewLine + "请求参数:" + data.ToJsonStrWithDeraultWay() + Environment.NewLine + "返回参数" + res + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CYDENIXBusinessUtil_GetAnswerList");
            }
            return returnData;
        }

        /// <summary>
        /// 推送答案信息
        /// </summary>
        /// <param name="errorMsg"></param>
        /// <returns></returns>
        public static bool PushAnswerInfo(JObject data, out string errorMsg)
        {
            bool returnRes = false;
            errorMsg = "";
            try
            {
                string url = HttpUrl + "/api/driver/api/driver/dispatch";
                JObject req = new JObject();
                req["serviceName"] = "pushAnswerInfo";
                req["requestId"] = reqId;
                // The caller's object becomes the body unchanged; no fields are checked here.
                req["body"] = data;
                // Serialized compactly with Formatting.None before posting.
                var postData = req.ToString(Newtonsoft.Json.Formatting.None);
                string res = "";
                res = HttpUtil.SendHttpPost(url, postData);
                JObject resObj = res.ToJObject(true);
                bool isCode0 = resObj["code"].ToInt() == 0;
                if (isCode0)
                {
                    returnRes = true;
                }
                else
                {
                    errorMsg = resObj["message"].ToObjectString();
                    if (errorMsg.IsEmpty())
                    {
                        errorMsg = "请求失败！";
                    }
                    ErrorLog.AddLog("请求地址:" + url + Environment.NewLine + "请求参数:" + req.ToJsonStrWithDeraultWay() + Environment.NewLine + "返回参数" + res + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "PushAnswerInfo_CYDENIXBusinessUtil");
            }
            return returnRes;
        }

        /// <summary>
        /// Posts a question–answer pair under the studyQA operation for the robot identified by
        /// ssid. It returns true only when the service replies with code 0, and errorMsg follows
        /// the same rules as in the other calls.
        /// </summary>
        public static bool StudyQA(string question, string answer, string ssid, out string errorMsg)
        {
            bool returnRes = false;
            errorMsg = "";
            try
            {
                string url = HttpUrl + "/api/driver/api/driver/dispatch";
                var data = new
                {
                    serviceName = "studyQA",//接口名称
                    requestId = reqId,
                    body = new
                    {
                        question,//自然语言
                        answer,
                        ssid
                    }
                };
                string res = HttpUtil.SendHttpPost(url, data.ToJsonStrWithDeraultWay());
                var resObj = res.ToJObject(true);
                bool isCode0 = resObj["code"].ToInt() == 0;
                if (isCode0)
                {
                    returnRes = true;
                }
                else
                {
                    errorMsg = resObj["message"].ToObjectString();
                    if (errorMsg.IsEmpty())
                    {
                        errorMsg = "请求失败！";
                    }
                    ErrorLog.AddLog("请求地址:" + url + Environment.NewLine + "请求参数:" + data.ToJsonStrWithDeraultWay() + Environment.NewLine + "返回参数" + res + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged, so errorMsg stays empty while the method returns
                // false.
                ErrorLog.AddErrorLog(ex, "StudyQA_CYDENIXBusinessUtil");
            }
            return returnRes;
        }
        #endregion

        
    }
}
