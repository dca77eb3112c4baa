/*
 * Holds a flat set of account, campaign, unit, creative, customer, landing page, video, region and
 * callback values, each mapped to a snake_case JSON key for Newtonsoft serialization.
 * InitFromKind44 fills the properties from JSON text by checking for each key and copying its
 * value: numeric fields go through the ToInt extension and the rest through token text. A key
 * missing from the text leaves its property at whatever value it already held, so reusing an
 * instance can mix values from two inputs. Failures are logged through ErrorLog and not rethrown,
 * so callers cannot tell a failed parse from a sparse one.
 */
using System;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    public class ModKuaiShouTGInfo
    {
        /// <summary>
        /// These JsonProperty names are the same key strings InitFromKind44 looks up, so renaming
        /// one side without the other splits serialization from parsing for that field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("account_id")]
        public int AccountId { get; set; }

        [Newtonsoft.Json.JsonProperty("account_name")]
        public string AccountName { get; set; }

        [Newtonsoft.Json.JsonProperty("campaign_id")]
        public int CampaignId { get; set; }

        [Newtonsoft.Json.JsonProperty("campaign_name")]
        public string CampaignName { get; set; }

        [Newtonsoft.Json.JsonProperty("campaign_type")]
        public int CampaignType { get; set; }

        [Newtonsoft.Json.JsonProperty("unit_id")]
        public int UnitId { get; set; }

        [Newtonsoft.Json.JsonProperty("creative_id")]
        public int CreativeId { get; set; }

        [Newtonsoft.Json.JsonProperty("customer_name")]
        public string CustomerName { get; set; }

        [Newtonsoft.Json.JsonProperty("customer_head")]
        public string CustomerHead { get; set; }

        [Newtonsoft.Json.JsonProperty("page_from")]
        public int PageFrom { get; set; }

        [Newtonsoft.Json.JsonProperty("lp_page_id")]
        public int LpPageId { get; set; }

        [Newtonsoft.Json.JsonProperty("lp_page_url")]
        public string LpPageUrl { get; set; }

        [Newtonsoft.Json.JsonProperty("lp_page_name")]
        public string LpPageName { get; set; }

        [Newtonsoft.Json.JsonProperty("lp_page_title")]
        public string LpPageTitle { get; set; }

        [Newtonsoft.Json.JsonProperty("video_id")]
        public int VideoId { get; set; }

        [Newtonsoft.Json.JsonProperty("province")]
        public string Province { get; set; }

        [Newtonsoft.Json.JsonProperty("city")]
        public string City { get; set; }

        [Newtonsoft.Json.JsonProperty("callback")]
        public string Callback { get; set; }

        public void InitFromKind8(string text)
        {
        }

        public void InitFromKind44(string text)
        {

            try
            {

                // JObject.Parse throws if the text is malformed or is not a single JSON object,
                // for example an array; the catch below turns that into a log entry and leaves
                // every property unchanged.
                var jsonObj = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.Linq.JObject.Parse(text);

                // ContainsKey compares property names case-sensitively, so a key sent as
                // "Account_Id" is skipped rather than assigned. The checks run top to bottom, so
                // an exception partway through leaves the earlier properties set and the later
                // ones untouched.
                if (jsonObj.ContainsKey("account_id"))
                {
                    // ToInt is an extension from EllaTec.Codes.Common; what it does with nulls or
                    // non-numeric tokens is defined there, and any exception it throws ends
                    // parsing of the remaining fields.
                    AccountId = jsonObj["account_id"].ToInt();
                }

                if (jsonObj.ContainsKey("account_name"))
                {
                    // JToken.ToString returns a string value without its quotes and an empty
                    // string for a JSON null. For a nested object or array it returns indented
                    // JSON text, so such a value lands here as formatted JSON.
                    AccountName = jsonObj["account_name"].ToString();
                }

                if (jsonObj.ContainsKey("campaign_id"))
                {
                    CampaignId = jsonObj["campaign_id"].ToInt();
                }

                if (jsonObj.ContainsKey("campaign_name"))
                {
                    CampaignName = jsonObj["campaign_name"].ToString();
                }

                if (jsonObj.ContainsKey("campaign_type"))
                {
                    CampaignType = jsonObj["campaign_type"].ToInt();
                }
                if (jsonObj.ContainsKey("unit_id"))
                {
                    UnitId = jsonObj["unit_id"].ToInt();
                }
                if (jsonObj.ContainsKey("creative_id"))
                {
                    CreativeId = jsonObj["creative_id"].ToInt();
                }
                if (jsonObj.ContainsKey("customer_name"))
                {
                    CustomerName = jsonObj["customer_name"].ToString();
                }
                if (jsonObj.ContainsKey("customer_head"))
                {
                    CustomerHead = jsonObj["customer_head"].ToString();
                }
                if (jsonObj.ContainsKey("page_from"))
                {
                    PageFrom = jsonObj["page_from"].ToInt();
                }
                if (jsonObj.ContainsKey("lp_page_id"))
                {
                    LpPageId = jsonObj["lp_page_id"].ToInt();
                }
                if (jsonObj.ContainsKey("lp_page_url"))
                {
                    LpPageUrl = jsonObj["lp_page_url"].ToString();
                }
                if (jsonObj.ContainsKey("lp_page_name"))
                {
                    LpPageName = jsonObj["lp_page_name"].ToString();
                }
                if (jsonObj.ContainsKey("lp_page_title"))
                {
                    LpPageTitle = jsonObj["lp_page_title"].ToString();
                }
                if (jsonObj.ContainsKey("video_id"))
                {
                    VideoId = jsonObj["video_id"].ToInt();
                }
                if (jsonObj.ContainsKey("province"))
                {
                    Province = jsonObj["province"].ToString();
                }
                if (jsonObj.ContainsKey("city"))
                {
                    City = jsonObj["city"].ToString();
                }
                if (jsonObj.ContainsKey("callback"))
                {
                    // The callback value is stored as the raw token text, with no validation or
                    // decoding in this method.
                    Callback = jsonObj["callback"].ToString();
                }
            }
            catch (Exception ex)
            {
                // The exception is swallowed after logging, so the method returns normally even
                // when only some fields, or none, were updated.
                ErrorLog.AddErrorLog(ex, "解析JSON对象失败");
            }
        }
    }
}
