/*
 * Disposable struct that times a block of code from construction to Dispose, meant for a using
 * statement. It logs only when the elapsed milliseconds exceed a threshold, which defaults to
 * 3000. For Http sources the logged value is reduced to host plus path, and a URL that cannot be
 * parsed is kept as given. The calling method's name is captured so that non-Http entries show
 * where the time was spent.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 代码执行耗时统计
    /// </summary>
    public struct LrStopwatch : IDisposable
    {
        private readonly long _startTimestamp;
        private readonly string _curApiSign;//当前方法签名，x.x.x..
        private readonly EnumStopwatchSourceType _stopwatchSourceType;
        private readonly string _value;
        private readonly string _threadName;//线程名称
        private bool _isSucceed;
        private long _timeout;

        /// <summary>
        //构造函数，初始化计时器
        /// <summary>
        /// <param name="sourceType"></param>
        /// <param name="sourceValue"></param>
        /// <param name="timeout">超时时间，记录执行时间大于此时间的操作</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LrStopwatch(EnumStopwatchSourceType sourceType, string sourceValue,long timeout=3000)
        {
            // The timestamp is taken first, so the measured time also includes the rest of the
            // constructor, including the stack-frame lookup.
            _startTimestamp = Stopwatch.GetTimestamp();

            _isSucceed = true;

            switch (sourceType)
            {
                case EnumStopwatchSourceType.Http:
                    try
                    {
                        var uri = new Uri(sourceValue);
                        _value = uri.Host + uri.AbsolutePath;
                    }
                    catch (Exception)
                    {
                        _value = sourceValue;
                    }
                    break;
                default:
                    _value = sourceValue;
                    break;
            }

            // Frame 1 is the caller. NoInlining keeps this constructor in its own frame, so index
            // 1 points to the method that created the stopwatch.
            _curApiSign = new System.Diagnostics.StackFrame(1).GetMethod().Name;
            _threadName = Thread.CurrentThread.Name;
            this._stopwatchSourceType = sourceType;
            _timeout = timeout;
        }

        /// <summary>
        /// 结束计时，记录超时操作
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            if (!_isSucceed)
                return;

            // Converts ticks to milliseconds, multiplying before dividing to keep precision. For
            // example, 35,000,000 ticks at a frequency of 10,000,000 gives 3500 ms.
            var interval = (Stopwatch.GetTimestamp() - _startTimestamp) * 1000 / Stopwatch.Frequency;

            // Clearing the flag makes a second Dispose on the same variable return at once, so it
            // logs only once.
            _isSucceed = false;

            // The comparison is strictly greater, so exactly 3000 ms with the default timeout is
            // not logged.
            var isJudge = interval > _timeout;

            if (!isJudge)
                return;

            var sourceType = _stopwatchSourceType;

            switch (sourceType)
            {
                case EnumStopwatchSourceType.Http:
                    // Http entries log the host and path with the interval, while other entries
                    // also include the calling method's name.
                    ErrorLog.AddLog(string.Format(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(498624), _value, interval));
                    break;
                default:
                    ErrorLog.AddLog(string.Format(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(498672), _curApiSign, _value, interval));
                    break;
            }

        }
    }
}
