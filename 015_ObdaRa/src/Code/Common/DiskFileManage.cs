/*
 * Wraps System.IO and SQLite file creation in static helpers that check, create, read, append,
 * copy and delete files and folders by physical path. Methods that change or read a path mostly
 * take a lock on the object NetLock.GetLockObject returns for that path, so callers handed the
 * same object cannot run those steps at once. Most methods swallow exceptions and report failure
 * as false, an empty result or nothing. The create, write and copy methods first derive the parent
 * folder, create it when missing, then act on the file. CopyDirectory recurses through folders and
 * hands each file to FileCopyWithFileAttributes, which relies on DirectoryCreateWithSetAttributes.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;

namespace ObdaRa.Code.Common
{
    /// <summary>
    /// 磁盘文件管理
    /// </summary>
    public class DiskFileManage
    {
        #region 文件管理类

        /// <summary>
        /// 创建数据库文件（若目录不存在则先创建目录）
        /// </summary>
        /// <param name="sPhysicsPath"></param>
        public static void CreateDBFile(string sPhysicsPath)
        {
            try
            {
                // The existence check runs once before locking, so an existing database skips the
                // lock entirely.
                if (!FileExists(sPhysicsPath))
                {
                    lock (NetLock.GetLockObject(sPhysicsPath, 60))
                    {
                        try
                        {
                            // GetFileDirectory treats a path with an extension as a file and
                            // returns its folder with the trailing separator, so "C:\data\chat.db"
                            // yields "C:\data\".
                            string sPath = GetFileDirectory(sPhysicsPath);

                            if (!DirectoryExists(sPath))
                            {
                                Directory.CreateDirectory(sPath);
                            }

                            // The file is checked again inside the lock because another caller may
                            // have created it between the first check and acquiring the lock;
                            // SQLiteConnection.CreateFile would otherwise replace it.
                            if (DirectoryExists(sPath) && !FileExists(sPhysicsPath))
                            {
                                // SQLiteConnection.CreateFile writes an empty database file; any
                                // failure here or above is silently ignored, so callers must check
                                // FileExists themselves.
                                SQLiteConnection.CreateFile(sPhysicsPath);
                            }
                        }
                        catch { }
                    }
                }
            }
            catch { }
        }


        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="sPhysicsPath"></param>
        /// <returns></returns>
        public static string[] ReadFileLines(string sPhysicsPath)
        {
            string[] arrStr;
            try
            {
                // The lock is keyed by the same path as WriteFile uses, so a read done with the
                // same lock object does not interleave with an append to that file.
                lock (NetLock.GetLockObject(sPhysicsPath, 60))
                {
                    try
                    {
                        bool IsFile = FileExists(sPhysicsPath);//文件存在

                        if (IsFile)
                        {
                            arrStr = File.ReadAllLines(sPhysicsPath);
                            return arrStr;
                        }
                    }
                    catch { }
                }
            }
            catch { }

            // A missing file and any read error both end here, so callers always get a non-null
            // array and cannot tell the two cases apart.
            arrStr = new string[0];
            return arrStr;
        }


        /// <summary>
        /// 写入内容
        /// （内容追加到文件末尾；若文件目录不存在，则会先生成文件目录，再写入内容）
        /// </summary>
        /// <param name="sInput"></param>
        /// <param name="sPhysicsPath"></param>
        public static void WriteFile(string sInput, string sPhysicsPath)
        {
            try
            {
                lock (NetLock.GetLockObject(sPhysicsPath, 60))
                {
                    try
                    {
                        // The parent folder is created first because File.AppendAllText creates a
                        // missing file but not a missing folder.
                        string sDir = GetFileDirectory(sPhysicsPath);//文件目录

                        if (!DirectoryExists(sDir))
                        {
                            Directory.CreateDirectory(sDir);
                        }

                        // AppendAllText adds the text as given, with no newline inserted, so
                        // callers writing lines must include their own line breaks.
                        File.AppendAllText(sPhysicsPath, sInput);
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// 获取路径目录。当参数为空时，返回空；当参数为文件时，返回其所在目录；否则返回参数
        /// </summary>
        /// <returns></returns>
        public static string GetFileDirectory(string sPhysicsPath)
        {
            string sResult;

            try
            {
                // Trim on a null path throws, which the catch turns into returning the null input;
                // a whitespace-only path returns an empty string.
                bool bIsNullOrEmpty = string.IsNullOrEmpty(sPhysicsPath.Trim());//是否为空值

                if (bIsNullOrEmpty)
                {
                    sResult = string.Empty;
                }
                else
                {
                    // File versus folder is decided only by whether GetFileExtension finds an
                    // extension, so "C:\data" is treated as a folder and returned unchanged even
                    // if it names a file.
                    bool b = string.IsNullOrEmpty(GetFileExtension((sPhysicsPath)));//如果为文件夹，则获取文件后缀为空

                    if (!b)
                    {
                        // A path with an extension is cut just after its last separator (a
                        // backslash, or the slash of Path.Combine on Mono), so "C:\data\chat.db"
                        // gives "C:\data\" with the trailing separator kept. A path without one
                        // is taken to be a folder and returned unchanged.
                        sResult = sPhysicsPath.Substring(0, sPhysicsPath.LastIndexOfAny(new[] { '\\', '/' }) + 1);
                    }
                    else
                    {
                        sResult = sPhysicsPath;
                    }
                }
            }
            catch
            {
                sResult = sPhysicsPath;
            }

            return sResult;
        }


        /// <summary>
        /// 获取文件扩展名
        /// </summary>
        public static string GetFileExtension(string sPhysicsPath)
        {
            string sResult;

            try
            {
                // Null and empty input return an empty string rather than reaching
                // Path.GetExtension.
                bool IsNullOrEmpty = string.IsNullOrEmpty(sPhysicsPath);//是否为空值

                if (IsNullOrEmpty)
                {
                    sResult = string.Empty;
                }
                else
                {
                    // The flag is true when the path contains no dot at all, for example
                    // "C:\logs", and then the extension is empty.
                    bool IsExistDot = sPhysicsPath.IndexOf('.') == -1;//是否不存在小黑点


                    if (IsNullOrEmpty || IsExistDot)
                    {
                        sResult = string.Empty;
                    }
                    else
                    {
                        // Path.GetExtension returns the extension with its dot, so "report.txt"
                        // gives ".txt"; a dot only in a folder name, as in "C:\v1.2\log", still
                        // gives an empty string.
                        sResult = Path.GetExtension(sPhysicsPath);
                    }
                }
            }
            catch
            {
                sResult = Path.GetExtension(sPhysicsPath);
            }

            return sResult;
        }


        /// <summary>
        /// 验证文件是否存在
        /// </summary>
        /// <param name="PhysicsPath"></param>
        /// <returns></returns>
        public static bool FileExists(string PhysicsPath)
        {
            bool result;

            try
            {
                // Null or empty paths are reported as missing without touching the file system.
                bool bIsNullOrEmpty = string.IsNullOrEmpty(PhysicsPath);//是否为空值
                if (bIsNullOrEmpty)
                {
                    result = false;
                }
                else
                {
                    // File.Exists is false for a directory and for paths the caller cannot access,
                    // so a folder path reads as not existing.
                    result = File.Exists(PhysicsPath);
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// 验证文件目录是否存在
        /// </summary>
        /// <param name="PhysicsPath"></param>
        /// <returns></returns>
        public static bool DirectoryExists(string PhysicsPath)
        {
            bool result;

            try
            {
                bool bIsNullOrEmpty = string.IsNullOrEmpty(PhysicsPath);//是否为空值
                if (bIsNullOrEmpty)
                {
                    result = false;
                }
                else
                {
                    // Directory.Exists is false when the path names a file, so a file path reads
                    // as not existing here.
                    result = Directory.Exists(PhysicsPath);
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// 文件删除
        /// </summary>
        /// <param name="sPath"></param>
        public static void FileDelete(string sPath)
        {
            try
            {
                // A missing file is not an error; deletion failures are swallowed and the method
                // gives no result.
                bool isExists = FileExists(sPath);//文件存在

                if (isExists)
                {
                    File.Delete(sPath);
                }
            }
            catch { }
        }

        /// <summary>
        /// GetCurrentDirectoryFiles
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static List<string> GetCurrentDirectoryFiles(string dir)
        {
            // Only files directly in the folder are listed, as full paths, in the order
            // DirectoryInfo.GetFiles returns them; a missing folder or any error gives the list
            // built so far.
            List<string> list = new List<string>();
            try
            {
                //验证入参
                if (!DirectoryExists(dir))
                {
                    return list;
                }

                DirectoryInfo directoryInfo = new DirectoryInfo(dir);

                //查询当前目录文件

                FileInfo[] fileInfos = directoryInfo.GetFiles();
                // Each FileInfo.FullName is an absolute path, so the returned entries can be
                // opened without combining them with dir.
                if (fileInfos != null && fileInfos.Length > 0)
                {
                    foreach (var fileInfo in fileInfos)
                    {
                        if (!string.IsNullOrEmpty(fileInfo.FullName))
                        {
                            list.Add(fileInfo.FullName);
                        }
                    }
                }

            }
            catch { }
            return list;
        }

        /// <summary>
        /// GetDirectoryAllFiles
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="list"></param>
        public static void GetDirectoryAllFiles(string dir
            , Dictionary<string, object> list, string containFileName)
        {
            try
            {
                //验证入参
                if (!DirectoryExists(dir))
                {
                    return;
                }

                DirectoryInfo directoryInfo = new DirectoryInfo(dir);

                //查询当前目录文件

                FileInfo[] fileInfos = directoryInfo.GetFiles();
                if (fileInfos != null && fileInfos.Length > 0)
                {
                    foreach (var fileInfo in fileInfos)
                    {
                        bool b = true;
                        // An empty or null filter accepts every file; otherwise the file name, not
                        // the full path, must contain the filter text with case-sensitive
                        // matching, so "log" matches "app_log.txt" but not "LOG.txt".
                        if (!string.IsNullOrEmpty(containFileName))
                        {
                            if (!fileInfo.Name.Contains(containFileName))
                            {
                                b = false;
                            }
                        }

                        if (b)
                        {
                            // The key check stops a duplicate path from making Dictionary.Add
                            // throw, which would abort the rest of the scan at this level.
                            if (!list.ContainsKey(fileInfo.FullName))
                            {
                                list.Add(fileInfo.FullName, null);
                            }
                        }
                    }
                }

                //查询子目录中的文件

                DirectoryInfo[] directoryInfos = directoryInfo.GetDirectories();
                if (directoryInfos != null && directoryInfos.Length > 0)
                {
                    foreach (DirectoryInfo item in directoryInfos)
                    {
                        // Recursion is depth-first; an exception in one folder ends that folder's
                        // scan only, and entries already added stay in the dictionary.
                        GetDirectoryAllFiles(item.FullName, list, containFileName);
                    }
                }

            }
            catch { }
        }


        /// <summary>
        /// GetFolders
        /// </summary>
        /// <param name="pathFolder"></param>
        /// <returns></returns>
        public static List<string> GetFolders(string pathFolder)
        {
            List<string> list = new List<string>();
            try
            {
                if (!DirectoryExists(pathFolder))
                {
                    return list;
                }

                // Directory.GetDirectories returns full paths, which are reduced to their last
                // segment below.
                string[] arr = Directory.GetDirectories(pathFolder);

                if (arr.Length > 0)
                {
                    foreach (string item in arr)
                    {
                        // The name is taken after the last backslash, so "D:\a\b" yields "b".
                        string[] arrOne = (item).Split('\\');
                        string folderName = arrOne[arrOne.Length - 1];

                        if (!string.IsNullOrEmpty(folderName))
                        {
                            list.Add(folderName);
                        }
                    }
                }
            }
            catch { }
            return list;
        }


        /// <summary>
        /// 文件复制
        /// </summary>
        /// <param name="FromPhysicsPath"></param>
        /// <param name="NewPath"></param>
        /// <param name="cover">是否覆盖已有文件</param>
        /// <returns></returns>
        public static bool FileCopy(string FromPhysicsPath, string NewPath, bool cover = false)
        {
            bool result = false;

            try
            {
                // The lock is keyed by the destination, so two copies to the same target with the
                // same lock object run one after the other.
                lock (NetLock.GetLockObject(NewPath, 60))
                {
                    try
                    {
                        string dirPath = string.Empty;

                        if (string.IsNullOrEmpty(FromPhysicsPath) || string.IsNullOrEmpty(NewPath))
                        {
                            result = false;
                            return result;
                        }

                        //文件是否存在
                        if (FileExists(NewPath))
                        {
                            // An existing destination with cover false counts as success and is
                            // left untouched, so true does not mean the content matches the
                            // source.
                            if (!cover)
                            {
                                result = true;
                                return result;
                            }

                            // The old file is deleted first because File.Copy without an overwrite
                            // flag throws when the destination exists.
                            File.Delete(NewPath);
                        }

                        // Path.GetDirectoryName gives the folder without a trailing separator, so
                        // "C:\out\a.txt" gives "C:\out".
                        dirPath = Path.GetDirectoryName(NewPath);

                        bool b = DirectoryExists(dirPath);
                        if (!b)
                        {
                            // Mode 1 keeps any folder that appears in the meantime instead of
                            // renaming or deleting it.
                            DirectoryCreate(dirPath, 1);
                        }

                        // A missing source, a locked destination or any other I/O error is caught
                        // below and reported as false.
                        File.Copy(FromPhysicsPath, NewPath);

                        result = true;
                    }
                    catch
                    {
                        result = false;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// 文件复制，并指定文件属性
        /// </summary>
        /// <param name="FromPhysicsPath"></param>
        /// <param name="NewPath"></param>
        /// <param name="fileAttributes"></param>
        /// <param name="cover"></param>
        /// <returns></returns>
        public static bool FileCopyWithFileAttributes(string FromPhysicsPath, string NewPath
            , FileAttributes fileAttributes, bool cover = false)
        {
            bool result = false;
            try
            {
                lock (NetLock.GetLockObject(NewPath, 60))
                {

                    try
                    {
                        string dirPath = string.Empty;

                        if (string.IsNullOrEmpty(FromPhysicsPath) || string.IsNullOrEmpty(NewPath))
                        {
                            result = false;
                            return result;
                        }

                        // The checks and overwrite handling match FileCopy; only the attributes
                        // applied to a new folder and to the copied file differ.
                        bool fileExists = FileExists(NewPath);
                        if (fileExists)
                        {
                            if (!cover)
                            {
                                result = true;
                                return result;
                            }

                            File.Delete(NewPath);
                        }

                        dirPath = Path.GetDirectoryName(NewPath);

                        if (!DirectoryExists(dirPath))
                        {
                            // A missing destination folder is created with the same attributes as
                            // the file, passed through DirectoryCreateWithSetAttributes.
                            DirectoryCreateWithSetAttributes(dirPath, fileAttributes, 1);
                        }

                        File.Copy(FromPhysicsPath, NewPath);

                        // Attributes are set after copying, replacing those File.Copy carried over
                        // from the source file.
                        File.SetAttributes(NewPath, fileAttributes);

                        result = true;
                    }
                    catch
                    {
                        result = false;
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// 文件夹复制
        /// </summary>
        /// <param name="sourceDirName"></param>
        /// <param name="destDirName"></param>
        /// <param name="cover"></param>
        public static void CopyDirectory(string sourceDirName, string destDirName, bool cover = false)
        {
            try
            {
                //若目标文件夹不存在，则按源文件夹属性创建
                bool isExists = !DirectoryExists(destDirName);

                if (isExists)
                {
                    // File.GetAttributes on a folder returns that folder's attributes, so the new
                    // destination copies the source folder's attributes.
                    DirectoryCreateWithSetAttributes(destDirName, File.GetAttributes(sourceDirName), 1);
                }

                // A trailing separator is added so plain string concatenation forms child paths:
                // "D:\bak" becomes "D:\bak\" and a file "a.txt" becomes "D:\bak\a.txt". An empty
                // destination throws here and the copy stops through the catch.
                if (destDirName[destDirName.Length - 1] != Path.DirectorySeparatorChar)
                {
                    destDirName = destDirName + Path.DirectorySeparatorChar;
                }

                string[] files = Directory.GetFiles(sourceDirName);

                foreach (string item in files)
                {
                    string fileName = item;
                    string destFileName = string.Format("{0}{1}", destDirName, (Path.GetFileName(fileName)));
                    // Every file is copied with overwrite and Normal attributes, and a failed copy
                    // returns false without stopping the loop.
                    FileCopyWithFileAttributes(fileName, destFileName, FileAttributes.Normal, true);
                }

                foreach (string folder in Directory.GetDirectories(sourceDirName))
                {
                    // Subfolders are copied recursively under the same name; an exception at any
                    // level ends the copy of the rest of that level.
                    CopyDirectory(folder, destDirName + Path.GetFileName(folder), false);
                }
            }
            catch { }
        }


        /// <summary>
        /// 文件夹创建,并设置文件属性
        /// </summary>
        /// <param name="PhysicsPath"></param>
        /// <param name="fileAttributes"></param>
        /// <param name="ExistProceMethods">指定当已经存在该物理路径该如何处理。
        /// 1-保留已有文件夹，不做处理；
        /// 2-将已有文件夹改名（增加时间戳）后，重新创建文件夹；
        /// 3-删除已有文件夹后，重新创建文件夹</param>
        /// <returns></returns>
        public static bool DirectoryCreateWithSetAttributes(string PhysicsPath
            , FileAttributes fileAttributes, int ExistProceMethods = 1)
        {
            bool result;

            try
            {
                bool bIsNullOrEmpty = string.IsNullOrEmpty(PhysicsPath);//是否为空值
                if (bIsNullOrEmpty)
                {
                    result = false;
                }
                else
                {
                    lock (NetLock.GetLockObject(PhysicsPath, 60))
                    {
                        try
                        {
                            // Modes: 2 renames the existing folder, 3 deletes it with its
                            // contents, and any other value keeps it and returns true with its
                            // attributes unchanged.
                            bool Exist = DirectoryExists(PhysicsPath);//若存在该目录

                            if (Exist)
                            {
                                if (ExistProceMethods == 2)
                                {
                                    // Trailing backslashes are trimmed so the suffix joins the
                                    // folder name; "D:\data\" is moved to "D:\data_" followed by a
                                    // 17-digit local timestamp running from year to millisecond.
                                    Directory.Move(PhysicsPath.TrimEnd('\\'), PhysicsPath.TrimEnd('\\') + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                                }
                                else if (ExistProceMethods == 3)
                                {
                                    Directory.Delete(PhysicsPath, true);
                                }
                                else
                                {
                                    result = true;
                                    return result;
                                }
                            }

                            // Directory.CreateDirectory also creates any missing parent folders.
                            Directory.CreateDirectory(PhysicsPath);
                            // The attributes are applied only to the folder itself, not to
                            // anything inside it.
                            File.SetAttributes(PhysicsPath, fileAttributes);

                            result = true;
                        }
                        catch
                        {
                            result = false;
                        }
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// 文件夹创建
        /// </summary>
        /// <param name="PhysicsPath"></param>
        /// <param name="ExistProceMethods">指定当已经存在该物理路径该如何处理。
        /// 1-保留已有文件夹，不做处理；
        /// 2-将已有文件夹改名（增加时间戳）后，重新创建文件夹；
        /// 3-删除已有文件夹后，重新创建文件夹</param>
        /// <returns></returns>
        public static bool DirectoryCreate(string PhysicsPath, int ExistProceMethods = 1)
        {
            bool result;

            try
            {
                bool bIsNullOrEmpty = string.IsNullOrEmpty(PhysicsPath);//是否为空值
                if (bIsNullOrEmpty)
                {
                    result = false;
                }
                else
                {
                    lock (NetLock.GetLockObject(PhysicsPath, 60))
                    {
                        try
                        {
                            bool Exist = DirectoryExists(PhysicsPath);

                            if (Exist)
                            {
                                // Unlike DirectoryCreateWithSetAttributes, values other than 1 to
                                // 3 fall through to CreateDirectory, which leaves the existing
                                // folder as it is and reports true.
                                int ekm = ExistProceMethods;
                                if (ekm == 1)
                                {
                                    result = true;
                                    return result;
                                }
                                else if (ekm == 2)
                                {
                                    Directory.Move(PhysicsPath.TrimEnd('\\'), PhysicsPath.TrimEnd('\\') + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff"));
                                }
                                else if (ekm == 3)
                                {
                                    // The recursive delete removes all contents before the empty
                                    // folder is created again below.
                                    Directory.Delete(PhysicsPath, true);
                                }
                            }

                            Directory.CreateDirectory(PhysicsPath);

                            result = true;
                        }
                        catch
                        {
                            result = false;
                        }
                    }
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }


        /// <summary>
        /// 文件夹删除
        /// </summary>
        /// <param name="sPath"></param>
        public static bool DirectoryDelete(string sPath)
        {
            try
            {
                lock (NetLock.GetLockObject(sPath, 60))
                {
                    try
                    {
                        // A folder that does not exist counts as deleted, so the method returns
                        // true.
                        bool isExists = DirectoryExists(sPath);//文件夹是否存在

                        if (isExists)
                        {
                            // The recursive delete removes every file and subfolder; a locked or
                            // read-only entry throws and the method returns false, possibly after
                            // removing part of the tree.
                            Directory.Delete(sPath, true);
                        }

                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
