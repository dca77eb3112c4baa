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
    }
}
