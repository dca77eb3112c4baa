/*
 * Exchanges visitor profile records with a remote archive service over HTTP POST. Both methods
 * build a JSON Data object from AsApplication.Config (UserID, SN, SiteID) and visitor fields,
 * prefix the local visitor ID with "kf_", pass the compact JSON through MyPoint.ArchiveEnString
 * with the action name, and post an envelope holding Action and Data to ArchivesHost +
 * "/Archives". The update treats ResultCode "200" as success, while the fetch requires ResultCode
 * 0 and passes the returned Data through MyPoint.ArchiveDeString with the site ID. Failures are
 * logged through ErrorLog and come back as false or an empty string rather than as exceptions.
 */
using ObviNo.Codes.Common;
using EllaTec.Codes;
using ObviNo.Codes.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Security.Cryptography;
using System.Web.UI.WebControls;
using System.Windows.Forms;
using System.Linq;
using System.Web;
using System.Runtime.InteropServices.ComTypes;
using Net.HtmlUI;
using System.Management;
using System.Data.Common;
using System.Data.SQLite;

namespace ObdaRa.Code
{
    /// <summary>
    /// 访客档案服务器端的功能，档案的获取、更新
    /// </summary>
    public class ArchiveServe
    {


        /// <summary>
        /// Returns true only when the response has a ResultCode whose string form is "200"; every
        /// other path returns false with errormsg set. visitorsItem keeps whatever deserialization
        /// produced, so the caller gets the parsed model even when the server update fails.
        /// </summary>
        public static bool UpdateVisitorArchives(string args, out string errormsg, out ModVisitorsItem visitorsItem)
        {
            bool flag = false;
            errormsg = "";
            visitorsItem = null;

            try
            {
                visitorsItem = JsonConvert.DeserializeObject<ModVisitorsItem>(args);
                // Input such as the JSON literal null deserializes to null, which is reported here
                // instead of failing later on a field access.
                if (visitorsItem == null)
                {
                    errormsg = "将json字符串解析成ModVisitorsItem模型时发生错误！";
                    return flag;
                }
                // 生成服务器端访客档案的参数
                JObject data = new JObject();
                // AppID and UserID are both filled from Config.UserID.
                data.Add("AppID", AsApplication.Config.UserID);
                data.Add("SN", AsApplication.Config.SN);
                data.Add("SiteID", AsApplication.Config.SiteID);
                // The same "kf_" prefix is applied in GetVisitorArchives, so both methods address
                // the same server-side record for a given local ID.
                data.Add("VisitorID", "kf_" + visitorsItem.ID);
                data.Add("VName", visitorsItem.Name);
                data.Add("AppType", visitorsItem.AppType);
                data.Add("Mobile", visitorsItem.Mobile);
                data.Add("WxCode", visitorsItem.WxCode);
                data.Add("GuishuOperator", visitorsItem.GuishuOperator);
                data.Add("Remark", visitorsItem.Remark);
                data.Add("QQ", visitorsItem.QQ);
                data.Add("Email", visitorsItem.Email);
                data.Add("Tags", visitorsItem.Tags);
                data.Add("Age", visitorsItem.Age);
                data.Add("Sex", visitorsItem.Sex);
                data.Add("Adress", visitorsItem.Adress);
                data.Add("UserID", AsApplication.Config.UserID);
                data.Add("VType", visitorsItem.VisitorType);
                string action = "UpdateVisitorArchives";
                JObject request = new JObject();
                request.Add("Action", action);
                // Only the Data payload goes through ArchiveEnString, with the action name as its
                // second argument; the Action field stays readable in the envelope.
                request.Add("Data", MyPoint.ArchiveEnString(data.ToString(Formatting.None), action));
                string url = AsApplication.Config.ArchivesHost + "/Archives";
                string res = HttpUtil.SendHttpPost(url, request.ToString(Formatting.None));
                if (string.IsNullOrEmpty(res))
                {
                    errormsg = "发送服务器端没有得到正确的回应";
                    return flag;
                }
                // A response that is not a JSON object makes Parse throw, which the catch below
                // turns into errormsg and a false result.
                JObject value = (JObject)JObject.Parse(res);
                // 返回的操作代号
                if (value != null && value.ContainsKey("ResultCode"))
                {
                    string resultcode = BelnoRix.ToObjectString(value["ResultCode"]);
                    if (resultcode == "200")
                    {
                        flag = true;
                    }
                    else
                    {
                        errormsg = "服务器端的回应不属于正确响应类型";
                        ErrorLog.AddLog(string.Concat(new string[]
                        {
                            "更新服务端访客档案失败，响应码错误：",
                            AsApplication.Config.SiteID,
                            ", ",
                            visitorsItem.ID,
                            ", ",
                            res
                        }));
                    }
                }
                else
                {
                    errormsg = "服务器端的回应不属于正确响应类型";
                    ErrorLog.AddLog(string.Concat(new string[]
                    {
                        "更新服务端访客档案失败，响应缺少ResultCode：",
                        AsApplication.Config.SiteID,
                        ", ",
                        visitorsItem.ID,
                        ", ",
                        res
                    }));
                }
            }
            catch (Exception ex)
            {
                errormsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "服务端访客档案");
            }
            return flag;
        }

