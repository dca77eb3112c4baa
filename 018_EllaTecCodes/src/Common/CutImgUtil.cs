/*
 * Launches an external executable found under the application's startup folder, passing it the
 * URL-encoded local data path, and blocks until that process exits. If the expected image file
 * then exists in the local data path, it is read as Base64 and also copied to the Windows
 * clipboard. The outcome is returned as a JObject with a success flag, a message and the Base64
 * text. Errors are logged and turned into a message rather than thrown.
 */
using System;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Pool;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 进行图片截取
    /// </summary>
    public class CutImgUtil
    {

        /// <summary>
        /// 执行截图方法
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Newtonsoft.Json.Linq.JObject GetCutImgFile()
        {
            // result stays false unless the image file is found after the tool exits, so a missing
            // tool, a tool that writes no file, and an exception all report false.
            bool result = false;
            var resultJO = new JObject();
            string msg = "";
            string imgBase64 = "";
            try
            {
                string imgToolPath = Application.StartupPath + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(498382);
                // When the tool is missing, no process is started, so imgBase64 stays empty.
                if (!File.Exists(imgToolPath))
                {
                    msg = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(498434);
                }
                else
                {
                    Process exep = new Process();
                    exep.StartInfo.FileName = imgToolPath;
                    // URL-encoding turns spaces and other special characters in the data path into
                    // escapes, so the path is passed as one token.
                    exep.StartInfo.Arguments = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(498454) + HttpUtility.UrlEncode(SystemPara.LocalDataPath);
                    exep.Start();
                    // Blocks until the tool ends, so the file check below runs only after the tool
                    // has finished writing.
                    exep.WaitForExit();
                    var imgPath = SystemPara.LocalDataPath + gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(498464);
                    // There is no else branch, so if the tool exits without producing the file,
                    // result is false and msg stays empty.
                    var inherit = File.Exists(imgPath);
                    if (inherit)
                    {
                        imgBase64 = ImageUtil.GetBase64Image(imgPath);
                        /* 复制到剪切板*/
                        Image image = Image.FromFile(imgPath);
                        Clipboard.SetImage(image);
                        // The Base64 text was taken before the file was opened here, so disposing
                        // the image does not affect it.
                        image.Dispose();

                        result = true;
                    }

                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(498488));
                msg = gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(498554);
            }
            // All three entries are added in every case, so callers can always read them.
            resultJO.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(9620), result);
            resultJO.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(12008), msg);
            resultJO.Add(gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(19866), imgBase64);
            return resultJO;

        }

    }
}
