using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 会话信息项
    /// </summary>
    public partial class ModChatItem
    {
        #region Chat基本传输急信息

        /// <summary>
        /// 会话传入时间
        /// </summary>
        public DateTime ChatTransferTime { get; set; }

        /// <summary>
        /// 会话传入客服
        /// </summary>
        public string ChatTransferOperator { get; set; }

        /// <summary>
        /// 接待人员类型
        /// </summary>
        public string ServerKind { get; set; }



        #endregion

        /// <summary>
        /// 会话状态
        /// </summary>
        public string Lng { get; set; }

        /// <summary>
        /// 是否在会话中
        /// </summary>
        public bool IsInChat { get; set; }

        /// <summary>
        /// 是否置顶显示
        /// </summary>
        public bool IsTop { get; set; }

        /// <summary>
        /// 是否新消息提醒
        /// </summary>
        public bool IsMsgNotice { get; set; }







        /// <summary>
        /// 会话对应的sessionid
        /// </summary>
        public string Lkb_Swt_Sessionid { get; set; }




        /// <summary>
        /// 会话是否已经发出新访客提醒
        /// </summary>
        public bool IsNewVisitorAlreadyNotice { get; set; }


        /// <summary>
        /// 44类型回传信息
        /// </summary>
        public JObject Kind44Info { get; set; }

        /// <summary>
        /// 百度智能提醒推荐的内容
        /// </summary>
        public string BDTGIntelligentReminderInfo { get; set; }


        /// <summary>
        /// 百度智能提醒推荐的内容(托管机器人)
        /// </summary>
        public string BDTGIntelligentReminderInfoForTuoGuan { get; set; }

        /// <summary>
        /// 获取kind44的对象的值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetKind44Value(string key)
        {
            // Every path returns a string and never null: a missing Kind44Info, a missing key or a
            // key whose token is null all give the empty string, so callers can test for "" and
            // cannot tell these cases apart.
            string result = "";
            // The null check on Kind44Info must come first; the && short-circuits, so the indexer
            // is never reached on a null object. The JObject indexer gives null for a key that is
            // not present instead of throwing.
            if (this.Kind44Info != null && this.Kind44Info[key] != null)
            {
                // JToken.ToString() formats the token as JSON, not as a bare value. A string value
                // usually comes back without quotes, but an object or array comes back as indented
                // JSON text, and a number comes back in its JSON form, e.g. 9 gives "9".
                result = this.Kind44Info[key].ToString();
            }
            else
            {
                // This assignment matches the initial value; it keeps both branches setting result
                // explicitly.
                result = "";
            }

            // The key is passed straight to the indexer, so a null key is not checked here before
            // the lookup.
            return result;
        }




        /// <summary>
        /// 上次客人在等待时间到的时候，机器人自动回复的内容 对应的ID（为了客人无任何回应的时候，只自动回复一次用的）
        /// </summary>
        public string LastGuestsWaitTimeoutAutoReply_VisitorMsgId { get; set; }

        /// <summary>
        /// 会话传过来的kind46中的bussid  （如果找不到机器人ID,可尝试使用该ID进行查找）
        /// </summary>
        public string BusinessID { get; set; }



        /// <summary>
        /// 消息脚标 //脚标的计数为会话消消息列表的个数  //目的是对应到某个位置的消息显示出来
        /// </summary>
        public int ShowMsgIndex { get; set; }

        /// <summary>
        /// 是否已发送会话基本信息给百度 1未发送 2已发送
        /// </summary>
        public int IsSendKFInfoToBaidu { get; set; }

        /// <summary>
        /// 会话转接次数    //转接过一次之后，不能被再次自动转接（需被用户转接后在可被自动或手动接入）
        /// </summary>
        public int AutoTransferCount { get; set; }


        /// <summary>
        /// 会话消息集合 
        /// </summary>
        public ModChatMsgList MsgList { get; set; }



        /// <summary>
        /// 百度推广信息
        /// </summary>
        public ModBaiDuTuiGuangInfo BaiduTuiGuangInfo { get; set; }

        /// <summary>
        /// 360推广信息
        /// </summary>
        public Mod360TGInfo TG360Info { get; set; }

        /// <summary>
        /// 字节跳动推广信息
        /// </summary>
        public ModByteDanceTGInfo ByteDanceTuiGuangInfo { get; set; }









        /// <summary>
        /// 访客轨迹 
        /// </summary>
        public List<ModSwtTrackInfo> SwtTrackInfos { get; set; }

       

        /// <summary>
        /// 机器人自动回复记录数据 //此处不维护数据内容,防止因为机器人的问题影响会话的稳定性
        /// </summary>
        public ModRobotHuaShuItem RobotHuaShuInfo { get; set; }


        /// <summary>
        /// 机器人自动回复记录数据(新)
        /// </summary>
        public ModRobotAutoReply RobotAutoReply { get; set; }


        /// <summary>
        /// 最后一次保存机器人智能应答对话记录的时间
        /// </summary>
        public DateTime SaveRobotHuaShuInfoTime { get; set; }

        /// <summary>
        /// 机器人发送到对话框的信息 
        /// 信息对应的MSGID - 消息对象
        /// </summary>
        public Dictionary<string, JObject> SendRobotImageMsgList { get; set; }

        /// <summary>
        /// 是否离开.访客手机端bool值(有延迟推送的问题)
        /// </summary>
        public bool IsLeavingPhone{ get; set; }

 
        /// <summary>
        /// 判断是否真正离线的.访客手机端bool值
        /// </summary>
        public bool IsLeavingPhoneTurely { get; set; }

        /// <summary>
        /// 疑似离线.访客手机端bool值
        /// </summary>
        public bool SuspectedLeavingPhone { get; set; }

        /// <summary>
        /// 是否可以恢复接入.访客手机端bool值
        /// </summary>
        public bool IsCanHuiFang { get; set; }

        /// <summary>
        /// 会话是否正在处理中
        /// </summary>
        [XmlIgnore()]
        public bool IsChatting
        {
            // Read-only and computed on every access, so it always follows Status and never holds
            // a separate value. XmlIgnore keeps it out of XML serialization; it has no setter, so
            // a restored object gets its value from Status anyway.
            get
            {
                // A session counts as being handled while it is chatting, being transferred or
                // already transferred. Any other EnumChatState value gives false, so a new state
                // that should count as active has to be added to this list.
                return (this.Status == EnumChatState.Chating || this.Status == EnumChatState.Transfered || this.Status == EnumChatState.Transfering);
            }
        }


        /// <summary>
        /// 会话是否以访客消息开始
        /// </summary>
        public bool IsChatStartWithVisitorMessage { get; set; }

        /// <summary>
        /// 智能机器人二开接口数据
        /// </summary>
        public JObject  DingZhiData { get; set; }



        /// <summary>
        /// 二开接口生成的Http接口跟踪数据
        /// </summary>
        public List<HttpTrackerModel> DingZhiHttpTrackerList { get; set; }





    }
}
