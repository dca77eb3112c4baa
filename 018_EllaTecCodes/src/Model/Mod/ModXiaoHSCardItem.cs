using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Record for one card row; all fields are strings and none is checked or required.
    /// </summary>
    public class ModXiaoHSCardItem
    {
        // Filled by the Dal/DaoXiaoHS* workers from their reply (JSON key or value noted).
        /// <summary>站点ID（DaoXiaoHS.2）</summary>
        public string Author { get; set; }
        /// <summary>"product_kind"（DaoXiaoHS.2）</summary>
        public string Code_Remarks { get; set; }
        /// <summary>"sn"（DaoXiaoHS.2）</summary>
        public string SN { get; set; }
        /// <summary>"buys_id"（DaoXiaoHS.2）</summary>
        public string Buys_ID { get; set; }
        /// <summary>"codestype"（DaoXiaoHS.2）</summary>
        public string Codestype { get; set; }
        /// <summary>"codeid"（DaoXiaoHS.2）</summary>
        public string Codeid { get; set; }
        /// <summary>"codes"（DaoXiaoHS.2）</summary>
        public string Codes { get; set; }
        /// <summary>站点ID（DaoXiaoHS）</summary>
        public string siteid { get; set; }
        /// <summary>"pagepath"（DaoXiaoHS）</summary>
        public string pagepath { get; set; }
        /// <summary>"linktype"（DaoXiaoHS）</summary>
        public string linktype { get; set; }
        /// <summary>"tousername"（DaoXiaoHS）</summary>
        public string tousername { get; set; }
        /// <summary>"effect_endby"（DaoXiaoHS）</summary>
        public string effect_endby { get; set; }
        /// <summary>"safe_duration"（DaoXiaoHS）</summary>
        public string safe_duration { get; set; }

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
