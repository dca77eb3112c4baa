/*
 * Keeps an in-memory list of notification messages per chat session, guarded by the inherited
 * m_Lock reader/writer lock. Add queues a new unread message and marks earlier messages of the
 * same session as no longer new. GetNoticeList claims unclaimed messages of one type by setting
 * IsNotice, then returns clones of them. SetDisplayResult stamps display results on items and bulk
 * inserts them to the database. The three Clear methods remove a session's messages under the
 * writer lock, then, after releasing it, tag the ones that were never displayed and bulk insert
 * them on a background task so slow database writes never hold the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Items live in the inherited m_List, and every read or change of it goes through m_Lock.
    /// </summary>
    public class ModSwtNoticeMsgList : PoolListBase<ModSwtNoticeMsgItem>
    {

        
        /// <summary>
        /// 添加一条未读的通知消息
        /// </summary>
        /// <param name="sessionid"></param>
        /// <param name="noticemsgtype"></param>
        public void Add(string siteId, string sessionid, EnumSwtNoticeMsgType noticemsgtype,bool isRobot = false,string msgId = "", DateTime? msgTime = null,string eventDescription="")
        {
            // A null or empty session id drops the message without touching the list.
            if (string.IsNullOrEmpty(sessionid)) return;

            // Any exception inside is swallowed, and the finally block still releases the writer
            // lock.
            try
            {
                //写入需要加锁
                m_Lock.AcquireWriterLock(Timeout.Infinite);

                //添加前先遍历当前列表中所有待查看的消息，同一会话的都置为已查看
                foreach (var item in m_List)
                {
                    // Because older entries of the session are reset first, only the newest
                    // message of a session keeps IsNew true.
                    if (item.SessionID == sessionid)
                    {
                        item.IsNew = false;
                    }
                }

                ModSwtNoticeMsgItem nmItem = new ModSwtNoticeMsgItem();
                nmItem.SiteID = siteId;
                nmItem.SessionID = sessionid;
                nmItem.MsgId = msgId;
                nmItem.NoticeType = noticemsgtype;
                nmItem.IsNew = true;  //新插入的消息，必须为true
                nmItem.IsNotice = false;  //新插入的消息，必须为false
                nmItem.IsRobot = isRobot; //是否机器人消息，其他类型时为false

                nmItem.EventDescription = eventDescription;

                // Without msgTime, MsgTime keeps the item's own default value.
                if (msgTime.HasValue)
                {
                    nmItem.MsgTime = msgTime.Value;
                }

                // Items are appended, so m_List stays in insertion order.
                m_List.Add(nmItem);
            }
            catch { }
            finally
            {
                m_Lock.ReleaseWriterLock();
            }
        }


        /// <summary>
        /// 发送结果
        /// </summary>
        /// <param name="nList"></param>
        /// <param name="isDisplayed"></param>
        /// <param name="displayTime"></param>
        /// <param name="displayDescription"></param>
        public void SetDisplayResult(List<ModSwtNoticeMsgItem> nList, bool isDisplayed, DateTime displayTime, string displayDescription = null)
        {
            // When saving notice records is switched off, nothing is stamped, neither in memory
            // nor in the database.
            if (!SystemPara.IsSaveNoticeRecordToDB) return;

            if (nList == null || nList.Count == 0) return;

            try
            {
                //需求加锁
                m_Lock.AcquireReaderLock(Timeout.Infinite);

                // The hash set turns each membership test into a constant-time lookup, using the
                // item type's own equality and hash code.
                var nSet = new HashSet<ModSwtNoticeMsgItem>(nList);

                foreach (var item in m_List.Where(x=> nSet.Contains(x)))
                {
                    // DisplayTime changes only for displayed items, but DisplayDescription is
                    // always overwritten, even with null.
                    if (isDisplayed)
                    {
                        item.DisplayTime = displayTime;
                    }

                    item.DisplayDescription = displayDescription;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ModSwtNoticeMsgList.SetDisplayResult");
            }
            finally
            {
                // The lock is released before the background insert starts, so the database write
                // never runs under the lock.
                m_Lock.ReleaseReaderLock();
            }


            //显示的消息太多，发送影响桌面客户端消息时效性，先释放锁
            Task t = new TaskFactory().StartNew(() =>
            {
                try
                {
                    // These are the passed-in objects themselves, so items no longer in m_List are
                    // stamped too, and DisplayTime is set here whatever isDisplayed was.
                    foreach (var item in nList)
                    {
                        item.DisplayTime = displayTime;
                        item.DisplayDescription = displayDescription;
                    }

                    // Items are inserted in batches of 1000; any failure inside the task is
                    // swallowed.
                    EllaTec.Codes.Common.SwtDebugUtil.NoticeMsg_BulkInsert2(nList, 1000);
                }
                catch (Exception)
                {
                }
            });
        }


        /// <summary>
        /// 获取指定消息类型的消息列表
        /// </summary>
        /// <param name="noticemsgtype"></param>
        /// <returns></returns>
        public List<ModSwtNoticeMsgItem> GetNoticeList(EnumSwtNoticeMsgType noticemsgtype)
        {
            // The result is never null; it is empty when no unclaimed message of the type exists.
            List<ModSwtNoticeMsgItem> nList = new List<ModSwtNoticeMsgItem>();
            try
            {
                m_Lock.AcquireReaderLock(Timeout.Infinite);
                //设为准备提示
                //遍历当前列表中所有的消息，只有消息类型与当前需要的类型相同的行
                foreach (var item in m_List)
                {
                    // IsNotice works as a claim flag: a message returned once is skipped by later
                    // calls, since nothing shown here sets it back to false.
                    if (item.NoticeType == noticemsgtype && !item.IsNotice)
                    {
                        item.IsNotice = true;
                        // Callers receive what Clone returns, not the stored item.
                        nList.Add(item.Clone());
                    }
                }
            }
            catch
            { }
            finally
            {
                m_Lock.ReleaseReaderLock();
            }


            if (nList != null && nList.Count > 0)
            {
                var type = "";
                // Maps each known message type to a descriptive label; any other type leaves the
                // label empty.
                switch (noticemsgtype)
                {
                    case EnumSwtNoticeMsgType.NewClientInfos:
                        type = "新的访客消息";
                        break;
                    case EnumSwtNoticeMsgType.NewChats:
                        type = "新的会话消息";
                        break;
                    case EnumSwtNoticeMsgType.NewTransfers:
                        type = "新的转接消息";
                        break;
                    case EnumSwtNoticeMsgType.NewooChats:
                        type = "新的留言会话消息";
                        break;
                    case EnumSwtNoticeMsgType.NewVisitors:
                        type = "新的访客客户端消息";
                        break;
                    case EnumSwtNoticeMsgType.NewRobotChats:
                        type = "新的机器人会话消息";
                        break;

                    case EnumSwtNoticeMsgType.NewRobotToMeChats:
                        type = "机器人转接到自己的会话消息";
                        break;
                    case EnumSwtNoticeMsgType.AutoTimeoutTransfers:
                        type = "新的超时自动关闭的转接消息";
                        break;

                    case EnumSwtNoticeMsgType.GuestLeaveContact:
                        type = "访客留言";
                        break;
                    default:
                        break;
                }
            }

            return nList;
        }


        /// <summary>
        /// 清除某会话的MsgType消息
        /// </summary>
        /// <param name="sessionid"></param>
        public void ClearBySessionID(string sessionid, string clearDiscription)
        {
            // nList ends up holding a snapshot of the whole list, not only the matches; the later
            // filter picks the session's items from it.
            List<ModSwtNoticeMsgItem> nList = new List<ModSwtNoticeMsgItem>();

            //写操作，加写锁
            try
            {
                m_Lock.AcquireWriterLock(Timeout.Infinite);

                // Looping over the copy lets matching items be removed from m_List without
                // changing the collection being enumerated.
                nList.AddRange(m_List);
                for (int i = 0; i < nList.Count; i++)
                {
                    if (nList[i].SessionID == sessionid)
                    {
                        m_List.Remove(nList[i]);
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

            try
            {
                List<ModSwtNoticeMsgItem> clearList = null;

                // For example, a description "closed by agent" becomes "[被置为已阅]closed by agent".
                clearDiscription = "[被置为已阅]" + clearDiscription;

                // DisplayTime still equal to DateTime.MinValue marks an item that was never given
                // a display time. Only those items are written again. The Select changes their
                // DisplayDescription in place.
                clearList = nList.Where(x => x.SessionID == sessionid && x.DisplayTime == DateTime.MinValue).Select(x =>
                {
                    x.DisplayDescription = clearDiscription;
                    return x;
                }).ToList();


                //清除后立即写入数据库，以便及时更新[友客召唤器、IM常用消息提示窗口等]
                if (clearList != null && clearList.Count > 0)
                {
                    // The insert is not awaited; the method returns at once, and any exception
                    // inside the task is never observed here.
                    new TaskFactory().StartNew(() =>
                   {
                       EllaTec.Codes.Common.SwtDebugUtil.NoticeMsg_BulkInsert2(clearList, 1000);
                   });
                }
            }
            catch
            { }
        }


        /// <summary>
        /// 清除某会话的MsgType消息
        /// </summary>
        /// <param name="sessionid"></param>
        /// <param name="noticemsgtype"></param>
        public void ClearBySessionIDAndNoticeMsgType(string sessionid,EnumSwtNoticeMsgType noticemsgtype, string clearDiscription)
        {
            // Works like ClearBySessionID, but only removes the session's messages of the given
            // type; the session's other types stay queued.
            List<ModSwtNoticeMsgItem> nList = new List<ModSwtNoticeMsgItem>();

            //写操作，加写锁
            try
            {
                m_Lock.AcquireWriterLock(Timeout.Infinite);

                nList.AddRange(m_List);
                for (int i = 0; i < nList.Count; i++)
                {
                    // Both session and type must match; a message of another type in the same
                    // session is kept.
                    if (nList[i].SessionID == sessionid && nList[i].NoticeType == noticemsgtype)
                    {
                        m_List.Remove(nList[i]);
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


            //刷新数据库中的每一行信息
            try
            {
                List<ModSwtNoticeMsgItem> clearList = null;

                clearDiscription = "[被置为已阅]" + clearDiscription;

                // The same three conditions pick the removed, never-displayed items, which get the
                // prefixed description before insertion.
                clearList = nList.Where(x => x.SessionID == sessionid && x.NoticeType == noticemsgtype && x.DisplayTime == DateTime.MinValue).Select(x =>
                   {
                       x.DisplayDescription = clearDiscription;
                       return x;
                   }).ToList();


                // When no removed item lacked a display time, no database task is started.
                if (clearList != null && clearList.Count > 0)
                {
                    new TaskFactory().StartNew(() =>
                    {
                        EllaTec.Codes.Common.SwtDebugUtil.NoticeMsg_BulkInsert2(clearList, 1000);
                    });
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// 清除某会话的MsgType消息
        /// </summary>
        /// <param name="sessionids"></param>
        public void ClearBySessionIDs(List<string> sessionids, string clearDiscription)
        {
            // Clears several sessions in one writer-lock pass. If sessionids is null, the
            // exception is swallowed and m_List is left unchanged.
            List<ModSwtNoticeMsgItem> nList = new List<ModSwtNoticeMsgItem>();

            //写操作，加写锁
            try
            {
                m_Lock.AcquireWriterLock(Timeout.Infinite);

                nList.AddRange(m_List);
                for (int i = 0; i < nList.Count; i++)
                {
                    // List.Contains scans sessionids for every item, so cost grows with both list
                    // sizes.
                    if (sessionids.Contains(nList[i].SessionID))
                    {
                        m_List.Remove(nList[i]);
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


            //刷新数据库中的每一行信息
            try
            {
                // This path uses a different prefix than the single-session clears, marking the
                // items as closed rather than read.
                clearDiscription = "[被关闭]" + clearDiscription;


                List<ModSwtNoticeMsgItem> clearList = null;


                // As in the other clears, only items still lacking a display time are picked and
                // given the new description in place.
                clearList = nList.Where(x => sessionids.Contains(x.SessionID) && x.DisplayTime == DateTime.MinValue).Select(x =>
                {
                    x.DisplayDescription = clearDiscription;
                    return x;
                }).ToList();


                if (clearList != null && clearList.Count > 0)
                {
                    new TaskFactory().StartNew(() =>
                    {
                        // Removed items are written in batches of 1000 on a background task, after
                        // the writer lock has been released.
                        EllaTec.Codes.Common.SwtDebugUtil.NoticeMsg_BulkInsert2(clearList, 1000);
                    });
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
