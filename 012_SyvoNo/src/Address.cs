/*
 * Stores and queries address-range records in a per-site SQLite file. GetFile finds that file
 * under the user's Personal folder and copies a bundled template into place the first time. Every
 * data method starts from that path. It then takes the static lock through LockFlagEnter, opens a
 * fresh connection and does its work inside one transaction. It commits and releases the lock in a
 * finally block, and after logging any exception it returns an empty or false result. SaveData
 * bulk-imports a text stream into tb_ips and records the newest tick in tb_ticks, which
 * GetMaxTicks reads back; SearchData pages through rows with state 0, and DelRecord changes state
 * and tick with an UPDATE instead of deleting.
 */
using System;
using System.Data.SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Threading;
using System.Web;
using System.Runtime.CompilerServices;

namespace SyvoNo
{
    /// <summary>
    /// All members are static, so every caller in the process shares the one lock object and, for a
    /// given LRDataName and SITEID, the one database file.
    /// </summary>
    class Address
    {
        /// <summary>
        /// Lock object behind LockFlagEnter and LockFlagExit. Each data method holds it for the
        /// whole time its connection is open, so database work from different threads in this
        /// process is serialized. Monitor locks are reentrant, so a thread that already holds it
        /// can enter again without blocking.
        /// </summary>
        static Object Sql_o = new Object();

