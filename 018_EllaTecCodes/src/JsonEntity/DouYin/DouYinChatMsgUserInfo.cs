/*
 * Describes a chat response: DouYinChatMsg pairs a success flag and error text with one
 * DouYinChatUserdoc and a list of DouYinChatMsgItem entries, while DouYinChatUserdoc keeps every
 * profile field as a string.
 */
using System;
using System.Collections.Generic;

namespace EllaTec.Codes.JsonEntity.DouYin {
    public class DouYinChatMsg {
        public Boolean success { get; set; }
        public String error { get; set; }
        public DouYinChatUserdoc userdoc { get; set; }
        public String cusdata { get; set; }
        /// <summary>
        /// Starts null unless assigned, so callers must check it before iterating.
        /// </summary>
        public List<DouYinChatMsgItem> msg { get; set; }
    }

    public class DouYinChatUserdoc {
        public string open_id { get; set; }
        public string dy_open_id { get; set; }
        public string nickname { get; set; }
        public string avatar { get; set; }
        public string gender { get; set; }
        /// <summary>
        /// Fields such as age, is_follow and ticks are strings, so any numeric or boolean use needs
        /// parsing first.
        /// </summary>
        public string age { get; set; }
        public string telephone { get; set; }
        public string wechat { get; set; }
        public string city { get; set; }
        public string leads_level { get; set; }
        public string tag_list { get; set; }
        public string is_follow { get; set; }
        public string s_remarkname { get; set; }
        public string s_mobile { get; set; }
        public string s_wechat { get; set; }
        public string s_customer { get; set; }
        public string s_tags { get; set; }
        public string s_remark { get; set; }
        public string ticks { get; set; }
    }
}
