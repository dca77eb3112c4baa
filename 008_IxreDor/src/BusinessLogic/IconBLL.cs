/*
 * Bridges the page's script to a tag library. The constructor registers four named functions for
 * adding, loading, deleting and updating tags. Each handler only queues a ModThreadBack on the
 * shared background thread, carrying a task name and the first script argument. Matching public
 * static methods build a SetIconInfoModel from the site id in PublicData plus fields parsed from
 * the parameter, then call the ServiceHelper method for that operation. The load method instead
 * posts the site id to the quick-app server and returns the Result text. Exceptions raised inside
 * their try blocks are logged and become null or an empty string.
 */
using Chromium.Remote.Event;
using IxreDor.Common;
using IxreDor.Model;
using IxreDor.Model.Jsons.GetParameter;
using IxreDor.Model.Jsons.SetParameter;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using IxreDor.Model.Jsons.SetBindInfo;

namespace IxreDor.BusinessLogic
{
    class IconBLL : JSObject
    {
        frmMain pForm;

        internal IconBLL(frmMain parentForm)
        {
            pForm = parentForm;
            this.AddFunction("SetIconMessage").Execute += new CfrV8HandlerExecuteEventHandler(SetIconMessage);
            this.AddFunction("InitIconInfoFrm").Execute += new CfrV8HandlerExecuteEventHandler(InitIconInfoFrm);
            this.AddFunction("DeleteIconInfo").Execute += new CfrV8HandlerExecuteEventHandler(DeleteIconInfo);
            // The registered name is spelled "UpdeteIconMessage", and page script has to use
            // exactly that spelling.
            this.AddFunction("UpdeteIconMessage").Execute += new CfrV8HandlerExecuteEventHandler(UpdeteIconMessage);

        }

        #region 循环标签库/快捷回复设置
        /// <summary>
        /// 保存标签库  队列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SetIconMessage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The handler returns as soon as the task is queued, so the script gets no value from
            // this call.
            string param = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            back.TaskName = "SetIconUploadImageInfo";
            back.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        public static SetParaResultModel SetSetIconMessageServer(string param,out bool setHeaderImgResult)
        {
            SetIconInfoModel setPara = new SetIconInfoModel();
            JObject jsonData = new JObject();
            // Null or empty input leaves an empty object. JObject.Parse runs before the try, so
            // malformed JSON or a top-level array throws to the caller.
            if (!string.IsNullOrEmpty(param))
            {
                jsonData= JObject.Parse(param);
            }
            // The out flag is true on every path, whether the call succeeds or returns null.
            setHeaderImgResult = true;
            try
            {
                // If the parameter has no tagname, the indexer yields null and ToString throws
                // inside the try, so an empty object ends as a logged failure returning null. For
                // example, {"tagname":"news"} sends tagname "news" with the current site id.
                SetIconInfoModel para = new SetIconInfoModel()
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    tagname = jsonData["tagname"].ToString()
                };
                return ServiceHelper.SetParameterIcon(para);
               

            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("保存标签库设置失败", ex);
                return null;
            }
        }

        #region   修改词库/快捷设置
        /// <summary>
        /// 修改标签库  队列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdeteIconMessage(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            // The update handler queues the task name "SetCysUploadImageInfo", which differs from
            // the add handler's "SetIconUploadImageInfo".
            back.TaskName = "SetCysUploadImageInfo";
            back.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        public static SetParaResultModel SetUpdeteIconMessageServer(string param, out bool setHeaderImgResult)
        {
            SetIconInfoModel setPara = new SetIconInfoModel();

            JObject jsonData = new JObject();
            if (!string.IsNullOrEmpty(param))
            {
                jsonData = JObject.Parse(param);
            }
            setHeaderImgResult = true;
            try
            {
                // Both tagname and tagid are required. tagid goes through ToString and int.Parse,
                // so the JSON number 7 and the string "7" both give 7. A missing or non-numeric
                // tagid fails inside the try and returns null.
                SetIconInfoModel para = new SetIconInfoModel()
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    tagname = jsonData["tagname"].ToString(),
                    tagid = int.Parse(jsonData["tagid"].ToString())
                };
                return ServiceHelper.UpdateParameterIcon(para);


            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("更新标签库库设置失败", ex);
                return null;
            }
        }
        #endregion
        #endregion

        #region 删除
        /// <summary>
        /// 删除标签库
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteIconInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The delete argument is the bare tag id as text, not a JSON object like the one the
            // add and update methods parse.
            string param = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack();
            back.TaskName = "DeleteIconMessageInfo";
            back.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        public static SetParaResultModel SetDeleteIconInfoServer(string param, out bool setHeaderImgResult)
        {
            SetIconInfoModel setPara = new SetIconInfoModel();
            JObject jsonData = new JObject();
            setHeaderImgResult = true;
            try
            {
                // int.Parse runs inside the try, so an empty, non-numeric or out-of-range id is
                // logged and null is returned.
                SetIconInfoModel para = new SetIconInfoModel()
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    tagid=int.Parse(param)
                };
                return ServiceHelper.SetParameterDeleIcon(para);


            }
            catch (Exception ex)
            {
                // This failure is logged with the same message text as the update method, so the
                // log alone does not show which operation failed.
                ErrorLog.AddDebug("更新标签库库设置失败", ex);
                return null;
            }
        }
        #endregion 

        #region 标签库界面初始化
        /// <summary>
        /// 标签库界面初始化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void InitIconInfoFrm(object sender, CfrV8HandlerExecuteEventArgs e)
        {


            // Loading needs no input, so an empty parameter is queued. This handler checks no site
            // status before queuing.
            string param = "";
            ModThreadBack back = new ModThreadBack();
            back.TaskName = "InitIconInfo";
            back.Para = param;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        /// <summary>
        /// 初始化界面信息
        /// </summary>
        /// <returns></returns>
        public static string InitIconInfoFrmServer()
        {
            try
            {

                //提交数据到数据中心
                GetParameterRequestModel para = new GetParameterRequestModel();
                para.siteid = PublicData.Instance.InitData.WebSiteID;
                // The request body is only the site id as JSON, posted to the GetSiteTagInfo
                // endpoint appended to the configured server URL.
                string jsonPost = JsonConvert.SerializeObject(para);

                string url = PublicData.Instance.InitData.QuickApp_Server_URL + "GetSiteTagInfo";
                string httpResult = HttpUtil.SendHttpPost(url, jsonPost);

                JObject jsonResult = (JObject)JsonConvert.DeserializeObject(httpResult);
                // The Result member's text is returned. A missing Result or a reply that is not
                // JSON throws into the catch and yields an empty string.
                string result = jsonResult["Result"].ToString();
             
                return result;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("InitIconInfoFrm", ex);
                return "";
            }
        }
        #endregion
    }
}
