/*
 * Connects page script to red-packet reply settings. The constructor registers save, load and
 * delete functions. Their handlers put a ModThreadBack with a task name and the first script
 * argument on the shared background thread and return immediately. The public static methods carry
 * out each operation remotely: they take the site id from PublicData, build a
 * SetIRedPacketInfoModel or request model, and call ServiceHelper or post to the quick-app server.
 * Exceptions inside their try blocks are logged, and null or an empty string is returned instead.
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
    class RedPacketReply : JSObject
    {
        frmMain pForm;

        internal RedPacketReply(frmMain parentForm)
        {
            pForm = parentForm;
            // The page calls these exact names; each one's Execute event is routed to the private
            // handler of the same role.
            this.AddFunction("SetRedMessage").Execute += new CfrV8HandlerExecuteEventHandler(SetRedMessage);
            this.AddFunction("InitRedPacketInfoFrm").Execute += new CfrV8HandlerExecuteEventHandler(InitRedPacketInfoFrm);
            this.AddFunction("DeleteRedInfo").Execute += new CfrV8HandlerExecuteEventHandler(DeleteRedInfo);
        }
        #region  红包设置
        /// <summary>
        /// 保存红包
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetRedMessage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The first argument is forwarded as raw text, and the handler returns without any
            // value for the script.
            string param = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            back.TaskName = "SetRedPacketFollowUpMessage";
            back.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        public static SetParaResultModel SetSetRedMessageServer(string param, out bool setHeaderImgResult)
        {
            SetIRedPacketInfoModel setPara = new SetIRedPacketInfoModel();

            JArray jsonData = new JArray();
            // An empty parameter results in an empty msgdata array. Because parsing comes before
            // the try, input that is not a JSON array propagates as an exception to the caller.
            if (!string.IsNullOrEmpty(param))
            {
                jsonData = JArray.Parse(param);
            }
            // The out value is always true, including when null is returned.
            setHeaderImgResult = true;
            try
            {
                SetIRedPacketInfoModel para = new SetIRedPacketInfoModel()
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    msgdata = jsonData 
                };
                // The parsed array goes out unchanged as msgdata together with the current site
                // id.
                return ServiceHelper.SetParameterRed(para);


            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("保存红包设置失败", ex);
                // Callers receive null on failure; the exception is only written to the debug log.
                return null;
            }
        }


        #endregion
        #region 删除红包记录
        /// <summary>
        /// 删除红包记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteRedInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            // The argument is the record id as text and is only validated later by int.Parse in
            // SetDeleteRedInfoServer.
            back.TaskName = "DeleteRedPacketReplyInfo";
            back.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        public static SetParaResultModel SetDeleteRedInfoServer(string param, out bool setHeaderImgResult)
        {
            SetIRedPacketInfoModel setPara = new SetIRedPacketInfoModel();
            JObject jsonData = new JObject();
            setHeaderImgResult = true;
            try
            {
                // A value such as "" or "abc" makes int.Parse throw inside the try, which logs it
                // and returns null.
                SetIRedPacketInfoModel para = new SetIRedPacketInfoModel()
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    id = int.Parse(param)
                };
                return ServiceHelper.SetDeleteRedPacketInfoServer(para);


            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("删除红包失败", ex);
                return null;
            }
        }

        #endregion

        #region 红包界面初始化
        /// <summary>
        /// 红包界面初始化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InitRedPacketInfoFrm(object sender, CfrV8HandlerExecuteEventArgs e)
        {

            // Nothing is queued when the site is past due or admin mode is "off", so the page gets
            // no initial data.
            if (PublicClass.isSitePastDue || PublicClass.isAdmin == "off")
            {
                return;
            }

            // The load task needs no input and carries an empty string.
            string param = "";
            ModThreadBack back = new ModThreadBack();
            back.TaskName = "InitRedPacketReplyInfo";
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
                // Only the site id is posted, serialised as JSON.
                string jsonPost = JsonConvert.SerializeObject(para);

                // The endpoint name is concatenated onto the configured server URL exactly as it
                // stands, with no separator added.
                string url = PublicData.Instance.InitData.QuickApp_Server_URL + "dalrenexRedInfo";
                string httpResult = HttpUtil.SendHttpPost(url, jsonPost);

                JObject jsonResult = (JObject)JsonConvert.DeserializeObject(httpResult);
                // Returns only the Result member's text; a non-JSON reply, a missing Result or a
                // failed request goes to the catch.
                string result = jsonResult["Result"].ToString();

                return result;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("InitRedPacketInfoFrm", ex);
                // On any failure the exception is logged and an empty string is returned.
                return "";
            }
        }
        #endregion
    }
}
