/*
 * Keeps a client's settings in two stores: a dictionary of raw string values keyed by
 * EnumSwtSettingParaKey, and a concurrent dictionary of per-user entries built from one of those
 * keys. The constructor also sets defaults for a large set of reminder flags, sound names and
 * history-type codes held as auto-properties. SetSwtKeySettingsInfo stores a raw value and, only
 * for OperatorManualReceiveRobotCount, URL-decodes it and splits it into per-user entries that
 * GetSettingSubdivide_OperatorManualReceiveRobotCount later looks up and parses as two integers.
 * UpdateSwtKeySettingsInfo changes only keys that already exist, and IsRobotCanChat reads
 * RobotFirst and RobotFirstTime from the raw store and compares them with the current clock time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    //客户端，SWT设置集合
    public partial class ModSwtSetting
    {
        #region 私有变量

        /// <summary>
        /// 客户端配置信息参数：Key：键，Value：值
        /// </summary>
        private readonly Dictionary<EnumSwtSettingParaKey, string> dicSettingsInfo = new Dictionary<EnumSwtSettingParaKey, string>();

        /// <summary>
        /// 客户端配置信息（细分项参数）：Key：键，Value：键=值
        /// </summary>
        private ConcurrentDictionary<string, string> ccSettingsInfo;


        #endregion


        #region 构造函数

        public ModSwtSetting()
        {
            //配置信息集合
            ccSettingsInfo = new ConcurrentDictionary<string, string>();

            //  来访-提醒集合
            Remind_NewVisitor_NotifyIconFlash = true;//托盘闪烁
            // Remind_Transfer_BarFlash has not been assigned yet at this point in the constructor,
            // so it still holds false and this flag starts as true. The same holds for the
            // new-chat and guest-message bar-flash flags below; moving a Remind_Transfer_BarFlash
            // assignment above them would change their defaults.
            Remind_NewVisitor_BarFlash = !Remind_Transfer_BarFlash;//标题栏闪烁
            // Sound names are read from General_OtherConfigsettings once, when the object is
            // built.
            Remind_NewVisitor_Sound = EllaTec.Codes.Common.Config.General_OtherConfigsettings.notify_sound_visitR;//音乐
            Remind_NewVisitor_AutoOpen = false;//自动弹窗
            // Remind_NewVisitor_ShowBalloon is not set here, so it starts false, while the balloon
            // flags of the other reminder groups start true.
            Remind_NewVisitor_PlaySound = true;//播放音乐

            //新消息提醒
            Remind_NewChat_NotifyIconFlash = true;//托盘闪烁
            Remind_NewChat_BarFlash = !Remind_Transfer_BarFlash;//标题栏闪烁
            Remind_NewChat_Sound = EllaTec.Codes.Common.Config.General_OtherConfigsettings.notify_sound_visitH;//音乐
            // The robot-to-me chat sound starts with the same value as the new-chat sound, but the
            // two are separate properties and can change on their own.
            Remind_NewRobotToMeChat_Sound = EllaTec.Codes.Common.Config.General_OtherConfigsettings.notify_sound_visitH;//机器人转人工到我的会话，新消息提示音
            Remind_NewChat_ShowBalloon = true;//气泡提示
            Remind_NewChat_AutoOpen = false;//自动弹窗
            Remind_NewChat_PlaySound = true;//播放音乐

            //访客消息提醒
            Remind_GuestMsg_NotifyIconFlash = true;//托盘闪烁
            Remind_GuestMsg_BarFlash = !Remind_Transfer_BarFlash;//标题栏闪烁
            Remind_GuestMsg_Sound = EllaTec.Codes.Common.Config.General_OtherConfigsettings.notify_sound_MessageM;//音乐
            Remind_GuestMsg_ShowBalloon = true;//气泡提示
            Remind_GuestMsg_AutoOpen = false;//自动弹窗
            Remind_GuestMsg_PlaySound = true;//播放音乐
            Remind_GuestMsg_Robot_PlaySound = false;//机器人会话访客新消息，是否提示播放声音

            //会话转接提醒
            Remind_Transfer_NotifyIconFlash = true;//托盘闪烁
            Remind_Transfer_Sound = EllaTec.Codes.Common.Config.General_OtherConfigsettings.notify_sound_visitT;//音乐
            Remind_Transfer_ShowBalloon = true;//气泡提示
            Remind_Transfer_AutoOpen = false;//自动弹窗
            Remind_Transfer_PlaySound = true;//播放音乐
            // The copy-WeChat sound starts as an empty string, not as a configured sound name.
            Remind_CopyWxSound = "";

            //机器人坐席组新访客提醒
            Remind_NewRobotChat_ShowBalloon = true;//气泡提示
            Remind_NewRobotChat_PlaySound = false;//播放音乐
            Remind_NewRobotChat_NotifyIconFlash = true;//托盘闪烁
            // This copies the tray-flash value assigned just above, so it starts as true; if the
            // two lines swapped places it would copy false.
            Remind_NewRobotChat_BarFlash = Remind_NewRobotChat_NotifyIconFlash;//标题栏闪烁
            Remind_NewRobotChat_Sound = EllaTec.Codes.Common.Config.General_OtherConfigsettings.notify_sound_robot_group_newconsulter;//音乐

            Remind_LostConnection_ShowWarning = true;//调起客户端时失去连接，警告弹窗


            //访客留言客户联系方式提醒
            guestmsg_contact_ShowBalloon = false;
            guestmsg_contact_AutoOpen = false;
            guestmsg_contact_PlaySound = false;
            guestmsg_contact_Sound = EllaTec.Codes.Common.Config.General_OtherConfigsettings.notify_sound_visitor_contact;

            guestmsg_contact_robot_ShowBalloon = false;
            guestmsg_contact_robot_AutoOpen = false;
            guestmsg_contact_robot_PlaySound = false;
            guestmsg_contact_robot_Sound = EllaTec.Codes.Common.Config.General_OtherConfigsettings.notify_sound_visitor_contact;

            //访客留言客户联系方式识别
            guestmsg_contact_check_phone = false;// 手机号码
            guestmsg_contact_check_mail = false; //邮箱地址
            guestmsg_contact_check_weixin = false;// 微信号
            guestmsg_contact_check_qq = false;          // qq


            // Default balloon-tip timeout; the constructor sets no other value.
            Remind_ShowBalloon_Tip_Timeout = 3;
            Remind_IsSHow_Tip = true;





            //【历史记录值】-----//1:显示留言，2显示通知，3显示系统会话，4显示访客新发起，5在线发起，6主动邀请，7接受邀请 8在线转人工 9机器人转接人工
            HistoryChatType_YiBanVisitor = 0;//访客【会话_普通消息】
            HistoryChatType_YiBanOperator = 1;//坐席【会话_普通消息】
            HistoryChatType_JiaoHaoVisitor = 3;//访客【会话_叫号消息】显示系统会话
            HistoryChatType_JiaoHaoOperator = 3; //坐席【会话_叫号消息】显示系统会话
            HistoryChatType_JiJiaOperator = 10; // 机器人叫人工
            HistoryChatType_JiJiaVisitor = 10;

            // Auto-login and saved-password both start disabled on every new instance.
            IsAutoLogin = false;            //记住服务器连接密码：是否自动登陆客户端，是否记住密码
            IsSavePwd = false;              //记住密码
        }

        #endregion

        #region 公有属性

        /// <summary>
        /// Starts from true and returns false in only two cases: RobotFirst is "1", or RobotFirst
        /// is "3" and the current time falls inside the RobotFirstTime window. Any other value,
        /// including the empty string returned for a missing key, leaves the result true.
        /// </summary>
        public bool IsRobotCanChat
        {
            get
            {
                bool rt = true;
                string sstatus = GetSwtKeySettingsInfo(EnumSwtSettingParaKey.RobotFirst);
                if (sstatus == "1")
                {
                    rt = false;
                }
                else if (sstatus == "3")
                {
                    // RobotFirstTime is read as "begin,end", each given as minutes since midnight.
                    // The value needs at least two comma-separated parts, because the code indexes
                    // spll[1].
                    string[] spll = GetSwtKeySettingsInfo(EnumSwtSettingParaKey.RobotFirstTime).Split(',');
                    // Minutes are turned into "h:m" with no zero padding. For example, 1323 gives
                    // 1323/60 = 22 and 1323%60 = 3, which makes "22:3".
                    int temp = spll[0].ToInt() / 60;
                    var sbegintime = temp.ToString() + ":" + (spll[0].ToInt() % 60).ToString(); //当前 "22:03"
                    temp = spll[1].ToInt() / 60;
                    var sendtime = temp.ToString() + ":" + (spll[1].ToInt() % 60).ToString();
                    // Today's date, formatted by BelnoRix.ToDateTimeFormat_YMD_String, is put in
                    // front of each time so that both become full date-time strings for
                    // BelnoRix.ToDateTime.
                    var sbegintime_dt = BelnoRix.ToDateTimeFormat_YMD_String(DateTime.Now) + " " + sbegintime;
                    var sendtime_dt = BelnoRix.ToDateTimeFormat_YMD_String(DateTime.Now) + " " + sendtime;

                    var btb = BelnoRix.ToDateTime(sbegintime_dt);
                    var endtb = BelnoRix.ToDateTime(sendtime_dt);

                    // A begin later than the end marks a window that crosses midnight. Example
                    // with 22:00–06:00: at 03:00, now is before today's 06:00, so begin moves back
                    // to yesterday 22:00. At 23:30, end moves forward to tomorrow 06:00. Either
                    // way now falls inside the window and the result is false.
                    if (btb > endtb)
                    {
                        if (DateTime.Now < endtb)
                            btb = btb.AddDays(-1);
                        else
                            endtb = endtb.AddDays(1);
                    }

                    // Both comparisons are strict, so a time exactly at the begin or end counts as
                    // outside and the result stays true. A window whose begin equals its end never
                    // matches.
                    if (DateTime.Now > btb && DateTime.Now < endtb)
                        rt = false;
                }
                return rt;
            }
        }



        /// <summary>
        /// SWt设置集合数量
        /// </summary>
        public int SettingsInfoCount { get { return dicSettingsInfo.Count; } }


        /// <summary>
        /// 新来访_购物车提醒，任务栏闪烁：true：表示是，false：否
        /// </summary>
        public bool Remind_NewVisitor_NotifyIconFlash
        {
            get;
            set;
        }

        /// <summary>
        /// 新来访_购物车提醒，标题栏闪烁：true：表示是，false：否
        /// </summary>
        public bool Remind_NewVisitor_BarFlash
        {
            get;
            set;
        }

        /// <summary>
        /// 新来访_购物车提醒，音乐
        /// </summary>
        public string Remind_NewVisitor_Sound
        {
            get;
            set;
        }

        /// <summary>
        /// 新来访_购物车提醒，气泡提示：true：表示是，false：否
        /// </summary>
        public bool Remind_NewVisitor_ShowBalloon
        {
            get;
            set;
        }

        /// <summary>
        /// 新来访_购物车提醒，自动弹出：true：表示是，false：否
        /// </summary>
        public bool Remind_NewVisitor_AutoOpen
        {
            get;
            set;
        }

        /// <summary>
        /// 新来访_购物车提醒，播放声音：true：表示是，false：否
        /// </summary>
        public bool Remind_NewVisitor_PlaySound
        {
            get;
            set;
        }



        /// <summary>
        /// 新消息提醒，任务栏闪烁：true：表示是，false：否
        /// </summary>
        public bool Remind_NewChat_NotifyIconFlash
        {
            get;
            set;
        }

        /// <summary>
        /// 新消息提醒，标题栏闪烁：true：表示是，false：否
        /// </summary>
        public bool Remind_NewChat_BarFlash
        {
            get;
            set;
        }

        public string Remind_NewChat_Sound
        {
            get;
            set;
        }

        public string Remind_NewRobotToMeChat_Sound
        {
            get;
            set;
        }

        /// <summary>
        /// 新消息提醒，气泡提示：true：表示是，false：否
        /// </summary>
        public bool Remind_NewChat_ShowBalloon
        {
            get;
            set;
        }

        /// <summary>
        /// 新消息提醒，自动弹出：true：表示是，false：否
        /// </summary>
        public bool Remind_NewChat_AutoOpen
        {
            get;
            set;
        }

        /// <summary>
        /// 新消息提醒，播放声音：true：表示是，false：否
        /// </summary>
        public bool Remind_NewChat_PlaySound
        {
            get;
            set;
        }




        /// <summary>
        /// 访客信息_购物车：任务栏闪烁：true：表示是，false：否
        /// </summary>
        public bool Remind_GuestMsg_NotifyIconFlash
        {
            get;
            set;
        }

        /// <summary>
        /// 访客信息_购物车：标题栏闪烁：true：表示是，false：否
        /// </summary>
        public bool Remind_GuestMsg_BarFlash
        {
            get;
            set;
        }

        /// <summary>
        /// 访客信息_购物车：音乐
        /// </summary>
        public string Remind_GuestMsg_Sound
        {
            get;
            set;
        }

        /// <summary>
        /// 访客信息_购物车：气泡提示：true：表示是，false：否
        /// </summary>
        public bool Remind_GuestMsg_ShowBalloon
        {
            get;
            set;
        }

        /// <summary>
        /// 访客信息_购物车：自动弹出：true：表示是，false：否
        /// </summary>
        public bool Remind_GuestMsg_AutoOpen
        {
            get;
            set;
        }

        /// <summary>
        /// 访客信息_购物车：播放声音：true：表示是，false：否
        /// </summary>
        public bool Remind_GuestMsg_PlaySound
        {
            get;
            set;
        }

        /// <summary>
        /// 机器人会话访客新消息，是否提示播放声音
        /// </summary>
        public bool Remind_GuestMsg_Robot_PlaySound
        {
            get;
            set;
        }


        /// <summary>
        /// 会话转接提醒，任务栏闪烁：true：表示是，false：否
        /// </summary>
        public bool Remind_Transfer_NotifyIconFlash
        {
            get;
            set;
        }

        /// <summary>
        /// 会话转接提醒，标题栏闪烁：true：表示是，false：否
        /// </summary>
        public bool Remind_Transfer_BarFlash
        {
            get;
            set;
        }

        /// <summary>
        ///  会话转接提醒，音乐
        /// </summary>
        public string Remind_Transfer_Sound
        {
            get;
            set;
        }

        /// <summary>
        /// 会话转接提醒，气泡提示：true：表示是，false：否
        /// </summary>
        public bool Remind_Transfer_ShowBalloon
        {
            get;
            set;
        }

        /// <summary>
        /// 会话转接提醒，自动弹出：true：表示是，false：否
        /// </summary>
        public bool Remind_Transfer_AutoOpen
        {
            get;
            set;
        }

        /// <summary>
        /// 会话转接提醒，播放声音：true：表示是，false：否
        /// </summary>
        public bool Remind_Transfer_PlaySound
        {
            get;
            set;
        }

        /// <summary>
        /// 复制微信号音效
        /// </summary>
        public string Remind_CopyWxSound
        {
            get;
            set;
        }


        /// <summary>
        /// 机器人坐席组新访客提醒，气泡提示：true：表示是，false：否
        /// </summary>
        public bool Remind_NewRobotChat_ShowBalloon
        {
            get;
            set;
        }

        /// <summary>
        /// 机器人坐席组新访客提醒，播放声音：true：表示是，false：否
        /// </summary>
        public bool Remind_NewRobotChat_PlaySound
        {
            get;
            set;
        }

        /// <summary>
        /// 机器人坐席组新访客提醒，任务栏闪烁：true：表示是，false：否
        /// </summary>
        public bool Remind_NewRobotChat_NotifyIconFlash
        {
            get;
            set;
        }

        /// <summary>
        /// 机器人坐席组新访客提醒，标题栏闪烁：true：表示是，false：否
        /// </summary>
        public bool Remind_NewRobotChat_BarFlash
        {
            get;
            set;
        }

        /// <summary>
        /// 机器人坐席组新访客提醒，音乐
        /// </summary>
        public string Remind_NewRobotChat_Sound
        {
            get;
            set;
        }

        /// <summary>
        /// 失去连接，弹窗提醒
        /// </summary>
        public bool Remind_LostConnection_ShowWarning
        {
            get;
            set;
        }


        //-------------------------------------------------

        /// <summary>
        /// 访客留言客户联系方式提醒，气泡提示：true：表示是，false：否
        /// </summary>
        public bool guestmsg_contact_ShowBalloon
        {
            get;
            set;
        }

        /// <summary>
        /// 访客留言客户联系方式提醒，自动弹出：true：表示是，false：否
        /// </summary>
        public bool guestmsg_contact_AutoOpen
        {
            get;
            set;
        }

        /// <summary>
        /// 访客留言客户联系方式提醒，播放声音：true：表示是，false：否
        /// </summary>
        public bool guestmsg_contact_PlaySound
        {
            get;
            set;
        }

        /// <summary>
        /// 访客留言客户联系方式提醒，音乐
        /// </summary>
        public string guestmsg_contact_Sound
        {
            get;
            set;
        }




        /// <summary>
        /// 访客留言客户联系方式提醒，气泡提示：true：表示是，false：否
        /// </summary>
        public bool guestmsg_contact_robot_ShowBalloon
        {
            get;
            set;
        }

        /// <summary>
        /// 访客留言客户联系方式提醒，自动弹出：true：表示是，false：否
        /// </summary>
        public bool guestmsg_contact_robot_AutoOpen
        {
            get;
            set;
        }

        /// <summary>
        /// 访客留言客户联系方式提醒，播放声音：true：表示是，false：否
        /// </summary>
        public bool guestmsg_contact_robot_PlaySound
        {
            get;
            set;
        }

        /// <summary>
        /// 访客留言客户联系方式提醒，音乐
        /// </summary>
        public string guestmsg_contact_robot_Sound
        {
            get;
            set;
        }


        /// <summary>
        /// 访客留言有手机号，是否检测提醒
        /// </summary>
        public bool guestmsg_contact_check_phone
        {
            get;
            set;
        }

        /// <summary>
        /// 访客留言有邮箱，是否检测提醒
        /// </summary>
        public bool guestmsg_contact_check_mail
        {
            get;
            set;
        }

        /// <summary>
        /// 访客留言有微信，是否检测提醒
        /// </summary>
        public bool guestmsg_contact_check_weixin
        {
            get;
            set;
        }

        /// <summary>
        /// 访客留言有QQ，是否检测提醒
        /// </summary>
        public bool guestmsg_contact_check_qq
        {
            get;
            set;
        }


        /// <summary>
        /// 托盘气泡是否显示->简化系统托盘消息气泡提示，0：不显示，1：显示
        /// </summary>
        public bool Remind_IsSHow_Tip
        {
            get;
            set;
        }

        /// <summary>
        ///  气泡提示显示时间layer.tips时间
        /// </summary>
        public int Remind_ShowBalloon_Tip_Timeout
        {
            get;
            set;
        }

        /// <summary>
        /// 聊天记录设置项
        /// </summary>
        public int HistoryChatType_JiJiaVisitor
        {
            get;
            set;
        }

        /// <summary>
        /// 聊天记录设置项
        /// </summary>
        public int HistoryChatType_JiJiaOperator
        {
            get;
            set;
        }

        /// <summary>
        /// 聊天记录设置项
        /// </summary>
        public int HistoryChatType_JiaoHaoVisitor
        {
            get;
            set;
        }

        /// <summary>
        /// 聊天记录设置项
        /// </summary>
        public int HistoryChatType_JiaoHaoOperator
        {
            get;
            set;
        }

        /// <summary>
        /// 聊天记录设置项
        /// </summary>
        public int HistoryChatType_YiBanVisitor
        {
            get;
            set;
        }

        /// <summary>
        /// 聊天记录设置项
        /// </summary>
        public int HistoryChatType_YiBanOperator
        {
            get;
            set;
        }

        /// <summary>
        /// 记住服务器连接密码：是否自动登陆客户端
        /// </summary>
        public bool IsAutoLogin { get; set; }

        /// <summary>
        /// 记住服务器连接密码：记住密码
        /// </summary>
        public bool IsSavePwd { get; set; }

        #endregion

        #region 公有方法


        /// <summary>
        /// 判断某个SETTING集合是否存在指定参数键
        /// </summary>
        /// <param name="key">参数键</param>
        public bool ContainsKey(EnumSwtSettingParaKey key)
        {
            // Checks only the raw dictionary; per-user entries in ccSettingsInfo are not looked
            // at.
            return dicSettingsInfo.ContainsKey(key);
        }

        /// <summary>
        /// 根据SETTING参数键，获取SETTING配置参数
        /// </summary>
        /// <param name="key">参数键</param>
        public string GetSwtKeySettingsInfo(EnumSwtSettingParaKey key)
        {
            // A missing key gives an empty string instead of throwing. A stored value comes back
            // unchanged, null included.
            string value = "";
            if (ContainsKey(key))
            {
                value = dicSettingsInfo[key];
            }
            return value;
        }

        /// <summary>
        /// 根据SETTING配置参数
        /// </summary>
        /// <param name="key">参数键</param>
        /// <param name="value">参数键值</param>
        public void SetSwtKeySettingsInfo(EnumSwtSettingParaKey key, string value)
        {
            // Inserts the key or overwrites it. The raw value is stored before any decoding, so
            // GetSwtKeySettingsInfo returns the still-encoded form.
            if (dicSettingsInfo.ContainsKey(key))
            {
                dicSettingsInfo[key] = value;
            }
            else
            {
                dicSettingsInfo.Add(key, value);
            }

            // Only this key is expanded. A blank or whitespace value is still stored raw but is
            // not parsed, so per-user entries from earlier calls stay in place. Entries are never
            // removed here, so users left out of a new value keep their old numbers.
            if (key == EnumSwtSettingParaKey.OperatorManualReceiveRobotCount && !string.IsNullOrWhiteSpace(value))
            {
                // After decoding, the value is a comma-separated list of space-separated "userId
                // max invite" items. For example, "u1 5 1,u2 3 0" produces, for u1, the entries "…
                // u1 最多同时接待"="5" and "… u1 超出邀请"="1".
                value = System.Web.HttpUtility.UrlDecode(value);

                string[] sarr = value.Split(',');
                for (int i = 0; i < sarr.Length; i++)
                {
                    string itemvalue = sarr[i];
                    var osSplit = itemvalue.Split(' ');
                    // Items with fewer than three space-separated parts are skipped, and any parts
                    // after the third are ignored. A doubled space produces an empty part and
                    // shifts the fields, because Split(' ') keeps empty entries.
                    if (osSplit != null && osSplit.Length > 2)
                    {
                        //坐席可人工同时接待多少会话  key:OperatorManualReceiveRobotCount   //下级列表
                        var usrKey = string.Format(EnumSwtSettingParaKey.OperatorManualReceiveRobotCount.ToString() + " {0}", osSplit[0]);

                        // The update delegate returns the new item value. If the same user appears
                        // twice in one value, the later item wins.
                        ccSettingsInfo.AddOrUpdate(usrKey + " 最多同时接待", osSplit[1], (_key, _oldValue) => _oldValue = osSplit[1]);   // 最大值
                        ccSettingsInfo.AddOrUpdate(usrKey + " 超出邀请", osSplit[2], (_key, _oldValue) => _oldValue = osSplit[2]);      // 是否可以继续邀请
                    }
                }
            }
        }

        /// <summary>
        /// 客户端配置信息集合：判断某个键是否存在，存在则更新值
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="value">值</param>
        public bool UpdateSwtKeySettingsInfo(EnumSwtSettingParaKey key, string value)
        {
            // Only keys that already exist are changed. For a missing key, the method logs the
            // message but adds nothing and returns false. Unlike SetSwtKeySettingsInfo, it never
            // refreshes the per-user entries, even for OperatorManualReceiveRobotCount.
            bool rt = false;
            try
            {
                //判断字典是否已经存储了该键值对
                if (dicSettingsInfo.ContainsKey(key))
                {
                    // The old value is saved first so the log line can show old and new values
                    // side by side.
                    string svalue = dicSettingsInfo[key];

                    //存在则更新此键的值
                    dicSettingsInfo[key] = value;
                    string skey = dicSettingsInfo[key];
                    // Reads the stored value back and compares it with the input using string
                    // equality. Right after the assignment this is true, including when both are
                    // null.
                    rt = skey == value;

                    CustomLog.AddDevLog(CustomLog.LogChannel.Kind75ConfigData, string.Format("修改配置 key:{0} oldvalue:{1} newvalue:{2}", key, svalue, skey));
                }
                else
                {
                    CustomLog.AddDevLog(CustomLog.LogChannel.Kind75ConfigData, string.Format("新增配置 key:{0}", key));
                }
            }
            catch (Exception eex)
            {
                // Any exception is logged and the method returns rt as it stood when the exception
                // was thrown.
                ErrorLog.AddErrorLog(eex, "UpdateSwtKeySettingsInfo 记录错误");
            }

            return rt;
        }
        #endregion

        #region 记录类获取值

        /// <summary>
        /// 获取坐席可人工同时接待多少会话  key:OperatorManualReceiveRobotCount   //下级列表
        /// </summary>
        /// <returns>成功返回true,失败返回false</returns>
        public bool GetSettingSubdivide_OperatorManualReceiveRobotCount(string userId, out int value1, out int value2)
        {
            // Both outputs start at 0. The method returns true only when both per-user entries
            // exist and both parse as int; for example, "5" and "1" give value1 = 5, value2 = 1
            // and true.
            bool b = false;
            value1 = 0;
            value2 = 0;
            try
            {
                // This must match the key format used by SetSwtKeySettingsInfo, or the lookups
                // below never succeed.
                string key = string.Format(EnumSwtSettingParaKey.OperatorManualReceiveRobotCount.ToString() + " {0}", userId);
                string str_max;
                string str_enable;

                if (ccSettingsInfo.TryGetValue(key + " 最多同时接待", out str_max))//是否可经人工同时接待
                {
                    if (ccSettingsInfo.TryGetValue(key + " 超出邀请", out str_enable))
                    {
                        // If the maximum parses but the invite value does not, value1 keeps the
                        // parsed number while int.TryParse leaves value2 at 0, and the method
                        // returns false.
                        if (int.TryParse(str_max, out value1))//最大值
                        {
                            if (int.TryParse(str_enable, out value2))
                            {
                                b = true;
                            }
                        }
                    }
                }

            }
            catch (Exception eex)
            {
                // On an exception the method returns false. The outputs keep whatever values were
                // assigned before the throw.
                b = false;
                ErrorLog.AddErrorLog(eex, "GetSettingSubdivide_OperatorManualReceiveRobotCount");
            }


            return b;
        }

        #endregion
    }
}
