/*
 * Reads keyword statistics for a date range from the SQLite cache file. One query joins keyword
 * search rows to their sessions, keeps rows whose time falls in the range, and sums each counter
 * per keyword. Each result row becomes a Keyword object, added in the query's order, which is
 * highest total search count first. Database errors are logged and swallowed, so the caller always
 * gets a list back.
 */
using CymeRia.Code.ReportModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace CymeRia.Code.ReportData
{
    public partial class KeywordData
    {
        private static object o_SourceVisitors = new object();
        private static List<KeywordAnalysisDay> m_listKeywordAnalysisDay;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<CymeRia.Code.ReportModel.Keyword> GetKeywordData(DateTime dtStart, DateTime dtEnd)
        {
            List<Keyword> listKeyword = new List<Keyword>();
            StringBuilder query = new StringBuilder();
            // The pcount, hcount and jcount aliases are the names the reader looks up below, so
            // renaming one here needs the matching dr[...] change.
            query.Append("SELECT keyword,sum(searchcount) AS searchcount,sum(talkcount) AS talkcount,sum(profitcount) AS pcount,sum(holdcount) AS hcount,sum(jumpcount) AS jcount ");
            query.Append("FROM t_keyword_search T1 INNER JOIN t_session T2 ON T1.sessionid=T2.sessionid ");
            // BETWEEN includes both ends, so a row timed exactly at dtEnd is kept.
            query.Append("WHERE time BETWEEN @dtStart and @dtEnd ");
            query.Append("GROUP BY keyword ");
            // SQLite matches ORDER BY names against result aliases first, so this sorts by the
            // summed searchcount rather than the raw column.
            query.Append("ORDER BY searchcount DESC; ");
            SQLiteParameter[] parameters =
                {
                    new SQLiteParameter("@dtStart", DbType.Date),
                    new SQLiteParameter("@dtEnd", DbType.Date)
                };
            parameters[0].Value = dtStart;
            parameters[1].Value = dtEnd;
            try
            {
                string dbPath = PublicClass.GetCacheFile();
                using (SQLiteConnection conn = new SQLiteConnection(PublicClass.GetSQLiteConnectionString(dbPath)))
                {
                    conn.Open();
                    using (SQLiteCommand cmd1 = new SQLiteCommand(conn))
                    {
                        cmd1.CommandText = query.ToString();
                        cmd1.CommandType = CommandType.Text;
                        foreach (SQLiteParameter param in parameters)
                        {
                            cmd1.Parameters.Add(param);
                        }
                        using (SQLiteDataReader dr = cmd1.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                Keyword item = new Keyword();
                                string keyword = dr["keyword"].ToString();
                                item.keyword = keyword;
                                int searchcount = 0;
                                int talkcount = 0;
                                int pcount = 0;
                                int hcount = 0;
                                int jcount = 0;

                                // Each sum is turned into text and parsed. A NULL sum gives an
                                // empty string and fails to parse, and so does a total above
                                // int.MaxValue. In both cases the count stays 0, so a sum of
                                // 3000000000 is stored as 0.
                                int.TryParse(dr["searchcount"].ToString(), out searchcount);
                                int.TryParse(dr["talkcount"].ToString(), out talkcount);
                                int.TryParse(dr["pcount"].ToString(), out pcount);
                                int.TryParse(dr["hcount"].ToString(), out hcount);
                                int.TryParse(dr["jcount"].ToString(), out jcount);

                                item.searchcount = searchcount;
                                item.talkcount = talkcount;
                                item.pcount = pcount;
                                item.hcount = hcount;
                                item.jcount = jcount;

                                listKeyword.Add(item);
                            }
                            dr.Close();
                        }
                    }
                    conn.Close();
                }
            }
            catch (Exception err)
            {
                // Only the error is logged. Rows added before the failure stay in the returned
                // list, so an empty or short list can mean either no matching data or a failed
                // read.
                MyDeBug.debug("操作数据库出错:" + err.ToString());
            }
            return listKeyword;
        }
    }
}
