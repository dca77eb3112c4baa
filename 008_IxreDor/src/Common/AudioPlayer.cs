using System;
using System.Diagnostics;

namespace IxreDor.Common
{
    public class AudioPlayer
    {
        /// <summary>
        /// Created once on first use and then reused, so a new URL replaces whatever is playing.
        /// </summary>
        private static WMPLib.WindowsMediaPlayer wmp;
        public static bool PlayAcc(string url)
        {
            try
            {
                if (wmp == null)
                {
                    // The Windows Media Player COM object (CLSID 6BF52A52-394A-11D3-B153-00C04F79FAA6) cannot be made
                    // under Mono (creating it aborts the runtime): the player of WMPLib.cs hands the address on instead.
                    wmp = new WMPLib.WindowsMediaPlayer();
                }
                wmp.URL = url;
                wmp.controls.play();
                // True means playback was started, not that it finished.
                return true;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("播放语音出错:" + ex.ToString());
                return false;
            }
        }
        /// <summary>
        /// 获取输出
        /// </summary>
        /// <param name="sendProcess"></param>
        /// <param name="output"></param>
        private static void Output(object sendProcess, DataReceivedEventArgs output)
        {
            Process p = sendProcess as Process;
            if (p.HasExited && p.ExitCode == 1) // 子程序退出时才执行
            {
                Console.WriteLine(output.Data);
            }
        }
    }



}
