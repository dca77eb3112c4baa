/*
 * Holds one record as string properties and turns part of it into JSON. The noted properties are
 * filled by the Dal/DaoXiaoHS workers from their replies. GetJson copies only the seven properties
 * jyk_id through link_platform into a new JObject. autoid through State never reach that output.
 */
namespace EllaTec.Codes.Model.Mod
{
    using gccu99CTqi8xkKAlDLS;
    using Newtonsoft.Json.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Has every property of ModXiaoHSJykItem, plus Route through State; GetJson ignores those
    /// extra six.
    /// </summary>
    public class ModXiaoHSJykByKosItem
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
        /// <summary>请求的站点ID（DaoXiaoHS.6）</summary>
        public string Route { get; set; }
        /// <summary>"siteid"（DaoXiaoHS.6）</summary>
        public string GID { get; set; }
        /// <summary>"jykid"（DaoXiaoHS.6）</summary>
        public string OID { get; set; }
        /// <summary>"name"（DaoXiaoHS.6）</summary>
        public string OName { get; set; }
        /// <summary>"tel"（DaoXiaoHS.6）</summary>
        public string Tel { get; set; }
        /// <summary>"wxid"（DaoXiaoHS.6）</summary>
        public string WxId { get; set; }
        /// <summary>"state"（DaoXiaoHS.6）</summary>
        public string State { get; set; }

        /// <summary>
        /// jyk_id through link_platform have no source note and are the only properties GetJson
        /// reads.
        /// </summary>
        public string jyk_id { get; set; }

        public string bisid { get; set; }

        public string userid { get; set; }

        public string title { get; set; }

        public string image { get; set; }

        public string sub_title { get; set; }

        public string link_platform { get; set; }

        /// <summary>
        /// NoInlining stops the JIT from inlining GetJson into its callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public JObject GetJson()
        {
            // A fresh JObject is built on each call, so later property changes do not reach an
            // object already returned.
            JObject json = new JObject();
            // Each key name comes from the lookup call with a fixed numeric argument. The value is
            // the property converted to a JToken, so the key is added even when the property was
            // never set. JObject.Add throws if a key is already present, which is why the seven
            // lookups must give distinct names.
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(154448), (JToken) ((string) jyk_id));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(120924), (JToken) ((string) bisid));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5740), (JToken) ((string) userid));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(121002), (JToken) ((string) title));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(118106), (JToken) ((string) image));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(154464), (JToken) ((string) sub_title));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(154486), (JToken) ((string) link_platform));
            // The returned object holds seven entries in the order added above, and the caller
            // owns it.
            return json;
        }
    }
}
