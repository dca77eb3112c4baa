/*
 * Answers calls from an embedded page with usage statistics and with management of QR codes. Each
 * instance method reads its input from args[1] onward, does its work and returns a compact JSON
 * envelope. The envelope's "action" names the page callback, and its "text" holds a second,
 * serialized JSON object. GetAysData runs four aggregate queries against two SQLite database files
 * under the site's data folder. The QR methods post JSON to the service through
 * HttpUtil.SendHttpPost, draw codes with QRCoder, and download images and open them. Exceptions
 * are written through MyDebug.debug and reach the page only as "success": false.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QRCoder;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Windows.Forms;
using ObviNor.Common;

namespace ObdaNor
{
    partial class FrmJSAPI_Info
    {
        /// <summary>
        /// Builds {"quality":[clients, chat],"source":[...],"month":[...],"success":true} from four
        /// queries that run one after another, each with its own connection. If any step throws,
        /// the three arrays are never attached and the text holds only "success": false.
        /// </summary>
        public  string GetAysData(List<string> args)
        {
            JObject result = new JObject();
            JObject returnInfo = new JObject();
            bool success = false;
            JArray qualityArray = new JArray();
            JArray sourceArray = new JArray();
            JArray monthArray = new JArray();
            JObject qualityInfo = new JObject();
            try
            {
                // args[1] must be JSON with starttime, endtime, cusname and qrguid. A missing key
                // makes the indexer return null, ToString then throws, and the catch below turns
                // that into success false.
                JObject jobj = JObject.Parse(args[1]);
                string starttime = jobj["starttime"].ToString();
                string endtime = jobj["endtime"].ToString();
                string cusname = jobj["cusname"].ToString();
                string qrguid = jobj["qrguid"].ToString();
                // Defaults apply only when both bounds are empty, and give today 00:00:00 to
                // 23:59:00. If just one bound is empty, Convert.ToDateTime("") throws a
                // FormatException, so the call fails as a whole.
                if (starttime.Length == 0 && endtime.Length == 0)
                {
                    starttime = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
                    endtime = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:00";
                }
                // Both paths are opened below as SQLite data sources: the first holds tb_clients
                // and the second holds tb_chat.
                string clinetPath = CommonClass.GetDataPath(LRPara.SITEID + "\\BDTiny", "tb_clients.config");
                string chatPath = CommonClass.GetDataPath(LRPara.SITEID + "\\BDTiny", "baiduapp.config");
                // The filter fragment is rebuilt for every command. Its @sourceN names only
                // resolve against parameters that BuildSourceFilter added to that same command.
                string cusNameStr = "";

                #region 画象数据
                using (SQLiteConnection connection = new SQLiteConnection("data source=" + clinetPath  ))
                {
                    connection.Open();
                    using (SQLiteTransaction tran = connection.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(connection))
                        {
                            // A non-empty cusname appends " AND source in(@source0,...)" and binds
                            // one parameter per comma-separated name.
                            if(cusname != "")
                            {
                                cusNameStr = BuildSourceFilter(cmd, cusname);
                            }
                            StringBuilder sb = new StringBuilder();
                            sb.Append(" select ");
                            // A row with a mobile counts only as mobilenum; a row with a WeChat
                            // code but no mobile counts only as wechatcodenum, so no row is
                            // counted twice. ifnull turns the NULL sum over zero rows into 0.
                            sb.Append(" ifnull(sum((case when mobile != ''  then 1 else 0 end)),0) as mobilenum, ");
                            sb.Append(" ifnull(sum((case when wechatcode != '' and mobile ='' then 1 else 0 end)),0) as wechatcodenum");
                            sb.Append(" from tb_clients ");
                            // This count has only a lower bound on createtime; endtime is not
                            // applied here.
                            sb.Append(" where createtime > @starttime" + cusNameStr);
                            cmd.CommandText = sb.ToString();
                            // The start is bound as a DateTime here and in the chat query, while
                            // the province query binds the raw strings.
                            SQLiteParameter pa = new SQLiteParameter("@starttime", Convert.ToDateTime(starttime));
                            cmd.Parameters.Add(pa);
                            using (SQLiteDataReader read = cmd.ExecuteReader())
                            {
                                // An aggregate with no GROUP BY yields exactly one row, so this
                                // adds exactly one object at index 0 of qualityArray. The page
                                // reads mobilenum under the key forelectricitynum.
                                while (read.Read())
                                {
                                    JObject mobilenum = new JObject();
                                    mobilenum.Add("forelectricitynum", read["mobilenum"].ToString());
                                    mobilenum.Add("wxcodenum", read["wechatcodenum"].ToString());
                                    qualityArray.Add(mobilenum);
                                }
                            }
                            // The transaction wraps read-only queries; committing ends it before
                            // the connection closes.
                            tran.Commit();
                        }
                    }
                    connection.Close();
                }
                using (SQLiteConnection connection = new SQLiteConnection("data source=" + chatPath ))
                {
                    connection.Open();
                    using (SQLiteTransaction tran = connection.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(connection))
                        {
                            // Cleared so the fragment built for the clients command is not reused
                            // on this new command, which has no parameters yet.
                            cusNameStr = "";
                            if (cusname != "")
                            {
                                cusNameStr = cusNameStr + BuildSourceFilter(cmd, cusname);
                            }
                          
                            StringBuilder sb = new StringBuilder();
                            sb.Append(" select ");
                            sb.Append(" count(*) as totalcall, ");
                            // The three tiers need at least one visitor message and are split on
                            // cusmsgcount: 10 or more, 5 to 9, and 2 to 4. For example, cus=7 and
                            // vis=3 counts as preferablytalk and also as validtalk. cus=1 and
                            // vis=3 falls in no tier but is still validtalk.
                            sb.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) >= 10 and CAST(vismsgcount AS int) > 0 then 1 else 0 end)),0) as rattlingtalk, ");
                            sb.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) >= 5 and CAST(cusmsgcount AS int) < 10 and CAST(vismsgcount AS int) > 0 then 1 else 0 end)),0) as preferablytalk, ");
                            sb.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) >= 2 and CAST(cusmsgcount AS int)< 5 and CAST(vismsgcount AS int) > 0 then 1 else 0 end)),0) as generaltalk, ");
                            // validtalk needs both counts non-zero, and invalidtalk takes every
                            // other combination. For rows where both casts are non-null, validtalk
                            // + invalidtalk therefore equals totalcall. A NULL count makes every
                            // comparison NULL, so such a row is counted in neither.
                            sb.Append(" ifnull(sum((case when CAST(cusmsgcount AS int) != 0 and CAST(vismsgcount AS int) != 0 then 1 else 0 end)),0) as validtalk, ");
                            sb.Append(" ifnull(sum((case when (CAST(cusmsgcount AS int)=0 and CAST(vismsgcount AS int) != 0)or(CAST(cusmsgcount AS int)!=0 and CAST(vismsgcount AS int) = 0)or(CAST(cusmsgcount AS int) = 0 and CAST(vismsgcount AS int) = 0) then 1 else 0 end)),0) as invalidtalk ");
                            sb.Append(" from tb_chat");
                            // Both bounds are strict: a chat must start after starttime and end
                            // before endtime.
                            sb.Append(" where createtime > @starttime and endtime < @endtime " + cusNameStr);
                            cmd.CommandText = sb.ToString();
                            SQLiteParameter pa = new SQLiteParameter("@starttime", Convert.ToDateTime(starttime));
                            SQLiteParameter pa2 = new SQLiteParameter("@endtime", Convert.ToDateTime(endtime));
                            cmd.Parameters.Add(pa);
                            cmd.Parameters.Add(pa2);
                            using (SQLiteDataReader read = cmd.ExecuteReader())
                            {
                                while (read.Read())
                                {
                                    JObject totalCall = new JObject();
                                    // count(*) is parsed to int and then turned back into a
                                    // string, so totalcall is sent as text like the other fields.
                                    int totalResearch = int.Parse(read["totalcall"].ToString());
                                    totalCall.Add("totalcall", totalResearch.ToString());
                                    totalCall.Add("rattlingtalk", read["rattlingtalk"].ToString());
                                    totalCall.Add("preferablytalk", read["preferablytalk"].ToString());
                                    totalCall.Add("generaltalk", read["generaltalk"].ToString());
                                    totalCall.Add("validtalk", read["validtalk"].ToString());
                                    totalCall.Add("invalidtalk", read["invalidtalk"].ToString());
                                    // This single row becomes index 1 of qualityArray, so the page
                                    // tells the clients row from the chat row by position.
                                    qualityArray.Add(totalCall);
                                }
                            }
                            tran.Commit();
                        }
                    }
                    connection.Close();
                }
                #endregion

                #region 来源数据
                using (SQLiteConnection connection = new SQLiteConnection("data source=" + clinetPath ))
                {
                    connection.Open();
                    using (SQLiteTransaction tran = connection.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(connection))
                        {
                            cusNameStr = "";
                            if (cusname != "")
                            {
                                cusNameStr = BuildSourceFilter(cmd, cusname);
                            }
                          
                            StringBuilder sb = new StringBuilder();
                            sb.Append(" select ");
                            // Clients are counted per province inside the strict time window, with
                            // the largest group first.
                            sb.Append(" province, COUNT(*) AS num FROM tb_clients");
                            sb.Append(" where createtime > @starttime and createtime < @endtime" + cusNameStr);
                            sb.Append(" GROUP BY province  Order by num desc");
                            cmd.CommandText = sb.ToString();
                            // Both bounds are bound as the original strings, not as parsed
                            // DateTime values.
                            SQLiteParameter pa = new SQLiteParameter("@starttime", starttime);
                            SQLiteParameter pa2 = new SQLiteParameter("@endtime", endtime);
                            cmd.Parameters.Add(pa);
                            cmd.Parameters.Add(pa2);
                            using (SQLiteDataReader read = cmd.ExecuteReader())
                            {
                                while (read.Read())
                                {
                                    JObject data = new JObject();
                                    data.Add("province",read["province"].ToString());
                                    data.Add("num",read["num"].ToString());
                                    sourceArray.Add(data);
                                }
                            }
                            tran.Commit();
                        }
                    }
                    connection.Close();
                }
                #endregion

                #region 走势
                DateTime dt1 = Convert.ToDateTime(starttime);
                DateTime dt2 = Convert.ToDateTime(endtime);
                // Gives the month span, ignoring days. From a start in November to an end in
                // February of the next year: 1*12 + (2-11) = 3, so the loop below emits four
                // months. A negative span leaves the derived table empty, the SQL does not parse,
                // and success is false.
                int result2 = (dt2.Year - dt1.Year) *12+(dt2.Month - dt1.Month);
                using (SQLiteConnection connection = new SQLiteConnection("data source=" + clinetPath ))
                {
                    connection.Open();
                    using (SQLiteTransaction tran = connection.BeginTransaction())
                    {
                        using (SQLiteCommand cmd = new SQLiteCommand(connection))
                        {
                            StringBuilder sb = new StringBuilder();
                            // A derived table lists every month in the range, so the LEFT JOIN
                            // keeps months that have no clients, and ifnull reports them as 0.
                            sb.Append(" select a.month,ifnull(b.num,0) as num FROM( ");
                            if (result2 == 0)
                            {
                                sb.Append("select '" + dt1.ToString("yyyy-MM") + "' AS month" );
                            }
                            else
                            {
                                // The first month starts the list and each later one is joined
                                // with UNION ALL, giving one 'yyyy-MM' literal row per month from
                                // dt1 through dt1 plus result2 months.
                                for (var i = 0;  i <= result2; i++)
                                {
                                    if(i == 0)
                                    {
                                        sb.Append(" select '" + dt1.AddMonths(i).ToString("yyyy-MM") + "' AS month" );
                                        continue;
                                    }
                                    sb.Append(" UNION all select '" + dt1.AddMonths(i).ToString("yyyy-MM") + "' AS month" );
                                }
                            }
                            sb.Append(" ) a LEFT JOIN");
                            sb.Append(" (SELECT strftime('%Y-%m', createtime) AS month,count(*) as num from tb_clients" );
                            // These bounds are written into the SQL as date-only 'yyyy-MM-dd'
                            // literals rather than bound as parameters, and both comparisons are
                            // strict.
                            sb.Append(" WHERE createtime > '" + dt1.ToString("yyyy-MM-dd") + "' and createtime <  '" + dt2.ToString("yyyy-MM-dd") + "' " );
                            // strftime('%Y-%m') yields the same 'yyyy-MM' text as the literals
                            // above, which makes it the join key.
                            sb.Append(" GROUP BY strftime('%Y-%m', createtime) )b ON a.month = b.month");
                            cmd.CommandText = sb.ToString();
                            using (SQLiteDataReader read = cmd.ExecuteReader())
                            {
                                while (read.Read())
                                {
                                    JObject data = new JObject();
                                    data.Add("month",read["month"].ToString());
                                    data.Add("num",read["num"].ToString());
                                    monthArray.Add(data);
                                }
                            }
                            tran.Commit();
                        }
                    }
                    connection.Close();
                }
                #endregion

                // These are reached only if all four queries succeeded.
                qualityInfo.Add("quality", qualityArray);
                qualityInfo.Add("source", sourceArray);
                qualityInfo.Add("month", monthArray);
                success = true;
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_Info_GetAysData" + ex.ToString());
            }
            // success is added on both paths, so the page can always read it.
            qualityInfo.Add("success", success);
            result.Add("action", "GetAysDataCallBack");
            // "text" carries qualityInfo as a JSON string inside the outer JSON, so the page has
            // to parse twice.
            result.Add("text", qualityInfo == null ? "" :qualityInfo.ToString(Formatting.None));
            return result.ToString(Newtonsoft.Json.Formatting.None);
        }

        private static string BuildSourceFilter(SQLiteCommand cmd, string cusname)
        {
            string[] sources = cusname.Split(',');
            StringBuilder names = new StringBuilder();
            for (int i = 0; i < sources.Length; i++)
            {
                string paraName = "@source" + i;
                if (i > 0)
                {
                    names.Append(",");
                }
                names.Append(paraName);
                cmd.Parameters.Add(new SQLiteParameter(paraName, sources[i].Trim().Trim('\'')));
            }
            return " AND source in(" + names.ToString() + ")";
        }

        /// <summary>
        /// Asks the QR service for one page of codes matching guid, name, remark and userids. If
        /// the reply reports success, data gets total, totalPage and list; otherwise data stays
        /// empty.
        /// </summary>
        public string InitQrCodeInfo(List<string> args)
        {
            JObject result = new JObject();
            JObject returnInfo = new JObject();
            bool success = false;
            JObject obj = new JObject();
            try
            {
                // All six keys are required; a missing one throws, and the method answers with
                // success false.
                JObject jobj = JObject.Parse(args[1]);
                string guid = jobj["guid"].ToString();
                string name = jobj["name"].ToString();
                string remark = jobj["remark"].ToString();
                string userids = jobj["userids"].ToString();
                string curpage = jobj["curpage"].ToString();
                string pagesize = jobj["pagesize"].ToString();

                string weburl = LRPara.ServerUrl("https://qrservice.example/api/QrCode.ashx?action=getqrcode");
                JObject jo = new JObject();
                jo.Add("siteid", (string)LRPara.SITEID);
                jo.Add("guid", guid);
                jo.Add("name", name);
                jo.Add("remark", remark);
                jo.Add("userids", userids);
                jo.Add("curpage", curpage);
                jo.Add("pagesize", pagesize);
                string weburlPostResult = HttpUtil.SendHttpPost(weburl, jo.ToString());
                if (weburlPostResult.Length > 0 && weburlPostResult!=null)
                {
                    JObject list = JObject.Parse(weburlPostResult);
                    // The reply must contain "success", and "total", "totalPage" and "list" when
                    // it is true. A missing key throws inside the try, so success stays false.
                    if (Convert.ToBoolean(list["success"].ToString()))
                    {
                        success = true;
                        obj.Add("total", list["total"].ToString());
                        obj.Add("totalPage", list["totalPage"].ToString());
                        // The list is stored as its JSON text, not as an array, so the page parses
                        // it separately.
                        obj.Add("list", list["list"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_Info_InitQrCodeInfo" + ex.ToString());
            }
            // siteid and the possibly empty data object are returned whatever the outcome.
            returnInfo.Add("siteid", (string)LRPara.SITEID);
            returnInfo.Add("success", success);
            returnInfo.Add("data", obj);
            result.Add("action", "InitQrCodeInfoCallBack");
            result.Add("text", returnInfo == null ? "" : returnInfo.ToString(Formatting.None));
            return result.ToString(Newtonsoft.Json.Formatting.None);
        }
        /// <summary>
        /// args[2] is an existing code identifier, or empty to request a new one. The result pairs
        /// a JPEG data URI of the QR code with the identifier it encodes, and the page can later
        /// pass both to editQrCodeInfo.
        /// </summary>
        public string GetGuidAndQrImg(List<string> args)
        {
            JObject result = new JObject();
            JObject returnInfo = new JObject();
            bool success = false;
            JObject obj = new JObject();
            string url = "";
            string name = string.Empty;
            string guid = string.Empty;
            string guids = string.Empty;
            try
            {
                name = args[1];
                guid = args[2];
                guids = guid;

                if (guid.Length == 0 || guid == "")
                {
                    // Format "N" gives 32 hexadecimal digits without hyphens.
                    guids = Guid.NewGuid().ToString("N");
                }
                if (guids.Length > 0)
                {
                    // The encoded text is the service base address, the site id, "%7C" and the
                    // identifier: UrlEncode("|") yields "%7c", and ToUpper makes it "%7C".
                    string cusURL = LRPara.ServerUrl("https://qrservice.example/") + (string)LRPara.SITEID + HttpUtility.UrlEncode("|").ToUpper() + guids;
                    // Seven pixels per module and no white border. A null from CreateQrCode makes
                    // Save throw, which leaves success false.
                    Bitmap weburlqrCode = CreateQrCode(cusURL, 5, 7, false);
                    MemoryStream imgms = new MemoryStream();
                    weburlqrCode.Save(imgms, ImageFormat.Jpeg);
                    byte[] bin = new byte[imgms.Length];
                    // Save leaves the stream positioned at its end, so it is rewound before the
                    // bytes are copied out.
                    imgms.Position = 0;
                    imgms.Read(bin, 0, (int)imgms.Length);
                    imgms.Close();
                    // editQrCodeInfo looks for exactly this "data:image/jpg;base64" prefix to
                    // decide whether the image must be uploaded first.
                    url = "data:image/jpg;base64," + Convert.ToBase64String(bin);
                    success = true;
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_Info_GetGuidAndQrImg" + ex.ToString());
            }
            returnInfo.Add("success", success);
            returnInfo.Add("url", url);
            returnInfo.Add("guid", guids);
            result.Add("action", "GetGuidAndQrImgCallBack");
            result.Add("text", returnInfo == null ? "" : returnInfo.ToString(Formatting.None));
            return result.ToString(Newtonsoft.Json.Formatting.None);
        }
        /// <summary>
        /// type "0" posts to the add action and any other value to the edit action. A data URI
        /// image is uploaded first and replaced by its hosted address. success comes only from the
        /// service reply, and strError carries the upload message.
        /// </summary>
        public string editQrCodeInfo(List<string> args)
        {
            JObject result = new JObject();
            JObject returnInfo = new JObject();
            bool success = false;
            JObject obj = new JObject();
            string strError = "";
            try
            {
                JObject jobj = JObject.Parse(args[1]);
                string geturl = "";
                string name = jobj["name"].ToString();
                string remark = jobj["remark"].ToString();
                string qaid = jobj["qaid"].ToString();
                string userids = jobj["userid"].ToString();
                string qrimg = jobj["qrimg"].ToString();
                string type = jobj["type"].ToString();
                if (type == "0")
                {
                    geturl = LRPara.ServerUrl("https://qrservice.example/api/QrCode.ashx?action=addqrcode");
                }
                else
                {
                    geturl = LRPara.ServerUrl("https://qrservice.example/api/QrCode.ashx?action=editqrcode");
                }
                if (qrimg.Contains("data:image/jpg;base64"))
                {
                    // Only the base64 payload, without the data URI prefix, is handed to UploadImg
                    // together with the extension and the site id.
                    string imgpath = qrimg.Replace("data:image/jpg;base64,", "");
                    ModUploadImg modupload = UploadImg(".jpg", LRPara.SITEID, imgpath);
                    // A failed upload records the error text for the page, but the request below
                    // is still sent; success still depends only on the service reply.
                    if (!modupload.success)
                    {
                        strError = "上传二维码图片失败";
                    }
                    string hostName = LRPara.ServerUrl("https://qrservice.example/cimg/");
                    qrimg = hostName + modupload.imgurl;
                    // Backslashes in the combined value become forward slashes, so the stored
                    // address uses URL separators.
                    qrimg = qrimg.Replace("\\", "/");
                }
                JObject webInfo = new JObject();
                webInfo.Add("imgurl", qrimg);
                // The service receives the qaid value under the key guid.
                webInfo.Add("guid", qaid);
                webInfo.Add("userids", userids);
                webInfo.Add("name", name);
                webInfo.Add("remark", remark);
                webInfo.Add("siteid", (string)LRPara.SITEID);
                string result2 = HttpUtil.SendHttpPost(geturl, webInfo.ToString());
                var webresult = (JObject)JsonConvert.DeserializeObject(result2);
                // A reply that is not a JSON object, or has no success field, throws here and
                // leaves success false.
                success = Convert.ToBoolean(webresult["success"].ToString());
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_Info_editQrCodeInfo" + ex.ToString());
            }
            returnInfo.Add("success", success);
            returnInfo.Add("strError", strError);
            result.Add("action", "editQrCodeInfoCallBack");
            result.Add("text", returnInfo == null ? "" : returnInfo.ToString(Formatting.None));
            return result.ToString(Newtonsoft.Json.Formatting.None);
        }
        /// <summary>
        /// args[1] is the code identifier itself, a plain string rather than JSON. It is posted
        /// with the site id to the delete action.
        /// </summary>
        public string deleteBindInfo(List<string> args)
        {
            JObject result = new JObject();
            JObject returnInfo = new JObject();
            bool success = false;
            JObject obj = new JObject();
            try
            {
                JObject wobj = new JObject();
                wobj.Add("guid", args[1]);
                wobj.Add("siteid", (string)LRPara.SITEID);
                string geturl = LRPara.ServerUrl("https://qrservice.example/api/QrCode.ashx?action=delqrcode");
                string result2 = HttpUtil.SendHttpPost(geturl, wobj.ToString());
                var webresult = (JObject)JsonConvert.DeserializeObject(result2);
                if (Convert.ToBoolean(webresult["success"].ToString()))
                {
                    success = true;
                }
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_Info_deleteBindInfo" + ex.ToString());
            }
            returnInfo.Add("success", success);
            result.Add("action", "deleteBindInfoCallBack");
            result.Add("text", returnInfo == null ? "" : returnInfo.ToString(Formatting.None));
            return result.ToString(Newtonsoft.Json.Formatting.None);
        }
        /// <summary>
        /// Downloads the image on the calling thread, then runs all file and dialog work on the UI
        /// thread through fm.Invoke. Control.Invoke waits for the delegate to finish, so bol has
        /// its final value before the response is built. If no cached copy matches, the user picks
        /// a file name; the image is written there and opened.
        /// </summary>
        public  string downLoadImg(List<string> args,frmMain fm)
        {
            JObject result = new JObject();
            JObject returnInfo = new JObject();
            bool bol = false;
            string err = string.Empty;
            try
            {
                JObject jobj = JObject.Parse(args[1]);
                string imgurl = jobj["imgurl"].ToString();
                string defaultname = jobj["name"].ToString();
                // An empty name is replaced by fixed text, used only in the suggested file name.
                if (defaultname == "")
                {
                    defaultname = "二维码图片地址错误";
                }
                string strFileDefaultName = defaultname;
                // GetBytesFromUrl returns null on any failure. The delegate then does nothing, bol
                // stays false, and err carries the message.
                var bytes = GetBytesFromUrl(imgurl);
                if (bytes == null)
                {
                    err = "二维码图片地址错误";
                }
                fm.Invoke(new Action(delegate () {
                    if (bytes != null)
                    {
                        // Checks the cached files 0.jpg to 99.jpg under the application-data
                        // folder for this site.
                        for (var i = 0; i < 100; i++)
                        {
                            var targetPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BDTiny", (string)LRPara.SITEID, "QrCodeImg", i + ".jpg");
                            if (File.Exists(targetPath))
                            {
                                // Equal base64 strings mean byte-identical files, so a cached copy
                                // is opened instead of asking where to save.
                                if (Convert.ToBase64String(File.ReadAllBytes(targetPath)) == Convert.ToBase64String(bytes))
                                {
                                    // A viewer executable at a fixed Program Files path is tried
                                    // first, then the same path under Program Files (x86).
                                    // Otherwise Process.Start on the file opens it with its
                                    // registered shell handler.
                                    var processName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Common Files", "Microsoft Shared", "Office16", "PPTVIEW.exe");
                                    if (File.Exists(processName))
                                    {
                                        System.Diagnostics.Process.Start(processName, targetPath);
                                    }
                                    else
                                    {
                                        processName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Common Files", "Microsoft Shared", "Office16", "PPTVIEW.exe");
                                        if (File.Exists(processName))
                                        {
                                            System.Diagnostics.Process.Start(processName, targetPath);
                                        }
                                        else
                                        {
                                            System.Diagnostics.Process.Start(targetPath);
                                        }
                                    }
                                    bol = true;
                                    // Returns from the anonymous delegate only, ending the cache
                                    // search; the method still builds its response.
                                    return;
                                }
                            }
                        }
                        // Reached when no cached copy matches. Cancelling the dialog leaves bol
                        // false with an empty err.
                        SaveFileDialog fileDialog = new SaveFileDialog();
                        fileDialog.Title = "导出";
                        fileDialog.Filter = "JPG文件(*.jpg)|*.jpg";
                        fileDialog.FileName = string.Format("(二维码图片)_{0}", strFileDefaultName);
                        if (fileDialog.ShowDialog() == DialogResult.OK)
                        {
                            String FileName = fileDialog.FileName; //获得文件路径
                            // The image is written only to the chosen path; the QrCodeImg cache
                            // above is only read.
                            File.WriteAllBytes(FileName, bytes);
                            var targetPath = FileName;
                            var processName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Common Files", "Microsoft Shared", "Office16", "PPTVIEW.exe");
                            if (File.Exists(processName))
                            {
                                System.Diagnostics.Process.Start(processName, targetPath);
                            }
                            else
                            {
                                processName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), "Common Files", "Microsoft Shared", "Office16", "PPTVIEW.exe");
                                if (File.Exists(processName))
                                {
                                    System.Diagnostics.Process.Start(processName, targetPath);
                                }
                                else
                                {
                                    System.Diagnostics.Process.Start(targetPath);
                                }
                            }
                            bol = true;
                        }              
                    }

                }));

            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_Info_downLoadImg" + ex.ToString());
            }
            returnInfo.Add("success", bol);
            returnInfo.Add("err", err);
            result.Add("action", "downLoadImgCallBack");
            result.Add("text", returnInfo == null ? "" : returnInfo.ToString(Formatting.None));
            return result.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// 通过Url获取图片Bytes
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static byte[] GetBytesFromUrl(object url)
        {
            // Makes a synchronous GET and returns the body bytes, or null if creating the request,
            // getting the response or reading throws.
            byte[] b = null;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url.ToString());
                WebResponse wr = (WebResponse)req.GetResponse();
                Stream stream = wr.GetResponseStream();
                using (BinaryReader br = new BinaryReader(stream))
                {
                    // ReadBytes returns up to 500000 bytes, fewer when the stream ends first.
                    b = br.ReadBytes(500000);
                    br.Close();
                }
                wr.Close();

                return b;
            }
            catch (Exception)
            {
            }
            // Reached after a caught exception; b is null unless the failure happened after the
            // read.
            return b;
        }

        /// <summary>
        /// 生成二维码
        /// </summary>
        /// <param name="msg">要生成二维码文字,或URL</param>
        /// <param name="version">二维码图的大小</param>
        /// <param name="pixel">生成二维码图的象素，象素越大，生成的效果越细腻</param>
        /// <param name="white_edge">是否要白色边框</param>
        /// <returns>返回二维码图对象</returns>
        public static System.Drawing.Bitmap CreateQrCode(object msg, int version, int pixel, bool white_edge)
        {
            // msg must be a string: any other type fails the cast, is logged, and yields null.
            // Callers therefore have to handle a null Bitmap.
            QRCodeData qrCodeData = null;
            try
            {
                QRCoder.QRCodeGenerator qrGenerator = new QRCoder.QRCodeGenerator();
                // ECC level Q, no forced UTF-8, no BOM, default ECI, and requested version -1,
                // which lets QRCoder pick the smallest version that fits the data.
                qrCodeData = qrGenerator.CreateQrCode((string)msg, QRCoder.QRCodeGenerator.ECCLevel.Q,false,false,default(QRCoder.QRCodeGenerator.EciMode),-1);
                QRCode qrCode = new QRCode(qrCodeData);
                // pixel sets the pixel size of each module, black on white, and white_edge decides
                // whether the quiet-zone border is drawn.
                Bitmap qrCodeImage = qrCode.GetGraphic(pixel, Color.Black, Color.White, white_edge);
                return qrCodeImage;
            }
            catch (Exception ex)
            {
                MyDebug.debug("FrmJSAPI_Info_CreateQrCode" + "-生成二维码失败：" + ex.ToString());
                return null;
            }
        }
    }
}
