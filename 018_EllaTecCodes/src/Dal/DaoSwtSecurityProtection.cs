/*
 * Decides whether an account may use security protection, and sends visitor records to a remote
 * security-protection service to set or delete them. Set and DeleteByCID follow the same flow.
 * Each builds a query URL from the host, an action path and the account's site, user, client
 * version and serial number. It then POSTs the visitor as JSON and reads a code and message from
 * the reply. The returned tuple holds success first and an error text second, which is empty on
 * success.
 */
using System;
using System.Linq;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Enum;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Pool;
using System.Windows.Forms;
using Newtonsoft.Json;
using EllaTec.Codes.JsonEntity.SecurityProtection;

namespace EllaTec.Codes.Dal
{
    public class DaoSwtSecurityProtection
    {
        private const string SetPath = "<set-path>";
        private const string DeletePath = "<delete-path>";
        private const string UserIdParam = "<user-id-param>";
        private const string VersionParam = "<version-param>";
        private const string SnParam = "<sn-param>";
        private const string CodeKey = "<code-key>";
        private const string MessageKey = "<message-key>";
        private const string EmptyResponseMessage = "<empty-response-message>";
        private const string ErrorLogTitle = "<error-log-title>";
        private const string ErrorMessagePrefix = "<error-message-prefix>";

        /// <summary>
        /// 账号是否能使用安全保护
        /// </summary>
        public static bool IsCanUtilizeSecurityProtection(ModSwtPoolSyncItem swtItem, EnumAppType appType)
        {
            bool isCanUtilize = false;
            // Admins never count as having this purview, because the IsAdmin test short-circuits
            // before the purview check, so an admin goes straight to the app-type test.
            bool isHasWeChatCustomer = !swtItem.IsAdmin && SwtPurviewUtil.CheckOperatorPurview(swtItem, EnumOperatorPurview.k36);
            if (!isHasWeChatCustomer)
            {
                // Only QQAdvert apps qualify, so any other app type returns false even when the
                // purview check passed.
                EnumAppType[] utilizeAppTypes = new EnumAppType[] { EnumAppType.QQAdvert };
                isCanUtilize = utilizeAppTypes.Contains(appType);
            }
            return isCanUtilize;
        }

        /// <summary>
        /// Registers the visitor with the service and returns (true, "") when the reply code is 0,
        /// otherwise (false, reason).
        /// </summary>
        public static Tuple<bool, string> Set(ModSwtPoolSyncItem swtItem, MaliciousVisitor visitor)
        {
            bool isSuccess = false;
            string message = string.Empty;
            try
            {
                // The parts are joined with no separator between them, so each path and parameter
                // constant must carry its own delimiters. The product version is lower-cased
                // before it goes into the query.
                string url = string.Concat(new string[] { SystemPara.SWT_SecurityProtection_HOST, SetPath, swtItem.SiteId, UserIdParam, swtItem.UserID, VersionParam, Application.ProductVersion.ToLower(), SnParam, swtItem.SN });
                string postData = JsonConvert.SerializeObject(visitor);
                string response = HttpUtil.SendHttpPost(url, postData);
                if (!string.IsNullOrEmpty(response))
                {
                    try
                    {
                        JObject json = BelnoRix.ToJObject(response, true);
                        // A reply without a code field yields -1, so it counts as a failure rather
                        // than a success.
                        int code = json?[CodeKey]?.Value<int>() ?? -1;
                        string msg = json?[MessageKey]?.Value<string>() ?? string.Empty;
                        if (code == 0)
                        {
                            isSuccess = true;
                        }
                        else
                        {
                            message = msg;
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // A null or empty reply gets a fixed message and is not parsed.
                    message = EmptyResponseMessage;
                }
            }
            catch (Exception ex)
            {
                // Network or serialization failures land here: the exception is logged, and its
                // text with a prefix becomes the returned message while success stays false.
                ErrorLog.AddErrorLog(ex, ErrorLogTitle);
                message = ErrorMessagePrefix + ex.Message;
            }
            return new Tuple<bool, string>(isSuccess, message);
        }

        /// <summary>
        /// Removes the visitor from the service. It differs from Set only in the action path, with
        /// the same success rule (code 0) and the same message handling.
        /// </summary>
        public static Tuple<bool, string> DeleteByCID(ModSwtPoolSyncItem swtItem, MaliciousVisitor visitor)
        {
            bool isSuccess = false;
            string message = string.Empty;
            try
            {
                // Only the path segment differs from the URL in Set, so any change to the query
                // layout must be made in both methods.
                string url = string.Concat(new string[] { SystemPara.SWT_SecurityProtection_HOST, DeletePath, swtItem.SiteId, UserIdParam, swtItem.UserID, VersionParam, Application.ProductVersion.ToLower(), SnParam, swtItem.SN });
                string postData = JsonConvert.SerializeObject(visitor);
                string response = HttpUtil.SendHttpPost(url, postData);
                if (!string.IsNullOrEmpty(response))
                {
                    try
                    {
                        JObject json = BelnoRix.ToJObject(response, true);
                        int code = json?[CodeKey]?.Value<int>() ?? -1;
                        string msg = json?[MessageKey]?.Value<string>() ?? string.Empty;
                        if (code == 0)
                        {
                            isSuccess = true;
                        }
                        else
                        {
                            message = msg;
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    message = EmptyResponseMessage;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, ErrorLogTitle);
                message = ErrorMessagePrefix + ex.Message;
            }
            return new Tuple<bool, string>(isSuccess, message);
        }
    }
}
