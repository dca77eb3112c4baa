/*
 * Builds a JSON array of per-day totals from the IntegratedDayTime table in the SQLite cache file
 * over a date range. GetIntegratedDayJSON first seeds a zeroed entry for each day in the range. It
 * then reads the matching rows, truncates each row's daytime to midnight, and folds its counters,
 * cuid list and turn-effect map into that day's entry. The static constructor sets up the shared
 * lock object, thread settings and the static integrated-result lists once per process.
 */
using CymeRia.Code.ReportModel;
using Net.HtmlUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;

namespace CymeRia.Code.ReportData
{
    public partial class ColligateData
    {
        public ColligateData()
        {
        }

        static ColligateData()
        {
            o_SourceVisitors = new object();

            _useThreadLine = 20;

            _eachThreadTimes = 3;

            m_listIntegratedSourceDay = new List<IntegratedSourceDay>();

            m_listIntegratedDomainDay = new List<IntegratedDomainDay>();

            m_listIntegratedDepartmentDay = new List<IntegratedDepartmentDay>();

            m_listIntegratedAreaDay = new List<IntegratedAreaDay>();

            m_listIntegratedDayTime = new List<IntegratedDayTime>();
        }

        /// <summary>
        /// The worker parameter is not read here, so this method never reports progress or checks
        /// for cancellation.
        /// </summary>
        public string GetIntegratedDayJSON(DateTime dtStart, DateTime dtEnd, BackgroundWorker worker)

