/*
 * Reads and writes site settings through ServiceHelper for SystemPara.Siteid, and returns each
 * outcome as a JSON string with "success" and "error" fields. SavePara and BisJoinPublicityPage
 * put one key/value pair in a SetParameterRquestModel and send it to ServiceHelper.SetParameter.
 * GetPara asks ServiceHelper.GetParameter for one named setting and passes its "list" on.
 */
using TalleRel.Common;
using TalleRel.Model.Jsons.SetCompanyInfo;
using TalleRel.Model.Jsons.SetParameter;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Web;

namespace TalleRel.Dal
{
    public class DaoPara
    {
        /// <summary>
        /// 设置公司参数
        /// </summary>
        /// <param name="para">参数JSON（key、val）</param>
        public static string SavePara(string para)
        {
            // Starts false, so an exception thrown before the service result is read reports
            // failure.
            bool success = false;
            string error = "";
            JObject result = new JObject();
            try
            {
                // The input must be a JSON object with "key" and "val". If either is missing,
                // ToString is called on null and the NullReferenceException is caught below,
                // giving {"success":false,"error":"Object reference..."}.
                JObject setPara = JObject.Parse(para);
                List<SetParameterInfoTypeAndValue> setParameters = new List<SetParameterInfoTypeAndValue>();
                setParameters.Add(new SetParameterInfoTypeAndValue()
                {
                    key = setPara["key"].ToString(),
                    value = setPara["val"].ToString()
                });

                SetParameterRquestModel jsonModel = new SetParameterRquestModel()
                {
                    siteid = SystemPara.Siteid,
                    settings = setParameters
                };

                SetParaResultModel result1 = ServiceHelper.SetParameter(jsonModel);
                success = result1.success;
                error = result1.error;
            }
            catch (Exception ex)
            {
                // The exception message is returned as the error text.
                error = ex.Message;
            }

            result.Add("success", success);
            result.Add("error", error);

            return result.ToString();
        }

        /// <summary>
        /// 获取公司参数
        /// </summary>
        /// <param name="para">参数名</param>
        public static string GetPara(string para)
        {
            bool success = false;
            string error = "";
            JObject result = new JObject();

            try
            {
                // A one-element array asks the service for only the named setting.
                string json = ServiceHelper.GetParameter(SystemPara.Siteid, new string[] { para });
                JObject jObject = (JObject)JObject.Parse(json);
                // A JSON boolean token's ToString gives "True" or "False", which bool.Parse
                // accepts regardless of case.
                success = bool.Parse(jObject["success"].ToString());
                error = jObject["error"].ToString();
                // "list" is added before success and error, so it comes first in the output. If an
                // earlier step throws, the output has no "list" key.
                result.Add("list", jObject["list"]);
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            result.Add("success", success);
            result.Add("error", error);
            return result.ToString();
        }

        /// <summary>
        /// 设置是否进入企业宣传页
        /// </summary>
        /// <param name="para">是否进入企业宣传页</param>
        public static string BisJoinPublicityPage(string para)
        {
            JObject errorJson = new JObject();
            bool success = false;
            string error = "";
            try
            {
                List<SetParameterInfoTypeAndValue> setParameters = new List<SetParameterInfoTypeAndValue>();
                // The key is fixed, and para is stored as the value without being parsed.
                setParameters.Add(new SetParameterInfoTypeAndValue()
                {
                    key = "publicitypageset",
                    value = para
                });

                SetParameterRquestModel jsonModel = new SetParameterRquestModel()
                {
                    siteid = SystemPara.Siteid,
                    settings = setParameters
                };

                SetParaResultModel result = ServiceHelper.SetParameter(jsonModel);
                success = result.success;
                error = result.error;
            }
            catch (Exception ex)
            {
                // The exception is only logged and error stays empty, so the caller gets success
                // false with an empty error.
                MyDebug.debug("设置是否进入企业宣传页", ex);
            }

            errorJson.Add("success", success);
            errorJson.Add("error", error);
            return errorJson.ToString();
        }
    }
}
