/*
 * Plays, measures, downloads and converts WAV audio for a recording player. PalyVisitorAudio is
 * the entry point: it maps a URL to a file under LRPATH\ServiceAudioRecord\USERID, downloads it
 * with DownLoadAudio, converts non-WAV files to WAV by running ffmpeg, and then measures the WAV
 * length through MCI. All file names are checked with IsInsideFolder so that downloads and
 * conversions stay inside the record folder. Play and Stop share one static SoundPlayer, so Stop
 * halts whatever Play last started.
 */
using System;
using System.Text;
using System.Media;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Net;

namespace SyvoNo
{
    public class AudioPlayerUtil
    {
        #region 电话播放音频
        /// <summary>
        /// A single shared player, so Stop acts on the sound that Play started, and a new Play
        /// replaces the current one.
        /// </summary>
        private static SoundPlayer soundPlayer = new SoundPlayer();

        [DllImport("Kernel32", CharSet = CharSet.Auto)]
        static extern int GetShortPathName(String path, StringBuilder shortPath, int shortPathLength);

        /// <summary>
        /// Sends a textual MCI command; any reply text is written into the StringBuilder, up to the
        /// given length.
        /// </summary>
        [DllImport("winmm.dll")]
        public static extern int mciSendString(string m_strCmd, StringBuilder m_strReceive, int m_v1, int m_v2);
        /// <summary>
        /// 播放wav音频文件的方法
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static bool Play(String filepath)
        {
            bool b = true;
            try
            {
                // SoundPlayer.Play loads the file if needed and plays it on a separate thread, so
                // this returns before playback ends; a missing or invalid file throws and yields
                // false.
                soundPlayer.SoundLocation = filepath;
                soundPlayer.Play();
            }
            catch (Exception ex)
            {
                b = false;
                MyDeBug.debug("AudioPlayerUtil Play Error:" + ex.Message + ex.Source + ex.StackTrace);
            }
            return b;
        }

        /// <summary>
        /// 停止播放的方法
        /// </summary>
        public static void Stop()
        {
            try
            {
                soundPlayer.Stop();
            }
            catch (Exception ex)
            {
                MyDeBug.debug("AudioPlayerUtil Play Error:" + ex.Message + ex.Source + ex.StackTrace);
            }
        }

        /// <summary>
        /// 获取时长(wav)
        /// </summary>
        /// <param name="filepath">wav文件的完整路径</param>
        /// <returns>wav文件的播放时长，时间单位为秒</returns>
        public static int GetWavTime(String filepath)
        {
            int tmme_s = 0;
            try
            {
                StringBuilder m_sbReturn = new StringBuilder(80);//用于返回字符的字符串
                // Closing every MCI device first frees the alias "media", which may still be open
                // if an earlier call threw before its final close.
                mciSendString("close all", m_sbReturn, m_sbReturn.Capacity, 0);//关闭已经打开的mci设备

                mciSendString("open \"" + filepath + "\" alias media", m_sbReturn, m_sbReturn.Capacity, 0);//以wav格式打开文件并起别名为 media

                //返回文件以ms为单位的长度
                mciSendString("status media length", m_sbReturn, m_sbReturn.Capacity, 0);
                // The reply is parsed as milliseconds; an empty or non-numeric reply throws here,
                // and the method then returns 0.
                Int32 m_iTimeLength = (int)Convert.ToDouble(m_sbReturn.ToString().Trim());
                TimeSpan m_ts = new TimeSpan(0, 0, 0, 0, m_iTimeLength);
                // Convert.ToInt32 rounds to the nearest even number on halves, e.g. 12500 ms gives
                // 12.5 s, which becomes 12, while 13500 ms becomes 14.
                tmme_s = System.Convert.ToInt32(m_ts.TotalSeconds);

                mciSendString("close all", m_sbReturn, m_sbReturn.Capacity, 0);//关闭设备
            }
            catch (Exception ex)
            {
                MyDeBug.debug("AudioPlayerUtil GetWavTime Error:" + ex.Message + ex.Source + ex.StackTrace);
            }
            return tmme_s;
        }