        /// <summary>
        /// Returns one page of rows with state 0 as JSON objects and writes the total number of
        /// matching rows to recordCount. sql is appended after AND as a raw WHERE fragment, and
        /// order is appended exactly as given, so order must bring its own leading space and ORDER
        /// BY keywords. If currPage or pageSize is zero, every matching row is returned. On error
        /// the objects collected so far are returned, and recordCount keeps its previous value if
        /// the count query was not reached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JArray SearchData(int currPage, int pageSize, ref int recordCount, object sql, object order)
        {
            JArray array = new JArray();
            // GetFile(true) creates the database from the template when it is missing. Null means
            // the folder or file could not be prepared, so an empty array is returned without
            // touching recordCount.
            string path = GetFile(true);
            if (path == null)
            {
                return array;
            }
            try
            {
                // The lock is taken before the connection opens and released in the outer finally,
                // so it covers the connection's whole lifetime, including disposal.
                LockFlagEnter();
                SQLiteConnection sConnection = new SQLiteConnection("Data Source=" + path);
                try
                {
                    sConnection.Open();
                    // The page query and the count query run inside the same transaction.
                    SQLiteTransaction sqlTrans = (SQLiteTransaction)sConnection.BeginTransaction();
                    try
                    {
                        SQLiteCommand command = new SQLiteCommand(sConnection);
                        try
                        {
                            // The (1=1) term lets each optional condition be appended as " AND
                            // ..." without checking whether the WHERE clause already has terms.
                            string commandText = "SELECT * FROM tb_ips WHERE (1=1) AND (state=0) ";
                            // The count query gets the same filter but no ordering or paging, so
                            // recordCount is the total across all pages, not the size of this
                            // page.
                            string cmd2 = "SELECT COUNT(id) FROM tb_ips WHERE (1=1)  AND (state=0) ";
                            // sql and order are cast to string, so callers must pass a string or
                            // null; any other type throws, which is logged, and the empty array is
                            // returned.
                            if (!string.IsNullOrEmpty((string)sql))
                            {
                                commandText += " AND " + (string)sql;
                                cmd2 += " AND " + (string)sql;
                            }
                            if (!string.IsNullOrEmpty((string)order))
                            {
                                commandText += (string)order;
                            }
                            if ((currPage != 0) && (pageSize != 0))
                            {
                                // The offset is (currPage - 1) * pageSize. Page 3 with pageSize 20
                                // gives " Limit 20 Offset 40", which returns rows 41 to 60 of the
                                // ordered result, provided Check_Int passes these integers through
                                // unchanged.
                                commandText = commandText + " Limit " + pageSize.ToString() + " Offset " + ((CheckData.Check_Int(currPage) - 1) * CheckData.Check_Int(pageSize)).ToString();
                            }
                            command.CommandText = commandText;
                            SQLiteDataReader rd = (SQLiteDataReader)command.ExecuteReader();
                            try
                            {
                                // Columns are read by position, so the keys are only right while
                                // the table's column order matches the order used here. Key "ip"
                                // holds column 1 and "ip2" holds column 2. Every value is
                                // converted with ToString, so numeric and date columns reach the
                                // JSON as text.
                                while (rd.Read())
                                {
                                    JObject jo = new JObject();
                                    jo.Add("id", (rd[0] == null) ? "" : rd[0].ToString());
                                    jo.Add("ip", (rd[1] == null) ? "" : rd[1].ToString());
                                    jo.Add("ip2", (rd[2] == null) ? "" : rd[2].ToString());
                                    jo.Add("ip3", (rd[3] == null) ? "" : rd[3].ToString());
                                    jo.Add("ip4", (rd[4] == null) ? "" : rd[4].ToString());
                                    jo.Add("ipfrom1", (rd[5] == null) ? "" : rd[5].ToString());
                                    jo.Add("ipfrom2", (rd[6] == null) ? "" : rd[6].ToString());
                                    jo.Add("tick", (rd[7] == null) ? "" : rd[7].ToString());
                                    jo.Add("state", (rd[8] == null) ? "" : rd[8].ToString());
                                    jo.Add("lng", (rd[9] == null) ? "" : rd[9].ToString());
                                    jo.Add("oname", (rd[10] == null) ? "" : rd[10].ToString());
                                    jo.Add("jtime", (rd[11] == null) ? "" : rd[11].ToString());
                                    jo.Add("oip", (rd[12] == null) ? "" : rd[12].ToString());
                                    jo.Add("oipfrom", (rd[13] == null) ? "" : rd[13].ToString());
                                    array.Add(jo);
                                }
                            }
                            finally { if (rd != null) rd.Dispose(); }
                            // The same command is reused for the count once the reader has been
                            // disposed.
                            command.CommandText = cmd2;
                            recordCount = CheckData.Check_Int(command.ExecuteScalar());
                        }
                        finally { if (command != null) command.Dispose(); }
                        // If anything above throws before this point, the transaction is disposed
                        // without a commit, which rolls it back.
                        sqlTrans.Commit();
                    }
                    finally { if (sqlTrans != null) sqlTrans.Dispose(); }
                }
                finally { if (sConnection != null) sConnection.Dispose(); }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a caller cannot tell a failed query from an
                // empty result except through the log.
                MyDeBug.debug("SearchData:" + ex.ToString());
            }
            finally
            {
                LockFlagExit();
            }
            return array;
        }

