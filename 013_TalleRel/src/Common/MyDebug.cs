/*
 * Writes diagnostic text to the debugger output and appends it to a log file. Every debug overload
 * builds one string from its input, echoes it with Debug.WriteLine, then hands it to Log with the
 * same file name. Log writes to a folder under the user's Personal folder, or to
 * SystemPara.ErrorPath instead when that is non-empty. Each entry gets a header line, the date and
 * time, the message and a dashed separator.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
namespace TalleRel.Common
{
    public class MyDebug
    {
        #region "Debug"
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log(string logMessage, string filename)
        {
            // Any exception from path building, directory creation or writing is caught and
            // discarded, so logging never throws to the caller and a failed write leaves no entry.
            StreamWriter w = default(StreamWriter);
            try
            {
                string saveAppDataRedirectPath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\LR_TikTokClient\";

                var pathExists = Directory.Exists(saveAppDataRedirectPath);
                if (!(pathExists))
                {
                    // The Personal subfolder is created even when ErrorPath is used later; the
                    // ErrorPath folder itself is never created here, so it must already exist or
                    // the write fails silently.
                    Directory.CreateDirectory(saveAppDataRedirectPath);
                }

                //偿试使用固定下线地址
                if (SystemPara.ErrorPath != null && SystemPara.ErrorPath.Length != 0)
                {
                    saveAppDataRedirectPath = SystemPara.ErrorPath + @"\" + filename;
                }
                else
                {
                    saveAppDataRedirectPath = saveAppDataRedirectPath + filename;
                }

                if (!File.Exists(saveAppDataRedirectPath))
                {
                    w = File.CreateText(saveAppDataRedirectPath);
                }
                else
                {
                    w = File.AppendText(saveAppDataRedirectPath);
                }
                w.Write("\r\n SolmeRel : ");
                // The format indexes are swapped, so argument {1}, the long date, is written
                // before {0}, the long time.
                w.WriteLine("{1} {0}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                w.WriteLine("{0}", logMessage);
                w.WriteLine("-------------------------------");
                {
                    // Flushing and closing here releases the file so the next call can open it
                    // again for appending.
                    w.Flush();
                    w.Close();
                    return;
                }
            }
            catch { }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string s)
        {
            Debug.WriteLine(s);
            Log(s, "errdy.txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(object o)
        {
            Debug.WriteLine(o.ToString());
            Log(o.ToString(), "errdy.txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(Exception ex)
        {
            // The file entry also records TargetSite, the method that threw, which the debugger
            // line leaves out.
            Debug.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            Log(ex.Message + "\r\n" + ex.StackTrace + "\r\n" + ex.TargetSite, "errdy.txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string name, Exception ex)
        {
            Debug.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            // The caller-supplied name prefixes only the file entry; the debugger line shows just
            // the message and stack trace.
            Log(name + ":" + ex.Message + "\r\n" + ex.StackTrace, "errdy.txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string s, object[] oo)
        {
            // Each element is appended followed by a comma, so s = "x" with {1, "a"} becomes
            // "x1,a," with a trailing comma; a null element adds only the comma.
            foreach (object o in oo)
            {
                s = s + o + ",";
            }

            Debug.WriteLine(s);
            Log(s, "errdy.txt");
        }
        #endregion
    }
}
