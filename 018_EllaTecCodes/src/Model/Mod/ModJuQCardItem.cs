/*
 * A single card message with id, type and content, turned into a JSON object by GetJson.
 */
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    public class ModJuQCardItem
    {
        public string id { get; set; }
        public string msgtype { get; set; }
        public string content { get; set; }

        public JObject GetJson()
        {
            JObject json = new JObject();
            json.Add("id", id);
            json.Add("msgtype", msgtype);
            // The content goes out under the key "text", not "content".
            json.Add("text", content);
            return json;
        }
    }
}
