/*
 * Calls a remote patient and chat HTTP API, signing every request with values read lazily from the
 * "customer" section of the custom runtime configuration. The ServerHost, AppID and Secret getters
 * load and cache the host, application ID and key. Each public Http method joins ServerHost with
 * one path constant, adds Nonce, AppId, Timestamp and Sign-Hash headers built from NonceStr,
 * Timestamp and SignHash, and sends the request synchronously. It then writes one developer log
 * entry for the call. Each Http method returns a Tuple whose first item is the result, or null or
 * false on failure, and whose second item is an error text that is empty on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using EllaTec.Codes.DingZhi.PELVIFEN.Model;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtHost;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.DingZhi.PELVIFEN
{
    /// <summary>
    /// 自定义HTTP请求工具
    /// 定制需求：每次发起接口都需要转入授权信息。
    /// </summary>
    public class CustomerHttpUtil
    {
        // 授权验证
        public const string _apiAuthorizationVerify = "/api/anon/openapi/sys/authorization/password/verify";
        // 查询病患
        public const string _apiCheckPatientExist = "/api/anon/openapi/patient/checkPatientExist";
        // 新增病患
        public const string _apiCreatePatient = "/api/anon/openapi/patient";
        // 编辑病患
        public const string _apiUpdatePatient = "/api/anon/openapi/patient/update";
        // 查询病患信息
        public const string _apiQueryPatient = "/api/anon/openapi/patient/queryPatient";
        // 同步消息
        public const string _apiSyncChatMsg = "/api/anon/openapi/fr/serverpush/notify/message/batch";

        /// <summary>
        /// 用户代理
        /// </summary>
        public static string DefultUserAgent = "EllaTec API Client";

        /// <summary>
        /// These are the caches for the three configuration values. An empty string means "not
        /// loaded yet", so each getter retries the configuration on every access until it obtains a
        /// non-empty value. They are static and shared by every caller in the process.
        /// </summary>
        private static string _HOST = "";
        private static string _appID = "";
        private static string _appSecret = "";

        /// <summary>
        /// 请求服务器地址
        /// </summary>
        public static string ServerHost
        {
            // Reads customer.braberel.ServerHost and keeps it in _HOST. If the configuration file
            // is absent or has no customer token, it returns the empty cache without any message.
            // An empty value or a parse error shows a message box instead. Because nothing
            // non-empty was cached in those cases, the check and the message box both repeat on
            // the next access.
            get
            {
                if (string.IsNullOrEmpty(_HOST))
                {
                    if (!DingZhiConfigUtil.IsExists())
                    {
                        return _HOST;
                    }
                    // 提取服务器地址
                    JToken json  = DingZhiConfigUtil.GetConfigToken("customer");
                    if (json == null)
                    {
                        return _HOST;
                    }
                    try
                    {
                        // A missing "braberel" section makes the indexer return null and ToString
                        // throw, which lands in the catch below; an empty string instead takes the
                        // branch that returns "".
                        _HOST = json["braberel"]["ServerHost"].ToString();
                        if(string.IsNullOrEmpty(_HOST))
                        {
                            MessageBox.Show("请在运行环境定制配置文件，添加\"ServerHost\"配置属性！");
                            // _HOST now holds the empty value, so returning here leaves the cache
                            // unfilled and the next read starts over.
                            return "";
                        }
                    }
                    catch(Exception ex)
                    {
                        // The failing lookup happens before the assignment, so after logging and
                        // the message box the getter falls through and returns the still-empty
                        // _HOST.
                        ErrorLog.AddErrorLog(ex, "运行环境定制配置文件解析异常！");
                        MessageBox.Show("请在运行环境定制配置文件，添加\"ServerHost\"配置属性！");
                    }
                }
                return _HOST;
            }
        }

        /// <summary>
        /// 应用ID
        /// </summary>
        public static string AppID
        {
            // Follows the same lazy pattern as ServerHost, for customer.braberel.AppID. AppID is
            // read several times per request: for log lines, for the AppId header and inside
            // SignHash. While it is unconfigured, each of those reads repeats the lookup and can
            // show its message box again.
            get
            {
                if (string.IsNullOrEmpty(_appID))
                {
                    if (!DingZhiConfigUtil.IsExists())
                    {
                        return _appID;
                    }
                    // 提取应用ID
                    JToken json = DingZhiConfigUtil.GetConfigToken("customer");
                    if (json == null)
                    {
                        return _appID;
                    }
                    try
                    {
                        _appID = json["braberel"]["AppID"].ToString();
                        if (string.IsNullOrEmpty(_appID))
                        {
                            MessageBox.Show("请在运行环境定制配置文件，添加\"customer.braberel.AppID\"配置属性！");
                            return "";
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.AddErrorLog(ex, "运行环境定制配置文件解析异常！");
                        MessageBox.Show("请在运行环境定制配置文件，添加\"customer.braberel.AppID\"配置属性！");
                    }
                }
                return _appID;
            }
        }

        /// <summary>
        /// 通讯密钥
        /// </summary>
        public static string Secret
        {
            // Follows the same lazy pattern, for customer.braberel.AppSecret. Within this class it
            // is read only by SignHash, which passes it as the second argument of
            // LREncrypt.GetHMACSHA256.
            get
            {
                if (string.IsNullOrEmpty(_appSecret))
                {
                    if (!DingZhiConfigUtil.IsExists())
                    {
                        return _appSecret;
                    }
                    // 提取通讯密钥
                    JToken json = DingZhiConfigUtil.GetConfigToken("customer");
                    if (json == null)
                    {
                        return _appSecret;
                    }
                    try
                    {
                        _appSecret = json["braberel"]["AppSecret"].ToString();
                        if (string.IsNullOrEmpty(_appSecret))
                        {
                            MessageBox.Show("请在运行环境定制配置文件，添加\"customer.braberel.AppSecret\"配置属性！");
                            return "";
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.AddErrorLog(ex, "运行环境定制配置文件解析异常！");
                        MessageBox.Show("请在运行环境定制配置文件，添加\"customer.braberel.AppSecret\"配置属性！");
                    }
                }
                return _appSecret;
            }
        }

        /// <summary>
        /// 获取当前时间戳，Unix时间戳（秒）
        /// </summary>
        /// <returns></returns>
        private static string NonceStr() { return TimestampHelper.DateTimeToUnix(DateTime.Now).ToString(); }

        /// <summary>
        /// 获取当前时间的Ticks值
        /// </summary>
        /// <returns></returns>
        private static string Timestamp()
        {
            // Returns DateTime.Now.Ticks, a count of 100-nanosecond intervals in local time.
            // NonceStr instead comes from TimestampHelper.DateTimeToUnix, so the Nonce and
            // Timestamp headers carry values on different scales. Two calls within the same tick
            // return the same string.
            return DateTime.Now.Ticks.ToString();
        }

        /// <summary>
        /// 签名算法
        /// </summary>
        /// <returns></returns>
        private static string SignHash(string NonceStr, string Timestamp, StringBuilder log)
        {
            // The text to sign is the nonce, AppID and timestamp joined in that order with no
            // separator; for example nonce "100", AppID "A" and timestamp "200" give "100A200".
            // That string goes through LREncrypt.GetMD5, and the result goes through
            // LREncrypt.GetHMACSHA256 with Secret. Reordering the parts or the two steps changes
            // the value produced. Each stage is appended to log. HttpCreatePatient,
            // HttpUpdatePatient and HttpSyncChatMsg pass a fresh StringBuilder, so their developer
            // logs omit these stages.
            string buffer = $"{NonceStr}{AppID}{Timestamp}";
            log.AppendLine("[Pre-Sign-str]: " + buffer);
            buffer = LREncrypt.GetMD5(buffer);
            log.AppendLine("[MD5-str]: " + buffer);
            buffer = LREncrypt.GetHMACSHA256(buffer, Secret);
            log.AppendLine("[Sign-str]: " + buffer);
            return buffer;
        }

        /// <summary>
        /// 授权验证
        /// </summary>
        public static Tuple<AccountModel, string> HttpAuthorizationVerify(string username, string password, int timeout)
        {
            // Signs and POSTs the username and processed password as JSON. When errCode equals
            // "E000000000", it maps the "data" token to an AccountModel. The result stays null if
            // the request fails, the server returns another code, or data is absent. The message
            // then holds the exception text plus the hint, the server's msg, or is empty in the
            // last case.
            AccountModel result = null;
            string resultMsg = "";

            string url = ServerHost + _apiAuthorizationVerify;

            // The password is sent only after LREncrypt.GetMD5. A second anonymous object with the
            // credentials replaced by asterisks is serialized separately, and only that copy goes
            // into the developer log and the error entries.
            var postData = new { principal = username, credentials = LREncrypt.GetMD5(password), authType = 1 };
            string postDataStr = Newtonsoft.Json.JsonConvert.SerializeObject(postData);
            string postDataLogStr = Newtonsoft.Json.JsonConvert.SerializeObject(new { principal = username, credentials = "******", authType = 1 });

            StringBuilder httpLog = new StringBuilder();
            httpLog.AppendLine("[Url]: " + url);
            httpLog.AppendLine("[Data]: " + postDataLogStr);

            string responseStr = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                // The nonce and timestamp are taken once and reused for the headers and for
                // SignHash, so the signature covers exactly the values placed in the headers.
                string nonce = NonceStr();
                string timestamp = Timestamp();

                httpLog.AppendLine("[Header-Nonce]: " + nonce);
                httpLog.AppendLine("[Header-AppId]: " + AppID);
                httpLog.AppendLine("[Header-Timestamp]: " + timestamp);
                
                request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";

                request.Headers.Add("Nonce", nonce);
                request.Headers.Add("AppId", AppID);
                request.Headers.Add("Timestamp", timestamp);
                request.Headers.Add("Sign-Hash", SignHash(nonce, timestamp, httpLog));
                request.UserAgent = DefultUserAgent;
                byte[] datas = System.Text.Encoding.UTF8.GetBytes(postDataStr);
                // ContentLength is the UTF-8 byte count, not the character count; a body
                // containing Chinese text counts three bytes for each such character.
                request.ContentLength = datas.Length;

                // HttpWebRequest.Timeout is in milliseconds and applies to GetRequestStream and
                // GetResponse. Expiry throws a WebException, which the catch below turns into
                // resultMsg.
                request.Timeout = timeout;
                Stream sw = request.GetRequestStream();
                sw.Write(datas, 0, datas.Length);
                sw.Close();
                // GetResponse throws WebException for HTTP error statuses. A 4xx or 5xx reply
                // therefore lands in the catch with its body unread and responseStr still empty.
                response = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                responseStr = sr.ReadToEnd();
                sr.Close();

                httpLog.AppendLine("[Response-Body]: " + responseStr);
                // A successful status with an empty body raises no exception, so it is logged here
                // together with the numeric status code. The code below then treats it the same
                // way as a failed request.
                if (BelnoRix.IsEmpty(responseStr))
                {
                    ErrorLog.AddLog(string.Format("请求异常：\r\nurl: {0}\r\nstatus:{1}\r\npostData:{2}", 
                        url, (int)response.StatusCode, postDataLogStr));
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, $"请求发生异常：url: {url}; postData: {postDataLogStr}");
                resultMsg = ex.Message;
                httpLog.AppendLine("[Exception]: " + ex.ToString());
            }
            finally
            {
                // Both calls run whether or not the request threw, so an unfinished request is
                // cancelled and an obtained response is closed before the method continues.
                if (request != null)
                    request.Abort();
                if (response != null)
                    response.Close();
            }

            // The accumulated log is written once per call, after cleanup, so it also contains the
            // exception text when one occurred.
            CustomLog.AddDevLog(CustomLog.LogChannel.PELVIFEN, httpLog.ToString());

            // A non-empty body is parsed, and errCode "E000000000" counts as success. With an
            // empty body, the fixed hint about client clock and interface permission is appended
            // after any exception message. A timeout therefore yields "<exception
            // message>\r\n<hint>", while an empty 200 reply yields just "\r\n<hint>".
            if(!string.IsNullOrEmpty(responseStr))
            {
                JObject json = JObject.Parse(responseStr);
                if (json["errCode"].ToString() == "E000000000")
                {
                    dynamic resultToken = json.SelectToken("data");
                    if(resultToken != null)
                    {
                        result = resultToken.ToObject<AccountModel>();
                    }
                }
                else
                    resultMsg = json["msg"].ToString();
            }
            else
            {
                resultMsg += "\r\n" + "时间戳等授权校验发生异常请检查客户端时间是否同步或者接口权限";
            }

            return new Tuple<AccountModel, string>(result, resultMsg);
        }

        /// <summary>
        /// 查询病患信息
        /// </summary>
        public static Tuple<JObject, string> HttpCheckPatientExist(string queryParm, int queryType = 1, int checkGroup = 1, int timeout = 1000)
        {
            // Sends a signed GET, the HttpWebRequest default method, with the parameters in the
            // query string. For example, queryParm "138" with the defaults gives
            // "?channel=DingZhi&queryType=1&queryParm=138&checkGroup=1". The whole parsed reply is
            // returned without checking errCode, so the caller must judge success from its fields.
            JObject result = null;
            string resultMsg = "";

            string url = ServerHost + _apiCheckPatientExist 
                + string.Format("?channel=DingZhi&queryType={0}&queryParm={1}&checkGroup={2}", 
                    queryType, queryParm, checkGroup);

            StringBuilder httpLog = new StringBuilder();
            httpLog.AppendLine("[Url]: " + url);
           
            string responseStr = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                string nonce = NonceStr();
                string timestamp = Timestamp();

                httpLog.AppendLine("[Header-Nonce]: " + nonce);
                httpLog.AppendLine("[Header-AppId]: " + AppID);

                request = (HttpWebRequest)WebRequest.Create(url);
                request.UserAgent = DefultUserAgent;
                request.AllowAutoRedirect = true;
                // The default timeout of 1000 gives the whole exchange one second before a
                // WebException ends it.
                request.Timeout = timeout;

                request.Headers.Add("Nonce", nonce);
                request.Headers.Add("AppId", AppID);
                request.Headers.Add("Timestamp", timestamp);
                request.Headers.Add("Sign-Hash", SignHash(nonce, timestamp, httpLog));

                // No Timestamp log line is written here, unlike in the POST methods. The header is
                // still sent, and SignHash records the signed text in httpLog.
                response = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                responseStr = sr.ReadToEnd();

                httpLog.AppendLine("[Response-Body]: " + responseStr);
                sr.Close();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, $"请求发生异常：url: {url}");
                resultMsg = ex.Message;
                httpLog.AppendLine("[Exception]: " + ex.ToString());
            }
            finally
            {
                if (request != null)
                    request.Abort();
                if (response != null)
                    response.Close();
            }

            CustomLog.AddDevLog(CustomLog.LogChannel.PELVIFEN, httpLog.ToString());

            // Unlike the POST methods, an empty body adds no hint, and a body that is not valid
            // JSON is only logged. In both cases result stays null and resultMsg is empty unless
            // the request itself threw.
            if (!string.IsNullOrEmpty(responseStr))
            {
                try
                {
                    result = JObject.Parse(responseStr);
                }
                catch (Exception e)
                {
                    ErrorLog.AddErrorLog(e, "返回结果解析异常");
                }
                
            }

            return new Tuple<JObject, string>(result, resultMsg);
        }

        /// <summary>
        /// 查询病患
        /// </summary>
        public static Tuple<JObject, string> HttpQueryPatient(string patientID, int timeout = 1000)
        {
            // Uses the same GET flow as HttpCheckPatientExist with only patientId in the query;
            // patientID "15" makes the URL end in "/queryPatient?patientId=15". The raw JObject is
            // returned, so the caller must interpret errCode and data itself.
            JObject result = null;
            string resultMsg = "";

            string url = ServerHost + _apiQueryPatient + "?patientId="+ patientID;

            StringBuilder httpLog = new StringBuilder();
            httpLog.AppendLine("[Url]: " + url);

            string responseStr = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                string nonce = NonceStr();
                string timestamp = Timestamp();

                httpLog.AppendLine("[Header-Nonce]: " + nonce);
                httpLog.AppendLine("[Header-AppId]: " + AppID);

                request = (HttpWebRequest)WebRequest.Create(url);
                request.UserAgent = DefultUserAgent;
                request.AllowAutoRedirect = true;
                request.Timeout = timeout;

                request.Headers.Add("Nonce", nonce);
                request.Headers.Add("AppId", AppID);
                request.Headers.Add("Timestamp", timestamp);
                request.Headers.Add("Sign-Hash", SignHash(nonce, timestamp, httpLog));

                response = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                responseStr = sr.ReadToEnd();

                httpLog.AppendLine("[Response-Body]: " + responseStr);
                sr.Close();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, $"请求发生异常：url: {url}");
                resultMsg = ex.Message;
                httpLog.AppendLine("[Exception]: " + ex.ToString());
            }
            finally
            {
                if (request != null)
                    request.Abort();
                if (response != null)
                    response.Close();
            }

            CustomLog.AddDevLog(CustomLog.LogChannel.PELVIFEN, httpLog.ToString());

            if (!string.IsNullOrEmpty(responseStr))
            {
                try
                {
                    result = JObject.Parse(responseStr);
                }
                catch (Exception e)
                {
                    ErrorLog.AddErrorLog(e, "返回结果解析异常");
                }

            }

            return new Tuple<JObject, string>(result, resultMsg);
        }

        /// <summary>
        /// 新增病患
        /// </summary>
        public static Tuple<PatientModel, string> HttpCreatePatient(PatientModel patient, int timeout = 1000)
        {
            // Signs and POSTs the serialized patient. On errCode "E000000000" it returns the
            // caller's own PatientModel instance; otherwise the first item is null and the message
            // explains why.
            string resultMsg = "";

            bool result = false;

            string url = ServerHost + _apiCreatePatient;
           
            StringBuilder httpLog = new StringBuilder();
            httpLog.AppendLine("[Url]: " + url);
            // The same object is serialized separately for this log line, the request body and any
            // error entry.
            httpLog.AppendLine("[Data]: " + JsonConvert.SerializeObject(patient));

            string responseStr = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                string nonce = NonceStr();
                string timestamp = Timestamp();

                httpLog.AppendLine("[Header-Nonce]: " + nonce);
                httpLog.AppendLine("[Header-AppId]: " + AppID);
                httpLog.AppendLine("[Header-Timestamp]: " + timestamp);

                request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";

                request.Headers.Add("Nonce", nonce);
                request.Headers.Add("AppId", AppID);
                request.Headers.Add("Timestamp", timestamp);
                request.Headers.Add("Sign-Hash", SignHash(nonce, timestamp, new StringBuilder()));
                request.UserAgent = DefultUserAgent;
                byte[] datas = System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(patient));
                request.ContentLength = datas.Length;

                request.Timeout = timeout;
                Stream sw = request.GetRequestStream();
                sw.Write(datas, 0, datas.Length);
                sw.Close();
                response = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                responseStr = sr.ReadToEnd();
                sr.Close();

                httpLog.AppendLine("[Response-Body]: " + responseStr);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, $"请求发生异常：url: {url}; postData:{JsonConvert.SerializeObject(patient)}");
                resultMsg = ex.Message;
                httpLog.AppendLine("[Exception]: " + ex.ToString());
            }
            finally
            {
                if (request != null)
                    request.Abort();
                if (response != null)
                    response.Close();
            }

            CustomLog.AddDevLog(CustomLog.LogChannel.PELVIFEN, httpLog.ToString());

            if (!string.IsNullOrEmpty(responseStr))
            {
                JObject json = JObject.Parse(responseStr);
                if (json["errCode"].ToString() == "E000000000")
                {
                    result = true;

                    // The id is read from the root of the reply, not from a data token. A
                    // successful reply without a root patientId therefore leaves patient.patientID
                    // unchanged.
                    if(json.ContainsKey("patientId"))
                    {
                        // BelnoRix.ToInt converts the token, and the assignment changes the
                        // caller's object, which is also the instance returned below.
                        patient.patientID = BelnoRix.ToInt(json["patientId"]);
                    }
                }
                else
                    resultMsg = json["msg"].ToString();
            }
            else
            {
                resultMsg += "\r\n" + "时间戳等授权校验发生异常请检查客户端时间是否同步或者接口权限";
            }

            // Success depends only on errCode; network errors, empty bodies and other codes all
            // return null with the collected message.
            if (result)
                return new Tuple<PatientModel, string>(patient, resultMsg);
            else
                return new Tuple<PatientModel, string>(null, resultMsg);

        }

        /// <summary>
        /// 编辑病患
        /// </summary>
        public static Tuple<PatientModel, string> HttpUpdatePatient(PatientModel patient, int timeout = 1000)
        {
            // Works like HttpCreatePatient but sends the body with PUT. The reply is used only for
            // errCode and msg, and the patient is returned unchanged on success.
            string resultMsg = "";

            bool result = false;

            string url = ServerHost + _apiUpdatePatient;

            StringBuilder httpLog = new StringBuilder();
            httpLog.AppendLine("[Url]: " + url);
            httpLog.AppendLine("[Data]: " + JsonConvert.SerializeObject(patient));

            string responseStr = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                string nonce = NonceStr();
                string timestamp = Timestamp();

                httpLog.AppendLine("[Header-Nonce]: " + nonce);
                httpLog.AppendLine("[Header-AppId]: " + AppID);
                httpLog.AppendLine("[Header-Timestamp]: " + timestamp);

                request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "PUT";
                request.ContentType = "application/json";

                request.Headers.Add("Nonce", nonce);
                request.Headers.Add("AppId", AppID);
                request.Headers.Add("Timestamp", timestamp);
                request.Headers.Add("Sign-Hash", SignHash(nonce, timestamp, new StringBuilder()));
                request.UserAgent = DefultUserAgent;
                byte[] datas = System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(patient));
                request.ContentLength = datas.Length;

                request.Timeout = timeout;
                Stream sw = request.GetRequestStream();
                sw.Write(datas, 0, datas.Length);
                sw.Close();
                response = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                responseStr = sr.ReadToEnd();
                sr.Close();

                httpLog.AppendLine("[Response-Body]: " + responseStr);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, $"请求发生异常：url: {url}; postData:{JsonConvert.SerializeObject(patient)}");
                resultMsg = ex.Message;
                httpLog.AppendLine("[Exception]: " + ex.ToString());
            }
            finally
            {
                if (request != null)
                    request.Abort();
                if (response != null)
                    response.Close();
            }

            CustomLog.AddDevLog(CustomLog.LogChannel.PELVIFEN, httpLog.ToString());

            // As in the other POST methods, an empty body appends the clock and permission hint
            // after any exception text, and a non-success code copies the server's msg.
            if (!string.IsNullOrEmpty(responseStr))
            {
                JObject json = JObject.Parse(responseStr);
                if (json["errCode"].ToString() == "E000000000")
                {
                    result = true;
                }
                else
                    resultMsg = json["msg"].ToString();
            }
            else
            {
                resultMsg += "\r\n" + "时间戳等授权校验发生异常请检查客户端时间是否同步或者接口权限";
            }

            if (result)
                return new Tuple<PatientModel, string>(patient, resultMsg);
            else
                return new Tuple<PatientModel, string>(null, resultMsg);

        }

        /// <summary>
        /// 同步消息
        /// </summary>
        public static Tuple<bool, string> HttpSyncChatMsg(ModChatItem chatItem, PatientModel patient, int timeout = 1000)
        {
            // Converts the chat item's visitor and operator messages into MessageModel entries and
            // POSTs them as one JSON array. Returns true on HTTP 200, or otherwise on errCode
            // "E000000000" in the body.
            bool result = false;
            string resultMsg = "";
            // FromPersonType: 1=操作员, 2=患者 SendToPersonType: 客服=1 用户=2
            string url = ServerHost + _apiSyncChatMsg +
                string.Format("?fromPersonType=1&fromPersonId={0}&sessionId={1}", patient.patientID, patient.createrId);
            // The query string always carries fromPersonType=1, the patient's id as fromPersonId
            // and the patient's createrId as sessionId. Each message also carries its own sender
            // fields, set below.
            List<MessageModel> messageModels = new List<MessageModel>();

            var ie = chatItem.MsgList;

            // Sources are compared as ints, and only Visitor and Operator messages are kept. A
            // chat with neither serializes to an empty array "[]", which is still posted.
            var rs = ie.GetListByWhere(o => (int)o.MsgSource == (int)EnumMsgSource.Visitor || (int)o.MsgSource == (int)EnumMsgSource.Operator).ToList();

            foreach (var v in rs)
            {
                MessageModel messageModel = new MessageModel();

                messageModel.Id = v.MsgID;
                messageModel.CreateTime = v.MsgTime.ToDateTimeFormat_YMDHMS_String();

                // Image maps to MediaType 1, and Text and every other type map to 0. The content
                // is copied unchanged in all cases, so an unlisted type reaches the server with
                // its raw content marked as type 0.
                switch (v.MsgType)
                {
                    case EnumMsgType.Text:
                        messageModel.Content = v.MsgContent;
                        messageModel.MediaType = 0;
                        break;
                    case EnumMsgType.Image:
                        messageModel.Content = v.MsgContent;
                        messageModel.MediaType = 1;
                        break;
                    default:
                        messageModel.Content = v.MsgContent;
                        messageModel.MediaType = 0;
                        break;
                }

                // Visitor messages get FromPersonType 2 and the patient id, with no recipient set.
                // Operator messages get FromPersonType 1, the id from
                // PELVIFENBusinessUtil.accountModel, and the patient as recipient. accountModel
                // must already be set whenever an operator message is present, because its id is
                // read outside any try block.
                switch (v.MsgSource)
                {
                    case EnumMsgSource.Visitor:
                        messageModel.FromPersonType = 2;//2=患者
                        messageModel.FromPersonId = patient.patientID;
                        break;
                    case EnumMsgSource.Operator:
                        messageModel.FromPersonType = 1;
                        messageModel.FromPersonId = PELVIFENBusinessUtil.accountModel.id;
                        messageModel.SendToPersonType = 2;
                        messageModel.SendToPersonId = patient.patientID;
                        break;
                }
                messageModels.Add(messageModel);
            }

            StringBuilder httpLog = new StringBuilder();
            httpLog.AppendLine("[Url]: " + url);

            string patientStr = Newtonsoft.Json.JsonConvert.SerializeObject(messageModels);
            httpLog.Append("[Data]: " + patientStr);

            string responseStr = "";
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                // The nonce and timestamp are fixed once here and shared by the headers and the
                // signature, as in the other methods.
                string nonce = NonceStr();
                string timestamp = Timestamp();

                httpLog.AppendLine("[Header-Nonce]: " + nonce);
                httpLog.AppendLine("[Header-AppId]: " + AppID);
                httpLog.AppendLine("[Header-Timestamp]: " + timestamp);

                request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";

                request.Headers.Add("Nonce", nonce);
                request.Headers.Add("AppId", AppID);
                request.Headers.Add("Timestamp", timestamp);
                request.Headers.Add("Sign-Hash", SignHash(nonce, timestamp, new StringBuilder()));
                request.UserAgent = DefultUserAgent;
                byte[] datas = System.Text.Encoding.UTF8.GetBytes(patientStr);
                request.ContentLength = datas.Length;

                request.Timeout = timeout;
                Stream sw = request.GetRequestStream();
                sw.Write(datas, 0, datas.Length);
                sw.Close();
                response = (HttpWebResponse)request.GetResponse();
                StreamReader sr = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                responseStr = sr.ReadToEnd();
                sr.Close();

                httpLog.AppendLine("[Response-Body]: " + responseStr);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, $"请求发生异常：url: {url}; postData:{JsonConvert.SerializeObject(patient)}");
                resultMsg = ex.Message;
                httpLog.AppendLine("[Exception]: " + ex.ToString());
            }
            finally
            {
                if (request != null)
                    request.Abort();
                if (response != null)
                    response.Close();
            }

            CustomLog.AddDevLog(CustomLog.LogChannel.PELVIFEN, httpLog.ToString());
            // HTTP 200 alone means success, without reading errCode, so a 200 reply that carries
            // an error code still returns true. The body is consulted only for another non-error
            // status such as 201. Error statuses throw inside GetResponse and leave responseStr
            // empty, which leads to the hint branch.
            if(response != null && response.StatusCode == HttpStatusCode.OK)
            {
                result = true;
            }
            else
            {
                if (!string.IsNullOrEmpty(responseStr))
                {
                    JObject json = JObject.Parse(responseStr);
                    if (json["errCode"].ToString() == "E000000000")
                    {
                        result = true;
                    }
                    else
                        resultMsg = json["msg"].ToString();
                }
                else
                {
                    resultMsg += "\r\n" + "时间戳等授权校验发生异常请检查客户端时间是否同步或者接口权限";
                }
            }  
            // resultMsg is empty on success. Otherwise it holds the exception text, the server's
            // msg, or the appended hint.
            return new Tuple<bool, string>(result,resultMsg);
        }
    }
}
