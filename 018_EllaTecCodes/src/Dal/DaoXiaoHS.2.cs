/*
 * Fetches card codes for a site from the XiaoHS service and appends them to the lists of that
 * site's pooled sync item. Each of the three methods looks up the item in
 * AsApplication.SwtTaskList by site and user id, posts the site id as JSON to the doc_history
 * endpoint, then walks the returned data array and turns every message entry of each record whose
 * result is 1 into a card item. Two of them fill XiaoHSCardByKosList and one fills XiaoHSCardList.
 * The object-taking one reads both ids from JSON text and returns nothing, while the others report
 * the outcome as a bool; errors are logged through ErrorLog rather than thrown.
 */
using System;
using System.Net;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Dapper;
using System.Data.SQLite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using System.Linq;
using EllaTec;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 小好接口
    /// </summary>
    public partial class DaoXiaoHS
    {
        /// <summary>
        /// 获取小好卡券
        /// </summary>
        public static void getXiaoHSCardByKos(object obj)
        {
            try
            {
                // The argument's string form is parsed as JSON carrying siteid and userid, and a
                // null parse result ends the method before any request. A missing key makes the
                // indexer return null, so the ToString call throws and the outer catch logs it.
                var xObj2 = obj.ToString().ToJObject(false);
                if (xObj2 == null)
                    return;
                var siteid2 = xObj2["siteid"].ToString();
                var userid2 = xObj2["userid"].ToString();
                // The pool lookup needs both ids; with no matching item the method returns before
                // the request is sent.
                ModSwtPoolSyncItem swtItem2 = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteid2, userid2);
                if (swtItem2 == null)
                    return;
                JObject para2 = new JObject();
                // Only the site id is sent, converted to a number: siteid "12" gives the body
                // {"siteid":12}, since Formatting.None drops whitespace. The user id serves only
                // to select the pool item.
                para2.Add("siteid", siteid2.ToInt());
                JObject postPara2 = para2;
                var url2 = SystemPara.SWT_XiaoHS_HOST + "/check/doc_history";
                // A fresh CookieContainer per call means no cookies carry over between requests.
                string responseData2 = Http.HttpUtil.SendHttpPost(url2, postPara2.ToString(Formatting.None), new CookieContainer(), 10000);
                // An empty or null reply is turned into an exception so the outer catch logs it,
                // leaving the lists untouched.
                if (string.IsNullOrEmpty(responseData2) == true)
                {
                    throw new Exception("请求小好服务端出错!");
                }

                JObject jData2 = (JObject)responseData2.ToJObject();
                // BeginUpdate is called here, and no matching end call appears anywhere in this
                // method.
                // XiaoHSCardByKosList.BeginUpdate stands nowhere: swtItem2.XiaoHSCardByKosList.BeginUpdate();
                for (int i = 0; i < jData2["data"].Count(); i++)
                {
                    // The comparison is on the string form, so both a numeric 1 and the string "1"
                    // pass, and any other result skips the record. This check sits outside the
                    // inner try, so a record without a result ends the whole loop through the
                    // outer catch.
                    if (jData2["data"][i]["result"].ToString() == "1")
                    {
                        // The nested data is re-parsed from its string form, so it works whether
                        // the service embeds it as JSON text or as an object. A parse failure here
                        // is also outside the inner try.
                        JObject ItemData2 = (JObject)jData2["data"][i]["data"].ToString().ToJObject();
                        // The inner try confines a bad message entry to its own record: the error
                        // is logged and the loop moves on to the next record, while items already
                        // added from this record stay in the list.
                        try
                        {
                            JToken[] names2 = ItemData2["message"].ToArray();
                            // An empty message array adds nothing for this record.
                            var bool_result2 = names2.Length != 0;
                            if (bool_result2 == true)
                            {
                                for (int i1 = 0; i1 < names2.Length; i1++)
                                {
                                    JObject Codes2 = (JObject)names2[i1];
                                    ModXiaoHSCardByKosItem item2 = new ModXiaoHSCardByKosItem();
                                    item2.Author = siteid2;
                                    // Code_Remarks comes from the outer record's product_kind, so
                                    // every code from one record shares it; Author holds the site
                                    // id.
                                    item2.Code_Remarks = jData2["data"][i]["product_kind"].ToString();
                                    item2.SN = Codes2["sn"].ToString();
                                    item2.Buys_ID = Codes2["buys_id"].ToString();
                                    item2.Codestype = Codes2["codestype"].ToString();
                                    item2.Codeid = Codes2["codeid"].ToString();
                                    item2.Codes = Codes2["codes"].ToString();
                                    // Items are appended and the list is not cleared here, so each
                                    // call adds to what earlier calls left.
                                    swtItem2.XiaoHSCardByKosList.Add(item2);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "获取小好扣扣卡券失败!");
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                // Any failure outside the inner try ends the fetch with whatever items were
                // already appended; the same label is logged by the other two methods.
                ErrorLog.AddErrorLog(ex, "getKosTBCardByKos");
            }


        }



        /// <summary>
        /// 获取小好卡券
        /// </summary>
        public static bool getXiaoHSCardTemp(string siteid, string userid)
        {
            try
            {

                // Same request and parsing as getXiaoHSCardByKos, but the ids come as parameters
                // and the results go into XiaoHSCardList as ModXiaoHSCardItem.
                ModSwtPoolSyncItem swtItem2 = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteid, userid);
                // False here means no pool item exists for the site and user, which a caller
                // cannot tell apart from a failed request.
                if (swtItem2 == null)
                    return false;
                JObject para2 = new JObject();
                para2.Add("siteid", siteid.ToInt());
                JObject postPara2 = para2;
                var url2 = SystemPara.SWT_XiaoHS_HOST + "/check/doc_history";
                string responseData2 = Http.HttpUtil.SendHttpPost(url2, postPara2.ToString(Formatting.None), new CookieContainer(), 10000);
                if (string.IsNullOrEmpty(responseData2) == true)
                {
                    throw new Exception("请求小好服务端出错!");
                }

                JObject jData2 = (JObject)responseData2.ToJObject();
                // XiaoHSCardList.BeginUpdate stands nowhere: swtItem2.XiaoHSCardList.BeginUpdate();
                for (int i = 0; i < jData2["data"].Count(); i++)
                {
                    if (jData2["data"][i]["result"].ToString() == "1")
                    {
                        JObject ItemData2 = (JObject)jData2["data"][i]["data"].ToString().ToJObject();
                        try
                        {
                            JToken[] names2 = ItemData2["message"].ToArray();
                            var bool_result2 = names2.Length != 0;
                            if (bool_result2 == true)
                            {
                                for (int i1 = 0; i1 < names2.Length; i1++)
                                {
                                    JObject Codes2 = (JObject)names2[i1];
                                    ModXiaoHSCardItem item2 = new ModXiaoHSCardItem();
                                    item2.Author = siteid;
                                    item2.Code_Remarks = jData2["data"][i]["product_kind"].ToString();
                                    item2.SN = Codes2["sn"].ToString();
                                    item2.Buys_ID = Codes2["buys_id"].ToString();
                                    item2.Codestype = Codes2["codestype"].ToString();
                                    item2.Codeid = Codes2["codeid"].ToString();
                                    item2.Codes = Codes2["codes"].ToString();
                                    swtItem2.XiaoHSCardList.Add(item2);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "获取小好卡券失败!");
                        }

                    }

                }
                // True once the loop finishes, even if some records were skipped or logged by the
                // inner catch.
                return true;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "getKosTBCardByKos");
                // False after a logged failure; items appended before the exception remain in
                // XiaoHSCardList.
                return false;
            }
        }

        /// <summary>
        /// 获取小好扣扣卡券
        /// </summary>
        public static bool getXiaoHSCardByKosTemp(string siteid, string userid)
        {
            try
            {

                // Mirrors getXiaoHSCardByKos step for step, but takes the ids directly and reports
                // the outcome.
                ModSwtPoolSyncItem swtItem2 = (ModSwtPoolSyncItem)AsApplication.SwtTaskList.Get(siteid, userid);
                if (swtItem2 == null)
                    return false;
                JObject para2 = new JObject();
                para2.Add("siteid", siteid.ToInt());
                JObject postPara2 = para2;
                var url2 = SystemPara.SWT_XiaoHS_HOST + "/check/doc_history";
                string responseData2 = Http.HttpUtil.SendHttpPost(url2, postPara2.ToString(Formatting.None), new CookieContainer(), 10000);
                if (string.IsNullOrEmpty(responseData2) == true)
                {
                    throw new Exception("请求小好服务端出错!");
                }

                JObject jData2 = (JObject)responseData2.ToJObject();
                // XiaoHSCardByKosList.BeginUpdate stands nowhere: swtItem2.XiaoHSCardByKosList.BeginUpdate();
                for (int i = 0; i < jData2["data"].Count(); i++)
                {
                    if (jData2["data"][i]["result"].ToString() == "1")
                    {
                        JObject ItemData2 = (JObject)jData2["data"][i]["data"].ToString().ToJObject();
                        try
                        {
                            JToken[] names2 = ItemData2["message"].ToArray();
                            var bool_result2 = names2.Length != 0;
                            if (bool_result2 == true)
                            {
                                for (int i1 = 0; i1 < names2.Length; i1++)
                                {
                                    JObject Codes2 = (JObject)names2[i1];
                                    ModXiaoHSCardByKosItem item2 = new ModXiaoHSCardByKosItem();
                                    item2.Author = siteid;
                                    item2.Code_Remarks = jData2["data"][i]["product_kind"].ToString();
                                    item2.SN = Codes2["sn"].ToString();
                                    item2.Buys_ID = Codes2["buys_id"].ToString();
                                    item2.Codestype = Codes2["codestype"].ToString();
                                    item2.Codeid = Codes2["codeid"].ToString();
                                    item2.Codes = Codes2["codes"].ToString();
                                    // This is the same list getXiaoHSCardByKos fills, so calls of
                                    // either method add to one shared collection.
                                    swtItem2.XiaoHSCardByKosList.Add(item2);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "获取小好扣扣卡券失败!");
                        }

                    }

                }
                // True when the reply was read to the end, however many codes were found,
                // including zero.
                return true;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "getKosTBCardByKos");
                // False after a logged failure; earlier appends to XiaoHSCardByKosList are kept.
                return false;
            }
        }

    }
}
