/*
 * Wraps calls to a remote service for settings, image upload, card setup and chat push. Each
 * static method turns its input into JSON, or takes a ready JObject, and posts it with
 * HttpUtil.SendHttpPost to one fixed action URL. It then deserializes the reply into a result
 * model, parses it as a JObject or hands back the raw text. The methods share no state and need no
 * call order. On failure, SetParameter and UploadImg return null, GetParameter and OpenChat return
 * an empty string, and the three card methods rethrow.
 */
using TalleRel.Model.Jsons;
using TalleRel.Model.Jsons.GetParameter;
using TalleRel.Model.Jsons.SetCompanyInfo;
using TalleRel.Model.Jsons.SetParameter;
using TalleRel.Model.Jsons.UploadImage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace TalleRel.Common
{
    /// <summary>
    /// API调用
    /// </summary>
    public class ServiceHelper
    {
        /// <summary>
        /// 保存参数
        /// </summary>
        /// <param name="setCompanyInfoRequestBody"></param>
        /// <returns></returns>
        public static SetParaResultModel SetParameter(SetParameterRquestModel setCompanyInfoRequestBody)
        {
            string url;
            try
            {
                // Serialization, the post and deserialization all sit inside the try, so an error
                // in any one of them reaches the catch below.
                string jsonStr = JsonConvert.SerializeObject(setCompanyInfoRequestBody);
                url = "https://service.example/api/MnSettings.ashx?action=savepara";
                string result = HttpUtil.SendHttpPost(url, jsonStr);
                SetParaResultModel resultModel = JsonConvert.DeserializeObject<SetParaResultModel>(result);

                return resultModel;
            }
            catch (Exception e)
            {
                // Null is the only failure signal callers get, so they must check the result
                // before reading it.
                return null;
            }



        }

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="paraNameArray"></param>
        /// <returns></returns>
        public static string GetParameter(string siteid, string[] paraNameArray)
        {
            string url;
            try
            {
                // The request body is built here from the two plain arguments, so callers need no
                // model; keys carries the parameter names to look up for the given siteid.
                GetParameterRequestModel getParameterRequestBody = new GetParameterRequestModel();
                getParameterRequestBody.keys = paraNameArray;
                getParameterRequestBody.siteid = siteid;

                string jsonStr = JsonConvert.SerializeObject(getParameterRequestBody);
                url = "https://service.example/api/MnSettings.ashx?action=getpara";
                string result = HttpUtil.SendHttpPost(url, jsonStr);

                // The reply text is returned unparsed, and reading it is left to the caller.
                return result;
            }
            catch (Exception e)
            {
                // On any exception the caller gets an empty string rather than an exception.
                return "";
            }



        }



        /// <summary>
        /// 上传图片
        /// </summary>
        /// <param name="fileex"></param>
        /// <param name="siteid"></param>
        /// <param name="imgBase64"></param>
        /// <returns></returns>
        public static UploadImgResult UploadImg(string fileex, string siteid, string imgBase64)
        {
            try
            {

                string jsonStr = string.Empty;
                string url = "https://service.example/api/Appbind.ashx?action=upqrcode";
                UploadImgRequestModel uploadImgRequestBody = new UploadImgRequestModel()
                {
                    siteid = siteid,
                    fileex = fileex,
                    imgbase64 = imgBase64
                };
                jsonStr = JsonConvert.SerializeObject(uploadImgRequestBody);

                // Unlike the other calls in this class, this post passes a third argument, 10000,
                // to SendHttpPost.
                string result = HttpUtil.SendHttpPost(url, jsonStr, 10000);
                UploadImgResult resultModel = JsonConvert.DeserializeObject<UploadImgResult>(result);
                return resultModel;
            }
            catch (Exception e)
            {
                // As in SetParameter, null signals any failure to build, send or parse the upload.
                return null;
            }
        }

        /// <summary>
        /// 设置首条消息
        /// </summary>
        /// <param name="jo"></param>
        /// <returns></returns>
        public static SetParaResultModel SetFirstMsg(JObject jo)
        {

            try
            {

                string url = "https://service.example/api/Crad.ashx?action=upfirstmsg";
                // The caller's JObject is sent as its text rendering, so the caller shapes the
                // whole body; a null jo throws here and is rethrown.
                string result = HttpUtil.SendHttpPost(url, jo.ToString());
                SetParaResultModel resultModel = JsonConvert.DeserializeObject<SetParaResultModel>(result);

                return resultModel;

            }
            catch (Exception e)
            {
                // The bare throw rethrows the original exception with its stack trace, so the
                // caller must handle errors here.
                throw;
            }



        }


        /// <summary>
        /// 得到卡片设置
        /// </summary>
        /// <param name="jo"></param>
        /// <returns></returns>
        public static JObject Getcard(JObject jo)
        {
            try
            {

                string url = "https://service.example/api/Crad.ashx?action=getcard";
                string result = HttpUtil.SendHttpPost(url, jo.ToString());
                // JObject.Parse throws if the reply is not a JSON object, such as an array or
                // plain text, and the catch passes that exception on.
                JObject resultModel = (JObject)JObject.Parse(result);

                return resultModel;

            }
            catch (Exception e)
            {
                throw;
            }

        }
        /// <summary>
        /// 设置卡片参数
        /// </summary>
        /// <param name="jo"></param>
        /// <returns></returns>
        public static SetParaResultModel SetUpCard(JObject jo)
        {
            try
            {

                string url = "https://service.example/api/Crad.ashx?action=upcardpara";
                string result = HttpUtil.SendHttpPost(url, jo.ToString());
                // The reply is read into the same result model that SetParameter uses.
                SetParaResultModel resultModel = JsonConvert.DeserializeObject<SetParaResultModel>(result);

                return resultModel;

            }
            catch (Exception e)
            {
                throw;
            }



        }



        /// <summary>
        /// Posts the serialized chat model to the pushmsg action and returns the raw reply text, or
        /// an empty string if anything throws.
        /// </summary>
        public static string OpenChat(OpenChatModel openChatRequestBody)
        {
            string url;
            try
            {
                string jsonStr = JsonConvert.SerializeObject(openChatRequestBody);
                url = "https://service.example/api/client.ashx?action=pushmsg";
                string result = HttpUtil.SendHttpPost(url, jsonStr);

                return result;
            }
            catch (Exception e)
            {
                return "";
            }
        }
    }
}
