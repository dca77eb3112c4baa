/*
 * Writes diagnostic messages both to the debugger output and to a text file in a subfolder of the
 * user's Personal folder, named by PublicData.Instance.LRDataName. Each debug overload first turns
 * its input into one string. It sends that string to Debug.WriteLine, then passes it to Log with
 * the fixed file name bot_debug.txt. Log adds a timestamped entry followed by a separator line,
 * and swallows any exception thrown inside it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
    public class MyDebug
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Log(string logMessage, string filename)
        {
            try
            {
                // Backslash separators are joined by string concatenation, so the folder path ends
                // with a backslash and the file name is appended directly below.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\" + PublicData.Instance.LRDataName + @"\";
                if(!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                path += filename;
                StreamWriter w = null;
                // A new file is created when absent, otherwise the file is opened for appending,
                // so earlier entries are kept.
                if (File.Exists(path) == false)
                {
                    w = File.CreateText(path);
                }
                else
                {
                    w = File.AppendText(path);
                }

                w.Write("\r\nLog Entry : ");
                // Time comes before date, both in the current culture's long formats.
                w.WriteLine("{0} {1}", DateTime.Now.ToLongTimeString(),
                            DateTime.Now.ToLongDateString());
                w.WriteLine("{0}", logMessage);
                w.WriteLine("-------------------------------");
                w.Flush();
                w.Close();
            }
            catch
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string s)
        {
            Debug.WriteLine(s);
            Log(s, "bot_debug.txt");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(object o)
        {
            Debug.WriteLine(o.ToString());
            Log(o.ToString(), "bot_debug.txt");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(Exception ex)
        {
            // The debugger gets only the message and stack trace, while the file gets
            // ex.ToString(), which also includes the exception type and inner exceptions.
            Debug.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            Log(ex.ToString(), "bot_debug.txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string name, Exception ex)
        {
            Debug.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            Log(name + ":" + ex.ToString(), "bot_debug.txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string s, params Object[] oo)
        {
            // Each argument is followed by a colon, and a null adds nothing, e.g. debug("x=", 1,
            // null) logs "x=1::".
            foreach (var o in oo)
            {
                s += o != null ? o.ToString() : null;
                s += ":"; 
            }
            Debug.WriteLine(s);
            Log(s, "bot_debug.txt");
        }
    }
}
