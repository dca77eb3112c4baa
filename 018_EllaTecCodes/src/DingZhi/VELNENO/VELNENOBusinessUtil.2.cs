/*
 * Builds requests to a chat-reply HTTP endpoint for one site. IsSiteMatch recognizes that site by
 * its ID. GetMsgList and GetMsg wrap the visitor CID, login account site ID and message into a
 * JSON payload with action "gpt", URL-encode it as a form field and post it. When no check result
 * is set, they return a CheckServerResult with HaveValidResult false. ReplaceChartSample turns
 * bracket codes in a message into HTML text.
 */
using System;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Http;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.DingZhi.VELNENO
{
    public partial class VELNENOBusinessUtil
    {
        /// <summary>
        /// 站点匹配
        /// </summary>
        /// <returns></returns>
        public static Boolean IsSiteMatch(string zhanDianID)
        {
            // A null ID returns false; otherwise the upper-cased ID must equal one of two fixed
            // strings, so "velneno" also matches.
            if (zhanDianID != null
               && ("VELNENO".Equals(zhanDianID.ToUpper())
               || "1075066699".Equals(zhanDianID.ToUpper())))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method reads the CID, account site ID and message from the chat item and derives
        /// the site ID itself; it builds the same request as the four-argument GetMsg.
        /// </summary>
        public static object GetMsgList(ModChatItem chatItem)
        {
            var visitorCid = chatItem.SwtVisitorInfo.VisitorID;
            var loginAccountSiteID = chatItem.AppID;

            var visitorMessage = chatItem.LastMsgInfo;

            var url = "http://chat-api.example/api/emr/dzsxdeMit";

            // The site ID is the CID text before the first underscore, e.g. "abc_123" gives "abc";
            // a CID with no underscore makes IndexOf return -1, and Substring then throws
            // ArgumentOutOfRangeException.
            var zhanDianID = visitorCid.Substring(0, visitorCid.IndexOf('_'));

            // The inner request is serialized on its own and sent as the string value of data, so
            // the body holds JSON inside JSON.
            var requestString = new JObject();
            requestString["visitor_cid"] = visitorCid;
            requestString["login_accountsiteid"] = loginAccountSiteID;
            requestString["visitor_message"] = visitorMessage;

            var mdl = new
            {
                zhandianid = zhanDianID,
                action = "gpt",
                data = requestString.ToString()
            };

            var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(mdl);
            string sendResult = null;

            CheckServerResult check = null;

            // At most two posts are made; the loop leaves early once check is non-null, and
            // sendResult keeps only the last response.
            for (int i = 0; i < 2; i++)
            {
                if (check != null)
                    break;

                // The JSON is URL-encoded and sent as the data_String form field.
                sendResult = HttpUtil.SendHttpPost(url, "data_String=" + System.Web.HttpUtility.UrlEncode(jsonString));

                // VELNENOCheckServerResultUtil stands nowhere: check = VELNENOCheckServerResultUtil.CheckMsgListResult(sendResult);
            }

            // A missing check result gives a CheckServerResult with HaveValidResult false and
            // ResultString "nochildmsg" rather than null.
            if (check == null)
            {
                var checkTemp = new CheckServerResult();
                checkTemp.HaveValidResult = false;
                checkTemp.ResultString = "nochildmsg";
                return checkTemp;
            }

            return check;
        }

        /// <summary>
        /// 获取自动回复消息，访客内容
        /// </summary>
        /// <param name="visitorCid"></param>
        /// <param name="loginAccountSiteID"></param>
        /// <param name="visitorMessage"></param>
        /// <returns></returns>
        public static object GetMsg(string visitorCid, string loginAccountSiteID, string visitorMessage)
        {
            // The site ID is derived the same way as in GetMsgList, and the four-argument overload
            // makes the request.
            var visitorSite = visitorCid.Substring(0, visitorCid.IndexOf('_'));
            return VELNENOBusinessUtil.GetMsg(visitorCid, visitorSite, loginAccountSiteID, visitorMessage);
        }


        /// <summary>
        /// Callers that already know the site ID can use this overload directly; its payload
        /// matches GetMsgList field for field.
        /// </summary>
        public static object GetMsg(string visitorCid, string visitorSite, string loginAccountSiteID, string visitorMessage)
        {
            var url = "http://chat-api.example/api/emr/dzsxdeMit";


            var requestString = new JObject();
            requestString["visitor_cid"] = visitorCid;
            requestString["login_accountsiteid"] = loginAccountSiteID;
            requestString["visitor_message"] = visitorMessage;

            var mdl = new
            {
                zhandianid = visitorSite,
                action = "gpt",
                data = requestString.ToString()
            };

            var jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(mdl);
            string sendResult = null;

            CheckServerResult check = null;

            for (int i = 0; i < 2; i++)
            {
                if (check != null)
                    break;

                sendResult = HttpUtil.SendHttpPost(url, "data_String=" + System.Web.HttpUtility.UrlEncode(jsonString));

                // VELNENOCheckServerResultUtil stands nowhere: check = VELNENOCheckServerResultUtil.CheckMsgGetResult(sendResult);
            }

            if (check == null)
            {
                var checkTemp = new CheckServerResult();
                checkTemp.HaveValidResult = false;
                checkTemp.ResultString = "nochildmsg";
                return checkTemp;
            }

            return check;

        }


        /// <summary>
        /// 使用实际访客身份，发送访客提问，模拟真实访客的真实对话场景
        /// </summary>
        /// <param name="visitorCid"></param>
        /// <param name="loginAccountSiteID"></param>
        /// <param name="visitorMessage"></param>
        /// <returns></returns>
        public static object GetMsg_UseRealVisitorMessage(string visitorCid, string loginAccountSiteID, string visitorMessage,
            string imageType,
            int msgCount,
            string QueueName,
            int enterprise_id,
            int adgroup_id,
            int plan_id,
            int unit_id,
            int creative_id,
            string msgSource,
            string customerType,
            string customerLevel,
            string searchWord,
            int appid,
            int accountid,
            string disciptype,
            int part,
            string attachtypeCode,
            string farm_status,
            string xingQiJi_status,
            string data_ProductActivity

            )
        {
            // The CID must contain an underscore here too, or Substring throws.
            var visitorSite = visitorCid.Substring(0, visitorCid.IndexOf('_'));
            // Forwards every argument unchanged after adding the site ID taken from the CID.
            // GetMsg_UseRealVisitorMessage (the 25-argument overload) stands nowhere: return VELNENOBusinessUtil.GetMsg_UseRealVisitorMessage(visitorCid, visitorSite, loginAccountSiteID, visitorMessage,
            //     imageType, msgCount,
            //     QueueName,
            //     enterprise_id,
            //     adgroup_id,
            //     plan_id,
            //     unit_id,
            //     creative_id,
            //     msgSource,
            //     customerType,
            //     customerLevel,
            //     searchWord,
            //     appid,
            //     accountid,
            //     disciptype,
            //     part,
            //     attachtypeCode
            //     , farm_status, xingQiJi_status, data_ProductActivity);
            return null;
        }

        /// <summary>
        /// message must not be null, because Replace is called on it directly; every occurrence of
        /// each code is replaced, in the order shown.
        /// </summary>
        public static string ReplaceChartSample(string message)
        {
            // Turns bracket codes into HTML text: [n] a carriage-return entity, [s] a space, [a]
            // an ampersand, [g] and [d] escaped angle brackets, [f] a hash. For example "a[s]b[g]"
            // becomes "a b&lt;".
            message = message.Replace("[n]", "&#13;");
            message = message.Replace("[s]", " ");
            message = message.Replace("[a]", "&");
            message = message.Replace("[g]", "&lt;");
            message = message.Replace("[d]", "&gt;");
            message = message.Replace("[f]", "#");
            return message;
        }
    }
}
