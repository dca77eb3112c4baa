/*
 * Builds a SQLite connection string around a file path, using one trailing piece when there is no
 * password and another, filled in by string.Format, when there is one.
 */
namespace LRHistoryRecordExtend.Common
{
    public static class DBConn
    {
        public static string GetSQLiteConnectionString(string sqlitePath, string pwd)
        {
            if (string.IsNullOrEmpty(pwd))
            {
                return XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(14608) + sqlitePath + XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45396);
            }
            else
            {
                string connstr = XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(14608) + sqlitePath + XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(45402);
                // Format parses the whole string, path included, so a brace inside sqlitePath can
                // throw FormatException.
                connstr = string.Format(connstr, pwd);
                return connstr;
            }

        }
    }
}
