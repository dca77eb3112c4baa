/*
 * Writes timestamped text lines into one log file per channel and day under a local folder, and
 * deletes old files in the background. Every write path ends in AddLog, which drops messages whose
 * channel name is not in the allow-list built by the static constructor, then appends under a
 * process-wide writer lock. AddDevLog and AddCodeLineLog add a gate on the logger-activity switch,
 * and AddErrorLog formats an exception first. ClearLog scans the same folder AddLog writes into.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    #region 日志基类
    /// <summary>
    /// 日志系统
    /// 自动删除多少天之前的
    /// </summary>
    public class CustomLog
    {

        /// <summary>
        /// Members become file-name prefixes through ToString, so renaming one renames its log
        /// files and must stay in step with the allow-list.
        /// </summary>
        public enum LogChannel
        {
            心跳, 百度质检, 驴充充, 左侧列表数据, 快捷回复, ConsoleSaveLog, 腾讯推广智能咨询页, 腾讯推广商务通咨询窗口, 登录, 商务通参数设置
            , 新消息通知, 发送客服消息, 托管, 托管NEW, 北京清析, 友好对象, 加载对话列表, IsShowChat
            , 抖音, 超时未回复自动转接
            , DRAVONIA //AccounrtID
            , 下载历史记录, 更新历史记录
            , 服务中心
            , VELNENO//AccounrtID
            , 访客档案
            ,AppConfig
            ,AccountConfig
            ,PELVIFEN//AccounrtID
            ,DBUpgrade
            ,img
            ,Kind75ConfigData
            ,TG360ZNZX
            ,evrora//ZENNETEC (the channel its delay queue, tagging and business util log to; it stood in no piece)
        }

        /// <summary>
        /// Serializes appends from all threads in this process; only the writer side is taken.
        /// </summary>
        static ReaderWriterLock rwl;

        /// <summary>
        /// Folder prefix ending in a slash, joined directly to the channel name; null or empty
        /// turns AddLog into a no-op.
        /// </summary>
        public static string m_FilePath;

        /// <summary>
        /// Written into every line so lines from different processes sharing a file can be told
        /// apart.
        /// </summary>
        static int sysProcessId;

        /// <summary>
        /// Matched by exact string; a channel not listed is silently dropped, and duplicates are
        /// harmless because only Contains is used.
        /// </summary>
        public static List<string> activityChannel;

        /// <summary>
        /// 将输出信息写到文本文件
        /// </summary>
        /// <param name="message">信息类容</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddLog(object loggerName, string message)
        {
            string path = m_FilePath;
            // loggerName may be an enum member or a string; ToString is called before any other
            // check, so a null name throws here.
            bool channelFlag = !activityChannel.Contains(loggerName.ToString());
            if (path == null || path == "")
                return;

            if (channelFlag)
                return;

            // One file per channel per day, named channel_yyyyMMdd.log, so a new file starts at
            // local midnight.
            string fullPath = path + loggerName +
                                "_" + DateTime.Now.ToString("yyyyMMdd") + ".log";

            FileStream fs = null;
            // A timeout of -1 waits indefinitely for the lock.
            rwl.AcquireWriterLock(-1);
            try
            {
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                if (!File.Exists(fullPath))
                {
                    FileStream cr = File.Create(fullPath);
                    cr.Close();
                }

                //开始写入
                var data = System.Text.Encoding.UTF8.GetBytes("[" + DateTime.Now.ToString() + "][" + sysProcessId.ToString() + "] " + message + "\r\n");
                fs = File.OpenWrite(fullPath);
                // OpenWrite does not truncate, so moving to the end makes this write an append.
                fs.Position = fs.Length;   //文件流定位到末尾处
                fs.Write(data, 0, data.Length); //将内容再写入流
            }
            catch { }
            finally
            {
                // IO failures above are swallowed, so a log call never throws from here, and the
                // lock is released on every path.
                rwl.ReleaseWriterLock();
                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        /// 将输出信息写到文本文件
        /// </summary>
        /// <param name="ex">异常</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddErrorLog(Exception ex, object loggerName, string position = "")
        {
            // Goes through AddLog, so an exception logged to a channel outside the allow-list is
            // lost; the text is the position, then message, source and stack trace on separate
            // lines.
            CustomLog.AddLog(loggerName, position + "\r\n" + ex.Message + System.Environment.NewLine + ex.Source + System.Environment.NewLine + ex.StackTrace);
        }

        /// <summary>
        /// 将输出信息写到文本文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddDevLog(object loggerName, string message)
        {
            //如果打开了日志功能
            if (!TimestampHelper.IsLoggerActivity() && !EllaTec.Codes.Pool.SystemPara.IsDebug)
                return;

            // Reached when logging activity is switched on or the build is marked as debug.
            CustomLog.AddLog(loggerName, message);
        }

        /// <summary>
        /// 将输出信息写到文本文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddCodeLineLog(object loggerName, string message = "")
        {
            if (!TimestampHelper.IsLoggerActivity())
                return;

            // True requests file and line data; frame 1 is the caller because NoInlining keeps
            // this method as its own frame.
            StackTrace stackTrace = new StackTrace(true);   // 创建StackTrace的实例
            StackFrame stackFrame = stackTrace.GetFrame(1); // 得到上一层的栈帧
            CustomLog.AddLog(loggerName, "代码定位: " + Path.GetFileName(stackFrame.GetFileName()) + " " + stackFrame.GetFileLineNumber().ToString() + "    " + message);
        }

        /// <summary>
        /// 删除n天前的日志
        /// </summary>
        /// <param name="days"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearLog(int days)
        {
            var param = new
            {
                days = days,
            };

            // Runs on a background task, so the call returns before any file is deleted.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    DirectoryInfo di = new DirectoryInfo(m_FilePath);
                    FileInfo[] fis = di.GetFiles();
                    if (fis.Length > 0)
                    {
                        // The cutoff is now plus days: passing -7 sets it seven days back and
                        // removes files last written before that, while 0 removes everything last
                        // written before this moment.
                        DateTime dtbefore = DateTime.Now.AddDays(param.days);
                        for (int i = 0; i < fis.Length; i++)
                        {
                            FileInfo fi = fis[i];
                            if (fi.LastWriteTime < dtbefore)
                            {
                                // One failed delete jumps to the catch and leaves the remaining
                                // files unchecked.
                                ErrorLog.AddLogOneDay("删除日志:" + fi.FullName);
                                //如果是当前连接是在锁定文件，那么将会出现异常。
                                fi.Delete();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Failures go to the 心跳 channel, which is in the allow-list.
                    CustomLog.AddErrorLog(ex, "心跳", "");
                }
            });
        }

        static CustomLog()
        {
            rwl = new ReaderWriterLock();

            // Fixed at type initialization; later changes to LocalDataPath are not seen unless
            // m_FilePath is reassigned.
            m_FilePath = SystemPara.LocalDataPath + "/LocalLog/";

            sysProcessId = Process.GetCurrentProcess().Id;

            // Not every LogChannel member is listed: 托管 is absent, so its messages are dropped
            // while 托管NEW is written; "其他" is accepted though it is no enum member.
            activityChannel = new List<string>() {

                 LogChannel.抖音.ToString()
                ,LogChannel.百度质检.ToString()
                ,LogChannel.心跳.ToString()
                ,LogChannel.ConsoleSaveLog.ToString()
                ,LogChannel.发送客服消息.ToString()
                ,LogChannel.左侧列表数据.ToString()
                ,LogChannel.新消息通知.ToString()
                ,LogChannel.快捷回复.ToString()
                ,LogChannel.北京清析.ToString()
                ,LogChannel.加载对话列表.ToString()

                ,LogChannel.托管NEW.ToString()
                ,LogChannel.超时未回复自动转接.ToString()
                ,LogChannel.商务通参数设置.ToString()
                ,"其他"

                ,LogChannel.DRAVONIA.ToString()
                ,LogChannel.下载历史记录.ToString()
                ,LogChannel.商务通参数设置.ToString()
                ,LogChannel.服务中心.ToString()
                ,LogChannel.VELNENO.ToString()
                ,LogChannel.访客档案.ToString()
                ,LogChannel.AppConfig.ToString()
                ,LogChannel.AccountConfig.ToString()
                ,LogChannel.PELVIFEN.ToString()
                ,LogChannel.DBUpgrade.ToString()
                ,LogChannel.img.ToString()
                ,LogChannel.Kind75ConfigData.ToString()
                ,LogChannel.TG360ZNZX.ToString()
            };
        }
    }
    #endregion
}
