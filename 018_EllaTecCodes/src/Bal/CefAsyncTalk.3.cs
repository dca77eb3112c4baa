/*
 * Handles calls that page script makes through the CEF V8 bridge, each taking its arguments from
 * CfrV8HandlerExecuteEventArgs. Some handlers work synchronously and hand a value back with
 * SetReturnValue: the exit check, lottery trend, server date and getting or refreshing system
 * settings. The others only check the first argument and queue a worker on the ThreadPool with its
 * string value, setting no return value. Shared state sits on AsApplication: the site task list,
 * the chat list and SystemSettingInfo, which RefreshSystemSetting writes and which ExitBrowser and
 * GetSystemSetting read. Queued workers run on pool threads after the handler has returned, so
 * anything they produce cannot arrive through the handler's return value.
 */
using System;

using Chromium.Remote.Event;
using System.Threading;
using Chromium;
using Chromium.Remote;
using Newtonsoft.Json;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// 退出浏览器
        /// </summary>
        /// <param name="a"></param>
        /// <param name="c"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	private void ExitBrowser(object a, CfrV8HandlerExecuteEventArgs c)
        {
            // The script must pass exactly one non-empty string, the site id; anything else
            // answers false at once.
            if (c.Arguments == null || c.Arguments.Length != 1 || string.IsNullOrEmpty(c.Arguments[0].StringValue))
            {
                c.SetReturnValue(false);
                return;
            }

            try
            {
                string siteid = c.Arguments[0].StringValue;
                // A missing task, or one with an empty SiteUrl, also answers false.
                EllaTec.Codes.Model.Mod.ModSwtPoolSyncItem item = EllaTec.Codes.Pool.AsApplication.SwtTaskList.GetItem(s => s.SiteId == siteid);
                if (item == null || string.IsNullOrEmpty(item.SiteUrl))
                {
                    c.SetReturnValue(false);
                    return;
                }
                else
                {
                    // The script gets true while the task is running; otherwise it gets whatever
                    // the ExitAlert setting holds.
                    bool istrue = item.IsRunning;
                    EllaTec.Codes.Common.ErrorLog.AddLogAppendClassLine("退出检查：" + istrue.ToString());

                    if (istrue)
                    {
                        EllaTec.Codes.Common.ErrorLog.AddLogAppendClassLine("退出检查：任务运行中");
                        c.SetReturnValue(istrue);
                        return;
                    }
                    else
                    {
                        EllaTec.Codes.Common.ErrorLog.AddLogAppendClassLine(string.Format("退出检查：{0}，{1}", istrue, EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.ExitAlert));
                        c.SetReturnValue(EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.ExitAlert);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // 异常处理
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "浏览器退出逻辑 异常，由此登录异地同账号，底层没有做处理\r\n\r\n强制退出系统");
                // Any exception during the lookup or logging is logged and reported to the script
                // as false.
                c.SetReturnValue(false);
            }

        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	private void GetServerSiteByListingCode(object a, CfrV8HandlerExecuteEventArgs c)
        {
            // With no first argument the handler returns without setting any return value and
            // queues nothing.
            if (c.Arguments.Length == 0 || c.Arguments[0] == null)
            {
                return;
            }
            // The worker receives the argument's string value as its state on a pool thread, and
            // this call returns immediately.
            ThreadPool.QueueUserWorkItem(AsynServerSiteBylistingcodeHttp, c.Arguments[0].StringValue);
        }

        /// <summary>
        /// 开奖走势
        /// </summary>
        /// <param name="a"></param>
        /// <param name="c"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	private void GetLotteryTrend(object a, CfrV8HandlerExecuteEventArgs c)
        {
            // Starts empty, so an unknown appid, a chat that is not BDTG, or any exception returns
            // "" to the script.
            string result = "";

            try
            {
                // If no argument was passed, indexing throws inside the try, which is logged and
                // yields "".
                string appid = c.Arguments[0].StringValue;
                EllaTec.Codes.Model.Mod.ModChatItem item = null;
                item = (EllaTec.Codes.Model.Mod.ModChatItem)EllaTec.Codes.Pool.AsApplication.ChatList.GetChatItem(appid);
                // The trend is built only for chat items whose AppType is BDTG.
                if (item != null && item.AppType == EllaTec.Codes.Model.Enum.EnumAppType.BDTG)
                {
                    result = EllaTec.Codes.Bal.Bllv2.Bll_ZoosChatRecord.GetBDTGZST(item);
                }
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "autojs.js line 676\r\nGetBDTGZST() 调用异常");
            }

            c.SetReturnValue(result);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	private void GetMenu(object a, CfrV8HandlerExecuteEventArgs c)
        {
            if (c.Arguments.Length == 0 || c.Arguments[0] == null)
            {
                return;
            }
            // Same pattern as the other queued handlers: validate the first argument, then hand
            // its string to the worker.
            ThreadPool.QueueUserWorkItem(AsynGetMemuHttp, c.Arguments[0].StringValue);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	private void GetServerSetting(object a, CfrV8HandlerExecuteEventArgs c)
        {
            if (c.Arguments.Length == 0 || c.Arguments[0] == null)
            {
                return;
            }
            // The settings request runs on a pool thread; the script gets no value from this call.
            ThreadPool.QueueUserWorkItem(AsynSeverSettingHttp, c.Arguments[0].StringValue);
        }

        /// <summary>
        /// 补全群信息
        /// </summary>
        /// <param name="a"></param>
        /// <param name="c"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	private void CompleteGroupInfo(object a, CfrV8HandlerExecuteEventArgs c)
        {

            if (c.Arguments.Length == 0 || c.Arguments[0] == null)
            {
                return;
            }
            // Group details are completed by the queued worker, not here.
            ThreadPool.QueueUserWorkItem(AsynGetBillInfoHttp, c.Arguments[0].StringValue);
        }

        /// <summary>
        /// 获取房间发言制度
        /// </summary>
        /// <param name="a"></param>
        /// <param name="c"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	private void GetHouseSystem(object a, CfrV8HandlerExecuteEventArgs c)
        {
            if (c.Arguments.Length == 0 || c.Arguments[0] == null)
            {
                return;
            }
            // Queues the house rules request with the first argument's string value.
            ThreadPool.QueueUserWorkItem(AsynSeverHouseSystemHttp, c.Arguments[0].StringValue);
        }

        /// <summary>
        /// 获取服务器日期
        /// </summary>
        /// <param name="a"></param>
        /// <param name="c"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	private void GetServerDate(object a, CfrV8HandlerExecuteEventArgs c)
        {
            try
            {
                // With no arguments the result is the server's current date converted for
                // JavaScript.
                if (c.Arguments.Length == 0)
                {
                    c.SetReturnValue(Codes.Common.ToJson.SystemDateToJsDateTime(Codes.Bal.DateANDTime.TimeServer.DateNow()));
                    return;
                }

                // The first argument is a day offset from the server date, for example 1 gives the
                // same time tomorrow and -1 the same time yesterday.
                int day = c.Arguments[0].IntValue;
                c.SetReturnValue(Codes.Common.ToJson.SystemDateToJsDateTime(Codes.Bal.DateANDTime.TimeServer.DateNow().AddDays(day)));
            }
            catch
            {
                // Any failure, such as an offset that pushes the date out of range, falls back to
                // the current server date.
                c.SetReturnValue(Codes.Common.ToJson.SystemDateToJsDateTime(Codes.Bal.DateANDTime.TimeServer.DateNow()));
            }
        }

        /// <summary>
        /// 昨日中奖排行
        /// </summary>
        /// <param name="a"></param>
        /// <param name="c"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	private void GetYesterdayWinningRank(object a, CfrV8HandlerExecuteEventArgs c)
        {
            if ((c.Arguments.Length == 0 || c.Arguments[0] == null))
            {
                return;
            }

            // Queues the ranking request; nothing is returned to the script.
            ThreadPool.QueueUserWorkItem(AsyncGetPastwardRushingTabHttp, c.Arguments[0].StringValue);
        }

        /// <summary>
        /// 获取客户端聊天记录
        /// </summary>
        /// <param name="a"></param>
        /// <param name="c"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	private void GetChatHistory(object a, CfrV8HandlerExecuteEventArgs c)
        {
            if (c.Arguments.Length == 0 || c.Arguments[0] == null)
            {
                return;
            }
            // The chat history request is handed to a pool thread with the first argument's string
            // value.
            ThreadPool.QueueUserWorkItem(AsyncGetChatHistoryMsgTab, c.Arguments[0].StringValue);
        }

        /// <summary>
        /// 刷新系统设置
        /// </summary>
        /// <param name="a"></param>
        /// <param name="c"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	private void RefreshSystemSetting(object a, CfrV8HandlerExecuteEventArgs c)
        {
            try
            {
                // The first argument is the settings text passed to Update; a missing argument
                // throws and lands in the catch.
                EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.Update(c.Arguments[0].StringValue);

                // Prints the settings as serialized after the update.
                Codes.Common.ErrorLog.ConsolePrint("刷新系统设置：" + EllaTec.Codes.Common.ToJson.E1(EllaTec.Codes.Pool.AsApplication.SystemSettingInfo));

                // 系统定义聊天室配置
                EllaTec.Codes.Pool.AsApplication.UpdateAppConfigMenuList(Codes.Common.EnumAppConfigNodeType.Others);

            }
            catch
            {
                // Any failure, including one thrown by the menu refresh after a successful update,
                // resets the settings with "{}".
                EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.Update("{}");
            }
        }

        /// <summary>
        /// 获取客户端系统设置
        /// </summary>
        /// <param name="a"></param>
        /// <param name="c"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	private void GetSystemSetting(object a, CfrV8HandlerExecuteEventArgs c)
        {
            try
            {
                // Serializes twice, once to test and once to return; a result that fails NotNull
                // gives "{}" instead.
                if (Chk.NotNull(EllaTec.Codes.Common.ToJson.E1(EllaTec.Codes.Pool.AsApplication.SystemSettingInfo)))
                {
                    c.SetReturnValue(EllaTec.Codes.Common.ToJson.E1(EllaTec.Codes.Pool.AsApplication.SystemSettingInfo));
                }
                else
                {
                    c.SetReturnValue("{}");
                }

            }
            catch
            {
                // Any exception while serializing also returns "{}", so the script always receives
                // a string.
                c.SetReturnValue("{}");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	private void InitSoundFx(object a, CfrV8HandlerExecuteEventArgs c)
        {
            try
            {
                // The sound effects path is passed through Nop and loaded only when the result is
                // non-null and passes NotNull.
                string voice = EllaTec.Code.CONFIG.RPath.SoundfxPath;
                voice = EllaTec.Codes.Common.FileExpand.Nop(voice);
                if (voice != null && Chk.NotNull(voice))
                {
                    EllaTec.Codes.Common.FileExpand.Load(voice);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged; no return value is set either way.
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "Config.cs 498 vol错误");
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]	private void GetVoteSysConfig(object a, CfrV8HandlerExecuteEventArgs c)
        {
            if (c.Arguments.Length == 0 || c.Arguments[0] == null)
            {
                return;
            }
            // Queues the vote configuration request after the same first-argument check as the
            // other queued handlers.
            ThreadPool.QueueUserWorkItem(AsynVoteSysConfigHttp, c.Arguments[0].StringValue);
        }
    }
}
