/*
 * Writes diagnostic text to the debugger output and appends it to a text log file. Each debug
 * overload turns its argument into a string and passes it to Log under the fixed file name
 * web.txt. Log uses SystemPara.ErrorPath as the folder when it is non-empty, and otherwise a fixed
 * subfolder of the user's Personal folder. Log swallows every exception, so a failed file write
 * never reaches the caller.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ObviNor.Common
{
    public class MyDebug
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log(string logMessage, string filename)
        {
            try
            {
                StreamWriter log;
                // This subfolder is created on every call, even when ErrorPath replaces it below.
                // The path already ends with "/", so filename can be appended directly.
                string filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/灵瑞_logs/";
                if (!Directory.Exists(filePath))
                {
                    Directory.CreateDirectory(filePath);
                }
                if (SystemPara.ErrorPath != null && SystemPara.ErrorPath.Length > 0)
                {
                    // No separator is inserted, so ErrorPath must end with one itself; for example
                    // "D:\logs\" + "web.txt".
                    filePath = SystemPara.ErrorPath + filename;
                }
                else
                {
                    filePath = filePath + filename;
                }
                // Both branches give a writer positioned at the end of the file: CreateText starts
                // a new file, and AppendText keeps earlier entries.
                if (!File.Exists(filePath))
                {
                    log = File.CreateText(filePath);
                }
                else
                {
                    log = File.AppendText(filePath);
                }
                log.Write("==============================\r\n");
                // Each entry is a banner line, the local time and date, the message, and a closing
                // banner.
                log.WriteLine("{0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                log.WriteLine("错误提示:{0}", logMessage);
                log.WriteLine("==============================");
                log.Flush();
                log.Close();
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string s)
        {
            Debug.WriteLine(s);
            Log(s,"web.txt");
        }
		
		[MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(object o)
        {
            // A null argument throws here, outside Log's catch, so the exception reaches the
            // caller.
            Debug.WriteLine(o.ToString());
            Log(o.ToString(),"web.txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(Exception ex)
        {
            Debug.WriteLine(ex.Message+"\r\n" +ex.StackTrace);
			// The file entry also gets TargetSite, while the debugger output has only the message
			// and stack trace.
			Log(ex.Message + "\r\n" + ex.StackTrace + "\r\n" + ex.TargetSite, "web.txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string name,Exception ex)
        {            
            Debug.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            // name is a caller-chosen label written above the exception text in the file only.
            Log(name+"\r\n"+ ex.Message + "\r\n" + ex.StackTrace, "web.txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string s, object[] oo)
        {
            // Each element is appended with a trailing "~", so ("a", [1, 2]) logs "a1~2~". A null
            // element adds only "~", and a null array throws.
            foreach (object o in oo)
            {
                s += o + "~";
            }
            Debug.WriteLine(s);
            Log(s, "web.txt");
        }
    }
}
