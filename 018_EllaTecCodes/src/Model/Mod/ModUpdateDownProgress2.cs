/*
 * Simulates download progress with a WinForms timer. A lazily created shared instance advances
 * CurrentProgressValue every 200 ms and pushes it as an integer to ModSwtDownHistory2.DownInstance
 * while it stays below 100. StartProgressbar resets the value to 0 and enables the timer, and
 * StopProgressbar disables it and sets the value to 100. The step shrinks as the value rises, so
 * the bar slows down near the end.
 */
using System;
using System.Windows.Forms;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 更新完成的进度条
    /// </summary>
    public class ModUpdateDownProgress2
    {
        private static ModUpdateDownProgress2 _instance = null;
        public static ModUpdateDownProgress2 DownProgressInstance
        {
            get
            {
                bool r = _instance == null;
                if (r)
                {
                    _instance = new ModUpdateDownProgress2();
                }
                return _instance;
            }
            // Assigning null makes the next get build a fresh instance with its own timer.
            set
            {
                _instance = value;
            }
        }
        /// <summary>
        /// A System.Windows.Forms timer raises Tick through the message loop of the thread that
        /// created it.
        /// </summary>
        private Timer ProgressTimer;
        public double CurrentProgressValue;
        public ModUpdateDownProgress2()
        {
            ProgressTimer = new Timer();
            ProgressTimer.Interval = 200;
            CurrentProgressValue = 0;
            ProgressTimer.Tick += new EventHandler(ProgressTimer_Tick);
        }

        /// <summary>
        /// 开始显示进度条
        /// 更新进度条
        /// </summary>
        public void StartProgressbar()
        {
            // A second start while running returns early, so it neither restarts the timer nor
            // resets the value.
            bool enableTimer = !ProgressTimer.Enabled;
            if (!enableTimer)
            {
                return;
            }
            ProgressTimer.Enabled = true;
            CurrentProgressValue = 0;//进度条位置置0
        }

        /// <summary>
        /// 停止显示进度条，结束动作
        /// </summary>
        public void StopProgressbar()
        {
            // When the timer is already stopped, the value is left as it is rather than forced to
            // 100.
            bool r = ProgressTimer.Enabled;
            if (r)
            {
                ProgressTimer.Enabled = false;
                CurrentProgressValue = 100;//进度条位置置满
            }
        }

        /// <summary>
        /// 进度条定时器发生的方法
        /// </summary>
        public void ProgressTimer_Tick(Object sender, EventArgs e)
        {
            UpdateProgressValue();
        }

        private void UpdateProgressValue()
        {
            // From 0, eight steps of 8.2 reach 65.6, four steps of 5.6 reach 88.0, about 35 steps
            // of 0.2 reach 95, then roughly 125 steps of 0.04 approach 100, about 34 seconds in
            // total.
            bool belowSixtyFive = CurrentProgressValue < 65;
            if (belowSixtyFive)
            {
                CurrentProgressValue += 8.2;
            } else
            {
                bool belowEightyFive = CurrentProgressValue < 85;
                if (belowEightyFive)
                {
                    CurrentProgressValue += 5.6;
                } else
                {
                    bool belowNinetyFive = CurrentProgressValue < 95;
                    if (belowNinetyFive)
                    {
                        CurrentProgressValue += 0.2;
                    } else
                    {
                        bool belowHundred = CurrentProgressValue < 100;
                        if (belowHundred)
                        {
                            CurrentProgressValue += 0.04;
                        }
                    }
                }
            }
            // Values of 100 or more are not pushed, and Convert.ToInt32 rounds to the nearest
            // integer, so 65.6 is pushed as 66.
            bool isPass = CurrentProgressValue < 100;
            if (isPass)
            {
                var pd = ModSwtDownHistory2.DownInstance;
                pd.PushDownInfo((int)Convert.ToInt32(CurrentProgressValue));
            }
        }
    }
}
