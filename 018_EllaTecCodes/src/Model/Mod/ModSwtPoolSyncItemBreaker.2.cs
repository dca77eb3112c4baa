using System;
using System.Collections.Generic;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 시스템 로그인 오류시 로그인 시도를 막기 위한 SYNC ITEM 객체
    /// 시스템 로그인에 실패할 수 있는 최고 값을 제한하여 실패시 로그인을 시도하지 않음
    /// 최고값은 CriticalValue를 통해 수정 가능
    /// Timespan은 LimitTimeSpan을 통해 리미트 설정 가능
    /// LimitTimeSpan 시간 기준으로 MESSAGE를 종합하여 CriticalValue 횟수를 초과했을 때 로그인 시도를 차단함
    /// </summary>
    public partial class ModSwtPoolSyncItemBreaker
    {
        /// <summary>
        /// CriticalValue 에러를 허용하는 값
        /// 해당 범위를 초과 할 경우 IsBroken를 True로 설정
        /// </summary>
        public int CriticalValue { get; set; }
        /// <summary>
        /// 메세지를 집계할 시간(초)
        /// </summary>
        public int LimitTimeSpan { get; set; }
        /// <summary>
        /// LimitTimeSpan 만큼의 시간에 Critical 에러가 발생할 경우 IsBroken을 터뜨림
        /// True로 설정될 경우 로그인을 실패시킴
        /// </summary>
        public bool IsBroken { get; set; }
        /// <summary>
        /// ModSwtPoolSyncItemBreaker 생성자
        /// </summary>
        /// <param name="_LimitTimeSpan">LimitTimeSpan 제한 시간</param>
        /// <param name="_CriticalValue">CriticalValue 허용 값</param>
        public ModSwtPoolSyncItemBreaker(int _LimitTimeSpan, int _CriticalValue)
        {
            ClassItems = new Dictionary<string, object>();
            this.Messages = new List<string>();
            this.CriticalValue = _CriticalValue;
            this.LimitTimeSpan = _LimitTimeSpan;
            this.IsBroken = false;
        }
        /// <summary>
        /// ClassItems(저장용)
        /// </summary>
        private Dictionary<string, object> ClassItems { get; set; }
        /// <summary>
        /// 메세지 목록(임시)
        /// </summary>
        private List<string> Messages { get; set; }
        /// <summary>
        /// Timespan 설정
        /// </summary>
        private DateTime? TimespanToCompare { get; set; }
        /// <summary>
        /// 문제가 발생했을 때 PUSH
        /// </summary>
        /// <param name="siteId">SiteId</param>
        /// <param name="userId">UserId</param>
        /// <param name="msg">메세지</param>
        public void Push(string siteId, string userId, string msg)
        {
            // isBrokenNow is true while the breaker is still open, so once IsBroken is set every
            // later Push returns here without counting or logging.
            bool isBrokenNow = !this.IsBroken;
            if (isBrokenNow == false)
            {
                return;
            }

            if (!this.TimespanToCompare.HasValue)
            {
                this.TimespanToCompare = DateTime.Now;
            }

            this.Messages.Add(msg);

            // The count is checked before the window expiry below, so a burst over CriticalValue
            // breaks even if the window has already run out. With CriticalValue 3 the fourth
            // message in one window breaks.
            if (this.Messages.Count > CriticalValue)
            {
                this.Break(siteId, userId);
                return;
            }

            var insertDatetime = DateTime.Now;
            var timespan = insertDatetime.Subtract(this.TimespanToCompare.Value);
            int calc = (int)timespan.TotalSeconds;

            // Seconds are truncated to an int, so with LimitTimeSpan 60 the window resets once 59
            // whole seconds have passed since it started.
            if (calc > this.LimitTimeSpan - 1) // 마지막 체크 시간에서 Limit만큼 시간이 지난 경우
            {
                this.TimespanToCompare = DateTime.Now;
                // On reset the message just added is cleared too, so a new window starts with a
                // count of zero, not one.
                this.Messages.Clear();
            }

            var msgCount = this.Messages.Count;

            Console.WriteLine("SWT 로그인 오류 Push: " + msg + "(횟수 " + msgCount.ToString());
        }
        /// <summary>
        /// BREAK 시킨다
        /// </summary>
        /// <param name="siteId">SiteId</param>
        /// <param name="userId">UserId</param>
        public void Break(string siteId, string userId)
        {
            // Break can also be called directly, so this guard keeps the exit and the log to a
            // single run.
            if (this.IsBroken)
            {
                return;
            }

            try
            {
                // IsBroken is set before the lookup, so the breaker stays broken even if the
                // lookup or Exit throws and the catch only logs it.
                this.IsBroken = true;
                var syncObject = ((ModSwtPoolSyncItem)EllaTec.Codes.Pool.AsApplication.SwtTaskList.Get(siteId, userId));
                ErrorLog.AddLog(string.Format("SWT 로그인 오류 감지 세션(적정시간: {2}, 적정횟수: {3}) - [SiteId: {0}, UserId: {1}]", siteId, userId, this.LimitTimeSpan, this.CriticalValue));
                syncObject.Exit("SiteId: " + siteId + ", UserId: " + userId + " 에 대한 Exit가 실행됨");
                // The result is written after Exit, so it is recorded on the exited session.
                syncObject.SwtLoginResult.Result = "Broken";
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ModSwtPoolSyncItemBreaker.Break Error");
            }
        }
    }
}
