/*
 * Simulates download progress on a timer instead of measuring it: a lazily created shared instance
 * advances CurrentProgressValue every 200 ms through slowing stages and pushes the rounded value
 * to ModSwtDownBaiduQuality.DownInstance.PushDownInfo. StartProgressbar resets the value to 0 and
 * starts ticking; StopProgressbar jumps it to 100 and stops ticking, without pushing.
 */
using System;
using System.Windows.Forms;

namespace EllaTec.Codes.Model.Mod
{
    public class ModUpdateDownBaiduQualityProgress
    {
        private static ModUpdateDownBaiduQualityProgress _downProgressInstance;
        /// <summary>
        /// 下载进度单例模式
        /// </summary>
        public static ModUpdateDownBaiduQualityProgress DownProgressInstance
        {
            get
            {
                // Created on first read; assigning null through the setter makes the next read
                // build a fresh instance.
                if (null == _downProgressInstance)
                {
                    _downProgressInstance = new ModUpdateDownBaiduQualityProgress();
                }
                return _downProgressInstance;
            }
            set => _downProgressInstance = value;
        }


        private Timer ProgressbarUpDownTimer;                    //定时器，用于启动进度条显示
        public double CurrentProgressValue;   //当前进度条值
       
        public ModUpdateDownBaiduQualityProgress()
        {
            //下载状态处理使用到定时器
            ProgressbarUpDownTimer = new Timer();
            ProgressbarUpDownTimer.Tick += new EventHandler(ProgressTimer_Tick);
            ProgressbarUpDownTimer.Interval = 200;
            CurrentProgressValue = 0;
        }

        /// <summary>
        /// 启动下载进度条
        /// </summary>
        public void StartProgressbar()
        {
            // A call while the timer is running is ignored, so a second start does not reset
            // progress partway through.
            if (ProgressbarUpDownTimer.Enabled) return;
            CurrentProgressValue = 0;
            ProgressbarUpDownTimer.Enabled = true;
        }

        /// <summary>
        /// 停止下载进度条
        /// </summary>
        public void StopProgressbar()
        {
            if (!ProgressbarUpDownTimer.Enabled) return;

            CurrentProgressValue = 100;
            ProgressbarUpDownTimer.Enabled = false;
        }

        /// <summary>
        /// 下载进度条定时器控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ProgressTimer_Tick(object sender, EventArgs e)
        {
            DownProgressBar();
        }
    

        private void DownProgressBar()
        {

            // Steps shrink as the value grows: from 0, eight ticks of 8.2 reach about 65.6, four
            // ticks of 5.6 reach about 88, then steps of 0.2 and 0.04 creep towards 100.
            if (CurrentProgressValue < 65)
                CurrentProgressValue += 8.2;
            else if (CurrentProgressValue < 85)
                CurrentProgressValue += 5.6;
            else if (CurrentProgressValue < 95)
                CurrentProgressValue += 0.2;
            else if (CurrentProgressValue < 100)
                CurrentProgressValue += 0.04;
            // At 100 or more nothing is pushed, though the timer keeps ticking until stopped;
            // Convert.ToInt32 rounds, so values from 99.5 upward report 100.
            if (CurrentProgressValue < 100)
            {
                ModSwtDownBaiduQuality.DownInstance.PushDownInfo(Convert.ToInt32(CurrentProgressValue));
            }

        }

    }
}
