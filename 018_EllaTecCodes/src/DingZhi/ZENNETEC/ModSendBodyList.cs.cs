/*
 * ModSendBody holds one customer's send record, with a JSON array of messages, and ModSendBodyList
 * finds, replaces or removes such records by sid in the list and lock it inherits from
 * PoolListBase. Each method takes the writer lock, scans the list from the start, and releases the
 * lock in finally.
 */
using Newtonsoft.Json.Linq;
using System;

namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    /// <summary>
    /// 客户发送信息组导出数据类
    /// </summary>
    public class ModSendBody
    {
        /// <summary>
        /// Key for every list method, compared by exact string equality; with duplicate sids only
        /// the first match is used.
        /// </summary>
        public string sid { get; set; }
        public string customerGetTime { get; set; }
        //客户简介
        public string customerIntroduction { get; set; }
        //客户电话号码
        public string customerTel { get; set; }
        //客户姓名
        public string customerName { get; set; }
        //案场Id信息
        public string lbbtech { get; set; }
        //省份
        public string customerProvince { get; set; }
        //城市
        public string customerCity { get; set; }
        //扩展id
        public string expandId { get; set; }
        //账号名称
        public string accountName { get; set; }
        //渠道名称
        public string channelName { get; set; }
        //客装链接
        public string url { get; set; }
        //是否发送 1:已发送,-1,2:取消发送
        public int isSend { get; set; }
        public DateTime timeTag { get; set; }
        public int isDengDai { get; set; } = 0;
        //客户标签
        public string customerTag { get; set; }
        public JArray msgList { get; set; }
        public ModSendBody()
        {
            // Starts each new record with an empty array rather than null.
            msgList = new JArray();
        }
    }

    public class ModSendBodyList : Model.Mod.PoolListBase<ModSendBody>
    {
        public ModSendBody GetSendBodyBySid(string sid)
        {
            try
            {
                // A timeout of -1 waits without limit; even this read-only lookup takes the writer
                // lock, so it excludes all other access to the list.
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].sid == sid)
                    {
                        // Returning from inside try still runs finally, so the lock is released.
                        return m_List[i];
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
            // Reached when no record has this sid.
            return null;
        }

        public void UpdateSendBody(string sid, ModSendBody SendBody)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].sid == sid)
                    {
                        // Swaps in the given object at the same position; an unknown sid adds
                        // nothing.
                        m_List[i] = SendBody;
                        break;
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

        public void DeleteSendBody(string sid)
        {
            try
            {
                m_Lock.AcquireWriterLock(-1);
                for (int i = 0; i < m_List.Count; i++)
                {
                    if (m_List[i].sid == sid)
                    {
                        // Breaking right after RemoveAt means the shifted indexes are never used;
                        // later records with the same sid stay.
                        m_List.RemoveAt(i);
                        break;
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
