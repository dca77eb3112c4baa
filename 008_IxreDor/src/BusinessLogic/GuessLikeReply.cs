/*
 * Bridges the page's script to the guess-you-like reply settings. The constructor registers three
 * named functions. Each handler wraps the first script argument and a task name in a
 * ModThreadBack, queues it on the shared background thread and returns without waiting. Separate
 * public static methods do the remote work for saving, deleting and loading. Each reads the site
 * id from PublicData, builds a request model, and either calls ServiceHelper or posts to the
 * quick-app server. Exceptions inside their try blocks are logged with ErrorLog and turned into a
 * null or empty-string result instead of being thrown.
 */
using IxreDor.Common;
using IxreDor.Model;
using IxreDor.Model.Jsons.GetParameter;
using IxreDor.Model.Jsons.SetParameter;
using Newtonsoft.Json;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json.Linq;
using System;
using IxreDor.Model.Jsons.SetBindInfo;
using IxreDor.Model.Jsons;

namespace IxreDor.BusinessLogic
{
    class GuessLikeReply : JSObject
    {
        frmMain pForm;

        internal GuessLikeReply(frmMain parentForm)
        {
            pForm = parentForm;
            // Each AddFunction call registers a script-callable function, and its Execute event
            // runs the matching private handler, so the page must call these exact name strings.
            this.AddFunction("SetGuessMessage").Execute += new CfrV8HandlerExecuteEventHandler(SetGuessMessage);
            this.AddFunction("InitGuessLikeInfoFrm").Execute += new CfrV8HandlerExecuteEventHandler(InitGuessLikeInfoFrm);
            this.AddFunction("DeleteGuessInfo").Execute += new CfrV8HandlerExecuteEventHandler(DeleteGuessInfo);
        }
        #region  猜你喜欢设置
        /// <summary>
        /// 保存猜你喜欢
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetGuessMessage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Only the first script argument is read, as text, and the handler returns as soon as
            // the task is queued, so the script gets no value back from this call.
            string param = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            back.TaskName = "SetGuessLikeFollowUpMessage";
            back.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        public static SetParaResultModel SetGuessMessageServer(string param, out bool setHeaderImgResult)
        {
            SetIGuessLikeInfoModel setPara = new SetIGuessLikeInfoModel();

            JArray jsonData = new JArray();
            // A null or empty parameter sends an empty array. Parsing runs before the try, so text
            // that is not a JSON array throws to the caller instead of being logged.
            if (!string.IsNullOrEmpty(param))
            {
                jsonData = JArray.Parse(param);
            }
            // The out flag is set to true on every path, including the failure path that returns
            // null.
            setHeaderImgResult = true;
            try
            {
                // The parsed array is passed through unchanged as msgdata, so a two-item array
                // from the page goes out as a two-item msgdata alongside the current site id.
                SetIGuessLikeInfoModel para = new SetIGuessLikeInfoModel()
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    msgdata = jsonData 
                };
                return ServiceHelper.SetParameterGuess(para);


            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("保存引导设置失败", ex);
                // Null is the failure result that callers must check; the exception itself is only
                // logged.
                return null;
            }
        }


        #endregion
        #region 删除猜你喜欢记录
        /// <summary>
        /// 删除猜你喜欢记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteGuessInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The argument should be the record id as text; it is not checked here, and
            // SetDeleteGuessInfoServer parses it with int.Parse.
            string param = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            back.TaskName = "DeleteGuessLikeReplyInfo";
            back.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        public static SetParaResultModel SetDeleteGuessInfoServer(string param, out bool setHeaderImgResult)
        {
            SetIGuessLikeInfoModel setPara = new SetIGuessLikeInfoModel();
            JObject jsonData = new JObject();
            setHeaderImgResult = true;
            try
            {
                // int.Parse runs inside the try, so an empty, non-numeric or out-of-range id such
                // as "12a" or "99999999999" is logged and yields null instead of throwing.
                SetIGuessLikeInfoModel para = new SetIGuessLikeInfoModel()
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    id = int.Parse(param)
                };
                return ServiceHelper.SetDeleteGuessLikeInfoServer(para);


            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("删除猜你喜欢失败", ex);
                return null;
            }
        }

        #endregion

        #region 猜你喜欢界面初始化
        /// <summary>
        /// 猜你喜欢界面初始化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InitGuessLikeInfoFrm(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            // When the site is past due or admin mode is "off", nothing is queued and the page
            // receives no initial data.
            if (PublicClass.isSitePastDue || PublicClass.isAdmin=="off")
            {
                return;
            }

            // Loading needs no input, so the task carries an empty parameter.
            string param = "";
            ModThreadBack back = new ModThreadBack();
            back.TaskName = "InitGuessLikeReplyInfo";
            back.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);

        }

        /// <summary>
        /// 初始化界面信息
        /// </summary>
        /// <returns></returns>
        public static string InitReplyInfoFrmServer()
        {
            try
            {

                //提交数据到数据中心
                GetParameterRequestModel para = new GetParameterRequestModel();
                para.siteid = PublicData.Instance.InitData.WebSiteID;
                // The request body is only the site id, serialised to JSON.
                string jsonPost = JsonConvert.SerializeObject(para);

                // The endpoint name is appended directly to the configured server URL, so that URL
                // has to end with a path separator for the address to be correct.
                string url = PublicData.Instance.InitData.QuickApp_Server_URL + "GetSiteGuessLikeInfo";
                string httpResult = HttpUtil.SendHttpPost(url, jsonPost);

                JObject jsonResult = (JObject)JsonConvert.DeserializeObject(httpResult);
                // Only the Result member is returned; an object or array comes back as its JSON
                // text. A missing Result, a reply that is not a JSON object, or a network error
                // ends in the catch.
                string result = jsonResult["Result"].ToString();

                return result;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("InitGuessLikeInfoFrm", ex);
                // Any failure is logged and returns an empty string.
                return "";
            }
        }
        #endregion

    }
}
