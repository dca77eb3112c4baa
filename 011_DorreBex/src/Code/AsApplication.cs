/*
 * Keeps the client's process-wide static state: site, user and client identity, the admin flag,
 * the data folder, debug flags, the service host URL and three shared pool caches. MainAppVersion
 * drives the version-dependent names, since a version starting with "2025" switches both the data
 * name and the application name. Init must run after LrDataPath is set, because its first step
 * points the error log at that folder. Init then refills the webhook robot cache from the server
 * and reports the outcome as a bool, logging exceptions instead of throwing them.
 */
using DorreBex.Code.Models;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DorreBex.Code
{
    /// <summary>
    /// 数据请求处理程序
    /// </summary>
    public static class AsApplication
    {
        //是否开启服务器错误调试模式或DEBUG模式
        public static bool IsDebug = false;
        //显示调试工具栏
        public static bool ShowDebugTool = false;
        //当前所在站点ID
        public static string SiteID { get; set; }
        //当前主角用户ID
        public static string UserID { get; set; }
        //客户端SN号(由服务器分配的唯一ID)
        public static string SN { get; set; }
        //是否管理员账户
        public static bool IsAdmin { get; set; }
        //LrData数据文件夹路径
        public static string LrDataPath { get; set; }

        //公网服务器发送至APPID
        public static string SendAppid { get; set; }
        //与服务器正在连接并准备通信的APPID
        public static string CurrentAppid { get; set; }
        /// <summary>
        /// 父进程ID
        /// </summary>
        public static string ParentProcessId { get; set; } = string.Empty;
        /// <summary>
        /// 当前主程序版本
        /// </summary>
        public static string MainAppVersion { get; set; }

        /// <summary>
        /// 判断是否为共享版对应的LR的数据
        /// </summary>
        public static bool IsMinusVersion
        {
            get
            {
                // A null or empty version gives false; for example "2025.1.3" gives true and
                // "2024.9" gives false.
                if(!string.IsNullOrEmpty(MainAppVersion)&&MainAppVersion.StartsWith("2025"))
                {
                    return true;//是
                }
                return false;
            }
        }

        /// <summary>
        /// 程序名称
        /// </summary>
        public static string MainAppName
        {
            get
            {
                // ShowDebugTool is tested first, so the demonstration name wins even when the
                // version starts with "2025"; the second test repeats the IsMinusVersion rule.
                if(AsApplication.ShowDebugTool)
                {
                    return "LR服务中心示范版";
                }
                else if(!string.IsNullOrEmpty(MainAppVersion)&&MainAppVersion.StartsWith("2025"))
                {
                    return "LR客服中心共享版";
                }
                return "LR服务中心";
            }
        }

        /// <summary>
        /// 数据名
        /// </summary>
        public static string LRDataName
        {
            get
            {
                // An unset MainAppVersion falls through to "DorreBex", because IsMinusVersion is
                // false for a null or empty version.
                if(IsMinusVersion)
                {
                    return "DorreBexEx";
                }
                return "DorreBex";
            }
        }

        /// <summary>
        /// The appSettings key "ServiceHost" (App.config points it at the server stand-in), read once at start: under
        /// Mono the first use of System.Web's HttpUtility replaces the configuration, and appSettings read empty after.
        /// </summary>
        static readonly string ServiceHostSetting = System.Configuration.ConfigurationManager.AppSettings["ServiceHost"];

        //当前客服端连接服务器URL
        public static string ServiceHost
        {
            get
            {
                // Both branches prefer the setting captured at type initialization and use the
                // built-in address only when that key is absent.
                if (IsDebug)
                {
                    return ServiceHostSetting ?? "http://service.example:3136/LRServiceCenterServerEx.asmx";
                }
                else
                {
                    return ServiceHostSetting ?? "http://service.example:3136/LRServiceCenterServerEx.asmx";
                }
            }
        }

        //会话缓存！
        public static PoolListBase<CacheOperatorItem> CacheOperatorList = new PoolListBase<CacheOperatorItem>();
        //客户端在线状态缓存
        public static PoolListBase<CacheQrcodeStateItem> CacheQrcodeStateList = new PoolListBase<CacheQrcodeStateItem>();
        //Webhook机器人列表
        public static PoolListBase<MWebHookRobot> CacheWebHookList = new PoolListBase<MWebHookRobot>();

        /// <summary>
        /// 应用程序初始化
        /// </summary>
        /// <returns></returns>
        public static bool Init()
        {
            // Any exception escaping the steps below, including the log path assignment, is logged
            // and turned into a false return.
            try
            {
                //全局设置最大线程数量增加【目前发现初始默认线程是25个，在高并发场景下线程数量不够用！】
                System.Threading.ThreadPool.SetMaxThreads(500, 500);

                #region 先初始化日志库的日志文件目录【防止加载LRModel库后，再设置日志库后由于缺少程序集而无效】
                // LrDataPath has to be assigned before Init is called, since the log location is
                // taken from it here.
                ErrorLog.FilePath = LrDataPath;

                #endregion

                #region 建立WebHook的机器人缓存
                // A failure while loading robots is logged but does not make Init return false;
                // startup carries on with whatever the cache holds.
                try
                {
                    // The cache is cleared before refilling, so repeated Init calls do not
                    // duplicate robots, and a failed fetch leaves it empty.
                    CacheWebHookList.Clear();
                    List<MWebHookRobot> lsWebHookRobots;
                    //调用服务器接口获取机器人！
                    var outTuple = ServiceCenterServer.WebHookServer.GetList(out lsWebHookRobots);
                    // Item1 is the server call's success flag; when it is false the returned list
                    // is ignored.
                    if (outTuple.Item1)
                    {
                        foreach (var item in lsWebHookRobots)
                        {
                            CacheWebHookList.Add(item);
                        }
                    }
                }
                catch(Exception objex)
                {
                    ErrorLog.AddErrorLog(objex, "【WebHook建立机器人缓存】更新获取机器人数据时错误");
                }
                #endregion


                // The version logged is the Windows Forms product version of the running
                // application.
                ErrorLog.AddLog("应用程序启动，使用LRModelLibrary.Version版本:" + System.Windows.Forms.Application.ProductVersion+"，初始化完毕...");
                //一切正常，返回true
                return true;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "应用程序启动错误！");
                // The caller decides what to do with a failed startup; the exception itself has
                // already been logged.
                return false;
            }
        }
    }
}
