/*
 * Static helpers shared across the client. They build URL query fragments that depend on the CDN
 * switch in LRPara, do bit-mask permission arithmetic on long values, and produce a client machine
 * id. They also run a SQLite query against the site's local file and export a DataTable as CSV.
 * The query and permission helpers read LRPara's static settings, and CheckSitePurview may also
 * write one of them.
 */
using System;
using System.Windows.Forms;
using System.Management;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System.Data.OleDb;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Data.SQLite;
using Newtonsoft.Json;

namespace SyvoNo
{
    internal class CommonClass
    {
        /// <summary>
        /// Returns the start of a query string: "?sn=&lt;SN&gt;&amp;" when CDNHTTP is on, otherwise
        /// "?". The caller appends its own parameters directly after it.
        /// </summary>
        public static string CdnQuery()
        {
            bool cdnHttp = LRPara.CDNHTTP;
            string msg = "";
            if (cdnHttp == true)
            {
                msg = "?sn="+ LRPara.SN + "&";
            }
            else
            {
                msg = "?";
            }
            return msg;
        }



        /// <summary>
        /// Suffix form for URLs that already carry a query: "&amp;sn=&lt;SN&gt;" when CDNHTTP is
        /// on, otherwise an empty string.
        /// </summary>
        public static string CdnQuery2()
        {
            bool cdnHttp = LRPara.CDNHTTP;
            string msg = "";
            if (cdnHttp == true)
            {
                msg = "&sn=" + LRPara.SN;
            }
            else
            {
                msg = "";
            }
            return msg;
        }

        /// <summary>
        /// 获取用户权限
        /// </summary>
        /// <param name="sqr">系统权限</param>
        /// <param name="cqr">用户权限</param>
        /// <returns></returns>
        public static long GetPurview(long sqr, long cqr)
        {
            return sqr & cqr;
        }
        /// <summary>
        /// True when any bit of p is set in LRPara.SITEPV. A zero mask is first overwritten in the
        /// shared settings with a fixed value, so this call can change global state.
        /// </summary>
        public static bool CheckSitePurview(SitePurview p)
        {
            bool flag = false;
            if (LRPara.SITEPV == 0)
            {
                LRPara.SITEPV = 65467;
            }
            flag = (LRPara.SITEPV & (long)p) > 0 ? true : false;
            return flag;
        }

        /// <summary>
        /// 生成客户端机器码
        /// </summary>
        /// <returns>机器码</returns>
        public static string BuildClientDISKID()
        {
            string diskid = CheckData.DISKID;
            bool isempty = string.IsNullOrEmpty(diskid);
            string id = "";
            if (isempty)
            {
                // With no stored id, one is built from the current tick count followed by a random
                // number in 10000..99998. The result is not written back to CheckData.DISKID, so
                // each such call returns a different id.
                DateTime dt = DateTime.Now;
                long lid = dt.Ticks;
                string s = lid.ToString();
                int flag = new Random().Next(10000, 99999);
                diskid = s + flag.ToString();
                id = diskid;
            }
            else
            {
                id = diskid;
            }
            return id;
        }

        public static long AddPurview(long a, long b)
        {
            long result = default(long);
            // Any shared bit means nothing is added: a=5, b=2 gives 7, while a=5 with b=4 or b=6
            // gives 5.
            if ((a & b) > 0)
            {
                result = a;
            }
            else
            {
                result = a + b;
            }
            return result;
        }

        public static long RemovePurview(long a, long b)
        {
            long result = default(long);
            // Subtracts b only when it overlaps a: a=7, b=2 gives 5; a=5, b=2 gives 5 unchanged.
            if ((a & b) > 0)
            {
                result = a - b;
            }
            else
            {
                result = a;
            }
            return result;
        }
            /// <summary>
        /// Reads rows of a table of the site's local IP file (the one Address keeps): SELECT columns FROM table
        /// WHERE the conditions (joined by AND) and the order text; null when the query fails.
        /// </summary>
        public static System.Data.DataSet SqlSelectAll(System.Collections.Generic.List<string> args, string columns, string[] where, string order, string table)
        {
            try
            {
                string path = Address.GetFile(false);
                if (path == null) return null;
                // where must be non-null; an empty array drops the WHERE clause. order is appended
                // as given, e.g. "ORDER BY id".
                string sql = "SELECT " + columns + " FROM " + table + (where.Length > 0 ? " WHERE " + string.Join(" AND ", where) : "") + " " + order;
                var ds = new System.Data.DataSet();
                // The connection is disposed right after Fill, so the returned DataSet stays
                // usable without the file.
                using (var db = new SQLiteConnection("Data Source=" + path))
                    new SQLiteDataAdapter(sql, db).Fill(ds);
                return ds;
            }
            catch (Exception ex)
            {
                MyDeBug.debug("CommonClass-SqlSelectAll:" + ex.Message);
                return null;
            }
        }

        /// <summary>Writes a table as CSV (a header line of column names, then one line a row, fields quoted).</summary>
        public static void WriteRecord2Csv(System.Data.DataTable table, string file)
        {
            var sb = new System.Text.StringBuilder();
            // Every value is quoted and inner quotes are doubled, so a"b becomes "a""b"; null and
            // DBNull become "".
            Func<object, string> q = v => "\"" + Convert.ToString(v).Replace("\"", "\"\"") + "\"";
            var cols = new System.Collections.Generic.List<string>();
            foreach (System.Data.DataColumn c in table.Columns) cols.Add(q(c.ColumnName));
            sb.AppendLine(string.Join(",", cols));
            foreach (System.Data.DataRow r in table.Rows) sb.AppendLine(string.Join(",", Array.ConvertAll(r.ItemArray, v => q(v))));
            // Overwrites any existing file, and Encoding.UTF8 writes a byte order mark first.
            System.IO.File.WriteAllText(file, sb.ToString(), System.Text.Encoding.UTF8);
        }
    }
}
