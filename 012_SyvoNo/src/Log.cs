/*
 * Keeps operator login records and account-operation records in a per-site SQLite file, and reads
 * them back for display. Each public method first gets the file path from GetFilelog, which
 * creates the folders and copies in a template file if needed. It then takes the shared Monitor
 * lock on log_o, opens its own connection, runs its SQL and releases the lock in finally.
 * savelogin and savelogins import space-separated, URL-encoded text lines into LoadActListLogs and
 * ActList in one transaction; SearchLocal and SearchLocal1 return those rows as JObject results
 * with display labels. GetDownTicks and updatelogintick read and change counters in LastWriteTick
 * keyed by a datamonth value, and every failure is logged through MyDeBug and reported as null,
 * "err" or a "success" of "false" instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;



namespace SyvoNo
{
    /// <summary>
    /// Has only static members, so all state shared between calls is the database file on disk and
    /// the lock object below.
    /// </summary>
    class Log
    {
        /// <summary>
        /// The one lock object for every database access in this class; because Monitor is
        /// re-entrant, a thread that already holds it can enter again without blocking.
        /// </summary>
        static object log_o = new object();

        /// <summary>
        /// Returns the nine tick columns of the LastWriteTick row whose datamonth equals ctime, as
        /// boxed values in column order (tick01 first). It returns nine int zeros when no row
        /// matches, and null when the file can't be resolved or the query throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object[] GetDownTicks(DateTime ctime)
        {
            string filepath;

            // The path is resolved before the lock is taken, so an early null return never reaches
            // the finally that calls LockFlagExit.
            if ((filepath = GetFilelog(true)) == null)
            {
                return null;
            }

            try
            {
                // Taken inside the try so that the finally releases it on every path after this
                // point, including the early return from inside the reader loop.
                LockFlagEnter();
                using (SQLiteConnection db = new SQLiteConnection("Data Source=" + filepath))
                {
                    db.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(db))
                    {
                        SQLiteParameter p01 = new SQLiteParameter("@datamonth", DbType.DateTime);
                        cmd.Parameters.Add(p01);

                        // The WHERE clause tests equality, so ctime must match the stored
                        // datamonth value exactly; a value that differs by any time component
                        // finds no row.
                        p01.Value = ctime;
                        cmd.CommandText = "SELECT tick01, tick02, tick03, tick04, tick05, tick06, tick07, tick08, tick09 FROM LastWriteTick WHERE (datamonth = @datamonth)";
                        using (SQLiteDataReader r = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            // Returns on the first row read, so if several rows share this
                            // datamonth only the first one the reader yields is used.
                            while (r.Read())
                            {
                                return new object[] { r.GetValue(0), r.GetValue(1), r.GetValue(2), r.GetValue(3), r.GetValue(4), r.GetValue(5), r.GetValue(6), r.GetValue(7), r.GetValue(8) };
                            }
                        }
                    }
                }

                // With no matching row the caller still gets nine elements, but as boxed int
                // zeros, while the stored values come back as whatever type the reader gives for
                // each column.
                return new object[] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };
            }
            catch (Exception ex)
            {
                MyDeBug.debug("GetDownTicks:" + ex.ToString());
                // Callers can tell a failure (null) from an empty month (all zeros) only by this
                // null.
                return null;
            }
            finally
            {
                LockFlagExit();
            }

        }

        /// <summary>
        /// Builds the same folder chain as GetFilelog but ends in LoadActListLogs.config; with
        /// createfile true a missing file is first copied from the shared template.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetFile(bool createfile)
        {
            try
            {
                // Environment.SpecialFolder.Personal is the user's Documents folder, so each
                // Windows user gets a separate copy under LRDataName and then SITEID.
                string path = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + LRPara.LRDataName + "\\";

                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.DirectoryInfo directoryInfo = System.IO.Directory.CreateDirectory(path);
                }

                path = path + LRPara.SITEID + "\\";

                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.DirectoryInfo directoryInfo = System.IO.Directory.CreateDirectory(path);
                }

                path = path + "LoadActListLogs.config";

                // A freshly copied file is returned straight away and skips the attribute reset
                // below.
                if ((!System.IO.File.Exists(path)) && createfile)
                {
                    System.IO.File.Copy(LRPara.LRPATH + "\\data\\SyvoNo\\historysql.config", path);
                    return path;
                }

                if (!System.IO.File.Exists(path))
                {
                    return null;
                }

                // normalize file attributes
                if (File.GetAttributes(path) != FileAttributes.Normal)
                {
                    // Clears flags such as ReadOnly that the file may carry, so that later writes
                    // through SQLite can succeed.
                    File.SetAttributes(path, FileAttributes.Normal);
                }

                return path;
            }
            catch (Exception ex)
            {
                MyDeBug.debug("GetFile:" + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Returns the path of the SQLite file that every database method in this class uses:
        /// Documents, then LRPara.LRDataName, then LRPara.SITEID, then LoginLog4.config. Each
        /// caller passes true, so a missing file is created from the template. Any exception, such
        /// as a missing template or a denied folder, is logged and turned into null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetFilelog(bool createfile)
        {
            try
            {
                // Each folder level is created only if it doesn't exist, and
                // Directory.CreateDirectory does not fail on a folder that is already there.
                string path = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + LRPara.LRDataName + "\\";

                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.DirectoryInfo directoryInfo = System.IO.Directory.CreateDirectory(path);
                }

                path = path + LRPara.SITEID + "\\";

                if (!System.IO.Directory.Exists(path))
                {
                    System.IO.DirectoryInfo directoryInfo = System.IO.Directory.CreateDirectory(path);
                }

                path = path + "LoginLog4.config";

                // The template is opened with SQLiteConnection by every caller, so it has to be a
                // SQLite database that already contains the LastWriteTick, LoadActListLogs and
                // ActList tables.
                if ((!System.IO.File.Exists(path)) && createfile)
                {
                    System.IO.File.Copy(LRPara.LRPATH + "\\data\\SyvoNo\\historysql.config", path);
                    return path;
                }

                if (!System.IO.File.Exists(path))
                {
                    // Reached only when createfile is false and the file doesn't exist.
                    return null;
                }

                // normalize file attributes
                if (File.GetAttributes(path) != FileAttributes.Normal)
                {
                    // ReadOnly or Hidden flags left on the file are replaced by Normal before the
                    // path is handed to SQLite.
                    File.SetAttributes(path, FileAttributes.Normal);
                }

                return path;
            }
            catch (Exception ex)
            {
                // An I/O failure here makes every public method return its "no file" result (null
                // or an empty JObject).
                MyDeBug.debug("GetFilelog:" + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Adds oo[0] to tick06 and sets tick07 to oo[1] in the LastWriteTick row whose datamonth
        /// equals ctime. If no row exists, a new one is inserted with those two values. Returns
        /// "ok" when exactly one row was affected, "err" otherwise or on exception, and null when
        /// there is no file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string updatelogintick(DateTime ctime, params object[] oo)
        {
            string filepath;

            if ((filepath = GetFilelog(true)) == null)
            {
                return null;
            }
            try
            {
                LockFlagEnter();
                using (SQLiteConnection db = new SQLiteConnection("Data Source=" + filepath))
                {
                    db.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(db))
                    {
                        SQLiteParameter p01 = new SQLiteParameter("@datamonth", DbType.DateTime);
                        SQLiteParameter p03 = new SQLiteParameter("@tick01", DbType.Int32);
                        // The variable names are swapped against the parameter names: p03 binds
                        // @tick01 (Int32, the increment) and p02 binds @tick02 (Int64, the value
                        // that replaces tick07).
                        SQLiteParameter p02 = new SQLiteParameter("@tick02", DbType.Int64);

                        cmd.Parameters.Add(p01);
                        cmd.Parameters.Add(p03);
                        cmd.Parameters.Add(p02);
                        int j;
                        p01.Value = ctime;
                        // oo needs at least two elements; a shorter array throws
                        // IndexOutOfRangeException, which is caught and ends in "err".
                        p03.Value = ((object[])oo)[0];
                        p02.Value = ((object[])oo)[1];
                        // Worked example: a row with tick06 = 5 and tick07 = 100, called with oo =
                        // {3, 250}, ends with tick06 = 8 and tick07 = 250; tick06 grows on each
                        // call while tick07 is overwritten.
                        cmd.CommandText = "UPDATE  LastWriteTick SET tick06 = tick06 + @tick01, tick07 = @tick02 WHERE (LastWriteTick.datamonth = @datamonth)";

                        j = cmd.ExecuteNonQuery();

                        // ExecuteNonQuery returned 0, so no row has this datamonth yet; the same
                        // bound parameters feed the INSERT, so the first value starts as the count
                        // itself, not as an increment.
                        if (j == 0)
                        {
                            cmd.CommandText = "INSERT INTO LastWriteTick (tick06, tick07,datamonth)  VALUES (@tick01, @tick02, @datamonth)";
                            j = cmd.ExecuteNonQuery();
                        }

                        // Only an exact count of one counts as success; an update that touched
                        // more than one row with the same datamonth falls through to "err".
                        if (j == 1)
                        {
                            return "ok";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("updatelogintick:" + ex.ToString());
            }
            finally
            {
                LockFlagExit();
            }
            // Reached after a caught exception and whenever the affected row count isn't exactly
            // one.
            return "err";
        }

        /// <param name="strType">操作类型: "add" 添加操作员, "del" 删除操作员, "editiplist" 修改登录的IP地址, "editmaclist" 修改登录的MAC地址, "bindklk" 绑定口令卡, "cancelmac" 取消IP/MAC绑定, "edit" 管理员修改客服登录名, "edit1" 客服自己修改登录名</param>
        /// <param name="operatorname">登录名</param>
        /// <param name="loginip">登录IP地址</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JObject SearchLocal(DateTime begin, DateTime end, object strType, object operatorname, object loginip)
        {
            // Returns the LoadActListLogs rows of one operation type whose dotime lies in [begin,
            // end], both ends included, ordered by dotime. The result holds an "oname" array of
            // distinct operator names, a "log" array of row objects and "success". When the file
            // can't be resolved the JObject is returned empty, with no "success" key at all.
            string filepath;
            JObject jsonObject = new JObject();

            if ((filepath = GetFilelog(true)) == null)
            {
                return jsonObject;
            }
            
            try
            {
                LockFlagEnter();

                using (SQLiteConnection db = new SQLiteConnection("Data Source=" + filepath))
                {
                    db.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(db))
                    {
                        SQLiteParameter p01 = new SQLiteParameter("@starttime", DbType.DateTime);
                        SQLiteParameter p02 = new SQLiteParameter("@endtime", DbType.DateTime);
                        SQLiteParameter p03 = new SQLiteParameter("@type", DbType.String);
                        SQLiteParameter p04 = new SQLiteParameter("@oname", DbType.String);
                        SQLiteParameter p05 = new SQLiteParameter("@ip", DbType.String);

                        string op = "";
                        string ip = "";

                        cmd.Parameters.Add(p01);
                        cmd.Parameters.Add(p02);
                        cmd.Parameters.Add(p03);

                        // The filter arguments are cast to string, so they must be null or
                        // strings; null or empty leaves the filter out, and any other type throws
                        // into the catch and gives "success" "false".
                        if (!String.IsNullOrEmpty((string)operatorname))
                        {
                            op = " AND (oname = @oname) ";
                            p04.Value = operatorname;
                            cmd.Parameters.Add(p04);
                        }

                        if (!String.IsNullOrEmpty((string)loginip))
                        {
                            // Matches the text anywhere in ip or in the computed ip3 column; the %
                            // wildcards are added around the value here, so callers pass the bare
                            // text.
                            ip = " AND (ip like @ip or ip3 like @ip) ";
                            p05.Value = "%" + loginip + "%";
                            cmd.Parameters.Add(p05);
                        }

                        p01.Value = begin;
                        p02.Value = end;
                        p03.Value = strType;

                        // Only the fixed fragments op and ip are joined into the SQL text, while
                        // every user value stays a bound parameter. In SQLite, || with a NULL
                        // operand gives NULL, so ip3 is NULL when ip1 or ip2 is NULL.
                        cmd.CommandText = "SELECT id,ip, ip1 || ' ' || ip2 as ip3, type , log1, log2,log3,log4,log5,log6,klknum,oname,dotime FROM LoadActListLogs WHERE (dotime >= @starttime) AND (dotime <= @endtime) AND (type = @type) " + op + ip + " ORDER BY dotime";

                        using (SQLiteDataReader r = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            JArray oname = new JArray();
                            JArray log = new JArray();

                            while (r.Read())
                            {
                                // Kept as the raw stored code, which is needed for the bindklk
                                // tests below; the output "type" gets the display label instead.
                                string type = r["type"].ToString();

                                JObject ja = new JObject();

                                ja.Add("id", r["id"].ToString());
                                ja.Add("ip", r["ip"].ToString());
                                ja.Add("ip3", r["ip3"].ToString());
                                // A type code GetDespalayName doesn't know is shown as an empty
                                // string.
                                ja.Add("type", GetDespalayName(type));
                                ja.Add("log1", r["log1"].ToString());
                                ja.Add("log2", r["log2"].ToString());
                                if (type == "bindklk") //只有绑定时才需要隐藏
                                {
                                    // For bindklk rows, each '|'-separated part of log1 and log2
                                    // gets a "******" prefix. For example "A|B" becomes
                                    // "******A|******B", and an empty field stays "", because
                                    // splitting "" gives one empty part and that part hits the
                                    // empty branch.
                                    string[] klk1 = r["log1"].ToString().Split('|');
                                    string[] klk2 = r["log2"].ToString().Split('|');

                                    for (int i = 0; i < klk1.Length; i++)
                                    {
                                        if (i == 0)
                                        {
                                            ja["log1"] = string.IsNullOrEmpty(r["log1"].ToString()) ? "" : "******" + klk1[i];
                                        }
                                        else
                                        {
                                            // ja["log1"] is a JToken; adding a string to it goes
                                            // through the token's string conversion, so the parts
                                            // build up as one string.
                                            ja["log1"] = ja["log1"] + (string.IsNullOrEmpty(r["log1"].ToString()) ? "" : "|******" + klk1[i]);
                                        }
                                    }
                                    for (int i = 0; i < klk2.Length; i++)
                                    {
                                        if (i == 0)
                                        {
                                            ja["log2"] = string.IsNullOrEmpty(r["log2"].ToString()) ? "" : "******" + klk2[i];
                                        }
                                        else
                                        {
                                            ja["log2"] = ja["log2"] + (string.IsNullOrEmpty(r["log2"].ToString()) ? "" : "|******" + klk2[i]);
                                        }
                                    }
                                }
                                ja.Add("log3", r["log3"].ToString());
                                ja.Add("log4", r["log4"].ToString());
                                ja.Add("log5", r["log5"].ToString());
                                ja.Add("log6", r["log6"].ToString());
                                // A non-empty klknum is always prefixed with "******", whatever
                                // the row's type.
                                ja.Add("klknum", string.IsNullOrEmpty(r["klknum"].ToString()) ? "" : "******" + r["klknum"]);
                                // For bindklk rows the shown operator name is replaced by
                                // PublicDataString.String2, but the distinct-name list below still
                                // collects the stored oname.
                                ja.Add("oname", r["type"].ToString() == "bindklk" ? PublicDataString.String2 : r["oname"].ToString());
                                // Goes through CheckData so that dotime, whether stored as text or
                                // as a date, is shown in one fixed 24-hour format.
                                ja.Add("dotime", CheckData.DateTime_ToString(CheckData.Check_DateTime(r["dotime"]), "yyyy-MM-dd HH:mm:ss"));
                                log.Add(ja);

                                // A linear scan keeps the names distinct in order of first
                                // appearance; since rows come sorted by dotime, that is the order
                                // of each name's earliest entry.
                                bool isAdd = true;
                                foreach (var name in oname)
                                {
                                    if (name.ToString() == r["oname"].ToString())
                                    {
                                        isAdd = false;
                                        break;
                                    }
                                }
                                if (isAdd)
                                {
                                    oname.Add(r["oname"].ToString());
                                }
                            }

                            // These keys are added only after every row was read, so a failure
                            // partway leaves only "success" "false" from the catch.
                            jsonObject.Add("oname", oname);
                            jsonObject.Add("log", log);
                            jsonObject.Add("success", "true");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                jsonObject.Add("success", "false");
                MyDeBug.debug("SearchLocal:" + ex.ToString());
            }
            finally
            {
                LockFlagExit();
            }
            return jsonObject;
        }


        /// <param name="oname">登录名</param>
        /// <param name="ip">登录IP地址</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JObject SearchLocal1(DateTime begin, DateTime end, object oname, object ip)
        {
            // Returns ActList login activity with vtime in [begin, end]. It first collects the
            // distinct operator names in the range, then queries each name that contains the oname
            // text, keeping only rows whose ip or ipfrom contains the ip text. When no name falls
            // in the range, the JObject is returned without any keys.
            string filepath;
            List<string> list = new List<string>();
            JObject jsonObject = new JObject();

            // The logins are read from the login log file, where savelogins writes them.
            if ((filepath = GetFilelog(true)) == null)
            {
                MyDeBug.debug("SearchLocal1 sqlpath null");
                return jsonObject;
            }

            try
            {
                LockFlagEnter();

                using (SQLiteConnection db = new SQLiteConnection("Data Source=" + filepath))
                {
                    db.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(db))
                    {
                        SQLiteParameter p01 = new SQLiteParameter("@starttime", DbType.DateTime);
                        SQLiteParameter p02 = new SQLiteParameter("@endtime", DbType.DateTime);

                        cmd.Parameters.Add(p01);
                        cmd.Parameters.Add(p02);

                        p01.Value = begin;
                        p02.Value = end;


                        // The first pass reads only names. sip is read but not used, so the ip
                        // filter is applied only in the second pass.
                        cmd.CommandText = "SELECT oname,ip FROM ActList WHERE (vtime >= @starttime) AND (vtime <= @endtime) ORDER BY vtime";

                        using (SQLiteDataReader r = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            while (r.Read())
                            {
                                string sname = "";
                                string sip = "";

                                sname = r["oname"].ToString();
                                sip = r["ip"].ToString();

                                // List.Contains makes this quadratic in the number of distinct
                                // names, and it keeps them in the order they first appear by
                                // vtime.
                                if (!list.Contains(sname))
                                {
                                    list.Add(sname);
                                }
                            }
                        }

                        // With an empty list no "name", "dal" or "success" key is added, so
                        // callers see an empty object much like the one for a missing file.
                        if (list.Count() > 0)
                        {
                            using (SQLiteCommand cmd1 = new SQLiteCommand(db))
                            {
                                SQLiteParameter p11 = new SQLiteParameter("@starttime", DbType.DateTime);
                                SQLiteParameter p12 = new SQLiteParameter("@endtime", DbType.DateTime);
                                SQLiteParameter p13 = new SQLiteParameter("@Oname", DbType.String);

                                p11.Value = begin;
                                p12.Value = end;
                                // Gives the parameter a starting value; it is reassigned to each
                                // operator name before every ExecuteReader call.
                                p13.Value = "";     //带来初值

                                cmd1.Parameters.Add(p11);
                                cmd1.Parameters.Add(p12);
                                cmd1.Parameters.Add(p13);

                                cmd1.CommandText = "SELECT oname, actkind,vtime,ip,ipfrom,klknum, maclist,iplist,weixinname FROM ActList WHERE (vtime >= @starttime) AND (vtime <= @endtime) AND (oname = @Oname)  ORDER BY vtime";

                                JArray dal = new JArray();
                                JArray name = new JArray();
                                for (int i = 0; i < list.Count(); i++)
                                {
                                    // "name" gets every operator in the range even when the oname
                                    // filter skips that operator's rows, so it can list names that
                                    // have no entries in "dal".
                                    name.Add(list[i]);
                                    // The oname filter matches a substring with the culture-aware
                                    // string.IndexOf, so "ad" selects both "admin" and "lead"; an
                                    // empty or null filter selects every name.
                                    if ((string.IsNullOrEmpty((string)oname)) || (!string.IsNullOrEmpty(list[i]) && list[i].IndexOf((string)oname) != -1))
                                    {
                                        p13.Value = list[i];
                                        // The same command runs once per selected name with only
                                        // @Oname changed; each reader is disposed before the next
                                        // run, so "dal" is grouped by name in first-appearance
                                        // order and by vtime within each name.
                                        using (SQLiteDataReader r1 = (SQLiteDataReader)cmd1.ExecuteReader())
                                        {
                                            while (r1.Read())
                                            {
                                                string sip = r1["ip"].ToString();
                                                string sip1 = r1["ipfrom"].ToString();

                                                // Substring match in either the login IP or the
                                                // ipfrom text; a row that matches in neither is
                                                // skipped.
                                                if (!string.IsNullOrEmpty((string)ip))
                                                {
                                                    if (sip.IndexOf((string)ip) <= -1 && sip1.IndexOf((string)ip) <= -1)
                                                    {
                                                        continue;
                                                    }
                                                }

                                                // The stored actkind code picks the label below. An
                                                // unlisted code such as 9 is shown as "未知：9", and a
                                                // value Check_Int can't parse becomes whatever that
                                                // helper returns.
                                                int q = CheckData.Check_Int(r1["actkind"]);
                                                string sklk = r1["klknum"].ToString();
                                                JObject ja = new JObject();

                                                ja.Add("operatorname", r1["oname"].ToString());
                                                ja.Add("acttime", CheckData.DateTime_ToString(CheckData.Check_DateTime(r1["vtime"]), "yyyy-MM-dd HH:mm:ss"));

                                                switch (q)
                                                {
                                                    default:
                                                        ja.Add("actkind", "未知：" + q);
                                                        break;
                                                    case 0:
                                                        ja.Add("actkind", "");
                                                        break;
                                                    case 1:
                                                        // "-changestate" is the marker savelogins writes
                                                        // into klknum for a state change as opposed to a
                                                        // fresh login, so codes 1 to 3 get a different label
                                                        // for each case.
                                                        if (sklk == "-changestate")
                                                        {
                                                            ja.Add("actkind", "上线（切换状态）");
                                                        }
                                                        else
                                                        {
                                                            ja.Add("actkind", "上线（登录）");
                                                        }
                                                        break;
                                                    case 2:
                                                        if (sklk == "-changestate")
                                                        {
                                                            ja.Add("actkind", "繁忙（切换状态）");
                                                        }
                                                        else
                                                        {
                                                            ja.Add("actkind", "繁忙（登录）");
                                                        }
                                                        break;
                                                    case 3:
                                                        if (sklk == "-changestate")
                                                        {
                                                            ja.Add("actkind", "离开（切换状态）");
                                                        }
                                                        else
                                                        {
                                                            ja.Add("actkind", "离开（登录）");
                                                        }
                                                        break;
                                                    case 4:
                                                        ja.Add("actkind", "注销");
                                                        break;
                                                    case 5:
                                                        // For code 5, savelogins stores the sixth field
                                                        // unmasked in klknum, and it appears here inside the
                                                        // label text.
                                                        if (!string.IsNullOrEmpty(sklk))
                                                        {
                                                            ja.Add("actkind", "强制下线（操作员：" + sklk + ")");
                                                        }
                                                        else
                                                        {
                                                            ja.Add("actkind", "强制下线");
                                                        }
                                                        break;
                                                    case 6:
                                                        ja.Add("actkind", "被挤下线");
                                                        break;
                                                }

                                                ja.Add("loginip", r1["ip"].ToString());
                                                ja.Add("ipfrom", r1["ipfrom"].ToString());
                                                ja.Add("klknum", r1["klknum"].ToString());
                                                ja.Add("maclist", r1["maclist"].ToString());
                                                ja.Add("iplist", r1["iplist"].ToString());
                                                ja.Add("weixinname", r1["weixinname"].ToString());

                                                dal.Add(ja);
                                            }
                                        }
                                    }
                                }

                                // "success" is added only after every selected name was queried; a
                                // failure partway through leaves only the "success" "false" from
                                // the catch.
                                jsonObject.Add("name", name);
                                jsonObject.Add("dal", dal);
                                jsonObject.Add("success", "true");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The catch logs with the prefix "SearchLocal:", so log entries from both search
                // methods share that prefix.
                jsonObject.Add("success", "false");
                MyDeBug.debug("SearchLocal:" + ex.ToString());
            }
            finally
            {
                LockFlagExit();
            }
            return jsonObject;
        }

        /// <summary>
        /// Maps a LoadActListLogs type code to its Chinese display label. Any code not listed here,
        /// and null, both give an empty string, because a null string in a switch matches no case.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetDespalayName(object strType)
        {
            string dname = "";

            // An argument that is neither null nor a string throws InvalidCastException here; the
            // one caller shown passes the text of a reader column.
            string type = (string)strType;

            switch (type)
            {
                case "add":
                    dname = "添加操作员";
                    break;
                case "del":
                    dname = "删除操作员";
                    break;
                case "editiplist":
                    dname = "修改登录的IP地址";
                    break;
                case "editmaclist":
                    dname = "修改登录的MAC地址";
                    break;
                case "bindklk":
                    dname = "绑定口令卡";
                    break;
                case "cancelmac":
                    dname = "取消IP/MAC绑定";
                    break;
                case "edit":
                    dname = "管理员修改客服登录名";
                    break;
                case "edit1":
                    dname = "客服自己修改登录名";
                    break;
            }

            return dname;
        }

        /// <summary>
        /// Imports LoadActListLogs rows from a UTF-8 text stream, one row per line. Each line holds
        /// space-separated, URL-encoded fields: oname, type, ip, ip1, ip2, a tick count for dotime,
        /// log1, log2 and klknum. Returns "ok" after commit, "err" on any exception (nothing from
        /// that batch is kept), and null when there is no file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string savelogin(object ms)
        {
            string filepath;
            if ((filepath = GetFilelog(true)) == null)
            {
                return null;
            }
            try
            {
                LockFlagEnter();
                using (SQLiteConnection db = new SQLiteConnection("Data Source=" + filepath))
                {
                    db.Open();
                    // All inserts share one transaction, so the batch is committed once; if
                    // anything throws, Commit is never reached and disposing the transaction rolls
                    // back every line read so far.
                    using (SQLiteTransaction trans = (SQLiteTransaction)db.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(db))
                        {
                            SQLiteParameter p01 = new SQLiteParameter("@ip", DbType.String);
                            cmd.Parameters.Add(p01);
                            SQLiteParameter p02 = new SQLiteParameter("@ip1", DbType.String);
                            cmd.Parameters.Add(p02);
                            SQLiteParameter p11 = new SQLiteParameter("@ip2", DbType.String);
                            cmd.Parameters.Add(p11);
                            SQLiteParameter p03 = new SQLiteParameter("@type", DbType.String);
                            cmd.Parameters.Add(p03);

                            SQLiteParameter p04 = new SQLiteParameter("@log1", DbType.String);
                            cmd.Parameters.Add(p04);
                            SQLiteParameter p05 = new SQLiteParameter("@log2", DbType.String);
                            cmd.Parameters.Add(p05);
                            SQLiteParameter p06 = new SQLiteParameter("@log3", DbType.String);
                            cmd.Parameters.Add(p06);
                            SQLiteParameter p07 = new SQLiteParameter("@log4", DbType.String);
                            cmd.Parameters.Add(p07);
                            SQLiteParameter p08 = new SQLiteParameter("@log5", DbType.String);
                            cmd.Parameters.Add(p08);
                            SQLiteParameter p09 = new SQLiteParameter("@log6", DbType.String);
                            cmd.Parameters.Add(p09);
                            SQLiteParameter p13 = new SQLiteParameter("@klknum", DbType.String);
                            cmd.Parameters.Add(p13);
                            SQLiteParameter p12 = new SQLiteParameter("@oname", DbType.String);
                            cmd.Parameters.Add(p12);
                            SQLiteParameter p10 = new SQLiteParameter("@dotime", DbType.DateTime);
                            cmd.Parameters.Add(p10);

                            // One prepared INSERT is reused for every line; only the parameter
                            // values change, and they are reassigned before each run so nothing
                            // carries over from the previous line.
                            cmd.CommandText = "INSERT INTO LoadActListLogs (ip, ip1, ip2, type , log1, log2,log3,log4,log5,log6,oname,dotime,klknum) VALUES (@ip, @ip1, @ip2, @type, @log1, @log2, @log3, @log4, @log5, @log6,@oname,@dotime, @klknum)";

                            // ms must be a Stream, or the cast throws into the catch. Disposing
                            // the StreamReader also closes that stream, so callers can't use it
                            // afterwards.
                            using (StreamReader sr = new StreamReader((Stream)ms, System.Text.Encoding.UTF8))
                            {
                                string str2;
                                string[] s;
                                char c = ' ';

                                while ((str2 = sr.ReadLine()) != null)
                                {
                                    s = str2.Split(c);

                                    // A line with fewer than nine fields (an empty line counts as
                                    // one field) is skipped without notice; a line with more is
                                    // used and the extra fields are ignored.
                                    if (s.Length < 9)
                                    {
                                        continue;
                                    }

                                    // log3 to log6 are always stored as empty strings, because the
                                    // line format has no fields for them.
                                    p06.Value = "";
                                    p07.Value = "";
                                    p08.Value = "";
                                    p09.Value = "";

                                    // Fields are URL-decoded because a space inside a value would
                                    // otherwise split it into two fields; for example a value
                                    // encoded as "a+b" is stored as "a b".
                                    p03.Value = System.Web.HttpUtility.UrlDecode(s[1]);
                                    p04.Value = System.Web.HttpUtility.UrlDecode(s[6]);
                                    p05.Value = System.Web.HttpUtility.UrlDecode(s[7]);
                                    p01.Value = System.Web.HttpUtility.UrlDecode(s[2]);
                                    p02.Value = System.Web.HttpUtility.UrlDecode(s[3]);
                                    p11.Value = System.Web.HttpUtility.UrlDecode(s[4]);
                                    p12.Value = System.Web.HttpUtility.UrlDecode(s[0]);
                                    // The sixth field is read as DateTime ticks, the count of
                                    // 100-nanosecond intervals since 0001-01-01, and not as
                                    // formatted text. A tick count out of range makes the DateTime
                                    // constructor throw, which fails the whole batch.
                                    p10.Value = new DateTime(CheckData.Check_Long(s[5]));
                                    p13.Value = System.Web.HttpUtility.UrlDecode(s[8]);

                                    int j = cmd.ExecuteNonQuery();
                                }
                            }
                        }

                        // Runs only after every line was inserted; the return below is still
                        // inside the try, so the finally releases the lock after the commit.
                        trans.Commit();
                    }
                    return "ok";
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("savelogin:" + ex.ToString());
            }
            finally
            {
                LockFlagExit();
            }
            return "err";
        }

        /// <summary>
        /// Imports ActList login-activity rows from a UTF-8 text stream, one row per line, in one
        /// transaction. The first six space-separated, URL-encoded fields are oname, ip, two parts
        /// of ipfrom, a tick count for vtime and actkind. Fields 7 to 11 are optional, and the
        /// eleventh marks a state change. Results are "ok", "err" with the batch rolled back, or
        /// null when there is no file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string savelogins(object ms)
        {
            string filepath;
            if ((filepath = GetFilelog(true)) == null)
            {
                return null;
            }

            try
            {
                LockFlagEnter();
                using (SQLiteConnection db = new SQLiteConnection("Data Source=" + filepath))
                {
                    db.Open();
                    using (SQLiteTransaction trans = (SQLiteTransaction)db.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(db))
                        {
                            SQLiteParameter p12 = new SQLiteParameter("@oname", DbType.String);
                            cmd.Parameters.Add(p12);
                            SQLiteParameter p01 = new SQLiteParameter("@ip", DbType.String);
                            cmd.Parameters.Add(p01);
                            SQLiteParameter p02 = new SQLiteParameter("@ipfrom", DbType.String);
                            cmd.Parameters.Add(p02);
                            SQLiteParameter p10 = new SQLiteParameter("@vtime", DbType.DateTime);
                            cmd.Parameters.Add(p10);
                            SQLiteParameter p03 = new SQLiteParameter("@actkind", DbType.Int32);
                            cmd.Parameters.Add(p03);

                            SQLiteParameter p13 = new SQLiteParameter("@klknum", DbType.String);
                            cmd.Parameters.Add(p13);
                            SQLiteParameter p04 = new SQLiteParameter("@maclist", DbType.String);
                            cmd.Parameters.Add(p04);
                            SQLiteParameter p05 = new SQLiteParameter("@iplist", DbType.String);
                            cmd.Parameters.Add(p05);
                            SQLiteParameter p06 = new SQLiteParameter("@weixinname", DbType.String);
                            cmd.Parameters.Add(p06);

                            // SearchLocal1 reads back what this writes, keyed on oname and vtime,
                            // and uses the klknum value to tell state changes from logins and to
                            // show forced-logout operators.
                            cmd.CommandText = "INSERT INTO ActList (oname, ip, ipfrom, vtime, actkind , klknum, maclist,iplist,weixinname) VALUES (@oname, @ip, @ipfrom, @vtime, @actkind, @klknum, @maclist,@iplist,@weixinname)";

                            using (StreamReader sr = new StreamReader((Stream)ms, System.Text.Encoding.UTF8))
                            {
                                string str2;
                                string[] s = null;
                                string s4 = string.Empty;
                                char c = ' ';
                                int temp;

                                while ((str2 = sr.ReadLine()) != null)
                                {
                                    // The first six fields are read without a length check, so any
                                    // line with fewer than six fields, including an empty line,
                                    // throws IndexOutOfRangeException and fails the whole batch.
                                    s = str2.Split(c);

                                    p12.Value = System.Web.HttpUtility.UrlDecode(s[0]);
                                    p01.Value = System.Web.HttpUtility.UrlDecode(s[1]);
                                    // ipfrom is joined from two fields with one space, so "x y" in
                                    // the file is stored as "x y" and the ip filter in
                                    // SearchLocal1 can match either part.
                                    p02.Value = System.Web.HttpUtility.UrlDecode(s[2]) + " " + System.Web.HttpUtility.UrlDecode(s[3]);
                                    p10.Value = new DateTime(CheckData.Check_Long(s[4]));
                                    p03.Value = CheckData.Check_Int(s[5]);

                                    p13.Value = "";
                                    p04.Value = "";
                                    p05.Value = "";
                                    p06.Value = "";

                                    string state = string.Empty;
                                    bool isState = false;      //是否是切换状态的操作
                                    // Parsed again into temp because p03.Value holds the same
                                    // number only as a boxed object.
                                    temp = CheckData.Check_Int(s[5]);

                                    // The presence of an eleventh field, even an empty one, is
                                    // what marks the line as a state change; its decoded text is
                                    // then checked below.
                                    if (s.Length > 10)
                                    {
                                        isState = true;
                                        state = System.Web.HttpUtility.UrlDecode(s[10]);
                                    }

                                    // Everything after the sixth field is optional and nested by
                                    // length, so a line with eight fields sets klknum and maclist
                                    // but leaves iplist and weixinname as the empty strings set
                                    // above.
                                    if (s.Length > 6)
                                    {
                                        s4 = System.Web.HttpUtility.UrlDecode(s[6]);

                                        if (temp >= 1 && temp <= 3)
                                        {
                                            // Example: actkind 2 with eleven fields where the
                                            // seventh and eleventh are both empty stores
                                            // "-changestate", which SearchLocal1 shows as
                                            // "繁忙（切换状态）". With ten fields, or a non-empty seventh
                                            // field, the raw seventh field is stored instead and
                                            // the row is shown as a login.
                                            if (isState && string.IsNullOrEmpty(state) && string.IsNullOrEmpty(s4))
                                            {
                                                p13.Value = "-changestate";
                                            }
                                            else
                                            {
                                                p13.Value = s4;
                                            }
                                        }
                                        else if (temp == 5)
                                        {
                                            // Forced logout (code 5) keeps the seventh field
                                            // unmasked, since SearchLocal1 puts it into the label
                                            // as the operator's name.
                                            p13.Value = s4;
                                        }
                                        else
                                        {
                                            // Every other code stores a non-empty seventh field
                                            // with a "******" prefix, and an empty one as "".
                                            p13.Value = string.IsNullOrEmpty(s4) ? "" : "******" + s4;
                                        }

                                        if (s.Length > 7)
                                        {
                                            p04.Value = System.Web.HttpUtility.UrlDecode(s[7]);

                                            if (s.Length > 8)
                                            {
                                                p05.Value = System.Web.HttpUtility.UrlDecode(s[8]);

                                                if (s.Length > 9)
                                                {
                                                    p06.Value = System.Web.HttpUtility.UrlDecode(s[9]);
                                                }
                                            }
                                        }
                                    }

                                    // The return value isn't checked; a constraint failure on
                                    // insert throws instead, and that ends the batch in the catch.
                                    int j = cmd.ExecuteNonQuery();
                                }
                            }
                        }

                        // Only reached after every line was inserted; an exception before this
                        // point leaves the transaction uncommitted, and disposing it rolls back
                        // the earlier inserts of this batch.
                        trans.Commit();
                    }
                    return "ok";
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("savelogin:" + ex.ToString());
            }
            finally
            {
                LockFlagExit();
            }
            return "err";
        }

        /// <summary>
        /// Takes the class-wide lock; every call must be matched by LockFlagExit on the same
        /// thread, which the callers here do in a finally block.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LockFlagEnter()
        {
            System.Threading.Monitor.Enter(log_o);
        }

        /// <summary>
        /// Monitor.Exit throws SynchronizationLockException if the calling thread doesn't hold
        /// log_o, so calls must pair exactly with LockFlagEnter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LockFlagExit()
        {
            System.Threading.Monitor.Exit(log_o);
        }
    }
}