        /// <summary>
        /// Imports records from a UTF-8 text stream with one record per line. A line whose id
        /// already exists updates that row; a new id inserts one. The largest tick seen is then
        /// stored in tb_ticks. ms must be a Stream, and disposing the StreamReader also disposes
        /// that stream. The whole import runs in one transaction, so an exception on any line
        /// leaves the database unchanged and the method returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SaveData(object ms)
        {
            bool result = false;
            string path = GetFile(true);
            if (path == null)
            {
                return false;
            }
            try
            {
                LockFlagEnter();
                SQLiteConnection sConnection = new SQLiteConnection("Data Source=" + path);
                try
                {
                    sConnection.Open();
                    SQLiteTransaction sqlTrans = (SQLiteTransaction)sConnection.BeginTransaction();
                    try
                    {
                        SQLiteCommand cmd = new SQLiteCommand(sConnection);
                        try
                        {
                            // The parameters are created once and reused for every line. Only
                            // their values and the command text change per line, and the same
                            // parameter set serves both the INSERT and the UPDATE.
                            SQLiteParameter id = new SQLiteParameter("@id", System.Data.DbType.Int32);
                            cmd.Parameters.Add(id);
                            SQLiteParameter ip1 = new SQLiteParameter("@ip1", System.Data.DbType.Int64);
                            cmd.Parameters.Add(ip1);
                            SQLiteParameter ip2 = new SQLiteParameter("@ip2", System.Data.DbType.Int64);
                            cmd.Parameters.Add(ip2);
                            SQLiteParameter ip3 = new SQLiteParameter("@ip3", System.Data.DbType.String);
                            cmd.Parameters.Add(ip3);
                            SQLiteParameter ip4 = new SQLiteParameter("@ip4", System.Data.DbType.String);
                            cmd.Parameters.Add(ip4);
                            SQLiteParameter ipfrom1 = new SQLiteParameter("@ipfrom1", System.Data.DbType.String);
                            cmd.Parameters.Add(ipfrom1);
                            SQLiteParameter ipfrom2 = new SQLiteParameter("@ipfrom2", System.Data.DbType.String);
                            cmd.Parameters.Add(ipfrom2);
                            SQLiteParameter tick = new SQLiteParameter("@tick", System.Data.DbType.Int64);
                            cmd.Parameters.Add(tick);
                            SQLiteParameter state = new SQLiteParameter("@state", System.Data.DbType.Int32);
                            cmd.Parameters.Add(state);
                            SQLiteParameter lng = new SQLiteParameter("@lng", System.Data.DbType.String);
                            cmd.Parameters.Add(lng);
                            SQLiteParameter oname = new SQLiteParameter("@oname", System.Data.DbType.String);
                            cmd.Parameters.Add(oname);
                            SQLiteParameter jtime = new SQLiteParameter("@jtime", System.Data.DbType.DateTime);
                            cmd.Parameters.Add(jtime);
                            SQLiteParameter oip = new SQLiteParameter("@oip", System.Data.DbType.String);
                            cmd.Parameters.Add(oip);
                            SQLiteParameter oipfrom = new SQLiteParameter("@oipfrom", System.Data.DbType.String);
                            cmd.Parameters.Add(oipfrom);
                            // Every existing id is loaded before the import, so each line can
                            // choose between INSERT and UPDATE without its own query. The ids are
                            // boxed ints, and ArrayList.IndexOf compares them with the boxed rid
                            // by value through Equals.
                            System.Collections.ArrayList id_arr = new System.Collections.ArrayList();
                            // The reader reads the id column by name, so column order does not
                            // matter for this pass.
                            cmd.CommandText = "SELECT * FROM tb_ips";
                            SQLiteDataReader dr = (SQLiteDataReader)cmd.ExecuteReader();
                            try
                            {
                                while (dr.Read())
                                {
                                    id_arr.Add(CheckData.Check_Int(dr["id"]));
                                }
                            }
                            finally { if (dr != null) dr.Dispose(); }
                            SQLiteCommand cmd2 = new SQLiteCommand(sConnection);
                            try
                            {
                                SQLiteParameter commandrticks = new SQLiteParameter("@rticks", System.Data.DbType.Int64);
                                cmd2.Parameters.Add(commandrticks);
                                // The cast requires ms to be a Stream; any other type throws, and
                                // the import returns false.
                                StreamReader reader = new StreamReader((Stream)ms, System.Text.Encoding.UTF8);
                                try
                                {
                                    // Fields are split on single spaces, so two spaces in a row
                                    // produce an empty field. Text fields arrive URL-encoded and
                                    // are decoded below, which keeps spaces inside a value from
                                    // splitting the line.
                                    char sec = ' ';
                                    // maxticks starts at 0, so tb_ticks is only rewritten when at
                                    // least one line carries a positive tick.
                                    long maxticks = 0;
                                    while (true)
                                    {
                                        string temp = reader.ReadLine();
                                        if (temp == null)
                                        {
                                            break;
                                        }
                                        // Clearing every value first stops values from the
                                        // previous line, such as the optional owner fields, from
                                        // carrying over into this one. A line without those fields
                                        // stores nulls in them.
                                        foreach (SQLiteParameter param in cmd.Parameters)
                                        {
                                            param.Value = null;
                                        }
                                        string[] values = temp.Split(sec);
                                        // Lines with fewer than seven fields are skipped without
                                        // error. A blank line splits into a single empty field, so
                                        // it is skipped too.
                                        if (values.Length < 7)
                                        {
                                            continue;
                                        }
                                        // Field layout: 0 is the id, 1 and 2 are the numeric range
                                        // bounds, 3 and 4 are URL-encoded origin texts, 5 is the
                                        // tick, 6 is the state and 7 is the URL-encoded lng.
                                        // Optionally, 8 is oname, 9 is jtime as DateTime ticks, 10
                                        // is oip and 11 is oipfrom.
                                        int rid = CheckData.Check_Int(values[0]);
                                        long ipnum1 = CheckData.Check_UInt(values[1]);
                                        long ipnum2 = CheckData.Check_UInt(values[2]);
                                        long rticks = CheckData.Check_Long(values[5]);
                                        id.Value = rid;
                                        ip1.Value = ipnum1;
                                        ip2.Value = ipnum2;
                                        // ip3 and ip4 are not read from the line. They are rebuilt
                                        // from the numeric bounds, so the text and numeric forms
                                        // of each bound come from the same value.
                                        ip3.Value = CheckData.IntToIp(ipnum1);
                                        ip4.Value = CheckData.IntToIp(ipnum2);
                                        ipfrom1.Value = HttpUtility.UrlDecode(values[3]);
                                        ipfrom2.Value = HttpUtility.UrlDecode(values[4]);
                                        tick.Value = rticks;
                                        state.Value = CheckData.Check_Int(values[6]);
                                        lng.Value = HttpUtility.UrlDecode(values[7]);
                                        // The owner fields are filled only on lines with the
                                        // extended layout. Otherwise they keep the nulls set
                                        // above, and because the UPDATE always assigns oname,
                                        // jtime, oip and oipfrom, an existing row then loses those
                                        // values.
                                        if (values.Length > 10)
                                        {
                                            oname.Value = HttpUtility.UrlDecode(values[8]);
                                            // Field 9 is taken as DateTime ticks: 0 gives
                                            // DateTime.MinValue, and a negative or out-of-range
                                            // value throws, which rolls back the whole import.
                                            jtime.Value = new DateTime(CheckData.Check_Long(values[9]));
                                            oip.Value = HttpUtility.UrlDecode(values[10]);
                                            oipfrom.Value = HttpUtility.UrlDecode(values[11]);
                                        }
                                        if (rticks > maxticks)
                                        {
                                            maxticks = rticks;
                                        }
                                        // INSERT or UPDATE is decided from the ids that existed
                                        // before this import began.
                                        bool skip = id_arr.IndexOf(rid) > -1;
                                        if (!skip)
                                        {
                                            cmd.CommandText = "INSERT INTO tb_ips(id,ip1,ip2,ip3,ip4,ipfrom1,ipfrom2,tick,state,lng,oname,jtime,oip,oipfrom) VALUES(@id,@ip1,@ip2,@ip3,@ip4,@ipfrom1,@ipfrom2,@tick,@state,@lng,@oname,@jtime,@oip,@oipfrom)";
                                        }
                                        else
                                        {
                                            cmd.CommandText = "UPDATE tb_ips SET ip1=@ip1,ip2=@ip2,ip3=@ip3,ip4=@ip4,ipfrom1=@ipfrom1,ipfrom2=@ipfrom2,tick=@tick,state=@state,lng=@lng,oname=@oname,jtime=@jtime,oip=@oip,oipfrom=@oipfrom WHERE id=@id";
                                        }
                                        cmd.ExecuteNonQuery();
                                    }
                                    // tb_ticks is kept to a single row. It is emptied and then
                                    // given this batch's largest tick, which GetMaxTicks returns
                                    // afterwards. The stored value is replaced even when the new
                                    // one is smaller than the old one.
                                    if (maxticks > 0)
                                    {
                                        cmd2.CommandText = "DELETE FROM tb_ticks ";
                                        cmd2.ExecuteNonQuery();
                                        cmd2.CommandText = "INSERT INTO tb_ticks(rticks) VALUES(@rticks)";
                                        commandrticks.Value = maxticks;
                                        cmd2.ExecuteNonQuery();
                                    }
                                }
                                finally
                                {
                                    if (reader != null) reader.Dispose();
                                }
                            }
                            finally
                            {
                                if (cmd2 != null) cmd2.Dispose();
                            }
                        }
                        finally
                        {
                            if (cmd != null) cmd.Dispose();
                        }
                        // Commit happens only after every line and the tb_ticks update have
                        // succeeded.
                        sqlTrans.Commit();
                    }
                    finally
                    {
                        if (sqlTrans != null) sqlTrans.Dispose();
                    }
                }
                finally
                {
                    if (sConnection != null) sConnection.Dispose();
                }
                // result becomes true only after the commit and all disposals have finished
                // without an exception.
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                MyDeBug.debug("SaveData:" + ex.ToString());
            }
            finally
            {
                LockFlagExit();
            }
            return result;
        }

