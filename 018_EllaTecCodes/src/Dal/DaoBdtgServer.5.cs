/*
 * Fetches data from a remote service through the wwHttp client and returns it as a JArray, with
 * any failure reported through errMsg. Both methods put their JSON parameters in a request header,
 * attempt each request at most twice, and then unwrap a response envelope whose payload is nested
 * JSON strings: Result, then retInfo, then resp. GetBaiduNMData pages through results by raising
 * pageno until the response's counts say to stop, and handles items differently for each datatype.
 * GetBaiduNMItemListTypeData makes one unpaged request to a category endpoint and returns its
 * htmlList array as is.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Web;

using Newtonsoft.Json.Linq;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;

using HistoryRecord.Common.Http;
namespace EllaTec.Codes.Dal
{
    public partial class DaoBdtgServer
    {

        /// <summary>
        /// [30010077]百度闹猫-行业类目
        /// </summary>
        /// <param name="swtItem"></param>
        /// <param name="querytype">查询类型 1: 含产品数据 2: 不含产品数据，默认为1，</param>
        /// <param name="datatype">查询数据类型  1 百科  2 知道 3 内容分类，默认为2 </param>
        /// <param name="authkey">需要对向动态authkey字段赋值</param>
        /// <param name="pageno">知道已传入的页数，首次请求值为0，从0开始分页</param>
        /// <param name="itemTypeID">宝贝类目id（datatype=3时传空）</param>
        /// <param name="errMsg">错误消息</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JArray GetBaiduNMData(ModSwtPoolSyncItem swtItem, int querytype, int datatype, string authkey, int pageno, string itemTypeID, out string errMsg)
        {
            // Items from every fetched page are collected here. The early returns below also hand
            // back this array, so a caller can receive items from earlier pages together with a
            // non-empty errMsg.
            JArray result = new JArray();

            errMsg = "";
            
            try
            {
                //否则
                if (querytype != 1 && querytype != 2)
                {
                    // An out-of-range querytype falls back to 1 instead of failing. An invalid
                    // datatype, by contrast, stops the call below.
                    querytype = 1;
                }

                if (datatype != 1 && datatype != 2 && datatype != 3)
                {
                    // Only datatype 1, 2 or 3 is accepted. Anything else returns the empty array
                    // before any request is sent.
                    errMsg = "类型异常";
                    return result;
                }

                if (string.IsNullOrEmpty(authkey))
                {
                    // An empty authkey stops the call here, before the page loop starts.
                    errMsg = "authkey 不能为空";
                    return result;
                }

                // This loop runs once per page. The only way to fetch another page is one of the
                // continue statements inside the datatype branches, and each of those raises
                // pageno first. Every other path ends in a break or a return.
                while (true)
                {
                    // This flag is declared inside the page loop, so it resets for every page and
                    // each page gets its own single retry.
                    bool isFrist = false;

                    JObject jParam = new JObject();
                    jParam[BrileRel.RequestBdtgParamString.querytype] = querytype;
                    jParam[BrileRel.RequestBdtgParamString.datatype] = datatype;
                    jParam[BrileRel.RequestBdtgParamString.authkey] = authkey;
                    jParam[BrileRel.RequestBdtgParamString.pageno] = pageno;
                    // The testurl parameter carries the system debug flag, so debug and normal
                    // runs send different values.
                    jParam[BrileRel.RequestBdtgParamString.testurl] = Codes.Pool.SystemPara.IsDebug;
                    // itemTypeID is sent as an empty string when datatype is 2 and is passed
                    // through unchanged for datatypes 1 and 3.
                    jParam[BrileRel.RequestBdtgParamString.itemTypeID] = datatype == 2 ? "" : itemTypeID;

                    // The parameters are serialized without indentation, so the value placed in
                    // the header has no line breaks.
                    string jsonstr = jParam.ToString(Newtonsoft.Json.Formatting.None);
                    string resultstr;
                    // This retry loop makes at most two attempts. A transport error on the first
                    // attempt sets isFrist and loops again, a second error clears the response,
                    // and a success breaks out at once.
                    while (true)
                    {

                        //完成签名
                        wwHttp httpHandler = new wwHttp();

                        httpHandler.IsSwtData = true;
                        httpHandler.ReqMode = 2;
                        // The access-token header is sent empty. The caller is identified by the
                        // store code and nick headers taken from swtItem.
                        httpHandler.AddHeader("access-token", "");

                        httpHandler.AddHeader(EllaTec.Codes.Common.PeldetraManager.PeldetraStoreNick, swtItem.PELDETRAStoreCode);
                        httpHandler.AddHeader(EllaTec.Codes.Common.PeldetraManager.PeldetraNick, swtItem.SwtUserNick);

                        // JianLongToken stands nowhere: httpHandler.AddHeader(EllaTec.Codes.Common.PeldetraManager.PeldetraUniqueVender, Codes.Common.JianLongToken.GetUniqueVender());


                        httpHandler.AddHeader(EllaTec.Codes.Common.PeldetraManager.PeldetraPostDatas, jsonstr);

                        //验证网站
                        string checkDomain = EllaTec.Codes.Common.PeldetraManager.peldetraCheckAuthDomain + BrileRel.ApiZhuanNengShangInterface.api_bdtg;

                        // GetUrl reports failure through httpHandler.Error, which is checked
                        // immediately after this call.
                        resultstr = httpHandler.GetUrl(checkDomain);

                        //---------------------最新数据----------------------------------
                        if (httpHandler.Error)
                        {
                            if (isFrist == true)
                            {
                                // After a second consecutive error the response is emptied, so the
                                // emptiness check below ends all paging.
                                resultstr = string.Empty;
                                break;
                            }
                            //再一次
                            isFrist = true;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // When both attempts fail, the loop ends with errMsg still empty and result
                    // holding whatever earlier pages added.
                    if (BelnoRix.IsEmpty(resultstr))
                    {
                        break;
                    }


                    // The envelope holds a numeric Result and a retInfo string. retInfo is itself
                    // JSON, and its resp field is a third nested JSON string.
                    JObject jResultPage = resultstr.ToJObject();

                    // A body that does not parse, or has no Result field, skips all handling and
                    // reaches the outer break without setting an error message.
                    if (jResultPage != null && jResultPage.ContainsKey("Result"))
                    {
                        if ((int)jResultPage["Result"] == 0)
                        {
                            if (jResultPage.ContainsKey("retInfo") == true)
                            {
                                string countAes = (string)jResultPage["retInfo"];
                                if (countAes.IsEmpty())
                                {
                                    errMsg = "获取闹猫信息失败";
                                    return result;
                                }

                                JObject jretinfo = countAes.ToJObject();
                                // The inner code must be 0. A null retInfo object or a non-zero
                                // code ends the call with an error and returns the items collected
                                // so far.
                                if (jretinfo == null || (int)jretinfo["code"] != 0)
                                {
                                    errMsg = "获取闹猫信息异常";
                                    return result;
                                }


                                string respCount = (string)jretinfo[BrileRel.ResponseBdtgParamString.resp];
                                if (string.IsNullOrEmpty(respCount))
                                {
                                    errMsg = "闹猫资源为空";
                                    return result;
                                }

                                JObject jRespCount = respCount.ToJObject();
                                if (jRespCount == null)
                                {
                                    errMsg = "闹猫资源扩展异常";
                                    return result;
                                }

                                int totalnum = 0;
                                int dbcount = 0;
                                int allcount = 0;
                                // totalcount is read without a ContainsKey check, so if it is
                                // missing the int cast throws and the catch block handles it.
                                // dbcount and page_size default to 0 when absent.
                                totalnum = (int)jRespCount[BrileRel.ResponseBdtgParamString.totalcount];
                                if (jRespCount.ContainsKey(BrileRel.ResponseBdtgParamString.dbcount))
                                {
                                    dbcount = (int)jRespCount[BrileRel.ResponseBdtgParamString.dbcount];
                                }
                                if (jRespCount.ContainsKey(BrileRel.ResponseBdtgParamString.page_size))
                                {
                                    allcount = (int)jRespCount[BrileRel.ResponseBdtgParamString.page_size];
                                }

                                //百科
                                if (datatype == 1)
                                {
                                    if (jRespCount.ContainsKey(BrileRel.ResponseBdtgParamString.baikeList) && !string.IsNullOrEmpty((string)jRespCount[BrileRel.ResponseBdtgParamString.baikeList]))
                                    {
                                        JArray jBaike = ((string)jRespCount[BrileRel.ResponseBdtgParamString.baikeList]).ToJArray();
                                        if (jBaike != null && jBaike.Count > 0)
                                        {
                                            foreach (JObject objBaike in jBaike)
                                            {
                                                //格式化数据
                                                if (objBaike.ContainsKey(EntityString.SpuKeyPrice))
                                                {
                                                    // The price is divided as integers, so the remainder
                                                    // is dropped. For example, 1999 becomes 19.
                                                    objBaike[EntityString.SpuKeyPrice] = (int)objBaike[EntityString.SpuKeyPrice] /100;
                                                }
                                                //直接插入
                                                result.Add(objBaike);
                                            }
                                        }

                                    }
                                    // The next page is requested while totalcount times dbcount is
                                    // below page_size. For example, totalcount 2, dbcount 10 and
                                    // page_size 50 gives 20 < 50, so pageno becomes pageno+1. When
                                    // page_size is absent it is 0, the test fails, and paging
                                    // stops.
                                    if (totalnum * dbcount < allcount)
                                    {
                                        pageno = pageno + 1;
                                        continue;

                                    }

                                }
                                else if (datatype == 2)
                                {
                                    // Items from this list are appended unchanged, with no price
                                    // conversion.
                                    if (jRespCount.ContainsKey(BrileRel.ResponseBdtgParamString.zhidaoList))
                                    {
                                        if (jRespCount.ContainsKey(BrileRel.ResponseBdtgParamString.zhidaoList) && !string.IsNullOrEmpty((string)jRespCount[BrileRel.ResponseBdtgParamString.zhidaoList]))
                                        {
                                            JArray jZhidaoData = ((string)jRespCount[BrileRel.ResponseBdtgParamString.zhidaoList]).ToJArray();
                                            if (jZhidaoData != null && jZhidaoData.Count > 0)
                                            {
                                                foreach (JObject objZhidao in jZhidaoData)
                                                {
                                                    //直接插入
                                                    result.Add(objZhidao);
                                                }
                                            }
                                        }
                                    }

                                    // The paging test is the same as for datatype 1.
                                    if (totalnum * dbcount < allcount)
                                    {
                                        pageno = pageno + 1;
                                        continue;
                                    }

                                }
                                else if (datatype == 3)
                                {
                                    // The totallist string is parsed and assigned to result. Each
                                    // entry's htmlList field is another JSON string, which is
                                    // parsed in the loop below.
                                    result = ((string)jRespCount[BrileRel.ResponseBdtgParamString.totallist]).ToJArray(true);
                                    //直接解析html
                                    for (int i = 0; i < result.Count; i++)
                                    {
                                        //解析html里面的图片
                                        List<string> pics = new List<string>() { };
                                        JArray itemx = ((string)((JObject)result[i])[BrileRel.ResponseBdtgParamString.htmlList]).ToJArray(true);
                                        for (int x = 0; x < itemx.Count; x++)
                                        {
                                            string url = (string)((JObject)itemx[x])[BrileRel.ResponseBdtgParamString.bigImg];
                                            // Only bigImg values that are well-formed absolute
                                            // URIs are kept. Relative or malformed values are
                                            // skipped without an error.
                                            if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
                                            {
                                                pics.Add(url);
                                            }
                                        }
                                        ((JObject)result[i])["picUrls"] = (string)(pics.ToListString(","));
                                    }

                                    // The paging test is the same as in the other two branches.
                                    if (totalnum * dbcount < allcount)
                                    {
                                        pageno = pageno + 1;
                                        continue;
                                    }

                                }
                                // This point is reached when no paging condition was met, which
                                // means the last page has been handled.
                                break;

                            }
                            else
                            {
                                // When retInfo is missing, the message is set and control falls
                                // through to the outer break, with no retry.
                                errMsg = "闹猫资源未找到";
                            }
                        }
                        else
                        {
                            // Result codes 1 to 6 each set a specific message, and any other
                            // non-zero code sets the general failure message. None of these codes
                            // leads to a retry or to another page.
                            int resultcode = (int)jResultPage["Result"];
                            if (resultcode == 1)
                            {
                                errMsg = "token失效";
                            }
                            else if (resultcode == 2)
                            {
                                errMsg = "权限受限";
                            }
                            else if (resultcode == 3)
                            {
                                errMsg = "账号未使用所在商家公司资金，账号不可用,渠道授权过期";
                            }
                            else if (resultcode == 4)
                            {
                                errMsg = "请求超出限制";
                            }
                            else if (resultcode == 5)
                            {
                                errMsg = "服务器错误";
                            }
                            else if (resultcode == 6)
                            {
                                errMsg = "服务器繁忙";
                            }
                            else
                            {
                                errMsg = "获取闹猫信息异常";
                            }
                        }
                    }
                    // Every path through the envelope checks that does not continue comes here, so
                    // the page loop never repeats without advancing pageno.
                    break;
                }


            }
            catch (Exception ex)
            {
                // Any exception stops all paging. This includes a cast of a missing or non-numeric
                // field, or a list entry that is not a JSON object. The items added before the
                // exception are still returned.
                errMsg = "获取失败";
                // The exception is logged under a fixed code.
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "10000000000");
            }
            return result;
        }

        /// <summary>
        /// [30010077]获取行业类目
        /// </summary>
        /// <param name="swtItem"></param>
        /// <param name="datatype">查询数据类型  1 百科  2 知道 </param>
        /// <param name="authkey">需要对向动态authkey字段赋值</param>
        /// <param name="errMsg">错误消息</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JArray GetBaiduNMItemListTypeData(ModSwtPoolSyncItem swtItem, int datatype, string authkey, out string errMsg)
        {
            // This method makes a single request with no paging. Unlike GetBaiduNMData, it does
            // not validate datatype or check for an empty authkey.
            JArray result = new JArray();
            errMsg = "";

            try
            {
                // This flag allows one retry after a transport error, the same pattern as the
                // paged method.
                bool isFrist = false;

                JObject jParam = new JObject();
                jParam[BrileRel.RequestBdtgParamString.datatype] = datatype;
                jParam[BrileRel.RequestBdtgParamString.authkey] = authkey;
                // Only datatype, authkey and the debug testurl flag are sent. No page number or
                // itemTypeID is included.
                jParam[BrileRel.RequestBdtgParamString.testurl] = Codes.Pool.SystemPara.IsDebug;

                string jsonstr = jParam.ToString(Newtonsoft.Json.Formatting.None);
                string resultstr;
                while (true)
                {

                    //完成签名
                    wwHttp httpHandler = new wwHttp();
                    httpHandler.IsSwtData = true;
                    httpHandler.ReqMode = 2;
                    httpHandler.AddHeader("access-token", "");
                    httpHandler.AddHeader(EllaTec.Codes.Common.PeldetraManager.PeldetraStoreNick, swtItem.PELDETRAStoreCode);
                    httpHandler.AddHeader(EllaTec.Codes.Common.PeldetraManager.PeldetraNick, swtItem.SwtUserNick);
                    // JianLongToken stands nowhere: httpHandler.AddHeader(EllaTec.Codes.Common.PeldetraManager.PeldetraUniqueVender, Codes.Common.JianLongToken.GetUniqueVender());
                    httpHandler.AddHeader(EllaTec.Codes.Common.PeldetraManager.PeldetraPostDatas, jsonstr);


                    //验证网站
                    string checkDomain = EllaTec.Codes.Common.PeldetraManager.peldetraCheckAuthDomain + BrileRel.ApiZhuanNengShangInterface.api_swt_bd_nm_category;

                    // The request goes to the category endpoint, not the paged data endpoint.
                    resultstr = httpHandler.GetUrl(checkDomain);

                    //---------------------最新数据----------------------------------
                    if (httpHandler.Error)
                    {
                        if (isFrist == true)
                        {
                            // After a second error the response is emptied, and parsing continues
                            // with that empty string.
                            resultstr = string.Empty;
                            break;
                        }
                        //再一次
                        isFrist = true;
                    }
                    else
                    {
                        break;
                    }
                }

                // No null check follows the parse. An absent envelope or a missing Result value
                // throws on the int cast, and the catch block handles it.
                JObject jResultPage = resultstr.ToJObject(true);


                //0标识成功 1 token失效 2 权限受限 3 账号未使用所在商家公司资金，账号不可用（未渠道授权）4 请求超出限制 
                int resultcode = (int)jResultPage["Result"];
                // On success the response is unwrapped through the same nested retInfo and resp
                // strings as in GetBaiduNMData.
                if (resultcode == 0)
                {
                    JObject jretinfo = ((string)jResultPage["retInfo"]).ToJObject(true);
                    if ((int)jretinfo["code"] != 0)
                    {
                        errMsg = "获取行业类目异常";
                        // The raw response is written through Debug.WriteLine, which has an effect
                        // only in builds that define DEBUG.
                        System.Diagnostics.Debug.WriteLine("获取行业类目异常：" + resultstr);
                        return result;
                    }

                    // The resp field is parsed into an object. A result of null returns the empty
                    // array with an error message.
                    JObject jRespCount = ((string)jretinfo[BrileRel.ResponseBdtgParamString.resp]).ToJObject();
                    if (jRespCount == null)
                    {
                        errMsg = "行业类目资源扩展异常";
                        System.Diagnostics.Debug.WriteLine("行业类目资源扩展异常：" + resultstr);
                        return result;
                    }

                    // The htmlList array becomes the entire result, with no per-item processing
                    // such as the price or picture handling used in the paged method.
                    result = ((string)jRespCount[BrileRel.ResponseBdtgParamString.htmlList]).ToJArray(true);
                }
                else if(resultcode == 1)
                {
                    errMsg = "token失效";
                }
                else if (resultcode == 2)
                {
                    errMsg = "权限受限";
                }
                else if (resultcode == 3)
                {
                    errMsg = "账号未使用所在商家公司资金，账号不可用,渠道授权过期";
                }
                else if (resultcode == 4)
                {
                    errMsg = "请求超出限制";
                }
                else
                {
                    // Codes 5 and above, and negative codes, all end here. The paged method
                    // instead gives codes 5 and 6 their own messages.
                    System.Diagnostics.Debug.WriteLine("未知错误：" + resultstr);
                    errMsg = "未知错误";
                }

            }
            catch (Exception ex)
            {
                // Exceptions here set a different message from the one used by the paged method,
                // but are logged under the same fixed code.
                errMsg = "同步失败";
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "10000000000");
            }
            return result;
        }
    }
}
