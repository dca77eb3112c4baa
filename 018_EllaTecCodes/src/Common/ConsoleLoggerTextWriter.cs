/*
 * Appends console-style text output as timestamped lines to raw_log.txt inside the directory given
 * to the constructor. Write and WriteLine both pass their string to WriteLog, which opens the
 * file, writes one line and closes it again for every message. When the file does not exist yet,
 * it is created and starts with a "----" line. Init deletes an existing file so that later writes
 * begin a new log.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// Launcherプロセスの標準出力/標準エラーをメインプロセスに転送するためのTextWriterクラス
    /// 本クラスで出力をraw_log.txtに転送する
    /// </summary>
    public class ConsoleLoggerTextWriter : TextWriter
    {
        /// <summary>
        /// Full path of raw_log.txt, fixed in the constructor and reopened by every WriteLog call.
        /// </summary>
        string _LogFilePath;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="launcherDir">LauncherEXEを格納したディレクトリのパス</param>
        public ConsoleLoggerTextWriter(string launcherDir)
        {
            //ログファイルパスを決定
            _LogFilePath = Path.Combine(launcherDir, "raw_log.txt");
        }

        /// <summary>
        /// エンコードを取得
        /// </summary>
        public override Encoding Encoding
        {
            // Only reports the encoding; WriteLog separately creates its StreamWriter with UTF-8.
            get { return Encoding.UTF8; }
        }

        /// <summary>
        /// テキスト出力を書き込む
        /// </summary>
        /// <param name="value"></param>
        public override void Write(string value)
        {
            // Each Write call still becomes a whole line, because WriteLog ends every message with
            // a newline.
            WriteLog(value);
        }

        /// <summary>
        /// 改行付きの出力を書き込む
        /// </summary>
        /// <param name="value"></param>
        public override void WriteLine(string value)
        {
            WriteLog(value);
        }

        /// <summary>
        /// 出力を閉じる
        /// </summary>
        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            //ファイルが存在する場合は削除
            bool isExists = File.Exists(_LogFilePath);
            // After this deletion, the next WriteLog creates the file again and writes the "----"
            // header first.
            if (isExists == true)
            {
                File.Delete(_LogFilePath);
            }
        }

        /// <summary>
        /// ログの記載
        /// </summary>
        /// <param name="msg">ログメッセージ</param>
        public void WriteLog(string msg)
        {
            FileStream fs = null;
            StreamWriter writer = null;
            try
            {
                StringBuilder message = new StringBuilder(16);
                while (true)
                {
                    //ログの出力先ファイルが存在しなければ生成、存在すれば追記
                    var isExists = File.Exists(_LogFilePath);
                    if (isExists == false)
                    {
                        // FileShare.ReadWrite lets other processes read or write the log while it
                        // is open here.
                        fs = new FileStream(_LogFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite);
                        writer = new StreamWriter(fs, Encoding.UTF8);
                        // The separator is put in the same buffer, ahead of the first timestamped
                        // message of a new file.
                        message.Append("----");
                        message.AppendLine();
                    }
                    else
                    {
                        fs = new FileStream(_LogFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                        writer = new StreamWriter(fs, Encoding.UTF8);
                    }

                    // 時刻を付与して出力
                    message.Append("[");
                    // For example, "start" logged at 09:05:03.250 becomes "[09:05:03.250]start",
                    // with no space after the bracket.
                    message.Append(DateTime.Now.ToString("HH:mm:ss.fff"));
                    message.Append("]");
                    message.Append(msg);
                    writer.WriteLine(message.ToString());

                    //終了
                    writer.Flush();
                    // Closing after each message means no file handle stays open between writes.
                    writer.Close();
                    fs.Close();
                    message.Clear();
                    break;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
