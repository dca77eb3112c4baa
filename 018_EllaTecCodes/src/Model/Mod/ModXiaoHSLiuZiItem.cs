using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Same shape as the card record but without card_type or name.
    /// </summary>
    public class ModXiaoHSLiuZiItem
    {
        // Filled by the Dal/DaoXiaoHS* workers from their reply (JSON key or value noted).
        /// <summary>站点ID（DaoXiaoHS.3）</summary>
        public string siteid { get; set; }
        /// <summary>分组 "value2"（DaoXiaoHS.3）</summary>
        public string php { get; set; }
        /// <summary>"id"（DaoXiaoHS.3）</summary>
        public string id { get; set; }
        /// <summary>"nickname"（DaoXiaoHS.3）</summary>
        public string nickname { get; set; }
        /// <summary>"wxini"（DaoXiaoHS.3）</summary>
        public string wxini { get; set; }
        /// <summary>"expect"（DaoXiaoHS.4）</summary>
        public string issue { get; set; }
        /// <summary>"Times"（DaoXiaoHS.4）</summary>
        public string bs { get; set; }
        /// <summary>"is_hit"（DaoXiaoHS.4）</summary>
        public string hit { get; set; }
        /// <summary>"target"（DaoXiaoHS.4）</summary>
        public string target { get; set; }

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
