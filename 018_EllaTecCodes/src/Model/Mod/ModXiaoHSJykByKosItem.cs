namespace EllaTec.Codes.Model.Mod
{
    using gccu99CTqi8xkKAlDLS;
    using Newtonsoft.Json.Linq;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// One promotional card; every field is a string, and GetJson writes all seven of them in a
    /// fixed order.
    /// </summary>
    public class ModXiaoHSJykByKosItem
    {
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
            JObject json = new JObject();
            // Keys come from a numeric lookup, and the same number gives the same key in every
            // card type. JObject.Add throws if a key repeats, so each number must stay distinct
            // within this method.
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(154448), (JToken) ((string) jyk_id));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(120924), (JToken) ((string) bisid));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(5740), (JToken) ((string) userid));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(121002), (JToken) ((string) title));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(118106), (JToken) ((string) image));
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(154464), (JToken) ((string) sub_title));
            // A null property still adds its key, so the object always has seven entries.
            json.Add((string) eaxLJYCjIfsCXgCkn4Z.vws40V4hwNo(154486), (JToken) ((string) link_platform));
            return json;
        }
    }
}
