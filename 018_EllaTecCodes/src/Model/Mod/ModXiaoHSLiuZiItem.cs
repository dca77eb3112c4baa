using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Same shape as the card record but without card_type or name.
    /// </summary>
    public class ModXiaoHSLiuZiItem
    {
        /// <summary>
        /// 卡片ID
        /// </summary>
        public string card_id { get; set; }

        /// <summary>
        /// 商户ID
        /// </summary>
        public string bisid { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string userid { get; set; }

        /// <summary>
        /// 卡片标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 图片URL
        /// </summary>
        public string image { get; set; }

        /// <summary>
        /// 获取JSON格式数据
        /// </summary>
        public JObject GetJson()
        {
            // Built fresh on each call. JObject.Add throws on a repeated key, so each key appears
            // only once.
            JObject jo = new JObject();

            // A null field still yields its key with a JSON null value.
            jo.Add("card_id", card_id);

            jo.Add("bisid", bisid);

            jo.Add("userid", userid);

            jo.Add("title", title);

            jo.Add("image", image);
            return jo;
        }
    }
}
