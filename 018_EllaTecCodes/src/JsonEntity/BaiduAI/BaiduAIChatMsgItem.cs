/*
 * Serializable chat message holding a role string and a content string, both starting empty rather
 * than null.
 */
using System;
using Newtonsoft.Json;

namespace EllaTec.Codes.JsonEntity.BaiduAI
{
    [Serializable]
    public class BaiduAIChatMsgItem
    {
        public string role { get; set; }
        public string content { get; set; }
        public BaiduAIChatMsgItem()
        {
            role = string.Empty;
            content = string.Empty;
        }
    }
}
