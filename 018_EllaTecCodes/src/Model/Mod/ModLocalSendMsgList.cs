/*
 * Extends the pooled message list with ID handling: GetNewID reads the highest ID under a read
 * lock and returns one above it, GetID maps a message text to its ID, and UpdateCishu raises Cishu
 * on matching items under a write lock.
 */
using System.Linq;

namespace EllaTec.Codes.Model.Mod
{
    public class ModLocalSendMsgList : PoolListBase<ModLocalSendMsgItem>
    {
        /// <summary>
        ///  获取新的id
        /// </summary>
        /// <returns></returns>
        public long GetNewID()
        {
            long id = 0;
            try
            {
                this.m_Lock.AcquireReaderLock(-1);

                // Max throws on an empty sequence, so an empty list keeps id at 0 and the first ID
                // handed out is 1.
                if (this.m_List.Count > 0)
                {
                    id = this.m_List.Max(o => o.ID);
                }

                // Negative IDs are clamped to 0, so a highest ID of -5 still yields 1.
                if (id < 0)
                {
                    id = 0;
                }
                id++;
            }
            catch
            {
            }
            finally
            {
                this.m_Lock.ReleaseReaderLock();
            }
            return id;
        }

        public void UpdateCishu(long id)
        {
            try
            {
                this.m_Lock.AcquireWriterLock(-1);

                // Every item carrying this id is incremented, not only the first.
                foreach (var item in this.m_List)
                {
                    if (item.ID == id)
                    {
                        item.Cishu++;
                    }
                }
            }
            catch
            {

            }
            finally
            {
                this.m_Lock.ReleaseWriterLock();
            }
        }

        public long GetID(string content)
        {
            // -1 is the result when no item's Content equals the text; string == is ordinal and
            // case-sensitive.
            long id = -1;
            try
            {
                this.m_Lock.AcquireReaderLock(-1);
                foreach (var item in this.m_List)
                {
                    if (item.Content == content)
                    {
                        id = item.ID;
                        break;
                    }
                }
            }
            catch
            {

            }
            finally
            {
                this.m_Lock.ReleaseReaderLock();
            }
            return id;
        }

        public ModLocalSendMsgList()
        {
            this.InitalizeLoad();
        }
    }
}
