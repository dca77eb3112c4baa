/*
 * Holds one visitor page-view record (current and entry URL and title, search term and engine URL,
 * notice text, visit time and a message code). It turns that record into a JSON object under fixed
 * key names and into a short referrer-to-URL text.
 */
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
    //[浏览信息]
    public partial class ModSwtTrackInfo
    {
        //[当前URL]
        public string PageUrl { get; set; }
        //[入口URL]
        public string PageReferrer { get; set; }
        //[当前标题]
        public string PageTitle { get; set; }
        //[入口标题]
        public string ReferTitle { get; set; }
        //[搜索词]
        public string Explain { get; set; }
        //[搜索引擎URL]
        public string SearchUrl { get; set; }
        //[通告标题]
        public string TrackText { get; set; }
        //[访问时间]
        public string TimeText { get; set; }
        //[消息编码]
        public long MsgTimestemp { get; set; }

        //[构造函数]
        public ModSwtTrackInfo()
        {
            // Starting every string at "" means GetJson and ToString see empty text, not null,
            // unless a caller later assigns null; MsgTimestemp stays 0.
            this.TrackText = this.TimeText = "";
            this.PageUrl = this.PageReferrer = this.PageTitle = this.ReferTitle = this.Explain = this.SearchUrl = "";
        }

        //[按格式获取JSON字符串]
        public JObject GetJson()
        {
            // Key names must match the receiving side exactly, including the mixed casing of
            // "reqtitle" and "repTime"; each key is added once, so JObject.Add never meets a
            // duplicate.
            JObject json = new JObject();
            json.Add("reqUrl", (JToken)this.PageUrl);
            json.Add("reqRefer", (JToken)this.PageReferrer);
            json.Add("reqtitle", (JToken)this.PageTitle);
            json.Add("reqreftitle", (JToken)this.ReferTitle);
            json.Add("reqsearch", (JToken)this.Explain);
            json.Add("reqsearchurl", (JToken)this.SearchUrl);
            json.Add("repTime", (JToken)this.TimeText);
            // The long is written as a JSON integer, not a string.
            json.Add("timestemp", (JToken)this.MsgTimestemp);
            return json;
        }

        //[执行输出字符串]
        public override string ToString()
        {
            // With referrer "a.com" and URL "b.com/x" this gives "a.com-->b.com/x"; an empty
            // referrer gives "-->b.com/x".
            return string.Format("{0}-->{1}", this.PageReferrer, this.PageUrl);
        }
    }
}
