/*
 * Holds one record whose first five properties come from DaoXiaoHS worker replies. GetJson writes
 * only card_id, bisid, userid, title and image into a new JObject. siteid, wx_master, id, nickname
 * and wxini stay out.
 */
namespace EllaTec.Codes.Model.Mod
{
    using gccu99CTqi8xkKAlDLS;
    using Newtonsoft.Json.Linq;
    using System.Runtime.CompilerServices;

    public class ModXiaoHSLiuZiByKosItem
    {
        // Filled by the Dal/DaoXiaoHS* workers from their reply (JSON key or value noted).
        /// <summary>站点ID（DaoXiaoHS.3）</summary>
        public string siteid { get; set; }
        /// <summary>分组 "value2"（DaoXiaoHS.3）</summary>
        public string wx_master { get; set; }
        /// <summary>"id"（DaoXiaoHS.3）</summary>
        public string id { get; set; }
        /// <summary>"nickname"（DaoXiaoHS.3）</summary>
        public string nickname { get; set; }
        /// <summary>"wxini"（DaoXiaoHS.3）</summary>
        public string wxini { get; set; }

        public string card_id { get; set; }

        public string bisid { get; set; }

        public string userid { get; set; }

        public string title { get; set; }

        public string image { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetJson()
        {
            JObject json = new JObject();
            // The first key uses its own lookup argument. The next four use the same arguments as
            // the Jyk items' bisid through image keys. A key is written even when its property is
            // unset.
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(120906), (JToken) ((string) card_id));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(120924), (JToken) ((string) bisid));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5740), (JToken) ((string) userid));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(121002), (JToken) ((string) title));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(118106), (JToken) ((string) image));
            // Returns five entries, and each call builds a new object.
            return json;
        }
    }
}
