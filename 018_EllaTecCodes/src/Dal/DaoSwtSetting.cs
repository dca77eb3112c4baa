/*
 * Loads and saves per-site and per-user settings as JSON text in local files under
 * SystemPara.LocalDataPath. A site-level dtdz.json holds login data, and a per-user banban.lrc2
 * holds the chat-list, reminder and contact-prompt options. Saving starts from
 * GetLoginSetting(siteid, true), so the user file also carries the login fields with the password
 * in its stored form, and then adds every option key. Loading reads the user file back into
 * swtItem.SwtSettingInfo, writes the current in-memory values instead when no file exists, and
 * pushes the loaded result to SwtTaskList. Each public method catches and logs its own exceptions,
 * so callers get a partial or empty result rather than an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using Newtonsoft.Json;
namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// Has only static methods and no fields, so all state lives in the files and in the shared
    /// SystemPara values that these methods read and write.
    /// </summary>
    public class DaoSwtSetting
    {
        /// <summary>
        /// 读取本地保存的站点用户配置,加载到内存
        /// </summary>
        /// <param name="swtItem"></param>
        public static void LoadSiteidUserSets(ModSwtPoolSyncItem swtItem)
        {
            try
            {
                // A null item is ignored: nothing is read, written or pushed to the task list.
                if (swtItem == null)
                {
                    return;
                }
                // The path must match the one SaveSiteidUserSets builds. UserID is lower-cased, so
                // site s1 with user Tom or TOM resolves to LocalDataPath + s1/tom/banban.lrc2 in
                // both cases. A null UserID throws here, and the catch at the end logs it.
                string whereDir = EllaTec.Codes.Pool.SystemPara.LocalDataPath + swtItem.SiteId + "/" + swtItem.UserID.ToLower();
                string filepath = whereDir + "/banban.lrc2";
                bool isExists = File.Exists(filepath);
                // On a first run for this user, the current in-memory values are written out so
                // later loads find a file. The early return skips UpdateUserSetInfo, so
                // subscriptions are not refreshed on this path.
                if (!isExists)
                {
                    //没有配置文件时按当前设置生成
                    SaveSiteidUserSets(swtItem, false);
                    return;
                }
                //读历史配置
                string content = FileUtil.DeserializeFileToObject(filepath) as string;
                JObject setobj = BelnoRix.ToJObject(content, false);
                // If the content does not parse to an object, swtItem is left as it was and the
                // task-list update is skipped.
                if (setobj == null)
                {
                    return;
                }
                CustomLog.AddDevLog(CustomLog.LogChannel.商务通参数设置, "加载用户配置文件：" + filepath);
                // The log copy is a deep clone, so removing the password fields changes only what
                // is logged and not setobj, which the rest of the method reads. These fields are
                // in this file because SaveSiteidUserSets starts from the login data.
                JObject logobj = (JObject)setobj.DeepClone();
                logobj.Remove("FileRoot");
                logobj.Remove("AccountHistoryPWD1");
                CustomLog.AddDevLog(CustomLog.LogChannel.商务通参数设置, logobj.ToString(Formatting.Indented));

                // Only a non-empty value replaces ChatlistNode_Show. Otherwise the list keeps
                // whatever it held before the load.
                string chatliststr = BelnoRix.ToObjectString(setobj["chatlist"]);
                if (!string.IsNullOrEmpty(chatliststr))
                {
                    swtItem.ChatlistNode_Show = chatliststr.Split(new char[] { '|' }).ToList();
                }
                // Language is read unconditionally, so a missing key overwrites Lng with whatever
                // the helper returns for it.
                swtItem.Lng = BelnoRix.ToObjectString(setobj["Language"]);
                // These older keys take whatever BelnoRix gives for a missing key. Unlike the
                // robot and contact keys below, they get no explicit default.
                swtItem.SwtSettingInfo.Remind_GuestMsg_AutoOpen = BelnoRix.ToBool(setobj["Remind_GuestMsg_AutoOpen"]);
                swtItem.SwtSettingInfo.Remind_GuestMsg_PlaySound = BelnoRix.ToBool(setobj["Remind_GuestMsg_PlaySound"]);
                swtItem.SwtSettingInfo.Remind_GuestMsg_Robot_PlaySound = BelnoRix.ToBool(setobj["Remind_GuestMsg_Robot_PlaySound"]);
                swtItem.SwtSettingInfo.Remind_GuestMsg_ShowBalloon = BelnoRix.ToBool(setobj["Remind_GuestMsg_ShowBalloon"]);
                swtItem.SwtSettingInfo.Remind_GuestMsg_Sound = BelnoRix.ToObjectString(setobj["Remind_GuestMsg_Sound"]);
                swtItem.SwtSettingInfo.Remind_IsSHow_Tip = BelnoRix.ToBool(setobj["Remind_IsSHow_Tip"]);
                swtItem.SwtSettingInfo.Remind_NewChat_AutoOpen = BelnoRix.ToBool(setobj["Remind_NewChat_AutoOpen"]);
                swtItem.SwtSettingInfo.Remind_NewChat_PlaySound = BelnoRix.ToBool(setobj["Remind_NewChat_PlaySound"]);
                swtItem.SwtSettingInfo.Remind_NewChat_ShowBalloon = BelnoRix.ToBool(setobj["Remind_NewChat_ShowBalloon"]);
                swtItem.SwtSettingInfo.Remind_NewChat_Sound = BelnoRix.ToObjectString(setobj["Remind_NewChat_Sound"]);
                swtItem.SwtSettingInfo.Remind_NewVisitor_AutoOpen = BelnoRix.ToBool(setobj["Remind_NewVisitor_AutoOpen"]);
                swtItem.SwtSettingInfo.Remind_NewVisitor_PlaySound = BelnoRix.ToBool(setobj["Remind_NewVisitor_PlaySound"]);
                swtItem.SwtSettingInfo.Remind_NewVisitor_ShowBalloon = BelnoRix.ToBool(setobj["Remind_NewVisitor_ShowBalloon"]);
                swtItem.SwtSettingInfo.Remind_NewVisitor_Sound = BelnoRix.ToObjectString(setobj["Remind_NewVisitor_Sound"]);
                swtItem.SwtSettingInfo.Remind_ShowBalloon_Tip_Timeout = BelnoRix.ToInt(setobj["Remind_ShowBalloon_Tip_Timeout"]);
                swtItem.SwtSettingInfo.Remind_Transfer_AutoOpen = BelnoRix.ToBool(setobj["Remind_Transfer_AutoOpen"]);
                swtItem.SwtSettingInfo.Remind_Transfer_PlaySound = BelnoRix.ToBool(setobj["Remind_Transfer_PlaySound"]);
                swtItem.SwtSettingInfo.Remind_Transfer_ShowBalloon = BelnoRix.ToBool(setobj["Remind_Transfer_ShowBalloon"]);
                swtItem.SwtSettingInfo.Remind_Transfer_Sound = BelnoRix.ToObjectString(setobj["Remind_Transfer_Sound"]);
                swtItem.SwtSettingInfo.HistoryChatType_JiaoHaoOperator = BelnoRix.ToInt(setobj["HistoryChatType_JiaoHaoOperator"]);
                swtItem.SwtSettingInfo.HistoryChatType_JiaoHaoVisitor = BelnoRix.ToInt(setobj["HistoryChatType_JiaoHaoVisitor"]);
                swtItem.SwtSettingInfo.HistoryChatType_JiJiaOperator = BelnoRix.ToInt(setobj["HistoryChatType_JiJiaOperator"]);
                swtItem.SwtSettingInfo.HistoryChatType_JiJiaVisitor = BelnoRix.ToInt(setobj["HistoryChatType_JiJiaVisitor"]);
                swtItem.SwtSettingInfo.HistoryChatType_YiBanOperator = BelnoRix.ToInt(setobj["HistoryChatType_YiBanOperator"]);
                swtItem.SwtSettingInfo.HistoryChatType_YiBanVisitor = BelnoRix.ToInt(setobj["HistoryChatType_YiBanVisitor"]);
                swtItem.SwtSettingInfo.Remind_NewVisitor_BarFlash = BelnoRix.ToBool(setobj["Remind_NewVisitor_BarFlash"]);
                swtItem.SwtSettingInfo.Remind_Transfer_BarFlash = BelnoRix.ToBool(setobj["Remind_Transfer_BarFlash"]);
                swtItem.SwtSettingInfo.Remind_NewChat_BarFlash = BelnoRix.ToBool(setobj["Remind_NewChat_BarFlash"]);
                swtItem.SwtSettingInfo.Remind_GuestMsg_BarFlash = BelnoRix.ToBool(setobj["Remind_GuestMsg_BarFlash"]);
                swtItem.SwtSettingInfo.Remind_NewVisitor_NotifyIconFlash = BelnoRix.ToBool(setobj["Remind_NewVisitor_NotifyIconFlash"]);
                swtItem.SwtSettingInfo.Remind_Transfer_NotifyIconFlash = BelnoRix.ToBool(setobj["Remind_Transfer_NotifyIconFlash"]);
                swtItem.SwtSettingInfo.Remind_NewChat_NotifyIconFlash = BelnoRix.ToBool(setobj["Remind_NewChat_NotifyIconFlash"]);
                swtItem.SwtSettingInfo.Remind_GuestMsg_NotifyIconFlash = BelnoRix.ToBool(setobj["Remind_GuestMsg_NotifyIconFlash"]);

                //机器人提示,没有配置时默认开启
                if (!setobj.ContainsKey("Remind_NewRobotChat_ShowBalloon"))
                {
                    swtItem.SwtSettingInfo.Remind_NewRobotChat_ShowBalloon = true;
                }
                else
                {
                    swtItem.SwtSettingInfo.Remind_NewRobotChat_ShowBalloon = BelnoRix.ToBool(setobj["Remind_NewRobotChat_ShowBalloon"]);
                }
                // This key ends with a trailing space, and SaveSiteidUserSets writes it with the
                // same spelling. The two must stay identical, or the saved value is never found
                // and the default true applies on every load.
                if (!setobj.ContainsKey("Remind_NewRobotChat_PlaySound "))
                {
                    swtItem.SwtSettingInfo.Remind_NewRobotChat_PlaySound = true;
                }
                else
                {
                    swtItem.SwtSettingInfo.Remind_NewRobotChat_PlaySound = BelnoRix.ToBool(setobj["Remind_NewRobotChat_PlaySound "]);
                }
                // The sound keys test the helper's string result rather than key presence, so an
                // empty stored value is also replaced. Here the robot sound falls back to
                // robot.wav.
                if (BelnoRix.ToObjectString(setobj["Remind_NewRobotChat_Sound"]) == "")
                {
                    swtItem.SwtSettingInfo.Remind_NewRobotChat_Sound = "robot.wav";
                }
                else
                {
                    swtItem.SwtSettingInfo.Remind_NewRobotChat_Sound = BelnoRix.ToObjectString(setobj["Remind_NewRobotChat_Sound"]);
                }
                // This relies on Remind_NewChat_Sound having been assigned earlier in this method.
                // If this block moved above that assignment, it would copy the previous in-memory
                // value instead of the one from the file.
                if (BelnoRix.ToObjectString(setobj["Remind_NewRobotToMeChat_Sound"]) == "")
                {
                    swtItem.SwtSettingInfo.Remind_NewRobotToMeChat_Sound = swtItem.SwtSettingInfo.Remind_NewChat_Sound;
                }
                else
                {
                    swtItem.SwtSettingInfo.Remind_NewRobotToMeChat_Sound = BelnoRix.ToObjectString(setobj["Remind_NewRobotToMeChat_Sound"]);
                }
                if (!setobj.ContainsKey("Remind_NewRobotChat_NotifyIconFlash"))
                {
                    swtItem.SwtSettingInfo.Remind_NewRobotChat_NotifyIconFlash = true;
                }
                else
                {
                    swtItem.SwtSettingInfo.Remind_NewRobotChat_NotifyIconFlash = BelnoRix.ToBool(setobj["Remind_NewRobotChat_NotifyIconFlash"]);
                }
                if (!setobj.ContainsKey("Remind_NewRobotChat_BarFlash"))
                {
                    swtItem.SwtSettingInfo.Remind_NewRobotChat_BarFlash = true;
                }
                else
                {
                    swtItem.SwtSettingInfo.Remind_NewRobotChat_BarFlash = BelnoRix.ToBool(setobj["Remind_NewRobotChat_BarFlash"]);
                }
                // Unlike the robot sound keys above, this sound has no fallback and takes the
                // helper's result as it is.
                swtItem.SwtSettingInfo.Remind_CopyWxSound = BelnoRix.ToObjectString(setobj["Remind_CopyWxSound"]);
                // A file without this key shows the lost-connection warning.
                if (!setobj.ContainsKey("Remind_LostConnection_ShowWarning"))
                {
                    swtItem.SwtSettingInfo.Remind_LostConnection_ShowWarning = true;
                }
                else
                {
                    swtItem.SwtSettingInfo.Remind_LostConnection_ShowWarning = BelnoRix.ToBool(setobj["Remind_LostConnection_ShowWarning"]);
                }

                //联系方式独立配置
                if (!setobj.ContainsKey("guestmsg_contact_AutoOpen"))
                {
                    // In this contact block a missing key defaults to true for auto-open, mail,
                    // phone, play-sound and balloon. It defaults to false for qq, weixin and the
                    // three robot flags, and to an empty string for the two sound names.
                    swtItem.SwtSettingInfo.guestmsg_contact_AutoOpen = true;
                }
                else
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_AutoOpen = BelnoRix.ToBool(setobj["guestmsg_contact_AutoOpen"]);
                }
                if (!setobj.ContainsKey("guestmsg_contact_check_mail"))
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_check_mail = true;
                }
                else
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_check_mail = BelnoRix.ToBool(setobj["guestmsg_contact_check_mail"]);
                }
                if (!setobj.ContainsKey("guestmsg_contact_check_phone"))
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_check_phone = true;
                }
                else
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_check_phone = BelnoRix.ToBool(setobj["guestmsg_contact_check_phone"]);
                }
                if (!setobj.ContainsKey("guestmsg_contact_check_qq"))
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_check_qq = false;
                }
                else
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_check_qq = BelnoRix.ToBool(setobj["guestmsg_contact_check_qq"]);
                }
                if (!setobj.ContainsKey("guestmsg_contact_check_weixin"))
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_check_weixin = false;
                }
                else
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_check_weixin = BelnoRix.ToBool(setobj["guestmsg_contact_check_weixin"]);
                }
                if (!setobj.ContainsKey("guestmsg_contact_PlaySound"))
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_PlaySound = true;
                }
                else
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_PlaySound = BelnoRix.ToBool(setobj["guestmsg_contact_PlaySound"]);
                }
                if (!setobj.ContainsKey("guestmsg_contact_robot_AutoOpen"))
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_robot_AutoOpen = false;
                }
                else
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_robot_AutoOpen = BelnoRix.ToBool(setobj["guestmsg_contact_robot_AutoOpen"]);
                }
                if (!setobj.ContainsKey("guestmsg_contact_robot_PlaySound"))
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_robot_PlaySound = false;
                }
                else
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_robot_PlaySound = BelnoRix.ToBool(setobj["guestmsg_contact_robot_PlaySound"]);
                }
                if (!setobj.ContainsKey("guestmsg_contact_robot_ShowBalloon"))
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_robot_ShowBalloon = false;
                }
                else
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_robot_ShowBalloon = BelnoRix.ToBool(setobj["guestmsg_contact_robot_ShowBalloon"]);
                }
                if (!setobj.ContainsKey("guestmsg_contact_robot_Sound"))
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_robot_Sound = string.Empty;
                }
                else
                {
                    // JToken.ToString is used here, not BelnoRix. A present null or non-string
                    // value is turned to text by Json.NET rather than by the helper.
                    swtItem.SwtSettingInfo.guestmsg_contact_robot_Sound = setobj["guestmsg_contact_robot_Sound"].ToString();
                }
                if (!setobj.ContainsKey("guestmsg_contact_ShowBalloon"))
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_ShowBalloon = true;
                }
                else
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_ShowBalloon = BelnoRix.ToBool(setobj["guestmsg_contact_ShowBalloon"]);
                }
                if (!setobj.ContainsKey("guestmsg_contact_Sound"))
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_Sound = string.Empty;
                }
                else
                {
                    swtItem.SwtSettingInfo.guestmsg_contact_Sound = setobj["guestmsg_contact_Sound"].ToString();
                }

                //更新此站点的所有订阅
                EllaTec.Codes.Pool.AsApplication.SwtTaskList.UpdateUserSetInfo(swtItem);
            }
            catch (Exception ex)
            {
                // Any exception in the steps above is logged and swallowed. Fields assigned before
                // it keep their new values, while later fields and the task-list update are
                // skipped.
                ErrorLog.AddErrorLog(ex, "登录加载历史账户出错");
            }
        }

        /// <summary>
        /// 获取本地保存的登录配置信息(定制站点)
        /// </summary>
        /// <returns></returns>
        public static JObject GetLoginSettingDRAVONIA(string siteid, bool issave = false)
        {
            // The result is built fresh. It is empty when the file is missing or does not parse,
            // and may be partial if a later step throws.
            JObject jo = new JObject();
            try
            {
                // There is one login file per site, not per user, unlike banban.lrc2.
                string filepath = EllaTec.Codes.Pool.SystemPara.LocalDataPath + siteid + "/dtdz.json";
                bool isExists = File.Exists(filepath);
                // Unlike GetLoginSetting, a missing file leaves SystemPara.LoginAccountDynamicPwd
                // unchanged.
                if (!isExists)
                {
                    return jo;
                }
                string content = FileUtil.DeserializeFileToObject(filepath) as string;
                JObject setobj = BelnoRix.ToJObject(content, false);
                if (object.Equals(setobj, null))
                {
                    return jo;
                }
                jo.Add("AccountUserName1", BelnoRix.ToObjectString(setobj["AccountUserName1"]));
                // For a matching site the stored password is always decrypted with LrPoint and
                // published to SystemPara, whatever the values of issave, the ke marker or an
                // empty FileRoot. Other sites go through the same chain of branches as
                // GetLoginSetting.
                if (EllaTec.Codes.DingZhi.DRAVONIA.DRAVONIABusinessUtil.IsSiteMatch(siteid))
                {
                    // The key is a fixed prefix followed by the site id without its first three
                    // characters; site id ABC123 gives the suffix 123. A site id shorter than
                    // three characters makes Remove throw, and the catch then returns only
                    // AccountUserName1.
                    EllaTec.Codes.Pool.SystemPara.LoginAccountDynamicPwd = LrPoint.DeString(BelnoRix.ToObjectString(setobj["FileRoot"]), "希" + siteid.Remove(0, 3), EnumLrPointKey.CurrentSystemKey);
                    jo.Add("FileRoot", EllaTec.Codes.Pool.SystemPara.LoginAccountDynamicPwd);
                }
                else if (issave)
                {
                    // With issave, the stored text is returned unchanged so that a later write can
                    // put it back as it was.
                    jo.Add("FileRoot", BelnoRix.ToObjectString(setobj["FileRoot"]));
                }
                else if (string.IsNullOrEmpty(BelnoRix.ToObjectString(setobj["FileRoot"])))
                {
                    // An empty stored password is returned as empty without touching SystemPara.
                    jo.Add("FileRoot", "");
                }
                else if (setobj.ContainsKey("ke"))
                {
                    // The ke key, which SaveSiteidUserSets writes, marks the current single-layer
                    // format.
                    EllaTec.Codes.Pool.SystemPara.LoginAccountDynamicPwd = LrPoint.DeString(BelnoRix.ToObjectString(setobj["FileRoot"]), "希" + siteid.Remove(0, 3), EnumLrPointKey.CurrentSystemKey);
                    jo.Add("FileRoot", EllaTec.Codes.Pool.SystemPara.LoginAccountDynamicPwd);
                }
                else
                {
                    //旧版格式的密码
                    jo.Add("FileRoot", EllaTec.Codes.Common.SwtHost.LREncrypt.Decrypt(LrPoint.DeString(BelnoRix.ToObjectString(setobj["FileRoot"]), "希" + siteid.Remove(0, 3), EnumLrPointKey.CurrentSystemKey), siteid.Remove(0, 3)));
                }
                // The file key AccountDynamicStatus1 is returned under the name
                // AccountDynamicStatus.
                jo.Add("AccountDynamicStatus", BelnoRix.ToInt(setobj["AccountDynamicStatus1"]));
                jo.Add("isSavePwd", BelnoRix.ToBool(setobj["isSavePwd"]));
                jo.Add("isAutoLogin", BelnoRix.ToBool(setobj["isAutoLogin"]));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetLoginSetting保存出现异常");
            }
            return jo;
        }

        /// <summary>
        /// 获取本地保存的登录配置信息
        /// </summary>
        /// <returns></returns>
        public static JObject GetLoginSetting(string siteid, bool issave = false)
        {
            JObject jo = new JObject();
            try
            {
                string filepath = EllaTec.Codes.Pool.SystemPara.LocalDataPath + siteid + "/dtdz.json";
                bool isExists = File.Exists(filepath);
                if (!isExists)
                {
                    // A missing file clears the shared dynamic password. A file that fails to
                    // parse returns below without clearing it.
                    EllaTec.Codes.Pool.SystemPara.LoginAccountDynamicPwd = string.Empty;
                    return jo;
                }
                string content = FileUtil.DeserializeFileToObject(filepath) as string;
                JObject setobj = BelnoRix.ToJObject(content, false);
                if (object.Equals(setobj, null))
                {
                    return jo;
                }
                jo.Add("AccountUserName1", BelnoRix.ToObjectString(setobj["AccountUserName1"]));
                // issave takes priority over decryption: the stored text is returned and
                // SystemPara is not touched. SaveSiteidUserSets relies on this to write the
                // password back in its stored form.
                if (issave)
                {
                    jo.Add("FileRoot", BelnoRix.ToObjectString(setobj["FileRoot"]));
                }
                else if (string.IsNullOrEmpty(BelnoRix.ToObjectString(setobj["FileRoot"])))
                {
                    jo.Add("FileRoot", "");
                }
                else if (setobj.ContainsKey("ke"))
                {
                    // In the current format one LrPoint decryption gives the password, and the
                    // result is also kept in SystemPara.LoginAccountDynamicPwd.
                    EllaTec.Codes.Pool.SystemPara.LoginAccountDynamicPwd = LrPoint.DeString(BelnoRix.ToObjectString(setobj["FileRoot"]), "希" + siteid.Remove(0, 3), EnumLrPointKey.CurrentSystemKey);
                    jo.Add("FileRoot", EllaTec.Codes.Pool.SystemPara.LoginAccountDynamicPwd);
                }
                else
                {
                    //旧版格式的密码
                    jo.Add("FileRoot", EllaTec.Codes.Common.SwtHost.LREncrypt.Decrypt(LrPoint.DeString(BelnoRix.ToObjectString(setobj["FileRoot"]), "希" + siteid.Remove(0, 3), EnumLrPointKey.CurrentSystemKey), siteid.Remove(0, 3)));
                }
                jo.Add("AccountDynamicStatus", BelnoRix.ToInt(setobj["AccountDynamicStatus1"]));
                jo.Add("isSavePwd", BelnoRix.ToBool(setobj["isSavePwd"]));
                jo.Add("isAutoLogin", BelnoRix.ToBool(setobj["isAutoLogin"]));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetLoginSetting保存出现异常");
            }
            return jo;
        }


        /// <summary>
        /// 保存是否记录登录状态
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="isAutoLogin"></param>
        public static void SavaAutoLoginForSetting(string siteid, bool isAutoLogin)
        {
            try
            {
                // Only isAutoLogin is rewritten in the existing site login file, and every other
                // key is kept. When the file is missing, nothing is created.
                string filepath = EllaTec.Codes.Pool.SystemPara.LocalDataPath + siteid + "/dtdz.json";
                JObject setobj = null;
                bool isExists = File.Exists(filepath);
                if (!isExists)
                {
                    return;
                }
                string content = FileUtil.DeserializeFileToObject(filepath) as string;
                setobj = BelnoRix.ToJObject(content, false);
                if (setobj != null)
                {
                    // Indexer assignment adds the key if it is absent or replaces it, so no Remove
                    // is needed here, unlike the Add calls in SaveSiteidUserSets.
                    setobj["isAutoLogin"] = isAutoLogin;
                }
                // The whole object is written back to the path it was read from.
                FileUtil.SerializeObjectToFile(EllaTec.Codes.Pool.SystemPara.LocalDataPath + siteid + "/dtdz.json", setobj.ToString());
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "SavaAutoLoginForSetting出现异常");
            }

        }

        /// <summary>
        /// 保存站点用户配置(需要时同时保存登录信息)
        /// </summary>
        public static void SaveSiteidUserSets(ModSwtPoolSyncItem swtItem, bool savelogindata = false)
        {
            try
            {
                // A null item means nothing is saved.
                if (swtItem == null)
                {
                    return;
                }

                // This must be the same path that LoadSiteidUserSets builds.
                string whereDir = EllaTec.Codes.Pool.SystemPara.LocalDataPath + swtItem.SiteId + "/" + swtItem.UserID.ToLower();
                string filepath = whereDir + "/banban.lrc2";

                // This starts from the site login data with the password in its stored form.
                // JObject.Add throws on an existing key, so none of the option keys added below
                // may appear in what GetLoginSetting returns. Such a throw would be logged and the
                // user file would not be written.
                JObject setobj = GetLoginSetting(swtItem.SiteId, true);

                #region 保存登录数据
                // Login data goes to the site file only on request. The user file written at the
                // end gets these fields in either case.
                if (savelogindata)
                {
                    // Each login key is removed before it is added, because Add throws on a key
                    // that already exists.
                    setobj.Remove("AccountUserName1");
                    setobj.Add("AccountUserName1", swtItem.UserID);
                    setobj.Remove("FileRoot");
                    // SystemPara.IsSavePwd decides whether the password is kept at all. When it is
                    // false, an empty FileRoot is stored, and GetLoginSetting returns that as
                    // empty.
                    if (EllaTec.Codes.Pool.SystemPara.IsSavePwd)
                    {
                        //加密登录密码
                        setobj.Add("FileRoot", LrPoint.EnString(swtItem.Password, "希" + swtItem.SiteId.Remove(0, 3), EnumLrPointKey.CurrentSystemKey));
                    }
                    else
                    {
                        setobj.Add("FileRoot", "");
                    }
                    // This marks the password as the current format, so GetLoginSetting decrypts
                    // it with LrPoint alone instead of taking the older two-step path. It is added
                    // without a Remove because GetLoginSetting never returns ke.
                    setobj.Add("ke", "");
                    // The object from GetLoginSetting holds the status as AccountDynamicStatus, so
                    // after this step both AccountDynamicStatus and AccountDynamicStatus1 are
                    // present and written.
                    setobj.Remove("AccountDynamicStatus1");
                    setobj.Add("AccountDynamicStatus1", swtItem.State);
                    setobj.Remove("isSavePwd");
                    setobj.Add("isSavePwd", EllaTec.Codes.Pool.SystemPara.IsSavePwd);
                    setobj.Remove("isAutoLogin");
                    setobj.Add("isAutoLogin", EllaTec.Codes.Pool.SystemPara.IsAutoLogin);
                    // The history password is encrypted with LrPoint under a separate key rather
                    // than the site-derived key used for FileRoot. Like ke, it is added without a
                    // Remove.
                    setobj.Add("AccountHistoryPWD1", LrPoint.EnString(swtItem.SwtLoginResult.HistoryPWD, "YOUR_HISTORY_PWD_KEY", EnumLrPointKey.CurrentSystemKey));

                    // The site file is written before the option keys are added, so it holds only
                    // login data.
                    FileUtil.SerializeObjectToFile(EllaTec.Codes.Pool.SystemPara.LocalDataPath + swtItem.SiteId + "/dtdz.json", setobj.ToString());
                }
                #endregion

                // A null ChatlistNode_Show makes string.Join throw, which the catch logs, and the
                // user file is then not written.
                string chatlistStr = string.Join(",", swtItem.ChatlistNode_Show);
                setobj.Add("chatlist", chatlistStr);

                // Each key written here must be read back under the same name in
                // LoadSiteidUserSets. A renamed key would load as missing and take that method's
                // default.
                setobj.Add("Language", swtItem.Lng);
                setobj.Add("Remind_GuestMsg_AutoOpen", swtItem.SwtSettingInfo.Remind_GuestMsg_AutoOpen);//Remind_GuestMsg_AutoOpen
                setobj.Add("Remind_GuestMsg_PlaySound", swtItem.SwtSettingInfo.Remind_GuestMsg_PlaySound);//Remind_GuestMsg_PlaySound
                setobj.Add("Remind_GuestMsg_Robot_PlaySound", swtItem.SwtSettingInfo.Remind_GuestMsg_Robot_PlaySound);//Remind_GuestMsg_Robot_PlaySound
                setobj.Add("Remind_GuestMsg_ShowBalloon", swtItem.SwtSettingInfo.Remind_GuestMsg_ShowBalloon);//Remind_GuestMsg_ShowBalloon
                setobj.Add("Remind_GuestMsg_Sound", swtItem.SwtSettingInfo.Remind_GuestMsg_Sound);//Remind_GuestMsg_Sound
                setobj.Add("Remind_IsSHow_Tip", swtItem.SwtSettingInfo.Remind_IsSHow_Tip);//Remind_IsSHow_Tip
                setobj.Add("Remind_NewChat_AutoOpen", swtItem.SwtSettingInfo.Remind_NewChat_AutoOpen);//Remind_NewChat_AutoOpen
                setobj.Add("Remind_NewChat_PlaySound", swtItem.SwtSettingInfo.Remind_NewChat_PlaySound);//Remind_NewChat_PlaySound
                setobj.Add("Remind_NewChat_ShowBalloon", swtItem.SwtSettingInfo.Remind_NewChat_ShowBalloon);//Remind_NewChat_ShowBalloon
                setobj.Add("Remind_NewChat_Sound", swtItem.SwtSettingInfo.Remind_NewChat_Sound);//Remind_NewChat_Sound
                setobj.Add("Remind_NewVisitor_AutoOpen", swtItem.SwtSettingInfo.Remind_NewVisitor_AutoOpen);//Remind_NewVisitor_AutoOpen
                setobj.Add("Remind_NewVisitor_PlaySound", swtItem.SwtSettingInfo.Remind_NewVisitor_PlaySound);//Remind_NewVisitor_PlaySound
                setobj.Add("Remind_NewVisitor_ShowBalloon", swtItem.SwtSettingInfo.Remind_NewVisitor_ShowBalloon);//Remind_NewVisitor_ShowBalloon
                setobj.Add("Remind_NewVisitor_Sound", swtItem.SwtSettingInfo.Remind_NewVisitor_Sound);//Remind_NewVisitor_Sound
                setobj.Add("Remind_ShowBalloon_Tip_Timeout", swtItem.SwtSettingInfo.Remind_ShowBalloon_Tip_Timeout);//Remind_ShowBalloon_Tip_Timeout
                setobj.Add("Remind_Transfer_AutoOpen", swtItem.SwtSettingInfo.Remind_Transfer_AutoOpen);//Remind_Transfer_AutoOpen
                setobj.Add("Remind_Transfer_PlaySound", swtItem.SwtSettingInfo.Remind_Transfer_PlaySound);//Remind_Transfer_PlaySound
                setobj.Add("Remind_Transfer_ShowBalloon", swtItem.SwtSettingInfo.Remind_Transfer_ShowBalloon);//Remind_Transfer_ShowBalloon
                setobj.Add("Remind_Transfer_Sound", swtItem.SwtSettingInfo.Remind_Transfer_Sound);//Remind_Transfer_Sound
                setobj.Add("HistoryChatType_JiaoHaoOperator", swtItem.SwtSettingInfo.HistoryChatType_JiaoHaoOperator);//HistoryChatType_JiaoHaoOperator
                setobj.Add("HistoryChatType_JiaoHaoVisitor", swtItem.SwtSettingInfo.HistoryChatType_JiaoHaoVisitor);//HistoryChatType_JiaoHaoVisitor
                setobj.Add("HistoryChatType_JiJiaOperator", swtItem.SwtSettingInfo.HistoryChatType_JiJiaOperator);//HistoryChatType_JiJiaOperator
                setobj.Add("HistoryChatType_JiJiaVisitor", swtItem.SwtSettingInfo.HistoryChatType_JiJiaVisitor);//HistoryChatType_JiJiaVisitor
                setobj.Add("HistoryChatType_YiBanOperator", swtItem.SwtSettingInfo.HistoryChatType_YiBanOperator);//HistoryChatType_YiBanOperator
                setobj.Add("HistoryChatType_YiBanVisitor", swtItem.SwtSettingInfo.HistoryChatType_YiBanVisitor);//HistoryChatType_YiBanVisitor
                setobj.Add("Remind_NewVisitor_BarFlash", swtItem.SwtSettingInfo.Remind_NewVisitor_BarFlash);//Remind_NewVisitor_BarFlash
                setobj.Add("Remind_Transfer_BarFlash", swtItem.SwtSettingInfo.Remind_Transfer_BarFlash);//Remind_Transfer_BarFlash
                setobj.Add("Remind_NewChat_BarFlash", swtItem.SwtSettingInfo.Remind_NewChat_BarFlash);//Remind_NewChat_BarFlash
                setobj.Add("Remind_GuestMsg_BarFlash", swtItem.SwtSettingInfo.Remind_GuestMsg_BarFlash);//Remind_GuestMsg_BarFlash
                setobj.Add("Remind_NewVisitor_NotifyIconFlash", swtItem.SwtSettingInfo.Remind_NewVisitor_NotifyIconFlash);//Remind_NewVisitor_NotifyIconFlash
                setobj.Add("Remind_Transfer_NotifyIconFlash", swtItem.SwtSettingInfo.Remind_Transfer_NotifyIconFlash);//Remind_Transfer_NotifyIconFlash
                setobj.Add("Remind_NewChat_NotifyIconFlash", swtItem.SwtSettingInfo.Remind_NewChat_NotifyIconFlash);//Remind_NewChat_NotifyIconFlash
                setobj.Add("Remind_GuestMsg_NotifyIconFlash", swtItem.SwtSettingInfo.Remind_GuestMsg_NotifyIconFlash);//Remind_GuestMsg_NotifyIconFlash
                //机器人提示
                setobj.Add("Remind_NewRobotChat_ShowBalloon", swtItem.SwtSettingInfo.Remind_NewRobotChat_ShowBalloon);//Remind_NewRobotChat_ShowBalloon
                setobj.Add("Remind_NewRobotChat_PlaySound ", swtItem.SwtSettingInfo.Remind_NewRobotChat_PlaySound);//Remind_NewRobotChat_PlaySound 
                setobj.Add("Remind_NewRobotChat_Sound", swtItem.SwtSettingInfo.Remind_NewRobotChat_Sound);//Remind_NewRobotChat_Sound
                setobj.Add("Remind_NewRobotToMeChat_Sound", swtItem.SwtSettingInfo.Remind_NewRobotToMeChat_Sound);//Remind_NewRobotToMeChat_Sound
                setobj.Add("Remind_NewRobotChat_NotifyIconFlash", swtItem.SwtSettingInfo.Remind_NewRobotChat_NotifyIconFlash);//Remind_NewRobotChat_NotifyIconFlash
                setobj.Add("Remind_NewRobotChat_BarFlash", swtItem.SwtSettingInfo.Remind_NewRobotChat_BarFlash);//Remind_NewRobotChat_BarFlash
                setobj.Add("Remind_CopyWxSound", swtItem.SwtSettingInfo.Remind_CopyWxSound);//Remind_CopyWxSound

                //临时联系方式提示
                setobj.Add("Remind_LostConnection_ShowWarning", swtItem.SwtSettingInfo.Remind_LostConnection_ShowWarning);
                setobj.Add("guestmsg_contact_AutoOpen", swtItem.SwtSettingInfo.guestmsg_contact_AutoOpen);
                setobj.Add("guestmsg_contact_check_mail", swtItem.SwtSettingInfo.guestmsg_contact_check_mail);
                setobj.Add("guestmsg_contact_check_phone", swtItem.SwtSettingInfo.guestmsg_contact_check_phone);
                setobj.Add("guestmsg_contact_check_qq", swtItem.SwtSettingInfo.guestmsg_contact_check_qq);
                setobj.Add("guestmsg_contact_check_weixin", swtItem.SwtSettingInfo.guestmsg_contact_check_weixin);
                setobj.Add("guestmsg_contact_PlaySound", swtItem.SwtSettingInfo.guestmsg_contact_PlaySound);
                setobj.Add("guestmsg_contact_robot_AutoOpen", swtItem.SwtSettingInfo.guestmsg_contact_robot_AutoOpen);
                setobj.Add("guestmsg_contact_robot_PlaySound", swtItem.SwtSettingInfo.guestmsg_contact_robot_PlaySound);
                setobj.Add("guestmsg_contact_robot_ShowBalloon", swtItem.SwtSettingInfo.guestmsg_contact_robot_ShowBalloon);
                setobj.Add("guestmsg_contact_robot_Sound", swtItem.SwtSettingInfo.guestmsg_contact_robot_Sound);
                setobj.Add("guestmsg_contact_ShowBalloon", swtItem.SwtSettingInfo.guestmsg_contact_ShowBalloon);
                setobj.Add("guestmsg_contact_Sound", swtItem.SwtSettingInfo.guestmsg_contact_Sound);

                // The user file receives the login fields, the chat list and all options together.
                // LoadSiteidUserSets removes FileRoot and AccountHistoryPWD1 only from its log
                // copy.
                FileUtil.SerializeObjectToFile(filepath, setobj.ToString());
            }
            catch (Exception ex)
            {
                // A failure anywhere above is logged and swallowed. If it happens after the site
                // file write, that file is already updated while the user file is not.
                ErrorLog.AddErrorLog(ex, "修改或保存账户出现问题");
            }
        }
    }
}
