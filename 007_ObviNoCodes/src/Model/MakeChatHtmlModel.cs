/*
 * Holds one chat message and turns it into a JObject through GetJson, using the names of
 * Enum_Language members as keys. The message text is rewritten on the way out, and the numeric
 * MsgType is output as a lowercase name. The constructor sets NickName and MsgId to empty strings,
 * so those two keys carry a string even when never assigned.
 */
using ObviNo.Codes;
using ObviNo.Codes.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Web;

namespace ObviNo.Codes.Model
{
    public class MakeChatHtmlModel
    {
        /// <summary>
        /// Source
        /// </summary>
        public int Source { get; set; }

        /// <summary>
        /// Message
        /// </summary>
        public string Message { get; set; }  
        /// <summary>
        /// ServiceId
        /// </summary>
        public string ServiceUserName { get; set; }
        /// <summary>
        /// CreateTime
        /// </summary>
        public string CreateTime { get; set; }
        /// <summary>
        /// MsgType
        /// </summary>
        public int MsgType { get; set; }

        /// <summary>
        /// AppId
        /// </summary>
        public string AppId { get; set; }
        /// <summary>
        /// NickName
        /// </summary>
        public string NickName { get; set; }
        /// <summary>
        /// MsgId
        /// </summary>
        public string MsgId { get; set; }

        public JObject GetJson()
        {
            JObject rst = new JObject();

            rst.Add(Enum_Language.Message_WeChat_MsgId.ToString(), (string)MsgId);
            rst.Add(Enum_Language.Message_WeChat_NickName.ToString(), (string)NickName);
            rst.Add(Enum_Language.Message_WeChat_CreateTime.ToString(), (string)CreateTime);
            rst.Add(Enum_Language.Message_WeChat_ServiceUserName.ToString(), (string)ServiceUserName);
            // The text is URL-decoded first and only then searched, so each occurrence of
            // AsApplication.WechatServerUrlMoni is matched in its decoded form and replaced with
            // AsApplication.WechatServerUrl.
            rst.Add(Enum_Language.Message_WeChat_Message.ToString(), (string)HttpUtility.UrlDecode(Message).Replace(AsApplication.WechatServerUrlMoni, AsApplication.WechatServerUrl));
            rst.Add(Enum_Language.Message_WeChat_Source.ToString(), (int)Source);
            // The integer is cast to Enum_MsgType and the member name is lowercased; a value with
            // no matching member gives its digits instead, because enum ToString falls back to the
            // number.
            rst.Add(Enum_Language.Message_WeChat_MsgType.ToString(), ((Enum_MsgType)MsgType).ToString().ToLower());
            return rst;
        }


        public MakeChatHtmlModel()
        {
            NickName = "";
            MsgId = "";
        }

    }
}
