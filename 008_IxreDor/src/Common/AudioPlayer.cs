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
                    // CLSID of the Windows Media Player COM object, created through late binding.
                    Guid GUIDString = new Guid("{6BF52A52-394A-11D3-B153-00C04F79FAA6}");

                    Type o = Type.GetTypeFromCLSID(GUIDString);
                    wmp = (WMPLib.WindowsMediaPlayer)Activator.CreateInstance(o);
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
