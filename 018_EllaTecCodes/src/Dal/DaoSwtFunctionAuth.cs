/*
 * Fetches a site's function permission list from an HTTP service, fills the matching pool entry's
 * SwtFunctionAuthList, and keeps the raw reply in a per-site SQLite file as a fallback.
 * InitFunctionAuth takes a JObject carrying the site id and key, finds the entry in
 * AsApplication.SwtTaskList, posts the request with retries, parses each returned item and stores
 * the reply through SaveLocalCache. When no non-empty reply arrives, LoadLocalFunctionAuth reads
 * the stored reply back through GetLocalCache and rebuilds the list from it if it is under 24
 * hours old. The cache helpers share one path rule: GetLocalDataPath builds the file path,
 * GetConnectionString wraps it, and TableExists with CreateCacheTable makes sure the table exists
 * before a read or write.
 */
using System;
using System.Linq;
using System.Text;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using EllaTec.Codes.Model.Mod;
using System.Data.SQLite;
using EllaTec.Codes.Http;
using System.IO;
using EllaTec.Codes.Common.SwtHost;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// Holds only static members and no fields, so each cache call opens and disposes its own
    /// SQLite connection.
    /// </summary>
    public class DaoSwtFunctionAuth
    {
        #region 权限信息
        /// <summary>
        /// Receives its argument as object and casts it to JObject. A null argument is logged and
        /// returns. An argument of another type throws inside the try, is logged, and then falls
        /// through to the cache fallback with empty ids.
        /// </summary>
        public static void InitFunctionAuth(object para)
        {
            string siteId = string.Empty;
            string SwtKey = string.Empty;
            bool hasResponse = false;
            try
            {
                Newtonsoft.Json.Linq.JObject obj = (Newtonsoft.Json.Linq.JObject)para;
                if (obj == null)
                {
                    ErrorLog.AddLog(GetText(376496) + (string)para);
                    return;
                }
                siteId = BelnoRix.ToObjectString(obj[GetText(9798)]);
                SwtKey = BelnoRix.ToObjectString(obj[GetText(5740)]);
                if (BelnoRix.IsEmpty(siteId) || BelnoRix.IsEmpty(SwtKey))
                {
                    ErrorLog.AddLog(GetText(376594));
                    return;
                }
                // The pool is searched with the ids exactly as passed, before uppercasing. With no
                // entry, or one with an empty SiteId, the method returns here, so neither the
                // request nor the cache fallback at the end runs.
                ModSwtPoolSyncItem Info = AsApplication.SwtTaskList.Get(siteId, SwtKey);
                if (Info == null || BelnoRix.IsEmpty(Info.SiteId))
                {
                    return;
                }
                // From here the uppercased id is used for the request body, its encryption and the
                // cache file location.
                siteId = siteId.ToUpper();

                // Retry loop: count starts at 0 and the loop breaks only after an empty reply with
                // count already 3. A service that keeps answering empty is therefore posted to
                // four times, at counts 0, 1, 2 and 3, before giving up.
                int count = 0;
                string Json = string.Empty;
                while (true)
                {
                    JObject objParm = new JObject();
                    objParm.Add(GetText(24420), (JToken)siteId);
                    JObject objKey = new JObject();
                    objKey[GetText(376706)] = (JToken)"";
                    // The second request field is a compact JSON object with one key set to an
                    // empty string, encrypted by LrPoint.EnString using the site id and the
                    // OldSwtKey variant.
                    objParm.Add(GetText(33736), (JToken)LrPoint.EnString(objKey.ToString(Formatting.None, new JsonConverter[0]), siteId, EnumLrPointKey.OldSwtKey));

                    // Each attempt passes 10000 as the last argument of SendHttpPost. A
                    // zero-length result counts as no reply and triggers another attempt.
                    Json = (string)HttpUtil.SendHttpPost(GetText(376718), objParm.ToString(Formatting.None, new JsonConverter[0]), (System.Net.CookieContainer)null, 10000);
                    if (Json.Length > 0)
                    {
                        // hasResponse is set before the reply is parsed. An exception thrown while
                        // parsing a non-empty reply is therefore logged by the catch, and the
                        // local cache is not consulted.
                        hasResponse = true;
                        break;
                    }
                    if (count >= 3)
                    {
                        break;
                    }
                    count++;
                }

                if (hasResponse)
                {
                    JObject Result = BelnoRix.ToJObject(Json, true);
                    // The reply's success flag decides everything. When it is false, the raw reply
                    // is logged, nothing is added and nothing is cached.
                    if (!BelnoRix.ToBool(Result[GetText(9620)]))
                    {
                        ErrorLog.AddLog(GetText(376874) + Json);
                    }
                    else
                    {
                        // The permission list is read as a string and parsed a second time as an
                        // array. A null array adds no items, but the whole reply is still cached
                        // below.
                        string Setting = Result[GetText(245984)].ToString();
                        JArray array = BelnoRix.ToJArray(Setting, false);
                        if (array != null)
                        {
                            for (int num = 0; num < array.Count; num++)
                            {
                                JObject JContent = BelnoRix.ToJObject(array[num].ToString(), false);
                                if (JContent == null)
                                {
                                    continue;
                                }
                                ModSwtFunctionAuthItem item = new ModSwtFunctionAuthItem();
                                // Each field is read by a fixed id. The key is converted to int
                                // and cast to EnumSwtFunctionAuth. A missing field makes ToString
                                // throw, which ends the loop in the outer catch and leaves the
                                // items added so far.
                                item.AuthKey = (EnumSwtFunctionAuth)BelnoRix.ToInt(JContent[GetText(376706)]);
                                item.Isopen = BelnoRix.ToInt(JContent[GetText(107500)].ToString());
                                item.AuthCount = BelnoRix.ToInt(JContent[GetText(30616)].ToString());
                                item.AuthMaxTime = BelnoRix.ToDateTime(JContent[GetText(376828)]);
                                item.AuthOther = JContent[GetText(376846)].ToString();
                                item.GroupInfo = JsonConvert.DeserializeObject<GroupInfo>(JContent[GetText(376860)].ToString());
                                Info.SwtFunctionAuthList.Add(item);
                            }
                        }
                        // Stores the whole reply, not just the array. LoadLocalFunctionAuth can
                        // then read the same field ids from the cached text as the online path
                        // reads from the live reply.
                        SaveLocalCache(siteId, Json);
                    }
                }
            }
            catch (Exception a2)
            {
                ErrorLog.AddErrorLog(a2, GetText(376906));
            }

            // Reached after a normal finish or a caught exception. The cache is used only when no
            // non-empty reply was received, either because every attempt came back empty or
            // because an exception happened before a reply arrived.
            if (!hasResponse)
            {
                LoadLocalFunctionAuth(siteId, SwtKey);
            }
        }

        //缓存权限信息
        private static void LoadLocalFunctionAuth(string siteId, string SW)
        {
            // Collects one message per call, written once at the end whichever branch ran,
            // including after a caught exception.
            StringBuilder Log = new StringBuilder(GetText(376994) + siteId + GetText(377022));
            try
            {
                DateTime LastSyncTime;
                string MD5, SettingJson;
                // Returns false when the table had to be created or no row was found. The out
                // values then keep their defaults: MinValue and empty strings.
                bool Local = GetLocalCache(siteId, out LastSyncTime, out MD5, out SettingJson);
                if (!Local)
                {
                    Log.AppendLine(GetText(377196));
                }
                else
                {
                    int AddHour = 24;
                    // The cached copy is accepted only if it was saved less than AddHour hours
                    // ago. For example, a copy saved at 09:00 yesterday is still used at 08:00
                    // today, because 09:00 today is later than now, but it is rejected at 10:00.
                    bool Result = LastSyncTime.AddHours((double)AddHour) > DateTime.Now;
                    if (!Result)
                    {
                        Log.AppendLine(string.Format(GetText(377150), AddHour));
                    }
                    else
                    {
                        JObject Setting = BelnoRix.ToJObject(SettingJson, true);
                        string AuthJson = Setting[GetText(245984)].ToString();
                        JArray AuthArray = BelnoRix.ToJArray(AuthJson, false);
                        if (AuthArray == null)
                        {
                            Log.AppendLine(GetText(377112));
                        }
                        else
                        {
                            // Looks up the pool entry only after the cache has proved usable. When
                            // the entry is missing, this return exits before the summary log is
                            // written.
                            ModSwtPoolSyncItem Info = AsApplication.SwtTaskList.Get(siteId, SW);
                            if (Info == null || BelnoRix.IsEmpty(Info.SiteId))
                            {
                                return;
                            }
                            // Empties the entry's list first, so its contents end up being exactly
                            // the cached items.
                            Info.SwtFunctionAuthList.Clear();

                            for (int O = 0; O < AuthArray.Count; O++)
                            {
                                JObject JContent = BelnoRix.ToJObject(AuthArray[O].ToString(), false);
                                if (JContent == null)
                                {
                                    continue;
                                }
                                ModSwtFunctionAuthItem item = new ModSwtFunctionAuthItem();
                                item.AuthKey = (EnumSwtFunctionAuth)BelnoRix.ToInt(JContent[GetText(376706)]);
                                item.Isopen = BelnoRix.ToInt(JContent[GetText(107500)].ToString());
                                item.AuthCount = BelnoRix.ToInt(JContent[GetText(30616)].ToString());
                                item.AuthMaxTime = BelnoRix.ToDateTime(JContent[GetText(376828)]);
                                item.AuthOther = JContent[GetText(376846)].ToString();
                                item.GroupInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<GroupInfo>(JContent[GetText(376860)].ToString());
                                Info.SwtFunctionAuthList.Add(item);
                            }
                            // Records how many items the list holds after loading.
                            Log.AppendLine(string.Format(GetText(377074), Info.SwtFunctionAuthList.GetCountAll()));
                        }
                    }
                }
            }
            catch (Exception exA4)
            {
                Log.AppendLine(GetText(377214) + exA4.Message);
                ErrorLog.AddErrorLog(exA4, GetText(377242));
            }
            ErrorLog.AddLog(Log.ToString());
        }
        #endregion

        #region SQLite

        /// <summary>
        /// Builds the file path as LocalDataPath + clientId + a separator text + a fixed file name,
        /// creating the folder on first use. On an exception it logs and returns whatever was built
        /// so far, which may be empty or only the folder.
        /// </summary>
        private static string GetLocalDataPath(string clientId)
        {
            string dataBasePath = string.Empty;
            string fileName = GetText(377334);
            try
            {
                dataBasePath = SystemPara.LocalDataPath + clientId + GetText(27296);
                if (!Directory.Exists(dataBasePath))
                {
                    Directory.CreateDirectory(dataBasePath);
                }
                dataBasePath = dataBasePath + fileName;
            }
            catch (Exception ex6)
            {
                ErrorLog.AddErrorLog(ex6, GetText(377364));
            }
            return dataBasePath;
        }

        /// <summary>
        /// Prefixes the text from SqlLiteUtil.GetSQLitePwdConnectionString for the site's file. On
        /// failure it returns an empty string, which CreateCacheTable checks for.
        /// </summary>
        private static string GetConnectionString(string siteId)
        {
            string connectionString = string.Empty;
            try
            {
                string localPath = GetLocalDataPath(siteId);
                connectionString = GetText(169058) + SqlLiteUtil.GetSQLitePwdConnectionString(localPath);
            }
            catch (Exception ex6)
            {
                ErrorLog.AddErrorLog(ex6, GetText(377436));
            }
            return connectionString;
        }

        /// <summary>
        /// Joins eight text fragments into a single statement and runs it once. Returns true only
        /// when that statement executes without an exception.
        /// </summary>
        private static bool CreateCacheTable(string siteId)
        {
            bool flag = false;
            try
            {
                string dbConnectionString = GetConnectionString(siteId);
                if (BelnoRix.IsEmpty(dbConnectionString))
                {
                    return flag;
                }
                using (System.Data.SQLite.SQLiteConnection database = new System.Data.SQLite.SQLiteConnection(dbConnectionString))
                {
                    database.Open();
                    using (SQLiteCommand sqliteComm = new SQLiteCommand(database))
                    {
                        StringBuilder sql = new StringBuilder();
                        sql.Append(GetText(377528));
                        sql.Append(GetText(377586));
                        sql.Append(GetText(377640));
                        sql.Append(GetText(377678));
                        sql.Append(GetText(377754));
                        sql.Append(GetText(377804));
                        sql.Append(GetText(377870));
                        sql.Append(GetText(174012));

                        sqliteComm.CommandText = sql.ToString();
                        sqliteComm.ExecuteNonQuery();
                        flag = true;
                    }
                }
            }
            catch (Exception ex3)
            {
                ErrorLog.AddErrorLog(ex3, GetText(377922));
            }
            return flag;
        }

        /// <summary>
        /// Builds a count query with the table name placed between two text fragments, and reads
        /// its scalar result as an int. Any nonzero count means the table exists. Errors are logged
        /// and reported as false.
        /// </summary>
        private static bool TableExists(string siteId, string tableName)
        {
            bool Result = false;
            String dbConnectionString = GetConnectionString(siteId);
            if (dbConnectionString == null)
            {
                return Result;
            }
            try
            {
                using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(dbConnectionString))
                {
                    conn.Open();
                    using (SQLiteCommand command = new SQLiteCommand(conn))
                    {
                        String CountSQL = GetText(173302) + tableName + GetText(134476);
                        command.CommandText = CountSQL;
                        int reNumber = Convert.ToInt32(command.ExecuteScalar());
                        Result = reNumber != 0;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, GetText(377998));
                Result = false;
            }
            return Result;
        }

        /// <summary>
        /// Creates the table when it is missing, then runs one parameterized statement. The
        /// settings text goes in through parameters, along with its MD5 from LREncrypt.GetMD5 and
        /// the current local time, which LoadLocalFunctionAuth later compares against its 24-hour
        /// limit.
        /// </summary>
        public static void SaveLocalCache(string siteId, string setting)
        {
            try
            {
                if (TableExists(siteId, GetText(378078)) == false)
                {
                    CreateCacheTable(siteId);
                }
                using (System.Data.SQLite.SQLiteConnection database = new System.Data.SQLite.SQLiteConnection(GetConnectionString(siteId)))
                {
                    using (SQLiteCommand sqliteComm = new SQLiteCommand(database))
                    {
                        string text = GetText(378098);
                        // The first parameter is always the constant 1, whichever site is being
                        // saved.
                        sqliteComm.Parameters.Add(new SQLiteParameter(GetText(323840), (object)1));
                        sqliteComm.Parameters.Add(new SQLiteParameter(GetText(378362), (object)siteId));
                        sqliteComm.Parameters.Add(new SQLiteParameter(GetText(378380), (object)DateTime.Now));
                        sqliteComm.Parameters.Add(new SQLiteParameter(GetText(378410), (object)LREncrypt.GetMD5(setting)));
                        sqliteComm.Parameters.Add(new SQLiteParameter(GetText(378422), (object)setting));
                        sqliteComm.CommandText = text;
                        // The connection is opened only after the command text and all five
                        // parameters are set, just before execution.
                        database.Open();
                        sqliteComm.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex2)
            {
                ErrorLog.AddErrorLog(ex2, GetText(378450));
            }
        }

        /// <summary>
        /// Returns true when at least one row was read. The out values are filled from the row,
        /// including the save time that the 24-hour freshness check relies on.
        /// </summary>
        public static bool GetLocalCache(string siteId, out DateTime LastSyncTime, out string MD5, out string SettingJson)
        {
            LastSyncTime = DateTime.MinValue;
            MD5 = string.Empty;
            SettingJson = string.Empty;
            bool Result = false;
            try
            {
                // A missing table is created here and the call returns false, so the first call
                // for a new site never yields cached data.
                if (TableExists(siteId, GetText(378078)) == false)
                {
                    CreateCacheTable(siteId);
                    return Result;
                }
                using (System.Data.SQLite.SQLiteConnection conn = new System.Data.SQLite.SQLiteConnection(GetConnectionString(siteId)))
                {
                    String SQL = GetText(378532);
                    using (SQLiteCommand command = new SQLiteCommand(SQL, conn))
                    {
                        conn.Open();
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            if (reader.HasRows)
                            {
                                // Each row overwrites the out values, so with several rows the
                                // last one read is what the caller gets.
                                while (reader.Read())
                                {
                                    int Num = BelnoRix.ToInt(reader[GetText(378682)]);
                                    String Compare = reader[GetText(9454)].ToString();
                                    LastSyncTime = BelnoRix.ToDateTime(reader[GetText(378690)]);
                                    MD5 = reader[GetText(185806)].ToString();
                                    SettingJson = reader[GetText(378718)].ToString();
                                    Result = true;
                                }
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, GetText(378744));
            }
            return Result;
        }
        #endregion

        #region 成员方法
        /// <summary>
        /// Every field name, SQL fragment and log message in this class comes from here by numeric
        /// id. The result of the lookup is cast to string.
        /// </summary>
        internal static string GetText(int id)
        {
            return (string)gccu99CTqi8xkKAlDLS.eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(id);
        }
        #endregion
    }
}
