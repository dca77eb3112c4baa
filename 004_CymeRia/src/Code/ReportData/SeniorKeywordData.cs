/*
 * Turns a comma-separated keyword report from an ad channel into one encoded summary string. Each
 * TempType value carries a TempTypeAttribute, and its header names decide which CSV column fills
 * each metric; GetCustomAttribute fetches that attribute from the enum value the caller passes as
 * a number. GetSeniorKeywordData reads the file twice. The first pass finds the report's date
 * range. Between the passes it queries a SQLite history database for channel rows in that range.
 * The second pass splits each row with GetRow, sums the metrics and appends one bracketed record
 * per keyword. GetSeniorKeywordDataOld does a single pass with one database query per row. Both
 * return an empty string on a null path, a template number below 1, cancellation or any caught
 * exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Data.SQLite;
using System.Data;
using System.ComponentModel;
using System.Reflection;

namespace CymeRia.Code.ReportData
{
    /// <summary>
    /// 高级关键词表格数据
    /// </summary>
    public class SeniorKeywordData
    {
        /// <summary>
        /// 模板类型
        /// </summary>
        public enum TempType
        {
            /// <summary>
            /// 百度模板
            /// </summary>
            [TempTypeAttribute(Name = "百度关键词报告", KeywordName = "关键词", ClickCountName = "点击", ConsumptionName = "消费", ClickAvgName = "平均点击价格", ShowCountName = "展现", TimeName = "日期", TimeSplit = '至')]
            BaiduKeyWord = 1,
            /// <summary>
            /// 360模板
            /// </summary>
            [TempTypeAttribute(Name = "360关键词报告", KeywordName = "", ClickCountName = "", ConsumptionName = "", ClickAvgName = "", ShowCountName = "", TimeName = "")]
            Keyword360 = 2,
            /// <summary>
            /// 搜狗模板
            /// </summary>
            [TempTypeAttribute(Name = "搜狗关键词报告", KeywordName = "关键词", ClickCountName = "点击数", ConsumptionName = "消耗", ClickAvgName = "点击均价", ShowCountName = "展示数", TimeName = "日期", TimeSplit = '至')]
            SogouKeyword = 3,
            /// <summary>
            /// 搜狗搜索词模板
            /// </summary>
            [TempTypeAttribute(Name = "搜狗搜索词报告", KeywordName = "关键词", ClickCountName = "点击数", ConsumptionName = "消耗", ClickAvgName = "点击均价", ShowCountName = null, TimeName = "日期", TimeSplit = '至')]
            SogouSearchword = 4,
            /// <summary>
            /// 神马模板
            /// </summary>
            [TempTypeAttribute(Name = "神马关键词报告", KeywordName = "关键词", ClickCountName = "点击量", ConsumptionName = "消费", ClickAvgName = "平均点击价格", ShowCountName = "展现量", TimeName = "\"时间\"", TimeSplit = '~')]
            ShenMaKeyword = 5,
        }

        /// <summary>
        /// 模板种类
        /// </summary>
        [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
        public class TempTypeAttribute : Attribute
        {
            /// <summary>
            /// 渠道名称
            /// </summary>
            public string Name { get; set; }
            /// <summary>
            /// 关键词名称
            /// </summary>
            public string KeywordName { get; set; }
            /// <summary>
            /// 点击成本名称
            /// </summary>
            public string ClickCountName { get; set; }
            /// <summary>
            /// 消费名称
            /// </summary>
            public string ConsumptionName { get; set; }
            /// <summary>
            /// 平均点击价格
            /// </summary>
            public string ClickAvgName { get; set; }
            /// <summary>
            /// 展现量名称
            /// </summary>
            public string ShowCountName { get; set; }
            /// <summary>
            /// 日期
            /// </summary>
            public string TimeName { get; set; }
            /// <summary>
            /// 时间名称分割符
            /// </summary>
            public char TimeSplit { get; set; }
        }

        /// <summary>
        /// 获取高级关键词数据
        /// </summary>
        /// <param name="strFilePath">报表文件路径</param>
        /// <param name="nTempType">模板类型 为TempType枚举值</param>
        /// <param name="worker">线程</param>
        public string GetSeniorKeywordDataOld(string strFilePath, int nTempType, BackgroundWorker worker)
        {
            // Returns before any file access, so neither the stream nor the connection is opened
            // for these inputs.
            if (strFilePath == null || nTempType < 1) return "";
            TempType temp = (TempType)Enum.ToObject(typeof(TempType), nTempType);
            // attr supplies the header text to match for the chosen template. An empty-string
            // name, as in the 360 template, can only match an empty header cell.
            TempTypeAttribute attr = GetCustomAttribute<TempTypeAttribute>(temp);
            StringBuilder strData = new StringBuilder();
            StringBuilder strSql = new StringBuilder();
            int nNumSum = 0;
            // The parse loop stores the ConsumptionName column in clickrate, so this total sums
            // consumption values.
            double nClickRateSum = 0f;
            int nClickCountSum = 0;
            int nReadSum = 0;
            int nUnreadSum = 0;
            int nHavepedSum = 0;
            int nUndoSum = 0;
            // DateTime.MinValue marks "not set yet", which lets the first accepted row seed begin
            // and end.
            DateTime begin = DateTime.MinValue;
            DateTime end = DateTime.MinValue;
            // The command text is built once. Each accepted row reuses the same command with only
            // its parameters replaced.
            strSql.Append("Insert Into LRPlus_Ad_DataRecord(");
            strSql.Append("  Date,Channel,Keyword,Number,ClickCost,ClickRate,ClickCount,ShowCount,MaDataSourceID,BeginDate,EndDate,CreatedTime) ");
            strSql.Append(" values(@Date,@Channel,@Keyword,@Number,@ClickCost,@ClickRate,@ClickCount,@ShowCount,@MaDataSourceID,@BeginDate,@EndDate,@CreatedTime)");
            StreamReader sr = null;
            FileStream fs = null;
            try
            {
                //打开CSV文件夹
                fs = new FileStream(strFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.None);
                // Encoding.Default decodes with the machine's default code page. Header cells must
                // decode to exactly the attribute strings, or no column matches. FileShare.None
                // makes the open fail, and the catch return empty, if another process holds the
                // file open.
                sr = new StreamReader(fs, Encoding.Default);
                // Only the very first line is taken as the header row; bAttrMode is cleared after
                // it.
                bool bAttrMode = true;
                string strLine = "";
                string[] arrCloumn = null;
                int length = 0;
                //读取文件
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = strSql.ToString();
                        cmd.CommandType = CommandType.Text;
                        while ((strLine = sr.ReadLine()) != null)
                        {
                            // A cancelled worker gets an empty string rather than partial data.
                            // The using blocks and the finally still release the connection and
                            // the file.
                            if (worker.CancellationPending)
                            {
                                conn.Close();
                                return "";
                            }
                            if (bAttrMode)
                            {
                                arrCloumn = strLine.Split(',');
                                bAttrMode = false;
                                // length fixes how many cells of every later row are read. A data
                                // row shorter than the header throws on arrValue[i], and the catch
                                // then returns empty for the whole file.
                                length = arrCloumn.Length;
                                continue;
                            }
                            string[] arrValue = strLine.Split(',');
                            //赋值;
                            DateTime bgdate = DateTime.MinValue;
                            DateTime eddate = DateTime.MinValue;
                            string keyword = "";
                            int num = 0;
                            double clickrate = 0f;
                            double clickcost = 0f;
                            int clickcount = 0;

                            // Each header cell is tested against the attribute names in a fixed
                            // order. Because of the else-if chain, one column fills at most one
                            // variable.
                            for (int i = 0; i < length; i++)
                            {
                                if (attr.TimeName != null && attr.TimeName == arrCloumn[i])
                                {
                                    // With TimeSplit '至', a cell "A至B" splits into two parts,
                                    // taken as start and end. Any other part count breaks out of
                                    // the column loop, so columns after the time column keep their
                                    // defaults for this row.
                                    string[] arrTime = arrValue[i].Split(new char[] { attr.TimeSplit }, StringSplitOptions.RemoveEmptyEntries);
                                    if (arrTime.Length != 2)
                                    {
                                        break;
                                    }
                                    // A failed TryParse leaves MinValue, which makes the check
                                    // below skip the row.
                                    DateTime.TryParse(arrTime[0], out bgdate);
                                    DateTime.TryParse(arrTime[1], out eddate);
                                }
                                else if (attr.KeywordName != null && attr.KeywordName == arrCloumn[i])
                                    keyword = arrValue[i];
                                else if (attr.ClickCountName != null && attr.ClickCountName == arrCloumn[i])
                                    int.TryParse(arrValue[i], out num);
                                else if (attr.ConsumptionName != null && attr.ConsumptionName == arrCloumn[i])
                                    double.TryParse(arrValue[i], out clickrate);
                                else if (attr.ClickAvgName != null && attr.ClickAvgName == arrCloumn[i])
                                    double.TryParse(arrValue[i], out clickcost);
                                else if (attr.ShowCountName != null && attr.ShowCountName == arrCloumn[i])
                                    int.TryParse(arrValue[i], out clickcount);
                            }
                            // A row is used only when both dates parsed and a keyword cell was
                            // non-empty; other rows add nothing to totals or records.
                            if ((bgdate != DateTime.MinValue && eddate != DateTime.MinValue) && keyword.Length != 0)
                            {
                                // These three parameters bind the row's keyword and date range.
                                // The Clear below removes the previous row's set so parameters
                                // never pile up.
                                SQLiteParameter[] p =
                                {
                                    new SQLiteParameter("@Keyword",DbType.String),
                                    new SQLiteParameter("@BeginDate",DbType.Date),
                                    new SQLiteParameter("@EndDate",DbType.Date),
                                };
                                p[0].Value = keyword;
                                p[1].Value = bgdate;
                                p[2].Value = eddate;
                                int read = 0;
                                int unread = 0;
                                int haveped = 0;
                                int undo = 0;
                                if (cmd.Parameters.Count > 0)
                                    cmd.Parameters.Clear();
                                foreach (SQLiteParameter parm in p)
                                    cmd.Parameters.Add(parm);
                                //执行SQLite查询语句;

                                using (var reader = cmd.ExecuteReader())
                                {
                                    while (reader.Read())
                                    {
                                        // Each returned row adds to the four counters by comparing
                                        // SecondaryNodeID with fixed strings. For example, "(1)"
                                        // adds 1 to read, 0 to unread, 1 to haveped and 1 to undo,
                                        // while an empty value adds 0 to read and 1 to each of the
                                        // other three.
                                        string strPlanState = reader["SecondaryNodeID"].ToString();
                                        read += strPlanState == "" ? 0 : 1;
                                        unread += strPlanState == "(1)" ? 0 : 1;
                                        haveped += strPlanState == "(2)" ? 0 : 1;
                                        undo += strPlanState == "(4)" ? 0 : 1;

                                    }
                                    reader.Close();
                                }
                                //统计数据;
                                nNumSum += num;
                                nClickRateSum += clickrate;
                                nClickCountSum += clickcount;
                                nReadSum += read;
                                nUnreadSum += unread;
                                nHavepedSum += haveped;
                                nUndoSum += undo;
                                // Record layout is
                                // [keyword:num:clickrate:clickcost:clickcount:read:unread:haveped:undo]
                                // with the keyword passed through PublicClass.UrlEncode. Each
                                // record is followed by a comma that is trimmed after the loop.
                                strData.Append("[" + PublicClass.UrlEncode(keyword) + ":"
                                    + num + ":"
                                    + clickrate + ":"
                                    + clickcost + ":"
                                    + clickcount + ":"
                                    + read + ":"
                                    + unread + ":"
                                    + haveped + ":"
                                    + undo + "],");
                                // begin keeps the earliest start date of the accepted rows and end
                                // the latest end date.
                                if (begin == DateTime.MinValue || begin > bgdate)
                                    begin = bgdate;
                                if (end == DateTime.MinValue || end < eddate)
                                    end = eddate;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // File, parsing and SQLite errors all end here: the exception text is logged
                // through MyDeBug.debug and the caller gets an empty string.
                MyDeBug.debug("字符串解析出现错误！错误" + ex.ToString());
                return "";
            }
            finally
            {
                // Runs on every exit, including the cancellation return, so the reader and stream
                // are closed.
                if (sr != null)
                    sr.Close();
                if (fs != null)
                    fs.Close();
            }
            // Removes the trailing comma from the last record. An empty builder is left as is.
            if (strData.Length > 0)
                strData.Remove(strData.Length - 1, 1);
            string strResult = "日期从[" + begin.ToString("yyyy-MM-dd") + "]至[" + end.ToString("yyyy-MM-dd") + "]|"
                 + nNumSum + "|"
                 + nClickRateSum + "|"
                 + nClickCountSum + "|"
                 + nReadSum + "|"
                 + nUnreadSum + "|"
                 + nHavepedSum + "|"
                 + nUndoSum + "|["
                 + strData.ToString() + "]";
            return strData.ToString();
        }

        /// <summary>
        /// 获取高级关键词数据
        /// </summary>
        /// <param name="strFilePath">报表文件路径</param>
        /// <param name="nTempType">模板类型 为TempType枚举值</param>
        /// <param name="worker">线程</param>
        public string GetSeniorKeywordData(string strFilePath, int nTempType, BackgroundWorker worker)
        {
            // Same guard as the single-pass method: a null path or a template number below 1
            // returns empty.
            if (strFilePath == null || nTempType < 1) return "";
            TempType temp = (TempType)Enum.ToObject(typeof(TempType), nTempType);
            TempTypeAttribute attr = GetCustomAttribute<TempTypeAttribute>(temp);
            // Check strips a fixed set of ASCII and full-width punctuation and spaces and returns
            // what remains; null or empty input gives "". It is used only to decide whether a row
            // counts, and the stored keyword keeps its original text. For example, "(-)" reduces
            // to "" and that row is skipped.
            Func<string, string> Check = delegate (string strCheckKeyword)
            {
                string strKeyword = "";
                if (strCheckKeyword != null && strCheckKeyword.Length > 0)
                {
                    //过滤关键词
                    strKeyword = strCheckKeyword.Replace("-", "").Replace("——", "").Replace("_", "").Replace("一", "").Replace(",", "").Replace("，", "").Replace(".", "").Replace("、", "").Replace("。", "").Replace("+", "").Replace("&", "").Replace("^", "").Replace("？", "").Replace("\\", "").Replace("*", "").Replace("①", "").Replace("|", "").Replace("(", "").Replace(")", "").Replace("'", "").Replace("\"", "").Replace(":", "").Replace(".", "").Replace(";", "").Replace(" ", "").Replace("《", "").Replace("》", "").Replace("'", "").Replace("’", "").Replace("\"", "").Replace("\"", "").Replace("<", "").Replace(">", "").Replace("#", "").Replace("%", "").Replace("?", "").Replace("!", "").Replace("=", "").Replace("|", "").Replace("/", "").Replace("、", "").Replace("”", "").Replace("“", "").Replace("]", "");
                }
                return strKeyword;
            };
            StringBuilder strData = new StringBuilder();
            int nNumSum = 0;
            double nClickRateSum = 0f;
            int nClickCountSum = 0;
            int nReadSum = 0;
            int nUnreadSum = 0;
            int nHavepedSum = 0;
            int nUndoSum = 0;
            // Here begin and end come from the first data row whose time cell parses, not from a
            // min/max over all rows.
            DateTime begin = DateTime.MinValue;
            DateTime end = DateTime.MinValue;
            StreamReader sr = null;
            FileStream fs = null;
            try
            {
                //打开CSV文件夹
                fs = new FileStream(strFilePath, FileMode.Open, System.IO.FileAccess.Read, FileShare.None);
                sr = new StreamReader(fs, Encoding.Default);
                bool bAttrMode = true;
                string strLine = "";
                string[] arrCloumn = null;
                int length = 0;
                //获取日期
                while ((strLine = sr.ReadLine()) != null)
                {
                    if (bAttrMode)
                    {
                        arrCloumn = strLine.Split(',');
                        bAttrMode = false;
                        length = arrCloumn.Length;
                    }
                    else
                    {
                        string[] arrValue = strLine.Split(',');
                        for (int i = 0; i < length; i++)
                        {
                            if (attr.TimeName != null && attr.TimeName == arrCloumn[i])
                            {
                                // As in the older method, a cell that does not split into exactly
                                // two parts breaks out of the column loop.
                                string[] arrTime = arrValue[i].Split(new char[] { attr.TimeSplit }, StringSplitOptions.RemoveEmptyEntries);
                                if (arrTime.Length != 2)
                                {
                                    break;
                                }
                                // TryParse writes MinValue on failure, so a row with an unparsable
                                // half leaves the range unset and the next row is tried.
                                DateTime.TryParse(arrTime[0], out begin);
                                DateTime.TryParse(arrTime[1], out end);
                            }
                        }
                        if (begin != DateTime.MinValue && end != DateTime.MinValue)
                            break;
                    }

                }
                //获取渠道数据，批量对比操作;
                List<Tuple<int, string, int>> listDeviceKeyword = new List<Tuple<int, string, int>>();
                var strDeviceSQL = new StringBuilder();
                strDeviceSQL.Append(@"SELECT   C.nID
                                              ,E.strChildName
                                              ,b.ndevice from LRPlus_Ad_DataRecord A
                                               Left Join LRPlus_Ad_MADataSource B on B.nID = A.MaDataSourceID 
                                    INNER JOIN LRPlus_Ad_ChannelOption C ON B.nADChannelID = (select nID from LRPlus_Ad_ChannelOption D where D.strchildname=B.AdChannel and D.strParentName=B.strADVersion)
                                    INNER JOIN LRPlus_Ad_MenuTableName E ON E.nADChannelID = C.nID
                                    WHERE   strTableType = '关键词' and b.ndevice=@ndevice
                                    AND     date('BeginDate','0 day') >= date(@BeginDate, '0 day')
                                    AND     date('EndDate','0 day') <= date(@EndDate, '0 day')
                                    GROUP BY A.MaDataSourceID;");

                SQLiteParameter[] pms =
                {
                    new SQLiteParameter("@BeginDate",DbType.Date),
                    new SQLiteParameter("@EndDate",DbType.Date),
                };
                // The query is filtered with the range found in the first pass.
                pms[0].Value = begin;
                pms[1].Value = end;
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(PublicClass.historyfile, PublicClass.historyfilepwd)))
                {
                    conn.Open();
                    using (var cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = strDeviceSQL.ToString();
                        cmd.CommandType = CommandType.Text;
                        foreach (SQLiteParameter parm in pms)
                            cmd.Parameters.Add(parm);

                        //执行SQLite查询语句;
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                int nID = 0;
                                int nDevice = 0;
                                int.TryParse(reader["nID"].ToString(), out nID);
                                int.TryParse(reader["ndevice"].ToString(), out nDevice);
                                string strChildName = reader["strChildName"].ToString();
                                // Rows with an empty name, a non-positive nID or a device value of
                                // 1 or less are ignored.
                                if (strChildName.Length == 0 || nID <= 0 || nDevice <= 1)
                                    continue;
                                // Only the first row for each nID is kept. Later rows with the
                                // same nID are dropped even if their name or device differs.
                                if (!listDeviceKeyword.Any(p => p.Item1 == nID))
                                {
                                    Tuple<int, string, int> t = new Tuple<int, string, int>(nID, strChildName, nDevice);
                                    listDeviceKeyword.Add(t);
                                }
                            }
                        }
                    }
                }
                // Resets the header state so the second pass reads the first line as headers
                // again.
                bAttrMode = true;
                strLine = "";
                arrCloumn = null;
                length = 0;
                //开始解析
                sr.DiscardBufferedData();
                sr.BaseStream.Seek(0, SeekOrigin.Begin);
                sr.BaseStream.Position = 0;
                while ((strLine = sr.ReadLine()) != null)
                {
                    // Returns empty on cancellation; the finally block still closes the file.
                    if (worker.CancellationPending)
                    {
                        return "";
                    }
                    if (bAttrMode)
                    {
                        arrCloumn = strLine.Split(',');
                        bAttrMode = false;
                        length = arrCloumn.Length;
                        continue;
                    }
                    // GetRow rejoins quoted cells that contain commas, so cell indexes line up
                    // with the header. A row that still yields fewer cells than length throws, and
                    // the catch returns empty.
                    string[] arrValue = GetRow(strLine, length);
                    //赋值;
                    string keyword = "";
                    int num = 0;
                    double clickrate = 0f;
                    double clickcost = 0f;
                    int clickcount = 0;
                    // No time column is read in this pass. For the search-word template
                    // ShowCountName is null, so clickcount stays 0.
                    for (int i = 0; i < length; i++)
                    {
                        if (attr.KeywordName != null && attr.KeywordName == arrCloumn[i])
                            keyword = arrValue[i];
                        else if (attr.ClickCountName != null && attr.ClickCountName == arrCloumn[i])
                            int.TryParse(arrValue[i], out num);
                        else if (attr.ConsumptionName != null && attr.ConsumptionName == arrCloumn[i])
                            double.TryParse(arrValue[i], out clickrate);
                        else if (attr.ClickAvgName != null && attr.ClickAvgName == arrCloumn[i])
                            double.TryParse(arrValue[i], out clickcost);
                        else if (attr.ShowCountName != null && attr.ShowCountName == arrCloumn[i])
                            int.TryParse(arrValue[i], out clickcount);
                    }
                    // A keyword that is empty after stripping drops the row entirely; it adds
                    // nothing to the totals or records.
                    if (Check(keyword).Length == 0)
                        continue;
                    int read = 0;
                    int unread = 0;
                    int haveped = 0;
                    int undo = 0;
                    // The raw keyword is compared with strChildName by exact equality. read counts
                    // every matching entry, and unread, haveped and undo count matches whose
                    // device is 5, 6 or 7. For example, two matches with devices 5 and 7 give read
                    // 2, unread 1, haveped 0, undo 1.
                    if (listDeviceKeyword.Any(p => p.Item2 == keyword))
                    {
                        read += listDeviceKeyword.Count(p => p.Item2 == keyword);
                        unread += listDeviceKeyword.Count(p => p.Item2 == keyword && p.Item3 == 5);
                        haveped += listDeviceKeyword.Count(p => p.Item2 == keyword && p.Item3 == 6);
                        undo += listDeviceKeyword.Count(p => p.Item2 == keyword && p.Item3 == 7);
                    }
                    //统计数据;
                    nNumSum += num;
                    nClickRateSum += clickrate;
                    nClickCountSum += clickcount;
                    nReadSum += read;
                    nUnreadSum += unread;
                    nHavepedSum += haveped;
                    nUndoSum += undo;
                    // Same record layout as the single-pass method: URL-encoded keyword followed
                    // by the eight numbers, colon-separated and comma-terminated.
                    strData.Append("[" + PublicClass.UrlEncode(keyword) + ":"
                        + num + ":"
                        + clickrate + ":"
                        + clickcost + ":"
                        + clickcount + ":"
                        + read + ":"
                        + unread + ":"
                        + haveped + ":"
                        + undo + "],");
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("字符串解析出现错误！错误" + ex.ToString());
                return "";
            }
            finally
            {
                if (sr != null)
                    sr.Close();
                if (fs != null)
                    fs.Close();
            }
            // Trims the comma after the final record so the list can be wrapped in brackets.
            if (strData.Length > 0)
                strData.Remove(strData.Length - 1, 1);
            // Result is "日期从[begin]至[end]|" followed by the click, consumption, show, read,
            // unread, haveped and undo totals separated by "|", then "|[" plus the records and
            // "]". For two records this ends "|[[a:…],[b:…]]". Consumption is formatted with two
            // decimals in the current culture.
            string strDlg = "日期从[" + begin.ToString("yyyy-MM-dd") + "]至[" + end.ToString("yyyy-MM-dd") + "]|"
                 + nNumSum + "|"
                 + nClickRateSum.ToString("0.00") + "|"
                 + nClickCountSum + "|"
                 + nReadSum + "|"
                 + nUnreadSum + "|"
                 + nHavepedSum + "|"
                 + nUndoSum + "|["
                 + strData.ToString() + "]";
            return strDlg;
        }


        /// <summary>
        /// 获取枚举自定义的属性值
        /// </summary>
        /// <typeparam name="T">自定义属性，继承自Attribute</typeparam>
        /// <param name="source">枚举类型</param>
        public static T GetCustomAttribute<T>(Enum source) where T : Attribute
        {
            // Looks up the enum member's name and reflects on the public static field of that
            // name, since attributes on enum values live on those fields. A value with no named
            // member gives a null name, and GetField then throws.
            Type t = source.GetType();
            string name = Enum.GetName(t, source);
            FieldInfo field = t.GetField(name);
            // Passing false reads only attributes declared on the field itself. The first one
            // castable to T is returned, or null if there is none.
            object[] objs = field.GetCustomAttributes(typeof(T), false);
            foreach (object obj in objs)
            {
                T attr = obj as T;
                if (attr != null)
                    return attr;
            }
            return null;
        }

        #region 帮助方法
        /// <summary>
        /// 获取当前行有效值，引号内包含,的字段会重新拼接
        /// </summary>
        private string[] GetRow(string line, int cnt)
        {
            // Fast path: if a plain split already gives cnt cells, those cells are returned
            // unchanged, quotes included.
            string[] tmp = line.Split(',');
            if (tmp.Length == cnt) return tmp;
            List<string> dataArrary = new List<string>();
            int index = 0;
            bool flag = false;
            for (int i = 0; i < tmp.Length; i++)
            {
                // A cell with no quote goes straight to the output. So does a cell not starting
                // with a quote, while no quoted field has been merged yet; flag is never cleared,
                // so after the first merge such cells get the quote count below.
                if (tmp[i].IndexOf("\"") == -1 || (!flag && tmp[i][0] != '"'))
                {
                    dataArrary.Add(tmp[i]);
                    continue;
                }
                int quoteCount = 0;
                foreach (char c in tmp[i])
                {
                    if (c == '"')
                        quoteCount++;
                }
                // An even number of quotes means the quoted field opens and closes inside this one
                // cell.
                if (quoteCount % 2 == 0)
                {
                    dataArrary.Add(tmp[i]);
                    continue;
                }
                flag = true;
                index = i;
                // An odd count means the field continues. Following cells add their quotes until
                // one ends with a quote and the running count is even; the pieces are then
                // rejoined with the commas Split removed. For example, a,"x,y",b splits into a /
                // "x / y" / b; "x has one quote, y" brings the count to two and ends with a quote,
                // giving the cell "x,y" with its quotes kept.
                for (i = index + 1; i < tmp.Length; i++)
                {
                    foreach (char c in tmp[i])
                    {
                        if (c == '"')
                            quoteCount++;
                    }
                    if (tmp[i].Length > 0 && tmp[i][tmp[i].Length - 1] == '"' && quoteCount % 2 == 0)
                    {
                        StringBuilder builder = new StringBuilder();
                        for (int j = index; j <= i; j++)
                        {
                            builder.Append(tmp[j]);
                            if (j != i)
                            {
                                builder.Append(",");
                            }
                        }
                        // The outer loop resumes after the closing cell because this inner loop
                        // advanced i. If no closing cell is found, the cells from the opening
                        // quote onward add nothing and the row comes back shorter.
                        dataArrary.Add(builder.ToString());
                        break;
                    }
                }
            }
            return dataArrary.ToArray();
        }
        #endregion
    }
}
