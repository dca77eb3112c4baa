/*
 * Handles voice message files. GetWavTime reads a file's length through MCI. Both download methods
 * fetch a URL into the audio folder with DownLoadAudio.HttpDownloadFile and, for names not ending
 * in ".wav", run the bundled Silk_V3_Decodec_E.exe through DecodeAmrToWavFile to produce the WAV
 * file. PlayAudio and StopAudioPlay drive the shared player in PublicData.Instance.SPlayer.
 * GetAduioFolderPath builds the per-site storage folder, and GetNameFromUrl and DealSoundHttpPath
 * turn URLs into a file name and a full address. Most methods log exceptions and return a default
 * value instead of throwing.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using HistoryRecord.Common;

namespace HistoryRecord.Common
{
    public class AudioPlayer
    {
        string shortPath = string.Empty;

        #region 播放音频

        [DllImport("Kernel32", CharSet = CharSet.Auto)]
        private static extern int GetShortPathName(string pathName, StringBuilder shortPath, int cbShortPath);

        /// <summary>
        /// mciSendString returns an MCI error code, which GetWavTime does not check. A failed open
        /// therefore shows up only as an unparsable reply, caught below.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint = "mciSendString")]
        public static extern int mciSendString(string m_strCmd, StringBuilder m_strReceive, int m_v1, int m_v2);

        /// <summary>
        /// 获取音频时间
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static int GetWavTime(string filePath)
        {
            int e = 0;
            try
            {
                StringBuilder strInfo = new StringBuilder(80);
                //新建一个字符型变色用来存放获取到的信息
                StringBuilder receive = new StringBuilder(80);

                // Closing the alias first releases a device left open under "lrwaveaudio" by an
                // earlier call whose close was skipped by an exception. Opening an alias that is
                // still in use fails.
                mciSendString("close lrwaveaudio", receive, receive.Capacity, 0);
                // The path is wrapped in double quotes so that spaces in it survive MCI command
                // parsing.
                mciSendString("open \"" + filePath + "\" ALIAS lrwaveaudio", receive, receive.Capacity, 0);
                mciSendString("status lrwaveaudio length", receive, receive.Capacity, 0);

                TimeSpan outtime = new TimeSpan(0, 0, 0, 0, (int)Convert.ToDouble(receive.ToString().Trim()));
                e = Convert.ToInt32(outtime.TotalSeconds);

                mciSendString("close lrwaveaudio", receive, receive.Capacity, 0);

                //获取波形音频的长度。  
            }
            catch (Exception ex)
            {
                Logger.debug("获取录音时间失败:"+ ex.ToString());
            }
            return e;
        }

        /// <summary>
        /// 获取错误输出
        /// </summary>
        /// <param name="sendingProcess"></param>
        /// <param name="outLine"></param>
        private static void GetErrorOutput(object sendingProcess, DataReceivedEventArgs outLine)
        {
            // Called once per stderr line after BeginErrorReadLine. A line is logged only if the
            // decoder has already exited with code 1 when that line arrives.
            var p = sendingProcess as System.Diagnostics.Process;
            if (p.HasExited && p.ExitCode == 1)
            {
                Console.WriteLine(outLine.Data);
                Logger.debug("SILK解码错误信息:"+outLine.Data);
            }
        }
        /// <summary>
        /// 下载并转码语音wav文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="AudioRecordPath">保存路径</param>
        /// <returns></returns>
        public static bool DownLoadAndTranscodeVoicePackageAudioFile(string url,string AudioRecordPath,string localWavFilePath)
        {
            //解码成功标志
            bool DecodeOk = true;
            //Amr文件名称
            string AmrFileName = url.Substring(url.LastIndexOf("/") + 1, url.Length - url.LastIndexOf("/") - 1);
            if (!IsPlainFileName(AmrFileName))
            {
                Logger.debug("录音文件名称无效:" + AmrFileName);
                return false;
            }
            string localAmrFilePath = Path.Combine(AudioRecordPath, AmrFileName);
            // Login name and SN are appended as extra query parameters only after the local path
            // is fixed, so they never become part of the file name.
            url = url + "&LoginName=" + PublicData.Instance.HistoryInitData.loginname + "&SN=" + PublicData.Instance.HistoryInitData.sn;
            try
            {
                //先下载音频amr文件到本地
                DownLoadAudio.HttpDownloadFile(url, localAmrFilePath);
                // The suffix test is case-sensitive. A ".wav" download is kept as it is and
                // localWavFilePath is not written.
                if (!AmrFileName.EndsWith(".wav"))
                {
                    DecodeOk = DecodeAmrToWavFile(localAmrFilePath, localWavFilePath);
                }
            }
            catch (Exception ex)
            {
                Logger.debug("下载或解码Amr文件出错:" + ex.ToString());
            }
            return DecodeOk;
        }

        /// <summary>
        /// Rejects empty names, "." and "..", and any name containing '\\', '/' or ':'. Such names
        /// could make Path.Combine or the "/" join leave AudioRecordPath, for example a rooted
        /// "C:x" replacing the folder entirely.
        /// </summary>
        private static bool IsPlainFileName(string fileName)
        {
            return fileName.Length > 0 && fileName != "." && fileName != ".."
                && fileName.IndexOfAny(new[] { '\\', '/', ':' }) < 0;
        }

        private static bool DecodeAmrToWavFile(string localAmrFilePath, string localWavFilePath)
        {
            bool returnSilkDecodeResult = true;
            try
            {
                Process processExe = new Process();
                string pathToSilk_V3 = System.Windows.Forms.Application.StartupPath + @"\Silk_V3_Decodec_E.exe";
                processExe.StartInfo.FileName = pathToSilk_V3;
                // The decoder gets the downloaded file as its first argument and the WAV target as
                // its second.
                processExe.StartInfo.Arguments = @"""" + localAmrFilePath + @""" """ + localWavFilePath;
                // UseShellExecute must be false for the standard streams to be redirected.
                processExe.StartInfo.UseShellExecute = false;
                processExe.StartInfo.CreateNoWindow = true; //不显示dos窗口
                processExe.StartInfo.RedirectStandardOutput = true;
                processExe.StartInfo.RedirectStandardInput = true;
                processExe.StartInfo.RedirectStandardError = true;//后台运行，并不显示任何dos窗口。
                
                DateTime current = DateTime.Now;
                processExe.ErrorDataReceived += new DataReceivedEventHandler(GetErrorOutput);
                processExe.Start();
                // BeginErrorReadLine must follow Start. Draining stderr asynchronously keeps a
                // full error pipe from stalling the decoder while WaitForExit blocks the calling
                // thread.
                processExe.BeginErrorReadLine();
                processExe.WaitForExit();
                // Success needs both exit code 0 and an existing WAV file. The source file is
                // deleted on exit code 0 even if no WAV file appeared.
                if (processExe.ExitCode == 0)
                {
                    //若解码成功,则删除amr文件
                    System.IO.File.Delete(localAmrFilePath);
                    if (System.IO.File.Exists(localWavFilePath))
                    {
                        returnSilkDecodeResult = true;
                    }
                    else
                    {
                        returnSilkDecodeResult = false;
                    }
                }
                else
                {
                    returnSilkDecodeResult = false;
                }
            }
            catch (Exception ex)
            {
                Logger.debug(ex);
            }
            return returnSilkDecodeResult;
        }

        /// <summary>
        /// 下载并转码快速处置音频文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="AudioRecordPath"></param>
        /// <param name="localWavFilePath"></param>
        /// <returns></returns>
        public static bool DownLoadAndTranscodeFastAppAudioFile(string url, string AudioRecordPath, string localWavFilePath)
        {
            //解码成功标志
            bool DecodeOk = true;
            //Amr文件名称
            string AmrFileName = url.Substring(url.LastIndexOf("/") + 1, url.Length - url.LastIndexOf("/") - 1);
            if (!IsPlainFileName(AmrFileName))
            {
                Logger.debug("录音文件名称无效:" + AmrFileName);
                return false;
            }
            // This flow matches DownLoadAndTranscodeVoicePackageAudioFile, except that the path is
            // joined with "/" instead of Path.Combine and no login name or SN is added to the URL.
            string localAmrFilePath = AudioRecordPath + "/" + AmrFileName;
            try
            {
                //先下载音频amr文件到本地
                DownLoadAudio.HttpDownloadFile(url, localAmrFilePath);
                if (!AmrFileName.EndsWith(".wav"))
                {
                    DecodeOk = DecodeAmrToWavFile(localAmrFilePath, localWavFilePath);
                }
            }
            catch (Exception ex)
            {
                Logger.debug("下载或解码Amr文件出错:" + ex.ToString());
            }
            return DecodeOk;
        }


        /// <summary>
        /// 播放音频文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool PlayAudio(string filePath)
        {
            // The result stays true unless setting SoundLocation or calling Play throws.
            bool playResult = true;
            try
            {
                PublicData.Instance.SPlayer.SoundLocation = filePath;
                PublicData.Instance.SPlayer.Play();
            }
            catch (Exception ex)
            {
                playResult = false;
                Logger.debug("播放音频文件失败:" + ex.ToString());
            }
            return playResult;
        }


        /// <summary>
        /// 点击一个语音,停掉上一个正在播放的音频
        /// </summary>
        public void StopAudioPlay()
        {
            try
            {
                // The player is shared through PublicData, so this stops whatever PlayAudio last
                // started, whichever AudioPlayer instance calls it.
                PublicData.Instance.SPlayer.Stop();
            }
            catch (Exception ex)
            {
                Logger.debug("播放器关闭播放失败:" + ex.ToString());
            }
        }

        #endregion

        #region 获取录音文件夹路径
        /// <summary>
        /// 获取语音文件存放路径
        /// </summary>
        /// <returns></returns>
        public static string GetAduioFolderPath()
        {
            //默认保存路径是my documents文件夹
            string AduioFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/" + PublicData.Instance.HistoryInitData.LRDataName + "/" + PublicData.Instance.HistoryInitData.websiteid + "/AudioRecord";
            // The folder has the form "<My Documents>/<LRDataName>/<websiteid>/AudioRecord".
            // CreateDirectory builds every missing level in one call.
            if (!System.IO.Directory.Exists(AduioFolderPath))
                System.IO.Directory.CreateDirectory(AduioFolderPath);
            return AduioFolderPath;
        }

        #endregion

        /// <summary>
        /// 从url获取录音文件名称
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        internal static string GetNameFromUrl(string url)
        {
            string fileName = System.Text.RegularExpressions.Regex.Match(url, @"[^/]*$").Value;
            //检查filename中是否含有两个参数,如果有就把两个参数去掉
            if (fileName.Contains("."))
                fileName = fileName.Substring(0, fileName.IndexOf("."));
            if (fileName.StartsWith("@"))
                fileName = fileName.Substring(1);
            return fileName;
        }

        /// <summary>
        /// The address of a voice message stored in a chat line ("&lt;SOUNDTYPE&gt;path|seconds"), as the page's PlayVoice
        /// takes it: a full http(s) address is kept, a path is taken on the site's history server (serverurl).
        /// </summary>
        public static string DealSoundHttpPath(string soundPath)
        {
            if (string.IsNullOrEmpty(soundPath)) return string.Empty;
            if (soundPath.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || soundPath.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) return soundPath;
            return PublicData.Instance.HistoryInitData.serverurl.TrimEnd('/') + "/" + soundPath.TrimStart('/');
        }
    }
}