        {
            StringBuilder strSql = new StringBuilder();

            strSql.Append("select * from IntegratedDayTime ");

            // The placeholders are built from ContantTable.PreParam so that they match the names
            // given to the two SQLiteParameter objects below.
            strSql.Append("WHERE daytime >= :");

            strSql.Append(ContantTable.PreParam);

            strSql.Append("start AND daytime <= :");

            strSql.Append(ContantTable.PreParam);

            strSql.Append("end");

            SQLiteParameter[] parameters =
            {
                new SQLiteParameter(ContantTable.PreParam + "start",DbType.Date),
                new SQLiteParameter(ContantTable.PreParam + "end",DbType.Date),
            };

            Dictionary<DateTime, IntegratedDayTime> dictIntegrated = new Dictionary<DateTime, IntegratedDayTime>();

            // This seeds one zeroed day per whole or partial day in the range, so days with no
            // rows still appear with zero counts. For example, a 3-day span seeds offsets 0, 1 and
            // 2, and a 2.5-day span also seeds 0, 1 and 2. The end day itself gets an entry only
            // if a row for it is read.
            for (int i = 0; i < (dtEnd - dtStart).TotalDays; i++)
            {
                if (!dictIntegrated.ContainsKey(dtStart.AddDays(i)))
                {
                    IntegratedDayTime item = new IntegratedDayTime
                    {
                        daytime = dtStart.AddDays(i),
                        ic = 0,
                        ec = 0,
                        pv = 0,
                        rc = 0,
                        uv = 0,
                        vc = 0,
                        listCid = new List<string>(),
                        turneffect =new Dictionary<int, int>()
                    };

                    // Seeded keys keep dtStart's time of day, but rows are keyed by midnight
                    // below. They therefore merge into these entries only when dtStart is at
                    // midnight.
                    dictIntegrated.Add(dtStart.AddDays(i), item);
                }
            }

            parameters[1].Value = dtEnd;

            parameters[0].Value = dtStart;

            try
            {
                string strConnection = PublicClass.GetSQLiteConnectionString(PublicClass.GetCacheFile());

                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(strConnection, PublicClass.GetCacheFile())))
                {
                    conn.Open();

                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = strSql.ToString();

                        cmd.CommandType = CommandType.Text;

                        foreach (SQLiteParameter param in parameters)
                            cmd.Parameters.Add(param);

                        using (SQLiteDataReader dr = (SQLiteDataReader)cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                int ic = 0;

                                int pv = 0;

                                int rc = 0;

                                int ec = 0;

                                int vc = 0;

                                int uv = 0;


                                // TryParse leaves the counter at 0 when the column is null or not
                                // an integer, so a bad value adds nothing rather than throwing.
                                int.TryParse(dr["ic"].ToString(), out ic);

                                int.TryParse(dr["pv"].ToString(), out pv);

                                int.TryParse(dr["rc"].ToString(), out rc);

                                int.TryParse(dr["ec"].ToString(), out ec);

                                int.TryParse(dr["vc"].ToString(), out vc);

                                int.TryParse(dr["uv"].ToString(), out uv);

                                string cid = dr["cuid"].ToString();


                                string turneffect = dr["TurnEffect"].ToString();

                                Dictionary<int, int> dict = GetTurnEffecatValue(turneffect);


                                string daytime = dr["daytime"].ToString();

                                DateTime thedaytime = DateTime.MinValue;

                                // Rows whose daytime is empty or fails to parse keep
                                // DateTime.MinValue and are skipped by the next check.
                                if (daytime.Length > 0)

                                    DateTime.TryParse(daytime, out thedaytime);

                                if (thedaytime == DateTime.MinValue)
                                    continue;

                                // Dropping the time of day means several rows from the same date
                                // accumulate into one entry.
                                DateTime integratedDateTimeYMD = new DateTime(thedaytime.Year, thedaytime.Month, thedaytime.Day, 0, 0, 0);

                                if (dictIntegrated.ContainsKey(integratedDateTimeYMD))
                                {
                                    dictIntegrated[integratedDateTimeYMD].ic += ic;

                                    dictIntegrated[integratedDateTimeYMD].pv += pv;

                                    dictIntegrated[integratedDateTimeYMD].rc += rc;

                                    dictIntegrated[integratedDateTimeYMD].ec += ec;

                                    dictIntegrated[integratedDateTimeYMD].vc += vc;

                                    dictIntegrated[integratedDateTimeYMD].uv += uv;

                                    // The cuid column holds '|'-separated ids. Empty segments are
                                    // dropped.
                                    if (cid != null && cid.Length > 0)
                                        dictIntegrated[integratedDateTimeYMD].listCid.AddRange(cid.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));

                                    // Deduplicating after every row keeps listCid a set of the
                                    // distinct ids seen for the day so far.
                                    dictIntegrated[integratedDateTimeYMD].listCid = dictIntegrated[integratedDateTimeYMD].listCid.Distinct().ToList();


                                    // Turn-effect maps are merged by key with values summed. For
                                    // example, an existing {1:2} plus a row's {1:3, 4:1} becomes
                                    // {1:5, 4:1}.
                                    if (dict.Count > 0)
                                    {
                                        foreach(KeyValuePair<int,int> item in dict )
                                        {
                                            Dictionary<int, int> integratedTurnEffect = dictIntegrated[integratedDateTimeYMD].turneffect;

                                            bool bExist = integratedTurnEffect.ContainsKey(item.Key);

                                            if (bExist)
                                            {
                                                int key = item.Key;

                                                integratedTurnEffect[key] = integratedTurnEffect[key] + item.Value;

                                                continue;
                                            }

                                            dictIntegrated[integratedDateTimeYMD].turneffect.Add(item.Key, item.Value);
                                        }
                                    }


                                }
                                else
                                {
                                    // This handles a day that was not seeded, such as the end date
                                    // or a row outside the seeded offsets.
                                    IntegratedDayTime item = new IntegratedDayTime();

                                    item.daytime = integratedDateTimeYMD;

                                    item.ic = ic;

                                    item.pv = pv;

                                    item.rc = rc;

                                    item.ec = ec;

                                    item.vc = vc;

                                    item.uv = uv;

                                    item.listCid = new List<string>();

                                    if (cid != null && cid.Length > 0)
                                        item.listCid.AddRange(cid.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries));

                                    item.listCid = item.listCid.Distinct().ToList();


                                    // The row's own dictionary becomes the day's turneffect, so
                                    // later rows for this day add their values into it.
                                    item.turneffect = dict;

                                    dictIntegrated.Add(integratedDateTimeYMD, item);
                                }
                            }

                            dr.Close();
                        }
                    }

                    conn.Close();

                }
            }
            catch (Exception ex)
            {
                // On any failure the error is only logged. The method still returns the seeded
                // days plus whatever rows were merged before the failure.
                MyDeBug.debug("GetIntegratedDayJSON:" + ex.ToString());
            }

            // Dictionary order is not guaranteed, so sorting by daytime gives the array in
            // ascending date order.
            List<IntegratedDayTime> listIntegrated = dictIntegrated.Values.ToList().OrderBy(p => p.daytime).ToList();

            string result = string.Join(",",listIntegrated.Select(p=>p.JSON));

            // Each item supplies its own JSON text, and the pieces are wrapped in brackets. An
            // empty range with no rows yields "[]".
            return "[" + result + "]";


        }
    }
}
