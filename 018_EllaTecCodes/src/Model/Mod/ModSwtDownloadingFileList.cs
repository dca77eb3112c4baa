/*
 * Keeps a lock-guarded list of items keyed by fileId. Add takes the writer lock and inserts only
 * when no item already has that id. GetSingle reads under the reader lock. Del removes matches
 * under the writer lock. Each method releases its lock in finally and swallows exceptions, so a
 * failure shows up only as a false or default result.
 */
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Model.Mod
{
    public class ModSwtDownloadingFileList : PoolListBase<ModDoloadingItem>
    {
        public bool Add(string fileId)
        {
            var fileItem = new
            {
                fileId
            };

            try
            {
                m_Lock.AcquireWriterLock(-1);

                // A duplicate id is rejected here, so an id added only through Add appears at most
                // once.
                if (m_List.Where(p => p.fileId == fileItem.fileId).FirstOrDefault() == null)
                {
                    m_List.Add(new ModDoloadingItem()
                    {
                        fileId = fileId
                    });
                    return true;
                }
                return false;
            }
            catch
            {

            }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }

            // This line is reached only when the locked block throws, because both branches above
            // return.
            return false;
        }

        public ModDoloadingItem GetSingle(string fileId)
        {
            var fileItem = new
            {
                fileId = fileId
            };

            // This empty item is returned only if the lookup throws. A lookup that finds nothing
            // replaces it with null.
            ModDoloadingItem result = new ModDoloadingItem();

            try
            {
                m_Lock.AcquireReaderLock(-1);

                // FirstOrDefault gives null when no item has this fileId, so callers must check
                // for null.
                result = m_List.Where(p => p.fileId == fileItem.fileId).FirstOrDefault();

                return result;
            }
            catch
            {

            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return result;
        }

        public bool Del(string fileId)
        {
            bool delresult = false;
            
            List<ModDoloadingItem> delitem = new List<ModDoloadingItem> { };

            try
            {
                m_Lock.AcquireWriterLock(-1);

                // The loop iterates over a copy, so removing from m_List does not break the
                // enumeration.
                delitem.AddRange(m_List);
                foreach (ModDoloadingItem l in delitem)
                {
                    if (l.fileId == fileId)
                    {
                        m_List.Remove(l);
                        // The loop goes on after a match, so every item with this id is removed,
                        // not just the first.
                        delresult = true;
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
            return delresult;
        }
    }

    public class ModDoloadingItem
    {
        public string fileId { get; set;}
        /// <summary>
        /// Nothing in this list's methods sets processId, so items added by Add keep 0.
        /// </summary>
        public int processId { get; set; }
    }
}
