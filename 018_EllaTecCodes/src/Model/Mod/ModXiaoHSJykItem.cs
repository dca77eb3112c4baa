/*
 * Holds one record as string properties. The noted fields are filled from DaoXiaoHS worker
 * replies. GetJson writes only jyk_id through link_platform into a new JObject, leaving autoid
 * through jypzName out. Its key lookups use the same arguments in the same order as
 * ModXiaoHSJykByKosItem.GetJson.
 */
namespace EllaTec.Codes.Model.Mod
{
    using gccu99CTqi8xkKAlDLS;
    using Newtonsoft.Json.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Matches ModXiaoHSJykByKosItem except that Route, GID, OID, OName, Tel, WxId and State are
    /// absent.
    /// </summary>
    public class ModXiaoHSJykItem
    {
        // Filled by the Dal/DaoXiaoHS* workers from their reply (JSON key or value noted).
        /// <summary>"autoid"（DaoXiaoHS.5）</summary>
        public string autoid { get; set; }
        /// <summary>站点ID（DaoXiaoHS.5）</summary>
        public string sessionid { get; set; }
        /// <summary>"templateid"（DaoXiaoHS.5）</summary>
        public string templateid { get; set; }
        /// <summary>"created"（DaoXiaoHS.5）</summary>
        public string created { get; set; }
        /// <summary>"updated"（DaoXiaoHS.5）</summary>
        public string updated { get; set; }
        /// <summary>"jypz"（DaoXiaoHS.5）</summary>
        public string jypz { get; set; }
        /// <summary>"jypzName"（DaoXiaoHS.5）</summary>
        public string jypzName { get; set; }

        public string jyk_id { get; set; }

        public string bisid { get; set; }

        public string userid { get; set; }

        public string title { get; set; }

        public string image { get; set; }

        public string sub_title { get; set; }

        public string link_platform { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetJson()
        {
            // Each call returns a new object, so changing it does not touch this item.
            JObject json = new JObject();
            // A key is written for every property, set or not. JObject.Add throws on a repeated
            // key, so the seven lookup results must differ.
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(154448), (JToken) ((string) jyk_id));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(120924), (JToken) ((string) bisid));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5740), (JToken) ((string) userid));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(121002), (JToken) ((string) title));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(118106), (JToken) ((string) image));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(154464), (JToken) ((string) sub_title));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(154486), (JToken) ((string) link_platform));
            // Returns seven entries whose order follows the Add calls.
            return json;
        }
    }
}
