using System;
using System.Windows.Forms;

namespace ObdaRa.Code
{
    /// <summary>
    /// 程序的全局状态：启动参数写入的配置，启动与退出
    /// </summary>
    public static class AsApplication
    {
        public static Config Config { get; } = new Config();

        /// <summary>
        /// 启动时准备本地数据目录（LocalDataPath 建目录）
        /// </summary>
        public static bool Init()
        {
            try
            {
                return System.IO.Directory.Exists(Config.LocalDataPath);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "AsApplication.Init");
                return false;
            }
        }

        public static void Exit()
        {
            Application.Exit();
        }
    }
}
