/*
 * Appends timestamped text entries to files under a QYWX folder in the user's Personal folder, and
 * echoes some of them to the debug output. Every other method here funnels into the two-argument
 * AddLog, which opens the file for append or creation, writes one entry and closes the file on
 * each call.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace ObviNo.Codes.Common
{

    public class ErrorLog
    {
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="logMessage">日志内容</param>
        /// <param name="filename">文件名称</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddLog(string logMessage, string filename)
        {
            StreamWriter streamWriter;

            bool bErr = false, bAppend = false;

            // Any failure while creating the folder or writing the file is swallowed by the empty
            // catch, so logging never throws to its caller.
            try
            {

                string pathMain = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\QYWX";

                // 检查目录是否存在
                if ((bErr = !Directory.Exists(pathMain)))
                {
                    Directory.CreateDirectory(pathMain);
                }

                pathMain += filename;

                if ((bAppend = File.Exists(pathMain)))
                {
                    streamWriter = File.AppendText(pathMain);
                }
                else
                {
                    streamWriter = File.CreateText(pathMain);
                }

                streamWriter.Write("\xFEFF");

                // An entry is the long time and long date on one line, then the message, then a
                // dashed separator line.
                streamWriter.WriteLine("{0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());

                streamWriter.WriteLine(logMessage);
                streamWriter.WriteLine("-------------------------------");

                streamWriter.Flush();
                streamWriter.Close();
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddLog(string o)
        {
            Debug.WriteLine(o.ToString());
            AddLog(o.ToString(), "log.txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddErrorLog(Exception ex, string name)
        {
            // Joins the caller's name, the exception message and its stack trace with fixed labels
            // into one entry.
            AddLog(name + " 错误:" + ex.Message + "堆栈：" + ex.StackTrace, "log.txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string s, params object[] oo)
        {
            // Each extra argument is appended with a trailing " | ", and a null argument adds only
            // the separator, so debug("x", 1, null) yields "x1 |  | ".
            foreach (var o in oo)
                s += o?.ToString() + " | ";

            Debug.WriteLine(s);
            AddLog(s, "log.txt");
        }
    }
}
