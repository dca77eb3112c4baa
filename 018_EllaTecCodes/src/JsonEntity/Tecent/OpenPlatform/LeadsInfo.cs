/*
 * Holds one lead record, which Newtonsoft.Json serializes and deserializes. The
 * JsonProperty-attributed properties map to snake_case JSON keys, and the remaining properties
 * keep their C# names as keys. The parameterless constructor gives six identifier strings empty
 * values, sets ID to zero and stamps both times with the local clock. The second constructor
 * copies the same identifiers from a ModChatItem and its two nested info objects, then sets ID and
 * the times the same way.
 */
using System;
using Newtonsoft.Json;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.JsonEntity.Tecent.OpenPlatform
{
    public class LeadsInfo
    {
        /// <summary>新增线索时提交的字段（DaoTencentAdvert.HttpAddLeads）</summary>
        public string GroupID { get; set; }
        /// <summary>
        /// These properties have no JsonProperty attribute, so their JSON keys are their exact C#
        /// names. Neither constructor sets them, so they stay null until assigned.
        /// </summary>
        public string UserID { get; set; }
        public string ChatId { get; set; }
        public string AccountId { get; set; }
        public string SelfTradeId { get; set; }
        public string Operation { get; set; }
        public string LeadsKeyId { get; set; }
        public string IsMultiInquiry { get; set; }
        public string LeadsTags { get; set; }
        public string VisitorIP { get; set; }
        public string VisitorLocation { get; set; }
        public string WinningQQ { get; set; }

        /// <summary>线索的快捷回复状态ID</summary>
        public int? ChatQuickId { get; set; }
        /// <summary>线索的快捷回复记录</summary>
        public string QuickLog { get; set; }

        /// <summary>
        /// Both constructors set this to 0.
        /// </summary>
        public long ID { get; set; }
        public string SWTID { get; set; }
        public string SWTVisitID { get; set; }
        public string SWTSessionID { get; set; }
        public string TecentVisitID { get; set; }
        public string TecentSessionID { get; set; }
        public string AduserID { get; set; }
        /// <summary>
        /// Both constructors set these times to local DateTime.Now, not UTC. A deserialized object
        /// keeps that value unless the JSON carries its own CreateTime or UpdateTime.
        /// </summary>
        public DateTime CreateTime { get; set; }
        public DateTime UpdateTime { get; set; }
        [JsonProperty("outer_leads_id")]
        public string OuterLeadsId { get; set; }
        [JsonProperty("leads_id")]

        public int? LeadsId { get; set; }
        [JsonProperty("leads_tel")]

        public string LeadsTel { get; set; }
        [JsonProperty("leads_qq")]

        public long? LeadsQQ { get; set; }
        [JsonProperty("leads_wechat")]

        public string LeadsWechat { get; set; }
        [JsonProperty("click_id")]

        public string ClickId { get; set; }
        [JsonProperty("leads_type")]

        public string LeadsType { get; set; }
        [JsonProperty("leads_user_id")]

        public string LeadsUserId { get; set; }
        [JsonProperty("leads_user_type")]

        public string LeadsUserType { get; set; }
        [JsonProperty("leads_user_wechat_appid")]

        public string LeadsUserWechatAppId { get; set; }
        [JsonProperty("leads_action_time")]

        public DateTime LeadsActionTime { get; set; }
        [JsonProperty("leads_name")]

        public string LeadsName { get; set; }
        [JsonProperty("leads_gender")]

        public string LeadsGender { get; set; }
        [JsonProperty("leads_email")]

        public string LeadsEmail { get; set; }
        [JsonProperty("leads_area")]

        public string LeadsArea { get; set; }
        [JsonProperty("bundle")]

        public string Bundle { get; set; }
        [JsonProperty("memo")]

        public string Memo { get; set; }
        [JsonProperty("leads_age")]

        public string LeadsAge { get; set; }
        [JsonProperty("leads_id_number")]

        public string LeadsIdNumber { get; set; }
        [JsonProperty("leads_nationality")]

        public string LeadsNationality { get; set; }
        [JsonProperty("leads_address")]

        public string LeadsAddress { get; set; }
        [JsonProperty("leads_company")]

        public string LeadsCompany { get; set; }
        [JsonProperty("leads_profession")]

        public string LeadsProfession { get; set; }
        [JsonProperty("leads_working_years")]

        public string LeadsWorkingYears { get; set; }
        [JsonProperty("leads_page_id")]

        public string LeadsPageId { get; set; }
        [JsonProperty("leads_page_name")]

        public string LeadsPageName { get; set; }
        [JsonProperty("leads_page_url")]

        public string LeadsPageUrl { get; set; }
        [JsonProperty("leads_convert_type")]

        public string LeadsConvertType { get; set; }
        [JsonProperty("leads_ineffect_reason")]

        public string LeadsIneffectReason { get; set; }
        [JsonProperty("outer_leads_convert_type")]

        public string OuterLeadsConvertType { get; set; }
        [JsonProperty("outer_leads_ineffect_reason")]

        public string OuterLeadsIneffectReason { get; set; }
        /// <summary>
        /// The tag fields are single strings, not lists.
        /// </summary>
        [JsonProperty("customized_tags")]
        public string CustomizedTags { get; set; }
        [JsonProperty("tag_group_name")]
        public string TagGroupName { get; set; }
        [JsonProperty("tag_name_list")]
        public string TagNameList { get; set; }
        public LeadsInfo()
        {
            // Starting these identifiers as empty strings makes them serialize as "" rather than
            // null. Other string properties still default to null.
            this.SWTID = string.Empty;
            this.SWTVisitID = string.Empty;
            this.SWTSessionID = string.Empty;
            this.TecentVisitID = string.Empty;
            this.TecentSessionID = string.Empty;
            this.AduserID = string.Empty;
            this.ID = 0L;
            this.CreateTime = DateTime.Now;
            this.UpdateTime = DateTime.Now;
        }
        public LeadsInfo(ModChatItem chatItem)
        {
            // This constructor dereferences chatItem, chatItem.SwtVisitorInfo and
            // chatItem.TencentTGInfo, so it throws NullReferenceException if any of them is null.
            SWTID = (string)chatItem.AppID;
            // The same visitor ID fills both OuterLeadsId and SWTVisitID. For example, visitor
            // "v1" gives OuterLeadsId = "v1" and SWTVisitID = "v1".
            OuterLeadsId = (string)chatItem.SwtVisitorInfo.VisitorID;
            SWTVisitID = (string)chatItem.SwtVisitorInfo.VisitorID;
            SWTSessionID = (string)chatItem.SessionID;
            TecentVisitID = (string)chatItem.TencentTGInfo.TencentZNZXSGUid;
            TecentSessionID = (string)chatItem.TencentTGInfo.TencentZNZXSGSid;
            AduserID = (string)chatItem.TencentTGInfo.TencentAduserid;
            // This constructor does not chain to the parameterless one, so it repeats the ID and
            // timestamp defaults here. Every other field stays at its type default.
            ID = 0L;
            CreateTime = DateTime.Now;
            UpdateTime = DateTime.Now;
        }
    }
}
