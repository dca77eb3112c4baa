/*
 * Builds one outgoing reply record from a parsed JSON request and stores it through
 * DataAccessSqlite. Every method follows the same path: reject a null request or an empty id, copy
 * fixed request keys into a new Weibo_MsgInfo, insert it, then report whether the insert
 * succeeded. "free1" fills both the company and the sender, "closer" fills the receiver, and
 * "free3" and "free2" fill the customer-service id and name. The methods differ only in Msg_Type
 * and in where the text, data and full fields come from.
 */
using System;
using System.Text;
using ZenteTo.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ZenteTo.Common
{
    internal class InsertMessageData
    {
        /// <summary>
        /// 响应(回发)消息数据处理,文本消息
        /// </summary>
        public static bool InsertResponseMessageDataText(object reqObj, object MsgDBID, object msgText)
        {
            bool flag = false;
            // MsgDBID is cast to string, so it must be a string or null, and null takes the early
            // return. The id is used only in this guard and in the failure log; the stored record
            // gets its own key.
            if (reqObj == null || string.IsNullOrEmpty((string)MsgDBID))
            {
                return flag;
            }
            // reqObj must be a JObject, or the cast throws. Every field below is read by key from
            // this object.
            JObject reqJson = (JObject)reqObj;
            Weibo_MsgInfo item = new Weibo_MsgInfo();

            // A new 32-hex-digit key without hyphens is made on each call. Calling twice with the
            // same request therefore inserts two separate rows.
            item.ID = System.Guid.NewGuid().ToString("N");
            item.Company_UID = ConvertTo.ToObjectString(reqJson["free1"]);
            item.Msg_Follow = string.Empty;

            item.Msg_Type = "text";
            item.Msg_SubType = string.Empty;
            item.Msg_Description = string.Empty;
            item.Receiver_ID = ConvertTo.ToObjectString(reqJson["closer"]);
            item.Sender_ID = ConvertTo.ToObjectString(reqJson["free1"]);
            item.SWT_CS_ID = ConvertTo.ToObjectString(reqJson["free3"]);
            item.SWT_CS_Name = ConvertTo.ToObjectString(reqJson["free2"]);
            item.SWT_MsgType = "100002";
            // Created_at comes from the request's "createTime" string. Create_Time further down is
            // the local clock at insert time.
            item.Created_at = ConvertTo.ToDateTime(ConvertTo.ToObjectString(reqJson["createTime"]));
            // msgText is cast to string, so it must be a string or null. The text is HTML-encoded
            // first, and that encoded text is then copied into Msg_Data and URL-encoded. For
            // example, "a&b" is stored as "a&amp;b" and then as "a%26amp%3bb".
            item.Msg_Text = System.Web.HttpUtility.HtmlEncode((string)msgText);
            item.Msg_Data = item.Msg_Text;
            item.Msg_Data_UrlEncode = System.Web.HttpUtility.UrlEncode(item.Msg_Text, System.Text.Encoding.UTF8);
            item.Msg_Full = string.Empty;
            item.Send_State = "1";
            item.State = "1";
            item.Ticks = 0;
            item.Operate_Flag = "1";
            item.Create_Time = DateTime.Now;

            DataAccessSqlite dataAccess = new DataAccessSqlite();
            // The Add result counts as success only when it is above zero. Zero or a negative
            // value leaves flag false and goes to the log.
            int result = dataAccess.Add<Weibo_MsgInfo>(item, string.Empty);
            if (result > 0)
            {
                flag = true;
            }
            else
            {
                // The failed id is logged together with the whole record, serialized with
                // PublicData.JsonSetting1, so the rejected values can be inspected.
                Loger.ErrLog(string.Format("入库失败：msgid={0} msgtxt={1}", MsgDBID, Newtonsoft.Json.JsonConvert.SerializeObject(item, PublicData.JsonSetting1)), "");
            }
            return flag;
        }

        /// <summary>
        /// 响应(回发)消息数据处理,图片消息
        /// </summary>
        public static bool InsertResponseMessageDataImage(object reqObj, object MsgDBID)
        {
            bool flag = false;
            if (reqObj == null || string.IsNullOrEmpty((string)MsgDBID))
            {
                return flag;
            }
            JObject reqJson = (JObject)reqObj;
            Weibo_MsgInfo item = new Weibo_MsgInfo();

            item.ID = System.Guid.NewGuid().ToString("N");//消息内码
            item.Company_UID = ConvertTo.ToObjectString(reqJson["free1"]);
            item.Msg_Follow = string.Empty;

            item.Msg_Type = "image";
            item.Msg_SubType = string.Empty;
            item.Msg_Description = string.Empty;//不同的消息(类型)对应的内容信息摘要
            item.Receiver_ID = ConvertTo.ToObjectString(reqJson["closer"]);
            item.Sender_ID = ConvertTo.ToObjectString(reqJson["free1"]);
            item.SWT_CS_ID = ConvertTo.ToObjectString(reqJson["free3"]);
            item.SWT_CS_Name = ConvertTo.ToObjectString(reqJson["free2"]);
            item.SWT_MsgType = "100002";
            item.Created_at = ConvertTo.ToDateTime(ConvertTo.ToObjectString(reqJson["createTime"]));
            // The image value from "imageContent" is stored as given, with no HTML or URL
            // encoding. Msg_Text, Msg_Data and Msg_Data_UrlEncode all end up holding the same
            // string.
            item.Msg_Text = ConvertTo.ToObjectString(reqJson["imageContent"]);
            item.Msg_Data = item.Msg_Text;
            item.Msg_Data_UrlEncode = item.Msg_Text;

            item.Msg_Full = string.Empty;
            item.Send_State = "1";
            item.State = "1";
            item.Ticks = 0;
            item.Operate_Flag = "1";
            item.Create_Time = DateTime.Now;

            DataAccessSqlite dataAccess = new DataAccessSqlite();
            int result = dataAccess.Add<Weibo_MsgInfo>(item, string.Empty);
            if (result > 0)
            {
                flag = true;
            }
            else
            {
                Loger.ErrLog(string.Format("入库失败：msgid={0} msgtxt={1}", MsgDBID, Newtonsoft.Json.JsonConvert.SerializeObject(item, PublicData.JsonSetting1)), "");
            }
            return flag;
        }
        /// <summary>
        /// Works like the image method above. The only difference is that the image value is read
        /// from the request key "free4" instead of "imageContent".
        /// </summary>
        public static bool InsertResponseMessageDataImageUrl(object reqObj, object MsgDBID)
        {
            bool flag = false;
            if (reqObj == null || string.IsNullOrEmpty((string)MsgDBID))
            {
                return flag;
            }
            JObject reqJson = (JObject)reqObj;
            Weibo_MsgInfo item = new Weibo_MsgInfo();

            item.ID = System.Guid.NewGuid().ToString("N");
            item.Company_UID = ConvertTo.ToObjectString(reqJson["free1"]);
            item.Msg_Follow = string.Empty;

            item.Msg_Type = "image";
            item.Msg_SubType = string.Empty;
            item.Msg_Description = string.Empty;
            item.Receiver_ID = ConvertTo.ToObjectString(reqJson["closer"]);
            item.Sender_ID = ConvertTo.ToObjectString(reqJson["free1"]);
            item.SWT_CS_ID = ConvertTo.ToObjectString(reqJson["free3"]);
            item.SWT_CS_Name = ConvertTo.ToObjectString(reqJson["free2"]);
            item.SWT_MsgType = "100002";
            item.Created_at = ConvertTo.ToDateTime(ConvertTo.ToObjectString(reqJson["createTime"]));
            // "free4" is copied unencoded into all three text fields, as in the image method.
            item.Msg_Text = ConvertTo.ToObjectString(reqJson["free4"]);
            item.Msg_Data = item.Msg_Text;
            item.Msg_Data_UrlEncode = item.Msg_Text;

            item.Msg_Full = string.Empty;
            item.Send_State = "1";
            item.State = "1";
            item.Ticks = 0;
            item.Operate_Flag = "1";
            item.Create_Time = DateTime.Now;

            DataAccessSqlite dataAccess = new DataAccessSqlite();
            int result = dataAccess.Add<Weibo_MsgInfo>(item, string.Empty);
            if (result > 0)
            {
                flag = true;
            }
            else
            {
                Loger.ErrLog(string.Format("入库失败：msgid={0} msgtxt={1}", MsgDBID, Newtonsoft.Json.JsonConvert.SerializeObject(item, PublicData.JsonSetting1)), "");
            }
            return flag;
        }


        /// <summary>
        /// 响应(回发)消息数据处理,评价器评价消息
        /// </summary>
        public static bool InsertResponseMessageDataComment(object reqObj, object MsgDBID, object replyType)
        {
            bool flag = false;
            if (reqObj == null || string.IsNullOrEmpty((string)MsgDBID))
            {
                return flag;
            }
            // replyType must be a string or null, because it is cast to string here and at the
            // branch below. Only the exact string "1" selects the reply branch.
            if (string.IsNullOrEmpty((string)replyType))
            {
                replyType = string.Empty;
            }
            JObject reqJson = (JObject)reqObj;
            Weibo_MsgInfo item = new Weibo_MsgInfo();

            item.ID = System.Guid.NewGuid().ToString("N");
            item.Company_UID = ConvertTo.ToObjectString(reqJson["free1"]);
            item.Msg_Follow = string.Empty;

            item.Msg_Type = "comment";
            item.Msg_Description = string.Empty;

            item.Receiver_ID = ConvertTo.ToObjectString(reqJson["closer"]);
            item.Sender_ID = ConvertTo.ToObjectString(reqJson["free1"]);
            item.SWT_CS_ID = ConvertTo.ToObjectString(reqJson["free3"]);
            item.SWT_CS_Name = ConvertTo.ToObjectString(reqJson["free2"]);
            item.SWT_MsgType = "100002";
            item.Created_at = ConvertTo.ToDateTime(ConvertTo.ToObjectString(reqJson["createTime"]));


            // "content" must be a nested JSON object with a "text" key. That text is HTML-encoded,
            // so "a<b" is stored as "a&lt;b".
            item.Msg_Text = System.Web.HttpUtility.HtmlEncode(ConvertTo.ToObjectString(reqJson["content"]["text"]));
            // Msg_Data and Msg_Data_UrlEncode are taken as given from the request and are not
            // derived from the text above.
            item.Msg_Data = ConvertTo.ToObjectString(reqJson["msgData"]);
            item.Msg_Data_UrlEncode = ConvertTo.ToObjectString(reqJson["msgDataUrlEncode"]);

            // For example, replyType "1" gives Msg_SubType "1" and an empty Msg_Full. Any other
            // value, including "" or null, gives an empty subtype and copies "msgFull" from the
            // request.
            var result1 = (string)replyType == "1";
            if (result1)
            {
                item.Msg_SubType = "1";
                item.Msg_Full = string.Empty;
            }
            else
            {
                item.Msg_SubType = string.Empty;
                item.Msg_Full = ConvertTo.ToObjectString(reqJson["msgFull"]);
            }

            item.Send_State = "1";
            item.State = "1";
            item.Ticks = 0;
            item.Operate_Flag = "1";
            item.Create_Time = DateTime.Now;

            DataAccessSqlite dataAccess = new DataAccessSqlite();
            int result = dataAccess.Add<Weibo_MsgInfo>(item, string.Empty);
            if (result > 0)
            {
                flag = true;
            }
            else
            {
                Loger.ErrLog(string.Format("入库失败：msgid={0} msgtxt={1}", MsgDBID, Newtonsoft.Json.JsonConvert.SerializeObject(item, PublicData.JsonSetting1)), "");
            }
            return flag;
        }
        /// <summary>
        /// 响应(回发)消息数据处理,文章消息
        /// </summary>
        internal static object InsertResponseMessageDataArticle(object reqObj, object MsgDBID)
        {
            // The result is a bool boxed as object, so callers must unbox it. The early return
            // also yields a boxed false.
            bool flag = false;
            if (reqObj == null || string.IsNullOrEmpty((string)MsgDBID))
            {
                return flag;
            }
            JObject reqJson = (JObject)reqObj;
            // Here "content" holds JSON text, which is parsed into its own object, unlike the
            // comment method where it is already nested. For example, content "{\"title\":\"T\"}"
            // gives Msg_Text "T". Text that is not a JSON object makes JObject.Parse throw.
            JObject articlObj = JObject.Parse(ConvertTo.ToObjectString(reqJson["content"]));
            Weibo_MsgInfo item = new Weibo_MsgInfo();

            item.ID = System.Guid.NewGuid().ToString("N");
            item.Company_UID = ConvertTo.ToObjectString(reqJson["free1"]);
            item.Msg_Follow = string.Empty;

            item.Msg_Type = "article";
            item.Msg_SubType = string.Empty;
            item.Msg_Description = string.Empty;

            item.Receiver_ID = ConvertTo.ToObjectString(reqJson["closer"]);
            item.Sender_ID = ConvertTo.ToObjectString(reqJson["free1"]);
            item.SWT_CS_ID = ConvertTo.ToObjectString(reqJson["free3"]);
            item.SWT_CS_Name = ConvertTo.ToObjectString(reqJson["free2"]);
            item.SWT_MsgType = "100002";
            item.Created_at = ConvertTo.ToDateTime(ConvertTo.ToObjectString(reqJson["createTime"]));
            item.Msg_Text = ConvertTo.ToObjectString(articlObj["title"]);
            // articleJson and articleUrlEncode are read from the parsed article as given; nothing
            // here encodes them.
            item.Msg_Data = ConvertTo.ToObjectString(articlObj["articleJson"]);
            item.Msg_Data_UrlEncode = ConvertTo.ToObjectString(articlObj["articleUrlEncode"]);

            // Only the article method fills Msg_Full from the parsed content. The comment method
            // fills it from the request, and only when the reply type is not "1".
            item.Msg_Full = ConvertTo.ToObjectString(articlObj["articleFull"]);
            item.Send_State = "1";
            item.State = "1";
            item.Ticks = 0;
            item.Operate_Flag = "1";
            item.Create_Time = DateTime.Now;

            DataAccessSqlite dataAccess = new DataAccessSqlite();
            int result = dataAccess.Add<Weibo_MsgInfo>(item, string.Empty);
            if (result > 0)
            {
                flag = true;
            }
            else
            {
                Loger.ErrLog(string.Format("入库失败：msgid={0} msgtxt={1}", MsgDBID, Newtonsoft.Json.JsonConvert.SerializeObject(item, PublicData.JsonSetting1)), "");
            }
            // flag is true only when the insert reported at least one row.
            return flag;
        }
    }
}
