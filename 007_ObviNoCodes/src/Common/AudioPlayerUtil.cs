/*
 * Plays a voice message: Play derives a destination under PublicData.LrDataPath, SiteID and Media
 * from the source file name, runs an external decoder to write it there, measures its length
 * through the winmm MCI interface, tells the page in the browser frame "main" the message key and
 * seconds, then plays it on a shared SoundPlayer. Stop halts that same player. Mp3ToWav separately
 * converts a file to 44100 Hz with ffmpeg, skipping work when the target exists. Failures are
 * logged and become false or zero returns.
 */
using Chromium;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Media;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using static DorreBex.Code.BelnoRix;
namespace ObviNo.Codes.Common
{
    public class AudioPlayerUtil
    {
        /// <summary>
        /// One player for all calls, so a new Play replaces any sound still playing and Stop acts
        /// on whichever was started last.
        /// </summary>
        private static SoundPlayer _soundPlayer = new SoundPlayer();

        [System.Runtime.InteropServices.DllImport("Kernel32", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        private static extern int GetShortPathName(string path, [System.Runtime.InteropServices.Out, System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] StringBuilder shortPath, int shortPathLength);
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        public static extern int mciSendString(string m_strCmd, StringBuilder m_strReceive, int m_v1, int m_v2);
        public static bool Play(string filepath,string msgid,frmMain pForm)
        {
            bool flag = true;
            try
            {
                // Backslashes become slashes so one LastIndexOf finds the last separator of either
                // kind; for "a\b/c.silk" l points at the last '/', giving "c.silk". With no
                // separator l is -1 and the whole string is the name.
                filepath = filepath.Replace(@"\",@"/");
                int l = filepath.LastIndexOf('/');
                string fileName = filepath.Substring(l + 1).Replace(@"/", @"\");
                string s=System.IO.Path.Combine(PublicData.LrDataPath, PublicData.SiteID, @"Media", fileName);
                // A missing destination only causes a one-second pause; decoding runs in either
                // case.
                if (!System.IO.File.Exists(s))
                {
                    Thread.Sleep(1000);
                }
                Formating(filepath, s);
                int t = GetWavTime(s);
                // Sends JSON such as {"key":"m1","time":3}; time is 0 when measuring failed.
                pForm.Chromium.Browser.GetFrame("main").ExecuteJavaScript(string.Format("onVoicePlayStart({0})",JsonConvert.SerializeObject(new JObject() { { "key",msgid},{ "time",t }})));
                _soundPlayer.SoundLocation = s;
                // SoundPlayer.Play returns at once while audio continues, so flag stays true once
                // this line is reached.
                _soundPlayer.Play();
            }catch (Exception Ex)
            {
                flag = false;
                ErrorLog.AddErrorLog(Ex,"微信客户端");
            }

            return flag;
        }

        public static void Stop()
        {
            try
            {
                _soundPlayer.Stop();
            }catch(Exception Ex)
            {
                ErrorLog.AddErrorLog(Ex, "微信客户端");
            }
        }

        public static int GetWavTime(string filepath)
        {
            int el = 0;
            try
            {
                
                StringBuilder lpReturnString = new StringBuilder(80);
                // The alias is fixed, so it is closed first in case an earlier call left it open
                // and the following open would clash with it.
                mciSendString(@"close tmpAudioKey", lpReturnString, lpReturnString.Capacity, 0);
                mciSendString(string.Format("open \"{0}\" alias tmpAudioKey", filepath), lpReturnString, lpReturnString.Capacity, 0);
                mciSendString(@"status tmpAudioKey length", lpReturnString, lpReturnString.Capacity, 0);

                TimeSpan ts = new TimeSpan(0, 0, 0, 0, (int)Convert.ToDouble(lpReturnString.ToString().Trim()));
                el = Convert.ToInt32(ts.TotalSeconds);
                mciSendString(@"close tmpAudioKey", lpReturnString, lpReturnString.Capacity, 0);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex,"微信客户端");
            }
            return el;
        }

        public static bool Formating(string path,string topath)
        {
            try
            {
                var exepath = AppDomain.CurrentDomain.BaseDirectory + "silk_v3_decoder.exe";
                var CltExe = new ProcessStartInfo(exepath);
                CltExe.WindowStyle = ProcessWindowStyle.Hidden;
                CltExe.Arguments = string.Format(@"""{0}"" ""{1}""", path, topath);
                try
                {
                    // Process.Start launches the decoder and returns without waiting for it to
                    // exit.
                    Process.Start(CltExe);
                }
                catch (Exception Ex)
                {
                    throw Ex;
                }

                // True only when the target file exists at the moment of this check.
                if (System.IO.File.Exists(topath))
                    return true;
            }
            catch (Exception Ex)
            {
                ErrorLog.AddErrorLog(Ex, "微信客户端");
            }
            return false;
        }

        public static bool Mp3ToWav(string filepath, string wavfilepath)
        {
            bool resbool = false;
            try
            {
                bool isexist = System.IO.File.Exists(wavfilepath);
                // An existing target is treated as already converted and reused.
                if (isexist)
                {
                    return true;
                }
                using (Process pSourceProcess = new Process())
                {
                    string exePath = string.Format(@"{0}ffmpeg.exe", Application.StartupPath);
                    // Without ffmpeg.exe the method logs and returns false before any process
                    // starts.
                    if (!System.IO.File.Exists(exePath))
                    {
                        ErrorLog.AddLog(@"ffmpeg.exe不存在");
                        return false;
                    }
                    pSourceProcess.StartInfo.FileName = exePath;
                    // -ar 44100 resamples to 44100 Hz; ffmpeg picks the output format from the
                    // target extension.
                    pSourceProcess.StartInfo.Arguments = string.Format(@"-i ""{0}"" -ar 44100 ""{1}""", filepath, wavfilepath);
                    pSourceProcess.StartInfo.CreateNoWindow = true;
                    pSourceProcess.StartInfo.RedirectStandardOutput = true;
                    pSourceProcess.StartInfo.RedirectStandardInput = true;
                    pSourceProcess.StartInfo.RedirectStandardError = true;
                    pSourceProcess.Start();
                    // Reading stderr asynchronously drains it so ffmpeg cannot stall on a full
                    // pipe while WaitForExit blocks.
                    pSourceProcess.BeginErrorReadLine();
                    pSourceProcess.WaitForExit();
                    // Success needs both a zero exit code and the output file present.
                    if (pSourceProcess.ExitCode == 0 && System.IO.File.Exists(wavfilepath))
                    {
                        resbool = true;
                    }
                    else
                    {
                        resbool = false;
                    }
                }
            }
            catch (Exception Ex)
            {
                ErrorLog.AddErrorLog(Ex,@"微信客户端");
            }

            return resbool;
        }
    }
}
