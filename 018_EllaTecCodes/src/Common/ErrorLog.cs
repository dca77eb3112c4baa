/*
 * Writes timestamped text lines to one file per day under a configurable directory, with helpers
 * that first format exceptions, warnings, the caller's file and line, or a DataRow. Every file
 * write goes through AddLog or AddAuditLog, which share the static m_FilePath and one writer lock
 * and silently swallow any I/O error. Several helpers write only when
 * TimestampHelper.IsLoggerActivity returns true, and the console and row helpers do nothing unless
 * SystemPara.IsDebug is set. ClearLog deletes old files from the same directory on a background
 * task.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using EllaTec.Codes.Pool;
using System.Data;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 日志类
    /// </summary>
    public class ErrorLog
    {
        /// <summary>
        /// 记录系统日志
        /// </summary>
        /// <param name="ex">系统异常错误</param>
        public static void AddErrorLog(Exception ex, string position = "")
        {
            // Only this exception's own message, source and stack trace are written, each on its
            // own line after the optional position prefix; inner exceptions are not expanded.
            AddLog(position + "错误信息:" + ex.Message + Environment.NewLine + ex.Source + Environment.NewLine + ex.StackTrace);
        }

        /// <summary>
        /// 记录警告
        /// </summary>
        /// <param name="title"></param>
        /// <param name="content"></param>
        public static void AddWarning(string title, string content)
        {
            AddLog("警告" + title + ":" + content);
        }

        /// <summary>
        /// 锁
        /// </summary>
        static ReaderWriterLock rwl = new ReaderWriterLock();
        /// <summary>
        /// 文件路径
        /// </summary>
        public static string m_FilePath = SystemPara.LocalDataPath + "\\ErrorLog";
        /// <summary>
        /// 文件路径
        /// </summary>
        public static string FilePath
        {
            get { return m_FilePath; }
            // Changing the path redirects later writes and ClearLog; setting it to null or empty
            // turns AddLog and AddAuditLog into no-ops.
            set { m_FilePath = value; }
        }
        /// <summary>
        /// 记录系统日志
        /// </summary>
        /// <param name="message">内容</param>
        public static void AddLog(string message)
        {
            var filePath = "";
            var f = "";
            FileStream fileStream = null;
            if (!string.IsNullOrEmpty(m_FilePath))
            {
                filePath = m_FilePath;
                var dt = DateTime.Now;
                try
                {
                    // The file name uses the time read above, but the entry's own timestamp is
                    // read again after the lock is taken, so near midnight an entry can carry the
                    // next day's time inside the previous day's file.
                    f = filePath + "\\" + dt.ToString("yyyyMMdd") + ".txt";
                    //赋值写入锁
                    rwl.AcquireWriterLock(-1);
                    //如果目录不存在则创建目录
                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }
                    //获取文件,如文件不存在则创建文件
                    if (!File.Exists(f))
                    {
                        // File.Create returns an open stream, and closing it at once releases the
                        // file so OpenWrite below can open it.
                        var t = File.Create(f);
                        t.Close();
                    }

                    var coder = Encoding.UTF8;
                    dt = DateTime.Now;
                    // The timestamp uses the current culture's default format, and entries are
                    // separated by Environment.NewLine.
                    var streamValue = coder.GetBytes(dt.ToString() + "   " + message + Environment.NewLine);
                    fileStream = File.OpenWrite(f);
                    // OpenWrite starts at offset zero and would overwrite existing text; moving
                    // Position to Length makes each write an append.
                    fileStream.Position = fileStream.Length;
                    fileStream.Write(streamValue, 0, streamValue.Length);
                }
                catch
                {
                }
                finally
                {
                    //解除写入锁
                    rwl.ReleaseWriterLock();
                    // The stream is closed after the lock is released, so another writer may take
                    // the lock before this stream is closed.
                    if (fileStream != null)
                        fileStream.Close();
                }
            }
        }

        /// <summary>
        /// 记录审计日志
        /// </summary>
        /// <param name="message">内容</param>
        public static void AddAuditLog(string message)
        {
            var filePath = "";
            var f = "";
            FileStream fileStream = null;

            if (!string.IsNullOrEmpty(m_FilePath))
            {
                filePath = m_FilePath;
                var dt = DateTime.Now;
                try
                {
                    // The name is built the same way as in AddLog, so audit and system entries
                    // share one daily file.
                    f = filePath + "\\" + dt.ToString("yyyyMMdd") + ".txt";
                    //赋值写入锁
                    rwl.AcquireWriterLock(-1);
                    //如果目录不存在则创建目录
                    if (!Directory.Exists(filePath))
                    {
                        Directory.CreateDirectory(filePath);
                    }
                    //获取文件,如文件不存在则创建文件
                    if (!File.Exists(f))
                    {
                        var t = File.Create(f);
                        t.Close();
                    }
                    else
                    {
                        Encoding coder = Encoding.UTF8;
                        dt = DateTime.Now;
                        byte[] streamValue = coder.GetBytes(dt.ToString() + "   " + message + Environment.NewLine);
                        fileStream = File.OpenWrite(f);
                        fileStream.Position = fileStream.Length;
                        fileStream.Write(streamValue, 0, streamValue.Length);
                    }

                }
                catch
                {
                }
                finally
                {
                    //解除写入锁
                    rwl.ReleaseWriterLock();
                    if (fileStream != null)
                        fileStream.Close();
                }
            }
        }

        /// <summary>
        /// 记录系统日志  时间戳
        /// </summary>
        /// <param name="message">内容</param>
        public static void AddLogOneDay(string message)
        {
            // The message is dropped whenever IsLoggerActivity returns false.
            if (!TimestampHelper.IsLoggerActivity())
            {
                return;
            }
            AddLog(message);
        }

        /// <summary>
        /// 记录系统日志 记录类及代码行
        /// </summary>
        /// <param name="message">内容</param>
        public static void AddLogAppendClassLine(string message = "")
        {
            if (!TimestampHelper.IsLoggerActivity())
            {
                return;
            }
            var trace = new System.Diagnostics.StackTrace(true);
            var Frame = trace.GetFrame(1);//索引是1，不是0
            AddLog("类及代码行:" + Path.GetFileName(Frame.GetFileName()) + "_第" + Frame.GetFileLineNumber().ToString() + "行" + "   内容:" + message);

        }


        /// <summary>
        /// 控制台输出
        /// </summary>
        /// <param name="message"></param>
        public static void ConsolePrint(string message = "")
        {
            if (SystemPara.IsDebug == false)
                return;
            // Output looks like "【14:05:09】：text", showing only the time of day.
            Console.WriteLine(string.Format("【{0}】：{1}", DateTime.Now.ToString("HH:mm:ss"), message));
        }

        /// <summary>
        /// 输出表格数据
        /// </summary>
        /// <param name="table">表格</param>
        public static void ConsoleTable(DataTable table, string Description = null)
        {
        }

        /// <summary>
        /// 输出行数据
        /// </summary>
        /// <param name="row">行</param>
        public static void ConsoleTableRow(DataRow row, string Description = null)
        {
            if (SystemPara.IsDebug == false)
                return;
            try
            {
                // Rows whose table has no columns produce no output.
                if (row.Table != null && row.Table.Columns.Count > 0)
                {
                    var jsonObj = new JObject();
                    foreach (DataColumn dc in row.Table.Columns)
                    {
                        // Each value is stored as its ToString text, so DBNull becomes an empty
                        // string and numbers become strings in the JSON.
                        jsonObj.Add(dc.ColumnName, row[dc.ColumnName].ToString());
                    }
                    var json = jsonObj.ToString();
                    if (string.IsNullOrEmpty(Description))
                    {
                        // Output goes through AddLogOneDay, so it also depends on IsLoggerActivity
                        // in addition to IsDebug.
                        AddLogOneDay(json);
                    }
                    else
                    {
                        AddLogOneDay(Description + ":" + json);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are written with AddLog directly, bypassing the IsLoggerActivity check.
                AddLog("ERROR:" + ex.ToString());
            }
        }


        /// <summary>
        /// 写入跟踪
        /// </summary>
        /// <param name="v"></param>
        public static void AddTrace(string v)
        {
            // The prefix lets trace entries be told apart from other lines in the same daily file.
            AddLogOneDay("[trace]:" + v);
        }

        /// <summary>
        /// 清除日志
        /// </summary>
        /// <param name="days">相对当前时间的天数</param>
        public static void ClearLog(int days)
        {
            // The work runs on a thread-pool task and the Task is discarded, so the method returns
            // at once and callers cannot wait for it or see its errors.
            new TaskFactory().StartNew(new Action(delegate ()
            {
                try
                {
                    var dirInfo = new DirectoryInfo(m_FilePath);
                    var files = dirInfo.GetFiles();
                    var b = false;
                    if (files.Length > 0)
                        b = true;
                    if (b)
                    {
                        // days is added to the current time, so callers pass a negative value.
                        // With days = -7, every file last written more than seven days ago is
                        // deleted, whatever its name or extension.
                        var dt = DateTime.Now.AddDays(days);
                        for (var i = 0; i < files.Length; i++)
                        {
                            b = false;
                            if (files[i].LastWriteTime < dt)
                                b = true;
                            if (b)
                            {
                                // The deletion notice is written into the same directory through
                                // the gated AddLogOneDay, so it may refresh today's file while the
                                // loop is running.
                                AddLogOneDay("清除日志物理文件" + files[i].FullName);
                                files[i].Delete();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure to list the directory or delete any file ends the whole loop, and
                    // the remaining files are left in place.
                    AddErrorLog(ex, "清除日志");
                }
            }));
        }

    }
}
