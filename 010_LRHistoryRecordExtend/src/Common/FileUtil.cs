/*
 * Holds two groups of static helpers. Logger writes debug lines both to the debugger and to files
 * in a folder under the user's Personal folder, tagging each line with the current process id.
 * FileUtil starts external processes to open paths, round-trips objects through BinaryFormatter,
 * lists data subfolders sorted through a DataTable, and reads or writes whole text files as UTF-8.
 * Nearly every method catches its own exceptions and reports failure through its return value, or
 * not at all, instead of throwing.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using System.IO;
using System.Data;
using System.Runtime.Serialization.Formatters.Binary;
using System.Diagnostics;
using System.Xml.Serialization;

namespace LRHistoryRecordExtend.Common
{
	/// <summary>
	/// Every debug overload sends text to Debug.WriteLine and then passes it to Log with the same
	/// file name argument, so all of them append to one shared log file.
	/// </summary>
	public class Logger
	{
        /// <summary>
        /// Set once by the static constructor and written into each log entry, so lines from
        /// different processes that share the log file can be told apart.
        /// </summary>
        private static int processId;

        /// <summary>
        /// 输出调试日志
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="logMessage"></param>
        public static void Log(string logMessage, string filename)
        {
            // The catch swallows every failure, including missing rights, a locked file or a bad
            // name, so logging never throws into the caller and a lost entry goes unreported.
            try
            {
                StreamWriter stw;
                // The folder is the Personal special folder joined with a fixed suffix, and it is
                // created on first use.
                string projectFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45546);
                if (!Directory.Exists(projectFolder)) Directory.CreateDirectory(projectFolder);

                // The file name is concatenated with no separator added, so whatever divides
                // folder from file has to come from the suffix or from filename.
                projectFolder += filename;

                // CreateText starts a new file and AppendText adds to an existing one, so entries
                // pile up across runs and the file is never trimmed.
                if (!File.Exists(projectFolder)) stw = File.CreateText(projectFolder);
                else stw = File.AppendText(projectFolder);

                // The header goes through a format string that receives the long time, the long
                // date and processId as arguments 0 to 2, and the message follows through a second
                // format string.
                stw.Write(XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45568), DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString(), processId);
                stw.WriteLine(XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45600), logMessage);
                stw.Flush();
                stw.Close();
            }
            catch
            {
                
            }
        }

        public static void debug(string s)
        {
            Debug.WriteLine(s);
            Log(s, XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45610));
        }

        /// <summary>
        /// o.ToString() is called outside any try, so a null o throws NullReferenceException before
        /// anything is logged.
        /// </summary>
        public static void debug(object o)
        {
            Debug.WriteLine(o.ToString());
            Log(o.ToString(), XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45610));
        }

        public static void debug(Exception ex)
        {
            Debug.WriteLine(ex.Message + XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45636) + ex.StackTrace);
            Log(ex.Message + XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45636) + ex.StackTrace, XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45610));
        }

        /// <summary>
        /// Only the file entry gets name as a prefix; the debugger line carries just the message
        /// and the stack trace.
        /// </summary>
        public static void debug(string name, Exception ex)
        {
            Debug.WriteLine(ex.Message + XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45636) + ex.StackTrace);
            Log(name + XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45644) + ex.Message + XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45636) + ex.StackTrace, XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45610));
        }

        public static void debug(string s, object[] oo)
        {
            // Each element is appended and followed by a separator, so s="a" with oo={1,2} becomes
            // "a1", sep, "2", sep, with a separator after the last item too; a null oo throws.
            foreach (object o in oo)
            {
                s = s + o + XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45650);
            }
            Debug.WriteLine(s);
            Log(s, XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45610));
        }
        /// <summary>
        /// Runs once per process before the first use of Logger, so every entry from one process
        /// carries the same id.
        /// </summary>
        static Logger()
        {
            processId = Process.GetCurrentProcess().Id;
        }
	}
	public class FileUtil
	{

        /// <summary>
        /// Passes the path to Process.Start, which opens it through the shell; any failure, such as
        /// a missing path, is silently ignored.
        /// </summary>
        public static void OpenDirectory(string filepath)
        {
            try
            {
                Process.Start(filepath);
            }
            catch (Exception ex)
            {
            }
        }

        public static void OpenDirectoryAndSelectedFile(string filename)
        {
            try
            {
                // Starts a fixed program with a fixed argument prefix followed directly by
                // filename; failures are swallowed.
                Process.Start(XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45460), XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45480) + filename);
            }
            catch (Exception ex)
            {
            }
        }

        public static void OpenFile(string filepath, string filename)
        {
            try
            {
                // The path is built as filepath, a fixed separator, then filename.
                Process.Start(filepath + XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45500) + filename);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Reads the whole file with BinaryFormatter and returns the object graph. On any failure
        /// it returns the exception's text as a string, so a caller must type-check the result
        /// before casting it.
        /// </summary>
        public static object DeserializeFileToObject(string _file)
        {
            try
            {
                FileStream fs = new FileStream(_file, FileMode.Open, FileAccess.Read, FileShare.Read);
                BinaryFormatter bf = new BinaryFormatter();

                object obj = bf.Deserialize(fs);
                fs.Close();
                return obj;
            }
            catch (Exception obs)
            {
                return (obs.ToString());
            }
        }

        /// <summary>
        /// Returns a fixed status string on success or the exception's text on failure, and
        /// compares the result to tell them apart.
        /// </summary>
        public static string SerializeObjectToFile(string _file, object _o)
        {
            try
            {
                FileStream fs = new FileStream(_file, FileMode.OpenOrCreate);
                BinaryFormatter bf = new BinaryFormatter();
                bf.Serialize(fs, _o);
                fs.Close();
                return XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45506);
            }
            catch (Exception ex)
            {
                return (ex.ToString());
            }
        }


        /// <summary>
        /// 获取非空数据文件夹
        /// </summary>
        /// <param name="lrdataPath"></param>
        /// <returns></returns>
        public static string[] GetUsefulDirectories(string lrdataPath)
        {
            // Stays null unless at least one folder qualifies, so callers get null rather than an
            // empty array.
            string[] directories = null;
            string[] dirs = Directory.GetDirectories(lrdataPath, XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45514), SearchOption.TopDirectoryOnly);
            ArrayList usefuls = new ArrayList();
            foreach (string d in dirs)
            {
                // Only the folder name is checked: it must have exactly 11 characters after
                // lrdataPath, the first 3 of any kind and the last 8 parsing as an Int32. Since
                // the offset is lrdataPath.Length, lrdataPath needs a trailing separator; for
                // example "D:\data\" + "abc12345678" qualifies and "abc1234x678" does not.
                if (d.Length != (lrdataPath.Length + 11))
                {
                    continue;
                }

                string prefix = d.Substring(lrdataPath.Length, 3);
                string subfix = d.Substring(lrdataPath.Length + 3, 8);
                Int32 v;
                if (Int32.TryParse(subfix, out v))
                {
                    usefuls.Add(d);
                }
            }

            if (usefuls.Count > 0)
            {
                // A throwaway DataTable pairs each path with its last write time, so Select can
                // sort the folders through a sort expression.
                DataTable dt = new DataTable();
                dt.Columns.Add(XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45520), typeof(string));
                dt.Columns.Add(XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45526), typeof(DateTime));
                foreach (string s in usefuls)
                {
                    dt.Rows.Add(s, System.IO.Directory.GetLastWriteTime(s));
                }

                // The empty filter keeps every row, and the second argument is the sort expression
                // that fixes the order of the returned paths.
                DataRow[] drs = dt.Select("", XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45532));
                directories = new string[drs.Length];
                for (int i = 0; i < drs.Length; i++)
                {
                    directories[i] = drs[i][XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45520)].ToString();
                }
            }

            return directories;
        }

        /// <summary>
        /// 写入数据到文件。
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="strData"></param>
        /// <returns></returns>
        public static bool SaveDataToFile(string filePath, string strData)
        {
            // Returns true only when WriteLine completed; the nested catches swallow later errors,
            // and an empty path returns false without touching the disk.
            bool isSuccess = false;
            try
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    return isSuccess;
                }
                // FileMode.Create overwrites any existing file, so the new contents replace the
                // old ones entirely.
                using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    try
                    {
                        // Encoding.UTF8 writes a byte order mark first, and WriteLine adds a line
                        // terminator after strData.
                        using (StreamWriter sw = new StreamWriter(fs, Encoding.UTF8))
                        {
                            try
                            {
                                sw.WriteLine(strData);
                                isSuccess = true;
                            }
                            catch { }//必要的写入操作

                            finally
                            {
                                try
                                {
                                    if (sw != null)
                                    {
                                        sw.Close();
                                        sw.Dispose();
                                    }
                                }
                                catch
                                {
                                }
                            }//finally

                        }//using

                    }
                    catch
                    {
                    }
                    finally
                    {
                        try
                        {
                            if (fs != null)
                            {
                                fs.Close();
                                fs.Dispose();
                            }
                        }
                        catch
                        {
                        }
                    }//finally

                }
            }
            catch
            {
                isSuccess = false;
            }


            return isSuccess;

        }

        /// <summary>
        /// 读取数据到文件。
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetDataFromFile(string filePath)
        {

            // Returns the file's text, or an empty string when the path is empty, the file is
            // missing or reading fails, so an empty file and a failure look the same.
            string strData = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    return strData;
                }
                //判断文件是否存在
                if (!File.Exists(filePath))
                {
                    return strData;
                }

                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    try
                    {
                        // StreamReader detects a byte order mark, so files written by
                        // SaveDataToFile read back without the BOM; the trailing line terminator
                        // remains.
                        using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                        {
                            try
                            {
                                strData = sr.ReadToEnd();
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
                                catch
                                {
                                }
                            }//finally

                        }//using

                    }
                    catch
                    {
                    }
                    finally
                    {
                        try
                        {
                            if (fs != null)
                            {
                                fs.Close();
                                fs.Dispose();
                            }
                        }
                        catch
                        {
                        }
                    }//finally

                }
            }
            catch
            {
                return string.Empty;
            }

            return strData;
        }
	}
}
