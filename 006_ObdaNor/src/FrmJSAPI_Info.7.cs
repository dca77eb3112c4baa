/*
 * Talks to the server for one site, identified by LRPara.SITEID, and keeps local history stores
 * filled from it. UploadImg and SetParameter post a JSON body to a settings endpoint and return
 * the parsed reply, or null on any exception. GetMonth counts calendar months between two dates.
 * GetChatData, GetMessAge and GetMsgData each bring in one month of records in pages of 200. Each
 * page resumes after the highest tick already stored locally, writes the rows into a local store,
 * then calls the same method again until the server sends back nothing new.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using Newtonsoft.Json;
using ObviNor.Common;
using Newtonsoft.Json.Linq;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using Timer = System.Timers.Timer;
using System.Data.SQLite;
using System.Net.NetworkInformation;
using System.Threading;

namespace ObdaNor
{
    internal partial class FrmJSAPI_Info
    {
     
        /// <summary>
        /// 上传图片
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ModUploadImg UploadImg(object fileex, object siteid, object imgBase64)
        {
            // The object arguments are cast straight to string, so a non-string value throws here
            // and ends in the null return.
            try
            {
                string postUrl = string.Empty;
                string postData = string.Empty;
                ModUploadImgRequest oModUploadImgRequest = new ModUploadImgRequest();
                oModUploadImgRequest.siteid = (string)(siteid);//標識
                oModUploadImgRequest.fileex = (string)(fileex);//擴展名
                oModUploadImgRequest.file = (string)(imgBase64);//圖片的base64字符串
                postUrl = LRPara.ServerUrl("https://miniapp.vendor.example/api/MnSettings.ashx?action=upimg");
                postData = JsonConvert.SerializeObject(oModUploadImgRequest);
                // The body is the request object as JSON, holding the site id, the file extension
                // and the base64 image text.
                string results = HttpUtil.SendHttpPost(postUrl, postData);
                ModUploadImg OModUploadImg = JsonConvert.DeserializeObject<ModUploadImg>(results);
                return OModUploadImg;
            }
            catch (Exception)
            {
                // Network, cast and parse failures all end here without logging, so callers must
                // check for null.
                return null;
            }
        }

        /// <summary>
        /// 设置手机端自定义功能参数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static JObject SetParameter(object setCompanyInfoRequestBody)
        {
            try
            {
                // Whatever object the caller passes is sent as-is, so its property names become
                // the JSON keys the server reads.
                var input = JsonConvert.SerializeObject(setCompanyInfoRequestBody);
                string postUrl = LRPara.ServerUrl("https://miniapp.vendor.example/api/MnSettings.ashx?action=savepara");
                string postData = HttpUtil.SendHttpPost(postUrl, input);
                var result = JsonConvert.DeserializeObject<JObject>(postData);
                return result;
            }
            catch (Exception ex)
            {
                // Unlike UploadImg, the failure is logged before null is returned.
                MyDebug.debug("FrmJSAPI_Info_" + nameof(SetParameter) + ex.ToString());
                return null;
            }

        }

        /// <summary>
        /// 获取相差月数
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetMonth(DateTime startTime, DateTime endTime)
        {
            try
            {
                var Year = startTime.Year;
                int startMonth = startTime.Month;
                int endMonth = endTime.Month;
                int endYear = endTime.Year;
                // Only year and month count, not days. For example, day 31 of month 11 to day 1 of
                // month 2 of the next year gives 12*1 + (2-11) = 3. An end date earlier than the
                // start gives a negative result.
                int zMonths = 12 * (endYear - Year) + (endMonth - startMonth);
                return zMonths;
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_Info_" + nameof(GetMonth) + ex.ToString());
                return 0;
            }
        }

        /// <summary>
        /// Pulls the chat history for the month of time into the tb_chat table of baiduapp.config,
        /// one page per call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool GetChatData(DateTime time)
        {
            var isSuccess = false;
            var chatConfig = (string)CommonClass.GetDataPath((string)LRPara.SITEID + @"\BDTiny", "baiduapp.config");
            // The window runs from the first of the month to the first of the next month, with
            // both bounds strict. For month 12, AddMonths rolls over to month 1 of the next year.
            string where = "datetime(createtime) >datetime('" + time.ToString("yyyy-MM-01")
                    + "')and datetime(createtime) < datetime('" + time.AddMonths(1).ToString("yyyy-MM-01") + "')";
            // GetMaxTick runs outside the try, so any exception it throws reaches the caller
            // rather than the false return.
            var ticks = GetMaxTick("tb_chat", chatConfig, where);
            try
            {
                ModAsycDataRequest oModAsycDataRequest = new ModAsycDataRequest();
                oModAsycDataRequest.siteid = (string)LRPara.SITEID;
                oModAsycDataRequest.year = time.Year.ToString();
                oModAsycDataRequest.month = time.Month.ToString();
                // With no local rows for the month there is no tick, and "0" asks the server to
                // start from the beginning.
                oModAsycDataRequest.tick = string.IsNullOrEmpty(ticks) ? "0" : ticks;
                oModAsycDataRequest.limit = "200";

                var input = JsonConvert.SerializeObject(oModAsycDataRequest);
                var postUrl = LRPara.ServerUrl("https://miniapp.vendor.example/api/MnSettings.ashx?action=csynchischat");
                string results = HttpUtil.SendHttpPost(postUrl, input);
                ModChatDataResult OModResult = JsonConvert.DeserializeObject<ModChatDataResult>(results);
                // The sync stops when the reply is null, is "no file", or has an empty retMsg and
                // an empty List. Any other retMsg goes on to the insert loop.
                if (OModResult == null || (OModResult.retMsg == "no file" || (OModResult != null && OModResult.retMsg == "" &&
                      OModResult.List.Count() == 0)))
                {
                    isSuccess = true;
                    return isSuccess;
                }

                var chatConfig32 = (string)CommonClass.GetDataPath((string)LRPara.SITEID + @"\BDTiny", "baiduapp.config");
                foreach (var chat in OModResult.List)
                {
                    // The insert result is not checked, so a row that fails to insert does not
                    // stop the page.
                    var iResult = DaoLocalDB.InsertChat(chatConfig32, chat);
                }

                // The rows are inserted before this call, so the next GetMaxTick sees the new
                // highest tick and asks for the following page. Each page of up to 200 rows adds
                // one level of recursion, and the inner call's result is ignored.
                GetChatData(time);
                isSuccess = true;
            }
            catch (Exception e)
            {
                MyDebug.debug("FrmJSAPI_Info_" + nameof(GetChatData) + e.ToString());
                isSuccess = false;
            }

            return isSuccess;
        }
        /// <summary>
        /// 获取消息聊天记录
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool GetMessAge(DateTime time)
        {
            var isSuccess = false;
            // Messages live in their own tb_message.config store, not in baiduapp.config.
            var MessageConfig = (string) CommonClass.GetDataPath((string) LRPara.SITEID + @"\BDTiny", "tb_message.config");
            // This uses the same month window as the chat sync, but filters on addtime.
            string where = "datetime(addtime) >datetime('" + time.ToString("yyyy-MM-01")
                    + "')and datetime(addtime) < datetime('" + time.AddMonths(1).ToString("yyyy-MM-01") + "')";
            string ticks = GetMaxTick("tb_message", MessageConfig, where);
            try
            {
                JObject oJObject = new JObject();
                oJObject.Add("ticks", string.IsNullOrEmpty(ticks) ? "0" : ticks);
                oJObject.Add("limit", 200);
                // The month is padded to two digits, so year Y with month 3 is sent as Y followed
                // by "03".
                oJObject.Add("yearmonth", time.Year.ToString() + (time.Month.ToString().Length == 1 ? "0" + time.Month.ToString() : time.Month.ToString()));

                string url = "", webSiteUrl = "";
                var sign = "";
                int appType = 6;
                var appid = (string)LRPara.SITEID;
                url = "{0}api/postmsgapi.ashx?apptype={1}&appid={2}&act=synchistory";
                webSiteUrl = LRPara.ServerUrl("http://leavingmsg.vendor.example/");
                url = string.Format(url, webSiteUrl, appType, appid);
                // The sign is built from the app type, a fixed text and the site id. It is passed
                // with the JSON payload to LRPoint.EnString as its key.
                sign = appType.ToString() + "SIGN_KEY_PLACEHOLDER" + appid;
                var data = LRPoint.EnString(JsonConvert.SerializeObject(oJObject, Newtonsoft.Json.Formatting.None), sign, EnumLrPointKey.NewSwtKey);
                string results = HttpUtil.SendHttpPost(url, data);
                JObject oResult = JObject.Parse(results);

                // A resultcode other than "0" skips both storage and recursion, yet still reports
                // success.
                if (oResult["resultcode"].ToString() == "0")
                {
                    JArray dataList = JArray.Parse(oResult["data"].ToString());
                    if (dataList.Count == 0)
                    {
                        isSuccess = true;
                        return isSuccess;
                    }

                    var MessageConfig32 = (string) CommonClass.GetDataPath((string) LRPara.SITEID + @"\BDTiny", "tb_message.config");
                    for (int cur = 0; cur < dataList.Count; ++cur)
                    {
                        string id = dataList[cur]["id"].ToString();
                        // A record id already stored is deleted first, so a record fetched again
                        // replaces the local copy instead of being stored twice.
                        var dt = (DataTable)DaoLocalDB.getMessAge(MessageConfig32, id);
                        if (dt != null && dt.Rows.Count > 0)
                        {
                            DaoLocalDB.delMessAge(MessageConfig32, id);
                        }

                        // Each field is read by name with ToString, so a record missing any of
                        // these keys throws and ends the whole sync with false.
                        bool isAdd = DaoLocalDB.InsertMessAge(MessageConfig32, dataList[cur]["id"].ToString(), dataList[cur]["visitorid"].ToString(),
                            dataList[cur]["oname"].ToString(), dataList[cur]["appid"].ToString(), dataList[cur]["apptype"].ToString(),
                            dataList[cur]["name"].ToString(), dataList[cur]["phone"].ToString(), dataList[cur]["weixin"].ToString(),
                            dataList[cur]["qq"].ToString(), dataList[cur]["email"].ToString(), dataList[cur]["title"].ToString(),
                            dataList[cur]["content"].ToString(), dataList[cur]["device"].ToString(), dataList[cur]["useragent"].ToString(),
                            dataList[cur]["ip"].ToString(), dataList[cur]["region"].ToString(), dataList[cur]["addtime"].ToString(),
                            dataList[cur]["status"].ToString(), dataList[cur]["statuschangetime"].ToString(), dataList[cur]["statuschangeuser"].ToString(),
                            dataList[cur]["ticks"].ToString(), dataList[cur]["remarks"].ToString(), dataList[cur]["p1"].ToString(),
                            dataList[cur]["p2"].ToString(), dataList[cur]["p3"].ToString(), dataList[cur]["p4"].ToString());
                    }

                    // This recurses like GetChatData: the newly inserted ticks move the next
                    // request past this page.
                    GetMessAge(time);
                }
                isSuccess = true;
            }
            catch (Exception e)
            {
                MyDebug.debug("FrmJSAPI_Info_" + nameof(GetChatData) + e.ToString());
                isSuccess = false;
            }

            return isSuccess;
        }

      
        /// <summary>
        /// 获取消息留言数据
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool GetMsgData(DateTime time)
        {
            var isSuccess = false;
            // The numbered debug lines trace how far each call got before a failure.
            MyDebug.debug($"获取消息数据时间：{time.ToString()}");
            var chatConfig = (string)CommonClass.GetDataPath((string)LRPara.SITEID + @"\BDTiny", "baiduapp.config");
            string where = "datetime(createtime) >datetime('" + time.ToString("yyyy-MM-01")
                    + "')and datetime(createtime) < datetime('" + time.AddMonths(1).ToString("yyyy-MM-01") + "')";
            // Message-board rows go to the tb_msg table, but in the same baiduapp.config store as
            // the chat rows.
            var ticks = GetMaxTick("tb_msg", chatConfig, where);
            try
            {
                ModAsycDataRequest oModAsycDataRequest = new ModAsycDataRequest();
                oModAsycDataRequest.siteid = (string)LRPara.SITEID;
                oModAsycDataRequest.year = time.Year.ToString();
                oModAsycDataRequest.month = time.Month.ToString();
                oModAsycDataRequest.tick = string.IsNullOrEmpty(ticks) ? "0" : ticks;
                oModAsycDataRequest.limit = "200";
                MyDebug.debug("获取消息数据：2");

                var input = JsonConvert.SerializeObject(oModAsycDataRequest);
                var postUrl = LRPara.ServerUrl("https://miniapp.vendor.example/api/MnSettings.ashx?action=csynchismsg");
                string results = HttpUtil.SendHttpPost(postUrl, input);
                ModMsgDataResult OModResult = JsonConvert.DeserializeObject<ModMsgDataResult>(results);
                MyDebug.debug("获取消息数据：3");
              
                // The stop conditions are the same as for chat: a null reply, "no file", or an
                // empty retMsg with an empty List.
                if (OModResult == null || (OModResult.retMsg == "no file" || (OModResult != null && OModResult.retMsg == "" &&
                      OModResult.List.Count() == 0)))
                {
                    isSuccess = true;
                    return isSuccess;
                }
                MyDebug.debug("获取消息数据：4");
                var chatConfig32 = (string)CommonClass.GetDataPath((string)LRPara.SITEID + @"\BDTiny", "baiduapp.config");
                foreach (var chat in OModResult.List)
                {
                    var iResult = DaoLocalDB.InsertMsg(chatConfig32, chat);
                }
                MyDebug.debug($"再次获取消息时间：{time.ToString()}");
                // Recursion continues page by page until the stop condition above holds. An
                // exception at any depth is logged only at that depth.
                GetMsgData(time);
                isSuccess = true;
            }
            catch (Exception ex)
            {
                MyDebug.debug($"FrmJSAPI_Info_GetMsgData：{ex.GetType()}  :{ex.Message}");
                isSuccess = false;
            }

            return isSuccess;
        }

    

    }

  

}
