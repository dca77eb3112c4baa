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

        // Updates of the visitor of one chat, found by its Cid as UpdateSwtCustomerMaliceVisit (ModChatList.cs) finds it;
        // an unknown cid is skipped.

        private ModChatItem GetItemByCid(string cid)
        {
            return GetItem(x => x.Cid.ToString() == cid);
        }

        /// <summary>The visitor's colour mark (its visitor type) and the name of that type.</summary>
        public void UpdateSwtCustomerColors(string cid, int colors, string visitorTypeName)
        {
            ModChatItem item = GetItemByCid(cid);
            if (item != null && item.SwtVisitorInfo != null)
            {
                item.SwtVisitorInfo.VisitorType = colors;
                item.SwtVisitorInfo.VisitorTypeName = visitorTypeName;
            }
        }

        /// <summary>The visitor's name, whether it was edited, and the chat's last change time.</summary>
        public void UpdateSwtCustomerCName(string cid, string cname, int editcnameflag, DateTime newtime)
        {
            ModChatItem item = GetItemByCid(cid);
            if (item != null && item.SwtVisitorInfo != null)
            {
                item.SwtVisitorInfo.CName = cname;
                item.SwtVisitorInfo.EditCname = editcnameflag;
                item.NewTime = newtime;
            }
        }

        public void UpdateSwtCustomerAdminNote(string cid, string adminNote)
        {
            ModChatItem item = GetItemByCid(cid);
            if (item != null && item.SwtVisitorInfo != null)
            {
                item.SwtVisitorInfo.AdminNote = adminNote;
            }
        }

        public void UpdateSwtCustomerLastOName(string cid, string lastOName)
        {
            ModChatItem item = GetItemByCid(cid);
            if (item != null && item.SwtVisitorInfo != null)
            {
                item.SwtVisitorInfo.LastOName = lastOName;
            }
        }

        /// <summary>The visitor id the server gave the chat's visitor, and the chat's last change time.</summary>
        public void UpdateSwtCustomerVisitorID(string cid, string visitorId, DateTime newtime)
        {
            ModChatItem item = GetItemByCid(cid);
            if (item != null && item.SwtVisitorInfo != null)
            {
                item.SwtVisitorInfo.VisitorID = visitorId;
                item.NewTime = newtime;
            }
        }

        /// <summary>Takes the chats of these sessions out of the pool (CommonTask.2 Tick: ended chats older than RemoveEndedChatMinutes).</summary>
        public void RemoveSessionBySessionids(List<string> sessionIds)
        {
            if (sessionIds == null || sessionIds.Count == 0)
            {
                return;
            }
            DeleteByWhere(x => sessionIds.Contains(x.SessionID));
        }

        /// <summary>The operator now serving the chat of the session, as the sync reports it (its id and name), and the chat's last change time.</summary>
        public void UpdateOperator(string sessionId, string operatorId, string operatorName, DateTime newtime)
        {
            ModChatItem item = GetChatItem(sessionId);
            if (item != null)
            {
                item.Operator = operatorId;
                if (item.SwtVisitorInfo != null)
                {
                    item.SwtVisitorInfo.LastOName = operatorName;
                }
                item.NewTime = newtime;
            }
        }

        /// <summary>Copies the visitor archive's customer level onto the chat of the session (CefAsyncQuick.5).</summary>
        public void UpdateLevel(string sessionId, int level, string levelName)
        {
            ModChatItem item = GetChatItem(sessionId);
            if (item != null)
            {
                item.Level = level;
            }
        }
    }
}