        /// <summary>
        /// Inserts or replaces one row by id, always with state 0. It derives the numeric bounds
        /// from the text addresses ip3 and ip4 and sets jtime from tick. Unlike SaveData, it does
        /// not write oip, oipfrom or tb_ticks, so an update keeps the existing oip and oipfrom
        /// values.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AddRecord(int id, object ip3, object ip4, object ipfrom1, object ipfrom2, long tick, object lng, object oname)
        {
            bool result = false;
            string path = GetFile(true);
            if (path == null)
            {
                return false;
            }
            try
            {
                LockFlagEnter();
                SQLiteConnection sConnection = new SQLiteConnection("Data Source=" + path);
                try
                {
                    sConnection.Open();
                    SQLiteTransaction sqlTrans = (SQLiteTransaction)sConnection.BeginTransaction();
                    try
                    {
                        SQLiteCommand cmd = new SQLiteCommand(sConnection);
                        try
                        {
                            SQLiteParameter iid = new SQLiteParameter("@id", System.Data.DbType.Int32);
                            SQLiteParameter ip1 = new SQLiteParameter("@ip1", System.Data.DbType.Int64);
                            SQLiteParameter ip2 = new SQLiteParameter("@ip2", System.Data.DbType.Int64);
                            SQLiteParameter ip3t = new SQLiteParameter("@ip3", System.Data.DbType.String);
                            SQLiteParameter ip4t = new SQLiteParameter("@ip4", System.Data.DbType.String);
                            SQLiteParameter ipfrom1t = new SQLiteParameter("@ipfrom1", System.Data.DbType.String);
                            SQLiteParameter ipfrom2t = new SQLiteParameter("@ipfrom2", System.Data.DbType.String);
                            SQLiteParameter ticktt = new SQLiteParameter("@tick", System.Data.DbType.Int64);
                            SQLiteParameter statet = new SQLiteParameter("@state", System.Data.DbType.Int32);
                            SQLiteParameter lngt = new SQLiteParameter("@lng", System.Data.DbType.String);
                            SQLiteParameter onamet = new SQLiteParameter("@oname", System.Data.DbType.String);
                            SQLiteParameter jtime = new SQLiteParameter("@jtime", System.Data.DbType.DateTime);
                            cmd.Parameters.Add(iid);
                            cmd.Parameters.Add(ip1);
                            cmd.Parameters.Add(ip2);
                            cmd.Parameters.Add(ip3t);
                            cmd.Parameters.Add(ip4t);
                            cmd.Parameters.Add(ipfrom1t);
                            cmd.Parameters.Add(ipfrom2t);
                            cmd.Parameters.Add(ticktt);
                            cmd.Parameters.Add(statet);
                            cmd.Parameters.Add(lngt);
                            cmd.Parameters.Add(onamet);
                            cmd.Parameters.Add(jtime);
                            iid.Value = id;
                            statet.Value = 0;
                            // The existence check and the write share one transaction and the
                            // static lock, so no other call in this process can insert the same id
                            // between them. Only @id and @state have values at this point.
                            cmd.CommandText = "SELECT COUNT(*) FROM tb_ips WHERE id=@id";
                            int count = CheckData.Check_Int(cmd.ExecuteScalar());
                            bool update = count > 0;
                            if (update)
                            {
                                cmd.CommandText = "UPDATE tb_ips SET ip1=@ip1,ip2=@ip2,ip3=@ip3,ip4=@ip4,ipfrom1=@ipfrom1,ipfrom2=@ipfrom2,tick=@tick,state=@state,lng=@lng,oname=@oname,jtime=@jtime WHERE id=@id";
                            }
                            else
                            {
                                cmd.CommandText = "INSERT INTO tb_ips(id,ip1,ip2,ip3,ip4,ipfrom1,ipfrom2,tick,state,lng,oname,jtime) VALUES(@id,@ip1,@ip2,@ip3,@ip4,@ipfrom1,@ipfrom2,@tick,@state,@lng,@oname,@jtime)";
                            }
                            // Values are bound after the command text is chosen; both statements
                            // use the same named parameters.
                            ip1.Value = CheckData.IpToInt(ip3);
                            ip2.Value = CheckData.IpToInt(ip4);
                            ip3t.Value = ip3;
                            ip4t.Value = ip4;
                            ipfrom1t.Value = ipfrom1;
                            ipfrom2t.Value = ipfrom2;
                            ticktt.Value = tick;
                            lngt.Value = lng;
                            onamet.Value = oname;
                            // tick is stored as the tick column and also used as DateTime ticks
                            // for jtime. A value outside the DateTime range throws, and the call
                            // returns false with nothing written.
                            jtime.Value = new DateTime(tick);
                            cmd.ExecuteNonQuery();
                        }
                        finally
                        {
                            if (cmd != null) cmd.Dispose();
                        }
                        sqlTrans.Commit();
                    }
                    finally
                    {
                        if (sqlTrans != null) sqlTrans.Dispose();
                    }
                }
                finally
                {
                    if (sConnection != null) sConnection.Dispose();
                }
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                MyDeBug.debug("AddRecord:" + ex.ToString());
            }
            finally
            {
                LockFlagExit();
            }
            return result;
        }

