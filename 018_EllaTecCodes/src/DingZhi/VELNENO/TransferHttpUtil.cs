/*
 * Reports a chat visitor's entry to an external HTTP service as a signed JSON POST.
 * SendVisitorInfo turns a ModChatItem into three numeric codes (robotType, FromRule and
 * sourceType) and serializes them with the app, visitor and session IDs into compact JSON. It then
 * signs that JSON with SHA-256 together with a fresh nonce and two static strings, and places
 * appKey, nonce, sign, app ID, client type and product version in the query string.
 * PostConversionEvent sends the request and checks the reply. Both methods catch and log every
 * exception, so a failed report never reaches the caller.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.DingZhi.VELNENO
{
    public class TransferHttpUtil
    {
        /// <summary>
        /// Sent only as the appKey query parameter and never part of the hashed input.
        /// </summary>
        static string appKey = "<app-key>";
        /// <summary>
        /// Despite its name, used only as the key input to the SHA-256 sign, placed after the nonce
        /// and before BodyAesKey.
        /// </summary>
        static string UrlMd5Key = "<sign-key>";
        static string BodyAesKey = "<sign-salt>";
        /// <summary>
        /// A chat whose Operator equals this value counts as robot-handled (robotType 2), but only
        /// while it is chatting, transferring or transferred.
        /// </summary>
        static string RobotOperator = "<robot-operator>";

        /// <summary>
        /// Produces 32 lowercase hex characters with no hyphens; used as the per-request nonce.
        /// </summary>
        static string GetRandom()
        {
            return Guid.NewGuid().ToString("N");
        }

        static string GetSHA256HashFromStrings(string data, string nonce, string key, string salt)
        {
            try
            {
                // Order matters: the hash covers data, then nonce, then key, then salt, with no
                // separators, so any reordering changes the sign.
                string raw = data + nonce + key + salt;
                byte[] bytes = Encoding.UTF8.GetBytes(raw);
                byte[] hash = ((HashAlgorithm)CryptoConfig.CreateFromName("SHA256")).ComputeHash(bytes);
                // BitConverter yields "AB-CD-..." pairs; removing the dashes and lowercasing gives
                // a 64-character lowercase hex digest.
                return BitConverter.ToString(hash).Replace("-", "").ToLower();
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "计算签名失败");
                // On failure the caller receives an empty string and still builds the URL with it.
                return string.Empty;
            }
        }

        public static void SendVisitorInfo(ModChatItem chatItem)
        {
            try
            {
                string EnterSource = chatItem.AppID;
                // The same nonce goes into both the hash and the query string, so it must be
                // generated once per request.
                string nonce; nonce = GetRandom();
                int sourceType; int robotType; int FromRule;

                #region 机器人或人
                // IsTuoGuanRobot is checked first, so it yields 3 even when the operator also
                // matches RobotOperator.
                if (chatItem.IsTuoGuanRobot)
                {
                    robotType = 3;
                }
                else if (chatItem.Operator == RobotOperator
                    && (chatItem.Status == EnumChatState.Chating
                        || chatItem.Status == EnumChatState.Transfering
                        || chatItem.Status == EnumChatState.Transfered))
                {
                    robotType = 2;
                }
                else
                {
                    robotType = 1;
                }
                #endregion

                #region 窗口
                // FromRule is first derived from the window alone: SWT window gives 1 when
                // RobotReceive is 0, otherwise 2; landing page gives 3 when RobotReceive is 0,
                // otherwise 2; any other window gives 4.
                if (chatItem.ChatWindow == EnumChatWindowType.SWTChatWindow)
                {
                    FromRule = chatItem.RobotReceive == 0 ? 1 : 2;
                }
                else if (chatItem.ChatWindow == EnumChatWindowType.LandPageChatWindow)
                {
                    FromRule = chatItem.RobotReceive == 0 ? 3 : 2;
                }
                else
                {
                    FromRule = 4;
                }
                #endregion

                #region 来源
                // For SWT the source type follows FromRule. For example, a landing-page chat with
                // RobotReceive 0 gives FromRule 3 and sourceType 19, while an SWT-window chat with
                // RobotReceive 5 gives FromRule 2 and sourceType 18. FromRule 4 maps to 0.
                if (chatItem.AppType == EnumAppType.SWT)
                {
                    sourceType = FromRule == 1 ? 1 :
                        FromRule == 2 ? 18 :
                        FromRule == 3 ? 19 :
                        0;
                }
                else if (chatItem.AppType == EnumAppType.WB)
                {
                    sourceType = 2;
                    FromRule = 4;
                }
                else if (chatItem.AppType == EnumAppType.BDTG)
                {
                    sourceType = 3;
                    // When neither condition holds, FromRule keeps the value derived from the
                    // window above. The ALiOcpcTG, QQAdvert and TG360 branches behave the same
                    // way, each reading its own nested info object.
                    if (chatItem.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.ZhiNengZiXun
                        || chatItem.BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.NewZhiNengZiXun)
                    {
                        FromRule = 4;
                    }
                    else if (chatItem.ChatWindow == EnumChatWindowType.LandPageChatWindow)
                    {
                        FromRule = 3;
                    }
                }
                else if (chatItem.AppType == EnumAppType.LKB)
                {
                    sourceType = 4;
                    FromRule = 4;
                }
                else if (chatItem.AppType == EnumAppType.WKB)
                {
                    sourceType = 5;
                    FromRule = 4;
                }
                else if (chatItem.AppType == EnumAppType.BDMA)
                {
                    sourceType = 6;
                    FromRule = 4;
                }
                else if (chatItem.AppType == EnumAppType.WeChat)
                {
                    sourceType = 7;
                    FromRule = 4;
                }
                else if (chatItem.AppType == EnumAppType.TouTiao)
                {
                    sourceType = 8;
                    FromRule = 4;
                }
                else if (chatItem.AppType == EnumAppType.DouYin)
                {
                    sourceType = 9;
                    FromRule = 4;
                }
                else if (chatItem.AppType == EnumAppType.DouYinKF)
                {
                    sourceType = 10;
                    FromRule = 4;
                }
                else if (chatItem.AppType == EnumAppType.ByteDanceTG)
                {
                    sourceType = 11;
                    FromRule = 4;
                }
                else if (chatItem.AppType == EnumAppType.SouGouTG)
                {
                    sourceType = 12;
                    FromRule = 4;
                }
                else if (chatItem.AppType == EnumAppType.ALiOcpcTG)
                {
                    sourceType = 13;
                    if (chatItem.ShenMaTGInfo.SourceType == EnumShenMaTG.EnumShenMaTGSourceType.Chat_ShenMaZNZX)
                    {
                        FromRule = 4;
                    }
                    else if (chatItem.ChatWindow == EnumChatWindowType.LandPageChatWindow)
                    {
                        FromRule = 3;
                    }
                }
                else if (chatItem.AppType == EnumAppType.QQAdvert)
                {
                    sourceType = 14;
                    if (chatItem.TencentTGInfo.SourceType == EnumTencentTG.EnumTencentTGSourceType.Chat_TencentZNZX)
                    {
                        FromRule = 4;
                    }
                    else if (chatItem.ChatWindow == EnumChatWindowType.LandPageChatWindow)
                    {
                        FromRule = 3;
                    }
                }
                else if (chatItem.AppType == EnumAppType.TG360)
                {
                    sourceType = 15;
                    if (chatItem.TG360Info.SourceType == Enum360TG.Enum360TGSourceType.Chat_360)
                    {
                        FromRule = 4;
                    }
                    else if (chatItem.ChatWindow == EnumChatWindowType.LandPageChatWindow)
                    {
                        FromRule = 3;
                    }
                }
                else if (chatItem.AppType == EnumAppType.QQKF)
                {
                    sourceType = 16;
                    FromRule = 4;
                }
                else if (chatItem.AppType == EnumAppType.KUAISHOU)
                {
                    sourceType = 17;
                    FromRule = 4;
                }
                else
                {
                    // Unrecognized app types send sourceType 0 and keep the window-derived
                    // FromRule.
                    sourceType = 0;
                }
                #endregion

                // Serialized without indentation, and the exact string is both hashed and posted.
                // The FromRule value is sent under the key "isOnline".
                string data = new JObject {
               { "enterSource", EnterSource },
               { "visitorID", chatItem.SwtVisitorInfo.VisitorID },
               { "sessionID", chatItem.SessionID },
               { "robotType", robotType },
               { "sourceType", sourceType },
               { "isOnline", FromRule },
            }.ToString(Newtonsoft.Json.Formatting.None);

                // data is not serialized again after this point, so the posted body is
                // byte-for-byte the string that was signed.
                string sign = GetSHA256HashFromStrings(data, nonce, UrlMd5Key, BodyAesKey);
                string clientType = "<client-type>";
                // The app ID appears twice: as appId here and as enterSource inside the body.
                // version is the running application's ProductVersion.
                string url = string.Format("https://service.example/major/customerService/sendEnterMap?appKey={0}&nonce={1}&sign={2}&appId={3}&clientType={4}&version={5}",
                    appKey, nonce, sign, EnterSource, clientType, Application.ProductVersion);
                PostConversionEvent(url, data);
            }
            catch (Exception ex)
            {
                // Also catches a NullReferenceException raised when SwtVisitorInfo or one of the
                // nested info objects read above is null; the error is only logged.
                ErrorLog.AddErrorLog(ex, "通知访客信息失败");
            }
        }

        static void PostConversionEvent(string url, string data)
        {
            // Tags the URL, body and response log lines of one call with the same ID so they can
            // be matched in the VELNENO log channel.
            string requestId = Guid.NewGuid().ToString("N");
            // Initialized outside the try so the catch block can log whatever response arrived
            // before the failure.
            string retRaw = "";
            try
            {
                CustomLog.AddDevLog(CustomLog.LogChannel.VELNENO, $"[{requestId}]url{url}");
                CustomLog.AddDevLog(CustomLog.LogChannel.VELNENO, $"[{requestId}]data{data}");
                retRaw = HttpUtil.SendHttpPost(url, data);
                CustomLog.AddDevLog(CustomLog.LogChannel.VELNENO, $"[{requestId}]返回：{retRaw}");
                // An empty response is turned into an exception so it is logged through the same
                // catch path as other failures.
                if (!BelnoRix.IsNotEmpty(retRaw))
                {
                    throw new Exception($"[{requestId}]返回为空");
                }
                var ret = JObject.Parse(retRaw);

                // A reply without a "code" field is treated as success. Only a code present and
                // not equal to "200" throws, and the exception carries the reply's "msg".
                if (ret.TryGetValue("code", out JToken codeToken))
                {
                    var code = codeToken.ToString() == "200";
                    if (!code) throw new Exception($"[{requestId}]获取失败:{ret.GetValue("msg").ToString()}");
                }
            }
            catch (Exception ex)
            {
                // All failures end here and are logged with the raw response; nothing is rethrown
                // or returned, so callers cannot tell whether the report succeeded.
                ErrorLog.AddErrorLog(ex, "通知访客信息失败");
                ErrorLog.AddLog($"[{requestId}]返回：{retRaw}");
            }
        }
    }
}
