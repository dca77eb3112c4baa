/*
 * Converts images among base64 text, image files and in-memory images, and writes size-capped
 * copies of images. The base64 readers accept plain base64 or a data URI, and GetBase64Image
 * produces a data URI those readers can decode again. Failures in the conversion methods are
 * logged through ErrorLog rather than thrown, so callers see only a missing file, null or an empty
 * string. MakeThumbnail takes ownership of the source image and disposes it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Web;
using System.IO;

namespace ObdaRa.Code
{
    /// <summary>
    /// 图片处理工具类
    /// </summary>
    public class ImageUtil
    {
        /// <summary>
        /// 将Base64字符串保存为图片文件
        /// </summary>
        public static void SaveBase64Image(string path, string base64img)
        {
            // Null or empty input writes nothing and logs nothing.
            if (string.IsNullOrEmpty(base64img))
                return;

            try
            {
                // Without a comma, IndexOf returns -1, so decoding starts at position 0 and takes
                // the whole text; NUL characters at either end are stripped first.
                base64img = base64img.Substring(base64img.IndexOf(',') + 1).Trim('\0');
                byte[] data = Convert.FromBase64String(base64img);
                using (MemoryStream ms = new MemoryStream(data))
                {
                    Bitmap bmp = new Bitmap(ms);
                    bmp.Save(path);
                    ms.Close();
                }
            }
            catch (Exception ex)
            {
                // Bad base64, unreadable image data and a failed save all end here, with nothing
                // thrown to the caller.
                ErrorLog.AddErrorLog(ex, "将文本转成base64出错");
            }
        }

        /// <summary>
        /// 根据Base64字符串获取图片文件
        /// </summary>
        public static Image GetImageFromBase64(string base64img)
        {
            if (string.IsNullOrEmpty(base64img))
            {
                return null;
            }
            else
            {
                try
                {
                    base64img = base64img.Substring(base64img.IndexOf(',') + 1).Trim('\0');
                    byte[] data = Convert.FromBase64String(base64img);
                    using (MemoryStream ms = new MemoryStream(data))
                    {
                        Image bmp = Image.FromStream(ms);
                        return bmp;
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "将文本转成base64出错");
                    // A decoding failure gives the same null result as empty input.
                    return null;
                }
            }
        }

        /// <summary>
        /// 图片转化成base64
        /// </summary>
        /// <param name="path">图片路径</param>
        public static string GetBase64Image(string path)
        {
            string str = "";
            // The result stays empty when the file is missing, empty or unreadable.
            if (path.Length > 0)
            {
                var fi = new FileInfo(path);
                if (fi.Exists)
                {
                    FileStream st = null;
                    try
                    {
                        st = new FileStream(path, FileMode.Open);
                        byte[] arregs = new byte[fi.Length];
                        // The whole file is read with one Read call, sized to the length FileInfo
                        // reported.
                        st.Read(arregs, 0, (int)fi.Length);
                        if (arregs.Length != 0)
                        {
                            str = Convert.ToBase64String(arregs);
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLog.AddErrorLog(ex, "根据图片生成base64失败");
                    }
                    finally
                    {
                        if (st != null)
                        {
                            st.Close();
                        }
                    }
                }
            }
            if (string.IsNullOrEmpty(str))
            {
                return str;
            }
            else
            {
                // The image subtype is the path's last three characters, e.g. "logo.png" gives
                // "data:image/png;base64,...".
                return $"data:image/{path.Substring(path.Length-3)};base64,{str}";
            }
            
        }

        /// <summary>
        /// 获取等比缩放大图片
        /// </summary>
        /// <param name="imgsource">原始图像</param>
        /// <param name="tofilepath">要保存的文件路径</param>
        public static void MakeThumbnail(Image imgsource, string tofilepath)
        {
            // Neither side of the output may exceed this many pixels, and smaller images keep
            // their size.
            const int maxlength = 500;

            ImageFormat imgtype = imgsource.RawFormat;
            System.Drawing.Image Thumbnail = null;
            int x, y, width, height;
            x = y = 0;
            width = imgsource.Width;
            height = imgsource.Height;
            int targetImgWidth = imgsource.Width;
            int targetImgHeight = imgsource.Height;

            //如果宽度大于500，那么就长宽按比例缩小！
            if (targetImgWidth > maxlength)
            {
                targetImgWidth = maxlength;
                // Width is capped first and height is scaled by the same ratio, e.g. 1000x600
                // becomes 500x300.
                targetImgHeight = (int)(((double)targetImgWidth / (double)imgsource.Width) * imgsource.Height);
            }
            //如果高度仍大于500，那么按高度再等比缩小
            if (targetImgHeight > maxlength)
            {
                targetImgHeight = maxlength;
                // If height is still too large, it is capped and width is recomputed from the
                // original ratio, e.g. 1200x2000 becomes 500x833, then 300x500.
                targetImgWidth = (int)(((double)targetImgHeight / (double)imgsource.Height) * imgsource.Width);
            }

            //新建一个画板
            Thumbnail = new Bitmap(targetImgWidth, targetImgHeight);
            Graphics g = Graphics.FromImage(Thumbnail);
            {
                //设置高质量插值法
                g.InterpolationMode = InterpolationMode.High;
                //设置高质量,低速度呈现平滑程度
                g.SmoothingMode = SmoothingMode.HighQuality;
                //清空画布并以透明背景色填充
                g.Clear(Color.Transparent);
                g.DrawImage(
                    imgsource,
                    new Rectangle(0, 0, targetImgWidth, targetImgHeight),
                    new Rectangle(x, y, width, height),
                    GraphicsUnit.Pixel
                );
                try
                {
                    // The output is saved in the source image's format, not in a format taken from
                    // the file name.
                    Thumbnail.Save(tofilepath, imgtype);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // The source image is disposed even when saving fails, so callers must not use
                    // it afterwards.
                    imgsource.Dispose();
                    Thumbnail.Dispose();
                    g.Dispose();
                }
            }

        }

    }
}
