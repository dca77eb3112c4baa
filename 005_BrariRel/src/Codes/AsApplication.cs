/*
 * Holds one launch's process-wide state as static members. Program copies the link's fields into
 * SendAppid, Siteid, Userid, SN, Host and DicVisitorType. LocalDataPath supplies the data folder,
 * and Init caps the thread pool before the main form runs.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace BrariRel.Codes
{
    /// <summary>
    /// 程序基本控制对象
    /// </summary>
    public class AsApplication
    {
        /// <summary>
        /// 当前用户账号
        /// </summary>
        public static string CurrentAppid { set; get; }
        public static string SendAppid { set; get; }
        public static string Siteid { set; get; }
        public static string Userid { set; get; }
        public static string SN { set; get; }
        public static string Host { set; get; }
        public static string Operators { set; get; }
        public static JObject TagInfo { set; get; }
        /// <summary>
        /// Maps each comma-separated SendAppid entry to its URL-decoded visitor type; Program adds
        /// only keys not yet present.
        /// </summary>
        public static Dictionary<string, string> DicVisitorType = new Dictionary<string, string>();
        /// <summary>
        /// 读取硬件访客ID
        /// </summary>
        public static string CopyVisitorID { set; get; }
        public static int ShowCopyVisitorID { set; get; }

        public static bool IsDebug = false;

        /// <summary>
        /// 生成本地数据保存路径
        /// </summary>
        public static string LocalDataPath
        {
            get
            {
                // Fixed subfolder of the user's Documents folder, created when missing on every
                // read.
                string path = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\个人日记档案系统";
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Init()
        {
            try
            {
                // Sets worker and I/O thread limits to 500 each; any exception is logged, not
                // rethrown.
                ThreadPool.SetMaxThreads(500, 500);
            }
            catch (Exception ex)
            {
                DorreBex.Code.ErrorLog.AddErrorLog(ex, "系统初始化过程中出现异常");
            }
        }
    }
}
