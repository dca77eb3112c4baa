/*
 * Relays system parameter reads and writes between caller JSON strings and ServiceHelper, scoping
 * every request to SystemPara.Siteid. Each method calls the service inside a try block and always
 * returns a JSON object string with success and error fields, plus list for reads. Writes send a
 * one-item settings list holding a single key and value pair, and the publicity page method uses a
 * fixed key.
 */
using TalleRel.Common;
using TalleRel.Model.Jsons.SetCompanyInfo;
using TalleRel.Model.Jsons.SetParameter;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
namespace TalleRel.Dal
{
    /// <summary>
    /// 系统参数
    /// </summary>
    public class DaoPara
    {
        #region 保存系统参数
        /// <summary>
        /// 保存系统参数
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string SavePara(string para)
        {
            // Stays false unless the service call returns, so bad JSON or a failed call yields
            // success false with the exception message as error.
            bool success = false;
            string msg = "";
            JObject result = new JObject();
            try
            {
                JObject requestData = JObject.Parse(para);
                List<SetParameterInfoTypeAndValue> setParameterInfoTypeAndValues = new List<SetParameterInfoTypeAndValue>
                {
                    new SetParameterInfoTypeAndValue
                    {
                        // A missing "key" or "val" property gives a null token, so ToString throws
                        // and the catch reports the failure instead of sending a partial setting.
                        key=requestData["key"].ToString(),
                        value=requestData["val"].ToString()
                    }
                };
                SetParameterRquestModel setParameter = new SetParameterRquestModel
                {
                    siteid = SystemPara.Siteid,
                    settings = setParameterInfoTypeAndValues
                };
                SetParaResultModel resultModel = ServiceHelper.SetParameter(setParameter);
                success = resultModel.success;
                msg = resultModel.error;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }

            // Added after the try block so the reply carries both fields whether or not an
            // exception occurred.
            result.Add("success", success);
            result.Add("error", msg);
            string resultstr = result.ToString();

            return resultstr;
        }
        #endregion

        #region 获取系统参数
        /// <summary>
        /// 获取系统参数
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string GetPara(string para)
        {
            bool success = false;
            string msg = "";
            JObject result = new JObject();
            try
            {
                // The single name is wrapped in a one-element array to fit the service's array
                // parameter.
                string[] array = { para };
                JObject jsonObject = JObject.Parse(ServiceHelper.GetParameter(SystemPara.Siteid, array));
                // The service reply is JSON text; bool.Parse reads the token's text form
                // case-insensitively.
                success = bool.Parse(jsonObject["success"].ToString());
                msg = jsonObject["error"].ToString();
                // If parsing or reading fields above throws, "list" is never added, so callers
                // must accept a reply with only success and error.
                result.Add("list", jsonObject["list"]);
            }
            catch (Exception ex)
            {
                msg = ex.Message;
            }

            result.Add("success", success);
            result.Add("error", msg);
            string resultstr = result.ToString();

            return resultstr;
        }
        #endregion

        #region 企业宣传页
        /// <summary>
        /// 企业宣传页
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        public static string BisJoinPublicityPage(string para)
        {
            JObject result = new JObject();
            bool success = false;
            string msg = "";

            try
            {
                // para is stored verbatim as the value of the fixed key "publicitypageset", with
                // no parsing or checks here.
                List<SetParameterInfoTypeAndValue> setParameterInfoTypeAndValues = new List<SetParameterInfoTypeAndValue>();
                setParameterInfoTypeAndValues.Add(
                new SetParameterInfoTypeAndValue
                {
                    key = "publicitypageset",
                    value = para
                });
                SetParameterRquestModel setParameter = new SetParameterRquestModel
                {
                    siteid = SystemPara.Siteid,
                    settings = setParameterInfoTypeAndValues
                };
                SetParaResultModel resultModel = ServiceHelper.SetParameter(setParameter);
                success = resultModel.success;
                msg = resultModel.error;
            }
            catch (Exception ex)
            {
                // Unlike the other methods, the exception is only logged and error stays empty, so
                // the caller sees success false with no message.
                MyDebug.debug("设置是否进入企业宣传页", ex);
            }

            result.Add("success", success);
            result.Add("error", msg);
            return result.ToString();
        }
        #endregion
    }
}
