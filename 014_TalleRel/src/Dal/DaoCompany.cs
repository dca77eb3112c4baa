/*
 * Reads and writes a site's company settings through ServiceHelper, always using SystemPara.Siteid
 * as the site. GetCompanyInfo merges a card lookup and a multi-key parameter lookup into one JSON
 * string. Each setter builds a request, awaits the service result and returns {"success", "error"}
 * as a JSON string. Exceptions are caught and logged through MyDebug.debug, so callers get a JSON
 * reply rather than an exception. Image fields that hold a base64 data URI are first sent to
 * ServiceHelper.UploadImg, and the hosted address replaces the URI before the setting is saved.
 */
using TalleRel.Common;
using TalleRel.Model.Jsons.SetCompanyInfo;
using TalleRel.Model.Jsons.SetParameter;
using TalleRel.Model.Jsons.UploadImage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalleRel.Dal
{
    /// <summary>
    /// Holds no state; every method is static and independent, so methods may be called in any
    /// order.
    /// </summary>
    public class DaoCompany
    {
        /// <summary>
        /// 获取企业信息
        /// </summary>
        /// <returns></returns>
        public static string GetCompanyInfo()
        {
            // Both sub-objects are added only at the very end, so a failure anywhere earlier
            // returns "{}" rather than a half-filled reply.
            JObject jsonResult = new JObject();
            bool cardsuccess = false;
            string msg = "";
            bool busuccess = false;
            string paramsg = "";
            try
            {
                JObject cardPara = new JObject();
                cardPara.Add("siteid", SystemPara.Siteid);
                cardPara.Add("userid", "000");

                // The card lookup sends the site id plus the fixed userid "000". The cast assumes
                // a JObject reply carrying success, result and error.
                JObject infojosn = (JObject)ServiceHelper.Getcard(cardPara);

                // All eight parameter keys are fetched in one GetParameter call; a key added here
                // appears under company.list if the service returns it.
                string[] lists = new String[] { "applettopinfo", "banner","mobileset","visitordocget","companycard","sensitive","bootquickreply","subscribe"};

                string returStr = ServiceHelper.GetParameter(SystemPara.Siteid, lists);

                // The cast assumes the reply text is a JSON object; an array reply throws
                // InvalidCastException, which the catch below absorbs.
                JObject paraJson = (JObject)JsonConvert.DeserializeObject(returStr);

                // bool.Parse accepts the "True"/"False" text that a JSON boolean gives from
                // ToString. A missing key gives a null token and a NullReferenceException.
                cardsuccess = bool.Parse(infojosn["success"].ToString());
                // Re-parsing through ToString requires "result" to be a JSON object; a null or
                // array value makes JObject.Parse throw.
                JObject cardresult = JObject.Parse(infojosn["result"].ToString());
                msg = infojosn["error"].ToString();

                // The card reply is rewrapped as {success, list, error}, the same shape as the
                // company block, so the caller reads both halves alike.
                JObject login = new JObject();
                login.Add("success", cardsuccess);
                login.Add("list", cardresult);
                login.Add("error", msg);

                busuccess = bool.Parse(paraJson["success"].ToString());
                // "list" must be an object keyed by parameter name, as JObject.Parse rejects
                // arrays.
                JObject paralist = JObject.Parse(paraJson["list"].ToString());
                paramsg = paraJson["error"].ToString();

                JObject tlj = new JObject();
                tlj.Add("success", busuccess);
                tlj.Add("list", paralist);
                tlj.Add("error", paramsg);

                jsonResult.Add("user", login);
                jsonResult.Add("company", tlj);
            }
            catch (Exception e)
            {
                // The failure is only logged; the caller sees "{}" and has to treat a missing
                // "user" or "company" key as an error.
                MyDebug.debug("获取企业信息失败", e);
            }


            string result = jsonResult.ToString();
            return result;
        }

        /// <summary>
        /// 设置头部信息
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SetAppletTopInfo(string para)
        {
            JObject resultData = new JObject();
            string error = "";
            bool busuccess = false;
            try
            {

                // The raw para string becomes the value of "applettopinfo" as is; it is neither
                // parsed nor checked here.
                List<SetParameterInfoTypeAndValue> paralist = new List<SetParameterInfoTypeAndValue>();
                SetParameterInfoTypeAndValue topinfo = new SetParameterInfoTypeAndValue();
                topinfo.key = "applettopinfo";
                topinfo.value = para;
                paralist.Add(topinfo);
                SetParameterRquestModel submitPara = new SetParameterRquestModel();
                submitPara.siteid = SystemPara.Siteid;
                submitPara.settings = paralist;
                // The cast expects the service to return a SetParaResultModel; any other type
                // throws and is handled below.
                SetParaResultModel setResult = (SetParaResultModel)ServiceHelper.SetParameter(submitPara);

                busuccess = setResult.success;
                error = setResult.error;

            }
            catch (Exception e)
            {
                // success and error are assigned only after the service call returns, so an
                // exception yields success false with an empty error.
                MyDebug.debug("设置头部信息失败", e);
            }
            resultData.Add("success", busuccess);
            resultData.Add("error", error);
            return resultData.ToString();
        }

        /// <summary>
        /// 设置开场白信息
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SetFirstMsg(string para)
        {
            JObject resultData = new JObject();

            bool busuccess = false;
            string error = "";
            try
            {

                // Unlike the parameter setters, this sends a flat object with siteid, userid "000"
                // and firstmsg to its own service call.
                JObject submitPara = new JObject();
                submitPara.Add("siteid", SystemPara.Siteid);
                submitPara.Add("userid", "000");
                submitPara.Add("firstmsg", para);
                SetParaResultModel setPara = (SetParaResultModel)ServiceHelper.SetFirstMsg(submitPara);
                busuccess = setPara.success;
                error = setPara.error;

            }
            catch (Exception e)
            {
                // As above, a thrown exception leaves error empty and success false.
                MyDebug.debug("设置开场白失败", e);
            }

            resultData.Add("success", busuccess);
            resultData.Add("error", error);
            string result = resultData.ToString();
            return result;
        }
        /// <summary>
        /// 设置名片
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SetCradPara(string para)
        {
            JObject resultData = new JObject();
            bool busuccess = false;
            string msg = "";

            try
            {
                // para must be an object with "type" and "para"; a missing key throws
                // NullReferenceException, whose message is returned as the error.
                JObject json = JObject.Parse(para);

                string type = json["type"].ToString();


                string picstr = json["para"].ToString();

                // Only type "3" receives image handling; every other type forwards "para"
                // unchanged.
                bool CardHeader = type.Equals("3");
                if (CardHeader)
                {
                    // Detection is a plain substring test on the whole value. Plain text values
                    // that match none of the four prefixes are saved unchanged.
                    bool jpeg = picstr.Contains("data:image/jpeg;base64,");
                    bool png = picstr.Contains("data:image/png;base64");
                    bool jpg = picstr.Contains(" data:image/jpg;base64");
                    bool gif = picstr.Contains("data:image/gif;base64");
                    if (jpeg || png || jpg || gif)
                    {

                        // The payload is the text after the first comma. For
                        // "data:image/png;base64,AAAA" the comma sits at index 21, so reString is
                        // "AAAA".
                        int index = picstr.IndexOf(",");

                        string reString = picstr.Substring(index + 1);
                        // ".jpg" is the fallback extension. Because jpeg is tested first, a value
                        // matching several checks takes the earliest match.
                        string fileName = ".jpg";
                        if (jpeg)
                        {
                            fileName = ".jpeg";
                        }
                        else if (png)
                        {
                            fileName = ".png";
                        }
                        else if (gif)
                        {
                            fileName = ".gif";
                        }

                        // The extension, the site id and the base64 payload go to the upload
                        // service, which returns the stored image path in imgurl.
                        UploadImgResult imgResult = ServiceHelper.UploadImg(fileName, SystemPara.Siteid, reString);

                        if (imgResult.success)
                        {
                            // The saved value is the service base address with "api" replaced by
                            // "cimg", followed by imgurl, so a stored path "x.png" ends as that
                            // image host plus "x.png".
                            picstr = ("https://service.example/api/".Replace("api", "cimg")) + imgResult.imgurl;
                        }
                        else
                        {
                            // Throwing here stops the card save. The catch turns this into success
                            // false with the upload error as the message.
                            throw new Exception(imgResult.error);
                        }

                    }

                }

                // The type is forwarded together with either the original value or the hosted
                // image address.
                JObject submitPara = new JObject();
                submitPara.Add("siteid", SystemPara.Siteid);
                submitPara.Add("userid", "000");
                submitPara.Add("type", type);
                submitPara.Add("para", picstr);
                SetParaResultModel setPara = (SetParaResultModel)ServiceHelper.SetUpCard(submitPara);

                busuccess = setPara.success;
                msg = setPara.error;

            }
            catch (Exception e)
            {
                // Unlike SetAppletTopInfo, the exception message is returned to the caller as the
                // error text.
                busuccess = false;
                msg = e.Message;

                MyDebug.debug("设置名片失败", e);
            }

            resultData.Add("success", busuccess);
            resultData.Add("error", msg);
            string result = resultData.ToString();
            return result;
        }

        /// <summary>
        /// 上传banner
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SetBanner(string para)
        {
            JObject resultData = new JObject();
            bool busuccess = false;
            string msg = "";
            try
            {

                JObject json = JObject.Parse(para);

                // Type "2" carries a single image in "img", and type "3" carries three images in
                // list[0..2]. Any other type is saved as received.
                if (json["type"].ToString().Equals("2"))
                {
                    string image = json["img"].ToString();

                    bool jpeg = image.Contains("data:image/jpeg;base64,");
                    bool png = image.Contains("data:image/png;base64");
                    bool jpg = image.Contains(" data:image/jpg;base64");
                    bool gif = image.Contains("data:image/gif;base64");

                    if (jpeg || png || jpg || gif)
                    {
                        int index = image.IndexOf(",");

                        string reString = image.Substring(index + 1);
                        string fileName = ".jpg";
                        if (jpeg)
                        {
                            fileName = ".jpeg";
                        }
                        else if (png)
                        {
                            fileName = ".png";
                        }
                        else if (gif)
                        {
                            fileName = ".gif";
                        }

                        // The data URI is overwritten in place inside json, so the later
                        // json.ToString() carries the hosted address instead of the base64 data.
                        UploadImgResult result = ServiceHelper.UploadImg(fileName, SystemPara.Siteid, reString);
                        json["img"] = ("https://service.example/api/".Replace("api", "cimg")) + result.imgurl;
                    }
                }
                else if (json["type"].ToString().Equals("3"))
                {
                    // All three reads happen before any upload, so a list with fewer than three
                    // entries throws at once and nothing is uploaded. Entries past index 2 pass
                    // through untouched.
                    string image1 = json["list"][0]["img"].ToString();
                    string image2 = json["list"][1]["img"].ToString();
                    string image3 = json["list"][2]["img"].ToString();

                    bool jpeg = image1.Contains("data:image/jpeg;base64,");

                    bool png = image1.Contains("data:image/png;base64");
                    bool jpg = image1.Contains(" data:image/jpg;base64");
                    bool gif = image1.Contains("data:image/gif;base64");


                    if (jpeg || png || jpg || gif)
                    {
                        int index = image1.IndexOf(",");

                        string reString = image1.Substring(index + 1);
                        string fileName = ".jpg";
                        if (jpeg)
                        {
                            fileName = ".jpeg";
                        }
                        else if (png)
                        {
                            fileName = ".png";
                        }
                        else if (gif)
                        {
                            fileName = ".gif";
                        }

                        UploadImgResult result = ServiceHelper.UploadImg(fileName, SystemPara.Siteid, reString);
                        json["list"][0]["img"] = ("https://service.example/api/".Replace("api", "cimg")) + result.imgurl;
                    }

                    // The flags are reassigned for the second image; each image is checked on its
                    // own, so a list may mix data URIs and existing addresses.
                    jpeg = image2.Contains("data:image/jpeg;base64,");

                    png = image2.Contains("data:image/png;base64");
                    jpg = image2.Contains(" data:image/jpg;base64");
                    gif = image2.Contains("data:image/gif;base64");


                    if (jpeg || png || jpg || gif)
                    {
                        int index = image2.IndexOf(",");

                        string reString = image2.Substring(index + 1);
                        string fileName = ".jpg";
                        if (jpeg)
                        {
                            fileName = ".jpeg";
                        }
                        else if (png)
                        {
                            fileName = ".png";
                        }
                        else if (gif)
                        {
                            fileName = ".gif";
                        }

                        UploadImgResult result = ServiceHelper.UploadImg(fileName, SystemPara.Siteid, reString);
                        json["list"][1]["img"] = ("https://service.example/api/".Replace("api", "cimg")) + result.imgurl;
                    }

                    // The third image repeats the same check, upload and in-place replacement,
                    // writing back to list[2].
                    jpeg = image3.Contains("data:image/jpeg;base64,");

                    png = image3.Contains("data:image/png;base64");
                    jpg = image3.Contains(" data:image/jpg;base64");
                    gif = image3.Contains("data:image/gif;base64");


                    if (jpeg || png || jpg || gif)
                    {
                        int index = image3.IndexOf(",");

                        string reString = image3.Substring(index + 1);
                        string fileName = ".jpg";
                        if (jpeg)
                        {
                            fileName = ".jpeg";
                        }
                        else if (png)
                        {
                            fileName = ".png";
                        }
                        else if (gif)
                        {
                            fileName = ".gif";
                        }

                        UploadImgResult result = ServiceHelper.UploadImg(fileName, SystemPara.Siteid, reString);
                        json["list"][2]["img"] = ("https://service.example/api/".Replace("api", "cimg")) + result.imgurl;
                    }
                }

                // The whole banner object, including type and any other fields, is serialized into
                // the single "banner" setting.
                List<SetParameterInfoTypeAndValue> paralist = new List<SetParameterInfoTypeAndValue>();
                SetParameterInfoTypeAndValue top1 = new SetParameterInfoTypeAndValue();
                top1.key = "banner";
                top1.value = json.ToString();
                paralist.Add(top1);

                SetParameterRquestModel submitPara = new SetParameterRquestModel();
                submitPara.siteid = SystemPara.Siteid;
                submitPara.settings = paralist;
                SetParaResultModel setResult = (SetParaResultModel)ServiceHelper.SetParameter(submitPara);
                busuccess = setResult.success;
                msg = setResult.error;



            }
            catch (Exception e)
            {
                // Only logged; as with SetAppletTopInfo, an exception returns success false with
                // an empty error.
                MyDebug.debug("banner设置失败", e);
            }

            resultData.Add("success", busuccess);
            resultData.Add("error", msg);
            return resultData.ToString();
        }


        /// <summary>
        /// 设置头部信息
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SetPara(string para)
        {

            bool busuccess = false;
            string msg = "";
            JObject resultData = new JObject();
            try
            {

                // para must be an object with "key" and "val". For "companycard", "val" must be a
                // string that itself holds JSON text containing "url".
                JObject json = JObject.Parse(para);
                string paraname = json["key"].ToString();

                if (paraname.Equals("companycard"))
                {
                    // ToString on a string token returns its raw text, which is then parsed a
                    // second time as a JSON object.
                    JObject topjson = JObject.Parse(json["val"].ToString());
                    string toppicstr = topjson["url"].ToString();

                    bool jpeg = toppicstr.Contains("data:image/jpeg;base64,");
                    bool png = toppicstr.Contains("data:image/png;base64");
                    bool jpg = toppicstr.Contains(" data:image/jpg;base64");
                    bool gif = toppicstr.Contains("data:image/gif;base64");

                    if (toppicstr.Contains("data:image/jpeg;base64") || png || jpg || gif)
                    {


                        // The same comma split as in SetCradPara separates the base64 payload from
                        // the data-URI header.
                        int index = toppicstr.IndexOf(",");

                        string reString = toppicstr.Substring(index + 1);
                        string fileName = ".jpg";
                        if (jpeg)
                        {
                            fileName = ".jpeg";
                        }
                        else if (png)
                        {
                            fileName = ".png";
                        }
                        else if (gif)
                        {
                            fileName = ".gif";
                        }

                        UploadImgResult result = ServiceHelper.UploadImg(fileName, SystemPara.Siteid, reString);

                        // A failed upload throws, so the companycard setting is not saved and the
                        // upload error reaches the caller.
                        if (result.success)
                        {
                            topjson["url"] = ("https://service.example/api/".Replace("api", "cimg")) + result.imgurl;
                        }
                        else
                        {
                            throw new Exception(result.error);
                        }

                        // "val" is rewritten as JSON text only when an image was uploaded;
                        // otherwise the original string is kept.
                        json["val"] = topjson.ToString();
                    }

                }
                List<SetParameterInfoTypeAndValue> topOne = new List<SetParameterInfoTypeAndValue>();
                SetParameterInfoTypeAndValue top1 = new SetParameterInfoTypeAndValue();
                // Key and value are forwarded for any key name, so this one method writes
                // whichever single setting the caller names.
                top1.key = json["key"].ToString();
                top1.value = json["val"].ToString();
                topOne.Add(top1);
                SetParameterRquestModel submitPara = new SetParameterRquestModel();
                submitPara.siteid = SystemPara.Siteid;
                submitPara.settings = topOne;
                SetParaResultModel setResult = (SetParaResultModel)ServiceHelper.SetParameter(submitPara);
                busuccess = setResult.success;
                msg = setResult.error;

            }
            catch (Exception e)
            {
                // The message comes from the exception, and busuccess stays false because it is
                // assigned only after the service call.
                msg = e.Message;

                MyDebug.debug("设置头部信息失败", e);
            }

            resultData.Add("success", busuccess);
            resultData.Add("error", msg);
            return resultData.ToString();

        }


        /// <summary>
        /// 批量设置信息
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SetParas(string para)
        {

            bool busuccess = false;
            string msg = "";
            JObject resultData = new JObject();
            try
            {


                // para must be a JSON array of {key, val} objects; an empty array still sends one
                // request with an empty settings list.
                JArray json = JArray.Parse(para);
                List<SetParameterInfoTypeAndValue> paralist = new List<SetParameterInfoTypeAndValue>();
                int length = json.Count;
                for (int i = 0; i < length; i++)
                {

                    SetParameterInfoTypeAndValue topOne = new SetParameterInfoTypeAndValue();
                    // No image upload happens here, so data URIs in these values are stored as
                    // text. Each value is the token's ToString, which leaves strings raw and turns
                    // objects into JSON text.
                    topOne.key = json[i]["key"].ToString();
                    topOne.value = json[i]["val"].ToString();
                    paralist.Add(topOne);


                }

                SetParameterRquestModel submitPara = new SetParameterRquestModel();
                submitPara.siteid = SystemPara.Siteid;
                submitPara.settings = paralist;
                // All collected entries go to the service in a single SetParameter call, so one
                // success flag covers the whole batch.
                SetParaResultModel setResult = (SetParaResultModel)ServiceHelper.SetParameter(submitPara);
                busuccess = setResult.success;
                msg = setResult.error;

            }
            catch (Exception e)
            {
                // A malformed entry stops the loop before anything is sent, and its exception
                // message is returned.
                msg = e.Message;

                MyDebug.debug("设置头部信息失败", e);
            }

            resultData.Add("success", busuccess);
            resultData.Add("error", msg);
            return resultData.ToString();
        }
    }
}
