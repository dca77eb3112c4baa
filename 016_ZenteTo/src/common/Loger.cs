/*
 * Writes error and debug lines to one text file per day and removes old files from a folder. Each
 * writer builds a line of date, time, position and content, the exception overload adding its
 * stack trace, and passes it to FileUtility.WriteFile under PublicData.LrDataPath, PublicData.LrID
 * and LogFile. Failures while building or writing a line are swallowed, so logging does not throw
 * to the caller; RemoveOldLogFile catches nothing.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace ZenteTo.Common
{
    public class Loger
    {
        /// <summary>
        /// 错误日志
        /// </summary>
        public static void ErrLog(Exception oEx, string sPosition = "", string sContent = "")
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                // The name is the year-month followed by the day, then _Err.txt, so all errors of
                // one day share a file; Debug uses _Debug.txt instead.
                string nSaveFile = Path.Combine(PublicData.LrDataPath, PublicData.LrID, "LogFile", string.Format("{0}月{1}日_Err.txt", DateTime.Now.ToString("yyyy-MM"), DateTime.Now.ToString("dd")));

                sb.Append(string.Format("{0}月{1}日 {2}:  ", DateTime.Now.ToString("yyyy-MM"), DateTime.Now.ToString("dd"), DateTime.Now.ToString("hh:mm:ss") + "   "));
                sb.Append(sPosition);
                sb.Append("   ");
                sb.Append(sContent);

                // Only the stack trace is written, not the exception message; a null oEx fails
                // here and the empty catch drops the whole line.
                sb.Append(":" + oEx.StackTrace);
                sb.Append("\r\n");



                FileUtility.WriteFile(sb.ToString(), nSaveFile);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same line format as the exception overload, for errors that have no exception, so no
        /// stack trace is added.
        /// </summary>
        public static void ErrLog(string sPosition, string sContent = "")
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                string nSaveFile = Path.Combine(PublicData.LrDataPath, PublicData.LrID, "LogFile", string.Format("{0}月{1}日_Err.txt", DateTime.Now.ToString("yyyy-MM"), DateTime.Now.ToString("dd")));

                sb.Append(string.Format("{0}月{1}日 {2}:  ", DateTime.Now.ToString("yyyy-MM"), DateTime.Now.ToString("dd"), DateTime.Now.ToString("hh:mm:ss") + "   "));
                sb.Append(sPosition);
                sb.Append("   ");
                sb.Append(sContent);


                sb.Append("\r\n");



                FileUtility.WriteFile(sb.ToString(), nSaveFile);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 调试日志
        /// </summary>
        public static void Debug(string sPosition, string sContent = "")
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                string nSaveFile = Path.Combine(PublicData.LrDataPath, PublicData.LrID, "LogFile", string.Format("{0}月{1}日_Debug.txt", DateTime.Now.ToString("yyyy-MM"), DateTime.Now.ToString("dd")));

                sb.Append(string.Format("{0}月{1}日 {2}:  ", DateTime.Now.ToString("yyyy-MM"), DateTime.Now.ToString("dd"), DateTime.Now.ToString("hh:mm:ss") + "   "));
                sb.Append(sPosition);
                sb.Append("   ");
                sb.Append(sContent);


                sb.Append("\r\n");


                FileUtility.WriteFile(sb.ToString(), nSaveFile);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 删除指定文件夹下一个月前创建的文件
        /// </summary>
        /// <param name="logfileDir"></param>
        public static void RemoveOldLogFile(string logfileDir)
        {
            // Nothing here is caught, so a missing directory or a file that cannot be deleted
            // throws to the caller.
            DirectoryInfo files = new DirectoryInfo(logfileDir);
            FileInfo[] fileArrs = files.GetFiles();
            for (int i = 0; i < fileArrs.Length; i++)
            {
                FileInfo f = fileArrs[i];
                //文件创建时间为一月前时，删除
                DateTime createdTime = f.CreationTime;
                // A file counts as old when created more than one month and one day ago; only
                // files directly in logfileDir are checked.
                if (DateTime.Now.AddMonths(-1).AddDays(-1) > createdTime)
                {
                    f.Delete();
                }
            }
            return;
        }

    }
}
