/*
 * Writes diagnostic text to the debugger output and appends it as timestamped entries to text
 * files in an IxreDors folder under the user's Personal (Documents) folder. Every debug and
 * AddDebug overload turns its input into one string, echoes it with Debug.WriteLine and passes it
 * to AddLog with the fixed file name fastInfoLog.txt. The two AddLogOneDay overloads act only
 * while TimestampHelper.IsLoggerActivity returns true: the string form goes through debug to the
 * same file, while the data-reader form prints the current row as JSON to the console, tagged with
 * the caller's file and line.
 */
using System;
using System.Runtime.CompilerServices;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Data.SQLite;

namespace IxreDor.Common
{
    /// <summary>
    /// Files go to Documents\TordeLioClients\. That folder name ends in "s", unlike the IxreDor
    /// database folder in PublicClass.
    /// </summary>
    public class ErrorLog
    {
        /// <summary>
        /// 增加异常日志
        /// </summary>
        /// <param name="logMessage"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddLog (string logMessage, string filename)
        {
            // Any exception here, such as a denied folder or a file locked by another writer, is
            // swallowed by the empty catch, so logging never throws into the caller.
            try
            {
                var writer = default(StreamWriter);
                // The folder path ends in a separator so that the file name can be appended to it
                // directly.
                var logFilePath = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\IxreDors\";
                if (!Directory.Exists(logFilePath))//如果日志目录不存在就创建
                {
                    Directory.CreateDirectory(logFilePath);
                }

                logFilePath = logFilePath + filename;
                //如果日志文件不存在
                if (!System.IO.File.Exists(logFilePath))
                {
                    // A new file is created only when none exists; otherwise AppendText writes at
                    // the end, so each call adds one entry and keeps the earlier ones.
                    writer = System.IO.File.CreateText(logFilePath);
                }
                else
                {
                    //否则获取日志文件
                    writer = System.IO.File.AppendText(logFilePath);
                }
                // Each entry takes three lines: the tag followed by local time and long date, the
                // message, then a dashed separator.
                writer.Write("时间戳 [ Debug ] ");
                writer.WriteLine("时间：{0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                writer.WriteLine("调试：{0}", logMessage);

                //写入一行分割线
                writer.WriteLine("--------------------------");
                //清空buff
                writer.Flush();
                //关闭writer
                writer.Close();
            }
            catch
            {
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddDebug(string s)   {
            Debug.WriteLine(s);
            AddLog(s, "fastInfoLog.txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(object o)
        {
            // A null argument throws at ToString before anything is written, so it never reaches
            // AddLog.
            Debug.WriteLine(o.ToString());
            AddLog(o.ToString(), "fastInfoLog.txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(Exception ex)
        {
            Debug.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            AddLog(ex.Message + "\r\n" + ex.StackTrace, "fastInfoLog.txt");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddDebug(string name, Exception ex)
        {
            Debug.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            // Unlike debug(Exception), the file receives ex.ToString(), which includes the
            // exception type and inner exceptions, prefixed by name; the debugger output gets only
            // the message and stack trace.
            AddLog(name + "\r\n" + ex.ToString(), "fastInfoLog.txt");
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string s, object[] oo)
        {
            foreach (object o in oo)
            {
                // Each element is followed by a comma, so debug("ids:", {1, 2}) produces
                // "ids:1,2," with a trailing comma; an empty array leaves s unchanged.
                s = s + o + ",";
            }

            Debug.WriteLine(s);
            AddLog(s, "fastInfoLog.txt");
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddLogOneDay(string message)
        {
            if (TimestampHelper.IsLoggerActivity())//debugger log
            {
                // When the logger is inactive, nothing is recorded anywhere.
                debug((object)message);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddLogOneDay(SQLiteDataReader dataReader)
        {
            if (TimestampHelper.IsLoggerActivity())//debugger log
            {
                JObject query = new JObject();
                // The reader must already be positioned on a row by Read. Each column becomes a
                // JSON property holding the value's string form, so a row with id 5 and name a
                // prints {"id":"5","name":"a"}; a DBNull value becomes an empty string, and a
                // repeated column name keeps the last value.
                for (int i = 0; i < dataReader.FieldCount; i++)
                {
                    Type type = dataReader.GetFieldType(i);
                    string name = dataReader.GetName(i);
                    string data = dataReader[i].ToString();
                    query[name] = data;
                }
                
                System.Diagnostics.StackTrace ss = new System.Diagnostics.StackTrace(true);
                // Frame 1 is the method that called AddLogOneDay; its file name and line come from
                // debug symbols and are missing or 0 when none are loaded.
                System.Diagnostics.StackFrame sf = ss.GetFrame(1);
                Console.WriteLine("[" + Path.GetFileName(sf.GetFileName())+"]" + "[" + sf.GetFileLineNumber() + "],,Debug_execute_sql: " + query.ToString());
                
            }
        }
    }
}
