/*
 * Lets page script manage automatic reply entries for the current website. Each script function
 * does not contact the server itself. Instead it queues a ModThreadBack task on the shared
 * background thread, carrying a task name and the raw argument string. Separate static methods do
 * the server work: each builds a request keyed by PublicData.Instance.InitData.WebSiteID and sends
 * it through ServiceHelper or an HTTP POST. Those static methods log any exception and return null
 * or an empty string instead of throwing.
 */
using Chromium.Remote.Event;
using IxreDor.Common;
using IxreDor.Model.Jsons;
using IxreDor.Model.Jsons.GetParameter;
using IxreDor.Model.Jsons.SetParameter;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
namespace IxreDor.BusinessLogic {
    internal class AutoReply : JSObject {
        private frmMain pForm;
        internal AutoReply(frmMain parentForm){
            // Script name InitAutoFrm runs SetAutoMessage, InitAutoInfoFrm runs InitAutoInfoFrm,
            // DeleteAutoInfo runs DeleteAutoInfo, and UpdeteAutoMessage runs UpdeteAutoMessage.
            pForm = parentForm;this.AddFunction("InitAutoFrm").Execute += this.SetAutoMessage;
            this.AddFunction("InitAutoInfoFrm").Execute += this.InitAutoInfoFrm; this.AddFunction("DeleteAutoInfo").Execute += this.DeleteAutoInfo;
            this.AddFunction("UpdeteAutoMessage").Execute += this.UpdeteAutoMessage;}
        private void SetAutoMessage(object sender, CfrV8HandlerExecuteEventArgs e){
            // Queues the task named "SetAutomaticFollowUpInfo" with argument 0 unchanged.
            string para = e.Arguments[0].ToString(); ModThreadBack modThreadBack = new ModThreadBack(); modThreadBack.TaskName = "SetAutomaticFollowUpInfo"; modThreadBack.Para = para;
            PublicData.Instance._SystemBackgroundThread.AddTask(modThreadBack);}
        /// <summary>
        /// param is expected to be a JSON array, which is sent as msgdata; a null or empty param
        /// sends an empty array. The out flag is set to true before the call.
        /// </summary>
        public static SetParaResultModel SetSetAutoMessageServer(string param, out bool setHeaderImgResult){
            JArray jArray = new JArray(); if (!string.IsNullOrEmpty(param)){
                jArray = JArray.Parse(param); 
            }
            setHeaderImgResult = true;
            try{
                SetIReplyInfoModel setIReplyInfoModel2 = new SetIReplyInfoModel
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    msgdata = jArray
                }; return ServiceHelper.SetParameterReply(setIReplyInfoModel2);
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("调用SetSetAutoMessageServer接口异常：", ex); return null;
            }
        }
        private void UpdeteAutoMessage(object sender, CfrV8HandlerExecuteEventArgs e){
            string param = e.Arguments[0].ToString(); ModThreadBack modThreadBack = new ModThreadBack();
            modThreadBack.TaskName = "SetUpAutomaticFollowUpInfo"; modThreadBack.Para = param; PublicData.Instance._SystemBackgroundThread.AddTask(modThreadBack);
        }
        /// <summary>
        /// param is expected to be a JSON object with keys replycontent, msgtype, contecttype,
        /// orderflg, name, spantime and id. An empty param leaves the object without keys, so the
        /// first lookup throws; the exception is logged and null is returned.
        /// </summary>
        public static SetParaResultModel SetUpdeteAutoMessageServer(string param, out bool
        setHeaderImgResult){
            JObject jObject = new JObject(); if (!string.IsNullOrEmpty(param)){
                jObject = JObject.Parse(param); 
            }
            setHeaderImgResult = true;
            try{
                SetIReplyInfoModel setIReplyInfoModel2 = new SetIReplyInfoModel
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    content = jObject["replycontent"].ToString(),
                    msgtype = jObject["msgtype"].ToString(),
                    contenttype = jObject["contecttype"].ToString(),
                    orderflg = jObject["orderflg"].ToString(),
                    name = jObject["name"].ToString(),
                    spantime = jObject["spantime"].ToString(),
                    id = int.Parse(jObject["id"].ToString())
                }; return ServiceHelper.UpdateParameterReply(setIReplyInfoModel2);
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("调用UpdeteAutoMessage接口异常：", ex); return null;
            }
        }
        private void DeleteAutoInfo(object sender, CfrV8HandlerExecuteEventArgs e){
            string param = e.Arguments[0].ToString(); ModThreadBack modThreadBack = new ModThreadBack();
            modThreadBack.TaskName = "DeleteReplyInfo"; modThreadBack.Para = param; PublicData.Instance._SystemBackgroundThread.AddTask(modThreadBack);
        }
        /// <summary>
        /// param is the entry id as integer text. Text that is not a number is logged and makes the
        /// method return null.
        /// </summary>
        public static SetParaResultModel SetDeleteReplyInfoServer(string param, out bool
        setHeaderImgResult){
            setHeaderImgResult = true;
            try{
                SetIReplyInfoModel setIReplyInfoModel2 = new SetIReplyInfoModel
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    id = int.Parse(param)
                }; return ServiceHelper.SetDeleteReplyInfoServer(setIReplyInfoModel2);
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("调用DeleteAutoInfo SetDeleteReplyInfoServer接口异常：", ex); return null;
            }
        }
        private void InitAutoInfoFrm(object sender, CfrV8HandlerExecuteEventArgs e){
            // Nothing is queued while the site is past due, or when isAdmin holds the string
            // "False".
            if (PublicClass.isSitePastDue || PublicClass.isAdmin == "False"){
                return; 
            }
            string para = ""; ModThreadBack modThreadBack = new ModThreadBack(); modThreadBack.TaskName = "InitReplyInfo"; modThreadBack.Para = para;
            PublicData.Instance._SystemBackgroundThread.AddTask(modThreadBack);
        }
        /// <summary>
        /// Posts the site id as JSON to the reply-info address on the server and returns the text
        /// of the response's "parameter" property. A failed request, unparsable JSON or a missing
        /// property is logged, and an empty string is returned.
        /// </summary>
        public static string InitReplyInfoFrmServer(){
            try{
                GetParameterRequestModel getParameterRequestModel = new GetParameterRequestModel(); getParameterRequestModel.siteid = PublicData.Instance.InitData.WebSiteID;
                string value = JsonConvert.SerializeObject(getParameterRequestModel); string url = PublicData.Instance.InitData.QuickApp_Server_URL + WebURLHelper.S_GetReplyInfo;
                string json = HttpUtil.SendHttpPost(url, value); JObject jObject = (JObject)JsonConvert.DeserializeObject(json); 
                string result = jObject["parameter"].ToString();
                return result;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("InitAutoInfoFrm", ex); return "";
            }
        }
    }
}
