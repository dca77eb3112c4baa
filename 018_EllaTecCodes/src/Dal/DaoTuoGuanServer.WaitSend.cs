using System;
using System.Collections.Concurrent;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// The hosting robot's wait-send list: DaoTuoGuanServer.SendSwtMsgTuoGuan puts each reply in (it stood nowhere; written
    /// from that caller). Each reply goes to the visitor through its seat as a robot message on the thread pool; the sent
    /// message's id and time are kept on the item.
    /// </summary>
    public static class BuildMessageServer
    {
        public static readonly DaoWaitSendMsgList DaoWaitSendMsgList = new DaoWaitSendMsgList();
    }

    public class DaoWaitSendMsgList
    {
        private readonly ConcurrentQueue<ModTuoGuanRobotAutoMsg> m_List = new ConcurrentQueue<ModTuoGuanRobotAutoMsg>();
        private readonly object m_Sending = new object();

        public void AddWaitSendMsg(ModTuoGuanRobotAutoMsg item)
        {
            m_List.Enqueue(item);
            ThreadPool.QueueUserWorkItem(SendWaitMsgs);
        }

        private void SendWaitMsgs(object obj)
        {
            lock (m_Sending)
            {
                while (m_List.TryDequeue(out ModTuoGuanRobotAutoMsg item))
                {
                    try
                    {
                        string msg = item.MsgForSend;
                        if (DaoSwtServer.SendMsgToSwt(item.SwtItem, item.ChatItem.SessionID, ref msg, null, true, out _, out string errMsg, out string swtMsgId))
                        {
                            item.MsgID = swtMsgId;
                            item.MsgContent = msg;
                            item.AutoMsgTime = DateTime.Now;
                        }
                        else
                        {
                            ErrorLog.AddLog("托管消息发送失败：" + item.ChatItem.SessionID + "，" + errMsg);
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.AddErrorLog(ex, "DaoWaitSendMsgList.SendWaitMsgs");
                    }
                }
            }
        }
    }
}
