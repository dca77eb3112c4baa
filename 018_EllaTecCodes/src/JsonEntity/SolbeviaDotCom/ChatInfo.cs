/*
 * Holds one chat record's site, responsible person, chat, permanent and source identifiers, the
 * promotion channel, and lists of contact details: ID cards, mobile numbers, QQ numbers, WeChat
 * codes and emails.
 */
using System.Collections.Generic;

namespace EllaTec.Codes.JsonEntity.SolbeviaDotCom
{
    public class ChatInfo
    {
        // 站点ID，即客户编号
        public string site_id { get; set; }
        // 负责人
        public string responsible_person { get; set; }
        // 服务单名称
        public string chat_id { get; set; }
        // 唯一ID，来路ID
        public string permanent_id { get; set; }
        // 推广类型
        public string data_source { get; set; }
        // 推广位
        public string promotion_channel { get; set; }
        // 身份证
        public List<string> identity_cards { get; set; }
        // 手机号
        public List<string> mobiles { get; set; }
        // QQ号
        public List<string> qqs { get; set; }
        // 微信
        public List<string> wxCode { get; set; }
        // 邮箱
        public List<string> emails { get; set; }

        /// <summary>
        /// All string fields except data_source stay null here; only the five contact lists are
        /// created, empty.
        /// </summary>
        public ChatInfo()
        {
            // Every record built here carries this fixed source name unless a caller overwrites
            // it.
            data_source = "solbevia.com";
            identity_cards = new List<string>();
            mobiles = new List<string>();
            qqs = new List<string>();
            wxCode = new List<string>();
            emails = new List<string>();
        }
    }

}
