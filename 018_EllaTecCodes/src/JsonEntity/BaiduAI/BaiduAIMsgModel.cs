/*
 * Serializable request model that groups site, cid, session and keyword strings with an ordered
 * list of chat message items; the constructor gives every member a non-null empty value.
 */
using System.Collections.Generic;

namespace EllaTec.Codes.JsonEntity.BaiduAI
{
    [System.Serializable]
    public class BaiduAIMsgModel
    {
        //站点ID
        public string siteid{ get; set; }
        public string cid { get; set; }
        //会话ID
        public string sessionid { get; set; }
        public string keyword { get; set; }
        public List<BaiduAIChatMsgItem> msglist { get; set; }
        public BaiduAIMsgModel()
        {
            siteid = string.Empty;
            cid = string.Empty;
            sessionid = string.Empty;
            keyword = string.Empty;
            // Starts as an empty list, so callers can append messages without a null check.
            msglist = new List<BaiduAIChatMsgItem>();
        }
    }
}
