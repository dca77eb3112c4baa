/*
 * Writes diagnostic messages both to the debugger output and to a text file under the user's
 * Documents folder, in a subfolder chosen by the current history data name. Each debug overload
 * turns its argument into one string and passes it to Log with the file name info.log. AddDevLog
 * and AddLogAppendClassLine log only when TimestampHelper.IsLoggerActivity reports true, and the
 * latter prefixes the caller's source file and line. The process id is read once by the static
 * constructor and stamped on every file line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace HistoryRecord
{
    public class Logger
    {
        /// <summary>
        /// 日志记录类别
        /// </summary>
        /// <param name="logMessage"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log(string logMessage, string filename)
        {
            // Every step, including building the path, is inside the try, so a failure to create
            // the folder or write the file is swallowed and never reaches the caller.
            try
            {
                StreamWriter w;
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\printf_lrpreview\\" + HistoryRecord.Common.PublicData.Instance.HistoryInitData.LRDataName + "\\printf_lrpreview\\";
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                path = path + filename;
                if (!File.Exists(path))
                    w = File.CreateText(path);
                else
                    w = File.AppendText(path);
                w.Write("{0}\t{1}\t{2}\t", DateTime.Now.ToLongTimeString(),
                    DateTime.Now.ToLongDateString(), pid);
                w.WriteLine("\t{0}", logMessage);
                w.Flush();
                w.Close();
            }
            catch { }
        }

        private static int pid;
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Logger()
        {
            // Read once here, so every line written by this process carries the same id.
            pid = System.Diagnostics.Process.GetCurrentProcess().Id;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string s)
        {
            System.Diagnostics.Debug.WriteLine(s);
            Log(s, "info.log");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(object o)
        {
            // A null argument throws here, outside Log's try block, so the exception reaches the
            // caller.
            System.Diagnostics.Debug.WriteLine(o.ToString());
            Log(o.ToString(), "info.log");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(Exception ex)
        {
            System.Diagnostics.Debug.WriteLine(ex.Message + " " + ex.StackTrace);
            Log(ex.Message + " " + ex.StackTrace, "info.log");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string name, Exception ex)
        {
            System.Diagnostics.Debug.WriteLine(ex.Message + " " + ex.StackTrace);
            Log(name + ":" + ex.Message + " " + ex.StackTrace, "info.log");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string s, object[] oo)
        {
            // Each element is appended after the text, followed by a newline; for example, "a"
            // with {1, 2} becomes "a1\n2\n".
            foreach (Object o in oo)
            {
                s += o + "\n";
            }
            System.Diagnostics.Debug.WriteLine(s);
            Log(s, "info.log");
        }
        /// <summary>
        /// A text of the language pack by its number (the pack is not in the repo: see LanguageHelper).
        /// </summary>
        public static string getLanWords(string key) => LanguageHelper.GetValue(key);
        /// <summary>
        /// 添加开发日志
        /// </summary>
        /// <param name="message"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddDevLog(string message)
        {
            if (TimestampHelper.IsLoggerActivity())

            {
                Logger.debug(message);
            }

        }
        /// <summary>
        /// 添加带代码行数的开发日志
        /// </summary>
        /// <param name="message"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddLogAppendClassLine(string message = "")
        {
            if (TimestampHelper.IsLoggerActivity())

            {
                StackTrace trace = new StackTrace(true);
                // Frame 1 is the method that called this one; NoInlining keeps this method as its
                // own frame. Without debug symbols the file name is null and the line number is 0.
                StackFrame frame = trace.GetFrame(1);
                Logger.debug("[" + Path.GetFileName(frame.GetFileName()) + ":" + frame.GetFileLineNumber().ToString() + "]" + message);
            }

        }
    }
}
