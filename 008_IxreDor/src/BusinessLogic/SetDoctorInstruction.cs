/*
 * Lets the page script manage a list of doctor guidance entries, which the server keeps as one
 * site parameter. The page-facing handlers do no server work: each copies its raw string arguments
 * into a ModThreadBack with a task name and queues it on the shared background thread. The public
 * static methods hold the server work. One reads the stored parameters; the add, update and delete
 * methods each parse the page's JSON list and pass it to SetDoctorInfo, which uploads inline
 * images and then saves the whole list under one key. So add, update and delete all replace the
 * full stored list with what the page sends.
 */
using Chromium.Remote.Event;
using IxreDor.Common;
using IxreDor.Model.Jsons;
using IxreDor.Model.Jsons.SetCompanyInfo;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace IxreDor.BusinessLogic
{
    class SetDoctorInstruction : JSObject
    {
        private frmMain pForm;

        internal SetDoctorInstruction(frmMain parentForm)
        {
            pForm = parentForm;
            //添加名医指导信息
            AddFunction(Constants.addDoctorInfoName).Execute += new CfrV8HandlerExecuteEventHandler(AddDoctorInfo);
            AddFunction(Constants.deleteDoctorInfoName).Execute += new CfrV8HandlerExecuteEventHandler(DeleteDoctorInfo);
            AddFunction(Constants.updateDoctorInfoName).Execute += new CfrV8HandlerExecuteEventHandler(updateDoctorInfo);
            AddFunction(Constants.initDoctorInstructionFrmName).Execute += new CfrV8HandlerExecuteEventHandler(InitDoctorInstructionFrm);
        }

        /// <summary>
        /// Queues a SetDoctorInstruction task whose Para is the first argument, or "true" when that
        /// argument is empty; this method sends no reply to the page itself.
        /// </summary>
        private void InitDoctorInstructionFrm(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param1 = e.Arguments[0].ToString();
            string json = "true";
            if (!string.IsNullOrEmpty(param1))
            {
                json = param1;
            }
            ModThreadBack back = new ModThreadBack() { };
            back.TaskName = ModThreadTaskName.SetDoctorInstruction;
            back.Para = json;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        /// <summary>
        /// 通过服务器端加载初始化数据
        /// </summary>
        /// <returns>返回json字符串</returns>
        public static string InitDoctorInstructionFrmServer()
        {
            try
            {
                List<DoctorInstructionModel> doctorInfo = new List<DoctorInstructionModel>();
                // Both the doctor guidance key and the promotion image and link key are fetched in
                // one call, so the returned object can hold both entries.
                string[] keyArray = new string[] {
                                                     Constants.MtFastClietKey_DoctorInstruction,Constants.MtFastClietKey_PromotionIamgUrlAndLinkUrl
                                                 };
                string serverData = ServiceHelper.GetParameter(PublicData.Instance.InitData.WebSiteID, keyArray);
                JObject jo = (JObject)JsonConvert.DeserializeObject(serverData);
                // Parsing into a JObject and calling ToString re-emits the reply as indented JSON;
                // a reply that is not a JSON object throws, and the method returns an empty
                // string.
                string resultStr = jo.ToString();
                return resultStr;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("SetDoctorInstruction InitDoctorInstructionFrmServer", ex);
                return "";
            }
        }

        /// <summary>
        /// The first argument is the JSON entry list and the second goes into Para1 beside it; both
        /// are queued unparsed as a SetDoctor task.
        /// </summary>
        private void AddDoctorInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = e.Arguments[0].ToString();
            string param1 = e.Arguments[1].ToString();

            ModThreadBack back = new ModThreadBack() { };
            back.TaskName = ModThreadTaskName.SetDoctor;
            back.Para = param;
            back.Para1 = param1;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        /// <summary>
        /// Parses param as a list of DoctorInstructionModel and returns SetDoctorInfo's result;
        /// invalid JSON is logged and gives false. The out flag is set to true before any work and
        /// stays true whatever the outcome, and param1 has no effect on what is saved.
        /// </summary>
        public static bool SetDoctorMessageServer(string param, string param1, out bool setDoctorMessageResult)
        {
            bool result = false;

            List<DoctorInstructionModel> doctorInfo = new List<DoctorInstructionModel>();
            string json = "true";
            setDoctorMessageResult = true;
            try
            {
                json = param1;
                doctorInfo = JsonConvert.DeserializeObject<List<DoctorInstructionModel>>(param);
                result = SetDoctorInfo(doctorInfo);
                return result;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("SetDoctorInstruction AddDoctorInfo", ex);
                return false;
            }
        }

        /// <summary>
        /// Works like AddDoctorInfo, but the task is queued as UpdeteDoctor.
        /// </summary>
        private void updateDoctorInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param = e.Arguments[0].ToString();
            string param1 = e.Arguments[1].ToString();
            ModThreadBack back = new ModThreadBack() { };
            back.TaskName = ModThreadTaskName.UpdeteDoctor;
            back.Para = param;
            back.Para1 = param1;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        /// <summary>
        /// Performs the same parse-and-save as SetDoctorMessageServer, so an update is a full-list
        /// replace; the out flag is likewise always true.
        /// </summary>
        public static bool SetUpdeteDoctorMessageServer(string param, string param1, out bool setHeaderImgResult)
        {
            List<DoctorInstructionModel> doctorInfo = new List<DoctorInstructionModel>();
            bool result = false;
            string json = "true";
            setHeaderImgResult = true;
            try
            {
                json = param1;
                doctorInfo = JsonConvert.DeserializeObject<List<DoctorInstructionModel>>(param);
                result = SetDoctorInfo(doctorInfo);
                return result;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("SetDoctorInstruction UpdeteDoctorInfo", ex);
                return false;
            }
        }

        /// <summary>
        /// Queues a single argument, the JSON list to be stored, as a DeleteDoctor task.
        /// </summary>
        private void DeleteDoctorInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            string param1 = e.Arguments[0].ToString();
            ModThreadBack back = new ModThreadBack() { };
            back.TaskName = ModThreadTaskName.DeleteDoctor;
            back.Para = param1;
            PublicData.Instance._SystemBackgroundThread.AddTask(back);
        }

        /// <summary>
        /// Deletion is a save of the list the page sends, so removed entries must already be absent
        /// from it; an empty list stores an empty array under the key.
        /// </summary>
        public static bool SetDeleteDoctorInfoServer(string param,  out bool setHeaderImgResult)
        {
            List<DoctorInstructionModel> doctorInfo = new List<DoctorInstructionModel>();
            bool result = false;
            setHeaderImgResult = true;
            try
            {
                doctorInfo = JsonConvert.DeserializeObject<List<DoctorInstructionModel>>(param);
                result = SetDoctorInfo(doctorInfo);
                return result;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("SetDoctorInstruction DeleteDoctorInfo", ex);
                return false;
            }
        }

        /// <summary>
        /// Walks each entry and replaces inline image data with an uploaded server URL, then stores
        /// the whole list as JSON under the doctor guidance key and returns the server's success
        /// flag.
        /// </summary>
        private static bool SetDoctorInfo(List<DoctorInstructionModel> SetDoctorInfoData)
        {
            bool result = false;
            try
            {
                foreach (var dd in SetDoctorInfoData)
                {
                    // Entries without an image skip the upload but are still saved.
                    if (string.IsNullOrWhiteSpace(dd.HeaderImgUrl))
                    {
                        continue;
                    }
                    // A value shorter than four characters throws here, and the catch turns that
                    // into false with nothing saved. Any value not starting with "data" is treated
                    // as an existing URL and kept as is.
                    string prefix = dd.HeaderImgUrl.Substring(0, 4);
                    if (prefix.Equals("data"))
                    {
                        string serverpath = string.Empty;
                        string fileex = "";
                        // Splits the inline value at its last "base64," marker; the two pieces go
                        // to UploadImg as its extension and image-data arguments.
                        int startti = dd.HeaderImgUrl.LastIndexOf("base64,");
                        fileex = dd.HeaderImgUrl.Substring(startti, dd.HeaderImgUrl.Length - startti);
                        dd.HeaderImgUrl = dd.HeaderImgUrl.Substring(0, startti);
                        int pp = dd.HeaderImgUrl.IndexOf(",");
                        string imgbstr = dd.HeaderImgUrl.Substring(pp + 1);
                        bool imgresult = UploadImg(imgbstr, fileex, out serverpath);
                        if (imgresult)
                        {
                            dd.HeaderImgUrl = serverpath;
                        }
                        else
                        {
                            // One failed upload stops the loop and returns false before
                            // SetParameter, so nothing is stored; entries already handled keep
                            // their new server URLs in the caller's list objects.
                            result = false;
                            ErrorLog.AddDebug("UploadImg  result == false "); 
                            return result;
                        }
                    }
                }
                List<SetParameterInfoTypeAndValue> settings = new List<SetParameterInfoTypeAndValue>();
                // Only this one setting is sent, so the promotion key read by
                // InitDoctorInstructionFrmServer is left untouched by the save.
                settings.Add(new SetParameterInfoTypeAndValue()
                {
                    key = Constants.MtFastClietKey_DoctorInstruction,
                    value = JsonConvert.SerializeObject(SetDoctorInfoData)
                });
                SetParameterRquestModel para = new SetParameterRquestModel()
                {
                    siteid = PublicData.Instance.InitData.WebSiteID,
                    settings = settings
                };
                IxreDor.Model.Jsons.SetParameter.SetParaResultModel res = ServiceHelper.SetParameter(para);
                // A false success leaves result false; an exception from the call, or a null
                // reply, goes to the catch and also yields false.
                if (res.success)
                {
                    result = true;
                }
            }
            catch (Exception ex)
            {
                result = false;
                ErrorLog.AddDebug("SetDoctorInstruction SetDoctorInfo", ex);
            }
            return result;
        }

        /// <summary>
        /// Uploads through ServiceHelper and builds a full URL: an imgurl of a/upload/x.png becomes
        /// QuickApp_Server_URL followed by tools/a/upload1/x.png. On any failure serverPath is
        /// empty.
        /// </summary>
        private static bool UploadImg(string imgBase64, string fileex, out string serverPath)
        {
            try
            {
                IxreDor.Model.Jsons.UploadImage.UploadImgResult result = ServiceHelper.UploadImg(fileex, PublicData.Instance.InitData.WebSiteID, imgBase64);
                // Waits half a second after every upload attempt, successful or not, before the
                // reply is checked; a list with three inline images therefore adds 1.5 seconds.
                Thread.Sleep(500);
                if (result.success)
                {
                    result.imgurl = result.imgurl.Replace("/upload/", "/upload1/");
                    serverPath = PublicData.Instance.InitData.QuickApp_Server_URL + "tools/" + result.imgurl;
                    return true;
                }
                else
                {
                    serverPath = "";
                    return false;
                }
            }
            catch (Exception ex)
            {
                serverPath = "";
                ErrorLog.AddDebug("UploadImg", ex);
                return false;
            }
        }
    }
}
