/*
 * Posts text to the bot service's Qieci endpoint and reshapes the reply into word entries.
 * SegmentWord sends the request and unwraps the reply, returning an empty JObject on any failure;
 * GetSegmentWord reads that object's Data array and maps each element to a Value and Word pair,
 * based on its ErrorMsg.
 */
namespace ZalneZo.Common
{
    using ZalneZo.Common;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Runtime.CompilerServices;

    public class BaiduQieCi
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JArray GetSegmentWord(string text)
        {
            JObject obj2 = SegmentWord(text);
            JArray array2 = new JArray();
            // A result without Data, including the empty object from a failed call, runs the loop
            // zero times, so an empty array comes back.
            if (obj2.Property("Data") != null)
            {
                array2 = JArray.Parse(obj2["Data"].ToString());
            }
            JArray array3 = new JArray();
            for (int index = 0; index < array2.Count; index++)
            {
                JObject obj3 = new JObject();
                JObject obj4 = JObject.Parse(array2[index].ToString());
                if ((obj4["ErrorMsg"].ToString() == "UNREADABLE_1") || (obj4["ErrorMsg"].ToString() == "UNREADABLE_2"))
                {
                    obj3.Add("Value", "UNREADABLE_4");
                }
                else
                {
                    obj3.Add("Value", "UNREADABLE_5");
                }
                // Elements whose ErrorMsg equals a third marker are dropped, so the output can be
                // shorter than Data.
                if (obj4["ErrorMsg"].ToString() != "UNREADABLE_3")
                {
                    obj3.Add("Word", obj4["UNREADABLE_6"].ToString());
                    array3.Add(obj3);
                }
            }
            return array3;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JObject SegmentWord(string text)
        {
            JObject obj2 = new JObject();
            try
            {
                JObject item = new JObject();
                item.Add("qtype", PublicData.Instance.InitData.Siteid);
                item.Add("content", text);
                // Compact JSON such as {"qtype":<Siteid>,"content":"abc"} for the text "abc".
                string str = item.ToString(Formatting.None, new JsonConverter[0]);
                string str2 = HttpUtil.SendHttpPost(SystemPara.WTBotUrl + "Qieci", str, 30000);
                if (str2.Length != 0)
                {
                    JObject obj3 = JObject.Parse(str2);
                    obj2 = JObject.Parse(obj3["UNREADABLE_7"].ToString());
                }
            }
            catch (Exception exception)
            {
                // Errors are logged and swallowed; callers get the empty obj2 instead of an
                // exception.
                MyDebug.debug(exception);
            }
            return obj2;
        }
    }
}
