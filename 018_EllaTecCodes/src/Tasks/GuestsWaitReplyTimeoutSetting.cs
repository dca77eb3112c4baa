/*
 * Turns a URL-encoded "seconds|sound|window" string into three integer settings, for example
 * "30|1|0" gives 30 seconds, sound 1 and window 0. Null or empty input yields all zeros, and any
 * failure is logged, not rethrown.
 */
using System;
using System.Web;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Tasks
{
    /// <summary>
    /// 访客全局超时提醒参数
    /// </summary>
    public class GuestsWaitReplyTimeoutSetting
    {
        /// <summary>
        /// 全局超时时间（单位：秒）
        /// </summary>
        public int WaitingSeconds;
        /// <summary>
        /// 是否播放提示声音
        /// </summary>
        public int PlayReminderSound;
        /// <summary>
        /// 是否自动弹出提醒窗口
        /// </summary>
        public int AutoDisplayWindow;
        public GuestsWaitReplyTimeoutSetting(string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value))
                {
                    WaitingSeconds = 0;
                    PlayReminderSound = 0;
                    AutoDisplayWindow = 0;
                    return;
                }

                //如果以某种方式进行了编码，
                value = HttpUtility.UrlDecode(value);
                // Fewer than three parts throws at the missing index, and the catch keeps the
                // fields already set, so "30|1" leaves AutoDisplayWindow at 0; parts after the
                // third are ignored.
                string[] values = value.Split('|');
                WaitingSeconds = BelnoRix.ToIntZero(values[0]);
                PlayReminderSound = BelnoRix.ToIntZero(values[1]);
                AutoDisplayWindow = BelnoRix.ToIntZero(values[2]);
            }
            catch (Exception exception)
            {
                ErrorLog.AddErrorLog(exception, "解析访客超时配置发生错误");
            }
        }
    }
}
