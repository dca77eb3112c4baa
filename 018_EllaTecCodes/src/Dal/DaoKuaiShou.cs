/*
 * Forwards chat and fan-profile operations to an HTTP service at SystemPara.SWT_KuaiShou_HOST.
 * Each public method builds a JSON body, POSTs it with a fresh CookieContainer and a 10000 ms
 * timeout, and reads a "Success" flag from the JSON reply. SendMessage returns a NetResult, while
 * the other methods return nothing and report outcomes only through ErrorLog. UpdateFansInfo turns
 * numeric tag ids into titles through GetTagName before posting. getKfounfCard appends the
 * returned card items to a pooled site entry, and every public method catches and logs exceptions
 * instead of throwing them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    public class DaoKuaiShou
    {
        /// <summary>
        /// 和windows端对接发送文本
        /// </summary>
        /// <param name="jo"></param>
        /// <returns></returns>
        public static NetResult SendMessage(JObject jo)
        {
            NetResult res = new NetResult();
            try
            {
                // This rewrites "Contents" on the caller's own JObject, so the caller and the log
                // lines below see the converted text. The steps are face replacement, then "%3D"
                // turned back into "=", then HTML tags stripped.
                jo["Contents"] = StringUtil.RemoveHtmlTag(KuaiShouHelper.ReplaceHtmlToFace(BelnoRix.ToObjectString(jo["Contents"])).Replace("%3D", "="));
                var requestUrl = SystemPara.SWT_KuaiShou_HOST + "/Api/KuaiShou/SendMessage";
                var resJson = HttpUtil.SendHttpPost(requestUrl, jo.ToString(Formatting.None), new CookieContainer(), 10000);
                // An empty reply counts as failure, and ErrorMsg is left unset.
                bool falg = BelnoRix.IsEmpty(resJson);
                if (falg)
                {
                    ErrorLog.AddLogOneDay("SendMessage:返回为空,会话内容=" + jo);
                    res.Success = false;
                    return res;
                }
                JObject jobj = BelnoRix.ToJObject(resJson, true);
                var Success = BelnoRix.ToBool(jobj["Success"]);
                if (Success)
                {
                    res.Success = true;
                }
                else
                {
                    res.ErrorMsg = BelnoRix.ToObjectString(jobj["ErrorMsg"]);
                    ErrorLog.AddLogOneDay("SendMessage:发送失败,会话内容=" + jo + ",错误信息:" + res.ErrorMsg);
                }
                // The raw reply is logged on both success and failure.
                ErrorLog.AddLogOneDay("SendMessage:返回结果:" + resJson);
                return res;
            }
            catch (Exception ex)
            {
                // Success is not set here, so callers can tell an exception only by the exception
                // text in ErrorMsg.
                res.ErrorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "会话内容=" + jo);
            }
            return res;
        }

        /// <summary>
        /// 更新粉丝信息
        /// </summary>
        public static void UpdateFansInfo(string siteid, string dyid, ModVisitorArchivesItem archiveInfo, JObject TagInfo)
        {
            try
            {
                JObject jo = new JObject();
                jo["SiteID"] = BelnoRix.ToObjectString(siteid);
                jo["KuaiShouID"] = BelnoRix.ToObjectString(dyid);
                jo["OpenID"] = BelnoRix.ToObjectString(archiveInfo.ID);
                jo["Name"] = BelnoRix.ToObjectString(archiveInfo.Name);
                jo["Mobile"] = BelnoRix.ToObjectString(archiveInfo.Mobile);
                jo["WXCode"] = BelnoRix.ToObjectString(archiveInfo.WXCode);
                jo["OName"] = BelnoRix.ToObjectString(archiveInfo.GuiShuOperator);
                jo["Remark"] = BelnoRix.ToObjectString(archiveInfo.Remark);
                // VisitorType, Sex and Age are assigned without string conversion, so they keep
                // their own JSON types in the body.
                jo["VisitorType"] = archiveInfo.VisitorType;
                jo["Sex"] = archiveInfo.Sex;
                jo["QQ"] = BelnoRix.ToObjectString(archiveInfo.QQ);
                jo["Email"] = BelnoRix.ToObjectString(archiveInfo.Email);
                jo["Age"] = archiveInfo.Age;
                jo["Tag"] = BelnoRix.ToObjectString(archiveInfo.Tag);
                jo["Address"] = BelnoRix.ToObjectString(archiveInfo.Address);
                JArray joArray = new JArray();
                if (!string.IsNullOrEmpty(archiveInfo.Tag))
                {
                    // For Tag "3, x,,7", "3" and "7" parse after trimming, while " x" and the
                    // empty piece are skipped. Ids with no title in TagInfo are dropped, and a
                    // repeated id adds its title twice. The raw Tag string is still sent in "Tag"
                    // alongside the titles in "KSTag".
                    string[] TagIds = archiveInfo.Tag.Split(',');
                    for (int i = 0; i < TagIds.Length; i++)
                    {
                        //过滤标签id为空和非数字的情况                        
                        int tagId;
                        if (!int.TryParse(TagIds[i].Trim(), out tagId)) continue;
                        var TagName = GetTagName(TagInfo, tagId);
                        if (!string.IsNullOrEmpty(TagName))
                        {
                            joArray.Add(TagName);
                        }
                    }
                }
                jo.Add("KSTag", joArray);
                var requestUrl = SystemPara.SWT_KuaiShou_HOST + "/Api/KuaiShou/UpdateFansInfo";
                // count rises after an empty reply or any reply without Success true, so at most
                // three POSTs are made. Only non-empty failures are logged, and after three
                // failures the caller is not told.
                int count = 0;
                while (count < 3)
                {
                    var resJson = HttpUtil.SendHttpPost(requestUrl, jo.ToString(Formatting.None), new CookieContainer(), 10000);
                    if (BelnoRix.IsEmpty(resJson))
                    {
                        count++;
                        continue;
                    }
                    // Passing false and checking jobj for null lets an unreadable reply count as
                    // one failed attempt instead of stopping the loop.
                    JObject jobj = BelnoRix.ToJObject(resJson, false);
                    var Success = jobj != null && BelnoRix.ToBool(jobj["Success"]);
                    if (Success)
                    {
                        break;
                    }
                    ErrorLog.AddLog("类DaoKuaiShou函数 UpdateFansInfo 请求失败：" + resJson);
                    count++;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "请求更新fans发生异常");
            }
        }

        /// <summary>
        /// 引用windows更新同步
        /// </summary>
        /// <param name="siteid"></param>
        /// <param name="openid"></param>
        /// <param name="kwaiid"></param>
        public static void TransferRobotToCS(string siteid, string openid, string kwaiid, string oname, bool state)
        {
            try
            {
                // oname may be empty; only siteid, openid and kwaiid are required.
                if (string.IsNullOrEmpty(siteid) || string.IsNullOrEmpty(openid) || string.IsNullOrEmpty(kwaiid))
                {
                    ErrorLog.AddLog("TransferRobotToCS:转接KS参数为空");
                    return;
                }
                var requestUrl = SystemPara.SWT_KuaiShou_HOST + "/Api/KuaiShou/TransferRobotToCS";//KuaiShou转人工
                JObject jo = new JObject();
                jo["SiteID"] = BelnoRix.ToObjectString(siteid);
                jo["KuaiShouID"] = BelnoRix.ToObjectString(kwaiid);
                jo["OpenID"] = BelnoRix.ToObjectString(openid);
                jo["OName"] = BelnoRix.ToObjectString(oname);
                jo["State"] = state;
                var resJson = HttpUtil.SendHttpPost(requestUrl, jo.ToString(Formatting.None), new CookieContainer(), 10000);
                // Execution continues past an empty reply to the parse and success check. That
                // empty reply is also logged again as a failure unless it yields an object with
                // Success true.
                if (BelnoRix.IsEmpty(resJson))
                {
                    ErrorLog.AddLog("TransferRobotToCS:转接KS返回为空");
                }
                JObject jobj = BelnoRix.ToJObject(resJson, false);
                var Success = jobj != null && BelnoRix.ToBool(jobj["Success"]);
                if (Success)
                {
                    ErrorLog.AddLog("TransferRobotToCS:转接KS成功");
                }
                else
                {
                    ErrorLog.AddLog("TransferRobotToCS:转接KS失败,resjson:" + resJson);
                }

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "TransferRobotToCS:转接KS发生异常,KSID:" + kwaiid + ",OpenID:" + openid);
            }
        }

        /// <summary>
        /// 引用客户端C#服务，自动更新快首客服号（同步个人卡片数据）
        /// </summary>
        public static void getKfounfCard(object obj)
        {
            try
            {
                JObject jo = BelnoRix.ToJObject(BelnoRix.ToObjectString(obj), false);
                if (jo == null)
                    return;
                // A missing "SiteID" or "delKey" key gives a null token, so ToString throws and
                // the catch block logs it.
                var siteid = jo["SiteID"].ToString();
                var delKey = jo["delKey"].ToString();
                // The pooled entry is found by both siteid and delKey. If there is no match, the
                // method returns quietly without calling the service.
                ModSwtPoolSyncItem sitemodel = AsApplication.SwtTaskList.Get(siteid, delKey);
                if (sitemodel == null)
                    return;
                JObject joObj = new JObject();
                joObj["SiteID"] = siteid;
                var requestUrl = SystemPara.SWT_KuaiShou_HOST + "/api/KuaiShou/getKfounfCard";
                var resJson = HttpUtil.SendHttpPost(requestUrl, joObj.ToString(Formatting.None), new CookieContainer(), 10000);
                // An empty reply is thrown as an exception on purpose, so it is logged through the
                // catch block below. JObject.Parse likewise throws on invalid JSON.
                if (string.IsNullOrEmpty(resJson))
                {
                    throw new Exception("更新快首信息结果为空，请联系技术");
                }
                JObject jobj = JObject.Parse(resJson);
                var Success = BelnoRix.ToBool(jobj["Success"]);
                if (Success)
                {
                    // The list is read from lowercase "data", unlike the "Data" key used by
                    // GetTagName.
                    var modelList = jobj["data"].ToArray();

                    if (modelList != null && modelList.Length > 0)
                    {
                        for (int i = 0; i < modelList.Length; i++)
                        {
                            ModKwaiKfCardItem item = ((JObject)modelList[i]).ToObject<ModKwaiKfCardItem>();
                            // Items are appended without clearing the list, so repeated calls add
                            // the same cards again. If an element is not a JSON object, the cast
                            // throws, and the items already added stay in the list.
                            sitemodel.ModKwaiKfCardList.Add(item);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "自动更新快首客服号获取数据异常:");
            }
        }

        /// <summary>
        /// This returns the Title of the first element in jo["Data"] whose Id equals id, or null
        /// when there is no Data, no match or no Title. An element without a numeric Id makes the
        /// (int) cast throw. That exception aborts the whole UpdateFansInfo call through its catch
        /// block.
        /// </summary>
        private static string GetTagName(JObject jo, int id)
        {
            var c = jo["Data"];
            var firstObj = c == null ? null : c.FirstOrDefault(item => (int)item["Id"] == id);
            if (firstObj == null)
                return null;
            var title = firstObj["Title"];
            return title == null ? null : title.ToString();
        }
    }
}
