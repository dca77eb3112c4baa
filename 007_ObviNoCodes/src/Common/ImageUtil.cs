// ImageUtil.cs

using System;
using System.Drawing;
using System.IO;
using System.Web;

namespace ObviNo.Codes.Common
{
    /// <summary>
    /// 图片处理工具类
    /// </summary>
    public class ImageUtil
    {
        /// <summary>
        /// 保存base64图片为本地文件
        /// </summary>
        /// <param name="path">本地文件路径</param>
        /// <param name="base64img">base64图片数据</param>
        public static void SaveBase64Image(string path, string base64img)
        {
            // A null or empty input returns at once; no file is written and nothing is logged.
            if (string.IsNullOrEmpty(base64img)) return;
            try
            {
                // Strips a data-URL header such as "data:image/png;base64,". With no comma,
                // IndexOf gives -1, so Substring(0) keeps the whole string.
                string str = base64img.Substring(base64img.IndexOf(',') + 1);
                // Removes NUL characters from both ends before decoding.
                str = str.Trim(new char[] { '\0' });
                // Invalid base64 throws FormatException here, which the catch logs instead of
                // rethrowing.
                byte[] bytes = Convert.FromBase64String(str);
                using (MemoryStream ms = new MemoryStream(bytes))
                {
                    // Bytes that are not a decodable image fail here, and that error is logged the
                    // same way.
                    Bitmap image = new Bitmap(ms);
                    image.Save(path);
                    ms.Close();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "14394");
            }
        }
        /// <summary>
        /// 读取本地文件为base64图片数据
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetBase64Image(string path, out string filesize)
        {
            string base64 = "";
            filesize = "";
            // A null path throws here, outside the try. An empty path skips the read and returns
            // an empty string with an empty filesize.
            if (path.Length > 0)
            {
                FileInfo file = new FileInfo(path);
                if (file.Exists)
                {
                    FileStream b = null;
                    try
                    {
                        // file.Length / 1024 is long division, so it truncates before Math.Round
                        // runs: 1536 bytes gives "1" and 1023 bytes gives "0".
                        decimal fsize = Math.Round(Convert.ToDecimal(file.Length / 1024));
                        filesize = fsize.ToString();
                        b = new FileStream(path, FileMode.Open);
                        // The buffer is sized to the whole file and filled by one Read call. An
                        // empty file leaves base64 empty.
                        byte[] bytes = new byte[file.Length];
                        b.Read(bytes, 0, (int)file.Length);
                        if (bytes.Length != 0)
                        {
                            base64 = Convert.ToBase64String(bytes);
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.AddErrorLog(ex, "39842");
                    }
                    finally
                    {
                        if (b != null)
                        {
                            b.Close();
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(base64))
            {
                // The prefix names JPEG whatever the file holds. It is added only when bytes were
                // read, so a missing file or a failed read returns "".
                base64 = "data:image/jpeg;base64," + base64;
            }
            return base64;
        }
    }
}