        /// <summary>
        /// Updates the row with the given id in place. It recomputes ip1 and ip2 from ip3 and ip4,
        /// sets jtime from tick and writes state 0. If no row has that id, the UPDATE changes
        /// nothing and the method still returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool EditRecord(int id, object ip3, object ip4, object ipfrom1, object ipfrom2, long tick, int state, object lng, object oname)
        {
            bool result = false;
            string path = GetFile(true);
            if (path == null)
            {
                return false;
            }
            try
            {
                LockFlagEnter();
                SQLiteConnection sConnection = new SQLiteConnection("Data Source=" + path);
                try
                {
                    sConnection.Open();
                    SQLiteTransaction sqlTrans = (SQLiteTransaction)sConnection.BeginTransaction();
                    try
                    {
                        SQLiteCommand cmd = new SQLiteCommand(sConnection);
                        try
                        {
                            SQLiteParameter iid = new SQLiteParameter("@id", System.Data.DbType.Int32);
                            SQLiteParameter ip1 = new SQLiteParameter("@ip1", System.Data.DbType.Int64);
                            SQLiteParameter ip2 = new SQLiteParameter("@ip2", System.Data.DbType.Int64);
                            SQLiteParameter ip3t = new SQLiteParameter("@ip3", System.Data.DbType.String);
                            SQLiteParameter ip4t = new SQLiteParameter("@ip4", System.Data.DbType.String);
                            SQLiteParameter ipfrom1t = new SQLiteParameter("@ipfrom1", System.Data.DbType.String);
                            SQLiteParameter ipfrom2t = new SQLiteParameter("@ipfrom2", System.Data.DbType.String);
                            SQLiteParameter ticktt = new SQLiteParameter("@tick", System.Data.DbType.Int64);
                            SQLiteParameter statet = new SQLiteParameter("@state", System.Data.DbType.Int32);
                            SQLiteParameter lngt = new SQLiteParameter("@lng", System.Data.DbType.String);
                            SQLiteParameter onamet = new SQLiteParameter("@oname", System.Data.DbType.String);
                            SQLiteParameter jtime = new SQLiteParameter("@jtime", System.Data.DbType.DateTime);
                            cmd.Parameters.Add(iid);
                            cmd.Parameters.Add(ip1);
                            cmd.Parameters.Add(ip2);
                            cmd.Parameters.Add(ip3t);
                            cmd.Parameters.Add(ip4t);
                            cmd.Parameters.Add(ipfrom1t);
                            cmd.Parameters.Add(ipfrom2t);
                            cmd.Parameters.Add(ticktt);
                            cmd.Parameters.Add(statet);
                            cmd.Parameters.Add(lngt);
                            cmd.Parameters.Add(onamet);
                            cmd.Parameters.Add(jtime);
                            ip1.Value = CheckData.IpToInt(ip3);
                            ip2.Value = CheckData.IpToInt(ip4);
                            ip3t.Value = ip3;
                            ip4t.Value = ip4;
                            ipfrom1t.Value = ipfrom1;
                            ipfrom2t.Value = ipfrom2;
                            ticktt.Value = tick;
                            statet.Value = 0;
                            lngt.Value = lng;
                            onamet.Value = oname;
                            jtime.Value = new DateTime(tick);
                            iid.Value = id;
                            cmd.CommandText = "UPDATE tb_ips SET ip1=@ip1,ip2=@ip2,ip3=@ip3,ip4=@ip4,ipfrom1=@ipfrom1,ipfrom2=@ipfrom2,tick=@tick,state=@state,lng=@lng,oname=@oname,jtime=@jtime WHERE id=@id";
                            cmd.ExecuteNonQuery();
                        }
                        finally
                        {
                            if (cmd != null) cmd.Dispose();
                        }
                        sqlTrans.Commit();
                    }
                    finally
                    {
                        if (sqlTrans != null) sqlTrans.Dispose();
                    }
                }
                finally
                {
                    if (sConnection != null) sConnection.Dispose();
                }
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                MyDeBug.debug("EditRecord:" + ex.ToString());
            }
            finally
            {
                LockFlagExit();
            }
            return result;
        }


