/*
 * Downloads files over HTTP, opens paths in the Windows shell, reads and writes text and
 * binary-serialized files, and lists or deletes files in a directory. Resumable downloading is the
 * main flow: DownloadFileWithBreakPoint asks GetFileSize for the remote length, appends bytes to a
 * partial file named with the Suffix field, reports progress to the form's page script, and calls
 * ChangeFileName to give the file its final name once complete. Every method reports failure
 * through its return value rather than by throwing, except GetUsefulDirectories. Failures are
 * logged through ErrorLog where a catch has an exception variable.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Data;
using System.Net;
using System.Diagnostics;
using System.Windows.Forms;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// 文件通用
    /// </summary>
    public class FileUtil
    {
        /// <summary>
        /// 增量数据文件名后缀
        /// </summary>
        public static string Suffix = "Downloading";


        /// <summary>
        /// 下载文件(一次性全部下载)
        /// </summary>
        /// <param name="fileurl">下载文件路径</param>
        /// <param name="filename">存放文件路径</param>
        /// <param name="errormsg">下载错误信息</param>
        /// <returns>是否下载成功</returns>
        public static bool DownLoadFile(string fileurl, string filename, out string errormsg)
        {
            // Returns false without downloading when either argument is null or empty; any
            // exception also gives false and sets errormsg.
            bool isdownsucc = false;
            errormsg = "";
            try
            {
                if (string.IsNullOrEmpty(fileurl) || string.IsNullOrEmpty(filename))
                {
                    return isdownsucc;
                }
                Uri uri = new Uri(fileurl);
                WebClient client = new WebClient();
                using (FileStream fWriter = new FileStream(filename, FileMode.OpenOrCreate))
                {
                    // The whole response body is buffered in memory before anything is written, so
                    // this suits small files only.
                    byte[] bytes = client.DownloadData(uri);
                    fWriter.Write(bytes, 0, bytes.Length);
                }

                isdownsucc = true;
            }
            catch (Exception ex)
            {
                errormsg = "文件下载错误";
                ErrorLog.AddErrorLog(ex, "DownLoadFile");
            }
            return isdownsucc;
        }

        /// <summary>
        /// 文件下载(断点续传)
        /// </summary>
        /// <returns>成功:0 参数为空:1 获取URL文件大小为0:2 下载过程异常:3 其他下载异常:4</returns>

        public static int DownloadFileWithBreakPoint(string url, string localfile, frmMain m_ParentForm, string fileId)
        {
            // The status stays 0 unless the inner or outer catch replaces it with 3 or 4; the
            // finally block reads it to decide whether to rename.
            int status = 0;
            string incrementfile = localfile;
            // Example: localfile "C:\d\a.zip" gives the partial file "C:\d\a.zipDownloading".
            string file = incrementfile + Suffix;
            try
            {
                long startPos = 0;
                FileStream fs = null;
                if (string.IsNullOrEmpty(url) || string.IsNullOrEmpty(incrementfile)) { return 1; }
                //获取目标文件的大小
                long totalBytes = GetFileSize(url);
                if (totalBytes == 0)
                {
                    return 2;
                }
                //判断本地文件目录是否已经存在要下载的文件
                if (File.Exists(incrementfile))
                {
                    //已经全部下载完成
                    return 0;
                }
                //判断是否存在未下载完成文件
                if (File.Exists(file))
                {
                    // OpenWrite keeps the existing bytes, and its length becomes the resume offset
                    // used both for the Range header and for the progress count.
                    fs = File.OpenWrite(file);
                    startPos = fs.Length;
                    //断点文件大于要下载的文件 则删除断点文件重新下载
                    if (startPos > totalBytes)
                    {
                        fs.Close();
                        File.Delete(file);
                        // A partial file longer than the remote file cannot be a prefix of it, so
                        // it is dropped and the download restarts at offset 0; startPos keeps the
                        // old length here, so the Range request still uses it.
                        fs = new FileStream(file, FileMode.Create);
                    }
                    else
                    {
                        //判断断点文件是否已经下载完成
                        if (startPos == totalBytes)
                        {
                            fs.Close();
                            // The partial file already holds every byte, so it is only renamed;
                            // the Downloading suffix is removed by moving it onto the final path.
                            ChangeFileName(incrementfile, file);
                            return 0;
                        }
                        else
                        {
                            //设置断点续传的开始位置
                            fs.Seek(startPos, SeekOrigin.Begin);
                        }
                    }
                }
                else
                    fs = new FileStream(file, FileMode.Create);
                HttpWebRequest request = null;
                HttpWebResponse response = null;
                try
                {
                    request = (HttpWebRequest)WebRequest.Create(url);
                    //断点续传的判断，如果是断点续传，则扩展HTTP的请求
                    if (startPos > 0) request.AddRange((int)startPos);
                    request.Timeout = 60000;

                    response = (HttpWebResponse)request.GetResponse();
                    //获取来自响应的数据流
                    using (Stream ns = response.GetResponseStream())
                    {
                        byte[] nbytes = new byte[1024];
                        while (true)
                        {
                            int readByteSize;
                            // Read returns 0 at end of stream, which ends the loop normally and
                            // leaves status at 0.
                            if ((readByteSize = ns.Read(nbytes, 0, nbytes.Length)) <= 0) break;
                            fs.Write(nbytes, 0, readByteSize);
                            startPos = startPos + readByteSize;
                            // Progress counts bytes already present from an earlier attempt.
                            // Example: totalBytes 2048 with 1024 bytes resumed, after one more
                            // 1024-byte chunk startPos is 2048 and progress is 100.
                            int progress = (int)((double)(startPos * 100L) / (double)totalBytes);
                            if (m_ParentForm != null)
                            {
                                JObject jObject1 = new JObject();
                                jObject1.Add("fileId", (JToken)fileId);
                                jObject1.Add("progress", (JToken)progress);
                                // Sends one script call per chunk read, for example
                                // download({"fileId":"f1","progress":50}), letting the page update
                                // its progress display for that file id.
                                m_ParentForm.ExecuteJavascript("download(" + jObject1.ToString(Newtonsoft.Json.Formatting.None, new JsonConverter[0]) + ")", "download");

                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "DownloadFileWithBreakPoint");
                    // On a failed transfer the partial file is kept with whatever bytes were
                    // written, so a later call resumes from its new length.
                    status = 3;
                }
                finally
                {
                    // The file stream is closed before ChangeFileName runs below, because an open
                    // handle would make the move fail.
                    if (fs != null)
                        fs.Close();
                    if (response != null)
                        response.Close();
                    if (request != null)
                        request.Abort();
                    //文件下载成功，重命名
                    if (status == 0)
                        ChangeFileName(incrementfile, file);

                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DownloadFileWithBreakPoint");
                // Reached for failures outside the transfer, such as opening or deleting the
                // partial file; the rename in the inner finally is not affected by this status.
                status = 4;
            }
            return status;
        }

        /// <summary>
        /// 修改文件名称
        /// </summary>
        /// <param name="state">新文件路径</param>
        /// <param name="path">原文件路径</param>
        private static void ChangeFileName(object state, object path)
        {
            // The first argument is the destination and the second the source, so callers pass
            // (finalPath, partialPath). A failed move is only logged, so the download still
            // reports status 0.
            try
            {
                FileInfo incrementfile = new FileInfo((string)path);
                incrementfile.MoveTo((string)state);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "ChangeFileName");
            }
        }

        /// <summary>
        /// 获取目标文件的大小
        /// </summary>
        static long GetFileSize(string url)
        {
            long totalBytes = 0;
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            try
            {
                // This sets the allowed TLS versions for the whole process, so it also applies to
                // the download request made afterwards.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls |
                                                      SecurityProtocolType.Tls11 |
                                                        SecurityProtocolType.Tls12;
                request = (HttpWebRequest)WebRequest.Create(url);
                // The size request has a much shorter timeout than the 60000 ms transfer request;
                // a timeout lands in the catch and yields 0.
                request.Timeout = 500;
                //发送请求并获取相应回应数据            
                response = (HttpWebResponse)request.GetResponse();

                //直到request.GetResponse()程序才开始向目标网页发送请求
                if (response.StatusCode == HttpStatusCode.OK)
                    totalBytes = response.ContentLength;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获取目标文件的大小:" + url);
            }
            finally
            {
                // Closing is wrapped separately so a failure here is logged without replacing a
                // size that was already read.
                try
                {
                    if (response != null)
                    {
                        response.Close();
                    }
                    if (request != null)
                    {
                        request.Abort();
                    }
                }
                catch (Exception ex)
                {
                    ErrorLog.AddErrorLog(ex, "response关闭失败:" + url);
                }

            }
            return totalBytes;

        }

        /// <summary>
        /// 打开文件夹
        /// </summary>
        /// <param name="filepath">路径</param>
        public static void OpenDirectory(string filepath)
        {
            try
            {
                // Process.Start with a bare path lets the shell choose the handler, which opens a
                // folder in Explorer or a file in its associated program.
                Process.Start(filepath);
                return;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "OpenDirectory");
            }
            return;
        }

        /// <summary>
        /// 打开文件夹并定位到对应文件
        /// </summary>
        /// <param name="filename">文件路径</param>
        public static void OpenDirectoryAndSelectedFile(string filename)
        {
            try
            {
                // The /select, argument makes Explorer open the file's parent folder with that
                // file highlighted.
                Process.Start("explorer.exe", "/select," + filename);
                return;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "OpenDirectoryAndSelectedFile");
            }
            return;
        }

        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="filepath">路径</param>
        /// <param name="filename">文件名</param>
        public static void OpenFile(string filepath, string filename)
        {
            try
            {
                // The folder and file name are joined with a backslash, so filepath should not
                // already end with one.
                Process.Start(filepath + @"\" + filename);
                return;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "OpenDirectoryAndSelectedFile");
            }
            return;
        }

        /// <summary>
        /// 从文件反系列化对象
        /// </summary>
        public static object DeserializeFileToObject(string _file)
        {
            // On success the deserialized object is returned; on any failure the exception text is
            // returned instead, so callers have to check the result type to tell the two apart.
            try
            {
                System.IO.FileStream fs = new System.IO.FileStream
                    (_file, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                object result = bf.Deserialize(fs);
                // The stream is only closed on the success path; after an exception it is left for
                // the garbage collector.
                fs.Close();
                return result;
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        /// <summary>
        /// 将对象序列化并存储到文件中
        /// </summary>
        public static string SerializeObjectToFile(string _file, object _o)
        {
            try
            {
                // Returns a fixed success message or the exception text, so the caller tells
                // success from failure by comparing the string.
                System.IO.FileStream fs = new System.IO.FileStream(_file, System.IO.FileMode.OpenOrCreate);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                bf.Serialize(fs, _o);
                fs.Close();
                return "序列化成功";
            }
            catch (Exception ex)
            {
                return ex.ToString();
            }
        }

        /// <summary>
        /// 获取可用目录
        /// </summary>
        /// <param name="lrdataPath">lrdata路径</param>
        /// <returns>按修改时间升序排列的目录</returns>
        public static string[] GetUsefulDirectories(string lrdataPath)
        {
            string[] strs = null;
            string[] dicList;

            // Only top-level folders whose names start with "201" are considered, and the path
            // must exist, because an exception from GetDirectories is not caught here.
            dicList = Directory.GetDirectories(lrdataPath, "201*", SearchOption.TopDirectoryOnly);

            ArrayList fileArray = new ArrayList();
            foreach (string str in dicList)
            {
                // The length check accepts only a one-character separator plus a ten-character
                // folder name. Example: lrdataPath "D:\lr" (5 chars) accepts "D:\lr\2019010101"
                // (16 chars).
                if (str.Length != lrdataPath.Length + 11)
                {
                    continue;
                }
                // The eight characters after the first two of the folder name are taken, so for
                // "D:\lr\2019010101" Substring(8, 8) gives "19010101", which parses as an int and
                // the folder is kept.
                string shortPath = str.Substring(lrdataPath.Length + 3, 8);

                //判断是否是路径，满足：8位全部是数字
                int shortPathNum;
                bool isNum = int.TryParse(shortPath, out shortPathNum);
                if (isNum)
                {
                    fileArray.Add(str);
                }
            }
            bool isUse = fileArray.Count > 0;

            //获取可用的文件夹数组
            if (isUse)
            {
                {
                    // A DataTable is used so that Select can sort the folders by their last write
                    // time.
                    DataTable lrdataDt = new DataTable();
                    lrdataDt.Columns.Add("dir", Type.GetType("System.String"));
                    lrdataDt.Columns.Add("time", Type.GetType("System.DateTime"));

                    foreach (string lrPath in fileArray)
                    {
                        lrdataDt.Rows.Add(new object[] { lrPath, Directory.GetLastWriteTime(lrPath) });
                    }
                    // The empty filter keeps every row, and the sort string orders rows oldest
                    // first.
                    DataRow[] lrdataRows = lrdataDt.Select("", "time asc");

                    strs = new string[lrdataRows.Length];
                    for (int i = 0; i < lrdataRows.Length; i++)
                    {
                        strs[i] = lrdataRows[i]["dir"].ToString();
                    }
                }
            }
            // This stays null, not an empty array, when no folder passes the name checks, so
            // callers must test for null.
            return strs;
        }

        /// <summary>
        /// 保存数据到文件
        /// </summary>
        /// <param name="filePath">文件路径[文件夹+文件名+后缀]</param>
        /// <param name="strData">文件内容</param>
        /// <returns>成功/失败</returns>
        public static bool SaveDataToFile(string filePath, string strData)
        {
            // The flag only becomes true once WriteLine returns, so any earlier failure leaves it
            // false.
            bool successFlag = false;

            try
            {
                if (string.IsNullOrEmpty(filePath)) return successFlag;

                // FileMode.Create truncates an existing file, so the file ends up holding only
                // strData plus the line break that WriteLine adds.
                using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    try
                    {
                        // StreamWriter with Encoding.UTF8 writes a byte order mark at the start of
                        // the file.
                        using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
                        {
                            try
                            {
                                sw.WriteLine(strData);

                                successFlag = true;
                            }
                            catch { }
                            finally
                            {
                                try
                                {
                                    // The using blocks also dispose sw and fs; the explicit Close
                                    // and Dispose calls in the finally blocks come first, and
                                    // their errors are swallowed.
                                    if (sw != null)
                                    {
                                        sw.Close();
                                        sw.Dispose();
                                    }
                                }
                                catch { }

                            }
                        }
                    }
                    catch { }
                    finally
                    {
                        try
                        {
                            fs.Close();
                            fs.Dispose();
                        }
                        catch { }
                    }
                }
            }
            catch
            {
                successFlag = false;
            }

            return successFlag;
        }

        /// <summary>
        /// 获取文件内容
        /// </summary>
        /// <param name="filePath">文件路径[文件夹+文件名+后缀]</param>
        /// <returns>文件内容</returns>
        public static string GetDataFromFile(string filePath)
        {
            // An empty string stands for both a missing file and a failed read, so it cannot be
            // told apart from a file that really is empty.
            string filedata = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(filePath)) return filedata;
                if (!File.Exists(filePath)) return filedata;

                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    try
                    {
                        // The reader skips a UTF-8 byte order mark, which matches files written by
                        // SaveDataToFile; note the text read back ends with the line break that
                        // WriteLine added.
                        using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                        {
                            try
                            {
                                // Any read error is swallowed here, leaving filedata empty.
                                filedata = sr.ReadToEnd();
                            }
                            catch { }
                            finally
                            {
                                try
                                {
                                    if (sr != null)
                                    {
                                        sr.Close();
                                        sr.Dispose();
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    catch { }
                    finally
                    {
                        try
                        {
                            fs.Close();
                            fs.Dispose();
                        }
                        catch { }
                    }
                }
            }
            catch
            {
                filedata = string.Empty;
            }

            return filedata;
        }

        #region 2.2.2 清理文件根据日期范围

        /// <summary>
        /// 清理文件根据日期范围
        /// </summary>
        /// <param name="directoryName">目录路径</param>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="searchPattern">文件匹配模式</param>
        /// <returns>删除数量和错误信息</returns>
        public static Tuple<int, string> CleanExpiredFiles(string directoryName, string start, string end, string searchPattern = null)
        {
            // Returns how many files were deleted together with the message of the first
            // exception, or an empty string if none was thrown.
            int ret = 0;
            string errorMsg = "";
            try
            {
                FileInfo[] files;
                DirectoryInfo dir = new DirectoryInfo(directoryName);
                if (dir != null && dir.Exists)
                {
                    // A null or empty pattern lists every file in the top folder only.
                    if (string.IsNullOrEmpty(searchPattern))
                        files = dir.GetFiles();
                    else
                        files = dir.GetFiles(searchPattern);

                    if (files != null && files.Length > 0)
                    {
                        // Both bounds are parsed with the project's ToDateTime extension; nothing
                        // is deleted unless the end date parses to something later than
                        // DateTime.MinValue.
                        DateTime dtStart = start.ToDateTime();
                        DateTime dtEnd = end.ToDateTime();
                        if (dtEnd > DateTime.MinValue)
                        {
                            foreach (FileInfo flie in files)
                            {
                                // Both bounds are exclusive: a file whose last write time equals
                                // start or end is kept.
                                if (flie.LastWriteTime > dtStart && flie.LastWriteTime < dtEnd)
                                {
                                    flie.Delete();
                                    // If a delete throws, the loop stops there, and the count
                                    // returned reflects only the files removed before the failure.
                                    ret++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CleanExpiredFiles");
                errorMsg = ex.Message;
            }
            return Tuple.Create(ret, errorMsg);
        }

        /// <summary>
        /// 清理文件根据日期范围,按指定搜索范围
        /// </summary>
        /// <param name="directoryName">目录路径</param>
        /// <param name="start">开始日期</param>
        /// <param name="end">结束日期</param>
        /// <param name="searchPattern">文件匹配模式</param>
        /// <param name="searchOption">搜索范围</param>
        /// <returns>删除数量和错误信息</returns>
        public static Tuple<int, string> CleanExpiredFiles(string directoryName, string start, string end, string searchPattern, System.IO.SearchOption searchOption)
        {
            // Same as the other overload, except that searchOption can also include subfolders.
            int ret = 0;
            string errorMsg = "";
            try
            {
                FileInfo[] files;
                DirectoryInfo dir = new DirectoryInfo(directoryName);
                if (dir != null && dir.Exists)
                {

                    // Here the pattern is passed directly to GetFiles, with no fallback to listing
                    // every file when it is null or empty.
                    files = dir.GetFiles(searchPattern, searchOption);


                    if (files != null && files.Length > 0)
                    {
                        DateTime dtStart = start.ToDateTime();
                        DateTime dtEnd = end.ToDateTime();
                        if (dtEnd > DateTime.MinValue)
                        {
                            foreach (FileInfo flie in files)
                            {
                                // The same exclusive date window applies to files found in
                                // subfolders when SearchOption.AllDirectories is passed.
                                if (flie.LastWriteTime > dtStart && flie.LastWriteTime < dtEnd)
                                {
                                    flie.Delete();
                                    ret++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "CleanExpiredFiles");
                // Only the message of the exception that stopped the scan is returned; the full
                // exception goes to the error log.
                errorMsg = ex.Message;
            }
            return Tuple.Create(ret, errorMsg);
        }
        #endregion
    }
}
