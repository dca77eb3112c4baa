// Helpers of the operator-values import that FrmJSAPI_Sys.4's SysSetEngineImport carries (another program's
// "power_oper" import: an Excel sheet of one operator's settings into the local table t_operatorsvalue).
// None of them is in any part of the repo; they are written from their callers, with only the members used.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;

namespace SyvoNo
{
    /// <summary>The local operator-values file of the site (table t_operatorsvalue: operatorname, name, value).</summary>
    public class SQLiteHelper
    {
        string connection;
        /// <summary>Values that a helper bound to a statement it built (the callers run statements as text alone).</summary>
        static readonly Dictionary<string, SQLiteParameter[]> bound = new Dictionary<string, SQLiteParameter[]>();

        internal static string Bind(string sql, SQLiteParameter[] parameters)
        {
            lock (bound) bound[sql] = parameters;
            return sql;
        }

        static SQLiteParameter[] Values(string sql, SQLiteParameter[] given)
        {
            lock (bound) return given.Length == 0 && bound.TryGetValue(sql, out var p) ? p : given;
        }

        public static SQLiteHelper CreateSQLiteHelper()
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), LRPara.LRDataName, LRPara.SITEID);
            Directory.CreateDirectory(folder);
            var helper = new SQLiteHelper { connection = "Data Source=" + Path.Combine(folder, "operatorsvalue.config") };
            helper.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS t_operatorsvalue (operatorname TEXT, name TEXT, value TEXT)");
            return helper;
        }

        public DataTable ExecuteDataTable(string sql, params SQLiteParameter[] parameters)
        {
            using (var db = new SQLiteConnection(connection))
            using (var cmd = new SQLiteCommand(sql, db))
            {
                cmd.Parameters.AddRange(parameters);
                var table = new DataTable();
                new SQLiteDataAdapter(cmd).Fill(table);
                return table;
            }
        }

        public int ExecuteNonQuery(string sql, params SQLiteParameter[] parameters)
        {
            using (var db = new SQLiteConnection(connection))
            using (var cmd = new SQLiteCommand(sql, db))
            {
                db.Open();
                cmd.Parameters.AddRange(Values(sql, parameters));
                return cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>What the import wrote: the message-assistant settings and the question-supplement type.</summary>
    public class power_operInsertResult
    {
        public bool assist;
        public bool qatype;
    }

    public static class DataProcess
    {
        /// <summary>Writes the sheet (row 0 = setting names, each later row = values) as the operator's settings.</summary>
        public static bool call_power_operInsert(DataTable dt, string operatorname, string key, out power_operInsertResult result)
        {
            result = new power_operInsertResult();
            var names = dt.Columns.Cast<DataColumn>().Select(c => dt.Rows[0][c].ToString()).ToList();
            var sqlh = SQLiteHelper.CreateSQLiteHelper();
            for (int i = 1; i < dt.Rows.Count; i++)
                for (int j = 0; j < names.Count; j++)
                    sqlh.ExecuteNonQuery("INSERT INTO t_operatorsvalue (operatorname, name, value) VALUES (@o, @n, @v)",
                        new SQLiteParameter("@o", operatorname), new SQLiteParameter("@n", names[j]), new SQLiteParameter("@v", dt.Rows[i][j].ToString()));
            result.assist = names.Contains("智能短语") || names.Contains("快捷键短语");
            result.qatype = names.Contains("qasupplementtype");
            return true;
        }
    }

    public static class LTip
    {
        /// <summary>Shows a tip to the user (the duration in ms is not used by a message box).</summary>
        public static void ShowTipsMessage2(string message, int milliseconds) => MessageBox.Show(message);
    }

    public static class LTools
    {
        /// <summary>The UPDATEs that store each name/value of the list for the operator, its values bound as parameters.</summary>
        public static string updateoperatorvaluexml(SortedList<string, string> values, string operatorname, string a, string b)
        {
            var parameters = new List<SQLiteParameter> { new SQLiteParameter("@o", operatorname) };
            var sql = string.Join(";", values.Select((v, i) =>
            {
                parameters.Add(new SQLiteParameter("@n" + i, v.Key));
                parameters.Add(new SQLiteParameter("@v" + i, v.Value));
                return "UPDATE t_operatorsvalue SET value=@v" + i + " WHERE operatorname=@o AND name=@n" + i;
            }));
            return SQLiteHelper.Bind(sql, parameters.ToArray());
        }

        /// <summary>The lines of a text file beside the program.</summary>
        public static IList<string> parseHTML(string file)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        public static void InvokeScript(Net.HtmlUI.HtmlUIForm form, string script) => form.ExecuteJavascript(script);
    }

    public static class ConfigurationManager
    {
        /// <summary>The login key of the running client as {"status","data":{"key"}}: the serial number it was started with.</summary>
        public static string get_login_key() => new JObject { ["status"] = "success", ["data"] = new JObject { ["key"] = LRPara.SN }.ToString() }.ToString();
    }
}
