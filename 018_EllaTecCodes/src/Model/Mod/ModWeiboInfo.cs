/*
 * Parses a JSON string from the Weibo server into properties describing a visitor, the receiving
 * account and the first chat message, and offers get methods that return fixed values or
 * MsgContent and ChatType. AnalyzeData is the entry point: it stores the parsed object in
 * jsonData, copies top-level fields, then calls helpers that each read the first element of the
 * "Messages" array through GetMessages, so jsonData must be assigned before any helper runs. Every
 * step catches its own exceptions, logs them and falls back to a default such as 0, -1, an empty
 * string or Text, so malformed input never escapes as an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    public class ModWeiboInfo
    {
        /// <summary>
        /// The Weibo message fields that the chat body reads (ModChatItem.8). This class keeps no message JSON, so the ids and the
        /// time read -1 (none), the vip/connection texts are empty, the text is MsgContent and "message_type" is ChatType.
        /// </summary>
        public long getweiboid() { return -1; }
        public long getCreatedAt() { return -1; }
        public long getId() { return -1; }
        public string getText() { return MsgContent ?? ""; }
        /// <summary>
        /// For any other key, including null, the token wraps an empty string, so callers always
        /// get a non-null JValue.
        /// </summary>
        public Newtonsoft.Json.Linq.JToken getJsonKey(string key) { return new Newtonsoft.Json.Linq.JValue(key == "message_type" ? (ChatType ?? "") : ""); }
        public string getconnection() { return ""; }
        public string getvipType() { return ""; }
        public string getvipLevel() { return ""; }
        public string getvipsigin() { return ""; }

        /// <summary>
        /// 发送微博的访客ID
        /// </summary>
        public string VisitorID { get; private set; }

        /// <summary>
        /// 接受微博的账户(Uid)
        /// </summary>
        public string WeiboMsgReceiverID { get; private set; }
        /// <summary>
        /// 接受微博的用户名(昵称）
        /// </summary>
        public string WeiboMsgReveiverName { get; private set; }
        /// <summary>
        /// 接收微博的用户名【公司简称】
        /// </summary>
        public string WeiboMsgReveiverNameWithSimpleName { get; private set; }

        /// <summary>
        /// 最后一次聊天的昵称
        /// </summary>
        public string LastOName { get; private set; }

        /// <summary>
        /// 客户备注名
        /// </summary>
        public string CName { get; private set; }

        /// <summary>
        /// 客户备注名 拼接了公司简称
        /// </summary>
        public string CNameWithCompanySimpleName { get; private set; }

        /// <summary>
        /// 管理员备注
        /// </summary>
        public string AdminNote { get; private set; }

        /// <summary>
        /// 访客类型(0：网页，1：公众平台，2：微信，3：WhatsApp，4：手机，5：Mac客户端，6：VK，7：LINE)，客户端类型增加时进行扩展，必输
        /// </summary>
        public int VisitorType { get; private set; }
        /// <summary>
        /// 总接入对话次数，必输
        /// </summary>
        public int VisiteCounts { get; private set; }

        /// <summary>
        ///0-普通消息；1-欢迎消息；99-扩展消息
        /// </summary>
        public int Kind { get; internal set; }

        /// <summary>
        /// 消息内容，[url]标签传的消息体TypeValue输出
        /// </summary>
        public string MsgContent { get; internal set; }

        /// <summary>
        /// 发送人
        /// </summary>
        public string SendOperator { get; internal set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public EnumMsgType MsgType { get; internal set; }

        /// <summary>
        /// 微博客户端服务目录
        /// </summary>
        public string WeiboServerUrl { get; private set; }

        /// <summary>
        /// 微博第一次开聊的消息类型题头
        /// </summary>
        public string WeiboFirstMsgType { get; private set; }

        /// <summary>
        /// 是否推送微博
        /// </summary>
        public bool IsPushAccount { get; private set; }

        /// <summary>
        /// 微博聊天类型
        /// </summary>
        public string ChatType { get; internal set; }

        /// <summary>
        /// 新浪昵称
        /// </summary>
        public string VisitorNickname { get; private set; }
        /// <summary>
        /// 订单备注中的主人备注字段
        /// </summary>
        public string VisitorBackupName { get; private set; }

        /// <summary>
        /// 访客微博粉丝数
        /// </summary>
        public int Followers_Count { get; set; }

        /// <summary>
        /// 访客关注数
        /// </summary>
        public int Friends_Count { get; set; }

        public int Statuses_Count { get; set; }

        public string Location { get; set; }

        /// <summary>
        /// 男:m,女:f
        /// </summary>
        public string Gender { get; set; }


        /// <summary>
        /// 是否已处理过微博名片
        /// </summary>
        public bool IsDealWBCSInfoFlag { get; set; }



        /// <summary>
        /// 解析微博服务器返回数据
        /// </summary>
        /// <param name="jsonStr"></param>
        /// <param name="msgContent"></param>
        /// <returns></returns>
        internal bool AnalyzeData(string jsonStr, string msgContent)
        {
            // result becomes true only after every assignment below completes; an exception
            // partway leaves the properties already set in place and returns false.
            bool result = false;
            try
            {
                // jsonData is overwritten before the null check, so after a failed parse the
                // helpers see the new object (or null), not the one from an earlier call.
                jsonData = BelnoRix.ToJObject(jsonStr, true);
                if (jsonData == null)
                {
                    return result;
                }
                // Only the exact text "0" sets IsPushAccount to true; any other text gives false.
                IsPushAccount = jsonData["IsPushAccount"].ToObjectString().Equals("0");
                VisitorID = jsonData["VisitorID"].ToObjectString();
                WeiboMsgReceiverID = jsonData["WeiboMsgReceiverID"].ToObjectString();
                LastOName = jsonData["LastOName"].ToObjectString();
                VisitorNickname = jsonData["VisitorNickname"].ToObjectString();
                VisitorBackupName = jsonData["VisitorBackupName"].ToObjectString();
                // The backup name wins when present; for example, an empty VisitorBackupName with
                // VisitorNickname "abc" gives CName "abc".
                CName = (string.IsNullOrEmpty(VisitorBackupName) ? VisitorNickname : VisitorBackupName);
                AdminNote = jsonData["AdminNote"].ToObjectString();
                VisitorType = GetVistorType(jsonData);
                VisiteCounts = jsonData["VisiteCounts"].ToInt();
                WeiboMsgReveiverName = jsonData["WeiboMsgReveiverName"].ToObjectString();
                // The JSON "CName" field is a separate value from the CName property and is used
                // here as the company short name.
                var vCode = jsonData["CName"].ToObjectString();
                if (string.IsNullOrEmpty(vCode))
                {
                    WeiboMsgReveiverNameWithSimpleName = WeiboMsgReveiverName;
                    // Example: receiver name "Shop" and CName "abc" with no short name give "Shop"
                    // and "示例公司-Shop--abc".
                    CNameWithCompanySimpleName = string.Format("示例公司-{0}--{1}", WeiboMsgReveiverName, CName);
                }
                else
                {
                    // Example: receiver "Shop", short name "SC" and CName "abc" give "Shop【SC】"
                    // and "示例公司-SC--abc".
                    WeiboMsgReveiverNameWithSimpleName = string.Format("{0}【{1}】", WeiboMsgReveiverName, vCode);
                    CNameWithCompanySimpleName = string.Format("示例公司-{0}--{1}", vCode, CName);
                }
                // These four helpers each read the first message independently from jsonData, so
                // they depend on it being assigned above but not on each other.
                MsgType = GetMsgType();
                MsgContent = GetMsgContent(msgContent);
                SendOperator = GetSendOperator();
                WeiboServerUrl = jsonData["WeiboServerUrl"].ToObjectString();
                Kind = GetKind();
                ChatType = jsonData["ChatType"].ToObjectString();
                Followers_Count = jsonData["Followers_Count"].ToInt();
                Friends_Count = jsonData["Friends_Count"].ToInt();
                Statuses_Count = jsonData["Statuses_Count"].ToInt();
                Location = jsonData["Location"].ToObjectString();
                Gender = jsonData["Gender"].ToObjectString();
                // Because WeiboFirstMsgType has a private setter and is only set here when empty,
                // the first successful parse on an instance fixes it as the enum name, such as
                // "Text", and later calls keep it.
                if (string.IsNullOrEmpty(WeiboFirstMsgType))
                {
                    WeiboFirstMsgType = MsgType.ToString();
                }
                result = true;
            }
            catch (Exception er)
            {
                // Any exception is logged and the method returns false.
                ErrorLog.AddErrorLog(er, "ModWeiboInfo AnalyzeData异常");
            }
            return result;
        }

        /// <summary>
        /// 5.获取消息操作来源
        /// </summary>
        /// <returns></returns>
        private int GetKind()
        {
            try
            {
                // An empty message array or any failure yields Kind 0.
                var messages = GetMessages();
                if (messages.Count() > 0)
                {
                    // A first-message Kind of 1 is reported as 3; every other value passes through
                    // unchanged, so 0 stays 0 and 99 stays 99.
                    if (Convert.ToInt32(messages.First()["Kind"]) == 1)
                    {
                        return 3;
                    }
                    return Convert.ToInt32(messages.First()["Kind"]);
                }
            }
            catch (Exception er)
            {
                ErrorLog.AddErrorLog(er, "ModWeiboInfo GetKind异常");
            }
            return 0;
        }
        /// <summary>
        /// 6.获取消息发送者
        /// </summary>
        /// <returns></returns>
        private string GetSendOperator()
        {
            try
            {
                var messages = GetMessages();
                if (messages.Count() > 0)
                {
                    // The sender text of the first message is passed through
                    // WeiboManage.RestoreWBFace; an empty array or an error gives an empty string.
                    return WeiboManage.RestoreWBFace(messages.First()["SendOperator"].ToObjectString());
                }
            }
            catch (Exception er)
            {
                ErrorLog.AddErrorLog(er, "ModWeiboInfo GetSendOperator异常");
            }
            return string.Empty;
        }
        private string GetMsgContent(string msgContent)
        {
            try
            {
                var messages = GetMessages();
                if (messages.Count() > 0)
                {
                    // The first message's MsgContent is itself a JSON string and is parsed into an
                    // object so extra fields can be attached.
                    var joMessage = BelnoRix.ToJObject(messages.First()["MsgContent"].ToObjectString(), true);
                    // The message's lowercase "msgContent" field is copied in under the same name;
                    // JObject.Add throws if the parsed object already has that key, which is
                    // caught below and gives an empty result.
                    joMessage.Add("msgContent", messages.First()["msgContent"].ToObjectString());
                    // The caller's msgContent is added as "mmsgContent" only when non-empty, and
                    // the combined object is serialized on one line before RestoreWBFace is
                    // applied.
                    if (BelnoRix.IsNotEmpty(msgContent))
                    {
                        joMessage.Add("mmsgContent", msgContent);
                    }
                    return WeiboManage.RestoreWBFace(joMessage.ToString(Newtonsoft.Json.Formatting.None));
                }
            }
            catch (Exception er)
            {
                ErrorLog.AddErrorLog(er, "ModWeiboInfo GetMsgContent异常");
            }
            return string.Empty;
        }
        /// <summary>
        /// 6.0.获取微博聊天的消息数组
        /// </summary>
        /// <returns></returns>
        private IEnumerable<Newtonsoft.Json.Linq.JToken> GetMessages()
        {
            // Starts as an empty list so that a failed lookup, such as jsonData being null, still
            // gives callers something countable.
            IEnumerable<Newtonsoft.Json.Linq.JToken> messages = new List<Newtonsoft.Json.Linq.JToken>();
            try
            {
                // A JToken is itself an IEnumerable<JToken>, so the array is returned directly; a
                // missing "Messages" key yields null instead of the empty list, and the callers'
                // try blocks catch the failure that Count() then raises.
                messages = this.jsonData["Messages"];
            }
            catch (Exception er)
            {
                ErrorLog.AddErrorLog(er, "ModWeiboInfo GetMessages异常");
            }
            return messages;
        }
        private EnumMsgType GetMsgType()
        {
            try
            {
                var messages = GetMessages();
                if (messages.Count() > 0)
                {
                    // The integer MessageType of the first message is cast straight to
                    // EnumMsgType; an empty array or any error gives Text.
                    return (EnumMsgType)Convert.ToInt32(messages.First()["MessageType"]);
                }
                return EnumMsgType.Text;
            }
            catch
            {
                return EnumMsgType.Text;
            }
        }
        /// <summary>
        /// Returns -1 when obj is null, when the value is empty or when parsing fails.
        /// </summary>
        private static int GetVistorType(object obj)
        {
            string[] strs = null;
            string data = string.Empty;
            try
            {
                if (obj == null)
                {
                    return -1;
                }
                data = ((Newtonsoft.Json.Linq.JObject)obj)["VisitorType"].ToObjectString();
                // VisitorType may hold several values joined by "|"; only the part before the
                // first "|" is used, so "2|x" gives 2 and "" gives -1.
                strs = data.Split(new char[] { '|' });
                if (strs.Length > 0 && !string.IsNullOrEmpty(strs[0]))
                {
                    return strs[0].ToInt();
                }
                return -1;
            }
            catch (Exception er)
            {
                ErrorLog.AddErrorLog(er, "ModWeiboInfo GetVistorType异常");
            }
            return -1;
        }

        /// <summary>
        /// Holds the object parsed by the most recent AnalyzeData call; every helper reads the
        /// message array from it.
        /// </summary>
        Newtonsoft.Json.Linq.JObject jsonData;

    }
}
