/*
 * Posts message sends, fan profile updates and card queries as JSON to routes under
 * SystemPara.SWT_XiaoHS_HOST. Each post uses a fresh CookieContainer and a ten-second timeout.
 * SendMessage and UpdateFansInfo make up to three attempts and judge each reply by its with_err
 * flag. getXiaoHSCard fetches the site's cards and rebuilds the CardList of the pool task that
 * AsApplication.SwtTaskList holds for the site and user. Exceptions are caught and logged through
 * ErrorLog inside each method rather than thrown to the caller.
 */
using System;
using System.Linq;
using EllaTec.Codes.Model.Mod;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    public partial class DaoXiaoHS
    {
        /// <summary>
        /// Sends the message described by jo, whose fields are posted as they stand, and returns a
        /// NetResult. Success is set only when a reply's with_err reads true; after three failed
        /// attempts or an exception, op is returned without it. NoInlining keeps the method as its
        /// own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NetResult SendMessage(JObject jo)
        {
            NetResult op = new NetResult();
            try
            {
                // A missing siteid makes GetValue return null, so ToString throws here and the
                // catch turns the exception into ErrorMsg.
                string siteid = jo.GetValue("siteid").ToString();
                // count tracks attempts: an upload failure, an empty reply and a non-success reply
                // each add one.
                int count = 0;
                while (count < 3)
                {
                    // For type 1, content holds a file path or URL; the file is uploaded first,
                    // and the uploaded path replaces content.
                    if (jo.GetValue("type").ToInt() == 1)
                    {
                        string localPath = jo.GetValue("content").ToString();
                        // Content containing both "http" and "://" is treated as remote. It is
                        // downloaded to a new GUID-named .jpg under the site's temp image folder,
                        // and the download's result is discarded before the upload runs on that
                        // path.
                        if (localPath.Contains("http") && localPath.Contains("://"))
                        {
                            localPath = SwtLRDataPathHelper.GetTempImagePath(siteid) + StringUtil.GetNewGuid() + ".jpg";
                            FileUtil.DownLoadFile(jo.GetValue("content").ToString(), localPath, out _);
                        }
                        string upload = UploadFile(siteid, localPath);
                        JObject uploadJo = upload.ToJObject(true);
                        // An upload reply whose with_err reads false is logged and uses up an
                        // attempt without posting the message.
                        if (!uploadJo["with_err"].ToBool())
                        {
                            ErrorLog.AddLog("萧红书【发消息】上传失败：" + upload);
                            count += 1;
                            continue;
                        }
                        // jo is changed in place, so a later retry and the caller both see the
                        // rewritten content; a path such as a\b.jpg becomes a/b.jpg after the
                        // host.
                        jo["content"] = SystemPara.SWT_XiaoHS_HOST + uploadJo["path"].ToString().Replace("\\", "/");
                    }
                    // Line breaks are reduced to bare \n before encoding, so Windows text is sent
                    // the same way as text from elsewhere.
                    // EncodeContent stands nowhere: jo["content"] = EncodeContent(jo.GetValue("content").ToString().Replace("\r\n", "\n"));

                    string url = SystemPara.SWT_XiaoHS_HOST + "/xiaohongshu/api/route/01_55_20t.ashx";
                    // Each attempt posts the compact JSON with an empty CookieContainer and a 10 *
                    // 1000 ms timeout.
                    string res = Http.HttpUtil.SendHttpPost(url, jo.ToString(Formatting.None), new CookieContainer(), 10 * 1000);
                    // A null or empty reply counts as a failed attempt.
                    if (string.IsNullOrEmpty(res))
                    {
                        ErrorLog.AddLog("萧红书哭啦【发消息】" + jo.ToString());
                        count += 1;
                        continue;
                    }
                    JObject jt = res.ToJObject(true);
                    // with_err true ends the loop with Success set; ErrorMsg may still hold a msg
                    // left by an earlier attempt.
                    if (jt["with_err"].ToBool())
                    {
                        ErrorLog.AddLog("萧红书手机号掉线【发消息】" + jo.ToString());
                        op.Success = true;
                        break;
                    }
                    // Any other reply stores its msg, logs the request, the result and the raw
                    // reply, and uses up an attempt.
                    op.ErrorMsg = jt["msg"].ToString();
                    ErrorLog.AddLog("萧红书哭啦【发消息】" + jo.ToString() + "<br/>" + JsonConvert.SerializeObject(op));
                    ErrorLog.AddLog("萧红书【发消息】返回：" + res);
                    count += 1;
                }
            }
            catch (Exception ex)
            {
                // The full exception text goes to ErrorMsg and Success stays unset.
                op.ErrorMsg = ex.ToString();
                ErrorLog.AddErrorLog(ex, "萧红书【发消息】错误:" + jo.ToString());
                ErrorLog.AddErrorLog(ex, "萧红书【发消息】参数：");
            }
            return op;
        }

        /// <summary>
        /// Pushes the archive's ID, Name, Sex and Age for one fan under siteid and xiaohsid and
        /// returns nothing, so callers cannot tell whether the update succeeded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateFansInfo(string siteid, string xiaohsid, ModVisitorArchivesItem archiveInfo)
        {
            try
            {
                // A null archiveInfo throws while this object is built and is only logged by the
                // catch.
                JObject jo = new JObject {
                    {
                        "siteid",
                        siteid
                    },
                    {
                        "xiaohsid",
                        xiaohsid
                    },
                    {
                        "uid",
                        archiveInfo.ID
                    },
                    {
                        "nickname",
                        archiveInfo.Name
                    },
                    {
                        "sex",
                        archiveInfo.Sex
                    },
                    {
                        "age",
                        archiveInfo.Age
                    },
                    // ModVisitorArchivesItem.Get_city stands nowhere: { "city", archiveInfo.Get_city() },
                    // ModVisitorArchivesItem.Get_area stands nowhere: { "area", archiveInfo.Get_area() },
                    // ModVisitorArchivesItem.Get_local_img stands nowhere: { "local_img", (archiveInfo.Get_local_img()) },
                    // ModVisitorArchivesItem.Get_desc stands nowhere: { "desc", (archiveInfo.Get_desc()) },
                    // ModVisitorArchivesItem.Get_ni_tag stands nowhere: { "ni_tag", archiveInfo.Get_ni_tag() },
                    // ModVisitorArchivesItem.Get_m_tags stands nowhere: { "m_tags", archiveInfo.Get_m_tags() },
                    // ModVisitorArchivesItem.Get_m_buylevel stands nowhere: { "m_buylevel", archiveInfo.Get_m_buylevel() },
                    // ModVisitorArchivesItem.Get_m_purchpow stands nowhere: { "m_purchpow", archiveInfo.Get_m_purchpow() },
                    // ModVisitorArchivesItem.Get_m_mediaprefr stands nowhere: { "m_mediaprefr", archiveInfo.Get_m_mediaprefr() },
                };

                int count = 0;
                // Up to three posts are made. A reply that parses with with_err true returns at
                // once. An empty reply, a null parse or with_err false each use up an attempt, and
                // only the non-empty ones are logged.
                while (count < 3)
                {
                    string url = SystemPara.SWT_XiaoHS_HOST + "/xiaohongshu/api/route/update_fans_info.ashx";
                    string res = Http.HttpUtil.SendHttpPost(url, jo.ToString(Formatting.None), new CookieContainer(), 10 * 1000);
                    if (!string.IsNullOrEmpty(res))
                    {
                        JObject jt = res.ToJObject(false);
                        if (jt != null && jt["with_err"].ToBool())
                        {
                            return;
                        }
                        ErrorLog.AddLog("萧红书手机号掉线" + res);
                    }
                    count += 1;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "更新萧红书粉丝信息");
            }
        }

        /// <summary>
        /// Reads the task from obj as JSON text holding siteid and uid, finds the matching pool
        /// task, and refills its CardList from the card route. It returns early when the text does
        /// not parse or when no task is registered.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void getXiaoHSCard(object obj)
        {
            try
            {
                JObject task = obj.ToString().ToJObject(false);
                if (task == null) return;
                string siteid = task.GetValue("siteid").ToString();
                string xiaohsid = task.GetValue("uid").ToString();

                ModSwtPoolSyncItem _taskInfo = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteid, xiaohsid);
                if (_taskInfo == null) return;

                JObject jo = new JObject{
                    {"siteid",siteid}
                };
                string url = SystemPara.SWT_XiaoHS_HOST + "/xiaohongshu/api/route/01_55_50t.ashx";
                string res = Http.HttpUtil.SendHttpPost(url, jo.ToString(Formatting.None), new CookieContainer(), 10 * 1000);
                // An empty reply throws before CardList is touched, so the old cards stay; a null
                // reply also throws here, and the outer catch logs both.
                if (res.Length == 0) throw new Exception("小红书请求卡片接口错误");
                JObject res_jo = (JObject)JToken.Parse(res);
                // Clearing comes before parsing, so a failure after this point leaves the list
                // empty or only partly filled.
                _taskInfo.CardList.Clear();
                for (int i = 0; i < res_jo["data"].Count(); i++)
                {
                    // Only entries whose with_err reads true are read; their data field is itself
                    // JSON text and is parsed a second time.
                    if (res_jo["data"][i]["with_err"].ToBool())
                    {
                        JObject card_data = (JObject)JToken.Parse(res_jo["data"][i]["data"].ToString());
                        // A malformed entry is logged and skipped without stopping the remaining
                        // entries, though items added before the failure stay. An entry with three
                        // items adds three cards that share its card_id.
                        try
                        {
                            JToken[] arr = card_data["items"].ToArray();
                            if (arr.Length != 0)
                            {
                                for (int y = 0; y < arr.Length; y++)
                                {
                                    JObject ob = (JObject)arr[y];
                                    ModXiaoHSCardItem card_info = new ModXiaoHSCardItem();
                                    card_info.siteid = siteid;
                                    card_info.card_id = res_jo["data"][i]["card_id"].ToString();
                                    card_info.pagepath = ob["pagepath"].ToString();
                                    card_info.linktype = ob["linktype"].ToString();
                                    card_info.tousername = ob["tousername"].ToString();
                                    card_info.effect_endby = ob["effect_endby"].ToString();
                                    card_info.safe_duration = ob["safe_duration"].ToString();
                                    ((PoolListBase<ModXiaoHSCardItem>)_taskInfo.CardList).Add(card_info);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "小红书卡片解析出错");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "小红书获取卡片错误");
            }
        }
    }
}
