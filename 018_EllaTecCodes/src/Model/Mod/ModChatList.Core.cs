using System;
using System.Collections.Generic;
using System.Threading;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>Base of the chat pool (ModChatList): the locked item pool of the other lists, over chat items.</summary>
    public abstract class AbsSwtChatMsgBroder : PoolListBase<ModChatItem>
    {
        protected AbsSwtChatMsgBroder()
        {
            m_Lock = new ReaderWriterLock();
            m_List = new List<ModChatItem>();
        }
    }

    /// <summary>
    /// The chat pool's lookups that its callers use: one chat by its session id, and the list itself.
    /// </summary>
    public partial class ModChatList
    {
        /// <summary>The chats of the pool (the shared list, as GetList gives it).</summary>
        public List<ModChatItem> ChatItemList
        {
            get { return m_List; }
        }

        /// <summary>The chat whose SessionID is sessionId, null when the pool holds none.</summary>
        public ModChatItem GetChatItem(string sessionId)
        {
            return GetItem(x => x.SessionID == sessionId);
        }

        /// <summary>The chat whose visitor is visitorId, null when the pool holds none.</summary>
        public ModChatItem GetChatItemByVisitorID(string visitorId)
        {
            return GetItem(x => x.VisitorId == visitorId);
        }

        // The updates below change the one chat of the session in the pool; an unknown session is skipped.

        public void UpdateVisitEndTime(string sessionId, DateTime visitendtime)
        {
            ModChatItem item = GetChatItem(sessionId);
            if (item != null)
            {
                item.VisitEndTime = visitendtime;
            }
        }

        public void UpdateNewTime(string sessionId, DateTime newtime, DateTime statechangetime)
        {
            ModChatItem item = GetChatItem(sessionId);
            if (item != null)
            {
                item.NewTime = newtime;
                item.StateChangeTime = statechangetime;
            }
        }

        public void UpdateIsMini(string sessionId, bool ismini)
        {
            ModChatItem item = GetChatItem(sessionId);
            if (item != null)
            {
                item.IsMini = ismini;
            }
        }

        public void SetTop(string sessionId, bool isTop)
        {
            ModChatItem item = GetChatItem(sessionId);
            if (item != null)
            {
                item.IsTop = isTop;
            }
        }

        public void UpdateLkb_Swt_Sessionid(string sessionId, string lkbSwtSessionid)
        {
            ModChatItem item = GetChatItem(sessionId);
            if (item != null)
            {
                item.Lkb_Swt_Sessionid = lkbSwtSessionid;
            }
        }

        /// <summary>Notes that the history chat loadId of the session has been loaded.</summary>
        public void AddHistoryChatLoadID(string sessionId, string loadId)
        {
            ModChatItem item = GetChatItem(sessionId);
            if (item != null)
            {
                if (item.HistoryChatLoadIDList == null)
                {
                    item.HistoryChatLoadIDList = new List<string>();
                }
                item.HistoryChatLoadIDList.Add(loadId);
            }
        }

        public void ClearHistoryChatLoadID(string sessionId)
        {
            ModChatItem item = GetChatItem(sessionId);
            if (item != null && item.HistoryChatLoadIDList != null)
            {
                item.HistoryChatLoadIDList.Clear();
            }
        }
    

        /// <summary>
        /// Takes the chats of a site out of the pool when its last seat goes offline (CefAsyncAccounts); answers their
        /// session ids joined with commas, for the notices to clear.
        /// </summary>
        public string RemoveSessionBySite(string siteId, string userId)
        {
            List<string> removed = new List<string>();
            try
            {
                m_Lock.AcquireWriterLock(-1);
                foreach (ModChatItem item in m_List.FindAll(x => x.AppID == siteId))
                {
                    removed.Add(item.SessionID);
                    m_List.Remove(item);
                }
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
            return string.Join(",", removed);
        }

        /// <summary>Hands the chats of a site to another seat of it (CefAsyncAccounts, when one seat of several goes offline).</summary>
        public void SetAppUserId(string siteId, string userId)
        {
            foreach (ModChatItem item in GetList())
            {
                if (item.AppID == siteId)
                {
                    item.AppUserId = userId;
                }
            }
        }
}
}