        /// <summary>
        /// Changes only tick and state on the row with this id. Because SearchData lists only rows
        /// with state 0, any other state hides the row from searches. The method returns true even
        /// when no row matched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DelRecord(int id, int state, long tick)
        {
            bool result = false;
            string path = GetFile(true);
            if (path == null)
            {
                return false;
            }
            try
            {
                LockFlagEnter();
                SQLiteConnection sConnection = new SQLiteConnection("Data Source=" + path);
                try
                {
                    sConnection.Open();
                    SQLiteTransaction sqlTrans = (SQLiteTransaction)sConnection.BeginTransaction();
                    try
                    {
                        SQLiteCommand cmd = new SQLiteCommand(sConnection);
                        try
                        {
                            SQLiteParameter iid = new SQLiteParameter("@id", System.Data.DbType.Int32);
                            cmd.Parameters.Add(iid);
                            SQLiteParameter tickt = new SQLiteParameter("@tick", System.Data.DbType.Int64);
                            cmd.Parameters.Add(tickt);
                            SQLiteParameter statet = new SQLiteParameter("@state", System.Data.DbType.Int32);
                            cmd.Parameters.Add(statet);
                            iid.Value = id;
                            tickt.Value = tick;
                            statet.Value = state;
                            cmd.CommandText = "UPDATE tb_ips SET tick=@tick,state=@state WHERE id=@id";
                            cmd.ExecuteNonQuery();
                        }
                        finally
                        {
                            if (cmd != null) cmd.Dispose();
                        }
                        sqlTrans.Commit();
                    }
                    finally
                    {
                        if (sqlTrans != null) sqlTrans.Dispose();
                    }
                }
                finally
                {
                    if (sConnection != null) sConnection.Dispose();
                }
                result = true;
            }
            catch (Exception ex)
            {
                result = false;
                MyDeBug.debug("DelRecord:" + ex.ToString());
            }
            finally
            {
                LockFlagExit();
            }
            return result;
        }

