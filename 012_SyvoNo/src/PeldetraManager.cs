/*
 * Sends a site's settings and lookup requests to remote .ashx handlers over HTTP and returns the
 * raw response text to the caller. Every public static method here uses the same steps: it builds
 * a new wwHttp and adds post keys for siteid, oname and kfversion from LRPara, plus paramdata
 * where the method takes it. It then formats a URL from a base address held in SystemPara and
 * calls GetUrl. If Http.Error is set after the first attempt, the request is sent once more, and a
 * second error gives an empty string. No state is kept between calls, so the methods can run in
 * any order, and each one reads the LRPara and SystemPara values at the moment it runs.
 */
using HistoryRecord.Common.Http;
using System;


namespace SyvoNo
{
    /// <summary>
    /// The class holds no fields. Callers get "" for blank paramData, for a second HTTP error, for
    /// any caught exception and for an empty body, and they cannot tell these cases apart from the
    /// return value alone.
    /// </summary>
    public class PeldetraManager
    {
       

        /// <summary>
        /// 获取信雅尔验证对接数据
        /// </summary>
        /// <returns></returns>
        public static string MisaToSecurityData_Get()
        {
            // Result stays "" until a request completes. Unlike the paramData methods below, this
            // one returns GetUrl's text as is when there is no error, with no empty or null
            // mapping afterwards.
            string Result = "";
            try
            {
                // Count records whether the one retry has been used: 0 before the first failure
                // and 1 after it, so at most two requests go out per call.
                int Count = 0;

                // The loop ends only through break. The continue is taken at most once, so the
                // loop cannot spin. Trace: the first pass errors, so Count becomes 1 and the loop
                // repeats. If the second pass succeeds, it breaks with the body. If the second
                // pass errors, Result is cleared and then it breaks.
                while (true)
                {
                    // A new wwHttp is built on each pass, so the retry sends a fresh request
                    // with the same post keys rather than reusing the failed handler.
                    wwHttp Http = new wwHttp();

                    // KeepAlive and PostMode are set on every pass because each pass starts from a
                    // newly built instance that has none of the previous pass's settings.
                    Http.KeepAlive = true;
                    Http.PostMode = 2;

                    // RESET is posted with an empty value. Only the first four methods in this
                    // class send this key; the five domain-table and site-check methods leave it
                    // out.
                    Http.AddPostKey("RESET", "");
                    Http.AddPostKey("siteid", LRPara.SITEID);
                    Http.AddPostKey("oname", LRPara.USERID);
                    Http.AddPostKey("kfversion", LRPara.KFVERISON);

                    // SystemPara.PeldetraSecuritySettings_URL is used as a prefix with no separator
                    // added, so it must end with a slash for the path to join correctly.
                    string sUrl = string.Format("{0}api/MisaToSecurityData.ashx?act=getdata", SystemPara.PeldetraSecuritySettings_URL);

                    // The text from GetUrl is stored even when the call fails. The continue then
                    // overwrites it on the next pass, or the branch below clears it, so a body
                    // from an errored call is never returned.
                    Result = Http.GetUrl(sUrl);
                   
                    // Only Http.Error triggers the retry. An exception thrown by GetUrl skips the
                    // retry and goes straight to the catch.
                    if (Http.Error)
                    {
                        if (Count == 0)
                        {
                            Count++;
                            continue;
                        }
                        // This is the second failure in a row: the failed call's text is dropped
                        // and the loop exits through the break below.
                        Result = "";
                    }
                    break;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one raised while reading LRPara or SystemPara, ends the
                // method with "" and a debug line. It is not rethrown to the caller.
                Result = "";
                MyDeBug.debug("PeldetraManager_MisaToSecurityData_Get:" + ex.Message.ToString());
            }
            return Result;
        }

        /// <summary>
        /// 保存信雅尔验证对接数据
        /// </summary>
        /// <param name="paramData"></param>
        /// <returns></returns>
        public static string MisaToSecurityData_Set(string paramData)
        {
            // Here the loop only fills sret and blCan. The choice of what to return is made after
            // the loop, so the request step and the result mapping can be changed separately.
            string Result = "";
            try
            {
                // blCan turns false only when paramData is null or empty. In that case no wwHttp
                // is built and no request is made.
                bool blCan = true;
                string sret = "";
                int Count = 0;

                while (true)
                {
                    // This test runs at the top of each pass, before any request. paramData never
                    // changes inside the loop, so on a retry pass it simply passes again.
                    if (string.IsNullOrEmpty(paramData))
                    {
                        blCan = false;
                        break;
                    }

                    wwHttp Http = new wwHttp();

                    Http.KeepAlive = true;
                    Http.PostMode = 2;

                    Http.AddPostKey("RESET", "");
                    Http.AddPostKey("siteid", LRPara.SITEID);
                    // paramData is posted under the paramdata key exactly as the caller passed it.
                    // Apart from the empty test above, this method does not inspect or alter it.
                    Http.AddPostKey("paramdata", paramData);
                    Http.AddPostKey("oname", LRPara.USERID);
                    Http.AddPostKey("kfversion", LRPara.KFVERISON);

                    // This uses the same handler as MisaToSecurityData_Get; only act=setdata and
                    // the extra paramdata key differ from that call.
                    string sUrl = string.Format("{0}api/MisaToSecurityData.ashx?act=setdata", SystemPara.PeldetraSecuritySettings_URL);

                    sret = Http.GetUrl(sUrl);
                    // The retry works as in MisaToSecurityData_Get: a first error reruns the loop
                    // once, and a second error sets sret to "".
                    if (Http.Error)
                    {
                        if (Count == 0)
                        {
                            Count++;
                            continue;
                        }
                        sret = "";
                    }
                    break;
                }

                // This branch maps every non-success to "": blank input, sret cleared after two
                // errors, or a null or empty body. Any other body is returned unchanged, so a null
                // from GetUrl reaches the caller as "".
                if (blCan)
                {
                    if (string.IsNullOrEmpty(sret))
                    {
                        Result = "";
                    }
                    else
                    {
                        Result = sret;
                    }
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception ex)
            {
                Result = "";
                MyDeBug.debug("PeldetraManager_MisaToSecurityData_Set:" + ex.Message.ToString());
            }
            return Result;
        }

        /// <summary>
        /// 保存百度陷阱拦截参数数据
        /// </summary>
        /// <param name="paramData"></param>
        /// <returns></returns>
        public static string Para_MisaToCommonConfigData(string paramData)
        {
            // The flow matches MisaToSecurityData_Set step for step; only the handler differs,
            // MisaToCommonConfigData.ashx with act=setdata.
            string Result = "";
            try
            {
                bool blCan = true;
                string sret = "";
                int Count = 0;

                while (true)
                {
                    // Blank paramData returns "" before any HTTP work, the same guard as in the
                    // other setdata methods.
                    if (string.IsNullOrEmpty(paramData))
                    {
                        blCan = false;
                        break;
                    }

                    wwHttp Http = new wwHttp();

                    Http.KeepAlive = true;
                    Http.PostMode = 2;

                    Http.AddPostKey("RESET", "");
                    Http.AddPostKey("siteid", LRPara.SITEID);
                    Http.AddPostKey("paramdata", paramData);
                    Http.AddPostKey("oname", LRPara.USERID);
                    Http.AddPostKey("kfversion", LRPara.KFVERISON);

                    string sUrl = string.Format("{0}api/MisaToCommonConfigData.ashx?act=setdata", SystemPara.PeldetraSecuritySettings_URL);

                    sret = Http.GetUrl(sUrl);
                    // A first error resends the same post keys once through continue; a second
                    // error clears sret so nothing partial is returned.
                    if (Http.Error)
                    {
                        if (Count == 0)
                        {
                            Count++;
                            continue;
                        }
                        sret = "";
                    }
                    break;
                }

                // The result is mapped as in MisaToSecurityData_Set: sret comes back only when it
                // is non-empty, and every other outcome becomes "".
                if (blCan)
                {
                    if (string.IsNullOrEmpty(sret))
                    {
                        Result = "";
                    }
                    else
                    {
                        Result = sret;
                    }
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception ex)
            {
                Result = "";
                MyDeBug.debug("PeldetraManager_MisaToSecurityData_Set:" + ex.Message.ToString());
            }
            return Result;
        }

        /// <summary>
        /// 保存腾讯验证对接数据
        /// </summary>
        /// <param name="paramData"></param>
        /// <returns></returns>
        public static string Para_TengXunCommonConfigData(string paramData)
        {
            // The post keys, empty-input guard, retry and result mapping match
            // MisaToSecurityData_Set; only the handler path and its base address differ.
            string Result = "";
            try
            {
                bool blCan = true;
                string sret = "";
                int Count = 0;

                while (true)
                {
                    if (string.IsNullOrEmpty(paramData))
                    {
                        blCan = false;
                        break;
                    }

                    wwHttp Http = new wwHttp();

                    Http.KeepAlive = true;
                    Http.PostMode = 2;

                    Http.AddPostKey("RESET", "");
                    Http.AddPostKey("siteid", LRPara.SITEID);
                    Http.AddPostKey("paramdata", paramData);
                    Http.AddPostKey("oname", LRPara.USERID);
                    Http.AddPostKey("kfversion", LRPara.KFVERISON);

                    // This is the only call here whose base address comes from
                    // SystemPara.TXSecuritySettings_URL. Every other call uses
                    // SystemPara.PeldetraSecuritySettings_URL.
                    string sUrl = string.Format("{0}api/TengXunCommonConfigData.ashx?act=setdata", SystemPara.TXSecuritySettings_URL);

                    sret = Http.GetUrl(sUrl);
                    // The retry is bounded by the same Count check as the other methods, so a
                    // failing handler costs at most two requests per call.
                    if (Http.Error)
                    {
                        if (Count == 0)
                        {
                            Count++;
                            continue;
                        }
                        sret = "";
                    }
                    break;
                }

                // A null or empty body from the handler is returned as "", the same value given
                // for a failed request.
                if (blCan)
                {
                    if (string.IsNullOrEmpty(sret))
                    {
                        Result = "";
                    }
                    else
                    {
                        Result = sret;
                    }
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception ex)
            {
                Result = "";
                MyDeBug.debug("PeldetraManager_MisaToSecurityData_Set:" + ex.Message.ToString());
            }
            return Result;
        }

        /// <summary>
        /// 脱机域名对照表获取
        /// </summary>
        /// <param name="paramData"></param>
        /// <returns></returns>
        public static string Para_OffLineDomainDZData(string paramData)
        {
            // This is the first of five methods that omit the RESET key. Each of them posts
            // siteid, oname, paramdata and kfversion in that order.
            string Result = "";
            try
            {
                bool blCan = true;
                string sret = "";
                int Count = 0;

                while (true)
                {
                    if (string.IsNullOrEmpty(paramData))
                    {
                        blCan = false;
                        break;
                    }

                    wwHttp Http = new wwHttp();

                    Http.KeepAlive = true;
                    Http.PostMode = 2;

                    Http.AddPostKey("siteid", LRPara.SITEID);
                    Http.AddPostKey("oname", LRPara.USERID);
                    Http.AddPostKey("paramdata", paramData);
                    Http.AddPostKey("kfversion", LRPara.KFVERISON);

                    // This path sits under CustomMade/CustomManage/ instead of api/, on the same
                    // base address. The act value is the only part that differs from the update,
                    // add and delete URLs below.
                    string sUrl = string.Format("{0}CustomMade/CustomManage/CustomizeRobotMsgDomainData.ashx?act=getdata", SystemPara.PeldetraSecuritySettings_URL);

                    sret = Http.GetUrl(sUrl);
                    // If both attempts set Http.Error, sret becomes "" and the caller gets "", the
                    // same as for blank paramData.
                    if (Http.Error)
                    {
                        if (Count == 0)
                        {
                            Count++;
                            continue;
                        }
                        sret = "";
                    }
                    break;
                }

                if (blCan)
                {
                    if (string.IsNullOrEmpty(sret))
                    {
                        Result = "";
                    }
                    else
                    {
                        Result = sret;
                    }
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception ex)
            {
                Result = "";
                MyDeBug.debug("PeldetraManager_Para_OffLineDomainDZData:" + ex.Message.ToString());
            }
            return Result;
        }

        /// <summary>
        /// 脱机域名对照表更新
        /// </summary>
        /// <param name="paramData"></param>
        /// <returns></returns>
        public static string Para_ChangeOffLineDomainDZData(string paramData)
        {
            // This matches Para_OffLineDomainDZData except that the URL uses act=updatedata.
            string Result = "";
            try
            {
                bool blCan = true;
                string sret = "";
                int Count = 0;

                while (true)
                {
                    if (string.IsNullOrEmpty(paramData))
                    {
                        blCan = false;
                        break;
                    }

                    wwHttp Http = new wwHttp();

                    Http.KeepAlive = true;
                    Http.PostMode = 2;

                    Http.AddPostKey("siteid", LRPara.SITEID);
                    Http.AddPostKey("oname", LRPara.USERID);
                    Http.AddPostKey("paramdata", paramData);
                    Http.AddPostKey("kfversion", LRPara.KFVERISON);

                    // Only the act value separates this request from the read, add and delete
                    // calls; the post keys are identical.
                    string sUrl = string.Format("{0}CustomMade/CustomManage/CustomizeRobotMsgDomainData.ashx?act=updatedata", SystemPara.PeldetraSecuritySettings_URL);

                    sret = Http.GetUrl(sUrl);
                    // A first error posts the same paramdata a second time. Whether the update was
                    // already applied on the first attempt cannot be seen from here.
                    if (Http.Error)
                    {
                        if (Count == 0)
                        {
                            Count++;
                            continue;
                        }
                        sret = "";
                    }
                    break;
                }

                if (blCan)
                {
                    if (string.IsNullOrEmpty(sret))
                    {
                        Result = "";
                    }
                    else
                    {
                        Result = sret;
                    }
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception ex)
            {
                Result = "";
                MyDeBug.debug("PeldetraManager_Para_ChangeOffLineDomainDZData:" + ex.Message.ToString());
            }
            return Result;
        }

        /// <summary>
        /// 脱机域名对照表添加
        /// </summary>
        /// <param name="paramData"></param>
        /// <returns></returns>
        public static string Para_AddOffLineDomainDZData(string paramData)
        {
            // This matches the other domain-table methods except that the URL uses act=setdata.
            string Result = "";
            try
            {
                bool blCan = true;
                string sret = "";
                int Count = 0;

                while (true)
                {
                    if (string.IsNullOrEmpty(paramData))
                    {
                        blCan = false;
                        break;
                    }

                    wwHttp Http = new wwHttp();

                    Http.KeepAlive = true;
                    Http.PostMode = 2;

                    Http.AddPostKey("siteid", LRPara.SITEID);
                    Http.AddPostKey("oname", LRPara.USERID);
                    Http.AddPostKey("paramdata", paramData);
                    Http.AddPostKey("kfversion", LRPara.KFVERISON);

                    string sUrl = string.Format("{0}CustomMade/CustomManage/CustomizeRobotMsgDomainData.ashx?act=setdata", SystemPara.PeldetraSecuritySettings_URL);

                    sret = Http.GetUrl(sUrl);
                    // On a first error the same paramdata is posted once more, so a caller that
                    // retries on "" can cause up to four posts in total.
                    if (Http.Error)
                    {
                        if (Count == 0)
                        {
                            Count++;
                            continue;
                        }
                        sret = "";
                    }
                    break;
                }

                if (blCan)
                {
                    if (string.IsNullOrEmpty(sret))
                    {
                        Result = "";
                    }
                    else
                    {
                        Result = sret;
                    }
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception ex)
            {
                Result = "";
                MyDeBug.debug("PeldetraManager_Para_AddOffLineDomainDZData:" + ex.Message.ToString());
            }
            return Result;
        }

        /// <summary>
        /// 脱机域名对照表删除
        /// </summary>
        /// <param name="paramData"></param>
        /// <returns></returns>
        public static string Para_DeleteOffLineDomainDZData(string paramData)
        {
            // This matches the other domain-table methods except that the URL uses act=deldata.
            string Result = "";
            try
            {
                bool blCan = true;
                string sret = "";
                int Count = 0;

                while (true)
                {
                    if (string.IsNullOrEmpty(paramData))
                    {
                        blCan = false;
                        break;
                    }

                    wwHttp Http = new wwHttp();

                    Http.KeepAlive = true;
                    Http.PostMode = 2;

                    Http.AddPostKey("siteid", LRPara.SITEID);
                    Http.AddPostKey("oname", LRPara.USERID);
                    Http.AddPostKey("paramdata", paramData);
                    Http.AddPostKey("kfversion", LRPara.KFVERISON);

                    string sUrl = string.Format("{0}CustomMade/CustomManage/CustomizeRobotMsgDomainData.ashx?act=deldata", SystemPara.PeldetraSecuritySettings_URL);

                    sret = Http.GetUrl(sUrl);
                    // The retry is the same single extra attempt used throughout the class; a
                    // second error gives "".
                    if (Http.Error)
                    {
                        if (Count == 0)
                        {
                            Count++;
                            continue;
                        }
                        sret = "";
                    }
                    break;
                }

                // The result is mapped as in the other methods: a non-empty sret is returned as
                // is, and anything else becomes "".
                if (blCan)
                {
                    if (string.IsNullOrEmpty(sret))
                    {
                        Result = "";
                    }
                    else
                    {
                        Result = sret;
                    }
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception ex)
            {
                Result = "";
                MyDeBug.debug("PeldetraManager_Para_DeleteOffLineDomainDZData:" + ex.Message.ToString());
            }
            return Result;
        }

        /// <summary>
        /// 脱机域名对照表站点检进度
        /// </summary>
        /// <param name="paramData"></param>
        /// <returns></returns>
        public static string Para_GetSiteDZData(string paramData)
        {
            // This uses a different handler, CheckCustomizeRobotMsgAuthData.ashx with act=getdata.
            // Its post keys, empty-input guard and single retry match the domain-table methods.
            string Result = "";
            try
            {
                bool blCan = true;
                string sret = "";
                int Count = 0;

                while (true)
                {
                    if (string.IsNullOrEmpty(paramData))
                    {
                        blCan = false;
                        break;
                    }

                    wwHttp Http = new wwHttp();

                    Http.KeepAlive = true;
                    Http.PostMode = 2;

                    Http.AddPostKey("siteid", LRPara.SITEID);
                    Http.AddPostKey("oname", LRPara.USERID);
                    Http.AddPostKey("paramdata", paramData);
                    Http.AddPostKey("kfversion", LRPara.KFVERISON);

                    string sUrl = string.Format("{0}CustomMade/CustomManage/CheckCustomizeRobotMsgAuthData.ashx?act=getdata", SystemPara.PeldetraSecuritySettings_URL);

                    sret = Http.GetUrl(sUrl);
                    // If the first attempt reports an error, the loop repeats with a new wwHttp;
                    // if the second attempt also errors, sret is cleared.
                    if (Http.Error)
                    {
                        if (Count == 0)
                        {
                            Count++;
                            continue;
                        }
                        sret = "";
                    }
                    break;
                }

                // Blank input, two failed attempts and an empty or null body all lead to "" here;
                // only a non-empty body is passed through.
                if (blCan)
                {
                    if (string.IsNullOrEmpty(sret))
                    {
                        Result = "";
                    }
                    else
                    {
                        Result = sret;
                    }
                }
                else
                {
                    Result = "";
                }
            }
            catch (Exception ex)
            {
                // As in every method here, the exception is logged through MyDeBug.debug and
                // turned into "" instead of being thrown to the caller.
                Result = "";
                MyDeBug.debug("PeldetraManager_Para_AddOffLineDomainDZData:" + ex.Message.ToString());
            }
            return Result;
        }
    }
}
