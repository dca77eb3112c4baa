/*
 * Appends timestamped UTF-8 lines to a log file in a folder taken from the application config,
 * with writers serialized by one static reader-writer lock. AddErrorLog joins a position prefix
 * with an exception's message, source and stack trace, then passes the text to AddLog. AddLog
 * creates the folder and file if needed, moves to the end of the file and writes. I/O failures
 * during the write are caught and discarded.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace ObdaRa.Code
{
    public class ErrorLog
    {
        static ReaderWriterLock m_lock;
        public static string m_FilePath;
        public static string FilePath
        {
            get => m_FilePath;
            set => m_FilePath = value;
        }
        static ErrorLog()
        {
            m_lock = new ReaderWriterLock();
            m_FilePath = AsApplication.Config.LocalDataPath;
        }
        public static void AddErrorLog(Exception ex, string position = "")
        {
            AddLog(position + "--" + ex.Message + Environment.NewLine + ex.Source + Environment.NewLine + ex.StackTrace);
        }
        public static void AddLog(string message)
        {
            string filePath = m_FilePath;
            // A null or empty folder path turns logging off silently.
            if (m_FilePath == null || m_FilePath.Length == 0)
            {
                return;
            }
            string path = filePath + "\\workExpLogFile.log";
            FileStream fileStream = null;
            // A timeout of -1 waits for the lock with no time limit.
            m_lock.AcquireWriterLock(-1);
            try
            {
                try
                {
                    if (!Directory.Exists(filePath)) Directory.CreateDirectory(filePath);
                    if (!System.IO.File.Exists(path))
                    {
                        FileStream created = File.Create(path);
                        created.Close();
                    }
                    Encoding defaultEncoding = Encoding.UTF8;
                    byte[] data = defaultEncoding.GetBytes(DateTime.Now.ToString() + "--" + message + Environment.NewLine);
                    fileStream = System.IO.File.OpenWrite(path);
                    // OpenWrite does not truncate the file, so setting Position to Length makes
                    // the write append instead of overwriting existing lines.
                    fileStream.Position = fileStream.Length;
                    fileStream.Write(data, 0, data.Length);
                }
                catch
                {
                }
            }
            finally
            {
                m_lock.ReleaseWriterLock();
                if (fileStream != null) fileStream.Close();
            }
        }
    }
}