        /// <summary>
        /// 获取服务器上的访客档案
        /// </summary>
        /// <param name="visitorid">本地的访客ID</param>
        /// <returns>本地访客ID对应的服务器端访客档案</returns>
        public static string GetVisitorArchives(string visitorid)
        {
            // Stays empty on every failure path, so callers cannot tell a failed request from an
            // empty archive by the return value alone.
            string result = "";
            string errormsg = "";
            int num = 0;

            try
            {
                string site_id;
                string res;
                // Retries only on an empty or null response, with at most four posts: num goes 0,
                // 1, 2, 3, and the check num > 2 stops the loop after the fourth empty reply.
                while (true)
                {
                    // Config values are read again on each attempt, and the site_id from the
                    // successful attempt is the one used for decoding below.
                    site_id = AsApplication.Config.SiteID;
                    string app_id = AsApplication.Config.UserID;
                    string sn = AsApplication.Config.SN;
                    // AppType is the fixed value 18 here, whereas the update sends
                    // visitorsItem.AppType.
                    int app_type = 18;
                    string action = "GetVisitorArchives";
                    JObject request = new JObject();
                    request.Add("Action", action);
                    // 生成服务器端访客档案的参数
                    JObject data = new JObject();
                    data.Add("AppID", app_id);
                    data.Add("SN", sn);
                    data.Add("SiteID", site_id);
                    data.Add("VisitorID", "kf_" + visitorid);
                    data.Add("AppType", app_type);
                    request.Add("Data", MyPoint.ArchiveEnString(data.ToString(Formatting.None), action));
                    string url = AsApplication.Config.ArchivesHost + "/Archives";
                    res = HttpUtil.SendHttpPost(url, request.ToString(Formatting.None));
                    if (!string.IsNullOrEmpty(res))
                    {
                        break;
                    }
                    if (num > 2)
                    {
                        errormsg = "发送服务器端没有得到正确的回应.";
                        return result;
                    }
                    num++;
                }
                JObject value = (JObject)JObject.Parse(res);
                // Success here means a ResultCode equal to 0 after BelnoRix.ToInt, unlike the
                // "200" check in UpdateVisitorArchives.
                if (value != null && value.ContainsKey("ResultCode") && BelnoRix.ToInt(value["ResultCode"]) == 0)
                {
                    // 接收服务器的访客档案
                    result = MyPoint.ArchiveDeString(BelnoRix.ToObjectString(value["Data"]), site_id);
                }
                else
                {
                    errormsg = "服务器端的回应数据没有ResultCode属性.";
                    ErrorLog.AddLog(string.Concat(new string[]
                    {
                        "获取服务端访客档案失败：",
                        site_id,
                        ", ",
                        visitorid,
                        ", ",
                        res
                    }));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from Parse or ArchiveDeString land here, and result is returned as it
                // stands; it is assigned only when decoding returns.
                errormsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "服务端访客档案");
            }
            return result;
        }
    }
}
