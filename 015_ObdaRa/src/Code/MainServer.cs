/*
 * Wraps the authorization server's HTTP API as static calls, each returning a
 * MainServerResultItem. Every public method passes the same endpoint resource, its own action name
 * and an optional JObject payload to RequestApiPost, which does all the work. It refuses to send
 * while AsApplication.Config.IsAuth is false, stamps the payload with the configured SiteID and
 * passes it through MyPoint.EnString. It then posts it to MainServerHost, retries once on an empty
 * reply and turns the JSON reply into the result. Exceptions raised during the request are caught
 * and logged rather than thrown, so callers inspect Code and Info instead.
 */
using ObviNo.Codes.Common;
using EllaTec.Codes;
using System;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObdaRa.Properties;

namespace ObdaRa.Code
{
    /// <summary>
    /// 主服务器相关方法
    /// </summary>
    public static class MainServer
    {        
        /// <summary>
        /// 判断是否授权
        /// </summary>
        /// <returns></returns>
        public static MainServerResultItem IsAuth()
        {
            // Sends an empty payload; like every call here it is answered locally with 软件未授权 while
            // Config.IsAuth is false, so this call only reaches the server once that flag is
            // already true.
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_IsAuth, new JObject());
        }

        /// <summary>
        /// 获取软件最新版本list
        /// </summary>        
        public static MainServerResultItem GetAppList()
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_GetAppList, new JObject());
        }

        /// <summary>
        /// 添加最新版
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static MainServerResultItem AddApp(JObject data)
        {
            // The caller's JObject is sent with a SiteID key added to it during the request, so
            // the same object should not be passed to a second call.
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_AddApp, data);
        }        

        /// <summary>
        /// 更新版本
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static MainServerResultItem UpdateApp(JObject data) {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_UpdateApp, data);
        }        

        /// <summary>
        /// 删除某个版本
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static MainServerResultItem DeleteApp(JObject data)
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_DeleteApp, data);
        }        
 
        /// <summary>
        /// 获取授权界面信息
        /// </summary>
        /// <returns></returns>
        public static MainServerResultItem GetAuthPage()
        {
            // Omits the payload, so RequestApiPost creates an empty JObject and the request body
            // carries only SiteID.
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_GetAuthPage);
        }

        /// <summary>
        /// 第二步：系统启动，验证该客户端是否授权，软件监听此信息登录界面，是否继续
        /// </summary>
        /// <param name="clientToken">客户端登录后获取的token信息，防止共享登录</param>        
        public static MainServerResultItem IsAuthOK(string clientToken) {
            // The action is a literal rather than a resource, so the URL ends in
            // ?action=IsAuthOK_V3.ashx; the token sits under the key named by
            // Resources.ClientToken.
            return RequestApiPost(Resources.TelneFenKF_API, "IsAuthOK_V3.ashx", new JObject() { { Resources.ClientToken, clientToken } });    
        }

        /// <summary>
        /// 获取开场白
        /// </summary>
        /// <returns></returns>
        public static MainServerResultItem GetKaiChangBai()
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_GetKaiChangBai);
        }

        /// <summary>
        /// 更新开场白
        /// </summary>
        /// <returns></returns>
        public static MainServerResultItem UpdateKaiChangBai(JObject data)
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_UpdateKaiChangBai, data);
        }

        #region 客服账号
        /// <summary>
        /// 获取客服账号列表
        /// </summary>
        /// <returns></returns>
        public static MainServerResultItem GetKFAccountList()
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_GetKFAccountList, new JObject());
        }
 
        /// <summary>
        /// 删除客服账号
        /// </summary>
        /// <returns></returns>
        public static MainServerResultItem DelKFAccount(JObject data)
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_DelKFAccount, data);
        }

        /// <summary>
        /// 获取客服账号的链接信息
        /// </summary>
        /// <returns></returns>
        public static MainServerResultItem GetKFAccountUrl(JObject data)
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_GetKFAccountUrl, data);
        }

        /// <summary>
        /// 获取客服创建的会话URL
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static MainServerResultItem CreateKFAccountUrl(JObject data)
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_CreateKFAccountUrl, data);
        }
        #endregion

        #region 远程同步相关方法
        /// <summary>
        /// 同步聊天记录
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static MainServerResultItem SyncDataChatDB(JObject data)
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_SyncDataChatDB, data);
        }

        /// <summary>
        /// 同步用户信息
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static MainServerResultItem SyncDataCustomerDB(JObject data)
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_SyncDataCustomerDB, data);            
        }

        /// <summary>
        /// 同步会话（会话与消息的服务器数据，同 SyncDataChatDB 的接口）
        /// </summary>
        public static MainServerResultItem SyncDataChat(JObject data)
        {
            // Posts to the same action as SyncDataChatDB, so the two methods send identical
            // requests for the same payload.
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_SyncDataChatDB, data);
        }
        #endregion

        #region 回访相关方法
        /// <summary>
        /// 回访
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        public static MainServerResultItem HuiFang(JObject jObject)
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_HuiFang, jObject);
        }

        /// <summary>
        /// 回访记录
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        public static MainServerResultItem HuiFangRecord(JObject jObject)
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_HuiFangRecord, jObject);
        }

        /// <summary>
        /// 回访记录二次次回访
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        public static MainServerResultItem HuiFangRecordSub(JObject jObject)
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_HuiFangRecordSub, jObject);
        }

        /// <summary>
        /// 回访再次回访
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        public static MainServerResultItem HuiFangTerm(JObject jObject)
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_HuiFangTerm, jObject);
        }

        /// <summary>
        /// 批量回访
        /// </summary>
        /// <param name="jObject"></param>
        /// <returns></returns>
        public static MainServerResultItem HuiFangBatch(JObject jObject)
        {
            return RequestApiPost(Resources.TelneFenKF_API, Resources.Auth_HuiFangBatch, jObject);
        }
        #endregion

        public static MainServerResultItem UpdateCustomerInfo(JObject data)
        {
            // Uses Resources.UpdateCustomerInfo, the only resource action key here without the
            // Auth_ prefix.
            return RequestApiPost(Resources.TelneFenKF_API, Resources.UpdateCustomerInfo, data);
        }

        /// <summary>
        /// 请求授权服务器API的封装结构
        /// </summary>
        /// <param name="ashx"></param>
        /// <param name="act"></param>
        /// <param name="jodata"></param>
        /// <returns></returns>
        private static MainServerResultItem RequestApiPost(string ashx, string act, JObject jodata = null) {
            // Starts empty so the early exits below have an object to fill and return.
            MainServerResultItem result = new MainServerResultItem();

            // Checked before any payload or network work, so with the flag off no request is sent
            // and only Info is set.
            if (!AsApplication.Config.IsAuth)
            {
                result.Info = "软件未授权";
                return result;
            }

            try
            {
                // An omitted payload becomes an empty object so SiteID can still be added.
                if (jodata == null)
                    jodata = new Newtonsoft.Json.Linq.JObject();                    

                // Adds to the caller's object, which stays changed after the call; JObject.Add
                // throws if SiteID is already present, and the catch below then returns the result
                // without server data.
                jodata.Add("SiteID", AsApplication.Config.SiteID);
                // The whole compact JSON string goes through MyPoint.EnString with a fixed key,
                // and that output is the POST body.
                string encStr = MyPoint.EnString(jodata.ToString(Newtonsoft.Json.Formatting.None), "ENCRYPT_KEY_PLACEHOLDER");

                // 返回为空时重试一次
                int times = 0;
                string resultStr = "";
                // At most two attempts: times is 1 after the first; if that reply is empty, 1 < 2
                // allows a second, after which times is 2 and the loop ends whatever came back.
                do 
                {                
                    times += 1;
                    // Builds MainServerHost + /api/ + ashx + ?action= + act; the same body is
                    // resent on the retry.
                    resultStr = HttpUtil.SendHttpPost(AsApplication.Config.MainServerHost + "/api/" + ashx + "?action=" + act, encStr);
                } while (BelnoRix.IsEmpty(resultStr) && times < 2);

                // Still empty after both attempts, so no deserialization is tried.
                if (BelnoRix.IsEmpty(resultStr))
                {
                    result.Info = "服务器无返回数据";
                }
                else
                {
                    // Replaces the empty result with the server's; a reply of the JSON token null
                    // yields null, hence the fallback below.
                    result = JsonConvert.DeserializeObject<MainServerResultItem>(resultStr);
                    if (result == null)
                        result = new MainServerResultItem();

                    // code==-2，授权信息被别人顶掉，重复授权，退出系统。
                    if (result.Code == -2)
                    {
                        // Only this case is logged; the server's Info is then overwritten with a
                        // fixed message while Code stays -2 for the caller to act on.
                        ErrorLog.AddLog(string.Format("MainServer.RequestApiPost:ashx={0},act={1},result={2}", ashx, act, result));
                        result.Info = "授权信息已在其他地方登录";
                    }

                    // -1 also keeps its Code with Info replaced; any other code passes through
                    // with the server's Info unchanged.
                    if (result.Code == -1)
                    {
                        result.Info = "授权服务器异常";
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from the Add, the post or the deserialization end here; the caller gets
                // whatever result held at that point, with no Info set by this method.
                ErrorLog.AddErrorLog(ex, string.Concat("MainServer.RequestApiPost[", ashx, ".ashx?action=", act));
            }

            return result;
        }

    }
}