        /// <summary>
        /// Builds the path Personal\LRDataName\SITEID\ipdata3.config, creating the two folders as
        /// needed, so each SITEID gets its own database file. When createfile is true and the file
        /// is missing, the template ipdata.config under LRPATH\data\SyvoNo is copied in and its
        /// path returned at once. Otherwise the path is returned only if the file exists. Any
        /// exception, such as a missing template or an existing target, is logged and gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetFile(bool createfile)
        {
            try
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + LRPara.LRDataName + "\\";
                bool findpath = Directory.Exists(path);
                if (!findpath)
                {
                    Directory.CreateDirectory(path);
                }
                path += LRPara.SITEID + "\\";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                path += "ipdata3.config";
                bool findfile = File.Exists(path);
                if (createfile && !findfile)
                {
                    string cfgpath = LRPara.LRPATH + "\\data\\SyvoNo\\ipdata.config";
                    File.Copy(cfgpath, path);
                    return path;
                }
                // This point is reached when the file existed already or when createfile is false;
                // a missing file then yields null.
                if (!File.Exists(path))
                {
                    return null;
                }
                // Any attribute value other than exactly Normal, including ReadOnly or Archive
                // alone, is replaced by Normal so that SQLite can write the file. A freshly copied
                // file returns above and skips this reset.
                if (File.GetAttributes(path) != FileAttributes.Normal)
                {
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
        /// Must be paired with LockFlagExit on the same thread; the data methods call the exit from
        /// a finally block, so it runs even after an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LockFlagEnter()
        {
            Monitor.Enter(Sql_o);
        }

        /// <summary>
        /// Monitor.Exit throws SynchronizationLockException when the calling thread does not hold
        /// the lock, so each call must match an earlier LockFlagEnter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void LockFlagExit()
        {
            Monitor.Exit(Sql_o);
        }

        /// <summary>
        /// Returns the rticks value stored in tb_ticks, which is the value written by the last
        /// SaveData that saw a positive tick. It returns 0 when the file cannot be prepared or when
        /// an exception is logged. The read runs without a transaction but still under the static
        /// lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long GetMaxTicks()
        {
            string path = GetFile(true);
            if (path == null)
            {
                return 0;
            }
            try
            {
                LockFlagEnter();
                SQLiteConnection sConnection = new SQLiteConnection("Data Source=" + path);
                try
                {
                    sConnection.Open();
                    SQLiteCommand cmd2 = new SQLiteCommand(sConnection);
                    try
                    {
                        cmd2.CommandText = "SELECT MAX(rticks) FROM tb_ticks";
                        // Returning from inside the try still runs the finally blocks, so the
                        // command and connection are disposed and the lock is released before the
                        // value reaches the caller.
                        return CheckData.Check_Long(cmd2.ExecuteScalar());
                    }
                    finally
                    {
                        if (cmd2 != null) cmd2.Dispose();
                    }
                }
                finally
                {
                    if (sConnection != null) sConnection.Dispose();
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("GetMaxTicks:" + ex.ToString());
                return 0;
            }
            finally
            {
                LockFlagExit();
            }
        }
    }
}
