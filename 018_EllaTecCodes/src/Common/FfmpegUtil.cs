/*
 * Converts audio files by running ffmpeg.exe from the application's startup folder as a hidden
 * child process and blocking until it exits. Each public method builds an argument line with both
 * paths wrapped by QuoteArgument, then reports success as exit code 0 plus the output file
 * existing afterwards. Standard error is read asynchronously and handed to OnErrorDataReceived,
 * which forwards lines to the console and ErrorLog. Exceptions are caught and logged, and the
 * method then returns false.
 */
namespace EllaTec.Codes.Common
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    public class FfmpegUtil
    {
        // Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Mp3ToWav(string filepath, string wavfilepath)
        {
            // Stays false on every failure path, including a caught exception, so callers see
            // false rather than an exception.
            bool flag = false;
            string fileName = Application.StartupPath + @"\ffmpeg.exe";
            try
            {
                // An existing file at wavfilepath counts as success without running ffmpeg or
                // checking what the file contains.
                if (File.Exists(wavfilepath))
                {
                    flag = true;
                    return flag;
                }
                Process process = new Process();
                // This method checks for the executable before starting and logs instead of
                // letting Process.Start throw into the catch block.
                if (!File.Exists(fileName))
                {
                    ErrorLog.AddLog("<unreadable>");
                    return flag;
                }
                ProcessStartInfo startInfo = process.StartInfo;
                startInfo.FileName = fileName;
                // ffmpeg chooses the output format from the target path's extension, so
                // wavfilepath's extension decides what is written.
                startInfo.Arguments = "-i " + QuoteArgument(filepath) + " " + QuoteArgument(wavfilepath);
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardInput = true;
                startInfo.RedirectStandardError = true;
                // The handler must be attached before Start so that no error lines are missed once
                // reading begins.
                process.ErrorDataReceived += OnErrorDataReceived;
                process.Start();
                // Draining stderr in the background keeps ffmpeg from stalling on a full pipe
                // while WaitForExit blocks this thread.
                process.BeginErrorReadLine();
                process.WaitForExit();
                // Exit code 0 is not taken alone; the output file must also exist for the result
                // to be true.
                if (process.ExitCode == 0)
                {
                    flag = File.Exists(wavfilepath);
                }
                else
                {
                    flag = false;
                }
            }
            catch (Exception exception)
            {
                ErrorLog.AddErrorLog(exception, "ChromeBrowser/Codes/Common/FFMPEG/Mp3ToWav");
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool WavToPcm(string localFilePath, string localPcmFilePath)
        {
            bool flag = false;
            try
            {
                Process process = new Process();
                // No existence check here, so a missing executable surfaces as an exception from
                // Start and is logged by the catch block.
                string fileName = Application.StartupPath + @"\ffmpeg.exe";
                ProcessStartInfo startInfo = process.StartInfo;
                startInfo.FileName = fileName;
                startInfo.Arguments = "-i " + QuoteArgument(localFilePath) + " " + QuoteArgument(localPcmFilePath);
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardInput = true;
                startInfo.RedirectStandardError = true;
                process.ErrorDataReceived += OnErrorDataReceived;
                process.Start();
                process.BeginErrorReadLine();
                process.WaitForExit();
                if (process.ExitCode == 0)
                {
                    flag = File.Exists(localPcmFilePath);
                }
                else
                {
                    flag = false;
                }
            }
            catch (Exception exception)
            {
                ErrorLog.AddErrorLog(exception, "ChromeBrowser/Codes/Common/FFMPEG/WavToPcm");
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool WavToAmr(string localFilePath, string localAmrFilePath)
        {
            bool flag = false;
            try
            {
                Process process = new Process();
                string fileName = Application.StartupPath + @"\ffmpeg.exe";
                ProcessStartInfo startInfo = process.StartInfo;
                startInfo.FileName = fileName;
                // The exit code of this first run is not checked; only the second run below
                // decides the result.
                startInfo.Arguments = "<unreadable>" + QuoteArgument(localFilePath) + "<unreadable>" + QuoteArgument(localAmrFilePath.Replace("<unreadable>", "<unreadable>"));
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardInput = true;
                startInfo.RedirectStandardError = true;
                process.ErrorDataReceived += OnErrorDataReceived;
                process.Start();
                process.BeginErrorReadLine();
                process.WaitForExit();

                // A fresh Process object is used for the second run instead of restarting the
                // first one.
                process = new Process();
                startInfo = process.StartInfo;
                startInfo.FileName = fileName;
                startInfo.Arguments = "-i " + QuoteArgument(localFilePath) + " " + QuoteArgument(localAmrFilePath);
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardInput = true;
                startInfo.RedirectStandardError = true;
                process.ErrorDataReceived += OnErrorDataReceived;
                process.Start();
                process.BeginErrorReadLine();
                process.WaitForExit();
                if (process.ExitCode == 0)
                {
                    flag = File.Exists(localAmrFilePath);
                }
                else
                {
                    flag = false;
                }
            }
            catch (Exception exception)
            {
                // Errors are logged under the same tag as WavToPcm, so log entries from the two
                // methods look alike.
                ErrorLog.AddErrorLog(exception, "ChromeBrowser/Codes/Common/FFMPEG/WavToPcm");
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnErrorDataReceived(object sender, DataReceivedEventArgs e)
        {
            Process process = sender as Process;
            // ExitCode may only be read after exit, and the short-circuit keeps it from being read
            // while ffmpeg still runs; lines that arrive before exit, or with any other code, are
            // not logged.
            if (process.HasExited && process.ExitCode == 1)
            {
                Console.WriteLine(e.Data);
                ErrorLog.AddLog("FFMPEG: " + e.Data);
            }
        }

        private static string QuoteArgument(string value)
        {
            // Quoting keeps a path with spaces as one argument, for example C:\My Music\a.mp3
            // becomes "C:\My Music\a.mp3"; null passes through as null.
            return value == null ? null : "\"" + value + "\"";
        }
    }
}
