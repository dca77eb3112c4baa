/*
 * Keeps a shared list of mini program entries parsed from a JSON array and guards it with one
 * reader-writer lock. AddList replaces the whole list under the writer lock, while GetList and
 * GetWeChatName read it under reader locks, so many readers can run together but never during a
 * reload. Each public method swallows its own exceptions and still releases its lock in the
 * finally block.
 */
using System.Collections.Generic;
using System.Threading;
using ObviNo.Codes.Common;
using Newtonsoft.Json.Linq;

using static DorreBex.Code.BelnoRix;
namespace ObviNo.Codes.Pool
{
    /// <summary>
    ///     小程序集合
    /// </summary>
    public class PoolWeChatList
    {

        /// <summary>
        ///     初始化
        /// </summary>
        public PoolWeChatList()
        {
            m_Lock = new ReaderWriterLock();
            m_List = new List<PoolWeChatItem>();
        }

        private ReaderWriterLock m_Lock;
        private List<PoolWeChatItem> m_List;

        /// <summary>
        ///     添加一个数据集
        /// </summary>
        /// <param name="jadata"></param>
        public void AddList(JArray jadata)
        {
            try
            {
                // A timeout of -1 waits without limit. Clearing first makes each call a full
                // replacement rather than an append, and an exception swallowed mid-loop leaves
                // only the items parsed before it.
                m_Lock.AcquireWriterLock(-1);
                m_List.Clear();
                for (var i = 0; i < jadata.Count; i++)
                {
                    var item = new PoolWeChatItem();
                    item.Id = jadata[i]["id"].ToInt();
                    item.NickName = jadata[i]["nick_name"].ToObjectString();
                    item.HeadImg = jadata[i]["head_portrait"].ToObjectString();
                    item.AppId = jadata[i]["app_id"].ToObjectString();
                    item.Service_Type_Info = jadata[i]["service_type_info"].ToObjectString();
                    m_List.Add(item);
                }
            }
            catch { }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }

        /// <summary>
        ///     获取数据集合
        /// </summary>
        /// <returns></returns>
        public List<PoolWeChatItem> GetList()
        {
            var t = new List<PoolWeChatItem>();
            try
            {
                m_Lock.AcquireReaderLock(-1);
                // Copying into a new list lets the caller iterate after the lock is released, and
                // later AddList calls leave the returned list unchanged.
                t.AddRange(m_List);
            }
            catch { }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }
            return t;
        }

        /// <summary>
        ///     通过ID 获取微信名称
        /// </summary>
        /// <param name="appid"></param>
        /// <returns></returns>
        public string GetWeChatName(string appid)
        {
            var value = "";
            try
            {
                m_Lock.AcquireReaderLock(-1);
                foreach (var item in m_List)
                {
                    // The first matching entry wins; with no match, or on an exception, the empty
                    // string set above is returned.
                    if (item.AppId == appid)
                    {
                        value = item.NickName;
                        break;
                    }
                }
            }
            catch { }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }

            return value;
        }

    }
}
