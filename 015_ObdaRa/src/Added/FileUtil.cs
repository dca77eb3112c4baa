using System;
using System.IO;
using System.Net;

namespace ObdaRa.Code
{
    public static class FileUtil
    {
        /// <summary>
        /// 下载文件到指定路径（SaveFile 用）
        /// </summary>
        public static bool DownLoadFile(string fileurl, string filename, out string errormsg)
        {
            errormsg = "";
            try
            {
                if (string.IsNullOrEmpty(fileurl) || string.IsNullOrEmpty(filename))
                {
                    return false;
                }
                using (WebClient client = new WebClient())
                {
                    File.WriteAllBytes(filename, client.DownloadData(new Uri(fileurl)));
                }
                return true;
            }
            catch (Exception ex)
            {
                errormsg = "文件下载错误";
                ErrorLog.AddErrorLog(ex, "DownLoadFile");
                return false;
            }
        }
    }
}
