/*
 * Holds a name and URL pair and can turn it into a Json.NET object with the same two keys.
 */
using System;
using System.Web.UI;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// URL列表项
    /// </summary>
    [Serializable]
    public class ModSwtCannUrlItem
    {
        public string Name { get; set; }
        public string URL { get; set; }
        /// <summary>
        /// Each call builds a new JObject, so edits to the returned object do not change this item.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject GetJson()
        {
            Newtonsoft.Json.Linq.JObject rvalue = new Newtonsoft.Json.Linq.JObject();

            rvalue.Add("Name", this.Name);
            rvalue.Add("URL", this.URL);

            return rvalue;
        }

    }
}
