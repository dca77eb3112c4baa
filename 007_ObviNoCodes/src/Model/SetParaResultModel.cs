/*
 * Carries a result code, an error message and a payload, and GetJson renders them as a JObject. A
 * new instance starts as a failure, with code -1 and a JSON-parse error message, until the caller
 * overwrites those fields.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace ObviNo.Codes.Model
{
    public class SetParaResultModel
    {
        public int code { get; set; }

        public string errmsg { get; set; }

        public object data { get; set; }

        public SetParaResultModel()
        {
            code = -1;
            errmsg = "传入参数无法解析为JSON数据!";
            return;
        }

        public JObject GetJson()
        {
            JObject rst = new JObject();

            rst.Add("code", code);

            rst.Add("errmsg", errmsg);

            if (data == null)
            {
                rst.Add("data", "");
            }
            else
            {
                // The payload's text is parsed as an array when it starts with "[" and as an
                // object otherwise.
                if (data.ToString().StartsWith("["))
                {
                    rst.Add("data", JArray.Parse(data.ToString()));
                }
                else
                {
                    rst.Add("data", JObject.Parse(data.ToString()));
                }
            }

            return rst;

        }

    }
}
