using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Threading.Tasks;

namespace ZalneZo
{
    /// <summary>SQLite helpers the history sync (AsycData, AsycData.4) calls; not in the first commit.</summary>
    public static class SqliteHelper
    {
        public static SQLiteConnection GetConnection(string path)
        {
            var con = new SQLiteConnection("Data Source=" + path.Replace('\\', System.IO.Path.DirectorySeparatorChar));
            con.Open();
            return con;
        }

        public static SQLiteCommand GetCommand(string cmdText, CommandType cmdType)
        {
            return new SQLiteCommand { CommandText = cmdText, CommandType = cmdType };
        }

        /// <summary>The rows of the table without repeats (all columns equal).</summary>
        public static DataTable RemoveDublicate(DataTable table)
        {
            return table.DefaultView.ToTable(true, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
        }

        /// <summary>Runs the statement once a row, its @parameters taken from the row's columns of the same name, in one
        /// transaction; answers the number of rows written (0 when anything fails: nothing is kept).</summary>
        public static Task<int> RunInTransaction(DataTable rows, string sql, string path)
        {
            return Task.Run(() =>
            {
                if (rows.Rows.Count == 0 || string.IsNullOrEmpty(path)) return 0;
                LockHistoryClass.LockFlagEnter();
                try
                {
                    using (var con = GetConnection(path))
                    using (var tran = con.BeginTransaction())
                    {
                        int count = 0;
                        foreach (DataRow row in rows.Rows)
                        {
                            using (var cmd = new SQLiteCommand(sql, con, tran))
                            {
                                foreach (DataColumn col in rows.Columns)
                                    cmd.Parameters.AddWithValue("@" + col.ColumnName, row[col]);
                                count += cmd.ExecuteNonQuery();
                            }
                        }
                        tran.Commit();
                        return count;
                    }
                }
                catch (System.Exception ex)
                {
                    MyDebug.debug("RunInTransaction", ex);
                    return 0;
                }
                finally
                {
                    LockHistoryClass.LockFlagExit();
                }
            });
        }
    }
}
