/*
 * Fetches keyword data for the current site from a remote HTTP API and passes the result to the
 * page in the form's embedded browser by running a returnresult(...) script. Each method posts the
 * site id, reads OpResult, Records and Desc from the JSON reply, and turns a "nodata" description
 * into a fixed message. They differ in endpoint, in the reply fields they forward and in how an
 * exception reaches the page.
 */
using ZalneZo.Common;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Windows.Forms;

namespace ZalneZo
{
    internal partial class Keyword : JSObject
    {

        /// <summary>
        /// On success the page gets an object with OpResult, Desc, Records, Total and UpdateTime.
        /// If any step throws, it gets only a JSON string message instead, so returnresult receives
        /// either of two shapes.
        /// </summary>
        private void AsynGetAllIncludeKeyword(object param)
        {
            JObject resData = new JObject();
            bool OpResult = false;
            string Desc = "";
            JArray Records = new JArray();
            try
            {
                string Total = "0";
                string UpdateTime = "";
                string url = SystemPara.WTBotUrl + "/api/paraquery/webLrApi/getkeywordslist?";
                JObject req = new JObject();
                req.Add("siteid", PublicData.Instance.InitData.Siteid);
                var content = HttpUtil.SendHttpPost(url, req.ToString(Formatting.None), 30000);

                // An empty reply keeps the defaults: OpResult false, Total "0", empty Records and
                // UpdateTime.
                if (content.Length == 0)
                {
                    MyDebug.debug("获取关键词组返回为空");
                    Desc = "没获取到关键词组";
                }
                else
                {
                    JObject ret = JObject.Parse(content);

                    // A missing or non-boolean OpResult throws here and is handled by the catch
                    // block below.
                    if (bool.Parse(ret["OpResult"].ToString()))
                    {
                        Records = JArray.Parse(ret["Records"].ToString());
                        Total = ret["Total"].ToString();
                        UpdateTime = ret["UpdateTime"].ToString();
                        OpResult = true;
                    }
                    else
                    {
                        MyDebug.debug("获取关键词组失败：" + ret["Desc"].ToString());
                        // "nodata" separates a site with no keyword groups from other failures, so
                        // each gets its own message.
                        if (ret["Desc"].ToString() == "nodata")
                        {
                            Desc = "没有关键词组";
                        }
                        else
                        {
                            Desc = "没获取到关键词组";
                        }
                    }
                }

                // The object is built after both branches, so every field is present whatever the
                // outcome.
                resData.Add("OpResult", OpResult);
                resData.Add("Desc", Desc);
                resData.Add("Records", Records);
                resData.Add("Total", Total);
                resData.Add("UpdateTime", UpdateTime);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("").ExecuteJavaScript("returnresult(" + resData.ToString() + ");");
            }
            catch (Exception ex)
            {
                MyDebug.debug(ex);
                ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("").ExecuteJavaScript("returnresult(" + JsonConvert.SerializeObject("没获取到关键词组") + ");");
            }
        }

        /// <summary>
        /// Exceptions are only logged, and the page is still sent a complete object with OpResult
        /// false.
        /// </summary>
        private void ThreadAsynGetAllIncludeKeyword()
        {
            bool OpResult = false;
            string Desc = "";
            JArray records = new JArray();
            try
            {

                string inparam = ZalneZo.Common.BelnoRix.ToCamelCaseJsonString<b<string>>(new b<string>(PublicData.Instance.InitData.Siteid));
                var url = SystemPara.WTBotUrl + "/api/paraquery/webLrApi/GetKData";
                var content = HttpUtil.SendHttpPost(url, inparam, 30000);
                JObject callRes = BelnoRix.ToJObject(content, false);

                // A null callRes leaves OpResult false, Records empty and Desc empty.
                if (callRes != null)
                {
                    OpResult = callRes["OpResult"].ToObjectString().ToBool();
                    if (OpResult)
                    {
                        records = BelnoRix.ToJArray(callRes["Records"].ToObjectString(), true);
                    }
                    else
                    {
                        Desc = callRes["Desc"].ToObjectString();
                        if (Desc == "nodata")
                        {
                            Desc = "没有关键词组";
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                MyDebug.debug("GetKData接口异常", ex);
            }

            JObject ret = new JObject();
            ret.Add("OpResult", OpResult);
            ret.Add("Records", records);
            // Desc is empty after a successful call, after a null reply or after an exception, and
            // each of those cases gets the same fixed text. Only OpResult tells these outcomes
            // apart.
            ret.Add("Desc", BelnoRix.IsEmpty(Desc) ? "获取关键词成功" : Desc);
            ((HtmlUIForm)pForm).Chromium.Browser.GetFrame("").ExecuteJavaScript("returnresult(" + ret.ToString(Formatting.None) + ");");
        }

    }
}
