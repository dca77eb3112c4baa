/*
 * Looks up function-auth switches by key in a lock-guarded list; a switch counts as active only
 * while its entry is open (Isopen 1) and AuthMaxTime lies in the future.
 */
using System;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 功能验证开关
    /// </summary>
    public partial class ModSwtFunctionAuthList : PoolListBase<ModSwtFunctionAuthItem>
    {
        /// <summary>
        /// 获取项
        /// </summary>
        public ModSwtFunctionAuthItem Get(EnumSwtFunctionAuth key)
        {
            return GetItem(item => item.AuthKey == key);
        }

        /// <summary>
        /// 是否进行验证
        /// </summary>
        public bool IsAuth(EnumSwtFunctionAuth key)
        {
            bool temp = false;
            try
            {
                // Timeout -1 waits without limit for a shared read lock.
                m_Lock.AcquireReaderLock(-1);

                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].AuthKey == key)
                    {
                        temp = m_List[i] != null &&
                            m_List[i].Isopen == 1 &&
                        m_List[i].AuthMaxTime > DateTime.Now;
                        // The first matching key decides; later duplicates are ignored.
                        break;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            // Stays false if no key matches or any exception is caught.
            return temp;
        }
    }
}
