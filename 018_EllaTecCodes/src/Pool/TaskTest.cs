/*
 * Runs one background thread that wakes every two seconds while IsStart is true and checks whether
 * the shared chat list holds fewer than 10000 chats before each cycle. Two debug methods write
 * seat operator states and per-channel chat counts to the error log. StartTask raises IsStart and
 * creates the thread only when none is held. Exit lowers IsStart, aborts the thread and clears the
 * reference so a later StartTask makes a new one. The loop and the debug methods all read the
 * AsApplication chat and seat lists.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Pool
{
    /// <summary>
    /// 线程测试
    /// </summary>
    public class TaskTest
    {
        #region 属性
        /// <summary>
        /// 线程对象
        /// </summary>
        Thread thread = null;

        /// <summary>
        /// 是否继续
        /// </summary>
        public bool IsStart { get; set; }
        #endregion

        #region 构造方法
        /// <summary>
        /// 构造方法
        /// </summary>
        public TaskTest()
        {
            IsStart = false;
        }
        #endregion

        #region 启动
        /// <summary>
        /// 启动
        /// </summary>
        public void StartTask()
        {
            // The thread field is not cleared when the loop ends by itself, so lowering IsStart
            // through its setter and then calling StartTask raises the flag but starts no new
            // thread; only Exit resets the field.
            if (!IsStart)
            {
                IsStart = true;
            }
            // This guard stops a second StartTask call from starting a second loop.
            if (thread == null)
            {
                thread = new Thread(T_RecordEachProFun);
                thread.Start();
                ErrorLog.AddLog($@"线程状态异常：{thread.ThreadState}");
            }
        }
        #endregion

        #region 停止
        /// <summary>
        /// 停止
        /// </summary>
        public void Exit()
        {
            //停止线程
            try
            {
                // The flag is lowered first so the loop can end at its next check. If Abort
                // throws, the empty catch hides it and the field keeps its old value.
                IsStart = false;
                if (thread != null)
                {
                    thread.Abort();
                }
                thread = null;
            }
            catch { }
        }
        #endregion

        #region 调试输出
        /// <summary>
        /// Writes the operator states of every seat to the log (the debug window's operator-status button).
        /// </summary>
        public void CurrentOperatorStatus()
        {
            // Walks each seat, then that seat's operator list, and writes one log line per
            // operator, so seats with no operators add nothing.
            foreach (ModSwtPoolSyncItem seat in AsApplication.SwtTaskList.GetList())
            {
                foreach (ModSwtOperatorStatesItem op in seat.SwtOperatorList.GetList())
                {
                    ErrorLog.AddLog($"坐席状态 {seat.SiteId}|{seat.UserID}: {op.OperatorName} = {op.States}");
                }
            }
        }

        /// <summary>
        /// Writes how many chats of each channel (app type) the chat list holds to the log (the debug window's channel-status button).
        /// </summary>
        public void QuDaoStatus()
        {
            Dictionary<string, int> counts = new Dictionary<string, int>();
            foreach (ModChatItem chat in AsApplication.ChatList.GetList())
            {
                string key = chat.AppType.ToString();
                // Tallies chats per AppType string; for example, three chats of one type and one
                // of another give two log lines with counts 3 and 1.
                counts[key] = counts.ContainsKey(key) ? counts[key] + 1 : 1;
            }
            foreach (KeyValuePair<string, int> count in counts)
            {
                ErrorLog.AddLog($"渠道状态 {count.Key}: {count.Value}");
            }
        }
        #endregion

        #region 线程方法
        /// <summary>
        /// 线程方法
        /// </summary>
        void T_RecordEachProFun()
        {
            while (true)
            {
                // The sleep comes before the flag check, so after Exit the loop can wait up to two
                // seconds before it ends.
                Thread.Sleep(2000);
                if (!IsStart)
                {
                    break;
                }
                // At 10000 or more chats the rest of the cycle is skipped and the loop goes back
                // to sleep.
                bool flag = AsApplication.ChatList.GetCountAll() >= 10000;
                if (flag)
                {
                    continue;
                }
                // Any exception in a cycle is swallowed so the loop keeps running.
                try
                {
                    for (int j = 0; j < 10; j++)
                    {
                        ModChatItem modChatItem = new ModChatItem();
                        modChatItem.SessionID = StringUtil.GetNewGuid();
                        modChatItem.StartTime = DateTime.Now;
                        modChatItem.Operator = StringUtil.GetRandomChatCustomer();
                        modChatItem.ChatTypes = StringUtil.GetRandomChatTypes();
                        modChatItem.Tick = DateTime.Now.Ticks;
                    }
                    JArray jArray = new JArray();
                    List<ModChatItem> list = new List<ModChatItem>();
                    for (int i = 0; i < list.Count; i++)
                    {
                    }
                    string json = jArray.ToString(Formatting.None);
                }
                catch
                {
                }
            }
        }
        #endregion
    }
}
