/*
 * Builds the JSON body that describes one chat session, using the chat's own state and the
 * per-account sync data passed in. A single method writes fixed fields first, then adds keys that
 * depend on the current AppType, then decodes the visitor's space-separated extension data into
 * page and message fields, and finally merges promotion settings. Every step writes into one
 * JObject. Any exception is logged and ends the build early, so the caller gets the keys added up
 * to that point. The method also changes chat state: it may clear SwtVisitorInfo.visitorinfoextend
 * and may end a ByteDanceTG chat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModChatItem
    {
        /// <summary>
        /// Returns the JObject for this chat; swtsyncitem supplies chat kinds, keyword levels,
        /// function rights and settings. JObject.Add throws when a key is already present, so each
        /// key may be added only once on any path. The per-AppType blocks can reuse keys such as
        /// BaiduSourceType only because their AppType tests exclude each other. Many values pass
        /// through JsonConvert.SerializeObject first, so the stored value is JSON text: the int 1
        /// becomes the string "1" and a string abc becomes "\"abc\"".
        /// </summary>
        public JObject GetJsonForSwtBodyChat(ModSwtPoolSyncItem swtsyncitem)
        {
            //-------------------------------------------------------------------------------------------------
            //发送信息得函数
            //-------------------------------------------------------------------------------------------------
            JObject joSwtBodyChat = null;
            try
            {
                // Created first inside the try, so a later failure still returns this object with
                // whatever keys were added before it.
                joSwtBodyChat = new JObject();
                JArray jsonChatKindList = new JArray();
                if (this.ChatType != null && this.ChatType.Length > 0)
                {
                    List<ModSwtChatKindItem> modSwtChatKindItemList = swtsyncitem.ChatKindList.GetList();
                    if (modSwtChatKindItemList != null)
                    {
                        foreach (ModSwtChatKindItem modSwtChatKindItem in modSwtChatKindItemList)
                        {
                            bool isCanAdd = false;
                            // ChatType is a comma list of kind IDs, and a kind is kept when its ID
                            // as text equals one entry. With ChatType "3,,7" the empty entry is
                            // dropped and kinds with ID 3 and 7 are kept. The list is split again
                            // for each kind.
                            if ((this.ChatType.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).Contains(modSwtChatKindItem.ID.ToString())))
                                isCanAdd = true;
                            if (!isCanAdd)
                                continue;
                            // Each kept kind is stored as a serialized JSON string inside the
                            // array, not as a nested object, so the reader must parse each element
                            // again.
                            jsonChatKindList.Add(Newtonsoft.Json.JsonConvert.SerializeObject(modSwtChatKindItem));
                        }
                    }
                }
                // The key is written even when ChatType is empty or no kind matches; it then
                // carries an empty array.
                joSwtBodyChat.Add(JKey.chatKindList, jsonChatKindList);

                // haveRight is 0 with no operator, 1 when SwtTaskList holds a task for this AppID
                // and operator, and 2 when an operator is set but has no such task.
                var haveRight = 0;
                if (string.IsNullOrEmpty(this.Operator))
                {
                    haveRight = 0;
                }
                else
                {
                    if (EllaTec.Codes.Pool.AsApplication.SwtTaskList.Get(this.AppID, this.Operator) != null)
                        haveRight = 1;
                    else
                        haveRight = 2;
                }
                joSwtBodyChat.Add(JKey.isMyGroupsess, haveRight);
                joSwtBodyChat.Add(JKey.isGroupOnline, this.SwtVisitorInfo.VisitorID);

                joSwtBodyChat.Add(JKey.groupsess, Convert.ToString(this.SwtVisitorInfo.VisitorID).ToUrlEncode());
                joSwtBodyChat.Add(JKey.sourceType, Convert.ToString(this.GetSourceType()).ToUrlEncode());
                // groupId stays -1 unless the visitor's companyname equals JKey.group and the
                // keyword level whose KeyWord equals the visitor's groupname has a GroupId
                // containing a comma. In that case the part before the first comma is used, so
                // "12,15" gives 12 while a lone "12" leaves -1. A non-numeric first part makes
                // int.Parse throw into the outer catch, which ends the build.
                var groupId = -1;
                  if (!string.IsNullOrEmpty(this.SwtVisitorInfo.companyname) && this.SwtVisitorInfo.companyname.Equals(JKey.group))
                { 
                    var modSwtKeyWordLevelItem = swtsyncitem.KeyWordLevelList.GetItem(x => x.KeyWord == this.SwtVisitorInfo.groupname);
                    if (modSwtKeyWordLevelItem != null && !string.IsNullOrEmpty(modSwtKeyWordLevelItem.GroupId) && modSwtKeyWordLevelItem.GroupId.Contains(","))
                        groupId = int.Parse(modSwtKeyWordLevelItem.GroupId.Split(new char[] { ',' })[0]);
                }
                joSwtBodyChat.Add(JKey.groupId, Newtonsoft.Json.JsonConvert.SerializeObject(groupId));
                joSwtBodyChat.Add(JKey.visitorName, Convert.ToString(this.SwtVisitorInfo.CName).ToUrlEncode());
                joSwtBodyChat.Add(JKey.fromCRM, this.IsInvited ? 1 : 0);
                // isRenGong is 1 when the account holds the Robot function right and 0 otherwise.
                joSwtBodyChat.Add(JKey.isRenGong, swtsyncitem.SwtFunctionAuthList.IsAuth(EllaTec.Codes.Model.Enum.EnumSwtFunctionAuth.Robot) ? 1 : 0);
                joSwtBodyChat.Add(JKey.openTime, this.OpenTime.ToString("yyyyMMdd").ToUrlEncode());
                // isSupporttovoice starts at 1 for robot sessions, and the AppType checks below
                // overwrite it in order, so the last matching check decides; moving a check
                // changes the result. SessionID must not be null here, because Contains is called
                // on it.
                var isSupporttovoice = 0;
                if (this.SessionID.Contains("sy_swt_robot") || this.IsRobotChating)  
                {
                    isSupporttovoice = 1;
                }
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.BDTG)
                {
                    // For BDTG the flag follows PeldetraManager only for the BaiduBox and
                    // NewZhiNengZiXun sources; other BDTG sources keep the robot-session value.
                    if(this.BaiduTuiGuangInfo.SourceType == EllaTec.Codes.Model.Enum.EnumBdtgSourceType.BaiduBox || this.BaiduTuiGuangInfo.SourceType == EllaTec.Codes.Model.Enum.EnumBdtgSourceType.NewZhiNengZiXun)
                    {
                        isSupporttovoice = EllaTec.Codes.Common.PeldetraManager.isBaiduSupportToBaiduVoice ? 1 : 0;
                    }
                }
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.SouGouTG && this.SoGouTGInfo.SourceType == EllaTec.Codes.Model.Enum.EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX)
                {
                    isSupporttovoice = EllaTec.Codes.Common.SoGouTGManage.isSupportToSoGouTGZNZXVoice ? 1 : 0;
                }
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.ALiOcpcTG && this.ShenMaTGInfo.SourceType == EllaTec.Codes.Model.Enum.EnumShenMaTG.EnumShenMaTGSourceType.Chat_ShenMaZNZX)
                {
                    isSupporttovoice = EllaTec.Codes.Common.ShenMaTGManage.isSupportToShenMaTGZNZXVoice ? 1 : 0;
                }
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.ByteDanceTG)
                {
                    isSupporttovoice = 0;
                }
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.QQAdvert)
                {
                    isSupporttovoice = EllaTec.Codes.Common.QQAdvertUtil.isSupportToTXAdvertTGZNZXVoice ? 1 : 0;
                }
                // This if has no braces, so the nested if is its body. The flag becomes 1 only for
                // WKB chats whose Status is Chating, Transfered or Transfering; other WKB states
                // keep the earlier value.
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.WKB)
                    if (!(this.Status != EllaTec.Codes.Model.Enum.EnumChatState.Chating && this.Status != EllaTec.Codes.Model.Enum.EnumChatState.Transfered) || this.Status == EllaTec.Codes.Model.Enum.EnumChatState.Transfering)
                        isSupporttovoice = 1;

                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.QQKF)
                { 
                    isSupporttovoice = 1;
                }
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.TG360 && this.TG360Info.SourceType == EllaTec.Codes.Model.Enum.Enum360TG.Enum360TGSourceType.Chat_360)
                {
                    isSupporttovoice = 0;
                }
                joSwtBodyChat.Add(JKey.isSupporttovoice, Newtonsoft.Json.JsonConvert.SerializeObject(isSupporttovoice)); 
                //============================================ +
                var isSupporttorobot = 0;
                // isSupporttorobot is always sent as 0 here.
                joSwtBodyChat.Add(JKey.isSupporttorobot, Newtonsoft.Json.JsonConvert.SerializeObject(isSupporttorobot)); 
                joSwtBodyChat.Add(JKey.robotReceive, Newtonsoft.Json.JsonConvert.SerializeObject(this.RobotReceive)); 
                joSwtBodyChat.Add(JKey.leadPage, Convert.ToString(this.IsLandPageVisitor).ToUrlEncode()); 
                joSwtBodyChat.Add(JKey.isInChat, Newtonsoft.Json.JsonConvert.SerializeObject(this.IsInChat?1:0));
                joSwtBodyChat.Add(JKey.inputCaoGaoContent, this.InputCaoGaoContent.ToUrlEncode()); 
                joSwtBodyChat.Add(JKey.hasMessages, Newtonsoft.Json.JsonConvert.SerializeObject(this.MsgList.GetCountAll() > 0 ? 1 : 0)); 
                joSwtBodyChat.Add(JKey.groupName, Convert.ToString(this.SwtVisitorInfo.groupname).ToUrlEncode()); 
                joSwtBodyChat.Add(JKey.sessionId, this.SessionID.ToUrlEncode()); 
                // waiTaiId is 0 when a RobotId is set and 1 when it is empty; mayin below is 1
                // only when XianSuoTong is non-empty.
                joSwtBodyChat.Add(JKey.waiTaiId, Newtonsoft.Json.JsonConvert.SerializeObject((!string.IsNullOrEmpty(this.RobotId) ? 0 : 1)));  //外呼
                joSwtBodyChat.Add(JKey.mayin, Newtonsoft.Json.JsonConvert.SerializeObject((!string.IsNullOrEmpty(XianSuoTong) ? 1 : 0)));  //是否有来自云呼的线索
                joSwtBodyChat.Add(JKey.liuJieCT4, Convert.ToString(this.visitorStatus).ToUrlEncode()); 
                joSwtBodyChat.Add(JKey.cName, this.GetCName().ToUrlEncode()); 
                joSwtBodyChat.Add(JKey.rEncrypt, Convert.ToString(this.SwtVisitorInfo.rencrypt).ToUrlEncode()); 
                joSwtBodyChat.Add(JKey.link, Convert.ToString(this.SwtVisitorInfo.GetRegionLink()).ToUrlEncode()); 
                joSwtBodyChat.Add(JKey.IsLeavingPhoneTurely, Convert.ToString(this.IsLeavingPhoneTurely).ToUrlEncode());
                // The key is always written. When IsCanUtilizeSecurityProtection refuses for this
                // AppType, it carries a null value instead of the encoded
                // SecurityProtectionBlocked flag.
                if (IsCanUtilizeSecurityProtection(swtsyncitem, this.AppType))
                {
                    joSwtBodyChat.Add(JKey.IsSecurityProtectionBlocked, Convert.ToString(this.SecurityProtectionBlocked).ToUrlEncode());
                }
                else
                {
                    joSwtBodyChat.Add(JKey.IsSecurityProtectionBlocked, null);
                }
                //外呼返回结果
                if (this.HasYHCallResult(swtsyncitem))
                {
                    // The outer branch sends either CallResult here or the raw yhCallResult in the
                    // else branch, never both. This inner try means a bad stored call result is
                    // logged and the build continues.
                    try
                    {
                        bool isExistYHCallResult = !string.IsNullOrEmpty(this.SwtVisitorInfo.yhCallResult);
                        if (!isExistYHCallResult)
                        {
                            // With no stored result, an anonymous object with an empty CName,
                            // companyid and uid is round-tripped through JSON, and its JKey.CName
                            // property is read back as the value.
                            joSwtBodyChat.Add(JKey.CallResult, Newtonsoft.Json.JsonConvert.DeserializeObject<JObject>(Newtonsoft.Json.JsonConvert.SerializeObject(new { CName = string.Empty, companyid = this.SwtVisitorInfo.companyid, uid = this.SwtVisitorInfo.uid })).Value<String>(JKey.CName));
                        }
                        else
                        {
                            // A stored result is parsed as dynamic JSON and only its CName member
                            // is sent. Text that is not JSON throws into the local catch, and no
                            // CallResult key is added.
                            dynamic yhCallResult_Dynamic = Newtonsoft.Json.JsonConvert.DeserializeObject<dynamic>(this.SwtVisitorInfo.yhCallResult);
                            joSwtBodyChat.Add(JKey.CallResult, yhCallResult_Dynamic.CName);
                        }
                    }
                    catch (Exception ex)
                    {
                        EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "外呼返回结果错误");
                    }
                }
                else
                {
                    joSwtBodyChat.Add(JKey.yhCallResult, Convert.ToString(this.SwtVisitorInfo.yhCallResult).ToUrlEncode());
                }
                joSwtBodyChat.Add(JKey.tag, Convert.ToString(this.SwtVisitorInfo.tag).ToUrlEncode());
                EnumSwtSettingParaKey eNoticeKey;
                // The setting key is chosen by parsing JKey.IsOpenMsgCancel joined with Lng as an
                // EnumSwtSettingParaKey name. When that name is not a member, IsOpenMsgCancel_cn
                // is used, so an unknown or empty Lng still gets the _cn setting.
                if (System.Enum.TryParse<EnumSwtSettingParaKey>(JKey.IsOpenMsgCancel + this.Lng, out eNoticeKey))
                {
                    joSwtBodyChat.Add(JKey.IsOpenAutoRecall, Convert.ToString(swtsyncitem.SwtSettingInfo.GetSwtKeySettingsInfo(eNoticeKey)).ToUrlEncode());
                }
                else
                {
                    eNoticeKey = EnumSwtSettingParaKey.IsOpenMsgCancel_cn;
                    joSwtBodyChat.Add(JKey.IsOpenAutoRecall, Convert.ToString(swtsyncitem.SwtSettingInfo.GetSwtKeySettingsInfo(eNoticeKey)).ToUrlEncode());
                }
                joSwtBodyChat.Add(JKey.IsOpenReceipt, Convert.ToString(swtsyncitem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.IsOpenMsgRead)).ToUrlEncode());
                // The typing text is blanked for Chating, Terminated and Inviting chats and sent
                // for all other states.
                joSwtBodyChat.Add(JKey.InputingDesc, ((this.Status == EnumChatState.Chating || this.Status == EnumChatState.Terminated || this.Status == EnumChatState.Inviting) ? "" : this.InputingInfo).ToUrlEncode());
                // This is written before the ByteDanceTG block, which may switch Status to
                // Terminated, so in that case istatus carries the status from before the change.
                joSwtBodyChat.Add(JKey.istatus, Newtonsoft.Json.JsonConvert.SerializeObject((int)this.Status)); 
                //UI2_appid,UI2_sessionid,UI2_user 主要是为了好挂停。挂停是按照appid,sessionid,user,category来判断的旧任务里面。
                joSwtBodyChat.Add(JKey.appId, this.AppID.ToUrlEncode()); 
                joSwtBodyChat.Add(JKey.QQKFHuiFangCount, Newtonsoft.Json.JsonConvert.SerializeObject(this.QQKFHuiFangCount));
                joSwtBodyChat.Add(JKey.AppUserId, this.AppUserId.ToUrlEncode());
                joSwtBodyChat.Add(JKey.AppType, Newtonsoft.Json.JsonConvert.SerializeObject((int)this.AppType));
                joSwtBodyChat.Add(JKey.operatorId, this.Operator.ToUrlEncode());
                // isOperatorOnline is 1 only for SWT chats that have a non-empty
                // Lkb_Swt_Sessionid; every other AppType gets 0.
                joSwtBodyChat.Add(JKey.isOperatorOnline, Newtonsoft.Json.JsonConvert.SerializeObject((!string.IsNullOrEmpty(this.Lkb_Swt_Sessionid) && this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.SWT)?1:0));

                // Each value is read from Kind44Info by key as a string; a missing key yields
                // null, which is then passed to ToUrlEncode.
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.LKB && this.Kind44Info != null)
                {

                    joSwtBodyChat.Add(JKey.LKB_chatuid, this.Kind44Info.Value<string>(JKey.LKB_chatuid).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.LKB_openid, this.Kind44Info.Value<string>(JKey.LKB_openid).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.LKB_opentoken, this.Kind44Info.Value<string>(JKey.LKB_opentoken).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.LKB_mobile, this.Kind44Info.Value<string>(JKey.LKB_mobile).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.LKB_appname, this.Kind44Info.Value<string>(JKey.LKB_appname).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.LKB_appicon, this.Kind44Info.Value<string>(JKey.LKB_appicon).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.LKB_customerId, this.Kind44Info.Value<string>(JKey.LKB_customerId).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.LKB_msg_Extend1, this.Kind44Info.Value<string>(JKey.LKB_msg_Extend1).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.LKB_msg_Extend2, this.Kind44Info.Value<string>(JKey.LKB_msg_Extend2).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.LKB_msg_Extend3, this.Kind44Info.Value<string>(JKey.LKB_msg_Extend3).ToUrlEncode());


                }

                //微信公众号多客服消息参数
                if ((this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.WeChat || this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.QQKF || this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.DouYinKF || this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.KUAISHOU || this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.JULIANG || this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.XIAOHS) && this.Kind44Info != null)
                {
                    // For these AppTypes the whole Kind44Info object is embedded as it is, not
                    // split into separate keys.
                    joSwtBodyChat.Add(JKey.Kind44Info, this.Kind44Info);
                }

                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.XiaoyuXiaoke && this.Kind44Info != null)
                {
                    joSwtBodyChat.Add(JKey.Xiaoyu_Info, this.Kind44Info);
                }
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.WKB && this.Kind44Info != null)//WKB
                {
                    // An empty or missing toUserName falls back to JKey.WKB_default, and poClass
                    // is converted with ToInt instead of being URL encoded.
                    var toUserName = this.Kind44Info.Value<string>(JKey.WKB_toUserName);
                    joSwtBodyChat.Add(JKey.WKB_toUserName, (string.IsNullOrEmpty(toUserName) ? JKey.WKB_default : toUserName).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.WKB_poClass, this.Kind44Info.Value<string>(JKey.WKB_poClass).ToInt());
                    joSwtBodyChat.Add(JKey.WKB_itemCode, this.Kind44Info.Value<string>(JKey.WKB_itemCode).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.WKB_itemKind, this.Kind44Info.Value<string>(JKey.WKB_itemKind).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.WKB_orgName, this.Kind44Info.Value<string>(JKey.WKB_orgName).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.WKB_userName, this.Kind44Info.Value<string>(JKey.WKB_userName).ToUrlEncode());
                    // members has its own try, so a failure there is logged under the
                    // JKey.WKB_members name and the build goes on.
                    try
                    {
                        joSwtBodyChat.Add(JKey.WKB_members, this.Kind44Info.Value<string>(JKey.WKB_members).ToUrlEncode());
                    }
                    catch(Exception ex)
                    {
                        EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, JKey.WKB_members);
                    }
                }
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.BDMA && this.Kind44Info != null)//百度MA
                {
                    joSwtBodyChat.Add(JKey.BDMA_from, this.Kind44Info.Value<string>(JKey.BDMA_from).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.BDMA_token, this.Kind44Info.Value<string>(JKey.BDMA_token).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.BDMA_secret, this.Kind44Info.Value<string>(JKey.BDMA_secret).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.BDMA_aud, this.Kind44Info.Value<string>(JKey.BDMA_aud).ToUrlEncode());
                    // These reuse the LKB_msg_Extend keys; they do not clash because the LKB block
                    // runs only when AppType is LKB.
                    joSwtBodyChat.Add(JKey.LKB_msg_Extend2, this.Kind44Info.Value<string>(JKey.LKB_msg_Extend2).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.LKB_msg_Extend3, this.Kind44Info.Value<string>(JKey.LKB_msg_Extend3).ToUrlEncode());
                }
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.WB)//微博私信
                {
                    // The WeiboInfo getters use -1 for no value, which is sent as an empty string;
                    // any other number is sent as its text.
                    joSwtBodyChat.Add(JKey.idstr, this.WeiboInfo.getweiboid() == -1 ? "" : this.WeiboInfo.getweiboid().ToString());
                    joSwtBodyChat.Add(JKey.createTime, this.WeiboInfo.getCreatedAt() == -1 ? "" : this.WeiboInfo.getCreatedAt().ToString());
                    joSwtBodyChat.Add(JKey.Weibo_Id, this.WeiboInfo.getId() == -1 ? "" : this.WeiboInfo.getId().ToString());
                    joSwtBodyChat.Add(JKey.Weibo_Text, this.WeiboInfo.getText());
                    // message_type is mapped to "chat" or "chatgroup" when it equals one of them,
                    // and to "unknown" for any other value.
                    joSwtBodyChat.Add(JKey.Weibo_Type, this.WeiboInfo.getJsonKey("message_type").ToString() == "chat" ? "chat" : this.WeiboInfo.getJsonKey("message_type").ToString() == "chatgroup" ? "chatgroup" : "unknown");
                }
                // isTGBack defaults to 0 and then takes BaiduTuiGuangInfo.bIsRobotVisitorFirstChat
                // for every AppType, so BaiduTuiGuangInfo must be non-null for all chats. Only
                // ByteDanceTG replaces that value below.
                int isTGBack = 0;
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.BDTG)
                {
                    joSwtBodyChat.Add(JKey.suid, this.BaiduTuiGuangInfo.BaiduUID);
                    joSwtBodyChat.Add(JKey.ipAddrss, this.GetIP());
                    joSwtBodyChat.Add(JKey.BaiduSourceType, (int)this.BaiduTuiGuangInfo.SourceType);
                    // isOpenWechatListen is true only when the account has IsWxLogin and the
                    // source is not Swt.
                    joSwtBodyChat.Add(JKey.isOpenWechatListen, swtsyncitem.IsWxLogin && this.BaiduTuiGuangInfo.SourceType != EnumBdtgSourceType.Swt);
                    if (this.BaiduTuiGuangInfo.SourceType == EllaTec.Codes.Model.Enum.EnumBdtgSourceType.BaiduBox)
                    {
                        // This changes the chat itself, not just this body. The source-page
                        // parsing below then splits an empty string into one segment, so all page
                        // fields are sent empty.
                        SwtVisitorInfo.visitorinfoextend = string.Empty;
                    }
                    joSwtBodyChat.Add(JKey.HaveBaiduRobotIcon, !string.IsNullOrEmpty(this.BaiduRobotIcon.IconUrl));
                    if (this.BaiduRobotInfo != null)
                    {
                        joSwtBodyChat.Add(JKey.BaiduRobotInfo, Newtonsoft.Json.JsonConvert.SerializeObject(this.BaiduRobotInfo));
                    }
                }
                isTGBack = this.BaiduTuiGuangInfo.bIsRobotVisitorFirstChat;
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.TG360)
                {
                    joSwtBodyChat.Add(JKey.BaiduSourceType, (int)this.TG360Info.SourceType);
                    if (this.IsUseQuDaoRobot)
                    {
                        if (this.QuDaoRobotInfo != null)
                        {
                            // With a channel robot, HaveBaiduRobotIcon is true when either an icon
                            // URL or a robot name exists.
                            joSwtBodyChat.Add(JKey.HaveBaiduRobotIcon, !string.IsNullOrEmpty(this.BaiduRobotIcon.IconUrl) || !string.IsNullOrEmpty(this.QuDaoRobotInfo.RobotName));
                            // The robot name is nested under JKey.robotname, keyed by JKey.headurl
                            // when an icon URL exists and by JKey.isrv otherwise; an empty
                            // RobotName is replaced by JKey.rv.
                            joSwtBodyChat.Add(JKey.BaiduRobotInfo, new JObject { [JKey.robotname] = new JObject { [!string.IsNullOrEmpty(this.BaiduRobotIcon.IconUrl) ? JKey.headurl : JKey.isrv] = (string.IsNullOrEmpty(this.QuDaoRobotInfo.RobotName) ? JKey.rv : this.QuDaoRobotInfo.RobotName) } });
                        }
                        else
                        {
                            joSwtBodyChat.Add(JKey.HaveBaiduRobotIcon, !string.IsNullOrEmpty(this.BaiduRobotIcon.IconUrl));
                        }
                    }
                }
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.SouGouTG)
                {
                    joSwtBodyChat.Add(JKey.BaiduSourceType, (int)this.SoGouTGInfo.SourceType);
                }
                if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.ByteDanceTG)
                {
                    // Kind44Info must be non-null for ByteDanceTG chats, because it is read here
                    // without a check.
                    joSwtBodyChat.Add(JKey.ByteDanceTG_source, this.Kind44Info.Value<string>(JKey.ByteDanceTG_source).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.ByteDanceTG_msgfrom, this.Kind44Info.Value<string>(JKey.ByteDanceTG_msgfrom).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.ByteDanceTG_device, this.Kind44Info.Value<string>(JKey.ByteDanceTG_device).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.ByteDanceTG_chcid, this.Kind44Info.Value<string>(JKey.ByteDanceTG_chcid).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.ByteDanceTG_aid, this.Kind44Info.Value<string>(JKey.ByteDanceTG_aid).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.ByteDanceTG_appname, this.Kind44Info.Value<string>(JKey.ByteDanceTG_appname).ToUrlEncode());
                    joSwtBodyChat.Add(JKey.ByteDanceTG_enteredfrom, this.ByteDanceTuiGuangInfo.IsTGRobot);
                    joSwtBodyChat.Add(JKey.ByteDanceTG_robotFirstMsg, this.ByteDanceTuiGuangInfo.bIsRobotVisitorFirstChat);
                    isTGBack = 0;
                    // This is a one-minute window. When IsOneMin is 1 and tOneMinTime plus 60
                    // seconds is not after the local time, the chat is ended and IsOneMin is
                    // reset. With tOneMinTime 10:00:00, at 10:01:05 Status becomes Terminated and
                    // IsTGBack is 0; at 10:00:30 nothing changes and IsTGBack is 1.
                    if (this.ByteDanceTuiGuangInfo.IsOneMin == 1)
                    {
                        DateTime dt1 = this.ByteDanceTuiGuangInfo.tOneMinTime.AddSeconds(60);
                        if (dt1.CompareTo(DateTime.Now) <= 0)
                        {
                            this.Status = EllaTec.Codes.Model.Enum.EnumChatState.Terminated;
                            this.ByteDanceTuiGuangInfo.IsOneMin = 0;
                        }
                    }
                    isTGBack = this.ByteDanceTuiGuangInfo.IsOneMin;
                }
                joSwtBodyChat.Add(JKey.IsTGBack, Newtonsoft.Json.JsonConvert.SerializeObject(isTGBack));
                joSwtBodyChat.Add(JKey.isCanHuiFang, this.IsCanHuiFang);
	            joSwtBodyChat.Add(JKey.QueueIndex, Newtonsoft.Json.JsonConvert.SerializeObject(this.SwtVisitorInfo.QueueIndex));
	            // These keys are written for every AppType, so WeiboInfo must be non-null even for
	            // chats that are not WB.
	            joSwtBodyChat.Add(JKey.weiboconlinestatus, this.WeiboInfo.getconnection());
	            joSwtBodyChat.Add(JKey.weiboviptype, this.WeiboInfo.getvipType());
	            joSwtBodyChat.Add(JKey.weibovipLevel, this.WeiboInfo.getvipLevel());
	            joSwtBodyChat.Add(JKey.weibovipsigin, this.WeiboInfo.getvipsigin());

	            joSwtBodyChat.Add(JKey.miaoliao, Convert.ToString(this.SwtVisitorInfo.othermsg).ToUrlEncode()); 

                try
                {
                    // visitorinfoextend is a space-separated list of Base64 segments, and fewer
                    // than seven segments leaves every page field empty. The segments hold, in
                    // order: the source page, the visitor message, the region link, the domain,
                    // text placed before the message, the page name, the session title and, for
                    // WB, an eighth text.
                    var NoticeContent = SwtVisitorInfo.visitorinfoextend.Split(' ');
                    bool haveSourcePage = NoticeContent.Length >= 7;
                    var content = ""; 
                    string SourcePage="";
                    string RegionLinkForChat="";
                    string SourcePageDomain="";
                    string SourcePageName="";
                    string sessionTitle="";
                    string wtext = "";
                    var hasRegionLink = false;
                    if (haveSourcePage)
                    {
                        SourcePage = NoticeContent[0].Base64ToUTF8String();
                        // Segment 1 is decoded with Base64ToString while the other segments use
                        // Base64ToUTF8String.
                        content = NoticeContent[1].Base64ToString() + "";
                        if (this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.BDTG && (this.BaiduTuiGuangInfo.SourceType == EllaTec.Codes.Model.Enum.EnumBdtgSourceType.BaiduBox || this.BaiduTuiGuangInfo.SourceType == EllaTec.Codes.Model.Enum.EnumBdtgSourceType.NewZhiNengZiXun))
                        {
                            content = string.Empty;
                        }
                        RegionLinkForChat = NoticeContent[2].Base64ToUTF8String();
                        // When RegionLinkForChat is empty the list is used unfiltered, so any
                        // entry sets hasRegionLink and the first entry's VPCOMMONPAGE_SECOND is
                        // appended. Otherwise only pages whose VPCOMMONPAGE_FIRST equals the link
                        // count.
                        var vpCommonPage = EllaTec.Codes.Pool.AsApplication.SwtVPCommonPageList;
                        if (!string.IsNullOrEmpty(RegionLinkForChat))
                            vpCommonPage = vpCommonPage.FindAll(o => o.VPCOMMONPAGE_FIRST == RegionLinkForChat);
                        if (vpCommonPage.Count > 0)
                        {
                            hasRegionLink = true;
                            RegionLinkForChat = RegionLinkForChat + " 常用页面：" + vpCommonPage[0].VPCOMMONPAGE_SECOND;
                        }
                        SourcePageDomain = NoticeContent[3].Base64ToUTF8String();
                        // The segment-4 text is followed by the labelled visitor message when
                        // there is one, and it always ends with a <br/> tag.
                        content = NoticeContent[4].Base64ToUTF8String() + (string.IsNullOrEmpty(content) ? string.Empty : "访客消息：" + content) + "<br/>";
                        SourcePageName = NoticeContent[5].Base64ToUTF8String();
                        sessionTitle = NoticeContent[6].Base64ToUTF8String();
                        if (NoticeContent.Length >= 8 && this.AppType == EllaTec.Codes.Model.Enum.EnumAppType.WB)
                        {
                            wtext = NoticeContent[7].Base64ToUTF8String();
                        }
                    }
                    // Removes the visitor's regionaddress_name together with the common-page
                    // label, whether the label comes before or after it.
                    SourcePage = SourcePage.Replace(" 常用页面：" + SwtVisitorInfo.regionaddress_name, "");
                    SourcePage = SourcePage.Replace(SwtVisitorInfo.regionaddress_name + " 常用页面：", "");
                    // Each value is stored as a JSON-serialized string; the page, page name, title
                    // and WB text also pass through ToSafeKey first.
                    joSwtBodyChat.Add(JKey.SourcePage, Newtonsoft.Json.JsonConvert.SerializeObject(SourcePage.ToSafeKey()));
                    joSwtBodyChat.Add(JKey.Content, Newtonsoft.Json.JsonConvert.SerializeObject(content));
                    joSwtBodyChat.Add(JKey.RegionLinkForChat, Newtonsoft.Json.JsonConvert.SerializeObject(RegionLinkForChat));
                    joSwtBodyChat.Add(JKey.SourcePageDomain, Newtonsoft.Json.JsonConvert.SerializeObject(SourcePageDomain));
                    joSwtBodyChat.Add(JKey.SourcePageName, Newtonsoft.Json.JsonConvert.SerializeObject(SourcePageName.ToSafeKey()));
                    joSwtBodyChat.Add(JKey.sessionTitle, Newtonsoft.Json.JsonConvert.SerializeObject(sessionTitle.ToSafeKey()));
                    joSwtBodyChat.Add(JKey.wtext, Newtonsoft.Json.JsonConvert.SerializeObject(wtext.ToSafeKey()));
                    joSwtBodyChat.Add(JKey.HasCommonPageUrlTip, hasRegionLink);
                }
                catch (Exception ex)
                {
                    // A failure anywhere in the parsing skips the remaining page keys, but the
                    // promotion step below still runs.
                    EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "发送信息得函数访客对应的公司");
                }

                if (this.HasPromotionParaNoticeshow(swtsyncitem))
                {
                    // The promotion JSON is built from the notice-show parameter and the notice or
                    // start-page content. It is merged into the body only when it has at least one
                    // property.
                    JObject Promotionjson = (JObject)GetPromotionJson(swtsyncitem, this.GetPromotionParaNoticeshow(), false, this.GetHasNoticeOrStartPage(), this.GetNoticeOrStartPageContent());
                    if (Promotionjson != null && Promotionjson.Count > 0)
                    {
                        SetJsonObjectKeyValue(joSwtBodyChat, Promotionjson, false);
                    }
                }
                //百度渠道商弹窗设置
                // AsApplication.IsBaiduChannelCompany stands nowhere: if (EllaTec.Codes.Pool.AsApplication.IsBaiduChannelCompany(this.AppID))
                // AsApplication.IsBaiduChannelCompany stands nowhere: {
                // AsApplication.IsBaiduChannelCompany stands nowhere:     joSwtBodyChat.Add(JKey.DingZhiData, "");
                // AsApplication.IsBaiduChannelCompany stands nowhere:     // The notice content key is added only when the shared DingZhiData holds a
                // AsApplication.IsBaiduChannelCompany stands nowhere:     // value for it. Otherwise only the empty DingZhiData placeholder is sent.
                // AsApplication.IsBaiduChannelCompany stands nowhere:     var BaiduDZData = (JToken)EllaTec.Codes.Pool.AsApplication.DingZhiData[JKey.BaiduChannel_NoticeContent];
                // AsApplication.IsBaiduChannelCompany stands nowhere:     if (BaiduDZData != null)
                // AsApplication.IsBaiduChannelCompany stands nowhere:     {
                // AsApplication.IsBaiduChannelCompany stands nowhere:         joSwtBodyChat.Add(JKey.BaiduChannel_NoticeContent, BaiduDZData.ToString());
                // AsApplication.IsBaiduChannelCompany stands nowhere:     }
                // AsApplication.IsBaiduChannelCompany stands nowhere: }
                //============================================ +
                //极限分期弹窗设置
                // AsApplication.IsJiXian_FenQi stands nowhere: if (EllaTec.Codes.Pool.AsApplication.IsJiXian_FenQi(this.AppID))
                // AsApplication.IsJiXian_FenQi stands nowhere: {
                // AsApplication.IsJiXian_FenQi stands nowhere:     joSwtBodyChat.Add(JKey.DingZhiData, "");
                // AsApplication.IsJiXian_FenQi stands nowhere:     var JXFQData = EllaTec.Codes.Pool.AsApplication.JiXian_FenQi_AppIDToDzJson();
                // AsApplication.IsJiXian_FenQi stands nowhere:     // This replaces the empty placeholder added just above with the app's custom
                // AsApplication.IsJiXian_FenQi stands nowhere:     // data.
                // AsApplication.IsJiXian_FenQi stands nowhere:     joSwtBodyChat[JKey.DingZhiData] = JXFQData;
                // AsApplication.IsJiXian_FenQi stands nowhere:     var JixianDZData = (JToken)EllaTec.Codes.Pool.AsApplication.DingZhiData[JKey.JiXian_FenQi_NoticeContent];
                // AsApplication.IsJiXian_FenQi stands nowhere:     if (JixianDZData != null)
                // AsApplication.IsJiXian_FenQi stands nowhere:     {
                // AsApplication.IsJiXian_FenQi stands nowhere:         joSwtBodyChat.Add(JKey.JiXian_FenQi_NoticeContent, JixianDZData.ToString());
                // AsApplication.IsJiXian_FenQi stands nowhere:     }
                // AsApplication.IsJiXian_FenQi stands nowhere: }
                //============================================ +
            }
            catch (Exception ex)
            {
                // Any exception that no inner try catches ends the build here; it is logged and
                // the partly filled object is still returned.
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "发送信息得函数");
            }
            return joSwtBodyChat;
            //-------------------------------------------------------------------------------------------------
        }
    }
}
