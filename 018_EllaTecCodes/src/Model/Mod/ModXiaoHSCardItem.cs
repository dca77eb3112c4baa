using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Record for one card row; all fields are strings and none is checked or required.
    /// </summary>
    public class ModXiaoHSCardItem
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
        /// 卡片类型
        /// </summary>
        public string card_type { get; set; }

        /// <summary>
        /// 卡片名称
        /// </summary>
        public string name { get; set; }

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
            // A new object per call, so callers never share or alter a cached result.
            JObject jo = new JObject();

            // Keys keep insertion order, and a null property is written as a JSON null rather than
            // left out.
            jo.Add("card_id", card_id);

            jo.Add("bisid", bisid);

            jo.Add("userid", userid);

            jo.Add("card_type", card_type);

            jo.Add("name", name);

            jo.Add("title", title);

            jo.Add("image", image);
            return jo;
        }
    }
}
