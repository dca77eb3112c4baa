/*
 * Holds one card record as string and integer properties, and GetJson copies every property into a
 * new JSON object under a key spelled the same as the property.
 */
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod;

public class ModKwaiKfCardItem {
    public string id { get; set; }

    public string openid { get; set; }

    public string name { get; set; }

    public int type      { get; set; }
    public string guide_words      { get; set; }

    public string card_title { get; set; }
    public string rights_explain { get; set; }

    public int sms_verification_type { get; set; }

    public string button_words { get; set; }
    public string audit_status { get; set; }

    public JObject GetJson() {
        JObject json = new JObject();
        json.Add("id", id);
        json.Add("openid", openid);
        json.Add("name", name);
        json.Add("type", type);
        json.Add("guide_words", guide_words);
        json.Add("card_title", card_title);
        // Unlike the other keys, this one is parsed rather than copied, so rights_explain must
        // hold JSON array text; JArray.Parse throws otherwise, and GetJson then fails.
        json.Add("rights_explain", JArray.Parse(rights_explain));
        json.Add("sms_verification_type", sms_verification_type);

        json.Add("button_words", button_words);
        json.Add("audit_status", audit_status);
        return json;
    }
}
