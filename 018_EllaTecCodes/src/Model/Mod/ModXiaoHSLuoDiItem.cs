using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Page records use page_id and cover where card records use card_id and image.
    /// </summary>
    public class ModXiaoHSLuoDiItem
    {
        // Filled by the Dal/DaoXiaoHS* workers from their reply (JSON key or value noted).
        /// <summary>站点ID（DaoXiaoHS.4）</summary>
        public string siteid { get; set; }
        /// <summary>"expect"（DaoXiaoHS.4）</summary>
        public string issue { get; set; }
        /// <summary>"color_name"（DaoXiaoHS.4）</summary>
        public string cn { get; set; }
        /// <summary>"pea_id"（DaoXiaoHS.4）</summary>
        public string name { get; set; }
        /// <summary>"color_id"（DaoXiaoHS.4）</summary>
        public string ci { get; set; }
        /// <summary>"is_hit"（DaoXiaoHS.4）</summary>
        public string hit { get; set; }
        /// <summary>"pea_num"（DaoXiaoHS.4）</summary>
        public string num { get; set; }

        /// <summary>
        /// 页面ID
        /// </summary>
        public string page_id { get; set; }

        /// <summary>
        /// 商户ID
        /// </summary>
        public string bisid { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string userid { get; set; }

        /// <summary>
        /// 页面描述
        /// </summary>
        public string page_desc { get; set; }

        /// <summary>
        /// 页面URL
        /// </summary>
        public string page_url { get; set; }

        /// <summary>
        /// 页面标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 封面图片URL
        /// </summary>
        public string cover { get; set; }

        /// <summary>
        /// 获取JSON格式数据
        /// </summary>
        public JObject GetJson()
        {
            // Built fresh on each call. Key names match the property names, so any renamed
            // property must also be renamed here.
            JObject jo = new JObject();

            // Nulls become JSON nulls; keys come out in this order.
            jo.Add("page_id", page_id);

            jo.Add("bisid", bisid);

            jo.Add("userid", userid);

            jo.Add("page_desc", page_desc);

            jo.Add("page_url", page_url);

            jo.Add("title", title);

            jo.Add("cover", cover);
            return jo;
        }
    }
}
