/*
 * Appends timestamped text entries to ErrorLog.log inside the directory held in FilePath, and a
 * process-wide ReaderWriterLock serializes the writers. AddErrorLog flattens an exception into
 * text, and AddLogOneDay and AddLogAppendClassLine write only when
 * TimestampHelper.IsLoggerActivity returns true; all three end in AddLog. FilePath has to be set
 * first, because AddLog drops every message while it is empty.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace DorreBex.Code
{
    /// <summary>
    /// 僄儔乕僘働乕僔儑儞倿儗乕僗僋儔僗
    /// </summary>
    public class ErrorLog
    {
        #region Field(s)
        /// <summary>
        /// Every AddLog call shares this lock, so concurrent threads do not interleave their
        /// appends to the same file.
        /// </summary>
        private static ReaderWriterLock rwlLock = new ReaderWriterLock();
        private static String filepath = "";

        #endregion

        #region Property
        public static string FilePath // 儊儌傪彂偔僼傽僀儖偺僷僗
        {
            get
            {
                return filepath;
            }
            set
            {
                filepath = value;
            }
        }

        #endregion

        #region 儊僜僢僪

        /// <summary>
        /// 僄儔乕儘僌乮乽,乿偱婛偵嬫愗傜傟偰偄傞僼傽僀儖傗僲乕僩偺僷僗偼巇條帵偟偰傫偱偡丒丒丒乯
        /// 僼傽僀儖僷僗偼丄FilePath\ErrorLog.log
        /// </summary>
        /// <param name="ex">僄儔乕儊僢僙乕僕</param>
        public static void AddErrorLog(Exception ex, string position = "")
        {
            // The entry layout is the position, then CRLF, then the message, source and stack
            // trace, each separated by Environment.NewLine.
            AddLog(position + "\r\n" + ex.Message + Environment.NewLine + ex.Source + Environment.NewLine + ex.StackTrace);
        }

        /// <summary>
        /// 僥僉僗僩偺僶僢僋傾僢僾傪傟乕傝偭偲偝偣偰傞
        /// </summary>
        /// <param name="message"></param>
        public static void AddLog(string message)
        {
            if (filepath == null || filepath.Length == 0)
            {
                return;
            }
            string ErrorLogFilePath = filepath;
            string ErrorLogFileName = ErrorLogFilePath + @"\ErrorLog.log";
            FileStream fs = null;
            // A timeout of -1 waits indefinitely for the writer lock.
            rwlLock.AcquireWriterLock(-1);
            try
            {
                //僼傽僀儖僷僗偑懚嵼偟側偄応崌偼嶌惉偡傞
                if (!Directory.Exists(ErrorLogFilePath))
                {
                    Directory.CreateDirectory(ErrorLogFilePath);
                }
                //僼傽僀儖偑懚嵼偟偰偄側偄応崌偼ErrorLog.log傪嶌惉偡傞
                if (!File.Exists(ErrorLogFileName))
                {
                    FileStream fsnew = File.Create(ErrorLogFileName);
                    fsnew.Close();
                }

                //懚嵼偡傞僼傽僀儖傪奐偔
                //陦傪嶌惉偟偰丄帺摦揑偵夞峴廡偄偰偔傟偨
                Encoding utf8 = Encoding.UTF8;
                // Each entry is the local timestamp, the message and a blank line; for message "x"
                // the bytes are the UTF-8 form of "<time>\r\nx\r\n\r\n".
                byte[] userInfo = utf8.GetBytes(DateTime.Now.ToString() + "\r\n" + message + "\r\n\r\n");
                fs = File.OpenWrite(ErrorLogFileName);
                // OpenWrite starts at offset 0, so moving to the end turns the write into an
                // append instead of overwriting earlier entries.
                fs.Position = fs.Length;
                fs.Write(userInfo, 0, userInfo.Length);
            }
            catch
            {
            }
            finally
            {
                rwlLock.ReleaseWriterLock();
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// 傾僾儕働乕僔儑儞兀擔僐乕僪乆儘僌梡億僀儞僩惗惉捠抲
        /// </summary>
        /// <param name="message"></param>
        public static void AddLogOneDay(string message)
        {
            if (DorreBex.Code.Common.TimestampHelper.IsLoggerActivity())
            {
                ErrorLog.AddLog(message);
            }
        }

        /// <summary>
        /// 旕憹偟偡偓偨偱帡偨傛偆側婡擻偩偨偺偱
        /// 暵栤傜偟偔偟偰夞娷丅
        /// </summary>
        /// <param name="message"></param>
        public static void AddLogAppendClassLine(string message = "")
        {
            if (DorreBex.Code.Common.TimestampHelper.IsLoggerActivity())
            {
                System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);
                // Frame 0 is this method, so frame 1 is its caller; the file name and line number
                // come from debug symbols and may be missing without them.
                System.Diagnostics.StackFrame sf = st.GetFrame(1); // 屇帤栚偺僼儗乕儉

                ErrorLog.AddLog("僼傽僀儖丗" + Path.GetFileName(sf.GetFileName()) + "\r\n" + sf.GetFileLineNumber() + " " + message);
            }
        }
        #endregion
    }
}
