/*
 * Fetches and deletes a site's leave messages through form POST requests, each run on a
 * thread-pool task. HttpGetLeaveMsg takes the site settings (or the shared init data), checks view
 * permission, posts the site, SN, login name and time range, and reads a "ResponseResult" header.
 * When that header reports records, it decompresses the body and calls _leaveMessageDal in the
 * order InitLeaveMessageDB, SetDBEmpty, AddLeaveMsgsFromStream, whose return becomes the result
 * list. HttpDelLeaveMsg posts an id and tick and reports success from the same header. Exceptions
 * inside the tasks are logged and swallowed, so callers get empty results or false.
 */
using HistoryRecord.Common;
using static HistoryRecord.Common.CommonEnum;
using HistoryRecord.Common.Http;
using HistoryRecord.Model.Jsons;
using HistoryRecord.Model.Jsons.LeaveMsg;
using HistoryRecord.Model.Jsons.VisitorArchives;
using HistoryRecord.Model.SqliteModel.LeaveMsg;
using HistoryRecord.Services.ServicesInterfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Web;


namespace HistoryRecord.Services
{
    /// <summary>
    /// 数据层
    /// 数据层应该理解特定站点的特定数据库表
    /// </summary>
    public partial class Dal : IDal
    {
        // UpdateVisitorArchives: the archive update stands once, as HttpUpdateVisitorArchives in Dal.6.cs (the member IDal names); this repeat needed EnumAddCustomSource, EnumAppTag and swtHistoryHostSetting, which stand nowhere.

        public async Task<Tuple<List<LeaveMsgs>,string>> HttpGetLeaveMsg(HttpGetLeaveMsg_json_input getModel, HistoryRecordInitData swtSite = null)
        {
            if (swtSite == null) swtSite = PublicData.Instance.HistoryInitData;
            // Takes the eight characters starting at index 3, e.g. "abc12345678xyz" gives
            // "12345678"; a websiteid shorter than 11 characters throws here, before the task
            // starts, so the catch below does not cover it.
            string shortSiteid = swtSite.websiteid.Substring(3, 8);
            return await Task.Factory.StartNew(() =>
            {
                List<LeaveMsgs> l = new List<LeaveMsgs>();
                string hubErr = "";
                StreamReader sr = null;

                // Permission is checked before any network call; a denied caller gets an empty
                // list with the message as the tuple's second item.
                bool leaveMsg = swtSite.canViewLeaveMsg;
                if (!leaveMsg)
                {
                    hubErr = ("无权查看留言");
                    return new Tuple<List<LeaveMsgs>, string>(l, hubErr);
                }
                  
                try
                {
                    Logger.debug("加载留言" + swtSite.serverurl + "/server_download_leavemsg.php?"+ PublicClass.CdnQurey());
                    // This JObject mirrors the POST keys only for the debug line below; it is
                    // never sent.
                    JObject json = new JObject();
                    wwHttp h = new wwHttp()
                    {
                        PostMode = 2,
                        KeepAlive = true
                    };
                    h.AddPostKey("websiteid", shortSiteid);
                    h.AddPostKey("SN", swtSite.sn);
                    h.AddPostKey("loginname", swtSite.loginname);
                    // Start and end are sent as DateTime.Ticks (100-nanosecond units since
                    // 0001-01-01) rather than formatted dates.
                    h.AddPostKey("statTime", getModel.statTime.Ticks.ToString());
                    h.AddPostKey("endTime", getModel.endTime.Ticks.ToString());
                    h.AddPostKey("lng", swtSite.lng);

                    json.Add("websiteid", shortSiteid);
                    json.Add("SN", swtSite.sn);
                    json.Add("loginname", swtSite.loginname);
                    json.Add("statTime", getModel.statTime.Ticks.ToString());
                    json.Add("endTime", getModel.endTime.Ticks.ToString());
                    json.Add("lng", swtSite.lng);
                    // Admins and users allowed to view deleted history both send fromarchives=1;
                    // everyone else sends no such key.
                    if (swtSite.isAdmin)
                    {
                        h.AddPostKey("fromarchives", "1");
                        json.Add("fromarchives", "1");
                    }
                    else if (swtSite.canViewDelHistory)
                    {
                        h.AddPostKey("fromarchives", "1");
                        json.Add("fromarchives", "1");
                    }
                    Logger.debug("加载留言" + json.ToString(Formatting.None)+ "设置参数" + JsonConvert.SerializeObject(getModel, Formatting.None));
                    sr = h.GetUrlStream(swtSite.serverurl + HistoryRecordPath.HttpLeaveMsg);
                    // A transport error returns at once with the empty list and the client's error
                    // text.
                    if (h.Error)
                    {
                        hubErr = h.ErrorMsg;
                        Logger.debug("加载留言错误" + h.ErrorMsg);
                        return new Tuple<List<LeaveMsgs>, string>(l, hubErr);
                    }
                    // The outcome comes from this response header, not the body: "1" means records
                    // follow, and any other value, including null when the header is absent,
                    // becomes the error string.
                    string ResponseResult = h.Headers["ResponseResult"];
                    Logger.debug("加载留言ResponseResult：" + ResponseResult);
                    if (ResponseResult == "1")    //ResponseResult = 1 数据库有记录返回
                    {
                        l = new List<LeaveMsgs>();
                        MemoryStream f = h.jieya_Stream(sr, false);
                        Logger.debug("jieya_Stream：" + f.Length.ToString());
                        // The local store is touched only when the decompressed stream has data; a
                        // "1" with an empty body yields an empty list and no error.
                        if (f.Length > 0)
                        {
                            _leaveMessageDal.InitLeaveMessageDB(swtSite);
                            _leaveMessageDal.SetDBEmpty(swtSite);
                            l = _leaveMessageDal.AddLeaveMsgsFromStream(f, swtSite);
                            f.Close();
                        }
                    }
                    else
                    {
                        hubErr = ResponseResult;
                    }
                }
                catch (Exception ex)
                {
                    // The exception is only logged, so the caller receives whatever l held and
                    // hubErr unchanged, often an empty list with an empty error string.
                    Logger.debug("加载留言访问出错", ex);
                }
                return new Tuple<List<LeaveMsgs>, string>(l, hubErr);
            });
           
        }

