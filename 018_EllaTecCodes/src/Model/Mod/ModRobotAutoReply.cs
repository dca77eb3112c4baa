/*
 * Parses a JSON array of auto-reply items and hands their texts out one at a time. IsReady reports
 * whether any item is still unsent. GetNextAutoReplyMsg returns the first unsent item's text once
 * that item's interval has passed since the last chat message, and marks the item as sent.
 * ResetMsgList clears every sent flag so the sequence can start again.
 */
using System;
using System.Linq;

namespace EllaTec.Codes.Model.Mod
{
    public class ModRobotAutoReply
    {
        /// <summary>
        /// Keeps the raw setting string passed to the constructor.
        /// </summary>
        string autoreplymsg_settingstring;

        public System.Collections.Generic.List<ModRobotAutoReply_MsgItem> MsgList { get; set; }

        public ModRobotAutoReply(string autoreplymsg_settingstring)
        {
            this.autoreplymsg_settingstring = autoreplymsg_settingstring;

            // A null or empty setting leaves MsgList null, so IsReady returns false.
            if (string.IsNullOrEmpty(this.autoreplymsg_settingstring))
            {
                return;
            }
            try
            {
                MsgList = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.List<ModRobotAutoReply_MsgItem>>(autoreplymsg_settingstring);
            }
            catch (Exception exception)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(exception, "json反序列化配置失败");
                // On a parse failure the error is logged and MsgList is set to null, so the
                // constructor does not throw.
                MsgList = null;
            }

        }

        public bool IsReady()
        {
            //如果存在消息，或者指定间隔时间后消息未被发送出去
            return MsgList != null && MsgList.Count(x => x.IsSent == false) > 0;
        }

        public void ResetMsgList() {
            foreach (var x in MsgList)
            {
                x.IsSent = false;
            }
        }

        /// <summary>
        /// 取得自动回复消息，如果没有则返回null，检查的逻辑应当严谨
        /// </summary>
        /// <param name="lastMsg"></param>
        /// <returns></returns>
        public string GetNextAutoReplyMsg(ModChatMsgItem lastMsg)
        {
            ModRobotAutoReply_MsgItem item = null;

            // Items are handed out strictly in list order, and a later item is never checked while
            // an earlier one is unsent.
            item = MsgList.FirstOrDefault(x => x.IsSent == false);
            if (item != null)
            {
                //消息未发送，检查消息的时间
                if (lastMsg.MsgTime.AddSeconds(item.AutoMsgIntervalTime) <= DateTime.Now)
                {
                    var msg = item.AutoMsgText;
                    // The item is marked as sent before returning, so the next call moves on to
                    // the following item.
                    item.IsSent = true;

                    EllaTec.Codes.Common.CustomLog.AddDevLog(EllaTec.Codes.Common.CustomLog.LogChannel.托管, string.Format("检查自动回复消息，lastmsg:{0}，交互间隔:{1}秒，nowdatetime:{2}",
                        lastMsg.MsgTime.ToString("yyyy-MM-dd HH:mm:ss"),
                        item.AutoMsgIntervalTime,
                        lastMsg.MsgTime.AddSeconds(item.AutoMsgIntervalTime).ToString("yyyy-MM-dd HH:mm:ss"),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")));

                    return msg;
                }
            }

            //未找到消息
            return null;
        }
    }
}
