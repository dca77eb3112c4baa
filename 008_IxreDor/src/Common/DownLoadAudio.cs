/*
 * Downloads a URL to a local file by copying the HTTP response stream in 1024-byte chunks. It
 * returns the path on success and an empty string if any step throws.
 */
using System;
using System.IO;

using System.Net;

namespace IxreDor.Common
{
    public class DownLoadAudio
    {  
       
        public static string HttpDownloadFile(string url, string path)
        {
            try
            {
                // 设置参数
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;

                //发送请求并获取相应回应数据
   
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
   
                Stream responseStream = response.GetResponseStream();

                byte[] bArr = new byte[1024];
                // Read returns 0 at the end of the stream, which ends the loop. A short read
                // writes only size bytes. FileMode.Create overwrites any existing file at path.
                int size = responseStream.Read(bArr, 0, (int)bArr.Length);

                //创建本地文件写入流
                Stream stream = new FileStream(path, FileMode.Create);
                while (size > 0)
                {
                    stream.Write(bArr, 0, size);

                    size = responseStream.Read(bArr, 0, (int)bArr.Length);
                }

                stream.Close();
                responseStream.Close();
                return path;
            }
            catch (Exception) {
     
                return "";
            }
        }

        
    }
}
