/*
 * Pushes one visitor chat message to an external customer-service endpoint as a JSON POST and
 * reports whether it was accepted. The payload is built from the sync item and chat item, and
 * empty or rejected replies are logged. It returns true only when the reply code is 3001, and for
 * image messages it also returns the reply's JsonPath.
 */
using System;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 在线客服消息推送数据访问类。
    /// </summary>
    public class DaoXYXKServer
    {
        public static bool Send(ModSwtPoolSyncItem swtitem, ModChatItem chatitem, string msgtype, string content, out string imgsrc)
        {
            bool isSucceed = false;
            // imgsrc stays empty on every failure path and for successful non-image messages.
            imgsrc = "";

            try
            {
                #region 上报数据
                JObject param = new JObject();
                param.Add("siteId", swtitem.SiteId);
                param.Add("UID", swtitem.UserID);
                param.Add("sn", swtitem.SN);
                param.Add("businessId", chatitem.BusinessID);
                param.Add("msgtype", msgtype);
                param.Add("msg", content);
                // The visitor ID with its hyphens removed is sent as the message ID.
                param.Add("msgId", chatitem.SwtVisitorInfo.VisitorID.Replace("-", ""));

                string r = HttpUtil.SendHttpPost(SystemPara.SWT_XYXK_HOST + "/swt/outer/babj/NotifyGuangDoneMessage", param.ToString(Newtonsoft.Json.Formatting.None), null, 30000);
                #endregion

                if (string.IsNullOrEmpty(r))
                {
                    ErrorLog.AddLog("XYXK推送无返回：" + swtitem.SiteId + "," + chatitem.SwtVisitorInfo.VisitorID + "," + chatitem.BusinessID);
                }
                else
                {
                    JObject o2 = BelnoRix.ToJObject(r, true);
                    // Any code other than 3001 counts as failure; a reply without code throws, is
                    // caught below, and yields false.
                    if (o2["code"].ToString() != "3001")
                    {
                        ErrorLog.AddLog("XYXK推送失败：" + r + "," + swtitem.SiteId + "," + chatitem.SwtVisitorInfo.VisitorID + "," + chatitem.BusinessID);
                    }
                    else
                    {
                        isSucceed = true;
                        if (msgtype == "image") imgsrc = o2["res"]["JsonPath"].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "XYXK推送异常");
            }
            return isSucceed;
        }
    }
}
