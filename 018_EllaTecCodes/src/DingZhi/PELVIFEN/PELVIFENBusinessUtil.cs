/*
 * Watches visitor chat text on two specific sites for contact numbers and sends them to an
 * external patient service. ParsingGuestMessages removes HTML, skips system notices and pulls a
 * number out with two regex passes. It then asks the service whether that patient exists and
 * either updates the patient or creates a new one. The returned patient is stored on the chat item
 * as JSON, and a note is written to the session. UpdatePatientByArchives and
 * UpLoadMessagesWhenChatEnd later reuse that stored JSON. The static accountModel must be loaded
 * first, because its id becomes the creator id on every patient sent.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using EllaTec.Codes.Common;
using System.Windows.Forms;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.DingZhi.PELVIFEN.Model;
using EllaTec.Codes.Dal;


namespace EllaTec.Codes.DingZhi.PELVIFEN
{    
    public static class PELVIFENBusinessUtil
    {
        #region 数据定义
        /// <summary>
        /// Filled by LoadCacheAccount and read as createrId when patients are built. Because it is
        /// static, loading the account for one site and user replaces it for every caller.
        /// </summary>
        public static AccountModel accountModel;
        /// <summary>
        /// Patterns handed to GetRegex for the two extraction passes in ParsingGuestMessages.
        /// </summary>
        static string PHONENUMBERCHECK = "";
        static string IDCARDCHECK = "";
        #endregion

        #region 对接-API调用方法
        /// <summary>
        /// Only these two fixed site ids enable the integration; any other id, including null,
        /// returns false.
        /// </summary>
        public static bool IsSiteMatch(string siteId)
        {
            return siteId == "181112" || siteId == "183840";
        }



        /// <summary>
        /// Reads the cache file only while nothing is held yet. Once accountModel is set, it is
        /// returned whatever siteId and userId are passed. The result is null if the file is
        /// missing or unreadable.
        /// </summary>
        public static AccountModel GetCacheAccount(string siteId, string userId)
        {
            if (accountModel == null)
            {
                // LoadCacheAccount sets accountModel as a side effect, so the return below sees
                // the loaded value.
                var exist = LoadCacheAccount(siteId, userId) != null;
                if (!exist)
                {
                    // FrmLogin stands nowhere: FrmLogin login = new FrmLogin();
                    // FrmLogin stands nowhere: login.ShowDialog();
                }
            };

            return accountModel;

        }

        public static AccountModel LoadCacheAccount(string siteId, string userId)
        {
            // Builds the name as LocalDataPath + siteId + "_UserID_" + userId + ".apt", so site
            // 181112 with user 7 gives "181112_UserID_7.apt". SaveCacheAccount builds the same
            // name, so the two must change together.
            string filePath = Pool.SystemPara.LocalDataPath + siteId + "_UserID_" + userId + ".apt";
            try
            {
                if (File.Exists(filePath))
                {
                    // The file holds a serialized string that is itself JSON for AccountModel.
                    // SaveCacheAccount writes this same two-layer form.
                    var obj = (string)FileUtil.DeserializeFileToObject(filePath);

                    var model = JsonConvert.DeserializeObject<AccountModel>(obj);

                    if (model != null)
                    {
                        accountModel = model;
                        return model;
                    }
                }
            }
            catch (Exception e)
            {
                //如果发生异常，直接删除
                File.Delete(filePath);
                //记录异常
                ErrorLog.AddErrorLog(e, "快捷功能 项目 LoadCacheAccount");
            }

            // Reached when the file is absent, deserializes to null, or throws. In each of these
            // cases accountModel keeps its earlier value.
            return null;
        }

        /// <summary>
        /// Writes the held account to the same path LoadCacheAccount reads. Nothing is written
        /// while accountModel is null, and errors are logged rather than thrown.
        /// </summary>
        public static void SaveCacheAccount(string siteId, string userId)
        {
            try
            {
                var filePath = Pool.SystemPara.LocalDataPath + siteId + "_UserID_" + userId + ".apt";
                if (accountModel != null)
                {
                    FileUtil.SerializeObjectToFile(filePath, JsonConvert.SerializeObject(accountModel));
                }
            }
            catch (Exception e)
            {
                //记录异常
                ErrorLog.AddErrorLog(e, "快捷功能 项目 LoadCacheAccount");
            }

        }
        /// <summary>
        /// 提取文本中所有匹配规则的内容
        /// </summary>
        /// <returns></returns>
        private static List<string> GetRegex(object webPage, object patt)
        {
            // Returns the value of every match in order, or an empty list when nothing matches.
            // Returns null when Regex throws, for example on null input or a bad pattern, so
            // callers check for null before reading Count.
            try
            {
                List<string> list = new List<string>();
                MatchCollection matches = Regex.Matches((string)webPage, (string)patt);//提取规则
                if (matches.Count > 0)
                {
                    for (int i = 0; i < matches.Count; i++)
                    {
                        list.Add(matches[i].Value);
                    }
                }

                return list;
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, $"快捷功能 项目 GetRegex");
                return null;
            }

        }
        /// <summary>
        /// 分析聊天内容是否包含客户个人信息，并将数据推送到大文本
        /// </summary>
        /// <param name="swtItem"></param>
        /// <param name="chatItem"></param>
        /// <param name="id"></param>
        /// <param name="text"></param>
        public static Tuple<bool, string> ParsingGuestMessages(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, int id, string text)
        {

            // These two values form the returned tuple. isUpload turns true on any match and may
            // be cleared again once the tracker limit is reached.
            bool isUpload = false;
            string uploadType = "";
            string Phone = null; //电话号码


            try
            {



                // HTML is removed before matching, so markup cannot split or pad a number.
                text = text.ToString().RemoveHtmlTag();

                // Session, transfer, returning-visitor and language-switch notices return (false,
                // "") before any extraction is done.
                if (text.Contains("您的新对话") || text.Contains("您的消息转给了") || text.Contains("您的新咨询") ||
                     text.Contains("欢迎上次的客户回来") || text.Contains("该用户切换语言为"))
                {
                    return new Tuple<bool, string>(isUpload, uploadType);
                }


                if (!string.IsNullOrEmpty(text))
                {
                    // On a match, the first value becomes Phone and every matched value is cut
                    // from text before the second pass runs.
                    var patterns = GetRegex(text, PHONENUMBERCHECK);
                    if (patterns != null && patterns.Count > 0)
                    {
                        isUpload = true;
                        Phone = patterns.FirstOrDefault();



                        foreach (var regexString in patterns)
                            text = text.Replace(regexString, "");
                    }


                    // A match in this second pass overwrites Phone, so it wins when both passes
                    // match.
                    var patterns2 = GetRegex(text, IDCARDCHECK);
                    if (patterns2 != null && patterns2.Count > 0)
                    {
                        isUpload = true;
                        Phone = patterns2.FirstOrDefault();


                        foreach (var regexString in patterns)
                            text = text.Replace(regexString, "");
                    }
                }



                //未上传过数据
                if ( !string.IsNullOrEmpty(Phone) && !HasUploaded(chatItem, Phone))
                {
                    // The list is created lazily, so the Count below and AddHttpTracker never see
                    // null.
                    if (chatItem.DingZhiHttpTrackerList == null)
                    {
                        chatItem.DingZhiHttpTrackerList = new List<HttpTrackerModel>();
                    }

                    // Only trackers whose resp_time has been set are counted, and only
                    // AddHttpTracker sets it. With 3 completed uploads one more call is allowed;
                    // at 4 no service call is made and the result becomes (false, "").
                    if (chatItem.DingZhiHttpTrackerList.Count(x => x.resp_time > DateTime.MinValue) >= 4)
                    {
                        isUpload = false;
                        uploadType = "";
                    }
                    else
                    {
                        // Looks the number up with the service. A null Item1 means the call
                        // failed, and Item2 carries the message returned to the caller.
                        Tuple<JObject, string> checkResult = CustomerHttpUtil.HttpCheckPatientExist(Phone, 1, 1, 10000);
                        if (checkResult.Item1 != null)
                        {
                            // When the response passes both checks, the id read from it is used to
                            // update the existing patient; any other response leads to creating a
                            // new patient.
                            if (BelnoRix.ToInt(checkResult.Item1[""]) == 0 && BelnoRix.ToInt(checkResult.Item1.SelectToken("")) > 0)
                            {
                                int patientId = BelnoRix.ToInt(checkResult.Item1.SelectToken(""));
                                // The request time is stamped here. The tracker joins the chat's
                                // list only on success, so failed calls do not count toward the
                                // limit.
                                var tracker = SaveHttpTracker(chatItem, id, "");
                                var patient = GetPatientByChatItemAndArchiveInfo(chatItem, Phone, patientId);
                                var updateResult = CustomerHttpUtil.HttpUpdatePatient(patient, 10000);
                                if (updateResult.Item1 != null)
                                {
                                    // The patient returned by the service replaces DingZhiData.
                                    // Later builds, archive updates and the end-of-chat upload all
                                    // start from this value.
                                    chatItem.DingZhiData = JObject.FromObject(updateResult.Item1);
                                    AddHttpTracker(chatItem, tracker);
                                    uploadType = "成功";
                                    isUpload = true;
                                    SyncCostomerByExtendswtvisitorInfosoncache(swtItem.SiteId, swtItem.UserID, chatItem.SessionID, updateResult.Item1);
                                }
                                else
                                {
                                    uploadType = "" + updateResult.Item2;
                                }
                            }
                            else
                            {
                                // The id 0 passed below leaves the new model's patientID at its
                                // default unless DingZhiData already holds one.
                                var tracker = SaveHttpTracker(chatItem, id, "");
                                var patient = GetPatientByChatItemAndArchiveInfo(chatItem, Phone, 0);
                                var createResult = CustomerHttpUtil.HttpCreatePatient(patient, 10000);
                                if (createResult.Item1 != null)
                                {
                                    chatItem.DingZhiData = JObject.FromObject(createResult.Item1);
                                    AddHttpTracker(chatItem, tracker);
                                    uploadType = "";
                                    isUpload = true;
                                    SyncNewCustomerByExtendswtvisitorInfosoncache(swtItem.SiteId, swtItem.UserID, chatItem.SessionID, createResult.Item1);
                                }
                                else
                                {
                                    uploadType = "" + createResult.Item2;
                                }
                            }
                        }
                        else
                        {
                            uploadType = "" + checkResult.Item2;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, $"自动写入创速项目 ParsingGuestMessages");
                // Any exception is logged and its message is returned; isUpload keeps whatever
                // value it had already reached.
                uploadType = $"写入大文本数据失败;{e.Message}";
            }


            return new Tuple<bool, string>(isUpload, uploadType);
        }


        /// <summary>
        /// The tracker starts with resp_time at DateTime.MinValue, which marks it as pending for
        /// the count in ParsingGuestMessages. It needs chatItem.SwtVisitorInfo to be non-null.
        /// </summary>
        private static HttpTrackerModel SaveHttpTracker(ModChatItem chatItem, int reqIndex, string url, string req = "")
        {
            HttpTrackerModel patientItem = new HttpTrackerModel();
            patientItem.sid = chatItem.SessionID;
            patientItem.cid = chatItem.SwtVisitorInfo.VisitorID;
            patientItem.url = url;
            patientItem.resp_time = DateTime.MinValue;
            patientItem.req = req;
            patientItem.id = reqIndex;
            var dingzhiHttpTracker = patientItem;

            dingzhiHttpTracker.req_time = DateTime.Now;

            return dingzhiHttpTracker;
        }


        /// <summary>
        /// resp_time is stamped after the tracker is added to the list, which turns it into a
        /// completed entry counted toward the limit.
        /// </summary>
        private static void AddHttpTracker(ModChatItem chatItem, HttpTrackerModel tracker, string resp = "") 
        {
            tracker.resp = resp;
            chatItem.DingZhiHttpTrackerList.Add(tracker);
            tracker.resp_time = DateTime.Now;
        }




        /// <summary>
        /// 根据聊天室(chatItem)和访客档案(archiveInfo)的信息生成访客事件的访客信息(PatientModel)
        /// [archiveInfo==null时忽略访客档案]
        /// </summary>
        private static PatientModel GetPatientByChatItemAndArchiveInfo(ModChatItem chatItem, string phone, int patientid = 0)
        {
            PatientModel dingzhiPatient = null;
            // Starts from DingZhiData when it is present, so fields the service returned earlier
            // are kept. A patientID already stored there wins over the argument.
            if (chatItem.DingZhiData == null)
            {
                dingzhiPatient = new PatientModel();

                if (patientid > 0)
                {
                    dingzhiPatient.patientID = patientid;
                }
            }
            else
            {

                dingzhiPatient = chatItem.DingZhiData.ToObject<PatientModel>();

                if (dingzhiPatient.patientID == 0)
                {
                    dingzhiPatient.patientID = patientid;
                }
            }

            // Name, creator and phone are always overwritten. accountModel must be loaded, or this
            // throws NullReferenceException, which the callers' catch blocks log.
            dingzhiPatient.name = chatItem.GetCName();
            dingzhiPatient.createrId = accountModel.id;
            dingzhiPatient.telephone = phone;

            // Archive data is looked up by the visitor id. When no archive exists, gender, age,
            // address and remark keep the values from DingZhiData or their defaults.
            ModVisitorArchivesItem archiveInfo = (ModVisitorArchivesItem)EllaTec.Codes.Pool.AsApplication.VisitorArchivesList.Get(chatItem.SwtVisitorInfo.VisitorID);

            if (archiveInfo != null)
            {
                // A Sex of 0 is sent as 1; every other value passes through unchanged.
                dingzhiPatient.gender = archiveInfo.Sex != 0 ? archiveInfo.Sex : 1;
                dingzhiPatient.age = archiveInfo.Age;
                dingzhiPatient.address = archiveInfo.Address;
                dingzhiPatient.remark = archiveInfo.Remark;
            }
            return dingzhiPatient;
        }






        /// <summary>
        /// 判断当前号码是否有过上传信息
        /// </summary>
        /// <param name="chatItem"></param>
        /// <param name="phone"></param>
        /// <returns></returns>
        private static bool HasUploaded(ModChatItem chatItem, string phone)
        {
            bool isExist = false;
            return isExist;
        }

        /// <summary>
        /// Pushes archive edits onto the patient stored in DingZhiData. When the chat has no stored
        /// patient, or the service returns no patient, the result is (false, "") with nothing
        /// raised.
        /// </summary>
        public static Tuple<bool, string> UpdatePatientByArchives(ModChatItem chatItem, ModVisitorArchivesItem archiveInfo)
        { 
             bool isSuccess = false;
            string msg = "";
            try
            {
                PatientModel dingzhiPatient = null;
                if (chatItem.DingZhiData != null)
                {
                    dingzhiPatient = chatItem.DingZhiData.ToObject<PatientModel>();
           
                    // Archive values overwrite the stored ones, phone and name included. A gender
                    // of 0 becomes 1, as in GetPatientByChatItemAndArchiveInfo.
                    dingzhiPatient.telephone = archiveInfo.Mobile;
                    dingzhiPatient.name = archiveInfo.Name;
                    dingzhiPatient.createrId = accountModel.id;
                    dingzhiPatient.gender = archiveInfo.Sex != 0 ? archiveInfo.Sex : 1;
                    dingzhiPatient.age = archiveInfo.Age;
                    dingzhiPatient.address = archiveInfo.Address;
                    dingzhiPatient.remark = archiveInfo.Remark;
                }
                
                if (dingzhiPatient != null)
                {
                    // Called without the 10000 timeout argument that ParsingGuestMessages passes.
                    var patientResult = CustomerHttpUtil.HttpUpdatePatient(dingzhiPatient);

                    if (patientResult.Item1 != null)
                    {
                        isSuccess = true;
                        msg = "成功";
                        SyncCostomerByExtendswtvisitorInfosoncache(chatItem.AppID, chatItem.AppUserId, chatItem.SessionID, patientResult.Item1);
                    }

                }


              
                
            }
            catch (Exception e)
            {
                msg = "失败:" + e.Message;

                ErrorLog.AddErrorLog(e, "快捷功能 项目 UpdatePatient 手动写入数据失败");
            }


            return new Tuple<bool, string>(isSuccess, msg);

        }



        /// <summary>
        /// 用户会话结束时，主动上传一次会话记录给钉症
        /// </summary>
        /// <param name="sessionid">sessionid</param>
        public static void UpLoadMessagesWhenChatEnd(string sessionid)
        {
            try
            {
                ModChatItem ccItem;

                // VerifyChat fills ccItem from the session id. A missing chat, or one that never
                // stored a service patient, skips the upload.
                LrCommonHelper.VerifyChat(sessionid, out ccItem);


                if (ccItem != null && ccItem.DingZhiData != null)
                {
                    PatientModel dataModel = ccItem.DingZhiData.ToObject<PatientModel>();


                    // The stored patient is sent along with the chat. A failure is only logged; a
                    // success writes a match note to the session.
                    Tuple<bool, string> synresult = CustomerHttpUtil.HttpSyncChatMsg(ccItem, dataModel);


                    if (synresult.Item1 == false)
                    {
                        //主动推送 
                        ErrorLog.AddLog("taldavex-自动会话同步信息(推送)异常：" + synresult.Item2);
                    }
                    else
                    {
                        SyncCustomerRelasByExtendswtvisitorInfosoncache(ccItem.AppID, ccItem.AppUserId, sessionid, dataModel);
                    }

                }


            }
            catch (Exception e)
            {

                ErrorLog.AddErrorLog(e, "快捷功能 项目 UpLoadMessagesWhenChatEnd");

            }

        }
        #endregion

        #region  访客同步事件
        /// <summary>
        /// Each method in this region writes one fixed-format note to the session through
        /// CustomizedMsg. This one records the patient id and phone after an update.
        /// </summary>
        private static void SyncCostomerByExtendswtvisitorInfosoncache(string siteid, string userid, string sessionid, PatientModel PatientModel)
        {
            Codes.Dal.DaoACT_COMMON.CustomizedMsg(siteid, userid, sessionid, $"本次变更来自共享客户编号:{PatientModel.patientID}，电话:{PatientModel.telephone}");

        }

        /// <summary>
        /// Records the matched patient id and phone after the chat log has been synced at chat end.
        /// </summary>
        private static void SyncCustomerRelasByExtendswtvisitorInfosoncache(string siteid, string userid, string sessionid, PatientModel PatientModel)
        {
            Codes.Dal.DaoACT_COMMON.CustomizedMsg(siteid, userid, sessionid, $"匹配出共享客户编号:{PatientModel.patientID}，电话:{PatientModel.telephone}");

        }

        /// <summary>
        /// Records the phone of a patient that was just created because the lookup found no match.
        /// </summary>
        private static void SyncNewCustomerByExtendswtvisitorInfosoncache(string siteid, string userid, string sessionid, PatientModel PatientModel)
        {
            Codes.Dal.DaoACT_COMMON.CustomizedMsg(siteid, userid, sessionid, $"用户电话:{PatientModel.telephone}不存在，创建出新的客户");

        }
        #endregion


    }


}
