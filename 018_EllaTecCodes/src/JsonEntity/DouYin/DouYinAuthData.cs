/*
 * Carries a user's profile fields and three integer counts as a plain settable record with no
 * logic of its own.
 */
using System;

namespace EllaTec.Codes.JsonEntity.DouYin {
    public class DouYinAuthData {
        public string openid { get; set; }
        public string bisid { get; set; }
        public string avatar { get; set; }
        public string nickname { get; set; }
        /// <summary>
        /// Non-nullable DateTime, so outtime and mark3 read as DateTime.MinValue when never
        /// assigned.
        /// </summary>
        public DateTime outtime { get; set; }
        public DateTime mark3 { get; set; }
        public int mark4 { get; set; }
        public string gender { get; set; }
        public string country { get; set; }
        public string province { get; set; }
        public string city { get; set; }
        public string eaccountrole { get; set; }
        public int chatcount { get; set; }
        public int talkcount { get; set; }
        public int videocount { get; set; }
    }
}
