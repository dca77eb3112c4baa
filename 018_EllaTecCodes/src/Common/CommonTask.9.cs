/*
 * Part of CommonTask: background routines that hand waiting chat sessions to agents, refresh
 * Tencent advertising tokens, and fill contact placeholders in outgoing messages. The two transfer
 * routines are identical except for the pause between hand-offs. Each one filters the supplied
 * chat list, calls DaoSwtServer.AutoTransfer2 for each matching session in order, and parks
 * sessions that fail or are over their transfer limit by setting their transfer time far in the
 * future. The token routine checks logged-in accounts with the Tencent open platform enabled,
 * refreshes tokens older than thirty minutes, and writes all failures as a single log entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    public partial class CommonTask
    {
        #region 【关于刚接入聊天找好友自动分配问题】
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void NewChatAutoAssign(object obj) { }
        #endregion

        #region 【自动转移分配好友】
        /// <summary>
        /// 【自动转移分配好友】
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void AutoTransferFriends(object swtItem, List<ModChatItem> li, int zuiDaZaiXianChuLiRenShu, int dongTaiFenPeiMaxloginCount) {
            // The caller passes the pool item as object, so a wrong type throws here, before the
            // try block, and the exception reaches the caller.
            var obj = (ModSwtPoolSyncItem)swtItem;
            try
            {
                // Only SWT sessions that are waiting for a reply or being transferred are handled.
                // ToList takes a snapshot, so changes to li during the slow loop do not disturb
                // the iteration.
                if (li.Where((Func<ModChatItem, Boolean>)(h => (h.Status == EnumChatState.WaitResponse || h.Status == EnumChatState.Transfering) && h.AppType == EnumAppType.SWT)).ToList() is var f && f != null)
                {
                    // Sessions are handled one at a time in list order. An exception from any step
                    // is caught below and ends the whole pass, so the remaining sessions wait for
                    // the next call.
                    foreach (var item in f)
                    {
                        //判断当前会话分配已经超过指定自动分配的次数
                        if (dongTaiFenPeiMaxloginCount > 0 && item.AutoTransferCount >= dongTaiFenPeiMaxloginCount)
                        {
                            //设置为2099年，不进行分配处理
                            item.FenPeiChatTimeForAutoTransferOperator = DateTime.Parse("2099-01-01 00:00:00");
                            //记录已经超过分配次数的聊天
                            ErrorLog.AddLogOneDay($"当前指定员工数{dongTaiFenPeiMaxloginCount}，会话{item.SessionID}自动分配次数已经达到{item.AutoTransferCount}次，已经超过指定的自动分配次数");
                            //直接退出循环
                            return;
                        }
                        // A failed transfer parks the session with the same far-future time used
                        // for over-limit sessions. A success leaves the session's timing to
                        // AutoTransfer2.
                        if (DaoSwtServer.AutoTransfer2(obj, item.SessionID, item) == false)
                        {
                            //分配失败
                            item.FenPeiChatTimeForAutoTransferOperator = DateTime.Parse("2099-01-01 00:00:00");
                        }
                        else
                        {
                            //判断当前客服账号是否是抖音客服账号
                            if (item.AppType == EnumAppType.DouYinKF)
                            {
                                string ServiceAccont = obj.UserID;//抖音客服账号（旗舰店子账号 抖音客服旗舰号）
                                string content = $"抖音客服账号{obj.UserID}:{ServiceAccont}-ZOOS预约客服上线";
                                string openID = item.SwtVisitorInfo.VisitorID;//客户Openid
                                string dyID = item.BusinessID;
                                new TaskFactory().StartNew(() =>
                                {
                                    DaoDouYinKF.SendSystemMessage(ServiceAccont, content, openID, dyID);
                                });
                            }
                        }
                        //防止太快造成客服瞬间被分配大量客户的情况，所以延迟0.1秒
                        Thread.Sleep(100);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, so the calling timer or thread keeps running.
                ErrorLog.AddErrorLog(ex, "CommonTask.cs");
            }
        }
        #endregion

        #region 【自动转移分配好友（延迟0.5秒）】
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void AutoTransferFriendsSlow(object swtItem, List<ModChatItem> li, int zuiDaZaiXianChuLiRenShu, int dongTaiFenPeiMaxloginCount) {
            // Same logic as AutoTransferFriends. The only difference is the 500 ms pause, so ten
            // sessions take about 5 seconds here against about 1 second there.
            var obj = (ModSwtPoolSyncItem)swtItem;
            try
            {
                // Same filter as the fast variant: SWT sessions waiting for a reply or being
                // transferred.
                if (li.Where((Func<ModChatItem, Boolean>)(h => (h.Status == EnumChatState.WaitResponse || h.Status == EnumChatState.Transfering) && h.AppType == EnumAppType.SWT)).ToList() is var f && f != null)
                {
                    // The return in the limit check leaves the method, not just this item. For
                    // example, with a limit of 3 and a session whose AutoTransferCount is already
                    // 3, that session is parked and none of the sessions after it are processed in
                    // this call.
                    foreach (var item in f)
                    {
                        //判断当前会话分配已经超过指定自动分配的次数
                        if (dongTaiFenPeiMaxloginCount > 0 && item.AutoTransferCount >= dongTaiFenPeiMaxloginCount)
                        {
                            //设置为2099年，不进行分配处理
                            item.FenPeiChatTimeForAutoTransferOperator = DateTime.Parse("2099-01-01 00:00:00");
                            //记录已经超过分配次数的聊天
                            ErrorLog.AddLogOneDay($"当前指定员工数{dongTaiFenPeiMaxloginCount}，会话{item.SessionID}自动分配次数已经达到{item.AutoTransferCount}次，已经超过指定的自动分配次数");
                            //直接退出循环
                            return;
                        }
                        // Each call blocks this thread until the transfer result is known, and the
                        // sleep below adds to that time.
                        if (DaoSwtServer.AutoTransfer2(obj, item.SessionID, item) == false)
                        {
                            //分配失败
                            item.FenPeiChatTimeForAutoTransferOperator = DateTime.Parse("2099-01-01 00:00:00");
                        }
                        else
                        {
                            //判断当前客服账号是否是抖音客服账号
                            if (item.AppType == EnumAppType.DouYinKF)
                            {
                                string ServiceAccont = obj.UserID;//抖音客服账号（旗舰店子账号 抖音客服旗舰号）
                                string content = $"抖音客服账号{obj.UserID}:{ServiceAccont}-ZOOS预约客服上线";
                                string openID = item.SwtVisitorInfo.VisitorID;//客户Openid
                                string dyID = item.BusinessID;
                                new TaskFactory().StartNew(() =>
                                {
                                    DaoDouYinKF.SendSystemMessage(ServiceAccont, content, openID, dyID);
                                });
                            }
                        }
                        //防止太快造成客服瞬间被分配大量客户的情况，所以延迟0.5秒
                        Thread.Sleep(500);
                    }

                }
            }
            catch (Exception ex)
            {
                // Exceptions go only to the error log and do not reach the caller.
                ErrorLog.AddErrorLog(ex, "CommonTask.cs");
            }
        }
        #endregion

        #region 【更新腾讯广告营销】
        /// <summary>
        /// 【更新腾讯广告营销】
        /// </summary>
        /// <param name="obj"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void RefreshTencentAdvertTokens(object obj) {
            // Failures are collected here and logged once after the loop, so a log entry is
            // written only when at least one account failed.
            var msg = new StringBuilder();
            try
            {
                // Only accounts with a logged-in chat and the Tencent open platform enabled are
                // checked.
                var idss0 = AsApplication.SwtTaskList.GetListByWhere(x => x.M_IsLoginInitChat == true && x.TecentOpenPlatformIsEnabled == true);
                foreach (var item in idss0)
                {
                    // Refresh happens once the stored token time is more than 30 minutes old. For
                    // example, a token time of 10:00 checked at 10:31 triggers a refresh, and a
                    // check at 10:20 skips the account.
                    var needRefresh = item.TecentAccessTokenTime.AddMinutes(30) < DateTime.Now;
                    if (!needRefresh)
                    {
                        continue;
                    }
                    // The first tuple item reports success and the second carries the failure text
                    // that is added to the log message.
                    var tokenTestResult = DaoTencentAdvert.HttpGetTokens(item);
                    if (!tokenTestResult.Item1)
                    {
                        msg.Append("账号" + item.UserID + "刷新token失败：" + tokenTestResult.Item2);
                    }
                }
            }
            catch (Exception e)
            {
                // An exception stops the loop, but messages collected before it are still written
                // by the check below.
                ErrorLog.AddErrorLog(e, "【更新腾讯广告营销检测token Refresh失败】");
            }
            if (msg.Length > 0)
            {
                ErrorLog.AddLogOneDay("【更新腾讯广告营销token】" + msg.ToString());
            }
        }
        #endregion

        #region CommonTask
        /// <summary>
        /// 构造方法
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CommonTask()
        {
            // Runs before AutoTransfer, so the download check is set up first.
            // job stands nowhere: CheckAutoDownloadRemitFile();
            // job stands nowhere: AutoTransfer(this);
        }

        /// <summary>
        /// Returns the message with placeholders filled in. On any exception it returns the input
        /// unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReplaceMsgParas(string msg, string value, ModSwtPoolSyncItem swtItem) {
            try
            {
                // The lower-case copy is used only to find placeholders regardless of case; the
                // replacement itself runs on the original text with IgnoreCase.
                string lowerMsg = msg.ToLower();
                string result = msg;
                string phoneNum = swtItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserPhoneNum);
                string weiXinNum = swtItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserWeiXinNum);
                //对手机号进行替换
                if (lowerMsg.Contains(@"{phone}") && string.IsNullOrEmpty(value) is false)
                {
                    // The value passed in wins over the account's stored phone number. Once
                    // {phone} is replaced here, the next replacement finds nothing to change, even
                    // though its Contains check on the unchanged lowerMsg is still true.
                    result = Regex.Replace(result, @"{phone}", value, RegexOptions.IgnoreCase);
                }
                if (lowerMsg.Contains(@"{phone}") && string.IsNullOrEmpty(phoneNum) is false)
                {
                    // The stored phone number is used only when value is null or empty. For
                    // example, "Call {PHONE}" with an empty value and a stored number becomes
                    // "Call " followed by that number.
                    result = Regex.Replace(result, @"{phone}", phoneNum, RegexOptions.IgnoreCase);
                }
                // {wnum} is replaced only when the account has a WeChat number setting. Otherwise
                // the placeholder stays in the text.
                if (lowerMsg.Contains(@"{wnum}") && string.IsNullOrEmpty(weiXinNum) is false)
                {
                    result = Regex.Replace(result, @"{wnum}", weiXinNum, RegexOptions.IgnoreCase);
                }
                return result;
            }
            catch //如果替换异常，则返回原来的消息，保障用户发送的消息不会被替换失败而造成丢失
            {
                return msg;
            }
        }
        #endregion
    }
}
