/*
 * Describes one WeChat pool entry, and GetJson copies its five properties into a new JObject.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObviNo.Codes.Pool
{
    public class PoolWeChatItem
    {
        public int Id { get; set; }

        public string AppId { get; set; }

        public string NickName { get; set; }

        public string HeadImg { get; set; }

        public string Service_Type_Info { get; set; }

        public JObject GetJson()
        {
            JObject rst = new JObject();

            // The keys are string literals and do not follow the property names, so renaming a
            // property leaves the emitted JSON keys unchanged.
            rst.Add("Id", (int)Id);
            rst.Add("AppId", (string)AppId);
            rst.Add("NickName", (string)NickName);
            rst.Add("HeadImg", (string)HeadImg);
            rst.Add("Service_Type_Info", (string)Service_Type_Info);

            return rst;
        }

    }
}
