/*
 * Sends requests to the backend service and hands back what it answers. Each method turns its
 * input into JSON (from a request model or a caller-built JObject), posts it to the constant
 * SystemPara.ServerAddress plus a handler page and action, and either returns the raw reply or
 * deserializes it. The methods share no state and need no call order. Failures are handled in
 * three ways: GetParameter and OpenChat return "", SetParameter and UploadImg return null, and the
 * three card methods rethrow.
 */
using TalleRel.Model.Jsons;
using TalleRel.Model.Jsons.GetParameter;
using TalleRel.Model.Jsons.SetParameter;
using TalleRel.Model.Jsons.SetCompanyInfo;
using TalleRel.Model.Jsons.UploadImage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace TalleRel.Common
{
    /// <summary>
    /// 与后端交互类
    /// </summary>
    public class ServiceHelper
    {
        #region 获取参数

        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="paraNameArray"></param>
        /// <returns></returns>
        public static string GetParameter(string siteid, string[] paraNameArray)
        {
            // Any exception, whether from serialization or the post, becomes "", so callers cannot
            // tell a failed call from an empty reply.
            try
            {
                string requestModelJson;
                var requestModel = new GetParameterRequestModel();
                requestModel.keys = paraNameArray;
                requestModel.siteid = siteid;
                requestModelJson = JsonConvert.SerializeObject(requestModel);

                var requestUri = SystemPara.ServerAddress + "MnSettings.ashx?action=getpara";
                // The reply is returned unparsed, so callers must read the JSON themselves.
                var i = HttpUtil.SendHttpPost(requestUri, requestModelJson);
                return i;
            }
            catch (Exception)
            {
                return "";
            }
        }
        #endregion

        #region SetWeChatParameter 设置配置参数

        /// <summary>
        /// 用小程序二维码配置参数
        /// </summary>
        /// <param name="setCompanyInfoRequestBody"></param>
        /// <returns></returns>
        public static SetParaResultModel SetParameter(SetParameterRquestModel setCompanyInfoRequestBody)
        {
            // Returns null on any failure, including a reply that is not valid JSON for
            // SetParaResultModel.
            try
            {
                string requestBodyJson = JsonConvert.SerializeObject(setCompanyInfoRequestBody);
                string requestUri = SystemPara.ServerAddress + "MnSettings.ashx?action=savepara";
                string json = HttpUtil.SendHttpPost(requestUri, requestBodyJson);
                SetParaResultModel result = JsonConvert.DeserializeObject<SetParaResultModel>(json);
                return result;
            }
            catch (Exception)
            {
                return null;
            }

        }
        #endregion

        #region 上传图片

        /// <summary>
        /// 上传图片(二维码 or logo)
        /// </summary>
        /// <param name="fileex">以点开始的格式，eg：.png</param>
        /// <param name="siteid"></param>
        /// <param name="imgBase64"></param>
        /// <returns></returns>
        public static UploadImgResult UploadImg(string fileex, string siteid, string imgBase64)
        {
            try
            {
                string requestUri = string.Empty;
                // Logos and QR codes both go to the same upqrcode action.
                requestUri = SystemPara.ServerAddress + "Appbind.ashx?action=upqrcode";
                // fileex is sent as given, with its leading dot (".png"), and the image travels as
                // base64 text inside the JSON body.
                UploadImgRequestModel requestModel = new UploadImgRequestModel()
                {
                    siteid = siteid,
                    fileex = fileex,
                    imgbase64 = imgBase64
                };
                string requestModelJson = JsonConvert.SerializeObject(requestModel);
                // This is the only call here that passes a third argument (10000) to SendHttpPost.
                string requestContentStr = HttpUtil.SendHttpPost(requestUri, requestModelJson, 10000);
                UploadImgResult result = JsonConvert.DeserializeObject<UploadImgResult>(requestContentStr);

                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region 第一条消息内容

        /// <summary>
        ///  第一条消息 翻译
        /// </summary>
        /// <param name="jo"></param>
        /// <returns></returns>
        public static SetParaResultModel SetFirstMsg(JObject jo)
        {
            // Unlike the methods above, the catch only rethrows, so network and parsing errors
            // reach the caller.
            try
            {
                string requestUri = SystemPara.ServerAddress + "Crad.ashx?action=upfirstmsg";
                // The caller's JObject is sent exactly as built; no request model checks its
                // fields.
                string result = HttpUtil.SendHttpPost(requestUri, jo.ToString());
                SetParaResultModel m = Newtonsoft.Json.JsonConvert.DeserializeObject<SetParaResultModel>(result);
                return m;

            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// 获取第一条消息
        /// </summary>
        /// <param name="jo"></param>
        /// <returns></returns>
        public static JObject Getcard(JObject jo)
        {
            try
            {
                string requestUri = SystemPara.ServerAddress + "Crad.ashx?action=getcard";
                string result = HttpUtil.SendHttpPost(requestUri, jo.ToString());

                // JObject.Parse throws if the reply is empty or is not a JSON object, and that
                // exception propagates through the rethrow.
                JObject o = JObject.Parse(result);

                return o;

            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="jo"></param>
        /// <returns></returns>
        public static SetParaResultModel SetUpCard(JObject jo)
        {
            try
            {
                // Shares the Crad.ashx handler with SetFirstMsg and Getcard, but uses the
                // upcardpara action.
                string requestUri = SystemPara.ServerAddress + "Crad.ashx?action=upcardpara";
                string result = HttpUtil.SendHttpPost(requestUri, jo.ToString());
                SetParaResultModel m = Newtonsoft.Json.JsonConvert.DeserializeObject<SetParaResultModel>(result);

                return m;

            }
            catch (Exception)
            {

                throw;
            }

        }


        #endregion

        #region ”点击打开聊天接口“开启后存表

        /// <summary>
        /// 点“打开聊天”按钮执行推送
        /// </summary>
        /// <param name="openChatRequestBody"></param>
        /// <returns></returns>
        public static string OpenChat(OpenChatModel openChatRequestBody)
        {
            try
            {
                // The request model is serialized whole, so every one of its public properties is
                // pushed to client.ashx.
                string requestBodyJson = JsonConvert.SerializeObject(openChatRequestBody);
                string requestUri = SystemPara.ServerAddress + "client.ashx?action=pushmsg";
                string result = HttpUtil.SendHttpPost(requestUri, requestBodyJson);
                return result;
            }
            catch (Exception)
            {
                // As in GetParameter, returns "" on failure rather than null or an exception.
                return "";
            }

        }
        #endregion

    }
}
