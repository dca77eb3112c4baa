/*
 * Static file helpers for uploads, text files, copying, folder creation and deletion, media
 * conversion and MD5 naming, shared by web and desktop code. Several methods take a lock object
 * from LockUtils keyed by a path string and hold it through Monitor while they work. Calls on the
 * same key are serialised, but the key differs by method: SavePostFile uses the directory,
 * WriteFile the file, and the copy methods the destination. Every method that writes, copies,
 * deletes or converts catches its exceptions, logs them through Loger and reports failure through
 * its return value or not at all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ZenteTo.Common
{
    /// <summary>
    /// 文件操作类
    /// </summary>
    public class FileUtility
    {
        /// <summary>
        ///  保存文件
        /// </summary>
        /// <param name="sSaveDirPath"></param>
        /// <param name="pFile"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string SavePostFile(string sSaveDirPath, HttpPostedFile pFile, string sFileExtName)
        {
            // Stores an upload under a name made from the MD5 of its content, so identical uploads
            // share one file. sSaveDirPath is joined by plain concatenation, so it must end with a
            // separator. sFileExtName is given without a dot. The returned name has neither folder
            // nor extension, e.g. "UpLoadFiles/" followed by 32 hex digits. On any exception it
            // returns the marker string "SavePostFileFailed" instead.
            object sLock = null;

            // 保存文件锁定指定的目录
            bool lockTaken = false;
            sLock = LockUtils.GetLockObject(sSaveDirPath, 60);

            try
            {
                // Enter sits inside the try with lockTaken, so the finally block exits the monitor
                // only if it was actually entered.
                Monitor.Enter(sLock, ref lockTaken);

                // Hashing reads the upload stream from its current position to its end.
                string md5Hash = GetStreamMd5Hash(pFile.InputStream);
                // GetStreamMd5Hash returns null when hashing throws. A timestamp-plus-GUID name is
                // then used so the file can still be saved under a unique name.
                if (string.IsNullOrEmpty(md5Hash))
                {
                    md5Hash = string.Format("{0}{1}", DateTime.Now.ToString("yyyyMMddHHmmssfff"), Guid.NewGuid());
                    // Only this branch makes sure the folder exists. The hash branch below expects
                    // it to be there already.
                    DirectoryCreate(sSaveDirPath, 1);
                    sSaveDirPath += (md5Hash + "." + sFileExtName);
                    pFile.SaveAs(sSaveDirPath);
                }
                else if (!FileExists(sSaveDirPath + md5Hash + "." + sFileExtName))
                {
                    sSaveDirPath += (md5Hash + "." + sFileExtName);
                    pFile.SaveAs(sSaveDirPath);
                }

                return "UpLoadFiles/" + md5Hash;
            }
            catch (Exception ex)
            {
                Loger.ErrLog(ex, "FileUtils.SavePostFile:", "");
                return "SavePostFileFailed";
            }
            finally
            {
                if (lockTaken) Monitor.Exit(sLock);
            }
        }

        /// <summary>
        /// 读取文件所有行内容
        /// </summary>
        /// <param name="sPhysicsPath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string[] ReadFileLines(string sPhysicsPath)
        {
            // Returns every line of the file, or an empty array when the file is missing or
            // reading fails.
            object sLock = null;

            // 锁定指定的文件路径
            bool lockTaken = false;
            string[] result;
            sLock = LockUtils.GetLockObject(sPhysicsPath, 60);

            try
            {
                Monitor.Enter(sLock, ref lockTaken);

                if (File.Exists(sPhysicsPath))
                {
                    result = File.ReadAllLines(sPhysicsPath);
                    return result;
                }
            }
            catch (Exception ex)
            {
                // The error is logged and execution falls through to the empty-array return below.
                Loger.ErrLog(ex, "FileUtils.ReadFileLines:" + sPhysicsPath, "");
            }
            finally
            {
                if (lockTaken) Monitor.Exit(sLock);
            }

            result = new string[0] { };
            return result;
        }

        /// <summary>
        /// 文本内容写入文本文件
        /// </summary>
        /// <param name="sInput"></param>
        /// <param name="sPhysicsPath"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteFile(string sInput, string sPhysicsPath)
        {
            // Appends rather than overwrites, and creates the containing folder first. The text
            // goes out exactly as given, so any line break must already be in sInput.
            object sLock = null;

            // 锁定指定的文件路径
            bool lockTaken = false;
            sLock = LockUtils.GetLockObject(sPhysicsPath, 60);

            try
            {
                Monitor.Enter(sLock, ref lockTaken);

                // The folder comes from GetFileDirectory, which judges "is this a file" by the
                // presence of an extension.
                string sDirectory = GetFileDirectory(sPhysicsPath);
                if (!Directory.Exists(sDirectory))
                {
                    Directory.CreateDirectory(sDirectory);
                }
                File.AppendAllText(sPhysicsPath, sInput);
            }
            catch (Exception ex)
            {
                Loger.ErrLog(ex, "FileUtils.WriteFile:", "");
            }
            finally
            {
                if (lockTaken) Monitor.Exit(sLock);
            }
        }

        /// <summary>
        /// 获取路径所指文件的目录的路径
        /// </summary>
        /// <param name="sPhysicsPath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFileDirectory(string sPhysicsPath)
        {
            // A null path throws here at Trim. Only blank strings return empty.
            if (string.IsNullOrEmpty(sPhysicsPath.Trim()))
            {
                return string.Empty;
            }

            // A path without an extension is taken to be a directory already and comes back
            // unchanged, e.g. "C:\\a\\b" gives "C:\\a\\b".
            if (string.IsNullOrEmpty(GetFileExtension(sPhysicsPath)))
            {
                return sPhysicsPath;
            }

            // Keeps the trailing separator. Example: "C:\\a\\b.txt" gives "C:\\a\\"; a path built with
            // Path.Combine under Mono uses "/", which is recognised too (else the log writer that calls this
            // failed, logged its failure through itself and never returned).
            return sPhysicsPath.Substring(0, sPhysicsPath.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        }

        /// <summary>
        /// 获取文件后缀名(响应方法名)
        /// </summary>
        /// <param name="sPhysicsPath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFileExtension(string sPhysicsPath)
        {
            // Path.GetExtension returns the extension with its dot, e.g. "C:\\a\\b.txt" gives
            // ".txt".
            string sExtension;
            if (string.IsNullOrEmpty(sPhysicsPath))
            {
                sExtension = string.Empty;
            }
            else if (sPhysicsPath.IndexOf('.') == -1)
            {
                sExtension = string.Empty;
            }
            else
            {
                sExtension = Path.GetExtension(sPhysicsPath);
            }
            return sExtension;
        }

        /// <summary>
        /// 判断文件路径是否存在
        /// </summary>
        /// <param name="PhysicsPath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool FileExists(string PhysicsPath)
        {
            bool returnValue;
            // Null or empty paths give false without touching the file system. The same holds in
            // DirectoryExists.
            returnValue = string.IsNullOrEmpty(PhysicsPath) ? false : File.Exists(PhysicsPath);
            return returnValue;
        }

        /// <summary>
        /// 判断文件夹路径是否存在
        /// </summary>
        /// <param name="PhysicsPath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DirectoryExists(string PhysicsPath)
        {
            bool returnValue;
            returnValue = string.IsNullOrEmpty(PhysicsPath) ? false : Directory.Exists(PhysicsPath);
            return returnValue;
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="filepath"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FileDelete(string filepath)
        {
            // Deletes without taking a path lock. A missing file is a silent no-op, and errors are
            // only logged.
            try
            {
                if (FileExists(filepath))
                {
                    File.Delete(filepath);
                }
            }
            catch (Exception ex)
            {
                Loger.ErrLog(ex, "FileUtils.FileDelete 删除文件出错:FilePath:" + filepath, "");
            }
        }

        /// <summary>
        /// 获取文件夹路径下所有文件夹
        /// </summary>
        /// <param name="pathFolder"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetFolders(string pathFolder)
        {
            // Returns the names, not full paths, of the direct subfolders that contain a
            // "TaskStatus.txt" file. If pathFolder does not exist, the list is empty.
            List<string> resultList = new List<string>();
            if (!DirectoryExists(pathFolder))
            {
                return resultList;//文件夹路径不存在
            }

            var folderInfo = Directory.GetDirectories(pathFolder);
            if (folderInfo.Length != 0)
            {
                //获取文件夹名
                foreach (var fileFolder in folderInfo)
                {
                    //文件路径
                    var filepath = Path.Combine(fileFolder, "TaskStatus.txt");
                    //如果文件路径存在则此文件夹为我们需要的
                    if (FileExists(filepath))
                    {
                        // The name is the part after the last backslash, e.g. "D:\\tasks\\job1"
                        // gives "job1".
                        var folders = fileFolder.Split('\\');
                        //获取文件夹名称
                        var foldername = folders[folders.Length - 1];
                        if (!string.IsNullOrEmpty(foldername))
                        {
                            resultList.Add(foldername);
                        }
                    }
                }
            }
            return resultList;
        }

        /// <summary>
        /// 文件复制
        /// </summary>
        /// <param name="FromPhysicsPath"></param>
        /// <param name="NewPath"></param>
        /// <param name="cover"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool FileCopy(string FromPhysicsPath, string NewPath, bool cover = false)
        {
            // Locks on the destination path. The result is true when the destination exists
            // afterwards. That includes the case where it already existed and cover is false, in
            // which case nothing is copied.
            object sLock = null;

            // 复制文件锁定目标文件路径
            bool lockTaken = false;
            sLock = LockUtils.GetLockObject(NewPath, 60);

            try
            {
                Monitor.Enter(sLock, ref lockTaken);

                // Empty source or destination gives false, leaving the finally block to release
                // the lock.
                if (string.IsNullOrEmpty(FromPhysicsPath) || string.IsNullOrEmpty(NewPath))
                    return false;

                // With cover set, an existing destination is deleted first because File.Copy is
                // called without its overwrite flag.
                if (FileExists(NewPath) && cover)
                {
                    File.Delete(NewPath);
                }
                else if (FileExists(NewPath))
                {
                    return true;
                }

                // A missing parent folder is created in mode 1, meaning an existing folder is
                // reused.
                string outpath = Path.GetDirectoryName(NewPath);
                if (!DirectoryExists(outpath))
                {
                    DirectoryCreate(outpath, 1);
                }
                File.Copy(FromPhysicsPath, NewPath);
                return true;
            }
            catch (Exception ex)
            {
                Loger.ErrLog(ex, "FileUtils.FileCopy报错:", "");
                return false;
            }
            finally
            {
                if (lockTaken) Monitor.Exit(sLock);
            }
        }

        /// <summary>
        /// 文件复制
        /// </summary>
        /// <param name="FromPhysicsPath"></param>
        /// <param name="NewPath"></param>
        /// <param name="cover"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool FileCopyWithFileAttributes(string FromPhysicsPath, string NewPath, System.IO.FileAttributes fileAttributes, bool cover = false)
        {
            // Works like FileCopy, but also applies fileAttributes to the copied file and, when
            // the parent folder has to be created, to that folder too. As in FileCopy, a kept
            // existing destination returns true and gets no new attributes.
            object sLock = null;

            // 复制文件锁定目标文件路径
            bool lockTaken = false;
            sLock = LockUtils.GetLockObject(NewPath, 60);

            try
            {
                Monitor.Enter(sLock, ref lockTaken);

                if (string.IsNullOrEmpty(FromPhysicsPath) || string.IsNullOrEmpty(NewPath))
                    return false;

                if (FileExists(NewPath) && cover)
                {
                    File.Delete(NewPath);
                }
                else if (FileExists(NewPath))
                {
                    return true;
                }

                string outpath = Path.GetDirectoryName(NewPath);
                if (!DirectoryExists(outpath))
                {
                    DirectoryCreateWithSetAttributes(outpath, fileAttributes, 1);
                }
                File.Copy(FromPhysicsPath, NewPath);
                // Attributes are set after the copy, so the copy carries the source's attributes
                // only until this line runs.
                File.SetAttributes(NewPath, fileAttributes);
                return true;
            }
            catch (Exception ex)
            {
                Loger.ErrLog(ex, "FileUtils.FileCopyWithFileAttributes报错:", "");
                return false;
            }
            finally
            {
                if (lockTaken) Monitor.Exit(sLock);
            }
        }

        /// <summary>
        /// 复制文件夹
        /// </summary>
        /// <param name="sourceDirName">源文件夹</param>
        /// <param name="destDirName">目标文件夹</param>
        /// <param name="cover">cover</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CopyDirectory(string sourceDirName, string destDirName, bool cover = false)
        {
            // Recursively copies a folder tree. A missing destination folder takes the source
            // folder's attributes.
            try
            {
                if (!DirectoryExists(destDirName))
                {
                    DirectoryCreateWithSetAttributes(destDirName, File.GetAttributes(sourceDirName), 1);
                }

                // Appends a separator so file and folder names can be concatenated directly, e.g.
                // "D:\\out" becomes "D:\\out\\".
                if (destDirName[destDirName.Length - 1] != Path.DirectorySeparatorChar)
                    destDirName = destDirName + Path.DirectorySeparatorChar;
                var files = Directory.GetFiles(sourceDirName);
                var folders = Directory.GetDirectories(sourceDirName);
                foreach (string file in files)
                {
                    string to = destDirName + Path.GetFileName(file);
                    // Every file overwrites any existing copy and is reset to
                    // FileAttributes.Normal through FileCopyWithFileAttributes, which takes its
                    // own lock per destination file.
                    FileCopyWithFileAttributes(file, to, FileAttributes.Normal, true);
                }
                foreach (string folder in folders)
                {
                    // Each subfolder recurses with its own try/catch. A failure inside one subtree
                    // is logged there, and the remaining siblings are still copied.
                    CopyDirectory(folder, destDirName + Path.GetFileName(folder));
                }
            }
            catch (Exception ex)
            {
                // An exception at this level stops the rest of this level's files and subfolders.
                Loger.ErrLog(ex, "FileUtils.CopyDirectory报错:", "");
            }
        }

        /// <summary>
        /// 另存
        /// </summary>
        /// <param name="hpf"></param>
        /// <param name="savepath"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveAS(HttpPostedFile hpf, string savepath)
        {
            // Takes no lock, unlike SavePostFile.
            try
            {
                // savepath needs an extension: without one, GetFileDirectory returns it unchanged,
                // and DirectoryCreate would make a folder under that very name.
                string sDirectory = GetFileDirectory(savepath);
                DirectoryCreate(sDirectory, 1);
                hpf.SaveAs(savepath);
            }
            catch (Exception ex)
            {
                Loger.ErrLog(ex, "FileUtils.SaveAS:", "");
            }
        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="PhysicsPath"></param>
        /// <param name="ExistProceMethods">文件夹存在处理方式1.直接使用原文件夹,2.原文件夹改名备份后创建新文件夹,3.删除原文件夹后重新创建</param>
        /// <returns>返回是否成功</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DirectoryCreate(string PhysicsPath, int ExistProceMethods = 1)
        {
            // Returns true when the folder exists afterwards. Mode 1 reuses an existing folder.
            // Mode 2 renames it to a backup and creates a fresh one. Mode 3 deletes it with all
            // contents and recreates it. Any other mode leaves an existing folder as it is and
            // still returns true.
            bool flag = false;
            object sLock = null;
            bool lockTaken = false;
            // Returns before taking a lock, since an empty path has no lock key.
            if (string.IsNullOrEmpty(PhysicsPath))
            {
                return false;
            }
            sLock = LockUtils.GetLockObject(PhysicsPath, 60);
            try
            {
                Monitor.Enter(sLock, ref lockTaken);

                //检查物理路径是否存在
                bool blExists = DirectoryExists(PhysicsPath);

                //不存在，创建新文件夹
                if (!blExists)
                {
                    Directory.CreateDirectory(PhysicsPath);
                    return true;
                }

                //若存在，执行处理
                //直接使用原文件夹
                bool isCreateNew = ExistProceMethods == 1;
                if (isCreateNew)
                {
                    return true;
                }

                //原文件夹改名为简单备份文件夹后创建新文件夹
                bool isMoveTo = ExistProceMethods == 2;
                if (isMoveTo)
                {
                    // Trailing backslashes are trimmed so the backup becomes a sibling. For
                    // example, "C:\\data\\" is moved to "C:\\data_" followed by a timestamp, not a
                    // path inside the folder. A second mode-2 call with the same timestamp finds
                    // the backup name taken, and the exception makes the method return false.
                    Directory.Move(PhysicsPath.TrimEnd('\\'), PhysicsPath.TrimEnd('\\') + "_" + DateTime.Now.ToString("yyyyMMddhhmmss"));
                    Directory.CreateDirectory(PhysicsPath);
                    return true;
                }

                //删除原文件夹后重新创建
                bool isOverWrite = ExistProceMethods == 3;
                if (isOverWrite)
                {
                    // The recursive delete removes every file and subfolder before the empty
                    // folder is recreated.
                    Directory.Delete(PhysicsPath, true);
                    Directory.CreateDirectory(PhysicsPath);
                }

                flag = true;
                return flag;
            }
            catch (Exception ex)
            {
                // Failures in any mode end up here. flag stays false and is returned after the
                // lock is released.
                Loger.ErrLog(ex, "FileUtils.DirectoryCreate:", "");
                flag = false;
            }
            finally
            {
                if (lockTaken) Monitor.Exit(sLock);
            }

            return flag;
        }


        /// <summary>
        /// 创建文件夹并设置文件夹属性
        /// </summary>
        /// <param name="PhysicsPath"></param>
        /// <param name="ExistProceMethods">文件夹存在处理方式1.直接使用原文件夹,2.原文件夹改名备份后创建新文件夹,3.删除原文件夹后重新创建</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DirectoryCreateWithSetAttributes(string PhysicsPath, System.IO.FileAttributes fileAttributes, int ExistProceMethods = 1)
        {
            // Same modes and return rules as DirectoryCreate, with fileAttributes applied to every
            // folder it creates. In mode 1 an existing folder keeps its current attributes.
            bool flag = false;
            object sLock = null;
            bool lockTaken = false;

            if (!string.IsNullOrEmpty(PhysicsPath))
            {
                sLock = LockUtils.GetLockObject(PhysicsPath, 60);
            }
            else
            {
                return false;
            }

            try
            {
                Monitor.Enter(sLock, ref lockTaken);

                //检查物理路径是否存在
                var blExists = DirectoryExists(PhysicsPath);

                //不存在，创建新文件夹
                if (!blExists)
                {
                    Directory.CreateDirectory(PhysicsPath);
                    File.SetAttributes(PhysicsPath, fileAttributes);
                    return true;
                }

                //若存在，执行处理
                //直接使用原文件夹
                var isCreateNew = ExistProceMethods == 1;
                if (isCreateNew)
                {
                    return true;
                }

                //原文件夹改名为简单备份文件夹后创建新文件夹
                var isMoveTo = ExistProceMethods == 2;
                if (isMoveTo)
                {
                    Directory.Move(PhysicsPath.TrimEnd('\\'), PhysicsPath.TrimEnd('\\') + "_" + DateTime.Now.ToString("yyyyMMddhhmmss"));
                    Directory.CreateDirectory(PhysicsPath);
                    File.SetAttributes(PhysicsPath, fileAttributes);
                    return true;
                }

                //删除原文件夹后重新创建
                var isOverWrite = ExistProceMethods == 3;
                if (isOverWrite)
                {
                    Directory.Delete(PhysicsPath, true);
                    Directory.CreateDirectory(PhysicsPath);
                    File.SetAttributes(PhysicsPath, fileAttributes);
                }

                flag = true;
                return flag;
            }
            catch (Exception ex)
            {
                Loger.ErrLog(ex, "FileUtils.DirectoryCreateWithSetAttributes:", "");
                flag = false;
            }
            finally
            {
                if (lockTaken) Monitor.Exit(sLock);
            }

            return flag;
        }

        /// <summary>
        /// 删除目录
        /// </summary>
        /// <param name="PhysicsPath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DirectoryDelete(string PhysicsPath)
        {
            object sLock = null;
            bool lockTaken = false;

            // Locks on the path even when it is null or empty.
            sLock = LockUtils.GetLockObject(PhysicsPath, 60);

            try
            {
                Monitor.Enter(sLock, ref lockTaken);
                //检查物理路径是否存在
                var blExists = DirectoryExists(PhysicsPath);
                // A missing folder counts as success, so true means the folder is gone. false
                // means deletion threw.
                if (blExists)
                {
                    Directory.Delete(PhysicsPath, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                Loger.ErrLog(ex, "FileUtils.DirectoryCreate:", "");
                return false;
            }
            finally
            {
                if (lockTaken) Monitor.Exit(sLock);
            }
        }

        /// <summary>
        /// 调用 ffmpeg 格式转换
        /// </summary>
        /// <param name="FromName">路径和名字（不包含拓展名）</param>
        /// <param name="exname">要转换的拓展名称</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ConvertFileFormat(string FromName, string exname)
        {
            // Converts a media file with the ffmpeg executable from the application's startup
            // folder and returns the output path. An existing output is returned as is, without
            // running ffmpeg again.
            try
            {
                // ChangeExtension replaces any existing extension, e.g. "D:\\v\\clip.amr" with
                // "mp3" gives "D:\\v\\clip.mp3". A FromName without an extension just gains one.
                string toname = Path.ChangeExtension(FromName, "." + exname);
                if (File.Exists(toname))
                {
                    return toname;
                }

                Process ffmpeg = new Process();
                ffmpeg.StartInfo.FileName = Application.StartupPath + @"/ffmpeg/ffmpeg.exe";
                // Both paths are quoted so names with spaces reach ffmpeg as single arguments.
                ffmpeg.StartInfo.Arguments = " -i \"" + FromName + "\" \"" + toname + "\"";
                ffmpeg.StartInfo.UseShellExecute = false;
                ffmpeg.StartInfo.RedirectStandardError = true;
                ffmpeg.StartInfo.CreateNoWindow = false;
                ffmpeg.Start();
                // Standard error is redirected and read asynchronously so ffmpeg cannot block on a
                // full pipe. No ErrorDataReceived handler is attached, so those lines are
                // discarded.
                ffmpeg.BeginErrorReadLine();
                // Blocks the calling thread until ffmpeg exits.
                ffmpeg.WaitForExit();
                ffmpeg.Close();
                ffmpeg.Dispose();

                // The exit code is not read, so toname comes back whether or not ffmpeg produced
                // the file.
                return toname;
            }
            catch (Exception ex)
            {
                // If the process cannot start or any step throws, the input path is returned
                // unchanged and the error is logged.
                Loger.ErrLog(ex, FromName + "_" + exname, "");
                return FromName;
            }
        }

        /// <summary>
        /// 获取流的MD5哈希值
        /// </summary>
        /// <param name="sr"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetStreamMd5Hash(Stream sr)
        {
            // Hashes the stream from its current position and leaves it at its end. MD5 gives 16
            // bytes, which become 32 lowercase hex characters.
            try
            {
                MD5 md5 = new MD5CryptoServiceProvider();
                var md5Data = md5.ComputeHash(sr);

                StringBuilder Md5ResultBuilder = new StringBuilder();
                for (int i = 0; i < md5Data.Length; i++)
                {
                    // The "x2" format keeps leading zeros, so byte 0x0A becomes "0a" and the
                    // length is always 32.
                    Md5ResultBuilder.Append(md5Data[i].ToString("x2"));
                }
                return Md5ResultBuilder.ToString();
            }
            catch (Exception ex)
            {
                Loger.ErrLog(ex, "", "");
                // null signals failure, and SavePostFile switches to a timestamp-plus-GUID name
                // when it sees it.
                return null;
            }
        }
    }
}
