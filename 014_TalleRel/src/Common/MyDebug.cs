using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace TalleRel.Common
{
    public class MyDebug
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// 写错误日志
        /// </summary>
        /// <param name="logMessage">日志信息</param>
        /// <param name="filename">日志文件名</param>
        public static void Log(string logMessage, string filename)
        {
#if DEBUG
            try
            {
                var m_exePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\NorraRioProgramData\\";
                if (!Directory.Exists(m_exePath))
                {
                    Directory.CreateDirectory(m_exePath);
                }
                string m_pathName;
                if (SystemPara.ErrorPath == null || SystemPara.ErrorPath.Length == 0)
                    m_pathName = m_exePath + filename;
                else
                    m_pathName = SystemPara.ErrorPath + "\\" + filename;

                StreamWriter m_streamWriter;
                if (!File.Exists(m_pathName))
                    m_streamWriter = File.CreateText(m_pathName);
                else
                    m_streamWriter = File.AppendText(m_pathName);

                m_streamWriter.Write("\r\n TalleRel : ");
                m_streamWriter.WriteLine("{1} {0}", DateTime.Now.ToLongTimeString(),
                DateTime.Now.ToLongDateString());
                m_streamWriter.WriteLine("{0}", logMessage);
                m_streamWriter.WriteLine("-------------------------------");
                m_streamWriter.Flush();
                m_streamWriter.Close();
            }
            catch
            {
            }
#endif
            return;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string s)
        {
            System.Diagnostics.Debug.WriteLine(s);
            Log(s, "errlrtiny.txt");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(object o)
        {
            System.Diagnostics.Debug.WriteLine(o.ToString());
            Log(o.ToString(), "errlrtiny.txt");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(Exception ex)
        {
            System.Diagnostics.Debug.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            Log(ex.Message + "\r\n" + ex.StackTrace + "\r\n" + ex.TargetSite, "errlrtiny.txt");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string name, Exception ex)
        {
            System.Diagnostics.Debug.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
            Log( name + ":"+ ex.Message + "\r\n" + ex.StackTrace, "errlrtiny.txt");
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void debug(string s, object[] oo)
        {
#if DEBUG
            var oos = oo;
            int idx = 0;
            object o = null;
            for (idx = 0; idx < oos.Length; idx++)
            {
                o = oos[idx];
                s = s + (o == null ? null : o.ToString()) + ",";
            }
            System.Diagnostics.Debug.WriteLine(s);
            Log(s, "errlrtiny.txt");
#endif
        }
    }
}
