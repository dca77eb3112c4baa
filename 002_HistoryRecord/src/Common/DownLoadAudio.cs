/*
 * Downloads an HTTP response body into a local file. It reads the stream in 1 KB chunks and writes
 * them with FileMode.Create, which overwrites any existing file. The method returns the path on
 * success, or logs the exception and returns an empty string.
 */
using System;
using System.IO;
using System.Net;
using HistoryRecord.Common;

namespace HistoryRecord.Common
{
    public class DownLoadAudio
    {
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="path"></param>
        public static string HttpDownloadFile(string url, string path)
        {
            try
            {
                // 设置参数  
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                //发送请求并获取相应回应数据  
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                //直到request.GetResponse()程序才开始向目标网页发送Post请求  
                Stream responseStream = response.GetResponseStream();
                //创建本地文件写入流  
                byte[] bArr = new byte[1024];
                int size = responseStream.Read(bArr, 0, (int)bArr.Length);

                // The file is created only after the first read succeeds. An empty body still
                // leaves an empty file, because the loop never runs.
                FileStream fs = new FileStream(path, FileMode.Create);
                while (size > 0)
                {
                    fs.Write(bArr, 0, size);
                    size = responseStream.Read(bArr, 0, (int)bArr.Length);
                }
                fs.Close();
                responseStream.Close();
                return path;
            }
            catch (Exception ex)
            {
                Logger.debug("下载音频文件异常:" + ex.ToString());
                return "";
            }
        }
    }
}
