/*
 * Converts images between Base64 text and GDI+ images or files, and writes thumbnails no larger
 * than 500 pixels on either side. The Base64 readers drop everything up to the first comma, so
 * they accept both a bare payload and a data URI, and GetBase64Image produces that prefixed form.
 * Decoding and file-reading failures are logged through ErrorLog and swallowed, so the caller gets
 * nothing saved, null, or an empty string. MakeThumbnail draws a scaled copy and, if drawing or
 * saving throws, passes the same source to MakeThumbnail2, which uses GetThumbnailImage instead.
 * Both thumbnail methods dispose the source image they are given.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Common
{
    public class ImageUtil
    {
        /// <summary>
        /// 保存Base64格式的图片到本地
        /// <para>包括data:image/jpg;base64,字符串。</para>
        /// </summary>
        /// <param name="path">图片保存地址</param>
        /// <param name="base64img">图片Base64码</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveBase64Image(string path, string base64img)
        {
            if (string.IsNullOrEmpty(base64img))
                return;
            try
            {
                // IndexOf returns -1 when there is no comma, so +1 gives 0 and the whole string is
                // kept; for "data:image/png;base64,iVBO..." only the text after the comma remains.
                string s = base64img.Substring(base64img.IndexOf(',') + 1);
                // NUL characters at either end are removed because Convert.FromBase64String
                // rejects them with a FormatException.
                s = s.Trim('\0');
                byte[] bytes = Convert.FromBase64String(s);
                MemoryStream memstream = new MemoryStream(bytes);
                using (memstream)
                {
                    Image image = new Bitmap(memstream);
                    image.Save(path);
                    memstream.Close();
                }
            }
            catch (Exception ex)
            {
                // Bad Base64, non-image bytes and unwritable paths all end here and nothing is
                // rethrown, so the caller cannot tell whether the file was written.
                ErrorLog.AddErrorLog(ex, "SaveBase64Image-FormatException 图片保存异常");
            }
        }

        /// <summary>
        /// Base64字符串转Image格式。
        /// <para>字符串格式包括data:image/jpg;base64,字符串。</para>
        /// </summary>
        /// <param name="base64img"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Image GetImageFromBase64(string base64img)
        {
            try
            {
                if (!string.IsNullOrEmpty(base64img))
                {
                    string s = base64img.Substring(base64img.IndexOf(',') + 1);
                    s = s.Trim('\0');
                    byte[] bytes = Convert.FromBase64String(s);
                    MemoryStream memstream = new MemoryStream(bytes);
                    using (memstream)
                    {
                        return Image.FromStream(memstream);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "SaveBase64Image-FormatException 图片保存异常");
            }
            // Reached for null or empty input and after any logged failure.
            return null;
        }

        /// <summary>
        /// 根据路径获取Base64字符串。
        /// <para>字符串格式包括data:image/jpg;base64,字符串。</para>
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetBase64Image(string path)
        {
            string base64 = "";
            // An empty path skips reading and falls through to return an empty string.
            if (path.Length > 0)
            {
                FileInfo fileInfo = new FileInfo(path);
                if (fileInfo.Exists)
                {
                    FileStream mFileStream = null;
                    try
                    {
                        mFileStream = new FileStream(path, FileMode.Open);
                        byte[] imgPara = new byte[fileInfo.Length];
                        mFileStream.Read(imgPara, 0, (int)fileInfo.Length);
                        // A zero-length file leaves base64 empty, so no prefix is added below.
                        if (imgPara.Length > 0)
                            base64 = Convert.ToBase64String(imgPara);
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.AddErrorLog(ex, "GetBase64Image-FormatException 图片转换Base64异常");
                    }
                    finally
                    {
                        if (mFileStream != null)
                        {
                            // Runs whether or not the read failed, so the file handle is released
                            // in both cases.
                            mFileStream.Close(); 
                        }
                    }
                }
            }
            var isNotNull = !string.IsNullOrEmpty(base64);
            if (isNotNull)
            {
                // The label is always jpg whatever the file's real format; this is the prefix that
                // SaveBase64Image and GetImageFromBase64 strip off.
                base64 = ("data:image/jpg;base64," + @base64);
            }
            return base64;

        }


        /// <summary>
        /// 参照缩略图
        /// </summary>
        /// <param name="imgsource"></param>
        /// <param name="tofilepath"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MakeThumbnail(Image imgsource, string tofilepath)
        {
            ImageFormat thisFormat = imgsource.RawFormat;
            int startX = 0;
            int startY = 0;
            int sourceWidth = imgsource.Width;
            int sourceHeight = imgsource.Height;
            int newWidth = sourceWidth;
            int newHeight = sourceHeight;

            // Width is capped first, then height. For 1000x800, width becomes 500 and height
            // 500/1000*800 = 400, which passes the second check. For 600x1200, the first step
            // gives 500x1000, then height becomes 500 and width 500/1200*600 = 250. Images within
            // 500x500 keep their size.
            if (sourceWidth > 500)
            {
                newWidth = 500;
                newHeight = (int)((double)newWidth / imgsource.Width * imgsource.Height);
            }
            if (newHeight > 500)
            {
                newHeight = 500;
                newWidth = (int)((double)newHeight / imgsource.Height * imgsource.Width);
            }

            Image destImage = new Bitmap(newWidth, newHeight);
            Graphics g = Graphics.FromImage(destImage);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            // The transparent clear matters for formats with an alpha channel, where undrawn
            // pixels would otherwise keep the bitmap's initial content.
            g.Clear(Color.Transparent);
            try
            {
                g.DrawImage(imgsource, new Rectangle(0, 0, newWidth, newHeight), new Rectangle(startX, startY, sourceWidth, sourceHeight), GraphicsUnit.Pixel);
                // The thumbnail keeps the source's raw format, so a JPEG source is saved as JPEG.
                destImage.Save(tofilepath, thisFormat);
            }
            catch (System.Exception e)
            {
                // The fallback receives the same source image and disposes it. Any exception it
                // throws leaves this method after the finally block below has run.
                MakeThumbnail2(imgsource, tofilepath);
            }
            finally
            {
                // Disposing here means the caller must not use the image after the call.
                imgsource.Dispose();
                destImage.Dispose();
                g.Dispose();
            }
        }


        /// <summary>
        /// 参照缩略图
        /// </summary>
        /// <param name="imgsource"></param>
        /// <param name="tofilepath"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MakeThumbnail2(Image imgsource, string tofilepath)
        {
            ImageFormat thisFormat = imgsource.RawFormat;
            Image thumbnailImage = null;
            // This callback never asks for an abort; GetThumbnailImage requires a delegate.
            Image.GetThumbnailImageAbort callb = new Image.GetThumbnailImageAbort(() => false);
            try
            {
                int startX = 0;
                int startY = 0;
                int sourceWidth = imgsource.Width;
                int sourceHeight = imgsource.Height;
                int destWidth = imgsource.Width;
                int destHeight = imgsource.Height;

                // Same sizing rules as MakeThumbnail: width is capped at 500 first, then height.
                if (destWidth > 500)
                {
                    destWidth = 500;
                    destHeight = (int)(((double)destWidth) / imgsource.Width * imgsource.Height);
                }
                if (destHeight > 500)
                {
                    destHeight = 500;
                    destWidth = (int)(((double)destHeight) / imgsource.Height * imgsource.Width);
                }

                // size -- this is the max size of the generated image;
                thumbnailImage = imgsource.GetThumbnailImage(destWidth, destHeight, callb, IntPtr.Zero);
                thumbnailImage.Save(tofilepath);
                thumbnailImage.Dispose();
            }
            catch (System.Exception e)
            {
                // Unlike the Base64 methods, failures here go back to the caller instead of being
                // logged.
                throw e;
            }
            finally
            {
                imgsource.Dispose();
                // thumbnailImage stays null if the failure happened before GetThumbnailImage
                // returned.
                thumbnailImage?.Dispose();
            }
        }
    }
}
