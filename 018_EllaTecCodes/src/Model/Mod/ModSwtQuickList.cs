/*
 * Keeps the items in the inherited list and guards every read and change with the inherited
 * reader/writer lock. Each method takes the writer lock with no timeout (-1), scans m_List, and
 * releases the lock in finally. Add skips an item that repeats an existing (ID, SiteId,
 * BelongToUser) triple. The order and status setters match on ID alone.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Model.Mod
{
    public class ModSwtQuickList : PoolListBase<ModSwtQuickItem>
    {
        public override void Add(ModSwtQuickItem item)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                // Suppose an item (5, "a", "") is already stored. A new item (5, "a", "u1") counts
                // 0 and is added. A second (5, "a", "") counts 1 and is dropped without any signal
                // to the caller.
                int num = (from o in m_List
                    where o.ID == item.ID && o.SiteId == item.SiteId && o.BelongToUser == item.BelongToUser
                    select o).Count();
                if (num <= 0)
                {
                    m_List.Add(item);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "");
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        public void SetQuickOrder(int id, int order)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                // Matching is on ID only, so every item with this ID gets the same order, whatever
                // its site or owner.
                foreach (ModSwtQuickItem item in this.m_List)
                {
                    if (item.ID == id)
                    {
                        item.Order = order;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ModSwtQuickList.SetQuickOrder");
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        public void UpdateGroupCloseOpenStatus(int id, int openclose)
        {
            bool flag = default(bool);
            try
            {
                m_Lock.AcquireWriterLock(-1);
                foreach (ModSwtQuickItem item in this.m_List)
                {
                    // The flag is recomputed for each item, and every item whose ID matches is
                    // updated, not just the first.
                    flag = item.ID == id;
                    if (flag)
                    {
                        item.GroupCloseOpenStatus = openclose;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "");
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// The value "-1" for belongtouser removes every item of the site, whatever its owner. Any
        /// other value removes only that owner's items on the site.
        /// </summary>
        public void RemoveBySiteId(string siteid, string belongtouser = "-1")
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                // Matches are gathered first and removed afterwards. Removing inside the index
                // loop would shift the later items down, so the loop would skip some of them.
                // List.Remove removes the first entry that equals each collected item, and the
                // default equality for this class is by reference.
                List<ModSwtQuickItem> list = new List<ModSwtQuickItem>();
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (belongtouser == "-1")
                    {
                        if (m_List[i].SiteId == siteid)
                        {
                            list.Add(m_List[i]);
                        }
                    }
                    else
                    {
                        if (m_List[i].SiteId == siteid && m_List[i].BelongToUser == belongtouser)
                        {
                            list.Add(m_List[i]);
                        }
                    }
                }
                if (list.Count > 0)
                {
                    foreach (ModSwtQuickItem item in list)
                    {
                        m_List.Remove(item);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }
    }
}
