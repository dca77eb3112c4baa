/*
 * Times a staged data sync through one shared instance and turns progress messages into elapsed
 * and estimated remaining seconds. ReworkMessage splits each message on '|' into four fields and
 * keeps the first nonzero count from the third field as a baseline. It then scales the time per
 * item done since that baseline by the second field minus the third. Start, Stop, Reset and
 * Restart drive the shared stopwatch, and all but Start clear the parsed fields.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace HistoryRecord.Common
{
    public class SyncDataStopwatch
    {
        private Stopwatch stopwatch;
        /// <summary>
        /// Backing field for Instance; it is created on first read, and the setter can replace or
        /// clear it.
        /// </summary>
        private static SyncDataStopwatch self;

        private string lastMsg;
        /// <summary>
        /// limit_a is the baseline, the first nonzero count seen, and limit_c is the latest count
        /// from the third field.
        /// </summary>
        private int limit_a;
        private int limit_c;
        /// <summary>
        /// limit_total is the second field minus the third, and the remaining-time estimate is
        /// scaled by it.
        /// </summary>
        private int limit_total;
        private int progress;
        private double spsec_elaps;
        private double spsec_left;
        private string stageName;
        private string stageSubName;

        /// <summary>
        /// Creates the instance on first get. After it is set to null, the next get builds a fresh
        /// one with zeroed fields.
        /// </summary>
        public static SyncDataStopwatch Instance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (self == null)
                {
                    self = new SyncDataStopwatch();
                }

                return self;
            }
			[MethodImpl(MethodImplOptions.NoInlining)]
		    set { self = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SyncDataStopwatch()
        {
            lastMsg = "";
            limit_a = 0;
            limit_c = 0;
            limit_total = 0;
            progress = 0;
            spsec_elaps = 0.0;
            spsec_left = 0.0;
            stageName = "";
            stageSubName = "";
            stopwatch = new Stopwatch();
            lastMsg = String.Empty;
            limit_a = 0;
            limit_c = 0;
            limit_total = 0;
            progress = 0;
            spsec_elaps = 0.0;
            spsec_left = 0.0;
            stageName = "";
            stageSubName = "";
        }

        /// <summary>
        /// Acts only while the stopwatch is running. Stop is static and works on whatever Instance
        /// holds at the time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        ~SyncDataStopwatch()
        {
            if (stopwatch != null && stopwatch.IsRunning)
            {
                lastMsg = String.Empty;
                limit_a = 0;
                limit_c = 0;
                limit_total = 0;
                progress = 0;
                spsec_elaps = 0.0;
                spsec_left = 0.0;
                stageName = "";
                stageSubName = "";
                Logger.AddDevLog(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(32360));
                Stop();
            }
        }

        /// <summary>
        /// Resumes the stopwatch without clearing the parsed fields, so time keeps adding to an
        /// earlier run that was stopped but not reset.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Start()
        {
            Logger.AddDevLog(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(32402));
            Instance.stopwatch.Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Stop()
        {
            Logger.AddDevLog(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(32452));
            // Logs websiteid, both stage names, the items done since the baseline (limit_c -
            // limit_a) and the elapsed seconds. This must run before the fields below are cleared.
            Logger.AddDevLog(string.Format(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(32500),
                PublicData.Instance.HistoryInitData.websiteid, Instance.stageName, Instance.stageSubName,
                Instance.limit_c - Instance.limit_a, Instance.spsec_elaps));
            Instance.lastMsg = string.Empty;
            Instance.limit_a = 0;
            Instance.limit_c = 0;
            Instance.limit_total = 0;
            Instance.progress = 0;
            Instance.spsec_elaps = 0.0;
            Instance.spsec_left = 0.0;
            Instance.stageName = "";
            Instance.stageSubName = "";
            // Stopping keeps the accumulated Elapsed; only Reset or Restart set it back to zero.
            Instance.stopwatch.Stop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Reset()
        {
            Logger.AddDevLog(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(32620));
            Instance.lastMsg = string.Empty;
            Instance.limit_a = 0;
            Instance.limit_c = 0;
            Instance.limit_total = 0;
            Instance.progress = 0;
            Instance.spsec_elaps = 0.0;
            Instance.spsec_left = 0.0;
            Instance.stageName = "";
            Instance.stageSubName = "";
            // Reset stops the stopwatch and zeroes Elapsed, so Start must be called before timing
            // again.
            Instance.stopwatch.Reset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Restart()
        {
            Instance.lastMsg = string.Empty;
            Instance.limit_a = 0;
            Instance.limit_c = 0;
            Instance.limit_total = 0;
            Instance.progress = 0;
            Instance.spsec_elaps = 0.0;
            Instance.spsec_left = 0.0;
            Instance.stageName = "";
            Instance.stageSubName = "";
            // Zeroes Elapsed and starts timing at once; ReworkMessage calls this when the count
            // field is zero.
            Instance.stopwatch.Restart();
        }

        /// <summary>
        /// Appends the elapsed and remaining seconds, cut to whole numbers, to msg. A parse
        /// failure, such as fewer than four fields, a non-numeric count or a null msg, is logged,
        /// and msg comes back unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static String ReworkMessage(String msg)
        {
            try
            {
                string result;
                // A repeat of the last message skips parsing and reuses the previous figures.
                if (Instance.lastMsg != msg)
                {
                    Instance.lastMsg = msg;
                    string[] rets = msg.Split(new char[] {'|'});
                    Instance.stageName = rets[0];
                    Instance.progress = Convert.ToInt32(rets[1]);
                    Instance.limit_c = Convert.ToInt32(rets[2]);
                    Instance.stageSubName = rets[3];
                    // A zero count restarts timing and returns msg without times. Restart also
                    // clears lastMsg, so the same message sent again restarts timing again.
                    if (Instance.limit_c == 0)
                    {
                        Restart();
                        return msg;
                    }

                    // The first nonzero count becomes the baseline, so only progress made after
                    // timing began is measured.
                    if (Instance.limit_a == 0)
                    {
                        Instance.limit_a = Instance.limit_c;
                    }

                    Instance.limit_total = Instance.progress - Instance.limit_c;
                    Instance.spsec_elaps = Instance.stopwatch.Elapsed.TotalSeconds;
                    int done = Instance.limit_c - Instance.limit_a;
                    // Example: the baseline is 10, the count is now 30 after 20 seconds, and the
                    // second field is 100. Then done is 20 and limit_total is 70, so 20 / 20 * 70
                    // gives 70 seconds left. When done is 0, the estimate stays 0 and no division
                    // happens.
                    Instance.spsec_left = done == 0
                        ? 0.0
                        : Instance.spsec_elaps / done * Instance.limit_total;
                }

                result = msg + string.Format(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(32670),
                    (int) Instance.spsec_elaps, (int) Instance.spsec_left);
                return result;
            }
            catch (Exception ex)
            {
                Logger.debug(Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(32690) + msg + Mf3cReKdj6NJjjTLVV.QQr5IYWWdrENfM1h66.fd3vS7Ypfk(32734) + ex.ToString());
                return msg;
            }
        }
    }
}
