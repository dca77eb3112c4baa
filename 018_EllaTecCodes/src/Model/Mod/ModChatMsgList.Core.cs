using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// The queries on one chat's messages (ModChatItem.MsgList / ChatMsgList) that the callers make beyond those of
    /// PoolListBase (the list of messages itself, its lock, Add, GetList, GetItem ...): the piece stood nowhere;
    /// written from its callers.
    /// </summary>
    public partial class ModChatMsgList : PoolListBase<ModChatMsgItem>
    {

        /// <summary>The messages as a table with their MsgID, in arrival order (GetMaxMsgId samples it).</summary>
        public DataTable MsgTable
        {
            get
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("MsgID", typeof(string));
                foreach (ModChatMsgItem item in GetList()) dt.Rows.Add(item.MsgID);
                return dt;
            }
        }

        /// <summary>The messages shown from index <paramref name="start"/> on; system messages only when asked for.</summary>
        public List<ModChatMsgItem> GetShowChatList(int start, bool withSystemMsg)
        {
            return GetList().Skip(Math.Max(0, start)).Where(m => withSystemMsg || m.MsgSource != EnumMsgSource.System).ToList();
        }

        public int GetNoReadCount() => GetCountByWhere((Func<ModChatMsgItem, bool>)(m => !m.IsRead));

        public void SetMsgRead()
        {
            foreach (ModChatMsgItem item in GetList()) item.IsRead = true;
        }

        public void SetIsCheHui(string msgId) => ForMsg(msgId, m => m.IsCheHui = true);

        public void SetIsDownLoad(string msgId) => ForMsg(msgId, m => m.IsDownLoad = true);

        public void SetIsRobot(string msgId, bool isRobot) => ForMsg(msgId, m => m.IsRobot = isRobot);

        /// <summary>Marks the last seat message as a hosting (托管) reply.</summary>
        public void SetIsTuoGuanHuifu()
        {
            ModChatMsgItem last = GetList().LastOrDefault(m => m.MsgSource == EnumMsgSource.Operator);
            if (last != null) last.IsTuoGuanHuifu = true;
        }

        /// <summary>Marks the seat messages up to message id <paramref name="maxid"/> as read by the visitor; answers how many changed.</summary>
        public int SetIsVisitorReadKfMsg(int maxid)
        {
            int n = 0;
            foreach (ModChatMsgItem m in GetList())
            {
                if (m.MsgSource == EnumMsgSource.Operator && !m.IsVisitorReadKfMsg && int.TryParse(m.MsgID, out int id) && id <= maxid)
                {
                    m.IsVisitorReadKfMsg = true;
                    n++;
                }
            }
            return n;
        }

        public void SetVideoTimeLength(string videoId, int videoTimeLength) => ForVideo(videoId, m => m.VideoTimeLength = videoTimeLength);

        public void SetVideoToText(string videoId, string text) => ForVideo(videoId, m => m.VideoToText = text);

        /// <summary>Whether a message's text holds the search key of the talk page (no key: false).</summary>
        public bool IsContainsSearchKey(string key)
        {
            return !string.IsNullOrEmpty(key) && GetList().Any(m => m.MsgContent != null && m.MsgContent.Contains(key));
        }

        /// <summary>The messages whose text is the given promotion keyword note.</summary>
        public List<ModChatMsgItem> GetTGShuoMingMsg(string shuoMing) => GetList().Where(m => m.MsgContent == shuoMing).ToList();

        private void ForMsg(string msgId, Action<ModChatMsgItem> act)
        {
            ModChatMsgItem item = GetList().FirstOrDefault(m => m.MsgID == msgId);
            if (item != null) act(item);
        }

        private void ForVideo(string videoId, Action<ModChatMsgItem> act)
        {
            ModChatMsgItem item = GetList().FirstOrDefault(m => m.VideoID == videoId);
            if (item != null) act(item);
        }
    }
}
