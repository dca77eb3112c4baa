/*
 * Reads and writes the SQLite tables for client archives (tb_clients), chat sessions (tb_chat),
 * chat messages (tb_msg) and left messages (tb_message), with every call taking the database file
 * path as its first argument. Each method builds one SQL text with named parameters and passes it
 * to SqliteHelper. Writes report success as "more than zero rows affected", and reads hand back
 * the helper's DataTable or DataSet unchanged. The methods share no state and need no call order,
 * though updates and deletes only take effect on rows an earlier insert created.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using ObviNor.Common;


namespace ObdaNor
{
    /// <summary>
    /// Static data-access methods with no fields, so calls from several places share nothing but
    /// the database file named by the path argument.
    /// </summary>
    public class DaoLocalDB
    {

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="path"></param>
        /// <param name="cid"></param>
        /// <returns></returns>
        public static DataTable Get(string path, string cid )
        {
            // Filters only on cid, so the returned table has one row per stored archive with that
            // cid and is empty when none exists.
            var one = "SELECT * FROM [tb_clients] WHERE [cid]=@cid";

            // The value is bound as a parameter rather than joined into the SQL text, so quotes in
            // cid are matched literally.
            var Params = new SQLiteParameter[] {
                    new SQLiteParameter("@cid",cid),
                };
             // The helper opens the database at path and runs the query; the table it returns is
             // passed back unchanged.
             var result=  SqliteHelper.GetDataTable(path, one, CommandType.Text,Params);
            
            return result;
        }


        /// <summary>
        /// 插入
        /// </summary>
        public static bool Insert(string path, ModArchive item)
        {
            // Stays false unless the helper reports an affected row.
            bool result = false;
            // Inserts a full archive row, except that huifangcount is written as the literal '0'
            // rather than taken from the item, so every new archive starts that count at zero, and
            // the wakeuser column is fed from the parameter named @mark2.
            var sql = @"INSERT INTO [tb_clients]([cid],[swanid],[openid],[username],[userheadurl],
                        [gender],[brand],[model],[pixelratio],[screenwidth],[screenheight],[windowwidth]
                         ,[windowheight],[statusbarheight],[language],[version],[system],[platform]
                        ,[fontsizesetting],[latitude],[longitude],[speed],[accuracy],[altitude]
                        ,[verticalaccuracy],[horizontalaltitude],[street],[citycode],[city],[country],[province]
                        ,[streetnumber],[district],[tick],[mobile],[remark],[wechatcode],[createtime],[age],[qq],[position],[createtime],[mark1],[huifangcount],[wakeuser]) 
                        VALUES(@cid,@swanid,@openid,@username,@userheadurl,
                        @gender,@brand,@model,@pixelratio,@screenwidth,@screenheight,@windowwidth,@windowheight
                        ,@statusbarheight,@language,@version,@system,@platform,@fontsizesetting,@latitude,@longitude
                        ,@speed,@accuracy,@altitude,@verticalaccuracy,@horizontalaltitude,@street,@citycode,@city
                        ,@country,@province,@streetnumber,@district,@tick,@mobile,@remark,@wechatcode,@createtime,@age,@qq,@position,@createtime,@mark1,'0',@mark2)";

            // The array carries one parameter per placeholder in the SQL above, taken from the
            // ModArchive properties of the same name, except that @mark2 comes from item.wakeuser.
            var Params = new SQLiteParameter[]
                {
                    new SQLiteParameter("@cid",item.cid ),
                    new SQLiteParameter("@swanid",item.swanid ),
                    new SQLiteParameter("@openid",item.openid ),
                    new SQLiteParameter("@username",item.username),
                    new SQLiteParameter("@userheadurl",item.userheadurl ),
                    new SQLiteParameter("@gender",item.gender ),
                    new SQLiteParameter("@brand",item.brand ),
                    new SQLiteParameter("@model",item.model ),
                    new SQLiteParameter("@pixelratio",item.pixelratio ),
                    new SQLiteParameter("@screenwidth",item.screenwidth ),
                    new SQLiteParameter("@screenheight",item.screenheight ),
                    new SQLiteParameter("@windowwidth",item.windowwidth ),
                    new SQLiteParameter("@windowheight",item.windowheight  ),
                    new SQLiteParameter("@statusbarheight",item.statusbarheight ),
                    new SQLiteParameter("@language",item.language ),
                    new SQLiteParameter("@version",item.version ),
                    new SQLiteParameter("@system",item.system ),
                    new SQLiteParameter("@platform",item.platform ),
                    new SQLiteParameter("@fontsizesetting",item.fontsizesetting ),
                    new SQLiteParameter("@latitude",item.latitude ),
                    new SQLiteParameter("@longitude",item.longitude ),
                    new SQLiteParameter("@speed",item.speed ),
                    new SQLiteParameter("@accuracy",item.accuracy ),
                    new SQLiteParameter("@altitude",item.altitude ),
                    new SQLiteParameter("@verticalaccuracy",item.verticalaccuracy ),
                    new SQLiteParameter("@horizontalaltitude",item.horizontalaltitude ),
                    new SQLiteParameter("@street",item.street ),
                    new SQLiteParameter("@citycode",item.citycode ),
                    new SQLiteParameter("@city",item.city ),
                    new SQLiteParameter("@country",item.country ),
                    new SQLiteParameter("@province",item.province ),
                    new SQLiteParameter("@streetnumber",item.streetnumber ),
                    new SQLiteParameter("@district",item.district ),
                    new SQLiteParameter("@tick",item.tick ),
                    new SQLiteParameter("@mobile",item.mobile ),
                    new SQLiteParameter("@remark",item.remark),
                    new SQLiteParameter("@wechatcode",item.wechatcode),
                    new SQLiteParameter("@createtime",item.createtime),
                    new SQLiteParameter("@age",item.age),
                    new SQLiteParameter("@qq",item.qq),
                    new SQLiteParameter("@position",item.position),
                    new SQLiteParameter("@createtime",item.createtime),

                    new SQLiteParameter("@mark1",item.mark1),
                    new SQLiteParameter("@mark2",item.wakeuser),
                };
           

            // A single-row INSERT affects one row, so success gives 1 > 0 and true; errors from
            // the helper are not caught here and reach the caller.
            result = SqliteHelper.ExecuteNonQuery(path, sql, CommandType.Text, Params) > 0;
            return result;
        }
        /// <summary>
        /// 更新
        /// </summary>
        public static bool UpdateDocForid(string path, ModArchive item)
        {
            // Stays false unless the helper reports an updated row.
            bool result = false;
            // Overwrites every archive column of the row whose cid matches, setting cid to its own
            // value and wakeuser from @mark2; huifangcount is not in the SET list, so the count an
            // Insert started at zero keeps its stored value across updates.
            var sql = @"UPDATE [tb_clients] SET [cid]=@cid,[swanid]=@swanid,[openid]=@openid,[username]=@username,
                            [userheadurl]=@userheadurl,[gender]=@gender,[brand]=@brand,[model]=@model,[pixelratio]=@pixelratio,
                            [screenwidth]=@screenwidth,[screenheight]=@screenheight,[windowwidth]=@windowwidth,[windowheight]=@windowheight,[statusbarheight]=@statusbarheight
                            ,[language]=@language,[version]=@version,[system]=@system,[platform]=@platform,[fontsizesetting]=@fontsizesetting,[latitude]=@latitude
                            ,[longitude]=@longitude,[speed]=@speed,[accuracy]=@accuracy,[altitude]=@altitude,[verticalaccuracy]=@verticalaccuracy,[horizontalaltitude]=@horizontalaltitude
                            ,[street]=@street,[citycode]=@citycode,[city]=@city,[country]=@country,[province]=@province,[streetnumber]=@streetnumber,[district]=@district
                            ,[tick]=@tick,[position]=@position,[createtime]=@createtime,[mark1]=@mark1,[mobile]=@mobile,[remark]=@remark,[wechatcode]=@wechatcode,[createtime]=@createtime,[age]=@age,[qq]=@qq,[wakeuser]=@mark2
                            WHERE [cid]=@cid";

            // The parameters mirror those of Insert, so a change to the column list has to be made
            // in both methods to keep them in step.
            var Params = new SQLiteParameter[]
                {
                    new SQLiteParameter("@cid",item.cid ),
                    new SQLiteParameter("@swanid",item.swanid ),
                    new SQLiteParameter("@openid",item.openid ),
                    new SQLiteParameter("@username",item.username),
                    new SQLiteParameter("@userheadurl",item.userheadurl ),
                    new SQLiteParameter("@gender",item.gender ),
                    new SQLiteParameter("@brand",item.brand ),
                    new SQLiteParameter("@model",item.model ),
                    new SQLiteParameter("@pixelratio",item.pixelratio ),
                    new SQLiteParameter("@screenwidth",item.screenwidth ),
                    new SQLiteParameter("@screenheight",item.screenheight ),
                    new SQLiteParameter("@windowwidth",item.windowwidth ),
                    new SQLiteParameter("@windowheight",item.windowheight  ),
                    new SQLiteParameter("@statusbarheight",item.statusbarheight ),
                    new SQLiteParameter("@language",item.language ),
                    new SQLiteParameter("@version",item.version ),
                    new SQLiteParameter("@system",item.system ),
                    new SQLiteParameter("@platform",item.platform ),
                    new SQLiteParameter("@fontsizesetting",item.fontsizesetting ),
                    new SQLiteParameter("@latitude",item.latitude ),
                    new SQLiteParameter("@longitude",item.longitude ),
                    new SQLiteParameter("@speed",item.speed ),
                    new SQLiteParameter("@accuracy",item.accuracy ),
                    new SQLiteParameter("@altitude",item.altitude ),
                    new SQLiteParameter("@verticalaccuracy",item.verticalaccuracy ),
                    new SQLiteParameter("@horizontalaltitude",item.horizontalaltitude ),
                    new SQLiteParameter("@street",item.street ),
                    new SQLiteParameter("@citycode",item.citycode ),
                    new SQLiteParameter("@city",item.city ),
                    new SQLiteParameter("@country",item.country ),
                    new SQLiteParameter("@province",item.province ),
                    new SQLiteParameter("@streetnumber",item.streetnumber ),
                    new SQLiteParameter("@district",item.district ),
                    new SQLiteParameter("@tick",item.tick ),
                    new SQLiteParameter("@mobile",item.mobile ),
                    new SQLiteParameter("@remark",item.remark),
                    new SQLiteParameter("@wechatcode",item.wechatcode),
                    new SQLiteParameter("@createtime",item.createtime),
                    new SQLiteParameter("@age",item.age),
                    new SQLiteParameter("@qq",item.qq),
                    new SQLiteParameter("@position",item.position),
                    new SQLiteParameter("@createtime",item.createtime),
                    new SQLiteParameter("@mark1",item.mark1),
                    new SQLiteParameter("@mark2",item.wakeuser)
                };
         


            // When no row has this cid the UPDATE matches nothing, 0 rows are reported and the
            // method returns false without inserting, so callers must Insert first.
            result = SqliteHelper.ExecuteNonQuery(path, sql, CommandType.Text, Params) > 0;
            return result;
        }

        //------------------------------------------------------------------------------------------------------------------------------
        /// <summary>
        /// 插入会话
        /// </summary>
        public static bool InsertChat(string path, ModChat item)
        {
            // Set below from the helper's affected-row count.
            bool result = false;
            // The DELETE runs before the INSERT in the same command text, so storing a chat whose
            // sid already exists replaces the old row instead of adding a second one; together the
            // two statements act as an upsert keyed on sid.
            var sql = @"delete from [tb_chat] where sid=@sid; INSERT INTO [tb_chat]([sid],[tick],[cid],[keyword],[createtime],[endtime],[ip],[ipmark],[trails],[lastcusname],[nowcusname],[cusmsgcount],[vismsgcount],[sysmsgcount],[ismobile],[viscount],[ots],[siteid],[source],[scene]) 
                            VALUES(@sid,@tick,@cid,@keyword,@createtime,@endtime,@ip,@ipmark,@trails,@lastcusname,@nowcusname,@cusmsgcount,@vismsgcount,@sysmsgcount,@ismobile,@viscount,@ots,@siteid,@source,@scene)";

            // Keyword, CreateTime, EndTime, IP, IPMark and Trails have their single quotes removed
            // before binding; as Replace is an instance call, any of these six being null throws a
            // NullReferenceException before the SQL runs, while the other fields are bound as they
            // are.
            var Params = new SQLiteParameter[]
                {
                    new SQLiteParameter("@sid",item.Sid ),
                    new SQLiteParameter("@tick",item.Tick ),
                    new SQLiteParameter("@cid",item.Cid),
                    new SQLiteParameter("@keyword",item.Keyword.Replace("'", "") ),
                    new SQLiteParameter("@createtime",item.CreateTime.Replace("'", "") ),
                    new SQLiteParameter("@endtime",item.EndTime.Replace("'", "") ),
                    new SQLiteParameter("@ip",item.IP.Replace("'", "") ),
                    new SQLiteParameter("@ipmark",item.IPMark.Replace("'", "") ),
                    new SQLiteParameter("@trails",item.Trails.Replace("'", "") ),
                    new SQLiteParameter("@lastcusname",item.LastCusName ),
                    new SQLiteParameter("@nowcusname",item.NowCusName ),
                    new SQLiteParameter("@cusmsgcount",item.CusMsgCount ),
                    new SQLiteParameter("@vismsgcount",item.VisMsgCount  ),
                    new SQLiteParameter("@sysmsgcount",item.Sysmsgcount ),
                    new SQLiteParameter("@ismobile",item.IsMobile ),
                    new SQLiteParameter("@viscount",item.VisCount),
                    new SQLiteParameter("@ots",item.Ots),
                    new SQLiteParameter("@siteid",item.Siteid),
                    new SQLiteParameter("@source",item.Source ),
                    new SQLiteParameter("@scene",item.Scene)

                };

            // The result is true whenever the helper reports a count above zero; errors are not
            // caught here and reach the caller.
            if (SqliteHelper.ExecuteNonQuery(path, sql, CommandType.Text, Params) > 0)
                result = true;
            else
                result = false;

            // Unlike InsertMsg, this method has no try/catch, so a database failure surfaces as an
            // exception rather than false.
            return result;
        }

        /// <summary>
        /// 插入消息
        /// </summary>
        public static bool InsertMsg(string path, ModMsg item)
        {
            // Stays false if building the parameters or running the INSERT throws, since the catch
            // below does not change it.
            bool result = false;
            // Everything in this block is guarded, so the caller sees false instead of an
            // exception when the insert fails.
            try
            {
            
                    // Plain INSERT with no preceding delete, so a second call with the same msgid
                    // adds another row unless the table's schema rejects it, in which case the
                    // helper throws and the catch turns that into false.
                    var sql = @"INSERT INTO [tb_msg]([msgid],[sid],[cid],[tick],[createtime],[source],[msgtype],[content],[username]) 
                            VALUES(@msgid,@sid,@cid,@tick,@createtime,@source,@msgtype,@content,@username)";

                
                    // Writes the message time to the debug log before the insert, so the log holds
                    // the time even when the insert then fails.
                    MyDebug.debug("准备插入数据库消息时间：" + item.createtime);
                    // createtime, source, msgtype and content lose their single quotes before
                    // binding, so the stored content can differ from what was sent; a null in any
                    // of these four throws and is handled by the catch below.
                    var Params = new SQLiteParameter[]
                        {
                            new SQLiteParameter("@msgid",item.msgid ),
                            new SQLiteParameter("@sid",item.sid  ),
                            new SQLiteParameter("@cid",item.cid  ),
                            new SQLiteParameter("@tick",item.tick  ),
                            new SQLiteParameter("@createtime",item.createtime.Replace("'", "") ),
                            new SQLiteParameter("@source",item.source.Replace("'", "")  ),
                            new SQLiteParameter("@msgtype",item.msgtype.Replace("'", "")  ),
                            new SQLiteParameter("@content",item.content.Replace("'", "")  ),
                            new SQLiteParameter("@username",item.username ),
                        };

                
                    // One inserted row gives 1 > 0, so true.
                    result = SqliteHelper.ExecuteNonQuery(path, sql, CommandType.Text, Params) > 0;
                
            }catch(Exception e)
            {
                // Logs only the exception message and swallows the error; the method then returns
                // the false set at the top.
                MyDebug.debug("批量插入到数据失败" + e.Message);
            }
            // True only when the insert ran and reported at least one row.
            return result;
        }
        /// <summary>
        /// 插入数据
        /// </summary>
        public static bool InsertMessAge(string path, string id, string visitorid, string oname, string appid, string apptype
            , string name, string phone, string weixin, string qq, string email, string title, string content, string device, string useragent, string ip, string region, string addtime,
            string status, string statuschangetime, string statuschangeuser, string tick, string remarks, string p1, string p2, string p3, string p4)
        {
            // Assigned only from the helper's result below.
            bool result;
            // Inserts a left-message row with one placeholder per column, taking every value from
            // the matching argument in order.
            var sql = @"INSERT INTO [tb_message]([id],[visitorid],[oname],[appid],[apptype],[name],[phone],[weixin],[qq],[email],[title],[content],[device],[useragent],[ip],[region],[addtime],[status],[statuschangetime],[statuschangeuser],[tick],[remarks],[p1],[p2],[p3],[p4]) 
                                                         VALUES(@id,@visitorid,@oname,@appid,@apptype,@name,@phone,@weixin,@qq,@email,@title,@content,@device,@useragent,@ip,@region,@addtime,@status,@statuschangetime,@statuschangeuser,@tick,@remarks,@p1,@p2,@p3,@p4)";
            // Apart from addtime and statuschangetime, which Convert.ToDateTime turns into
            // DateTime values, every argument is bound as the string it arrives as; a date string
            // that Convert.ToDateTime cannot parse throws FormatException here, before anything is
            // written.
            var Params = new SQLiteParameter[]
            {
                        new SQLiteParameter("@id",id),
                        new SQLiteParameter("@visitorid",visitorid),
                        new SQLiteParameter("@oname", oname),
                        new SQLiteParameter("@appid", appid),
                        new SQLiteParameter("@apptype", apptype),
                        new SQLiteParameter("@name", name),
                        new SQLiteParameter("@phone", phone),
                        new SQLiteParameter("@weixin", weixin),
                        new SQLiteParameter("@qq", qq),
                        new SQLiteParameter("@email", email),
                        new SQLiteParameter("@title", title),
                        new SQLiteParameter("@content", content),
                        new SQLiteParameter("@device", device),
                        new SQLiteParameter("@useragent", useragent),
                        new SQLiteParameter("@ip", ip),
                        new SQLiteParameter("@region", region),
                        new SQLiteParameter("@addtime", Convert.ToDateTime(addtime)),
                        new SQLiteParameter("@status", status),
                        new SQLiteParameter("@statuschangetime", Convert.ToDateTime(statuschangetime)),
                        new SQLiteParameter("@statuschangeuser", statuschangeuser),
                        new SQLiteParameter("@tick", tick),
                        new SQLiteParameter("@remarks", remarks),
                        new SQLiteParameter("@p1", p1),
                        new SQLiteParameter("@p2", p2),
                        new SQLiteParameter("@p3", p3),
                        new SQLiteParameter("@p4", p4),
            };

            // True when the row was written; exceptions from the helper are not caught.
            result = SqliteHelper.ExecuteNonQuery(path, sql, CommandType.Text, Params) > 0;
            return result;
        }

        /// <summary>
        /// Records a change of status on one left message: status, the user who made it, remarks
        /// and tick are stored as given, and the change time is worked out from tick.
        /// </summary>
        public static bool UpdateMessAge(string path, string id, string statuschangeuser, string remarks, string tick,string status)
        {
            // Assigned only from the helper's result below.
            bool result;
            // Only these five columns change; the row's content, contact fields and addtime stay
            // as inserted.
            var sql = @"UPDATE [tb_message] SET [status]=@status,[statuschangeuser]=@statuschangeuser,[remarks]=@remarks,[statuschangetime]=@statuschangetime,[tick]=@tick
                            WHERE [id]=@id";
            // The parameters are bound by name, so their order here does not have to follow the
            // SQL.
            var Params = new SQLiteParameter[]
            {
                new SQLiteParameter("@id",id),
                new SQLiteParameter("@statuschangeuser", statuschangeuser),
                new SQLiteParameter("@remarks", remarks),
                new SQLiteParameter("@statuschangetime", new DateTime(long.Parse(tick)).ToString("yyyy-MM-dd HH:mm:ss")),
                new SQLiteParameter("@tick", tick),
                new SQLiteParameter("@status", status),
            };

            // An id that matches no row updates nothing and returns false.
            result = SqliteHelper.ExecuteNonQuery(path, sql, CommandType.Text, Params) > 0;
            return result;
        }
        /// <summary>
        /// Fetches the left messages whose id matches, as a DataTable that is empty when none
        /// exists.
        /// </summary>
        public static DataTable getMessAge(string path, string id)
        {
            // Matches id exactly, unlike GetMessAge below, which matches visitorid with LIKE.
            var sql = @"SELECT * FROM [tb_message] 
                            WHERE [id]=@id";
            // Binding id as a parameter keeps quotes in it from changing the query.
            var Params = new SQLiteParameter[]
            {
                new SQLiteParameter("@id",id),
            };
            // The helper's result is cast to DataTable and returned without checking for rows.
            var data = (DataTable)SqliteHelper.GetDataTable(path, sql, CommandType.Text, Params);

            return data;
        }

        /// <summary>
        /// Removes the left messages with this id and reports whether any row was deleted.
        /// </summary>
        public static bool delMessAge(string path, string id)
        {
            // Assigned only from the helper's result below.
            bool result;
            // Exact match on id, so an id that is not stored deletes nothing.
            var sql = @"DELETE FROM [tb_message] WHERE [id]=@id";
            // Only @id is needed by this statement.
            var Params = new SQLiteParameter[]
            {
                new SQLiteParameter("@id",id),
            };

            // A missing id gives 0 rows and false rather than an error.
            result = SqliteHelper.ExecuteNonQuery(path, sql, CommandType.Text, Params) > 0;
            return result;
        }

        /// <summary>
        /// Returns one page of left messages plus the total count that match the filters, using two
        /// statements sent together in one command.
        /// </summary>
        public static DataSet GetMessAge(string path, string visitorid, DateTime startTime, DateTime endTime, int pagesize, int pageindex, string status, string countmsg, string remarks)
        {
            // Stays empty, so no remarks filter is added, unless remarks is "1" or "0"; any other
            // value leaves the list unfiltered on remarks.
            string remarksWhere = "";
            // "1" keeps only messages whose remarks are not empty.
            if (remarks == "1")
            {
                remarksWhere = "and remarks!=\"\"";
            }
            // "0" keeps only messages whose remarks are empty.
            if (remarks == "0")
            {
                remarksWhere = "and remarks =\"\"";
            }

            // The first statement counts all rows that match, before paging; the status filter and
            // the name/phone/content search are added only when status or countmsg is non-empty,
            // so empty strings or nulls there leave those columns unfiltered.
            var sql = string.Format(@"SELECT count(1) FROM [tb_message] WHERE visitorid like @visitorid AND datetime(addtime)>@startTime AND datetime(addtime)<@endTime {0} {1} {2};"
                , string.IsNullOrEmpty(status) ? "" : "and status = @status", string.IsNullOrEmpty(countmsg) ? "" : "and (name like @name or phone like @phone or content like @content)", string.IsNullOrEmpty(remarks) ? "" : remarksWhere);

            // The second statement uses the same filters as the count so the two agree, sorts
            // newest addtime first, and in SQLite "LIMIT a, b" means skip a rows then take b, so
            // pageindex is a row offset, not a page number: pageindex 20 with pagesize 10 returns
            // rows 21 to 30.
            sql += string.Format(@"SELECT * FROM [tb_message] WHERE visitorid like @visitorid AND datetime(addtime)>@startTime AND datetime(addtime)<@endTime {0} {1} {2} ORDER BY addtime desc limit @pageindex, @pagesize"
                , string.IsNullOrEmpty(status) ? "" : "and status = @status", string.IsNullOrEmpty(countmsg) ? "" : "and (name like @name or phone like @phone or content like @content)", string.IsNullOrEmpty(remarks) ? "" : remarksWhere);


            // All parameters are bound even when their filter was left out of the SQL; the search
            // term is wrapped in % for all three columns, so countmsg "138" matches any name,
            // phone or content containing 138.
            var Params = new SQLiteParameter[]
            {
                new SQLiteParameter("@visitorid","%" + visitorid + "%"),
                new SQLiteParameter("@startTime",startTime),
                new SQLiteParameter("@endTime",endTime),
                new SQLiteParameter("@pagesize",pagesize),
                new SQLiteParameter("@pageindex",pageindex),
                new SQLiteParameter("@status",status),
                new SQLiteParameter("@name","%" +countmsg + "%"),
                new SQLiteParameter("@content","%" +countmsg + "%"),
                new SQLiteParameter("@phone","%"+countmsg+"%"),
            };

            // The helper runs both statements, and the resulting DataSet is returned as it comes,
            // holding the count result and the page of rows.
            var data = (DataSet)SqliteHelper.GetDataSet(path, sql, CommandType.Text, Params);
            return data;
        }
    }
}
