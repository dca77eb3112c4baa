/*
 * Plays and stops audio files through the shared SoundPlayer held by AsApplication, and reads a
 * WAV file's length by sending MCI command strings to winmm.dll. Errors are written to ErrorLog
 * instead of being thrown.
 */
using System;
using System.Text;
using System.Media;
using System.Runtime.InteropServices;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    /// <summary>
    ///  声音播放工具类
    /// </summary> 
    public class AudioPlayerUtil
    {
        /// <summary>返回指定文件名的短路径名</summary>       
        [DllImport("Kernel32", CharSet = CharSet.Auto)]
        private static extern int GetShortPathName(String path, StringBuilder shortPath, int shortPathLength);


        /// <summary>
        /// Sends one MCI text command; any reply text is written into the StringBuilder, up to the
        /// capacity passed after it.
        /// </summary>
        [DllImport("winmm.dll")]
        public static extern int mciSendString(string m_strCmd,
        StringBuilder m_strReceive,
        int m_v1,
        int m_v2);

        /// <summary>
        /// 播放指定音频文件
        /// </summary>
        /// <param name="filepath">文件路径</param>
        /// <returns></returns>
        public static bool Play(string filepath)
        {
            // Stays true unless an exception is caught, so true only means playback started, since
            // SoundPlayer.Play plays asynchronously.
            bool isplay = true;
            try
            {
                AsApplication.SoundPlayer.SoundLocation = filepath;
                AsApplication.SoundPlayer.Play();
            }
            catch (Exception ex)
            {
                isplay = false;
                ErrorLog.AddErrorLog(ex, "11.任务栏");
            }
            return isplay;
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public static void Stop()
        {
            try
            {
                AsApplication.SoundPlayer.Stop();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "11.任务栏");
            }
        }


        /// <summary>
        /// 得到Wav文件时间
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static int GetWavTime(string filepath)
        {
            int time = 0;
            try
            {
                StringBuilder lengthBuf = new StringBuilder(80);

                System.TimeSpan MusicLength;
                // Closes any device still open under the alias "media" so the open command below
                // can reuse that alias.
                mciSendString("close media", lengthBuf, lengthBuf.Capacity, 0);
                //'使用open命令打开文件
                mciSendString("open \"" + filepath + "\" alias media", lengthBuf, lengthBuf.Capacity, 0);
                //取文件的长度
                mciSendString("status media length", lengthBuf, lengthBuf.Capacity, 0);
                // MCI returns the length as text, in milliseconds under the default time format,
                // so "2500" becomes 2.5 seconds.
                MusicLength = new System.TimeSpan(0, 0, 0, 0, (int)Convert.ToDouble((lengthBuf.ToString().Trim())));
                // Convert.ToInt32 rounds half to even, so 2.5 seconds gives 2 and 3.5 seconds
                // gives 4.
                time =Convert.ToInt32(MusicLength.TotalSeconds);
                mciSendString("close media", lengthBuf, lengthBuf.Capacity, 0);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "17.客户端消息");
            }
            // Stays 0 if any step throws, for example when the length text is not a number.
            return time;

        }


    }
}
