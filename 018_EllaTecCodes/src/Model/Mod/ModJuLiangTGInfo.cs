/*
 * Holds the advertiser and account identifiers of a promotion account, filled from a JSON object
 * text by InitFromKind44.
 */
using Newtonsoft.Json.Linq;
using System;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 聚量推广账户信息
    /// </summary>
    public class ModJuLiangTGInfo
    {
        public long AdvertiserId { get; set; }
        public string AdvertiserName { get; set; }
        public long UserId { get; set; }
        public long LocalAccountId { get; set; }

        public void InitFromKind44(string text)
        {
            try
            {
                // Each property is set only when its key is present, so absent keys leave earlier
                // values unchanged.
                JObject json = (JObject)JObject.Parse(text);
                if (json.ContainsKey("advertiser_id")) AdvertiserId = json["advertiser_id"].ToLong();
                if (json.ContainsKey("advertiser_name")) AdvertiserName = json["advertiser_name"].ToString();
                if (json.ContainsKey("user_id")) UserId = json["user_id"].ToLong();
                if (json.ContainsKey("local_account_id")) LocalAccountId = json["local_account_id"].ToLong();
            }
            catch (Exception ex)
            {
                // Any exception is logged and not rethrown, so the caller gets no signal, and
                // properties set before it keep their new values.
                ErrorLog.AddErrorLog(ex, "ModJuLiangTGInfo InitFromKind44");
            }
        }
    }
}
