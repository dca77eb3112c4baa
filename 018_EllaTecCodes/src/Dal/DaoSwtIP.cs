// ConvertTo stands in part 006 (ObdaNor, referenced): its IP, time and text conversions.
using ConvertTo = ObdaNor.ConvertTo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.DBHelper;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// Keeps a per-site local SQLite copy of the SwtIP table in step with a remote host.
    /// DownLoadIPData posts the newest local JTime, reads the response body into memory and hands
    /// it to SaveData. SaveData turns each space-separated text line into an insert or update and
    /// writes them all in one transaction. InitIPRecord then loads every row into the sync item's
    /// SwtIPList. One static lock lets readers share access while SaveData writes alone.
    /// </summary>
    public class DaoSwtIP
    {
        /// <summary>
        /// This lock is static, so it is shared by every site's file and not only by one database.
        /// Both acquire calls pass -1, which waits with no timeout.
        /// </summary>
        private static ReaderWriterLock rwl = new ReaderWriterLock();

        /// <summary>
        /// Returns the path of the site's database file and creates it from the copy in the startup
        /// sqlite folder when it is missing. It returns an empty string on any exception, and every
        /// caller checks for that before using the path.
        /// </summary>
        public static string GetFile(string siteid)
        {
            try
            {
                string dir = SystemPara.LocalDataPath + siteid + "\\";
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }

                string file = dir + "spip.dat";
                if (!File.Exists(file))
                {
                    //转移到本地应用程序数据目录
                    string file_from = System.Windows.Forms.Application.StartupPath + "\\sqlite\\spip.dat";
                    // A freshly copied file is returned at once, so the attribute reset below only
                    // runs on files that already existed.
                    File.Copy(file_from, file);
                    return file;
                }
                //检测本地SWT IP库是否存在, 是否可读
                if (File.Exists(file))
                {
                    // Any attribute other than plain Normal (for example ReadOnly or Archive) is
                    // replaced by Normal, which clears the other flags all at once.
                    if (File.GetAttributes(file) != FileAttributes.Normal)
                    {
                        File.SetAttributes(file, FileAttributes.Normal);
                    }
                    return file;
                }
                return "";
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "国代库文件访问错误");
                return "";
            }
        }

        /// <summary>
        ///  获取当前最大ticks值 用来进行记录判断是否是全网加载
        /// </summary>
        /// <returns></returns>
        public static long GetMaxTicks(string siteid)
        {
            // Returns 0 when the file cannot be resolved or the query throws, so the caller posts
            // JTime=0 in those cases.
            long result = 0;
            string sqlite_file = GetFile(siteid);
            if (string.IsNullOrEmpty(sqlite_file))
            {
                return result;
            }

            try
            {
                // A reader lock lets several max queries run at once, but they wait while SaveData
                // holds the writer lock.
                rwl.AcquireReaderLock(-1);
                string sql = " select max(JTime)  from SwtIP";
                result = SqliteHelper.ExecuteScalar(SqlLiteUtil.GetSQLitePwdConnectionString(sqlite_file), sql).ToLong();
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "获取国内库数据异常");
                result = 0;
            }
            finally
            {
                rwl.ReleaseReaderLock();
            }

            return result;
        }

        /// <summary>
        /// The object parameter must be a JObject with "md5" and "siteid" keys. Any other type
        /// fails the cast, and the catch below logs it.
        /// </summary>
        public static void DownLoadIPData(object para)
        {
            string siteId = "";
            string md5 = "";
            StreamReader srFromFile = null;

            ModSwtPoolSyncItem swtItem = null;
            try
            {
                JObject jsonPara = (JObject)para;
                md5 = jsonPara["md5"].ToObjectString();
                siteId = jsonPara["siteid"].ToObjectString();

                // The sync item is looked up by both keys. If none is found, or it has an empty
                // SiteId, the method returns before any request is made, and the finally block
                // then skips InitIPRecord because swtItem is null.
                swtItem = AsApplication.SwtTaskList.Get(md5, siteId);
                if (swtItem == null || swtItem.SiteId.IsEmpty())
                {
                    return;
                }
                string url = "";
                wwHttp httpHandler = null;
                wwHttp handler = new wwHttp();
                handler.PostMode = 2;
                handler.KeepAlive = true;
                httpHandler = handler;
                // Errors are retried until three attempts have failed. For example, errors on the
                // first and second tries raise retry to 1 and 2 and loop again; a third error
                // makes it 3, which is logged and ends the method.
                int retry = 0;
                while (true)
                {
                    // The "rnd" key is only added from the second attempt on.
                    if (retry > 0) httpHandler.AddPostKey("rnd", "");
                    httpHandler.AddPostKey("md5", swtItem.SiteId.Substring(3, 8));
                    httpHandler.AddPostKey("pcid", swtItem.SN);
                    httpHandler.AddPostKey("url", url);
                    // The newest local JTime is looked up on every attempt, using the md5 value as
                    // the key for the database file.
                    long sqlLen = DaoSwtIP.GetMaxTicks(md5);
                    httpHandler.AddPostKey("JTime", sqlLen.ToString());
                    // The request URL is the item's Host followed directly by its CDN query
                    // string.
                    string getUrl = swtItem.Host + "" + swtItem.GetCdnQuery();
                    srFromFile = httpHandler.GetUrlStream(getUrl);
                    if (httpHandler.Error)
                    {
                        retry++;
                        if (retry < 3)
                        {
                            continue;
                        }
                        ErrorLog.AddLog("超过重试次数连接错误,url=" + httpHandler.ErrorMsg);
                        return;
                    }
                    break;
                }

                WebHeaderCollection headers = httpHandler.Headers;
                // A missing Content-Type header is logged and ends the download. The finally block
                // still loads the records.
                string format = headers["Content-Type"];
                if (string.IsNullOrEmpty(format))
                {
                    ErrorLog.AddLog("没有获取到要执行的SQL语句");
                    return;
                }
                // Only content types ending in application/x-gzip are read. Any other type leaves
                // the database unchanged.
                if (format.EndsWith("application/x-gzip"))
                {
                    MemoryStream ms = null;
                    // The whole body is buffered into a byte array sized by the response's
                    // ContentLength. Nothing is read when the length is 0 or unknown (not
                    // positive).
                    long l = httpHandler.ContentLength;
                    if (srFromFile != null && l > 0)
                    {
                        byte[] buff = new byte[l];
                        long num = 1024;
                        byte[] buffer = new byte[num];
                        long num2 = 1;
                        long num3 = 0;
                        while (num2 > 0)
                        {
                            // The body is read in blocks of up to 1024 bytes and appended at
                            // offset num3 until Read returns 0. For example, 2500 bytes arrive as
                            // 1024, 1024 and 452 bytes at offsets 0, 1024 and 2048.
                            num2 = srFromFile.BaseStream.Read(buffer, 0, (int)num);

                            if (num2 > 0)
                            {
                                Array.Copy(buffer, 0, buff, num3, num2);
                                num3 += num2;
                            }
                        }

                        // The stream is closed and set to null here so the finally block does not
                        // close it a second time.
                        srFromFile.Close();
                        srFromFile = null;

                        ms = new MemoryStream(buff);
                        ms.Position = 0;
                    }

                    if (ms != null)
                    {
                        // The data is saved under the md5 key, the same key used by GetMaxTicks
                        // above. The MemoryStream is then closed, although SaveData's reader has
                        // already disposed it.
                        DaoSwtIP.SaveData(md5, ms);
                        ms.Close();
                    }

                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, "DaoSwtIP.DownLoadIPData下载错误");
            }
            finally
            {
                if (srFromFile != null)
                {
                    srFromFile.Close();
                    srFromFile = null;
                }

                // InitIPRecord runs whenever an item was found, whether the download succeeded,
                // failed or returned no gzip body. The list is therefore filled from whatever the
                // local file holds.
                if (swtItem != null)
                {
                    DaoSwtIP.InitIPRecord(swtItem, md5);
                }
            }

        }
        /// <summary>
        ///     追加数据到国代库
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="ms"></param>
        /// <returns></returns>
        public static bool SaveData(string siteid, Stream ms)
        {
            // Returns false when the file is missing, the stream holds no usable lines, or any
            // step throws. Otherwise it returns the result of ExecuteTrans.
            bool result;

            var sqlite_file = GetFile(siteid);
            if (string.IsNullOrEmpty(sqlite_file))
            {
                result = false;
            }
            else
            {
                try
                {
                    //写锁 只用写这个文件
                    rwl.AcquireWriterLock(-1);

                    // From here on the variable holds the connection string, not the file path.
                    sqlite_file = SqlLiteUtil.GetSQLitePwdConnectionString(sqlite_file);
                    // 获取最后一包数据
                    DataTable dtLastTicks = SqliteHelper.GetDataTable(sqlite_file, "select * from SwtIP where JTime in (select max(JTime) from SwtIP) ");
                    // These are the IDs of the rows that share the largest stored JTime. Incoming
                    // lines with these IDs become updates, and all other lines become inserts.
                    List<int> existIds = new List<int>();
                    if (dtLastTicks != null && dtLastTicks.Rows.Count>0)
                    {
                        foreach (DataRow row in dtLastTicks.Rows)
                        {
                            existIds.Add(row["ID"].ToInt());
                        }
                    }

                    // Every command is collected in memory first, so one stream is written as a
                    // single transaction or not at all.
                    var sqls = new List<SQLiteCommand>();

                    using (StreamReader reader = new StreamReader(ms, Encoding.UTF8))
                    {
                        char[] separator = new[] { ' ' };
                        string[] fieldArray = null;
                        SQLiteParameter[] param;
                        string sql;
                        string oname = "";
                        string oip = "";
                        string oipfrom = "";
                        long tick = 0;
                        DateTime time = DateTime.Now;
                        while (true)
                        {
                            string text = reader.ReadLine();
                            if (text == null)
                            {
                                break;
                            }

                            fieldArray = text.Split(separator);
                            // Lines with fewer than seven space-separated fields are skipped.
                            if (fieldArray.Length < 7) continue;

                            var id = fieldArray[0].ToInt();
                            // Fields 1 and 2 are numeric IPs, stored both as numbers (IP1, IP2)
                            // and as the dotted text made by IntToIp (IP3, IP4). Fields 3 and 4
                            // are URL-decoded into IPf1 and IPf2.
                            long ip = ConvertTo.ToUInt(fieldArray[1]);
                            long ip2 = ConvertTo.ToUInt(fieldArray[2]);
                            var ip1_text = ConvertTo.IntToIp(ip);
                            var ip2_text = ConvertTo.IntToIp(ip2);
                            var ip3_text = HttpUtility.UrlDecode(fieldArray[3]);
                            var ip4_text = HttpUtility.UrlDecode(fieldArray[4]);
                            var jtime = fieldArray[5].ToLong();
                            var state = fieldArray[6].ToInt();
                            var lng = HttpUtility.UrlDecode(fieldArray[7]);
                            // Fields 8 to 11 are read only when a line has more than ten fields.
                            // Otherwise oname, time, oip and oipfrom keep the values from the last
                            // longer line, or their starting empty strings and the time the method
                            // began.
                            if (fieldArray.Length > 10)
                            {
                                oname = HttpUtility.UrlDecode(fieldArray[8]);
                                // Field 9 holds DateTime ticks, not formatted text.
                                time = new DateTime(fieldArray[9].ToLong());
                                oip = HttpUtility.UrlDecode(fieldArray[10]);
                                oipfrom = HttpUtility.UrlDecode(fieldArray[11]);
                            }

                            // tick ends up as the largest JTime in the stream. For example, lines
                            // with JTime 5, 9 and 7 leave tick at 9.
                            if (jtime > tick)
                            {
                                tick = jtime;
                            }

                            // 要兼容最后一包数据因为批处理大小因素没有写完整的情况
                            if (existIds.Contains(id))
                            {
                                sql = " update SwtIP set IP1=@IP1,IP2=@IP2,IP3=@IP3,IP4=@IP4,IPf1=@IPf1,IPf2=@IPf2,JTime=@JTime,State=@State,lng=@lng,oname=@oname,time=@time,oip=@oip,oipfrom=@oipfrom where ID=@ID ";
                            }
                            else
                            {
                                sql = " insert ignore into SwtIP (ID,IP1,IP2,IP3,IP4,IPf1,IPf2,JTime,State,lng,oname,time,oip,oipfrom) values(@ID,@IP1,@IP2,@IP3,@IP4,@IPf1,@IPf2,@JTime,@State,@lng,@oname,@time,@oip,@oipfrom) ";
                            }

                            param = new SQLiteParameter[]
                            {
                                new SQLiteParameter("@ID", id),
                                new SQLiteParameter("@IP1", ip),
                                new SQLiteParameter("@IP2", ip2),
                                new SQLiteParameter("@IP3", ip1_text),
                                new SQLiteParameter("@IP4", ip2_text),
                                new SQLiteParameter("@IPf1", ip3_text),
                                new SQLiteParameter("@IPf2", ip4_text),
                                new SQLiteParameter("@JTime", jtime),
                                new SQLiteParameter("@State", state),
                                new SQLiteParameter("@lng", lng),
                                new SQLiteParameter("@oname", oname),
                                new SQLiteParameter("@time", time),
                                new SQLiteParameter("@oip", oip),
                                new SQLiteParameter("@oipfrom", oipfrom)
                            };
                            sqls.Add(SqliteHelper.GetCommand(sql, CommandType.Text, param));
                        }

                        // When a positive JTime was seen, SwtIPTicks is emptied and then holds one
                        // row with that maximum. These two commands are added after all row
                        // commands, so they run in the same transaction.
                        if (tick > 0)
                        {
                            sqls.Add(SqliteHelper.GetCommand(" delete from SwtIPTicks ", CommandType.Text, null));
                            param = new SQLiteParameter[] { new SQLiteParameter("@JTime", tick) };
                            sqls.Add(SqliteHelper.GetCommand(" insert into SwtIPTicks (JTime) values(@JTime) ", CommandType.Text, param));
                        }
                    }
                    if (sqls.Count > 0)
                    {
                        result = SqliteHelper.ExecuteTrans(sqlite_file, sqls);
                    }
                    else
                    {
                        result = false;
                    }


                }
                catch (Exception e)
                {
                    result = false;
                    ErrorLog.AddErrorLog(e, "DaoSwtIP.SaveData落库时错误");
                }
                finally
                {
                    // The writer lock is released in finally, so readers are not blocked forever
                    // if parsing or the transaction throws.
                    rwl.ReleaseWriterLock();
                }


            }
            return result;
        }

        /// <summary>
        /// Reads every SwtIP row and appends it to swtItem.SwtIPList without clearing the list
        /// first, so each call adds all rows again.
        /// </summary>
        public static void InitIPRecord(ModSwtPoolSyncItem swtItem, string siteid)
        {
            try
            {

                string file = DaoSwtIP.GetFile(siteid);
                if (string.IsNullOrEmpty(file))
                {
                    return;
                }
                file = SqlLiteUtil.GetSQLitePwdConnectionString(file);
                DataTable dt = SqliteHelper.GetDataTable(file, "select * from SwtIP");
                if (dt != null)
                    foreach (DataRow row in dt.Rows)
                    {

                        // The model's IP3 and IP4 take the IPf1 and IPf2 columns, and IPFrom1 and
                        // IPFrom2 take the IP3 and IP4 columns. Tick comes from JTime, and the
                        // model's JTime comes from the time column.
                        ModSwtIPItem swt = new ModSwtIPItem
                        {
                            ID = row["ID"].ToInt(),
                            IP1 = row["IP1"].ToLong(),
                            IP2 = row["IP2"].ToLong(),
                            IP3 = row["IPf1"].ToObjectString(),
                            IP4 = row["IPf2"].ToObjectString(),
                            IPFrom1 = row["IP3"].ToObjectString(),
                            IPFrom2 = row["IP4"].ToObjectString(),
                            Tick = row["JTime"].ToLong(),
                            State = row["State"].ToInt(),
                            Lng = row["lng"].ToObjectString(),
                            OName = row["oname"].ToObjectString(),
                            JTime = row["time"].ToDateTime(),
                            OIP = row["oip"].ToObjectString(),
                            OIPFrom = row["oipfrom"].ToObjectString()
                        };
                        swtItem.SwtIPList.Add(swt);
                    }

            }
            catch (Exception e)
            {
                // Any failure, including a bad row, is logged. Rows added before the failure stay
                // in the list.
                ErrorLog.AddErrorLog(e, "初始化SWT_IP错误");
            }

        }
    }
}
