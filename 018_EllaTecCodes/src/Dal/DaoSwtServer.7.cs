/*
 * Posts form fields with wwHttp to paths under a pool item's Host and judges each call by the
 * response's Content-Encoding header rather than its body. InviteEvaluation and DeleteUploadFile
 * report success only when that header is "2". The public GetSettings finds the pool item named in
 * joPara, splits the requested keys into batches of 100 and hands each batch to the private
 * overload. That overload posts the keys and unpacks a "gzip" body of space-separated key/value
 * lines into the item's SwtSettingInfo. It then rewrites head-image URLs, merges operator
 * departments into SwtOperatorList and runs revision and per-site initialisation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Web;

using EllaTec;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

using Newtonsoft.Json.Linq;
using EllaTec.Codes.DingZhi;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtServer
    {
        /// <summary>
        /// 邀请评价
        /// </summary>
        /// <param name="swtitem"></param>
        /// <param name="sessionid"></param>
        /// <param name="errormsg"></param>
        /// <returns></returns>
        public static bool InviteEvaluation(ModSwtPoolSyncItem swtitem, string sessionid, out string errormsg)
        {
            // The result stays false unless the header is "2"; failures are reported through
            // errormsg and never thrown to the caller.
            bool rResult = false;
            errormsg = "";
            try
            {
                var http = new wwHttp();
                http.PostMode = 2;
                http.KeepAlive = true;
                http.AddPostKey("sn", swtitem.SN);
                http.AddPostKey("roomid", sessionid);
                http.AddPostKey("dc", swtitem.Lng);
                // Substring(3) drops the first three characters of SiteId; a SiteId shorter than
                // three characters throws here and ends up in errormsg via the catch.
                http.AddPostKey("siteid", swtitem.SiteId.Substring(3));
                // The returned stream is not read; only the response headers decide the outcome.
                http.GetUrlStream(swtitem.Host + "/lr/yao_en_v01.yao" + swtitem.GetCdnQuery());
                // Turning an http error into an exception sends it through the single catch, which
                // both fills errormsg and logs it.
                if (http.Error)
                {
                    throw new Exception(http.ErrorMsg);
                }
                // Example: a header of "2" gives true, while "gzip" or a missing header gives
                // false with errormsg set.
                string strResult = http.Headers["Content-Encoding"];
                if (strResult == "2")
                    rResult = true;
                else
                    errormsg = "apiscript返回错误数据";
            }
            catch (Exception ex)
            {
                // errormsg receives the full exception text, stack trace included.
                errormsg = ex.ToString();
                ErrorLog.AddErrorLog(ex, "Method=DaoSwtServer InviteEvaluation()  erroeMsg=");
            }
            return rResult;
        }

        /// <summary>
        /// 询前留言版删除文件
        /// </summary>
        /// <param name="swtitem"></param>
        /// <param name="filename"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public static bool DeleteUploadFile(ModSwtPoolSyncItem swtitem, string filename, out string error)
        {
            // Declared outside the try so the finally can close the reader on every path,
            // including exceptions.
            StreamReader StreamReader = null;
            bool rResult = false;
            error = string.Empty;
            try
            {
                var http= new wwHttp();
                http.PostMode = 1;
                http.KeepAlive= true;
                http.AddPostKey("siteid", swtitem.SiteId.Substring(3));
                http.AddPostKey("dc", swtitem.Lng);
                http.AddPostKey("filename",filename);
                http.AddPostKey("sn", swtitem.SN);
                StreamReader = http.GetUrlStream(swtitem.Host + "/lr/v01.lr" + swtitem.GetCdnQuery());
                // An http error is logged and copied to error but does not stop the method, so the
                // header check below still runs and alone decides the result.
                if (http.Error)
                {
                    Common.ErrorLog.AddLog("DaoSwtServer->DeleteUploadFile()调用/lr/v01.lr出错:" + http.ErrorMsg);
                    error = http.ErrorMsg;
                }
                var Result = http.Headers["Content-Encoding"];
                // Any header other than "2" leaves the result false; in that case error can stay
                // empty when no http error occurred.
                if (Result == "2")
                {
                    rResult = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DaoSwtServer->DeleteUploadFile()异常");
                error = ex.ToString();
            }
            finally {
                if (StreamReader != null)
                    StreamReader.Close();
            }
            return rResult;
        }

        /// <summary>
        /// Reads the seat and rid from joPara and returns silently when no pool item matches or
        /// keyDic is empty, so callers get no signal either way.
        /// </summary>
        public static void GetSettings(
            JObject joPara,
            Dictionary<string, EnumSwtSettingParaKey> keyDic)
        {
            try
            {
                // The seat is named by the keys its only caller (DaoSwtServer.InitLoginData) puts in the shared
                // state: "siteId" and "userId" (read as "svrname"/"mastername", which no caller gives, the
                // settings were never asked for).
                var svrname = joPara["siteId"].ToObjectString();
                var gname = joPara["userId"].ToObjectString();
                var rid = joPara["rid"].ToObjectString();
                var swtitem = EllaTec.Codes.Pool.AsApplication.SwtTaskList.Get(svrname, gname);
                if (swtitem == null)
                {
                    return;
                }
                if (keyDic.Count==0)
                {
                    return;
                }
                // Example: 250 keys are sent as three requests of 100, 100 and 50, and every
                // response writes into the same pool item.
                Dictionary<string, EnumSwtSettingParaKey> dic = new Dictionary<string, EnumSwtSettingParaKey>();
                foreach (var kvp in keyDic)
                {
                    dic.Add(kvp.Key, kvp.Value);
                    if (dic.Count == 100)
                    {
                        // The batch is cleared after each flush, so no key is sent twice.
                        GetSettings(swtitem, dic, rid);
                        dic.Clear();
                    }

                }
                // Sends the remainder that did not fill a full batch of 100.
                if (dic.Count > 0)
                    GetSettings(swtitem, dic, rid);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetSettings异常"+ex.ToString());
            }

        }
        /// <summary>
        /// The cast sits before the try, so a swtObj of another type throws to the caller, whose
        /// catch logs it.
        /// </summary>
        private static void GetSettings(object swtObj,Dictionary<string, EnumSwtSettingParaKey> keyDic,object rid)
        {
            ModSwtPoolSyncItem swtItem = (ModSwtPoolSyncItem)swtObj;
            try
            {              
            var http = new wwHttp();
            http.PostMode = 2;
            http.KeepAlive = true;
            http.AddPostKey("sn", swtItem.SN);
            foreach (var kvp in keyDic)
            {
                    // Keys are posted with empty values. A key whose decoded form contains '|' is
                    // posted decoded; any other key is posted as given. Example: "a%7Cb" is sent
                    // as "a|b", while "x%20y" is sent unchanged.
                    var q = HttpUtility.UrlDecode(kvp.Key);
                            var qa = q.Split('|');
                            if (qa.Length > 1) {
                                var newkey = q;
                                http.AddPostKey(newkey, "");
                            }
                            else
                                http.AddPostKey(kvp.Key, "");
            }
            var apipath = swtItem.Host + "/lr/v01.yao?siteid={0}&dc={1}"+swtItem.GetCdnQuery();
            // {0} takes SiteId without its first three characters and {1} takes rid; a null or
            // empty rid is replaced by a fixed value.
            var StreamReader = http.GetUrlStream(
                string.Format(
                    apipath,
                    swtItem.SiteId.Substring(3),
                    string.IsNullOrEmpty((string)rid) ? "jklllll00" : rid
                    ));
            // On an http error nothing in the pool item is touched.
            if (http.Error)
            {
                ErrorLog.AddLog("获取商务通参数:具体站点Host" + http.ErrorMsg);
                return;
            }
            string type = http.Headers["Content-Encoding"];
            // Only a "gzip" header leads to parsing; any other value is logged as a parse failure
            // below.
            if (string.Compare(type, "gzip") == 0)
            {
                // The result of jieya_Stream is read as the body, and an empty result is logged as
                // a null body.
                var tmpStream = http.jieya_Stream(StreamReader, false);
                if (tmpStream.Length > 0)
                {
                    StreamReader StreamReader1 = new StreamReader(tmpStream);
                    string line;
                    // Each line is split on single spaces: token 0 is the key and token 1 the
                    // value. A line whose key matches but has no space throws at paralist[1], and
                    // the outer catch then skips the rest of the parse and all post-processing.
                    char[] Symbol = { ' ' };
                    // Collects every "own_3731847_" key of this response. A key that repeats
                    // within the response makes Add throw, which aborts the parse through the
                    // outer catch.
                    JObject setting = new JObject();
                    while ((line = StreamReader1.ReadLine()) != null)
                    {
                        // Every line is written to the dev log; the three checks below
                        // additionally copy lines with particular markers to the one-day log.
                        CustomLog.AddDevLog(CustomLog.LogChannel.商务通参数设置, "站点："+swtItem.SiteId+ "，Http日志>>" + line);

                        if (line.Contains(@"zoos_count:0,brgin:"))
                        {
                            ErrorLog.AddLogOneDay("Http请求日志调试：" + line);
                        }
                        if (line.Contains(@"yazhakkkkkk456456456456"))
                        {
                            ErrorLog.AddLogOneDay("Http请求解压缩：" + line);
                        }
                        if (line.Contains(@"zoos_false"))
                        {
                            ErrorLog.AddLogOneDay("Http请求解压缩：" + line);
                        }
                        var paralist = line.Split(Symbol);
                        // Response keys are looked up exactly as they appear in keyDic; a line
                        // whose key is not requested is ignored.
                        if (keyDic.ContainsKey(paralist[0]))
                        {
                            var key = paralist[0];
                            var value = paralist[1];
                            if (key.StartsWith("own_3731847_"))
                            {
                                 setting.Add(key, value);
                            }
                            else if (key == "Strategy_" + swtItem.UserID.ToUrlEncode().Replace("%", "") + "sweet-D&lng=" + swtItem.Lng)
                            {
                                if (value.IsNotEmpty() && value.ToLower().StartsWith("http://") && value.Contains("newform.php"))
                                {
                                    // worker stands nowhere: Task.Factory.StartNew(() => DaoSwtLrsoftTask.ExecuteScriptAsync(swtItem, value));
                                }
                            }
                            else
                            {
                                // Other requested keys are URL-decoded and stored under the enum
                                // value that keyDic maps them to.
                                swtItem.SwtSettingInfo.SetSwtKeySettingsInfo(keyDic[key], HttpUtility.UrlDecode(value));
                            }

                        }

                    }
                    // Written after every successful response, so a response without prefixed keys
                    // stores "{}".
                    swtItem.SwtSettingInfo.SetSwtKeySettingsInfo(
                        EnumSwtSettingParaKey.Form,
                        setting.ToString(Newtonsoft.Json.Formatting.None));

                    //修改商务通的请求URL的问题
                    if (swtItem.SwtSettingInfo.ContainsKey(EnumSwtSettingParaKey.CurrentUserHeadImageDefault))
                    {
                        try
                        {
                            string urlValue = swtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserHeadImageDefault);
                            if (urlValue.IsNotEmpty() && !urlValue.StartsWith("http://"))
                            {
                                //http://u1.live800.com/live800/chatClient/newimage/noavatar_op.jpg
                                urlValue = string.Format("{0}/live800/chatClient/newimage/{1}", swtItem.WebShowHost, urlValue);
                                swtItem.SwtSettingInfo.SetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserHeadImageDefault, urlValue);
                            }
                        }
                        catch { }
                    }
                    if (swtItem.SwtSettingInfo.ContainsKey(EnumSwtSettingParaKey.CurrentUserHeadImageSet))
                    {
                        try
                        {
                            string urlValue = swtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserHeadImageSet);
                            // Here a relative value is only joined to WebShowHost with a single
                            // "/".
                            if (urlValue.IsNotEmpty() && !urlValue.StartsWith("http://"))
                            {
                                //http://u1.live800.com/live800/upload/photo/2020-01-16/1579160571194316.png
                                urlValue = string.Format("{0}/{1}", swtItem.WebShowHost, urlValue);
                                swtItem.SwtSettingInfo.SetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserHeadImageSet, urlValue);
                            }
                        }
                        catch { }
                    }

                    //处理操作员部门数据
                    if (swtItem.SwtSettingInfo.ContainsKey(EnumSwtSettingParaKey.OperatorDeptment))
                    {
                        try
                        {
                            // The stored value is URL-decoded once more before parsing; a null
                            // array skips the merge.
                            string value = HttpUtility.UrlDecode(swtItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.OperatorDeptment));
                            JArray jaOperators = BelnoRix.ToJArray(value);
                            if (jaOperators != null)
                            {
                                for (var i=0;i<jaOperators.Count;i++)
                                {
                                    // "orderid" becomes OperatorName and "desc" becomes
                                    // ServerKind.
                                    var operatorItem = new ModSwtOperatorStatesItem()
                                    {
                                        OperatorName = jaOperators[i]["orderid"].ToObjectString(),
                                        ServerKind = jaOperators[i]["desc"].ToObjectString()
                                    };
                                    // An operator is added only if no operator with the same name
                                    // exists, so duplicates in the array or across batches are
                                    // added once. Example: two elements with orderid "a" give one
                                    // entry.
                                    if (swtItem.SwtOperatorList.GetCountByExpression(
                                        model => model.OperatorName == operatorItem.OperatorName) == 0)
                                    {
                                        swtItem.SwtOperatorList.Add(operatorItem);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "处理操作员部门数据");
                        }
                    }

                    //LINGDANG-2648 修正刷新任务中的配置响应
                    DaoSiteSettingRevision.TryRevision(swtItem, EnumSwtSettingParaKey.RobotGlobalTrusteeship);

                    //业务处理：定制站点
                    if (BRIBETIXBusinessUtil.IsSiteMatch(swtItem.SiteId))
                    {
                        CustomLog.AddDevLog(CustomLog.LogChannel.北京清析, "配置值=" + swtItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.VisitorSourceConfigurationShare));
                        BRIBETIXBusinessUtil.Init(swtItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.VisitorSourceConfigurationShare));
                    }

                    //业务处理：定制站点
                    if (PGT98595596BusinessUtil.IsSiteMatch(swtItem.SiteId))
                    {
                        //取站点配置来源
                        PGT98595596BusinessUtil.Init(swtItem.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.VisitorSourceConfigurationShare));
                    }
                }
                else
                {
                    ErrorLog.AddLog("异常：错误http的body返回为null");
                }
            }
            else
            {
                ErrorLog.AddLog("站点响应内容解析失败："+ type);
                
            }
            }catch(Exception ex)
            {
                // Any exception in parsing or post-processing ends up here, leaving settings
                // stored so far in place and skipping the remaining steps.
                ErrorLog.AddErrorLog(ex, "服务器取参数");
            }
        }
    }
}