        /// <summary>
        /// 删除留言
        /// </summary>
        /// <param name="getModel"></param>
        /// <returns></returns>
        public async Task<bool> HttpDelLeaveMsg(HttpDelLeaveMsg_json_input getModel)
        {
            // This method reads the site settings from the shared init data only and performs no
            // permission check.
            return await Task.Factory.StartNew(() =>
            {
                StreamReader sr = null;
                List<LeaveMsgs> l = new List<LeaveMsgs>();
                bool suc = false;
                try
                {
                    wwHttp h = new wwHttp()
                    {
                        PostMode = 2,
                        KeepAlive = true
                    };
                    h.AddPostKey("websiteid", PublicClass.GetShortSiteid);
                    h.AddPostKey("SN", PublicData.Instance.HistoryInitData.sn);
                    h.AddPostKey("id", getModel.id);
                    h.AddPostKey("tick", getModel.tick);

                    sr = h.GetUrlStream(PublicData.Instance.HistoryInitData.serverurl + HistoryRecordPath.Httpdelleavemg + "?"+ PublicClass.CdnQurey());
                    // A transport error is only logged; execution still reads the header, so the
                    // result depends solely on ResponseResult.
                    if (h.Error)
                    {
                        Logger.debug("删除留言返回数据" + h.ErrorMsg);
                    }
                    string ResponseResult = h.Headers["ResponseResult"];
                    // "2" is the only value treated as deleted; any other value, a missing header
                    // or an exception yields false.
                    if (ResponseResult == "2")//删除成功
                    {
                        suc = true;
                    }
                }
                catch (Exception ex)
                {
                    Logger.debug("加载留言访问出错", ex);
                }
                return suc;
            });

        }
    }
}
