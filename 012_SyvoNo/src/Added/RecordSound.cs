// The auto-answer voice recorder that the page's sound-recording functions call (RecordSound is in no part of the
// repo): it records from the default input through the Windows MCI (winmm, as AudioPlayerUtil plays through it),
// saves a .wav file under the data folder and uploads it with the operator's keys; the reply is the JSON
// {result, filepath} that the callers read.
using System;
using HistoryRecord.Common.Http;
using System.Collections.Specialized;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace SyvoNo
{
    public static class RecordSound
    {
        [DllImport("winmm.dll")]
        static extern int mciSendString(string command, StringBuilder returnString, int returnLength, IntPtr callback);

        public static void BeginRecordSound()
        {
            mciSendString("open new type waveaudio alias recsound", null, 0, IntPtr.Zero);
            mciSendString("record recsound", null, 0, IntPtr.Zero);
        }

        public static void Cancel() => mciSendString("close recsound", null, 0, IntPtr.Zero);

        /// <summary>Stops the recording and saves it; returns the file path.</summary>
        public static string SaveRecordSound()
        {
            var folder = Path.Combine(LRPara.LRDATAPATH, LRPara.SITEID, "Sound");
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, DateTime.Now.Ticks + ".wav");
            mciSendString("stop recsound", null, 0, IntPtr.Zero);
            mciSendString("save recsound \"" + file + "\"", null, 0, IntPtr.Zero);
            Cancel();
            return file;
        }

        public static string UploadFileForAutoAnswer(string filepath, NameValueCollection nvc)
        {
            var http = new wwHttp();
            http.PostMode = 2;
            http.AddPostKey("siteid", LRPara.SITEID);
            http.AddPostKey("oname", LRPara.USERID);
            http.AddPostKey("sn", LRPara.SN);
            foreach (string key in nvc) http.AddPostKey(key, nvc[key]);
            http.AddPostFile("File1", filepath);
            return http.GetUrl(LRPara.SWT_SERVER_HOST + "oc/UploadVoice.aspx" + CommonClass.CdnQuery());
        }
    }
}
