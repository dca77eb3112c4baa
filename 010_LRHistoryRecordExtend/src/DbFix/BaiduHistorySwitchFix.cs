/*
 * Each of the three classes pairs a fixed SQL statement from CreateSQL with a CreateTable method
 * that opens its own connection, runs that statement once and reports success as a bool. The
 * classes share no state and can be called in any order. Any exception, whether the connection
 * cannot open or the statement fails, turns into false, and the exception itself is discarded.
 */
using System;
using System.Data.SQLite;
using LRHistoryRecordExtend.Common;
using Newtonsoft.Json.Linq;

namespace LRHistoryRecordExtend.DbFix
{
    public class Visitors
    {
        
        public static string CreateSQL()
        {
            return XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(24946);
        }

        	
        public static bool CreateTable(string connString)
        {
            try
            {
                // The using blocks close the command and connection even when the method returns
                // from inside them.
                using (SQLiteConnection conn = new SQLiteConnection(connString))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = Visitors.CreateSQL();
                        // The affected-row count is ignored: true only means the statement ran
                        // without throwing.
                        int result = cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
	
    public class V_tracks
    {
		
        public static string CreateSQL()
        {
            return XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(39376);
        }


        public static bool CreateTable(string connString)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(connString))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = V_tracks.CreateSQL();
                        // Same flow as Visitors.CreateTable, using this class's statement.
                        int result = cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
	
    public class V_visitors
    {
		
        public static string CreateSQL()
        {
            return XMLE5saMXs7d8iX5dY.PbT9PaLj8vfdOXt8Pp.mgYSX51n3(40056);
        }


        public static bool CreateTable(string connString)
        {
            try
            {
                using (SQLiteConnection conn = new SQLiteConnection(connString))
                {
                    conn.Open();
                    using (SQLiteCommand cmd = new SQLiteCommand(conn))
                    {
                        cmd.CommandText = V_visitors.CreateSQL();
                        // Same flow as Visitors.CreateTable, using this class's statement.
                        int result = cmd.ExecuteNonQuery();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                return false;
            }
        }
    }
}
