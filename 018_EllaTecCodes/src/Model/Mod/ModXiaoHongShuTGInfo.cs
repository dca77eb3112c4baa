/*
 * Pulls labelled fields out of a notification text into an ad account, plan and creative record,
 * and defines a card item that can project its card fields into a JSON object.
 * DealACT_PELDETRASystemMsg splits the text on full-width semicolons and matches each segment
 * against fixed labels ending in a full-width colon. It can be called several times on the same
 * instance. The six account, plan and creative fields keep their first non-empty value, while the
 * contact and WeChat fields take the latest one. The card list type adds nothing to its pool base.
 */
using System;
using Newtonsoft.Json;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Holds the values parsed from one or more notification texts; every property starts null
    /// until a matching labelled segment sets it.
    /// </summary>
    public class ModXiaoHongShuTGInfo
    {
        public string AduserId { get; set; }

        public string AduserName { get; set; }

        public string PlanId { get; set; }

        public string PlanName { get; set; }

        public string IdeaId { get; set; }

        public string IdeaName { get; set; }

        public string LeaveContact { get; set; }

        public string WeChatNumber { get; set; }

        /// <summary>
        /// Parses the segments independently, so label order in the text does not matter. For
        /// example, "账户id：123；计划id：45" yields AduserId "123" and PlanId "45" when both were empty.
        /// Any exception ends parsing quietly and keeps the fields already set.
        /// </summary>
        public void DealACT_PELDETRASystemMsg(string text)
        {

            try
            {
                text = text.Replace("<![CDATA[", "");
                // Only the full-width '；' separates fields, so an ASCII ';' stays inside a value.
                string[] s = text.Split('；');
                foreach (var text1 in s)
                {
                    if (text1.Contains("账户id："))
                    {
                        // The empty check keeps the first account id found; a later segment or
                        // call cannot replace it.
                        if (AduserId.IsEmpty())
                        {
                            // Replace removes the label wherever it appears in the segment, so any
                            // text before the label stays in the value. For example, "x账户id：1"
                            // gives "x1".
                            string value = text1.Replace("账户id：", "").Trim();
                            // A label with nothing after it, such as "账户id： ", trims to empty and
                            // leaves the field as it was.
                            if (value.IsNotEmpty())
                            {
                                AduserId = value;
                            }
                        }
                    }
                    if (text1.Contains("账户名称："))
                    {
                        if (AduserName.IsEmpty())
                        {
                            string value = text1.Replace("账户名称：", "").Trim();
                            if (value.IsNotEmpty())
                            {
                                AduserName = value;
                            }
                        }
                    }

                    if (text1.Contains("计划id："))
                    {
                        if (PlanId.IsEmpty())
                        {
                            string value = text1.Replace("计划id：", "").Trim();
                            if (value.IsNotEmpty())
                            {
                                PlanId = value;
                            }
                        }
                    }
                    if (text1.Contains("计划名称："))
                    {
                        if (PlanName.IsEmpty())
                        {
                            string value = text1.Replace("计划名称：", "").Trim();
                            if (value.IsNotEmpty())
                            {
                                PlanName = value;
                            }
                        }
                    }

                    if (text1.Contains("创意ID："))
                    {
                        if (IdeaId.IsEmpty())
                        {
                            string value = text1.Replace("创意ID：", "").Trim();
                            if (value.IsNotEmpty())
                            {
                                IdeaId = value;
                            }
                        }
                    }
                    if (text1.Contains("创意名称："))
                    {
                        if (IdeaName.IsEmpty())
                        {
                            string value = text1.Replace("创意名称：", "").Trim();
                            if (value.IsNotEmpty())
                            {
                                IdeaName = value;
                            }
                        }
                    }

                    // There is no emptiness guard here, unlike the fields above, so each matching
                    // segment overwrites LeaveContact and the last non-empty one wins.
                    if (text1.Contains("留资通知："))
                    {
                        string value = text1.Replace("留资通知：", "").Trim();
                        if (value.IsNotEmpty())
                        {
                            LeaveContact = value;
                        }
                    }
                    // Like LeaveContact, WeChatNumber is overwritten by every later non-empty
                    // match.
                    if (text1.Contains("微信号："))
                    {
                        string value = text1.Replace("微信号：", "").Trim();
                        if (value.IsNotEmpty())
                        {
                            WeChatNumber = value;
                        }
                    }
                }

            }
            catch (Exception)
            {

            }
        }
    }

    /// <summary>
    /// Carries both the code fields filled by the DaoXiaoHS workers and the card fields that
    /// GetJson exports.
    /// </summary>
    public class ModXiaoHSCardByKosItem
    {
        // Filled by the Dal/DaoXiaoHS* workers from their reply (JSON key or value noted).
        /// <summary>站点ID（DaoXiaoHS.2）</summary>
        public string Author { get; set; }
        /// <summary>"product_kind"（DaoXiaoHS.2）</summary>
        public string Code_Remarks { get; set; }
        /// <summary>"sn"（DaoXiaoHS.2）</summary>
        public string SN { get; set; }
        /// <summary>"buys_id"（DaoXiaoHS.2）</summary>
        public string Buys_ID { get; set; }
        /// <summary>"codestype"（DaoXiaoHS.2）</summary>
        public string Codestype { get; set; }
        /// <summary>"codeid"（DaoXiaoHS.2）</summary>
        public string Codeid { get; set; }
        /// <summary>"codes"（DaoXiaoHS.2）</summary>
        public string Codes { get; set; }

        /// <summary>
        /// The card_id to image properties are the only ones GetJson writes out.
        /// </summary>
        public string card_id { get; set; }

        public string bisid { get; set; }

        public string userid { get; set; }

        public string card_type { get; set; }

        public string name { get; set; }

        public string title { get; set; }

        public string image { get; set; }

        /// <summary>
        /// Builds a new object with the seven card keys in a fixed order. Author, SN, Codes and the
        /// other code fields are left out. The keys are distinct, so Add never meets a duplicate.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject GetJson()
        {
            Newtonsoft.Json.Linq.JObject jObject = new Newtonsoft.Json.Linq.JObject();
            jObject.Add("card_id", card_id);
            jObject.Add("bisid", bisid);
            jObject.Add("userid", userid);
            jObject.Add("card_type", card_type);
            jObject.Add("name", name);
            jObject.Add("title", title);
            jObject.Add("image", image);
            return jObject;
        }
    }

    /// <summary>
    /// Declares no members of its own and only fixes the pool base to card items.
    /// </summary>
    public class ModXiaoHSCardByKosList : PoolListBase<ModXiaoHSCardByKosItem>
    {
    }
}
