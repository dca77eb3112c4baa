using System.Runtime.InteropServices;
using System.Text;

namespace TalleRel.Common
{
    /// <summary>
    /// 播放语音文件（MCI）
    /// </summary>
    public class Mp3Util
    {
        [DllImport("winmm.dll", CharSet = CharSet.Auto)]
        static extern int mciSendString(string command, StringBuilder buffer, int bufferSize, System.IntPtr hwndCallback);

        /// <summary>要播放的文件</summary>
        public string FileName { get; set; }

        public void play()
        {
            mciSendString("close tinyvoice", null, 0, System.IntPtr.Zero);
            mciSendString("open \"" + FileName + "\" type mpegvideo alias tinyvoice", null, 0, System.IntPtr.Zero);
            mciSendString("play tinyvoice", null, 0, System.IntPtr.Zero);
        }
    }
}
