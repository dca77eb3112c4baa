/*
 * Writes diagnostic text to files under a log folder. The two debug overloads target a file whose
 * name carries the current hour, creating it when it is absent, and the second overload adds an
 * exception's text or a fixed placeholder line. log works with a static dictionary of message
 * counts that lives across calls. Its first call loads the month's control file into that
 * dictionary and rewrites the file to its 300 most frequent lines, and b_readframs records that
 * this load has run. After that, log appends a message only the first time it is seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
namespace CymeRia.Code
{
    public class MyDeBug
    {
        #region 
        public static void debug(string msg)
        {
            try
            {
                // The format gives ten digits of year, month, day and hour, so every clock hour
                // maps to a separate file under log.
                string currentdate = DateTime.Now.ToString("yyyyMMddHH");//调试到小时级别，这样就可以跳过日期的时候生成新文件。
                string path = "log/lr_analysis" + currentdate + ".txt";
                if (!Directory.Exists("log")) Directory.CreateDirectory("log");//建立文件夹
                if (File.Exists(path))
                {
                    StreamWriter sr = File.AppendText(path);//文件存在，就把它打开
                    sr.WriteLine(msg);
                    sr.Flush();
                    sr.Close();
                }
                else
                {
                    // OpenOrCreate with an immediate Close leaves an empty file, so the next call
                    // in the same hour takes the append branch.
                    FileStream fs = new FileStream(path, FileMode.OpenOrCreate);//文件不存在，就创建
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                
            }
        }
        /// <summary>
        /// Takes the same hourly path as the single-argument overload and writes to the same file.
        /// </summary>
        public static void debug(string sql, Exception exception)
        {
            try
            {
                string currentdate = DateTime.Now.ToString("yyyyMMddHH");//调试到小时级别，这样就可以跳过日期的时候生成新文件。
                string path = "log/lr_analysis" + currentdate + ".txt";
                if (!Directory.Exists("log")) Directory.CreateDirectory("log");//建立文件夹
                if (File.Exists(path))
                {
                    StreamWriter sr = File.AppendText(path);

                    // A blank or whitespace-only sql string writes no line; a null sql makes Trim
                    // throw, which the catch below absorbs.
                    if (sql.Trim().Length > 0)
                        sr.WriteLine(sql.ToString());

                    // A null exception still produces the literal line "No Exception!", so each
                    // appending call adds at least one line.
                    if (exception == null)
                        sr.WriteLine("No Exception!");
                    else
                        sr.WriteLine(exception.ToString());

                    sr.Flush();
                    sr.Close();
                }
                else
                {
                    FileStream fs = new FileStream(path, FileMode.OpenOrCreate);//文件不存在，就创建
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
            }
        }

        //判断传过来的日志内容是否重复，重复则不写log
        public static bool b_readframs = false;
        /// <summary>
        /// Maps each distinct log line to a hit count and is shared by every call to log for the
        /// life of the process.
        /// </summary>
        private static Dictionary<string, int> dic_logger = new Dictionary<string, int>();
        public static void log(string msg)
        {
            try
            {
                // The folder and the monthly file are created before the one-time read below,
                // which opens the path and needs the file to exist.
                if (!Directory.Exists(@"log\\control")) Directory.CreateDirectory(@"log\\control");//建立文件夹

                string path = @"log\\control\\control" + DateTime.Now.ToString("yyyyMM") + ".log"; //文件路径
                if (!File.Exists(path))
                {
                    FileStream fsc = new FileStream(path, FileMode.OpenOrCreate); //创建文件
                    fsc.Close();
                }

                //此功能屏蔽控制台打印功能
                if (!b_readframs)
                {
                    var frs = new StreamReader(path);                 //打开文件，读制未转换为string
                    // Lines loaded from the file start at 0 and each repeat adds 1; for file text
                    // "a\r\nb\r\na\r\n" the result is a→1, b→0.
                    foreach (var t in frs.ReadToEnd().Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (dic_logger.Keys.Contains(t)) //相同key的值加1
                            dic_logger[t] = dic_logger[t] + 1;
                        else                             //插入新值
                            dic_logger.Add(t, 0);
                    }

                    // Keeps the 300 keys with the highest counts, so a file with more distinct
                    // lines shrinks to 300 when rewritten.
                    var dicj = dic_logger.OrderByDescending(p => p.Value).Take(300);//只对出现次数最多的数进行比较，排序方法

                    // Passing false overwrites the file, while dic_logger still keeps every key,
                    // including those dropped from the file.
                    using (var fswx = new StreamWriter(path, false) { AutoFlush = true })//格式写入，AutoFlush自动冲洗
                    {
                        foreach (var n in dicj)
                            fswx.WriteLine(n.Key);
                    }
                    b_readframs = true; //用于只读取一次文件
                }

                // A message already in the dictionary, whether loaded from the file or logged
                // earlier, only raises its count and is not written again.
                if (dic_logger.ContainsKey(msg))
                    dic_logger[msg] = dic_logger[msg] + 1; //次数+1
                else
                {
                    // New messages start at 1, unlike lines loaded from the file, which start at
                    // 0.
                    dic_logger.Add(msg, 1);                //新值加入
                    using (StreamWriter sr = File.AppendText(path))
                    {
                        sr.WriteLine(msg);
                    }

                   
                }
              
            }
            catch (Exception ex)
            {
                
            }
        }
        #endregion
    }
}
