/*
 * Reads a local file fully into memory and POSTs its raw bytes to the XiaoHS host's media upload
 * endpoint, with the user id, file name and media type sent as headers. The response body is
 * returned as UTF-8 text. Any exception raised during the request is logged and yields an empty
 * string instead.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    public partial class DaoXiaoHS
    {
        static string UploadFile(string user_uuid, string filePath)
        {
            System.IO.FileInfo info = new System.IO.FileInfo(filePath);
            byte[] Data = new byte[info.Length];

            //读取图片字节流
            System.IO.FileStream fs;
            fs = new System.IO.FileStream(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);

            // The path must contain a backslash; the name keeps it, so "C:\img\a.png" gives
            // "\a.png".
            string file_name = filePath.Substring(filePath.LastIndexOf(@"\"), filePath.Length - filePath.LastIndexOf(@"\"));

            fs.Read(Data, 0, Data.Length);
            fs.Close();

            System.Net.HttpWebResponse HttpResp = null;
            System.Net.HttpWebRequest HttpReq = null;
            string Result = "";
            string Result1 = "";
            try
            {
                HttpReq = (System.Net.HttpWebRequest)System.Net.HttpWebRequest.Create(SystemPara.SWT_XiaoHS_HOST + "media/base64Upload");
                HttpReq.Method = "POST";
                HttpReq.ContentLength = Data.Length;
                // Timeout is in milliseconds, so this is 30,000,000 ms.
                HttpReq.Timeout = 30 * 1000 * 1000;

                HttpReq.Headers.Add("user-uuid", user_uuid);
                HttpReq.Headers.Add("file-name", file_name);
                HttpReq.Headers.Add("media-type", "1");

                System.IO.Stream st = HttpReq.GetRequestStream();
                st.Write(Data, 0, Data.Length);
                st.Close();

                HttpResp = (System.Net.HttpWebResponse)HttpReq.GetResponse();
                System.IO.StreamReader sr = new System.IO.StreamReader(HttpResp.GetResponseStream(), System.Text.Encoding.UTF8);
                Result = sr.ReadToEnd(); //输出返回的的结果
                sr.Close();
            }
            catch (Exception e)
            {
                // Result stays "" here, so callers get an empty string on failure.
                ErrorLog.AddErrorLog(e, "UploadFile");
            }
            finally
            {
                // Runs on success too, after the body has already been read.
                if (HttpReq != null) HttpReq.Abort();
                if (HttpResp != null) HttpResp.Close();
            }
            Result1 = Result;
            return Result1;
        }

        public DaoXiaoHS()
        {
        }
    }
}