        public static string PalyVisitorAudio(string audioUrl)
        {
            int TimeLen = 0;
            string wavPath = "";
            try
            {
                //一、解析URL获取录音文件并拉取保存
                string basePath = HttpUtility.UrlDecode(audioUrl);
                string savepath = Path.Combine(LRPara.LRPATH ?? "", @"ServiceAudioRecord\" + LRPara.USERID);
                // Takes the text after the last '/', e.g. ".../rec/x.amr" gives "x.amr".
                string filename = basePath.Substring(basePath.LastIndexOf("/") + 1, basePath.Length - basePath.LastIndexOf("/") - 1);
                string fullpath = savepath + @"\" + filename;//带后缀的文件名 路径
                // Swaps the extension for ".wav", so x.amr becomes x.wav. If the full path has no
                // '.', Substring throws and the outer catch returns "0|".
                string wavCandidate = fullpath.Substring(0, fullpath.LastIndexOf(".")) + ".wav";
                // Both the download target and the derived WAV must resolve inside savepath, so
                // names containing ".." or rooted segments are rejected.
                if (!IsInsideFolder(savepath, fullpath) || !IsInsideFolder(savepath, wavCandidate))
                {
                    throw new ArgumentException("invalid file name:" + filename);
                }
                wavPath = wavCandidate;
                if (!Directory.Exists(savepath))
                {
                    Directory.CreateDirectory(savepath);//创建目录
                }
                try
                {
                    //二、下载+转码
                    bool isPlay = true;
                    // An existing WAV is treated as already downloaded and converted, and it is
                    // measured without fetching again.
                    if (!File.Exists(wavPath))
                    {
                        isPlay = DownLoadAndTranscodeVoicePackageAudioFile(basePath, savepath, wavPath);
                    }
                    if (isPlay)
                    {
                        TimeLen = GetWavTime(wavPath);
                    }
                }
                catch (Exception ex)
                {
                    MyDeBug.debug($"mainfrm Playvisitoraudio:{ex}");
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug($"PalyVisitorAudio:{ex}");
            }
            string ScreenPop = TimeLen + "|" + wavPath;
            return ScreenPop;
        }



        /// <summary>
        /// 下载+转码
        /// </summary>
        public static bool DownLoadAndTranscodeVoicePackageAudioFile(string url, string AudioRecordPath, string localWavFilePath)
        {
            bool b = true;
            string localFilePath = "";
            // The name is taken before the query string is appended below, so the saved file
            // carries no "?t=..." suffix.
            string fileName = url.Substring(url.LastIndexOf("/") + 1, url.Length - url.LastIndexOf("/") - 1); //下载文件的名
            localFilePath = AudioRecordPath + "\\" + fileName;
            if (!IsInsideFolder(AudioRecordPath, localFilePath) || !IsInsideFolder(AudioRecordPath, localWavFilePath))
            {
                MyDeBug.debug("DownLoadAndTranscodeVoicePackageAudioFile invalid file name:" + fileName);
                return false;
            }
            url = url + "?t=2&o=" + LRPara.USERID + "&s=" + LRPara.SN;
            try
            {
                // HttpDownloadFile catches its own errors and returns "" instead of throwing. Its
                // return value is ignored here, so the conversion step still runs after a failed
                // download.
                AudioPlayerUtil.DownLoadAudio.HttpDownloadFile(url, localFilePath); //下载amr录音文件
                // A file whose name already ends in "wav" is kept as downloaded, and b stays true.
                if (!fileName.EndsWith("wav")) //转码成wav文件
                    b = TranscodeAudio(localFilePath, localWavFilePath);
            }
            catch (Exception e)
            {
                MyDeBug.debug("DownLoadAndTranscodeVoicePackageAudioFile" + e.ToString());
            }
            return b;
        }
        private static bool IsInsideFolder(string folder, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>输出
        /// 输出
        /// </summary>
        /// <returns></returns>
        private static void Output(object sendProcess, object output)
        {
            try
            {
                // Runs once per line ffmpeg writes to stderr. It logs the line only if the process
                // has already exited with code 1, so lines that arrive while ffmpeg is still
                // running are not logged.
                Process currentProcess = sendProcess as Process;
                DataReceivedEventArgs args = output as DataReceivedEventArgs;
                bool flag = currentProcess.HasExited && currentProcess.ExitCode == 1;
                if (flag)
                {
                    System.Console.WriteLine(args.Data);
                    MyDeBug.debug("AudioPlayer Output:" + args.Data);
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("AudioPlayerUtil-Output" + ex.ToString());
            }
        }
        /// <summary>
        /// 音频转wav
        /// </summary>
        /// <returns></returns>
        private static bool TranscodeAudio(object localFilePath, object localWavFilePath)
        {
            bool resultFlag = true;
            try
            {
                Process process = new Process();

                string ffmpegPath = LRPara.LRPATH + @"\tool\ffmpeg.exe";
                process.StartInfo.FileName = ffmpegPath;
                // -y lets ffmpeg overwrite an existing output file without prompting, which would
                // otherwise stall the hidden process.
                process.StartInfo.Arguments = " -i \"" + localFilePath + "\" -y \"" + localWavFilePath + "\"";
                //设置重定向的值为true
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardError = true;

                //开始转码计时
                DateTime dt = DateTime.Now;

                //输出打印ffmpeg的日志  
                process.ErrorDataReceived += new DataReceivedEventHandler(Output);

                process.Start();
                // Asynchronous reading must start after Start. It drains stderr, where ffmpeg
                // writes its log, so the child does not block on a full pipe before WaitForExit
                // returns.
                process.BeginErrorReadLine();  // 开始异步读取
                process.WaitForExit();//阻塞当前线程，直到当前进程结束

                bool b = process.ExitCode == 0;
                if (b)
                {
                    // The source file is deleted only after a zero exit code. Success also
                    // requires that the WAV now exists.
                    File.Delete((string)localFilePath);
                    b = File.Exists((string)localWavFilePath);
                    if (b)
                    {
                        resultFlag = true;
                    }
                    else
                    {
                        resultFlag = false;
                    }
                }
                else
                {
                    resultFlag = false;
                }

            }
            catch (Exception ex)
            {
                MyDeBug.debug(ex);
            }
            return resultFlag;
        }


        #endregion

        /// <summary>
        /// Fetches a URL with HttpWebRequest and streams the response body into a local file.
        /// </summary>
        public class DownLoadAudio
        {
            /// <summary>   
            /// 根据URL获取文件资源并指定路径保存到本地  
            /// </summary>   
            /// <param name="url">URL地址</param>   
            /// <param name="path">保存到文件的全路径</param>   
            public static string HttpDownloadFile(string url, string path)
            {
                try
                {
                    // 设置参数   
                    HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                    //发送请求并获取相关回应数据   
                    HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                    Stream responseStream = response.GetResponseStream();

                    //创建本地文件写入流   
                    byte[] bArr = new byte[1024];
                    // The first chunk is read before the file is opened. The loop then writes each
                    // chunk of up to 1024 bytes until Read returns 0, which marks the end of the
                    // stream.
                    int size = responseStream.Read(bArr, 0, bArr.Length);
                    // FileMode.Create truncates any existing file at the path, so a repeated
                    // download replaces the old content.
                    using (FileStream fs = new FileStream(path, FileMode.Create))
                    {
                        while (size > 0)
                        {
                            fs.Write(bArr, 0, size);
                            size = responseStream.Read(bArr, 0, bArr.Length);
                        }
                        fs.Close();
                    }
                    responseStream.Close();
                    // Returns the path on success and "" on any network or file error.
                    return path;
                }
                catch (Exception ex)
                {
                    MyDeBug.debug("DownLoadAudio HttpDownloadFile" + ex);
                    return "";
                }
            }
        }
    }
}
