using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModChatItem
    {
        /// <summary>
        /// 获取左侧会话列表信息
        /// </summary>
        public JObject GetJsonForSwtLeftChat(ModSwtPoolSyncItem swtsyncitem)
        {
            // Builds one entry of the left-hand session list as a JObject; returns null for
            // KUAISHOU sessions, so callers must handle a missing entry.
            JObject jsonforswatleftchat;
            if (AppType == EnumAppType.KUAISHOU)
                return null;
            var lastruntime = "";
            var showtime = "";
            var num = 0; //消息队列长度
            var unread = 0;
            var mintueOffTime = -1; //响应超时时长
            long timediff = 0;
            var tm = new JObject();
            tm["seconds"] = PeldetraManager.PeldetraReVisitIntervalTime.As<long>();
            tm["extends"] = ByteDanceTuiGuangInfo.As<string>();

            tm["isSignPhoneContact"] = BaiduRobotInfo != null && BaiduRobotInfo.As<bool>() == false;

            {
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere: var bdConf = PeldetraManager.GetBaiduTGSubSourceConfig(AppID);
                // A missing config counts as disabled; when present, "enableMask" must hold a JSON
                // boolean or the cast throws.
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere: int isTzzx = bdConf != null ? (bool)bdConf["enableMask"] ? 1 : 0 : 0;
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere: if (isTzzx == 1)
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere: {
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere:     // A DBNull FirstVisitTime yields 1; otherwise seconds until FirstVisitTime
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere:     // plus the close-window minutes. Example: a visit 120 s ago with 5 minutes
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere:     // configured gives -120 + 300 = 180.
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere:     tm["seconds"] =
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere:         ((BaiduTuiGuangInfo.FirstVisitTime.GetType().Name.Equals("DBNull")
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere:               ? 0
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere:               : 1)
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere:              .Equals(0)
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere:              ? 1
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere:              : (int)
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere:                 ((int)(BaiduTuiGuangInfo.FirstVisitTime - DateTime.Now).TotalSeconds).As<int>() +
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere:                 (PeldetraManager.PeldetraReVisitTimeToCloseWindow.As<int>() * 60));
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere: }
                // PeldetraManager.GetBaiduTGSubSourceConfig stands nowhere: else
                {
                    tm["seconds"] = 0;
                }
            }
            // These extras apply to every app type; the per-channel branches below overwrite them
            // for the types they list. For BDTG without ShowFullUrl, the earlier ByteDance value
            // stays.
            if (BaiduTuiGuangInfo == null)
            {
                tm["extends"] = "";
            }
            else
            if (AppType != EnumAppType.BDTG)
            {
                tm["extends"] = BaiduTuiGuangInfo.As<string>();
            }
            else
            if (BaiduTuiGuangInfo.ShowFullUrl.AsTo(false) == true)
            {
                tm["extends"] = BaiduTuiGuangInfo.As<string>();
            }

            // Only SouGouCPC also replaces "seconds", using time since the chat opened.
            // EnumAppType.SouGouCPC stands nowhere: if (AppType == EnumAppType.SouGouCPC)
            // EnumAppType.SouGouCPC stands nowhere: {
            // EnumAppType.SouGouCPC stands nowhere:     tm["extends"] = SoGouCPCInfo.As<string>();
            // EnumAppType.SouGouCPC stands nowhere:     tm["seconds"] = (DateTime.Now - OpenTime).TotalSeconds;
            // EnumAppType.SouGouCPC stands nowhere: }
            // EnumAppType.ZNFZ stands nowhere: else if (AppType == EnumAppType.ZNFZ)
            // EnumAppType.ZNFZ stands nowhere: {
            // EnumAppType.ZNFZ stands nowhere:     tm["extends"] = ZNFZInfo.As<string>();
            // EnumAppType.ZNFZ stands nowhere: }
            // EnumAppType.QQBrowser stands nowhere: else if (AppType == EnumAppType.QQBrowser)
            // EnumAppType.QQBrowser stands nowhere: {
            // EnumAppType.QQBrowser stands nowhere:     tm["extends"] = QQBrowserInfo.As<string>();
            // EnumAppType.QQBrowser stands nowhere: }
            if (AppType == EnumAppType.WB)
            {
                tm["extends"] = WeiboInfo.As<string>();
            }
            // WeixinInfo stands nowhere: else if (AppType == EnumAppType.WEIXIN || AppType == EnumAppType.WeChat || AppType == EnumAppType.XIAOHS
            // WeixinInfo stands nowhere:     || AppType == EnumAppType.DOUYIN || AppType == EnumAppType.DouYinKF || AppType == EnumAppType.TianYanKan
            // WeixinInfo stands nowhere:     )
            // WeixinInfo stands nowhere: {
            // WeixinInfo stands nowhere:     tm["extends"] = WeixinInfo.As<string>();
            // WeixinInfo stands nowhere: }
            // EnumAppType.EWAI stands nowhere: else if (AppType == EnumAppType.EWAI)
            // EnumAppType.EWAI stands nowhere: {
            // EnumAppType.EWAI stands nowhere:     tm["extends"] = Ewai.As<string>();
            // EnumAppType.EWAI stands nowhere: }
            // EnumAppType.CQQHYC stands nowhere: else if (AppType == EnumAppType.CQQHYC)
            // EnumAppType.CQQHYC stands nowhere: {
            // EnumAppType.CQQHYC stands nowhere:     tm["extends"] = CPPHXG.As<string>();
            // EnumAppType.CQQHYC stands nowhere: }
            // EnumAppType.SOUKEHYC stands nowhere: else if (AppType == EnumAppType.SOUKEHYC)
            // EnumAppType.SOUKEHYC stands nowhere: {
            // EnumAppType.SOUKEHYC stands nowhere:     tm["extends"] = SoukeInfo.As<string>();
            // EnumAppType.SOUKEHYC stands nowhere: }
            // EnumAppType.YIHAOSHANGMENG stands nowhere: else if (AppType == EnumAppType.YIHAOSHANGMENG)
            // EnumAppType.YIHAOSHANGMENG stands nowhere: {
            // EnumAppType.YIHAOSHANGMENG stands nowhere:     tm["extends"] = CPPHXG.As<string>();
            // EnumAppType.YIHAOSHANGMENG stands nowhere: }
            // EnumAppType.HUAWEIGRID stands nowhere: else if (AppType == EnumAppType.HUAWEIGRID)
            // EnumAppType.HUAWEIGRID stands nowhere: {
            // EnumAppType.HUAWEIGRID stands nowhere:     tm["extends"] = HWInfo.As<string>();
            // EnumAppType.HUAWEIGRID stands nowhere: }
            // EnumAppType.QQADG stands nowhere: else if (AppType == EnumAppType.QQADG)
            // EnumAppType.QQADG stands nowhere: {
            // EnumAppType.QQADG stands nowhere:     tm["extends"] = QQInfo.As<string>();
            // EnumAppType.QQADG stands nowhere: }
            // EnumAppType.QQZNZX stands nowhere: else if (AppType == EnumAppType.QQZNZX)
            // EnumAppType.QQZNZX stands nowhere: {
            // EnumAppType.QQZNZX stands nowhere:     tm["extends"] = QQZNZXInfo.As<string>();
            // EnumAppType.QQZNZX stands nowhere: }
            else if (AppType == EnumAppType.SouGouTG)
            {
                tm["extends"] = SoGouTGInfo.As<string>();
            }
            else if (AppType == EnumAppType.SogouZNZX)
            {
                tm["extends"] = SoGouTGInfo.As<string>();
            }
            else if (AppType == EnumAppType.TG360)
            {
                tm["extends"] = TG360Info.As<string>();
            }
            // EnumAppType.PPROBOT stands nowhere: else if (AppType == EnumAppType.PPROBOT)
            // EnumAppType.PPROBOT stands nowhere: {
            // EnumAppType.PPROBOT stands nowhere:     tm["extends"] = PPROBOTInfo.As<string>();
            // EnumAppType.PPROBOT stands nowhere: }
            // EnumAppType.TTRRobot stands nowhere: else if (AppType == EnumAppType.TTRRobot)
            // EnumAppType.TTRRobot stands nowhere: {
            // EnumAppType.TTRRobot stands nowhere:     tm["extends"] = TTRInfo.As<string>();
            // EnumAppType.TTRRobot stands nowhere: }
            else if (AppType == EnumAppType.JULIANG)
            {
                tm["extends"] = JuLiangTGInfo.As<string>();
            }
            else if (AppType == EnumAppType.ALiOcpcTG)
            {
                tm["extends"] = ShenMaTGInfo.As<string>();
            }

            tm["chatkind"] = Kind44Info;
            // MsgList may be null here, leaving num at 0, but the "visitorsmsgcount" line below
            // reads MsgList.Count without a check.
            if (MsgList != null) num = MsgList.GetCountAll();

            unread = 0;
            if (num > 0)
            {
                // Iterate over a new list instance, so indexes stay within the num counted above.
                var chatmsglist = MsgList.GetNewInstanceList();
                DateTime uptime;
                ModChatMsgItem ccmi;
                // Walks from the newest message backwards and stops at the first visitor message,
                // so the times below describe the latest visitor message.
                for (var i = (num - 1); i >= 0; i--)
                {
                    uptime = chatmsglist[i].MsgTime;
                    ccmi = chatmsglist[i];
                    if (ccmi.MsgSource == EnumMsgSource.Visitor)
                    {
                        if (lastruntime == "")
                        {
                            showtime = uptime.ToString("yyyy-MM-dd HH:mm:ss");
                            // Whole minutes since that message; it stays -1 when no visitor
                            // message exists and is clamped to 0 below.
                            mintueOffTime = (int)(DateTime.Now - uptime).TotalMinutes;
                            lastruntime = SmartGetTimeAgo(uptime);

                            break;
                        }
                    }

                }
                // Seconds since the newest message of any source; clock skew can make it negative.
                timediff = ((DateTime.Now - chatmsglist[num - 1].MsgTime).TotalSeconds).As<long>();
                if (timediff < 0)
                {
                    timediff = 0;
                }
                // The value is reset to 0 after the clamp, so "js" is always 0.
                timediff = 0;

            }
            tm["js"] = timediff;
            tm["lmsg"] = 0;
            if (mintueOffTime < 0) mintueOffTime = 0;
            tm["offTime"] = mintueOffTime.As<int>();
            tm["firstvisitdate"] = showtime;
            tm["fvisittimetag"] = lastruntime;
            tm["visitsource"] = GetSourceType();

            tm["uid"] = SessionID;
            tm["lrt"] = lastruntime;
            tm["mcs"] = num;
            tm["mtype"] = 1;
            // Marks the entry that matches the currently open chat; "hygyChat" below repeats the
            // same test.
            if (AsApplication.CurrentChatInfo.SessionID == SessionID)
            {
                tm["new_chat_flag"] = 1;
            }
            else
            {
                tm["new_chat_flag"] = 0;
            }
            // Plain substring test on the session id, case-sensitive.
            tm["cpcsave"] = SessionID.Contains("top") ? 1 : 0;
            tm["unread"] = unread;
            tm["isrobot"] = RobotState == 1 ? 1 : 0;
            tm["robot_receive"] = RobotReceive.As<int>();
            tm["vheade405"] = "";
            tm["sourceid"] = 1;
            tm["stopHp"] = SessionStopHP;
            tm["ateam_code"] = "";
            // Kinds 0 and 9 clear visitor_code and hwParams. Any other kind except 89 clears the
            // same fields, and ateam_code is already empty, so kind 89 alone gets no visitor_code
            // or hwParams key.
            if (ChatKind == 0 || ChatKind == 9)
            {
                tm["visitor_code"] = "";
                tm["hwParams"] = "";
            }
            else if (ChatKind != 89)
            {
                tm["ateam_code"] = "";
                tm["visitor_code"] = "";
                tm["hwParams"] = "";
            }


            tm["widgetcode"] = 0;
            tm["mineed"] = 0;
            tm["operators"] = new JArray();
            tm["last_operator"] = Operator;
            tm["visitorname"] = GetCName();
            // Name and display name share one source.
            tm["visitordispname"] = GetCName();
            tm["visitortext"] = "";
            tm["exp1"] = "";
            tm["exp2"] = "";
            tm["exp3"] = "";
            tm["starttimeLx"] = "";
            // Written under "isInChat" and again as "isinchat", so both spellings are present.
            tm["isInChat"] = IsInChat ? 1 : 0;
            tm["islocked"] = 0;
            tm["msgdraft"] = "";

            tm["istop"] = IsTop ? 1 : 0;
            tm["isinchat"] = IsInChat ? 1 : 0;
            tm["isinvited"] = IsInvited ? 1 : 0;
            tm["ismsgnotice"] = IsMsgNotice ? 1 : 0;
            tm["status"] = ((int)Status);
            tm["visitorsmsgcount"] = MsgList.GetCountAll();
            // True whenever any message exists, whatever its source.
            tm["alreadyRecvVisitorMessage"] = MsgList.GetCountAll() > 0;
            tm["tuoguanrobot"] = IsTuoGuanRobot;
            tm["is_transfered_warn"] = IsTransferedWarn;
            tm["hygyChat"] = (SessionID == AsApplication.CurrentChatInfo.SessionID) ? 1 : 0;
            tm["cg_content"] = InputCaoGaoContent ?? string.Empty;


            tm["leavingPhoneTurely"] = IsLeavingPhoneTurely;
            tm["suspectedLeavingPhone"] = SuspectedLeavingPhone;


            jsonforswatleftchat = tm;
            return jsonforswatleftchat;
        }
    }
}
