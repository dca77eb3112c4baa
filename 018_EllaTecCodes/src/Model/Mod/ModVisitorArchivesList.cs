/*
 * Holds visitor archive records in an inherited pooled list and changes them in place while
 * holding the base's writer lock. Update copies a supplied record's fields onto each stored item
 * with the same ID, and UpdateName changes only the name. Get passes an ID-matching predicate to
 * the base's GetItem. When no stored ID matches, neither update changes anything.
 */
using System.Linq.Expressions;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 访问档案列表
    /// </summary>
    public class ModVisitorArchivesList : PoolListBase<ModVisitorArchivesItem>
    {
        /// <summary>
        /// 更新档案
        /// </summary>
        /// <param name="archiveInfo"></param>
        public void Update(ModVisitorArchivesItem archiveInfo)
        {
            try
            {
                // A timeout of -1 waits without limit, so the update blocks until other holders
                // release the lock. The finally block releases it.
                m_Lock.AcquireWriterLock(-1);

                // The loop does not stop at the first match, so every item sharing the ID receives
                // the copied values.
                foreach (ModVisitorArchivesItem item in m_List)
                {
                    if (item.ID == archiveInfo.ID)
                    {
                        // Values are copied onto the stored object rather than replacing it, so
                        // existing references see the change. ID itself is never overwritten.
                        item.Name = archiveInfo.Name;
                        item.Mobile = archiveInfo.Mobile;
                        item.WXCode = archiveInfo.WXCode;
                        item.GuiShuOperator = archiveInfo.GuiShuOperator;
                        item.Remark = archiveInfo.Remark;
                        item.VisitorType = archiveInfo.VisitorType;
                        item.QQ = archiveInfo.QQ;
                        item.Email = archiveInfo.Email;
                        item.Age = archiveInfo.Age;
                        item.Sex = archiveInfo.Sex;
                        item.Tag = archiveInfo.Tag;
                        item.Address = archiveInfo.Address;
                        item.CreateTime = archiveInfo.CreateTime;
                        item.UpdateTime = archiveInfo.UpdateTime;
                        item.BaiduLingYinUrl = archiveInfo.BaiduLingYinUrl;
                        item.param3 = archiveInfo.param3;
                        item.param4 = archiveInfo.param4;
                        item.param5 = archiveInfo.param5;
                    }
                }
            }
            catch { }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }



        /// <summary>
        /// 更新姓名
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        public void UpdateName(string id, string name)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);

                foreach (ModVisitorArchivesItem item in m_List)
                {
                    // The == operator on strings compares exactly and is case-sensitive, so "a1"
                    // does not match "A1".
                    if (item.ID == id)
                    {
                        item.Name = name;
                    }
                }
            }
            catch { }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// 根据id查询档案
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ModVisitorArchivesItem Get(string id)
        {
            var newList = GetItem(m => m.ID == id);

            return newList;
        }
    }
}
