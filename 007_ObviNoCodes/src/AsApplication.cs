/*
 * Holds process-wide static settings: a debug flag, a shared chat list, the chat server address
 * read from app settings with a built-in fallback, and a custom-expression image folder. Init caps
 * the thread pool and reports success as a bool, logging any exception instead of throwing it.
 */
using System;
using System.Threading;
using ObviNo.Codes.Common;
using ObviNo.Codes.Pool;
using System.IO;

namespace ObviNo.Codes
{
    public class AsApplication
	{
        public static bool IsDebug = false;
        public static PoolWeChatList WeChatList = new PoolWeChatList();
        public static String WechatServerUrl = System.Configuration.ConfigurationManager.AppSettings["WechatServerUrl"] ?? "http://wx.velrovel.com/index.php?s=/jqsvr/index";
        public static String WechatServerUrlMoni = "http://192.168.18.176/wx/index.php?s=/jqsvr/index";

        public static string CustomExpressionImagePath
        {
            get
            {
                string imgPath = "";
                imgPath = string.Format(PublicData.LrDataPath + "lr.pridanix.com/Images/CustomExpression");
                // Each read of the property creates the folder if it is missing, so callers can
                // write into the returned path directly.
                if (Directory.Exists(imgPath) == false) Directory.CreateDirectory(imgPath);
                return imgPath;
            }
        }
        public static bool Init()
        {
            bool flag = false;
            try
            {
                ThreadPool.SetMaxThreads(100, 100);
                flag = true;
            }
            catch (Exception ex) { ErrorLog.AddErrorLog(ex, ""); }
            return flag;
        }
    }
}
