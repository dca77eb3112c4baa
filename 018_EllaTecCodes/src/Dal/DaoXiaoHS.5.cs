/*
 * Fetches per-site lists from the XiaoHS service and stores them on the sync item that
 * AsApplication.SwtTaskList holds for a site and user. Each method posts only the siteid and
 * rejects a response whose ToInt value is 0. It then clears the target list and rebuilds it from
 * the response's data array, where each entry carries its own JSON under data, with a jycs array
 * and a templateid. getXiaoHSJyk and getXiaoHSJykTemp both fill XiaoHSJykList from /getJyk; the
 * first takes a JSON string and reports nothing, the second takes plain ids and returns a flag.
 * getXiaoHSJykByKos fills XiaoHSJykByKosList from /getJyknos, and all errors are logged rather
 * than rethrown.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Linq;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Model.Mod;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using Microsoft.VisualBasic;
namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 小花单项支持
    /// </summary>
    public partial class DaoXiaoHS
    {
        /// <summary>
        /// The input is typed as object but is cast to string and must hold JSON with siteid and
        /// userid; a non-string value or a missing key throws, and the outer catch logs it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void getXiaoHSJyk(object obj)
        {
            try
            {
                JObject JyData = BelnoRix.ToJObject((string)obj, false);
                // A null parse result ends the call before any request is sent or any list is
                // changed.
                if (JyData == null) return;
                string _siteid = JyData["siteid"].ToString();
                string _userid = JyData["userid"].ToString();

                ModSwtPoolSyncItem SwtTask = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(_siteid, _userid);
                // Without a sync item for this site and user there is nowhere to store results, so
                // nothing is fetched.
                if (SwtTask == null) return;
                var _jsonData = new JObject();
                _jsonData["siteid"] = _siteid;
                var senddata = _jsonData;
                var _url = SystemPara.SWT_XiaoHS_HOST + "/getJyk";
                // A new CookieContainer on each call means no cookies carry over from one request
                // to the next.
                string result = Http.HttpUtil.SendHttpPost(_url, senddata.ToString(Newtonsoft.Json.Formatting.None), new CookieContainer(), 10000);
                // This check runs before Clear, so a rejected response leaves the previously
                // loaded list intact.
                if (result.ToInt() == 0)
                {
                    throw new Exception("{!getXiaoHSJyk_get_error!}");
                }

                JObject jsonObj = (JObject)BelnoRix.ToJObject(result);

                // The list is emptied before parsing; if the response has no data field, Count
                // fails, the outer catch logs it, and the list stays empty.
                SwtTask.XiaoHSJykList.Clear();

                for (int i = 0; i < jsonObj["data"].Count(); i++)
                {
                    // Entries without a nested data value are skipped. The nested value is turned
                    // back into text and parsed again, so either an object or a string holding
                    // JSON is read.
                    if (jsonObj["data"][i]["data"] != null)
                    {
                        JObject itemdata = (JObject)BelnoRix.ToJObject(jsonObj["data"][i]["data"].ToString());
                        // This try covers one entry only: a missing jycs or a non-object item is
                        // logged, items already added from that entry stay, and the loop moves on
                        // to the next entry.
                        try
                        {
                            var jycs = itemdata["jycs"].ToArray();

                            foreach (var jyck in jycs)
                            {
                                var jy = (JObject)jyck;
                                ModXiaoHSJykItem abx = new ModXiaoHSJykItem();

                                abx.autoid = BelnoRix.ToObjectString(jy["autoid"]);

                                abx.sessionid = _siteid;
                                // templateid comes from the outer entry, so all items from one
                                // jycs array share it, while sessionid is the requested site id
                                // rather than a response value. For example, two entries, the
                                // first with 3 jycs items and the second lacking data, leave 3
                                // items in the list.
                                abx.templateid = BelnoRix.ToObjectString(jsonObj["data"][i]["templateid"]);
                                abx.created = BelnoRix.ToObjectString(jy["created"]);
                                abx.updated = BelnoRix.ToObjectString(jy["updated"]);

                                abx.jypz = BelnoRix.ToObjectString(jy["jypz"]);
                                abx.jypzName = BelnoRix.ToObjectString(jy["jypzName"]);


                                SwtTask.XiaoHSJykList.Add(abx);

                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "{!getXiaoHSJyk_get_template_reader_error!}");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "{!getXiaoHSJyk_get_error!}");
            }
        }

        /// <summary>
        /// Follows the same flow as getXiaoHSJyk but calls /getJyknos and builds
        /// ModXiaoHSJykByKosItem objects, so the two lists refresh independently of each other.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void getXiaoHSJykByKos(object obj)
        {
            try
            {
                JObject JyData = BelnoRix.ToJObject((string)obj, false);
                if (JyData == null) return;
                string _siteid = JyData["siteid"].ToString();
                string _userid = JyData["userid"].ToString();

                ModSwtPoolSyncItem SwtTask = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(_siteid, _userid);
                if (SwtTask == null) return;

                var _jsonData = new JObject();
                _jsonData["siteid"] = _siteid;
                var senddata = _jsonData;
                var _url = SystemPara.SWT_XiaoHS_HOST + "/getJyknos";

                string result = Http.HttpUtil.SendHttpPost(_url, senddata.ToString(Newtonsoft.Json.Formatting.None), new CookieContainer(), 10000);
                if (result.ToInt() == 0)
                {
                    throw new Exception("{!getXiaoHSJykByKos_get_error!}");
                }

                JObject jsonObj = (JObject)BelnoRix.ToJObject(result);

                // Only the ByKos list is cleared here; XiaoHSJykList is not touched by this
                // method.
                SwtTask.XiaoHSJykByKosList.Clear();

                for (int i = 0; i < jsonObj["data"].Count(); i++)
                {
                    if (jsonObj["data"][i]["data"] != null)
                    {
                        JObject itemdata = (JObject)BelnoRix.ToJObject(jsonObj["data"][i]["data"].ToString());
                        try
                        {
                            var jycs = itemdata["jycs"].ToArray();

                            foreach (var jyck in jycs)
                            {
                                var jy = (JObject)jyck;
                                ModXiaoHSJykByKosItem abx = new ModXiaoHSJykByKosItem();

                                abx.autoid = BelnoRix.ToObjectString(jy["autoid"]);

                                abx.sessionid = _siteid;
                                abx.templateid = BelnoRix.ToObjectString(jsonObj["data"][i]["templateid"]);
                                abx.created = BelnoRix.ToObjectString(jy["created"]);
                                abx.updated = BelnoRix.ToObjectString(jy["updated"]);

                                abx.jypz = BelnoRix.ToObjectString(jy["jypz"]);
                                abx.jypzName = BelnoRix.ToObjectString(jy["jypzName"]);

                                SwtTask.XiaoHSJykByKosList.Add(abx);

                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "{!getXiaoHSJykByKos_get_template_reader_error!}");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "{!getXiaoHSJykByKos_get_error!}");
            }
        }

        /// <summary>
        /// Does the same work as getXiaoHSJyk but takes the ids directly and returns false when no
        /// sync item exists or an exception reaches the outer catch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool getXiaoHSJykTemp(string siteid, string userid)
        {
            try
            {
                ModSwtPoolSyncItem SwtTask = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteid, userid);
                if (SwtTask == null) return false;
                var _jsonData = new JObject();
                _jsonData["siteid"] = siteid;
                var senddata = _jsonData;
                var _url = SystemPara.SWT_XiaoHS_HOST + "/getJyk";
                string result = Http.HttpUtil.SendHttpPost(_url, senddata.ToString(Newtonsoft.Json.Formatting.None), new CookieContainer(), 10000);
                if (result.ToInt() == 0)
                {
                    throw new Exception("{!getXiaoHSJyk_get_error!}");
                }

                JObject jsonObj = (JObject)BelnoRix.ToJObject(result);

                SwtTask.XiaoHSJykList.Clear();

                for (int i = 0; i < jsonObj["data"].Count(); i++)
                {
                    if (jsonObj["data"][i]["data"] != null)
                    {
                        JObject itemdata = (JObject)BelnoRix.ToJObject(jsonObj["data"][i]["data"].ToString());
                        try
                        {
                            var jycs = itemdata["jycs"].ToArray();

                            foreach (var jyck in jycs)
                            {
                                var jy = (JObject)jyck;
                                ModXiaoHSJykItem abx = new ModXiaoHSJykItem();

                                abx.autoid = BelnoRix.ToObjectString(jy["autoid"]);
                                abx.sessionid = siteid;
                                abx.templateid = BelnoRix.ToObjectString(jsonObj["data"][i]["templateid"]);
                                abx.created = BelnoRix.ToObjectString(jy["created"]);
                                abx.updated = BelnoRix.ToObjectString(jy["updated"]);

                                abx.jypz = BelnoRix.ToObjectString(jy["jypz"]);
                                abx.jypzName = BelnoRix.ToObjectString(jy["jypzName"]);
                                SwtTask.XiaoHSJykList.Add(abx);

                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "{!getXiaoHSJykTemp_get_template_reader_error!}");
                        }
                    }
                }

                // True even when the inner catch logged and skipped some entries, so it means the
                // response was read, not that every item loaded.
                return true;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "{!getXiaoHSJykTemp_get_error!}");
                return false;
            }
        }
    }
}
