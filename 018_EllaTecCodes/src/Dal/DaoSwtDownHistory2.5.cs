/*
 * Static data-access helpers for web-visitor history: one fetches a history URL over HTTP, and the
 * rest read or write a per-user SQLite database. Each database method resolves a database name
 * from the item's site id and login user id through DbUtil.GetDbName, then opens its own
 * connection from LKB_DalUtil.GetConnstring. GetLKBWebvisitorChatWords is the exception: it uses a
 * connection the caller supplies. Exceptions are logged through ErrorLog and not rethrown, so
 * callers see a default result instead of an error.
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory2
    {
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetHistoryURL(string siteId, bool iscdn)
        {
            // Stays empty if the request throws, so a failed call returns an empty string rather
            // than propagating.
            string retSt = string.Empty;
            try
            {
                wwHttp httphandler = new wwHttp();
                httphandler.decodestringtwice = 2;
                httphandler.IsEncoder = true;
                httphandler.Timeout = 10;
                // The current tick count is appended so that each request URL differs from the
                // previous one.
                retSt = httphandler.Get("http://chat.example/webvisitor/GetURLHistory?siteId=" + siteId + "&time=" + DateTime.Now.Ticks.ToString());
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetHistoryURL ex");
            }
            return retSt;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static string UpdateCountTick(DateTime ctime, object[] obj, ModSwtPoolSyncItem swtItem)
		{
			string db = null;
			// Only a null name returns null; an empty name still reaches the connection attempt,
			// and any failure there ends in "0".
			db = DbUtil.GetDbName(swtItem.SiteId, swtItem.SwtLoginResult.UserId);
			if (db == null)
			{
				return null;
			}
			try
			{
				GC.Collect();
				using (SQLiteConnection conn = new SQLiteConnection(LKB_DalUtil.GetConnstring(db, swtItem.SwtLoginResult.UserId)))
				{
					conn.Open();
					using (SQLiteCommand cmd = new SQLiteCommand(conn))
					{
						SQLiteParameter svTime = new SQLiteParameter("@SvTime", DbType.DateTime);
						SQLiteParameter customId = new SQLiteParameter("@CustomId", DbType.Int32);
						SQLiteParameter count = new SQLiteParameter("@Count", DbType.Int64);
						cmd.Parameters.Add(svTime);
						cmd.Parameters.Add(customId);
						cmd.Parameters.Add(count);
						svTime.Value = ctime;
						// obj must hold the customer id at index 0 and the count at index 1; a
						// shorter array throws inside the try and yields "0".
						customId.Value = obj[0];
						count.Value = obj[1];
						cmd.CommandText = "update msg_web_save set Count=@Count,SvTime=@SvTime where CustomId=@CustomId";
						// The update is tried first, and an insert happens only when no row
						// matched, so at most one insert is run per call.
						int chNo = cmd.ExecuteNonQuery();
						if (chNo == 0)
						{
							cmd.CommandText = "Insert Into msg_web_save(CustomId,Count,SvTime) values(@CustomId,@Count,@SvTime)";
							chNo = cmd.ExecuteNonQuery();
						}
						// "1" means exactly one row changed. If the update matched several rows
						// with the same CustomId, chNo is above 1, nothing is inserted, and "0" is
						// returned.
						if (chNo == 1)
						{
							return "1";
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "msg_web_save:");
			}
			finally
			{
				GC.Collect();
			}
			return "0";
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static DataTable GetLKBWebvisitorChatWords(SQLiteConnection conn, string cid)
		{
			DataTable dt = new DataTable();
			dt.Columns.Add("ui_level", typeof(int));
			dt.Columns.Add("guest_flag", typeof(int));
			dt.Columns.Add("words_time", typeof(DateTime));
			dt.Columns.Add("sender_type", typeof(long));
			dt.Columns.Add("words", typeof(string));
			dt.Columns.Add("sender_name", typeof(string));
			try
			{
				using (SQLiteCommand com = new SQLiteCommand(conn))
				{
					com.Parameters.Add(new SQLiteParameter("@customId", (object)cid));
					com.CommandText = "select id from tb_webvisitor where customid =@customId";
					// ExecuteScalar gives null when no visitor row matches, and Convert.ToInt64
					// turns that into 0, which skips the history query.
					long webvisitorid = Convert.ToInt64(com.ExecuteScalar());
					if (webvisitorid > 0)
					{
						// The @customId parameter from the first query stays on the command; only
						// @webvisitorid is used by the second statement.
						com.Parameters.Add(new SQLiteParameter("@webvisitorid", (object)webvisitorid));
						// Rows are ordered by msgTime, so the table holds the conversation in
						// chronological order.
						com.CommandText = "select sayFlag as ui_level,MsgTime as words_time,Msg as words,source as guest_flag,serverName as fr_web_name,serverURL as on_source_url,senderType as sender_type,senderName as sender_name,modelName as model_name,sessionID as sesssionnid,'' as sender_uid  from  tb_webvisitor_msgHis where webvisitorid=@webvisitorid order by msgTime";
						SQLiteDataReader sr = com.ExecuteReader();
						dt.Load(sr);
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "GetLKBWebvisitorChatWords Error:");
			}
			return dt;
		}

		[System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static void UpdateVisitorInfo(ModSwtPoolSyncItem swtItem, string cid, string remarkname, string remark)
		{
			try
			{
				string db;
				db = DbUtil.GetDbName(swtItem.SiteId, swtItem.SwtLoginResult.UserId);
				GC.Collect();
				if (!string.IsNullOrEmpty(db))
				{
					string connstring;
					connstring = LKB_DalUtil.GetConnstring(db, swtItem.SwtLoginResult.UserId);
					using (SQLiteConnection con = new SQLiteConnection(connstring))
					{
						con.Open();
						using (SQLiteCommand com = new SQLiteCommand(con))
						{
							string sql = string.Empty;
							// Only a non-empty remarkname with an empty remark updates remarkname
							// alone, and the reverse updates remark alone. Both set or both empty
							// fall to the else branch, which writes both values as given.
							if (!string.IsNullOrEmpty(remarkname) && string.IsNullOrEmpty(remark))
							{
								// SQLite's datetime() with no arguments stamps the current UTC
								// time in "YYYY-MM-DD HH:MM:SS" form.
								sql = "update tb_webvisitor set customLastTime=datetime(),remarkname=@remarkname where customId=@customId";
								com.Parameters.Add(new SQLiteParameter("@remarkname", (object)remarkname));
							}
							else if (string.IsNullOrEmpty(remarkname) && !string.IsNullOrEmpty(remark))
							{
								sql = "update tb_webvisitor set customLastTime=datetime(),remark=@remark where customId=@customId";
								com.Parameters.Add(new SQLiteParameter("@remark", (object)remark));
							}
							else
							{
								sql = "update tb_webvisitor set customLastTime=datetime(),remarkname=@remarkname,remark=@remark where customId=@customId";
								com.Parameters.Add(new SQLiteParameter("@remarkname", (object)remarkname));
								com.Parameters.Add(new SQLiteParameter("@remark", (object)remark));
							}
							com.CommandText = sql;
							com.Parameters.Add(new SQLiteParameter("@customId", (object)cid));
							// The affected-row count is not checked, so an unknown customId
							// changes nothing and reports nothing.
							int ndata = com.ExecuteNonQuery();
						}
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLog.AddErrorLog(ex, "UpdateVisitorInfo");
			}
			finally
			{
				GC.Collect();
			}
		}
    }
}
