// The weekly mass push ("车厘子模式" by weekday) that the dispatcher, Program and AsycDataBLL call is not in the
// repo: written from its callers. The week tasks live on the quick-app server; the list read last is kept here.
using System;
using System.Collections.Generic;
using IxreDor.Common;
using IxreDor.Model.Jsons.SetParameter;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxreDor.BusinessLogic
{
    /// <summary>One weekly task: its id, state ("0" on) and task info (JSON with "week", "0"-"6" comma-separated).</summary>
    public class CustomsWeekMassModel
    {
        public string id { get; set; }
        public string state { get; set; }
        public string taskinfo { get; set; }
    }

    public static class ClientVisitBLLWeek
    {
        static List<CustomsWeekMassModel> weekList = new List<CustomsWeekMassModel>();

        static string Url(string path) => PublicData.Instance.InitData.QuickApp_Server_URL + "CustomsMassForServer/" + path;

        /// <summary>Reads the site's weekly tasks from the server; false when the server cannot be read.</summary>
        public static bool AutoSycnAllVisitData()
        {
            try
            {
                JObject result = JObject.Parse(HttpUtil.SendHttpPostNew(Url("GetCustomsWeekMassList"), JsonConvert.SerializeObject(new { siteid = PublicData.Instance.InitData.WebSiteID })));
                if (!Convert.ToBoolean(result[JsonFieldName.Result])) return false;
                weekList = result[JsonFieldName.Data].ToObject<List<CustomsWeekMassModel>>() ?? new List<CustomsWeekMassModel>();
                return true;
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("ClientVisitBLLWeek.AutoSycnAllVisitData", ex);
                return false;
            }
        }

        /// <summary>Refreshes the weekly tasks after a sync of the visit details (count and where as ClientVisitBLL's sync takes them).</summary>
        public static void AutoSycnAllVisitDataDetail(float count, string where)
        {
            AutoSycnAllVisitData();
        }

        public static List<CustomsWeekMassModel> SearchCustomsMassInfo() => new List<CustomsWeekMassModel>(weekList);

        public static SetParaResultModel AddCustomsWeekMassSnys(string param) => Post("AddCustomsWeekMass", param);

        public static SetParaResultModel UpdateCustomsWeekMassSnys(string param) => Post("UpdateCustomsWeekMass", param);

        static SetParaResultModel Post(string path, string param)
        {
            try
            {
                JObject body = string.IsNullOrEmpty(param) ? new JObject() : JObject.Parse(param);
                body["siteid"] = PublicData.Instance.InitData.WebSiteID;
                return JsonConvert.DeserializeObject<SetParaResultModel>(HttpUtil.SendHttpPostNew(Url(path), body.ToString(Formatting.None)));
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("ClientVisitBLLWeek." + path, ex);
                return null;
            }
        }
    }
}
