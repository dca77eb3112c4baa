/*
 * Holds one card record and builds a JObject from it in which content becomes a JSON array rather
 * than text; a PoolListBase list groups such records.
 */
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 抖音Q卡片项定义
    /// </summary>
    public class ModDouyinQCardItem
    {
        public string id { get; set; }
        public string bisid { get; set; }
        public string openid { get; set; }
        public string title { get; set; }
        public string content { get; set; }

        /// <summary>
        /// 获取卡片信息Json
        /// </summary>
        /// <returns></returns>
        public JObject GetJson()
        {
            JObject oJson = new JObject();
            oJson.Add("id", id);
            oJson.Add("bisid", bisid);
            oJson.Add("openid", openid);
            oJson.Add("title", title);
            // The stored string passes through the ToJArray extension so this key holds an array,
            // unlike the other keys.
            oJson.Add("content", content.ToJArray(false)); //需要JArray。

            return oJson;
        }
    }

    /// <summary>
    /// 抖音Q卡片列表定义
    /// </summary>
    public class ModDouyinQCardList : PoolListBase<ModDouyinQCardItem>
    {
    }
}
