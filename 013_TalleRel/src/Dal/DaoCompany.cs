/*
 * Reads and writes a site's company settings through remote service calls, scoping each request by
 * SystemPara.Siteid and returning a JSON string to the caller. The setters take a JSON or plain
 * string, build a request, and report the service's "success" and "error" back as a small JSON
 * object. Before saving, the card, banner and company-card setters look for embedded base64 image
 * data URIs. Each one found is uploaded through ServiceHelper.UploadImg and replaced with a hosted
 * image address, then the setting is stored through ServiceHelper.SetParameter or SetUpCard.
 * Exceptions are caught and logged through MyDebug, so failures come back as a JSON result rather
 * than as a thrown exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using TalleRel.Model.Jsons.UploadImage;
using Newtonsoft.Json;
using TalleRel.Common;
using TalleRel.Model.Jsons.SetCompanyInfo;
using TalleRel.Model.Jsons.SetParameter;
namespace TalleRel.Dal
{
    /// <summary>
    /// Holds no fields; every method is static and reads the site id from SystemPara on each call,
    /// so methods can be called in any order.
    /// </summary>
    public class DaoCompany
    {
        /// <summary>
        /// 获取企业信息
        /// </summary>
        /// <returns></returns>
        public static string GetCompanyInfo()
        {
            // Stays an empty object if anything throws, because "user" and "company" are only
            // added after both service results have been parsed.
            var r = new JObject();
            var flag = false;
            string msg = string.Empty;
            var companyFlag = false;
            string companyMsg = string.Empty;
            try
            {
                JObject request = new JObject();
                request.Add("siteid", SystemPara.Siteid);
                request.Add("userid", "000");
                // The request carries the site id and the fixed user id "000"; if Getcard returns
                // something that is not a JObject, the cast throws and lands in the catch below.
                var card = (JObject)ServiceHelper.Getcard(request);
                // The names of the stored settings fetched together in a single GetParameter call
                // for this site.
                var paras = new string[]
                {
                    "applettopinfo",
                    "banner",
                    "mobileset",
                    "visitordocget",
                    "companycard",
                    "sensitive", "bootquickreply"
                };
                string rc = ServiceHelper.GetParameter(SystemPara.Siteid, paras);
                var info = (JObject)JsonConvert.DeserializeObject(rc);

                // bool.Parse throws if "success" is missing or is not "True"/"False" text, which
                // abandons both halves of the result.
                flag = bool.Parse(card["success"].ToString());
                // "result" holds JSON text that is parsed again into an object, so it must be
                // object text, not an array or a scalar.
                var userList = JObject.Parse(card["result"].ToString());
                msg = card["error"].ToString();
                var user = new JObject();
                user.Add("success", flag);
                user.Add("list", userList);
                user.Add("error", msg);

                companyFlag = bool.Parse(info["success"].ToString());
                var companyList = JObject.Parse(info["list"].ToString());
                companyMsg = info["error"].ToString();
                var company = new JObject();
                company.Add("success", companyFlag);
                company.Add("list", companyList);
                company.Add("error", companyMsg);

                // The final shape is {"user":{success,list,error},"company":{success,list,error}},
                // where each part mirrors one service reply.
                r.Add("user", user);
                r.Add("company", company);
            }
            catch (Exception ex)
            {
                // Only logged; the caller then receives "{}" or nothing useful, so it must handle
                // missing "user" and "company" keys.
                MyDebug.debug("获取企业信息失败", ex);

            }
            return r.ToString();
        }


        /// <summary>
        /// 设置企业获取信息
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SetAppletTopInfo(string para)
        {

            var r = new JObject();
            var flag = false;
            string msg = string.Empty;
            try
            {
                // The input string is stored verbatim as the "applettopinfo" setting value, with
                // no parsing, so any text is accepted.
                var settings = new List<SetParameterInfoTypeAndValue>();
                settings.Add(new SetParameterInfoTypeAndValue { key = "applettopinfo", value = para });
                var request = new SetParameterRquestModel
                {
                    siteid = SystemPara.Siteid,
                    settings = settings
                };
                SetParaResultModel result = ServiceHelper.SetParameter(request);
                flag = result.success;
                msg = result.error;
            }
            catch (Exception ex)
            {
                MyDebug.debug("设置头部信息失败", ex);
            }
            // After an exception, success is false and error stays empty, because the exception
            // message is not copied into msg here.
            r.Add("success", flag);
            r.Add("error", msg);
            return r.ToString();
        }


        /// <summary>
        /// Sends para as the "firstmsg" field, together with the site id and user id "000", to
        /// ServiceHelper.SetFirstMsg and echoes its success and error; an exception leaves success
        /// false with an empty error.
        /// </summary>
        public static string SetFirstMsg(string para)
        {

            var r = new JObject();
            var flag = false;
            string msg = string.Empty;
            try
            {
                var req = new JObject();
                req.Add("siteid", SystemPara.Siteid);
                req.Add("userid", "000");
                req.Add("firstmsg", para);
                var ret = ServiceHelper.SetFirstMsg(req);
                flag = ret.success;
                msg = ret.error;
            }
            catch (Exception ex)
            {
                MyDebug.debug("设置开场白失败", ex);
            }
            r.Add("success", flag);
            r.Add("error", msg);
            return r.ToString();
        }
        /// <summary>
        /// 设置名片
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SetCradPara(string para)
        {
            var r = new JObject();
            var flag = false;
            string msg = string.Empty;
            try
            {
                // Expects {"type":...,"para":...}; a missing key makes the indexer return null,
                // and the ToString call then throws into the catch, whose message becomes the
                // error.
                var obj = JObject.Parse(para);
                string type = obj["type"].ToString();
                string base64 = obj["para"].ToString();
                // Only type "3" goes through the image upload; every other type sends para to
                // SetUpCard unchanged.
                bool isImage = type.Equals("3");
                if (isImage && (base64.Contains("data:image/jpeg;base64,") || base64.Contains("data:image/png;base64") || base64.Contains(" data:image/jpg;base64") || base64.Contains("data:image/gif;base64")))
                {
                    // Everything after the first comma is the base64 payload. For
                    // "data:image/png;base64,AAAA" the comma is at index 21, so originStr is
                    // "AAAA".
                    var headIndex = base64.IndexOf(",");
                    var originStr = base64.Substring(headIndex + 1);

                    // The MIME types are checked in the order jpeg, png, gif; any other matched
                    // prefix falls back to ".jpg".
                    string extension;
                    if (base64.Contains("data:image/jpeg;base64,")) extension = ".jpeg";
                    else if (base64.Contains("data:image/png;base64")) extension = ".png";
                    else if (base64.Contains("data:image/gif;base64")) extension = ".gif";
                    else extension = ".jpg";

                    // The upload result decides the flow: on success the data URI is swapped for a
                    // hosted address, and on failure the throw below skips SetUpCard and puts the
                    // upload error in msg.
                    var imgResult = ServiceHelper.UploadImg(extension, SystemPara.Siteid, originStr);
                    if (imgResult.success)
                    {
                        // 转为 url 地址传入
                        base64 = @"https://service.example/api/".Replace("api", "cimg") + imgResult.imgurl;
                    }
                    else
                    {

                        throw new Exception(imgResult.error);
                    }
                }
                // "para" now holds either the original value or the hosted image address produced
                // above.
                var all = new JObject { { "siteid", SystemPara.Siteid }, { "userid", "000" }, { "type", type }, { "para", base64 } };
                var a = ServiceHelper.SetUpCard(all);
                flag = a.success;
                msg = a.error;
            }
            catch (Exception ex)
            {
                // The exception message is returned as the error, so upload and parse failures
                // reach the caller with their text.
                flag = false;
                msg = ex.Message;
                MyDebug.debug("设置名片失败", ex);
            }
            r.Add("success", flag);
            r.Add("error", msg);
            return r.ToString();

        }

        /// <summary>
        /// 设置banner
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SetBanner(string para)
        {
            var r = new JObject();
            var flag = false;
            string msg = string.Empty;
            try
            {
                // Type "2" carries a single "img" field, and type "3" carries a "list" whose first
                // three entries each have an "img". Any other type is saved exactly as received.
                var jsonObj = JObject.Parse(para);

                bool kf = jsonObj["type"].ToString().Equals("2");
                if (kf)
                {
                    var imgKf = jsonObj["img"].ToString();
                    // An image that is already an address, and not a data URI, is left untouched
                    // and saved as it is.
                    bool haveBase64KFImg = imgKf.Contains("data:image/jpeg;base64,") || imgKf.Contains("data:image/png;base64") || imgKf.Contains(" data:image/jpg;base64") || imgKf.Contains("data:image/gif;base64");
                    if (haveBase64KFImg)
                    {
                        // The payload after the first comma is uploaded, and the extension is
                        // taken from the MIME type, in the same way as SetCradPara.
                        int head2 = imgKf.IndexOf(",");
                        string base64OnlyforImg2 = imgKf.Substring(head2 + 1);
                        string ext2;
                        if (imgKf.Contains("data:image/jpeg;base64,")) ext2 = ".jpeg";
                        else if (imgKf.Contains("data:image/png;base64")) ext2 = ".png";
                        else if (imgKf.Contains("data:image/gif;base64")) ext2 = ".gif";
                        else ext2 = ".jpg";
                        var b = ServiceHelper.UploadImg(ext2, SystemPara.Siteid, base64OnlyforImg2);
                        // Writing back into jsonObj means the serialized banner stored below
                        // carries the hosted address instead of the raw base64.
                        jsonObj["img"] = @"https://service.example/api/".Replace("api", "cimg") + b.imgurl;

                    }

                }
                else if (jsonObj["type"].ToString().Equals("3"))
                {
                    // Indexing list[0] to list[2] throws if the list has fewer than three entries,
                    // which ends in the catch with success false; entries past the third are not
                    // inspected.
                    var img1 = jsonObj["list"][0]["img"].ToString();
                    var img2 = jsonObj["list"][1]["img"].ToString();
                    var imgProd = jsonObj["list"][2]["img"].ToString();

                    // Each of the three images is checked and uploaded on its own, so a mix of new
                    // data URIs and existing addresses is allowed.
                    bool haveBase64 = img1.Contains("data:image/jpeg;base64,") || img1.Contains("data:image/png;base64") || img1.Contains(" data:image/jpg;base64") || img1.Contains("data:image/gif;base64");
                    if (haveBase64)
                    {
                        int head1 = img1.IndexOf(",");
                        string base64OnlyforImg1 = img1.Substring(head1 + 1);
                        string ext;
                        if (img1.Contains("data:image/jpeg;base64,")) ext = ".jpeg";
                        else if (img1.Contains("data:image/png;base64")) ext = ".png";
                        else if (img1.Contains("data:image/gif;base64")) ext = ".gif";
                        else ext = ".jpg";
                        var a = ServiceHelper.UploadImg(ext, SystemPara.Siteid, base64OnlyforImg1);

                        jsonObj["list"][0]["img"] = @"https://service.example/api/".Replace("api", "cimg") + a.imgurl;
                    }

                    bool haveBase64img2 = img2.Contains("data:image/jpeg;base64,") || img2.Contains("data:image/png;base64") || img2.Contains(" data:image/jpg;base64") || img2.Contains("data:image/gif;base64");
                    if (haveBase64img2)
                    {
                        int head2 = img2.IndexOf(",");
                        string base64OnlyforImg2 = img2.Substring(head2 + 1);
                        string ext2;
                        if (img2.Contains("data:image/jpeg;base64,")) ext2 = ".jpeg";
                        else if (img2.Contains("data:image/png;base64")) ext2 = ".png";
                        else if (img2.Contains("data:image/gif;base64")) ext2 = ".gif";
                        else ext2 = ".jpg";
                        var b = ServiceHelper.UploadImg(ext2, SystemPara.Siteid, base64OnlyforImg2);
                        jsonObj["list"][1]["img"] = @"https://service.example/api/".Replace("api", "cimg") + b.imgurl;
                    }

                    bool haveBase64img3 = imgProd.Contains("data:image/jpeg;base64,") || imgProd.Contains("data:image/png;base64") || imgProd.Contains(" data:image/jpg;base64") || imgProd.Contains("data:image/gif;base64");
                    if (haveBase64img3)
                    {
                        int head3 = imgProd.IndexOf(",");
                        string base64OnlyforImg3 = imgProd.Substring(head3 + 1);
                        string ext3;
                        if (imgProd.Contains("data:image/jpeg;base64,")) ext3 = ".jpeg";
                        else if (imgProd.Contains("data:image/png;base64")) ext3 = ".png";
                        else if (imgProd.Contains("data:image/gif;base64")) ext3 = ".gif";
                        else ext3 = ".jpg";
                        var c = ServiceHelper.UploadImg(ext3, SystemPara.Siteid, base64OnlyforImg3);
                        jsonObj["list"][2]["img"] = @"https://service.example/api/".Replace("api", "cimg") + c.imgurl;
                    }

                }

                // The whole banner object, with its data URIs replaced, is serialized and stored
                // as the single "banner" setting.
                var settings = new List<SetParameterInfoTypeAndValue>();
                settings.Add(new SetParameterInfoTypeAndValue { key = "banner", value = jsonObj.ToString() });
                var request = new SetParameterRquestModel
                {
                    siteid = SystemPara.Siteid,
                    settings = settings
                };
                var result = ServiceHelper.SetParameter(request);
                flag = result.success;
                msg = result.error;
            }
            catch (Exception ex)
            {
                // The exception text is not copied into msg, so the caller sees success false with
                // an empty error.
                MyDebug.debug("banner设置失败", ex);
            }
            r.Add("success", flag);
            r.Add("error", msg);
            return r.ToString();
        }



        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SetPara(string para)
        {
            var r = new JObject();
            var flag = false;
            string msg = string.Empty;
            try
            {
                // Expects {"key":...,"val":...}, where "val" is a string; for "companycard" that
                // string must itself contain JSON object text.
                var obj = JObject.Parse(para);
                bool isCard = obj["key"].ToString().Equals("companycard");
                if (isCard)
                {
                    // "val" is parsed a second time, because the company card is stored as a JSON
                    // string nested inside the outer request.
                    var allinfo = JObject.Parse(obj["val"].ToString());
                    var url = allinfo["url"].ToString();
                    // Image handling applies only when the card's "url" is a data URI; a plain
                    // address passes straight through to SetParameter.
                    if (url.Contains("data:image/jpeg;base64") || url.Contains("data:image/png;base64") || url.Contains(" data:image/jpg;base64") || url.Contains("data:image/gif;base64"))
                    {
                        var headIndex = url.IndexOf(",");
                        var originStr = url.Substring(headIndex + 1);
                        string extension;
                        if (url.Contains("data:image/jpeg;base64,")) extension = ".jpeg";
                        else if (url.Contains("data:image/png;base64")) extension = ".png";
                        else if (url.Contains("data:image/gif;base64")) extension = ".gif";
                        else extension = ".jpg";
                        var imgResult = ServiceHelper.UploadImg(extension, SystemPara.Siteid, originStr);
                        if (imgResult.success)
                        {
                            // 转为 url 地址传入
                            url = @"https://service.example/api/".Replace("api", "cimg") + imgResult.imgurl;
                            // "url" is written back, and "val" is re-serialized, so that the
                            // setting built below picks up the hosted address.
                            allinfo["url"] = url;
                            obj["val"] = allinfo.ToString();
                        }
                        else
                        {

                            // The throw skips SetParameter, and the upload error becomes the
                            // returned error text.
                            throw new Exception(imgResult.error);
                        }
                    }
                }
                var settings = new List<SetParameterInfoTypeAndValue>();
                // For keys other than "companycard", the key and value are forwarded exactly as
                // they arrived.
                settings.Add(new SetParameterInfoTypeAndValue { key = obj["key"].ToString(), value = obj["val"].ToString() });
                var request = new SetParameterRquestModel
                {
                    siteid = SystemPara.Siteid,
                    settings = settings
                };
                var result = ServiceHelper.SetParameter(request);
                flag = result.success;
                msg = result.error;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                MyDebug.debug("设置头部信息失败", ex);
            }
            r.Add("success", flag);
            r.Add("error", msg);
            return r.ToString();
        }

        public static string SetParas(string para)
        {
            var r = new JObject();
            var flag = false;
            string msg = string.Empty;
            try
            {
                // Expects a JSON array of {"key","val"} objects, all saved in one SetParameter
                // request. An empty array sends an empty settings list, and no image handling is
                // done.
                var inArr = JArray.Parse(para);
                var settings = new List<SetParameterInfoTypeAndValue>();
                for (int i = 0; i < inArr.Count; i++)
                {
                    // A missing "key" or "val" in any element throws before the request is sent,
                    // so none of the batch is saved.
                    settings.Add(new SetParameterInfoTypeAndValue { key = inArr[i]["key"].ToString(), value = inArr[i]["val"].ToString() });
                }
                var request = new SetParameterRquestModel
                {
                    siteid = SystemPara.Siteid,
                    settings = settings
                };
                var result = ServiceHelper.SetParameter(request);
                flag = result.success;
                msg = result.error;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                MyDebug.debug("设置头部信息失败", ex);
            }
            r.Add("success", flag);
            r.Add("error", msg);
            return r.ToString();
        }



        /// <summary>
        /// 获取企业Appid
        /// </summary>
        public static string GetCompanyAppid(string para)
        {
            Boolean flag = false;
            String error = String.Empty;
            String appid = String.Empty;
            try
            {
                // The request body holds only the site id.
                JObject ret = new JObject();
                ret.Add("siteid", SystemPara.Siteid);
                String url = "https://service.example/api/Client.ashx?action=getcompanyappid";
                // An empty response is treated as a timeout, and that message is returned as the
                // error.
                String result = HttpUtil.SendHttpPost(url, ret.ToString());
                if (result.Length == 0)
                {
                    throw new Exception("获取企业APPID超时");
                }
                JObject jObject = JObject.Parse(result);

                // Convert.ToBoolean accepts "True" or "true"; any other text throws, and that
                // message becomes the error.
                if (Convert.ToBoolean(jObject["success"].ToString()))
                {
                    appid = jObject["appid"].ToString();
                    flag = true;
                }
                else
                {
                    // If "error" is absent, Convert.ToString of a null token yields an empty
                    // string rather than throwing.
                    error = Convert.ToString(jObject["error"]);
                }

            }
            catch (Exception ex)
            {
                error = ex.Message;
                MyDebug.debug("获取获取企业APPID", ex);
            }
            // The reply always has success, error and appid; appid is empty unless the service
            // reported success.
            JObject callBackObject = new JObject();
            callBackObject.Add("success", flag);
            callBackObject.Add("error", error);
            callBackObject.Add("appid", appid);
            return callBackObject.ToString();
        }

    }
}
