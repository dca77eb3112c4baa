/*
 * Builds per-site folder paths under SystemPara.LocalDataPath for images, voice recordings and
 * cross-site images. The image and voice getters create their folder on demand before returning
 * it, so callers can write straight into the result. The cross-site getter only composes a path
 * and never touches the disk.
 */
using System;
using System.IO;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    public  class SwtLRDataPathHelper
    {
        /// <summary>
        /// 获取主程序临时图片文件夹
        /// </summary>
        /// <param name="siteid"></param>
        /// <returns></returns>
        public static String GetTempImagePath(String siteid)
        {
            // The site id is appended after a backslash-prefixed subfolder, so the result is
            // LocalDataPath followed by \Images\ and the id.
            String Path = string.Format(SystemPara.LocalDataPath + @"\Images\{0}", siteid);
            // Directory.CreateDirectory also creates any missing parent folders, so a fresh data
            // root works too.
            if (!Directory.Exists(Path))
            {
                Directory.CreateDirectory(Path); 
            }
            return Path;
        }
        /// <summary>
        /// 获取主程序临时录音文件夹
        /// </summary>
        /// <param name="siteid"></param>
        /// <returns></returns>
        public static String GetTempVoicePath(String siteid)
        {
            String Path = string.Format(SystemPara.LocalDataPath + @"\Temp\{0}", siteid);
            if (!Directory.Exists(Path))
            {
                Directory.CreateDirectory(Path); 
            }
            return Path;
        }

        /// <summary>
        /// 跨站点获取文件夹
        /// </summary>
        /// <param name="siteid"></param>
        /// <returns></returns>
        public static String GetCrossSitePath(String siteid) {
            // The site id appears twice: once appended directly to LocalDataPath with no separator
            // added, and again inside the nested subfolder.
            return SystemPara.LocalDataPath + siteid + @"\sTaStEtEMp\" + siteid + @"\Images";
        }
    }
}
