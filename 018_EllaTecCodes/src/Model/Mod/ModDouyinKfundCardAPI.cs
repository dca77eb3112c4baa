/*
 * Holds one card record as string and boolean properties and turns it into a Newtonsoft JObject
 * whose keys match the property names, while a PoolListBase list groups such records. GetJson
 * reads the property values at call time, so set them before calling it.
 */
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 抖音KFund卡片项定义
    /// </summary>
    public class ModDouyinKfundCardItem
    {
        public string card_id { get; set; }
        public string bisid { get; set; }
        public string openid { get; set; }
        public string components { get; set; }
        public string card_type { get; set; }
        public string title { get; set; }
        public string mediaurl { get; set; }
        public string media_id { get; set; }
        public string status { get; set; }
        public bool phoneno { get; set; }
        public bool name { get; set; }
        public bool city { get; set; }

        /// <summary>
        /// 获取卡片信息Json
        /// </summary>
        /// <returns></returns>
        public JObject GetJson()
        {
            // Keys go in declaration order, and each key is a distinct literal, since JObject.Add
            // throws if the name already exists.
            JObject oJson = new JObject();
            oJson.Add("card_id", card_id);
            oJson.Add("bisid", bisid);
            oJson.Add("openid", openid);
            // components is added as a plain string value and is not parsed into nested JSON.
            oJson.Add("components", components);
            oJson.Add("card_type", card_type);
            oJson.Add("title", title);
            oJson.Add("mediaurl", mediaurl);
            oJson.Add("media_id", media_id);
            oJson.Add("status", status);
            // These three bool properties come out as JSON true/false values, not strings.
            oJson.Add("phoneno", phoneno);
            oJson.Add("name", name);
            oJson.Add("city", city);

            return oJson;
        }
    }

    /// <summary>
    /// 抖音KFund卡片列表定义
    /// </summary>
    public class ModDouyinKfundCardList : PoolListBase<ModDouyinKfundCardItem>
    {
    }
}
