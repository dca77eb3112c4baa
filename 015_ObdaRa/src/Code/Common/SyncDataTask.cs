/*
 * Keeps a process-wide record of whether a data sync is running, together with its error text and
 * progress strings, and offers helpers that bulk-insert customer, chat and chat-message lists and
 * read the current maxima from the chat, chat-message and customer tables. Start and stop flip the
 * running flag under one lock, and every status setter takes the same lock and writes only while
 * the flag is set, so a caller must start the sync before its updates stick. The insert helpers
 * and the max-ticks readers do not touch the flag; each returns false after logging instead of
 * throwing. The chat max-ticks reader queries its two tables in parallel tasks and hands back
 * results only when both queries succeed.
 */
using EllaTec.Codes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace ObdaRa.Code.Common
{
    /// <summary>
    /// 类名：SyncDataTask
    /// 描述说明：同步数据任务
    /// </summary>
    public class SyncDataTask
    {
        /// <summary>
        /// 同步数据状态更新锁
        /// </summary>
        private static readonly object syncDataStateChangeLock = new object();

        /// <summary>
        /// 一个标记，指示当前处于SyncData同步数据任务（中状态）
        /// </summary>
        public static bool IsSyncDataState { get; private set; }

        /// <summary>
        /// 错误消息
        /// </summary>
        public static string syncDataTextErrMsg { get; private set; }

        /// <summary>
        /// 文本信息
        /// </summary>
        public static string syncDataTextInstruction { get; private set; }

        /// <summary>
        /// 进度1
        /// </summary>
        public static string syncDataTextInstructionProgress1 { get; private set; }

        /// <summary>
        /// 进度2
        /// </summary>
        public static string syncDataTextInstructionProgress2 { get; private set; }

        /// <summary>
        /// 文本信息上个值
        /// </summary>
        public static string syncDataTextInstructionLast { get; private set; }

        /// <summary>
        /// 进度1上个值
        /// </summary>
        public static string syncDataTextInstructionProgress1Last { get; private set; }

        /// <summary>
        /// 进度2上个值
        /// </summary>
        public static string syncDataTextInstructionProgress2Last { get; private set; }

        /// <summary>
        /// Gives every status property a known value before first use, so readers see false and
        /// empty strings rather than null until a sync writes them.
        /// </summary>
        static SyncDataTask()
        {
            IsSyncDataState = false;
            syncDataTextErrMsg = string.Empty;
            syncDataTextInstruction = string.Empty;
            syncDataTextInstructionProgress1 = string.Empty;
            syncDataTextInstructionProgress2 = string.Empty;
            syncDataTextInstructionLast = string.Empty;
            syncDataTextInstructionProgress1Last = string.Empty;
            syncDataTextInstructionProgress2Last = string.Empty;
        }

        /// <summary>
        /// 设置同步数据任务状态为开始，如果设置成功返回真，否则返回假
        /// </summary>
        /// <returns>如果设置成功返回真，否则返回假</returns>
        public static bool SetSyncDataStateInfoStart()
        {
            // Stays false unless this call is the one that switches the flag from stopped to
            // running.
            bool isResult = false;
            try
            {
                lock (syncDataStateChangeLock)
                {
                    // The loop body runs at most once because of the break, so it acts as a
                    // test-and-set inside the lock: if two threads call at the same moment, only
                    // the first gets true and the second sees the flag already set and gets false.
                    while (!IsSyncDataState)
                    {
                        IsSyncDataState = true;
                        isResult = true;
                        break;
                    }
                }
            }
            catch
            {
                return false;
            }

            return isResult;
        }

        /// <summary>
        /// 设置同步数据任务状态为结束，如果设置成功返回真，否则返回假
        /// </summary>
        /// <returns>如果设置成功返回真，否则返回假</returns>
        public static bool SetSyncDataStateInfoStop()
        {
            // False means the flag was already clear, so a second stop, or a stop with no start,
            // reports false and changes nothing.
            bool isResult = false;
            try
            {
                lock (syncDataStateChangeLock)
                {
                    // Same one-pass test as in the start method. Because it holds the same lock as
                    // the setters, any status update either finishes before the stop or is refused
                    // after it. The error and progress strings are not cleared here, so they keep
                    // their last values after the sync ends.
                    while (IsSyncDataState)
                    {
                        IsSyncDataState = false;
                        isResult = true;
                        break;
                    }
                }
            }
            catch
            {
                return false;
            }

            return isResult;
        }

        /// <summary>
        /// 设置SyncData状态错误信息
        /// </summary>
        /// <returns>如果设置成功返回真，否则返回假</returns>
        public static bool SetSyncDataStateErrMsgInfo(string syncDataErrMsg)
        {
            bool isResult = false;
            try
            {
                lock (syncDataStateChangeLock)
                {
                    // The message is stored only while a sync is running. When the flag is clear
                    // the call returns false and the previous message stays in place.
                    while (IsSyncDataState)
                    {
                        syncDataTextErrMsg = syncDataErrMsg;
                        isResult = true;
                        break;
                    }
                }
            }
            catch
            {
                return false;
            }

            return isResult;
        }

        /// <summary>
        /// 设置SyncData状态文本信息
        /// </summary>
        /// <returns>如果设置成功返回真，否则返回假</returns>
        public static bool SetSyncDataTextInstructionInfo(string textInfo, string progressInfo1, string progressInfo2)
        {
            bool isResult = false;
            try
            {
                lock (syncDataStateChangeLock)
                {
                    // The three current-progress strings are written together in one locked pass,
                    // so a concurrent start or stop can never leave only some of them updated.
                    while (IsSyncDataState)
                    {
                        syncDataTextInstruction = textInfo;
                        syncDataTextInstructionProgress1 = progressInfo1;
                        syncDataTextInstructionProgress2 = progressInfo2;
                        isResult = true;
                        break;
                    }
                }
            }
            catch
            {
                return false;
            }

            return isResult;
        }

        /// <summary>
        /// 设置SyncData状态文本信息上个值
        /// </summary>
        /// <param name="textInfo">文本信息</param>
        /// <param name="progressInfo1">进度1</param>
        /// <param name="progressInfo2">进度2</param>
        /// <returns>如果设置成功返回真，否则返回假</returns>
        public static bool SetSyncDataTextInstructionInfoLast(string textInfo, string progressInfo1, string progressInfo2)
        {
            bool isResult = false;
            try
            {
                lock (syncDataStateChangeLock)
                {
                    // Writes the separate set of previous-value fields, under the same
                    // running-only rule as the current-progress setter. The caller decides when to
                    // copy values here.
                    while (IsSyncDataState)
                    {
                        syncDataTextInstructionLast = textInfo;
                        syncDataTextInstructionProgress1Last = progressInfo1;
                        syncDataTextInstructionProgress2Last = progressInfo2;
                        isResult = true;
                        break;
                    }
                }
            }
            catch
            {
                return false;
            }

            return isResult;
        }

        /// <summary>
        /// 处理DB数据 - CustomerData
        /// </summary>
        /// <param name="listData">客户数据列表</param>
        /// <returns>如果成功返回真，否则返回假</returns>
        public static bool DealDBData_CustomerData(List<tbcustomerModel> listData)
        {
            // The result stays false for a null or empty list, a missing provider or any
            // exception, so true means only that AddList itself reported success.
            bool isResult = false;

            try
            {
                if (Config.IsOpenSyncDataLog)
                {
                    // The start entry logs a length of 0 for a null list, so the log line is
                    // written even for input that is rejected just below.
                    ErrorLog.AddLog(string.Format("处理DB数据 - CustomerData【开始】，listData长度：{0}", listData == null ? 0 : listData.Count));
                }

                if (listData == null || listData.Count == 0)
                {
                    // Returning before any database access means an empty batch is reported as
                    // false, the same as a failure, and no end log line is written.
                    return isResult;
                }

                //向数据库导入数据，进行添加客户基础数据
                DP_tbcustomer tempDB_tbcustomer = DP_tbcustomer.Instance();
                // When the provider instance or its _DataProvide is null, the insert is skipped
                // without an exception, and the end log records the result as false.
                if (tempDB_tbcustomer != null && tempDB_tbcustomer._DataProvide != null)
                {
                    //执行插入任务
                    isResult = tempDB_tbcustomer.AddList(listData);
                }

                if (Config.IsOpenSyncDataLog)
                {
                    ErrorLog.AddLog(string.Format("处理DB数据 - CustomerData【结束】，listData长度：{0}，操作结果{1}", listData == null ? 0 : listData.Count, isResult));
                }
            }
            catch (Exception exp)
            {
                isResult = false;
                // The exception is swallowed after logging, so callers see only a false return and
                // never the exception itself.
                ErrorLog.AddErrorLog(exp, "处理DB数据 - CustomerData【异常】");
            }

            return isResult;
        }

        /// <summary>
        /// 处理DB数据 - ChatData
        /// </summary>
        /// <param name="listData">聊天数据列表</param>
        /// <returns>如果成功返回真，否则返回假</returns>
        public static bool DealDBData_ChatData(List<tbchatModel> listData)
        {
            // Same flow as the customer insert, applied to chat rows: a null or empty list, a
            // missing provider or an exception gives false.
            bool isResult = false;

            try
            {
                if (Config.IsOpenSyncDataLog)
                {
                    ErrorLog.AddLog(string.Format("处理DB数据 - ChatData【开始】，listData长度：{0}", listData == null ? 0 : listData.Count));
                }

                if (listData == null || listData.Count == 0)
                {
                    return isResult;
                }

                //向数据库导入数据，进行添加聊天数据
                DP_tbchat tempDB_tbchat = DP_tbchat.Instance();
                if (tempDB_tbchat != null && tempDB_tbchat._DataProvide != null)
                {
                    //执行插入任务
                    isResult = tempDB_tbchat.AddList(listData);
                }

                if (Config.IsOpenSyncDataLog)
                {
                    ErrorLog.AddLog(string.Format("处理DB数据 - ChatData【结束】，listData长度：{0}，操作结果{1}", listData == null ? 0 : listData.Count, isResult));
                }
            }
            catch (Exception exp)
            {
                isResult = false;
                ErrorLog.AddErrorLog(exp, "处理DB数据 - ChatData【异常】");
            }

            return isResult;
        }

        /// <summary>
        /// 处理DB数据 - ChatMessageData
        /// </summary>
        /// <param name="listData">聊天消息数据列表</param>
        /// <returns>如果成功返回真，否则返回假</returns>
        public static bool DealDBData_ChatMessageData(List<tbchatmessageModel> listData)
        {
            // Same flow as the customer insert, applied to chat-message rows through the
            // chat-message provider.
            bool isResult = false;

            try
            {
                if (Config.IsOpenSyncDataLog)
                {
                    ErrorLog.AddLog(string.Format("处理DB数据 - ChatMessageData【开始】，listData长度：{0}", listData == null ? 0 : listData.Count));
                }

                if (listData == null || listData.Count == 0)
                {
                    return isResult;
                }

                //向数据库导入数据，进行添加聊天消息数据
                DP_tbchatmessage tempDB_tbchatmessage = DP_tbchatmessage.Instance();
                if (tempDB_tbchatmessage != null && tempDB_tbchatmessage._DataProvide != null)
                {
                    //执行插入任务
                    isResult = tempDB_tbchatmessage.AddList(listData);
                }

                if (Config.IsOpenSyncDataLog)
                {
                    ErrorLog.AddLog(string.Format("处理DB数据 - ChatMessageData【结束】，listData长度：{0}，操作结果{1}", listData == null ? 0 : listData.Count, isResult));
                }
            }
            catch (Exception exp)
            {
                isResult = false;
                ErrorLog.AddErrorLog(exp, "处理DB数据 - ChatMessageData【异常】");
            }

            return isResult;
        }

        /// <summary>
        /// 获取当前TB库中的聊天表信息的最大值信息
        /// </summary>
        public static bool GetCurrentSyncChatDBMaxTicks(ref DateTime lastChatRecordMonth, ref long chatTBMaxTicks, ref long chatMessageTBMaxTicks)
        {
            // The ref outputs are reset before any work, so on every failure path the caller
            // receives DateTime.MinValue and zeros rather than stale input values.
            bool isResult = false;

            lastChatRecordMonth = DateTime.MinValue;
            chatTBMaxTicks = 0;
            chatMessageTBMaxTicks = 0;

            try
            {
                // Starts true and is only ever set to false, so it does not matter which task
                // finishes first: a failure in either task makes the whole call fail.
                bool getMaxTicksState = true;
                DateTime lastChatRecordMonthTemp = DateTime.MinValue;
                long chatTBMaxTicksTemp = 0;
                long chatMessageTBMaxTicksTemp = 0;

                // The two table queries run in parallel and each writes only its own temporary
                // locals, so the tasks never write the same value except the shared failure flag.
                Task[] taskArray = new Task[2];
                taskArray[0] = Task.Factory.StartNew(() =>
                {
                    bool isResultTask1 = GetCurrentSyncChatDBMaxTicks_ChatTB(ref lastChatRecordMonthTemp, ref chatTBMaxTicksTemp);
                    if (!isResultTask1)
                    {
                        getMaxTicksState = false;
                    }
                });
                taskArray[1] = Task.Factory.StartNew(() =>
                {
                    bool isResultTask2 = GetCurrentSyncChatDBMaxTicks_ChatMessageTB(ref chatMessageTBMaxTicksTemp);
                    if (!isResultTask2)
                    {
                        getMaxTicksState = false;
                    }
                });
                // Waiting on both tasks guarantees the temporary values are fully written before
                // they are read below.
                Task.WaitAll(taskArray);

                if (!getMaxTicksState)
                {
                    // All or nothing: if either query failed, the outputs keep the reset values
                    // even when the other query succeeded.
                    return isResult;
                }

                // The outputs are copied only after both tasks have completed, so the caller never
                // sees the chat result paired with an unfinished chat-message result.
                lastChatRecordMonth = lastChatRecordMonthTemp;
                chatTBMaxTicks = chatTBMaxTicksTemp;
                chatMessageTBMaxTicks = chatMessageTBMaxTicksTemp;

                isResult = true;
            }
            catch (Exception exp)
            {
                isResult = false;
                ErrorLog.AddErrorLog(exp, "获取当前TB库中的聊天表的最大信息");
            }

            return isResult;
        }

        /// <summary>
        /// 获取当前TB库中的聊天表的最大信息 - ChatTB
        /// </summary>
        private static bool GetCurrentSyncChatDBMaxTicks_ChatTB(ref DateTime lastChatRecordMonth, ref long chatTBMaxTicks)
        {
            bool isResult = false;

            lastChatRecordMonth = DateTime.MinValue;
            chatTBMaxTicks = 0;

            try
            {
                // Unlike the insert helpers, which use Instance(), this reader builds its own
                // DP_tbchat with the (true, true) constructor arguments.
                DataTable tempResultTable = null;

                DP_tbchat tempTbchatDB = new DP_tbchat(true, true);
                if (tempTbchatDB != null && tempTbchatDB._DataProvide != null)
                {
                    tempResultTable = tempTbchatDB.GetDBTableMaxLastRecord();
                }

                // A non-null table counts as success even with zero rows, so an empty chat table
                // yields true with the month left at DateTime.MinValue and ticks at 0.
                if (tempResultTable != null)
                {
                    //暂时给予一个成功的标记
                    isResult = true;
                }

                // Only the first row is read, from the "date" and "ticks_m" columns. For example,
                // a one-row result fills both outputs, while a table with no rows leaves them at
                // their reset values.
                if (tempResultTable != null && tempResultTable.Rows.Count > 0)
                {
                    //获取月份
                    lastChatRecordMonth = tempResultTable.Rows[0]["date"].ToDateTime();

                    //获取TICKS数据
                    chatTBMaxTicks = tempResultTable.Rows[0]["ticks_m"].ToLong();
                }
            }
            catch (Exception exp)
            {
                isResult = false;
                ErrorLog.AddErrorLog(exp, "获取当前TB库中的聊天表的最大信息 - ChatTB");
            }

            return isResult;
        }

        /// <summary>
        /// 获取当前TB库中的聊天表的最大信息 - ChatMessageTB
        /// </summary>
        private static bool GetCurrentSyncChatDBMaxTicks_ChatMessageTB(ref long chatMessageTBMaxTicks)
        {
            bool isResult = false;

            chatMessageTBMaxTicks = 0;

            try
            {
                // Success depends only on the provider existing and the call not throwing.
                // Whatever GetDBTableMaxTicks returns is passed through unchanged, with no check
                // on its value.
                DP_tbchatmessage tempTbchatmessageDB = new DP_tbchatmessage(true, true);
                if (tempTbchatmessageDB != null && tempTbchatmessageDB._DataProvide != null)
                {
                    chatMessageTBMaxTicks = tempTbchatmessageDB.GetDBTableMaxTicks();

                    //暂时给予一个成功的标记
                    isResult = true;
                }
            }
            catch (Exception exp)
            {
                isResult = false;
                ErrorLog.AddErrorLog(exp, "获取当前TB库中的聊天表的最大信息 - ChatMessageTB");
            }

            return isResult;
        }

        /// <summary>
        /// 获取当前TB库中的客户表信息的最大值信息 - MaxTicks
        /// </summary>
        public static bool GetCurrentSyncCustomerDBMaxTicks_CustomerTB(ref long customerTBMaxTicks)
        {
            // Works like the chat-message reader but for the customer table: a null provider gives
            // false with 0, and an exception is logged and also gives false with 0.
            bool isResult = false;

            customerTBMaxTicks = 0;

            try
            {
                DP_tbcustomer tempTbcustomerDB = new DP_tbcustomer(true, true);
                if (tempTbcustomerDB != null && tempTbcustomerDB._DataProvide != null)
                {
                    customerTBMaxTicks = tempTbcustomerDB.GetDBTableMaxTicks();

                    //暂时给予一个成功的标记
                    isResult = true;
                }
            }
            catch (Exception exp)
            {
                isResult = false;
                ErrorLog.AddErrorLog(exp, "获取当前TB库中的客户表信息的最大值信息 - MaxTicks");
            }

            return isResult;
        }
    }
}
