/*
 * Simulates download progress through one shared instance. A WinForms timer ticks every 200 ms and
 * raises CurrentProgressValue in shrinking steps. Each tick pushes the value, as an int, to
 * ModSwtDownHistory.DownInstance, so the bar moves fast at first and creeps near the end.
 * StartProgressbar enables the timer and resets the value to 0. StopProgressbar disables it and
 * sets 100. Both ignore a call when the timer is already in that state.
 */
using System;
using System.Windows.Forms;

namespace EllaTec.Codes.Model.Mod
{
    public class ModUpdateDownProgress
    {
        private static ModUpdateDownProgress instance;
        /// <summary>
        /// The instance is created on first read. The setter can replace it.
        /// </summary>
        public static ModUpdateDownProgress DownProgressInstance
        {
            get
            {
                if (instance == null)
                    instance = new ModUpdateDownProgress();
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        private System.Windows.Forms.Timer timer;

        public double CurrentProgressValue;//当前进度位置

        public ModUpdateDownProgress() {
            CurrentProgressValue = 0;
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 200;

            timer.Tick += new EventHandler(ProgressTimer_Tick);
        }

        //开始进度条滚动
        public void StartProgressbar()
        {
            if (timer.Enabled)
                return ;

            timer.Enabled = true;// 启动timer
            CurrentProgressValue = 0;
        }

        //停止进度条滚动。
        public void StopProgressbar()
        {
            if (!timer.Enabled)
                return;

            timer.Enabled = false;
            CurrentProgressValue = 100;
        }

        /// <summary>
        /// 进度条动画
        /// </summary>
        public void ProgressTimer_Tick(object sender, EventArgs e)
        {
            // From 0, eight steps of 8.2 reach 65.6. Four steps of 5.6 then reach 88.0. Steps of
            // 0.2 follow until 95, then steps of 0.04 until 100, after which the value stops
            // changing.
            if (CurrentProgressValue < 65)
            {
                CurrentProgressValue += 8.2;
            }
            else if (CurrentProgressValue < 85)
            {
                CurrentProgressValue += 5.6;
            }
            else if (CurrentProgressValue < 95)
            {
                CurrentProgressValue += 0.2;
            }
            else if (CurrentProgressValue < 100)
            {
                CurrentProgressValue += 0.04;
            }

            if (CurrentProgressValue < 100 )
            {
                // Convert.ToInt32 rounds to the nearest integer, so 65.6 is pushed as 66. Once the
                // value reaches 100, ticks push nothing until StopProgressbar runs.
                ModSwtDownHistory.DownInstance.PushDownInfo((int)System.Convert.ToInt32( CurrentProgressValue));
            }
        }
    }
}
