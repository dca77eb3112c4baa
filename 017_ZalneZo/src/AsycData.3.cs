/*
 * Stores and reloads per-case data in SQLite files whose paths come from
 * PublicClass.GetRobotDataPath, under a TaskData folder named by the case ID of pForm. SavUserList
 * and GetUserList share a two-column BaseData table where each row holds one record tagged
 * ExecuteUser, UserHistory or GroupTrails, with its parts joined by the two-character sequence
 * backslash-n. SavUserList splits incoming double-backslash-delimited strings into those rows, and
 * GetUserList rebuilds double-backslash strings from them. SaveChatControlData writes ModChat
 * records into a ChatControl table in ChatConfig.dat and merges each record's time span with rows
 * already stored under the same Sid or Cid. Each method creates its table if it is absent before
 * using it, and both writers queue all their commands first and hand them to
 * SqliteHelper.ExecuteBatch in a single call.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Net.Mail;
using System.Data.OleDb;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using System.Data.SQLite;
using Net.HtmlUI;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using System.Windows.Forms;
using Newtonsoft.Json;
using ZalneZo;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Web;
using System.IO;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Net.Mail;
using System.Data.OleDb;

namespace ZalneZo
{
    partial class AsycData : JSObject
    {
        /// <summary>
        /// Replaces the three tagged record groups in BaseData with the contents of values[0],
        /// values[1] and values[2]. It returns a piece count when the batch succeeds and 0 when
        /// ExecuteBatch reports failure.
        /// </summary>
        public async Task<int> SavUserList(string filename, string[] values, string pid)
        {
            // The file name gets a .dat extension and sits under TaskData\<case ID>\ for the robot
            // identified by pid. GetUserList builds the same path, so both methods must receive
            // the same filename and pid to share data.
            string filepath = PublicClass.GetRobotDataPath(pid, @"TaskData\" + ProjHandle.CaseID(pForm) + @"\" + filename + ".dat");
            string sql;
            sql = @"CREATE TABLE IF NOT EXISTS [BaseData] (
				[ColumnTitle] NvarChar NULL ,
				[ColumnData] NvarChar NULL);";
            // Creating the table first lets the DELETE and INSERT commands queued below run
            // against a file that has never been written.
            SqliteHelper.ExecuteNonQuery(filepath, sql, System.Data.CommandType.Text);

            #region 数据清空
            // Deletes for all three tags are queued ahead of every insert. When the batch runs in
            // queued order, each tag then holds only the rows built from this call's input.
            var cmds = new List<System.Data.SQLite.SQLiteCommand>();
            sql = "DELETE FROM [BaseData] where [ColumnTitle]=@ColumnTitle";
            var spals = new System.Data.SQLite.SQLiteParameter[]
            {
                new System.Data.SQLite.SQLiteParameter(@"ColumnTitle", "ExecuteUser"),
            };
            cmds.Add(SqliteHelper.GetCommand(filepath, sql, System.Data.CommandType.Text, spals));
            sql = "DELETE FROM [BaseData] where [ColumnTitle]=@ColumnTitle";
            spals = new System.Data.SQLite.SQLiteParameter[]
            {
                new System.Data.SQLite.SQLiteParameter(@"ColumnTitle", "UserHistory"),
            };
            cmds.Add(SqliteHelper.GetCommand(filepath, sql, System.Data.CommandType.Text, spals));
            sql = "DELETE FROM [BaseData] where [ColumnTitle]=@ColumnTitle";
            spals = new System.Data.SQLite.SQLiteParameter[]
            {
                new System.Data.SQLite.SQLiteParameter(@"ColumnTitle", "GroupTrails"),
            };
            cmds.Add(SqliteHelper.GetCommand(filepath, sql, System.Data.CommandType.Text, spals));
            #endregion

            #region 数据添加
            sql = "INSERT INTO [BaseData] ([ColumnTitle],[ColumnData]) VALUES (@ColumnTitle,@ColumnData)";
            // Each input is split on the literal double backslash, and empty entries are dropped,
            // so leading, trailing or repeated separators add no pieces. For example, a\\b\\\\c\\d
            // yields the four pieces a, b, c, d.
            var list0 = values[0].Split(new string[] { @"\\" }, StringSplitOptions.RemoveEmptyEntries);
            var list1 = values[1].Split(new string[] { @"\\" }, StringSplitOptions.RemoveEmptyEntries);
            var list2 = values[2].Split(new string[] { @"\\" }, StringSplitOptions.RemoveEmptyEntries);
            // ExecuteUser pieces are taken in pairs and stored as first, backslash-n, second, so
            // the piece count is expected to be even. For example, pieces a, b, c, d become the
            // rows a\nb and c\nd.
            for (int i = 0; i < list0.Length; i += 2)
            {
                spals = new System.Data.SQLite.SQLiteParameter[]
                {
                    new System.Data.SQLite.SQLiteParameter(@"ColumnTitle", "ExecuteUser"),
                    new System.Data.SQLite.SQLiteParameter(@"ColumnData", list0[i] + @"\n" + list0[i+1]),
                };
                cmds.Add(SqliteHelper.GetCommand(filepath, sql, System.Data.CommandType.Text, spals));
            }
            // UserHistory uses the same pairing rule as ExecuteUser, one row per two pieces.
            for (int i = 0; i < list1.Length; i += 2)
            {
                spals = new System.Data.SQLite.SQLiteParameter[]
                {
                    new System.Data.SQLite.SQLiteParameter(@"ColumnTitle", "UserHistory"),
                    new System.Data.SQLite.SQLiteParameter(@"ColumnData", list1[i] + @"\n" + list1[i + 1]),
                };
                cmds.Add(SqliteHelper.GetCommand(filepath, sql, System.Data.CommandType.Text, spals));
            }
            // GroupTrails pieces are taken five at a time and joined with backslash-n, so ten
            // pieces produce two rows and the count is expected to be a multiple of five.
            for (int i = 0; i < list2.Length; i += 5)
            {
                spals = new System.Data.SQLite.SQLiteParameter[]
                {
                    new System.Data.SQLite.SQLiteParameter(@"ColumnTitle", "GroupTrails"),
                    new System.Data.SQLite.SQLiteParameter(@"ColumnData", list2[i] + @"\n" + list2[i+1]+@"\n" + list2[i+2]+@"\n" + list2[i+3]+@"\n" + list2[i + 4]),
                };
                cmds.Add(SqliteHelper.GetCommand(filepath, sql, System.Data.CommandType.Text, spals));
            }
            #endregion

            var count=0;
            // The returned count is the number of split pieces, not the number of rows inserted.
            // For example, 4, 2 and 10 pieces return 16, even though 2 + 1 + 2 = 5 rows were
            // queued.
            if (SqliteHelper.ExecuteBatch(filepath, cmds.ToArray())) count = list0.Length + list1.Length + list2.Length;

            return count;
        }

        /// <summary>
        /// Returns a List&lt;string&gt; typed as object, with ExecuteUser entries first, then
        /// UserHistory, then GroupTrails. It returns null when the file does not exist or the table
        /// cannot be created.
        /// </summary>
        public async Task<Object> GetUserList(string filename, string pid)
        {
            string filepath = PublicClass.GetRobotDataPath(pid, @"TaskData\" + ProjHandle.CaseID(pForm) + @"\" + filename + ".dat");
            // A missing file yields null rather than an empty list, so callers have to handle both
            // results.
            if (!File.Exists(filepath)) return null;

            string sql;
            sql = @"CREATE TABLE IF NOT EXISTS [BaseData] (
				[ColumnTitle] NvarChar NULL ,
				[ColumnData] NvarChar NULL);";
            // This overload is passed an explicit null parameter set. On failure it shows a
            // message box on the View of ProjHandle.GetForm0(pForm) and returns null.
            if (!SqliteHelper.ExecuteNonQuery(filepath, sql, System.Data.CommandType.Text, null))
            {
                Tool.SendMessageBoxShow(ProjHandle.GetForm0(pForm).View, Tool.GetLanguage(@"获取本地用户数据失败"), Tool.GetLanguage("提示"));
                return null;
            }

            string s;
            string[] sp;

            List<string> list=new List<string>();
            sql = "SELECT [ColumnData] from [BaseData] where [ColumnTitle]=@ColumnTitle";
            var spals = new System.Data.SQLite.SQLiteParameter[]
            {
                new System.Data.SQLite.SQLiteParameter(@"ColumnTitle", "ExecuteUser"),
            };
            var ds1 = SqliteHelper.GetDataSet(filepath,sql, System.Data.CommandType.Text,spals);
            if(ds1!=null && ds1.Tables[0].Rows.Count>0) {
                foreach (DataRow dr in ds1.Tables[0].Rows)
                {
                    s = dr[0].ToString();
                    // Rows whose data splits into fewer than two non-empty parts are skipped.
                    // Otherwise the first two parts are swapped and joined with a double
                    // backslash, so a row stored as a\nb comes back as b\\a, and any parts after
                    // the second are dropped.
                    if (s.Contains(@"\n") && (s.Split(new string[] { @"\n" }, StringSplitOptions.RemoveEmptyEntries).Length > 1))
                    {
                        sp = s.Split(new string[] { @"\n" }, StringSplitOptions.RemoveEmptyEntries);
                        s = sp[1] + @"\\" + sp[0];
                        list.Add(s);
                    }
                }
            }
            sql = "SELECT [ColumnData] from [BaseData] where [ColumnTitle]=@ColumnTitle";
             spals = new System.Data.SQLite.SQLiteParameter[]
            {
                new System.Data.SQLite.SQLiteParameter(@"ColumnTitle", "UserHistory"),
            };
            
            var ds2 = SqliteHelper.GetDataSet(filepath,sql, System.Data.CommandType.Text,spals);
            if(ds2!=null && ds2.Tables[0].Rows.Count>0) {
                foreach (DataRow dr in ds2.Tables[0].Rows)
                {
                    s= dr[0].ToString();
                    // UserHistory rows get the same swap of their first two parts as ExecuteUser
                    // rows.
                    if (s.Contains(@"\n") && (s.Split(new string[] { @"\n" }, StringSplitOptions.RemoveEmptyEntries).Length > 1))
                    {
                        sp = s.Split(new string[] { @"\n" }, StringSplitOptions.RemoveEmptyEntries);
                        s = sp[1]+@"\\"+sp[0];
                        list.Add(s);
                    }
                }
            }
            sql = "SELECT [ColumnData] from [BaseData] where [ColumnTitle]=@ColumnTitle";
            spals = new System.Data.SQLite.SQLiteParameter[]
            {
                new System.Data.SQLite.SQLiteParameter(@"ColumnTitle", "GroupTrails"),
            };

            var ds3 = SqliteHelper.GetDataSet(filepath, sql, System.Data.CommandType.Text, spals);
            if (ds3 != null && ds3.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in ds3.Tables[0].Rows)
                {
                    // GroupTrails data is first serialized as a JSON string. This wraps it in
                    // double quotes and escapes backslashes and control characters, so the split
                    // below runs over the escaped text, not the stored text.
                    s = JsonConvert.SerializeObject(dr[0].ToString());
                    if (s.Contains(@"\n") && (s.Split(new string[] { @"\n" }, StringSplitOptions.RemoveEmptyEntries).Length > 4))
                    {
                        sp = s.Split(new string[] { @"\n" }, StringSplitOptions.RemoveEmptyEntries);
                        // Piece 0 is dropped, and pieces 1 through 5 are joined with double
                        // backslashes.
                        s = sp[1]+ @"\\" + sp[2] + @"\\" + sp[3] + @"\\" + sp[4] + @"\\" + sp[5];
                        list.Add(s);
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Writes each ModChat into ChatControl, keyed by Sid or Cid, after merging its create and
        /// end times with stored rows. It returns the number of chats when the batch succeeds, and
        /// 0 when the batch fails or any exception is thrown.
        /// </summary>
        public async Task<int> SaveChatControlData(List<ModChat> chatDataList,string pid)
        {
            string sql;
            string filepath = PublicClass.GetRobotDataPath(pid, @"TaskData\" + ProjHandle.CaseID(pForm) + @"\" + @"ChatConfig.dat");
            sql = @"CREATE TABLE IF NOT EXISTS [ChatControl] (
				[IP] NvarChar NOT NULL ,
				[IPMark] NvarChar NULL ,
				[Audit] NvarChar NULL ,
				[Tick] NvarChar NULL ,
				[EndTime] NvarChar NULL ,
				[CreateTime] NvarChar NOT NULL , Cid NvarChar NULL,
                Sid NvarChar NULL , 
				[Keyword] NvarChar NULL ,   Trails NvarChar NULL  , Protocol NvarChar NULL , SpendTime NvarChar NULL, NickName NvarChar NULL , Mobile NvarChar NULL ,  Address NvarChar NULL , RegMonth NvarChar NULL , buyNum NvarChar NULL , webSite NvarChar NULL , pingjia NvarChar NULL ,  InvestAmount NvarChar NULL ,  pps NvarChar NULL , chatpeds NvarChar NULL ,  pefectPct NvarChar NULL ,  chatPct NvarChar NULL , userTags NvarChar NULL ,  buyTag NvarChar NULL  )";
            SqliteHelper.ExecuteNonQuery(filepath, sql, System.Data.CommandType.Text, null);
            // Each chat uses two command slots: slot 2k holds the delete and slot 2k+1 the insert
            // for the k-th chat, filled in list order.
            var cmds = new System.Data.SQLite.SQLiteCommand[chatDataList.Count * 2];
            // The lookups and the batch run inside a task started with Task.Factory.StartNew, and
            // the caller awaits its count.
            return await Task.Factory.StartNew(() =>
            {
                // The LockHistoryClass flag is held from the first lookup until the batch
                // finishes. The finally block releases it on every path, including returns from
                // the catch.
                LockHistoryClass.LockFlagEnter();
                try
                {
                    int index = 0;
                    foreach (ModChat chat in chatDataList)
                    {
                        string createTime = "";
                        string endTime = "";
                        // Lookups see only rows already in the file, because queued commands run
                        // only at ExecuteBatch. Two chats in one list that share a Sid or Cid do
                        // not see each other's values, and in queued order the later chat's delete
                        // removes the earlier chat's insert.
                        string query = "SELECT [CreateTime],[EndTime] FROM [ChatControl] where [Sid]=@Sid";
                        var spals = new System.Data.SQLite.SQLiteParameter[]
                        {
                            new System.Data.SQLite.SQLiteParameter(@"Sid", chat.Sid),
                        };
                        var dsSid = SqliteHelper.GetDataSet(filepath, query, System.Data.CommandType.Text, spals);
                        // When a row with this Sid is stored, the create time becomes the earlier
                        // and the end time the later of the stored and incoming values. For
                        // example, stored 09:00–10:00 and incoming 09:30–11:00 give 09:00–11:00.
                        // Convert.ToDateTime throws on text it cannot parse, which lands in the
                        // catch and makes the call return 0.
                        if (dsSid != null && dsSid.Tables[0].Rows.Count > 0)
                        {
                            var row = dsSid.Tables[0].Rows[0];
                            if (Convert.ToDateTime(chat.CreateTime) < Convert.ToDateTime(row["CreateTime"].ToString())) createTime = chat.CreateTime;
                            else createTime = row["CreateTime"].ToString();
                            if (Convert.ToDateTime(chat.EndTime) > Convert.ToDateTime(row["EndTime"].ToString())) endTime = chat.EndTime;
                            else endTime = row["EndTime"].ToString();
                        }
                        else
                        {
                            createTime = chat.CreateTime;
                            endTime = chat.EndTime;
                        }

                        query = "SELECT [CreateTime],[EndTime] FROM [ChatControl] where [Cid]=@Cid";
                        spals = new System.Data.SQLite.SQLiteParameter[]
                        {
                            new System.Data.SQLite.SQLiteParameter(@"Cid", chat.Cid),
                        };
                        var dsCid = SqliteHelper.GetDataSet(filepath, query, System.Data.CommandType.Text, spals);
                        // A stored row with this Cid can pull the merged times back. Each bound is
                        // reset only when it is later than both the chat's own value and the Cid
                        // row's value, and then it becomes the later of those two.
                        if (dsCid != null && dsCid.Tables[0].Rows.Count > 0)
                        {
                            var row = dsCid.Tables[0].Rows[0];
                            if (Convert.ToDateTime(createTime) > Convert.ToDateTime(chat.CreateTime) && Convert.ToDateTime(createTime) > Convert.ToDateTime(row["CreateTime"].ToString()))
                            {
                                if (Convert.ToDateTime(chat.CreateTime) > Convert.ToDateTime(row["CreateTime"].ToString())) createTime = row["CreateTime"].ToString();
                                else createTime = chat.CreateTime;
                            }
                            // Worked case: the chat ends at 10:00 and the Sid row at 12:00, so
                            // endTime is 12:00. The Cid row ends at 11:00, and since 12:00 exceeds
                            // both 10:00 and 11:00, endTime becomes 11:00.
                            if (Convert.ToDateTime(endTime) > Convert.ToDateTime(chat.EndTime) && Convert.ToDateTime(endTime) > Convert.ToDateTime(row["EndTime"].ToString()))
                            {
                                if (Convert.ToDateTime(chat.EndTime) > Convert.ToDateTime(row["EndTime"].ToString())) endTime = row["EndTime"].ToString();
                                else endTime = chat.EndTime;
                            }
                        }

                        // Matching on either key means the single inserted row replaces every
                        // stored row that shares this chat's Cid or its Sid.
                        query = "DELETE FROM [ChatControl] where [Cid]=@Cid or [Sid]=@Sid";
                        spals = new System.Data.SQLite.SQLiteParameter[]
                        {
                            new System.Data.SQLite.SQLiteParameter(@"Sid", chat.Sid),
                            new System.Data.SQLite.SQLiteParameter(@"Cid", chat.Cid),
                        };
                        cmds[index] = SqliteHelper.GetCommand(query, System.Data.CommandType.Text, spals);

                        query = "INSERT INTO [ChatControl] ([IP] ,[IPMark] ,[Audit] ,[Tick] ,[EndTime] ,[CreateTime] , [Cid], [Sid],[Keyword] , Trails , Protocol , SpendTime , NickName , Mobile ,  Address , RegMonth , buyNum , webSite , pingjia ,  InvestAmount ,  pps , chatpeds ,  pefectPct ,  chatPct , userTags ,  buyTag )" +
                        " VALUES (@IP,@IPMark,@Audit,@Tick,@EndTime,@CreateTime,@Cid,@Sid,@Keyword, @Trails , @Protocol , @SpendTime , @NickName , @Mobile , @Address , @RegMonth , @buyNum , @webSite , @pingjia , @InvestAmount , @pps , @chatpeds , @pefectPct , @chatPct , @userTags , @buyTag)";
                        // Parameters bind by name, so their order need not follow the column list.
                        // Keyword, IP, IPMark, userTags, buyTag, webSite and pingjia are trimmed,
                        // so a null in any of them throws before the batch runs, nothing is
                        // written, and the call returns 0. userTags and buyTag also lose their <p>
                        // and </p> tags, while Audit, InvestAmount, pps, chatpeds, pefectPct and
                        // chatPct are always stored empty.
                        spals = new System.Data.SQLite.SQLiteParameter[]
                        {
                            new System.Data.SQLite.SQLiteParameter(@"Cid", chat.Cid),
                            new System.Data.SQLite.SQLiteParameter(@"Sid", chat.Sid),
                            new System.Data.SQLite.SQLiteParameter(@"Tick", chat.Tick),
                            new System.Data.SQLite.SQLiteParameter(@"Keyword", chat.Keyword.Trim()),
                            new System.Data.SQLite.SQLiteParameter(@"CreateTime", createTime),
                            new System.Data.SQLite.SQLiteParameter(@"EndTime", endTime),
                            new System.Data.SQLite.SQLiteParameter(@"IP", chat.IP.Trim()),
                            new System.Data.SQLite.SQLiteParameter(@"IPMark", chat.IPMark.Trim()),
                            new System.Data.SQLite.SQLiteParameter(@"Trails", chat.Trails),
                            new System.Data.SQLite.SQLiteParameter(@"Protocol", chat.Protocol),
                            new System.Data.SQLite.SQLiteParameter(@"SpendTime", chat.SpendTime),
                            new System.Data.SQLite.SQLiteParameter(@"NickName", chat.NickName),
                            new System.Data.SQLite.SQLiteParameter(@"Mobile", chat.Mobile),
                            new System.Data.SQLite.SQLiteParameter(@"Address", chat.Address),
                            new System.Data.SQLite.SQLiteParameter(@"RegMonth", chat.RegMonth),
                            new System.Data.SQLite.SQLiteParameter(@"buyNum", chat.buyNum),
                            new System.Data.SQLite.SQLiteParameter(@"userTags", chat.userTags.Trim().Replace("<p>","").Replace("</p>","")),
                            new System.Data.SQLite.SQLiteParameter(@"buyTag", chat.buyTag.Trim().Replace("<p>","").Replace("</p>","")),
                            new System.Data.SQLite.SQLiteParameter(@"Audit", ""),
                            new System.Data.SQLite.SQLiteParameter(@"webSite", chat.webSite.Trim()),
                            new System.Data.SQLite.SQLiteParameter(@"pingjia", chat.pingjia.Trim()),
                            new System.Data.SQLite.SQLiteParameter(@"InvestAmount", ""),
                            new System.Data.SQLite.SQLiteParameter(@"pps", ""),
                            new System.Data.SQLite.SQLiteParameter(@"chatpeds", ""),
                            new System.Data.SQLite.SQLiteParameter(@"pefectPct", ""),
                            new System.Data.SQLite.SQLiteParameter(@"chatPct", ""),
                        };
                        cmds[index + 1] = SqliteHelper.GetCommand(query, System.Data.CommandType.Text, spals);
                        index += 2;
                    }
                    var count = 0;
                    // The count is the number of chats, half the number of queued commands, and it
                    // stays 0 if ExecuteBatch reports failure.
                    if (SqliteHelper.ExecuteBatch(filepath, cmds)) count = chatDataList.Count();

                    return count;
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and reported to the user in a message box on the
                    // form's View. The method then returns 0, so callers cannot tell an exception
                    // apart from a failed batch.
                    MyDebug.debug(ex.Message);
                    Tool.SendMessageBoxShow(ProjHandle.GetForm0(pForm).View, Tool.GetLanguage(@"保存聊天数据失败"), Tool.GetLanguage("提示"));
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
