/*
 * Posts JSON payloads over HTTP to endpoints under configured remote hosts and reads the reply's
 * "success" flag. Each method builds or receives a JObject, serialises it without indentation and
 * posts it with a new cookie container. Only SendMessage returns a NetResult to the caller. The
 * other methods report only through log entries and catch their own exceptions. getOneClickCard
 * also writes the fetched cards into a task item held in AsApplication.SwtTaskList, found by site
 * id and open id.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data.SQLite;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Http;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Dal
{
    public class DaoJuLiang
    {

        #region 聚量接口调用

        /// <summary>
        /// 发送意向聊天消息/批量发送/添加评论/删除评论/打标签/昵称/批量开通指定达人/手机号/微信，重新激活、撤销/获取openid/订单列表/抖音店铺/获取加热信息/探针进入状态
        /// </summary>
        /// <param name="jo"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static NetResult SendMessage(JObject jo)
        {
            // Success is set to true in one place only: when the reply's "success" flag is truthy.
            // Every other path leaves the defaults from this constructor, apart from ErrorMsg.
            NetResult result = new NetResult();
            try
            {
                // The content is normalised before sending: emoji markup is turned back into face
                // text, "&nbsp;" becomes a plain space, and any remaining HTML tags are stripped,
                // so the remote service receives plain text. The payload is updated in place, so
                // the caller's JObject is changed as well.
                jo["content"] = StringUtil.RemoveHtmlTag(DouYinKFHelper.ReplaceHtmlToFace(jo["content"].ToObjectString()).Replace("&nbsp;", " "));
                string currentUrl = SystemPara.SWT_JuLiang_HOST + "/lr.api.eo/productptl.aspx";
                string data = "";
                data = HttpUtil.SendHttpPost(currentUrl, jo.ToString(Newtonsoft.Json.Formatting.None), new CookieContainer(), 10000);
                // An empty reply is logged with the full payload and returns straight away, with
                // ErrorMsg left unset.
                if (data.IsEmpty())
                {
                    ErrorLog.AddLogOneDay("【DaoJuLiang.SendMessage】---聚量返回结果为空，请求的参数 jo = " + jo.ToString());
                    result.Success = false;
                    return result;
                }
                JObject joRet = data.ToJObject(true);
                if (joRet["success"].ToBool())
                {
                    result.Success = true;
                }
                else
                {
                    // The error text returned to the caller is the reply's "msg" value.
                    result.ErrorMsg = joRet["msg"].ToObjectString();
                    ErrorLog.AddLogOneDay("【DaoJuLiang.SendMessage】传入参数:" + jo.ToString() + "返回结果:" + result.ErrorMsg);
                }
                // The raw reply is logged for every non-empty reply, whether the call succeeded or
                // failed.
                ErrorLog.AddLogOneDay("\r\n【DaoJuLiang.SendMessage】---聚量返回结果:" + data);
            }
            catch (Exception ex)
            {
                // Any exception from normalising, posting or parsing ends up here. Its message
                // becomes ErrorMsg, and the payload is logged.
                result.ErrorMsg = ex.Message;
                ErrorLog.AddErrorLog(ex, "【DaoJuLiang.SendMessage】获取聚量内容处理异常++++请求的参数 jo = " + jo.ToString());
            }
            return result;
        }
        /// <summary>
        /// 更新粉丝信息
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateFansInfo(string siteid, string dyid, ModVisitorArchivesItem archiveInfo)
        {
            // Nothing is returned, so callers cannot tell whether the update arrived. A null
            // archiveInfo throws inside this try and is only logged.
            try
            {
                //2、构建请求参数
                JObject jo = new JObject();
                jo["siteId"] = siteid;
                jo["openid"] = dyid;
                jo["fansId"] = archiveInfo.ID;
                jo["fansName"] = archiveInfo.Name;
                jo["fansPhone"] = archiveInfo.Mobile;
                jo["fansWeiXin"] = archiveInfo.WXCode;
                jo["beizhu"] = archiveInfo.GuiShuOperator;
                jo["beizhu2"] = archiveInfo.Remark;
                jo["moshi"] = archiveInfo.VisitorType;
                jo["xingbie"] = archiveInfo.Sex;
                jo["QQ号"] = archiveInfo.QQ;//QQ号
                jo["邮箱"] = archiveInfo.Email;//邮箱
                jo["年龄"] = archiveInfo.Age;//年龄
                jo["地推人员"] = archiveInfo.Tag;//地推人员
                jo["详细地址"] = archiveInfo.Address;//详细地址

                string currentUrl = SystemPara.SWT_KuaiShou_HOST + "/lr.api.eo/productptl.aspx";

                //2、发起httpclient同步请求
                bool bIsSuccess = false;
                int retries = 0;
                string data = "";
                //加入内部请求次数，网络断开重新请求
                while (!bIsSuccess && retries < 3)
                {
                    data = HttpUtil.SendHttpPost(currentUrl, jo.ToString(Newtonsoft.Json.Formatting.None), new CookieContainer(), 10000);
                    if (!data.IsEmpty())
                    {
                        // Because of the null check, a reply that cannot be parsed counts the same
                        // as a failure.
                        JObject joRet = data.ToJObject(false);
                        if (joRet != null && joRet["success"].ToBool())
                        {
                            bIsSuccess = true;
                        }
                        else
                        {
                            ErrorLog.AddLog("【DaoJuLiang.UpdateFansInfo】更新粉丝列表到聚量系统返回结果:" + data);
                        }
                    }
                    // The counter goes up after every attempt, whatever the outcome, so a failed
                    // post never leads to a fourth request.
                    retries++;
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "【DaoJuLiang.UpdateFansInfo】推送用户信息到聚量系统异常");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TransferRobotToCS(string siteid, string openid, string kwaiid, long LocalAccountId, long AdvertiserId, long UserId, string oname, bool state)
        {
            try
            {
                //1、检查参数
                if (string.IsNullOrEmpty(siteid) || string.IsNullOrEmpty(openid) || string.IsNullOrEmpty(kwaiid))
                {
                    ErrorLog.AddLog("【DaoJuLiang.TransferRobotToCS】---参数为空，不执行转接");
                    return;
                }

                JObject jo = new JObject();
                jo["siteId"] = siteid;//站点id
                jo["openid"] = kwaiid;//快手ID
                jo["fansId"] = openid;//openid
                jo["adid"] = AdvertiserId;//广告主ID
                jo["beizhu"] = oname;//昵称
                jo["status"] = state;// 状态

                //2、执行http请求
                string currentUrl = SystemPara.SWT_JuLiang_HOST + "/lr.api.eo/productptl-allevex.aspx";
                string data = HttpUtil.SendHttpPost(currentUrl, jo.ToString(Newtonsoft.Json.Formatting.None), new CookieContainer(), 10000);
                // This branch does not return. The empty reply still goes through the parse and
                // success check below, so a second log line can follow.
                if (data.IsEmpty())
                {
                    ErrorLog.AddLog("\r\n【DaoJuLiang.TransferRobotToCS】---转接机器人/保存csid请求失败，返回空");
                }
                JObject joRet = BelnoRix.ToJObject(data, false);
                // Success needs both a parsed reply and a truthy "success" field. Anything else is
                // logged together with the raw reply.
                if (joRet != null && joRet["success"].ToBool())
                {
                    ErrorLog.AddLog("\r\n【DaoJuLiang.TransferRobotToCS】---转接机器人/保存csid成功");
                }
                else
                {
                    ErrorLog.AddLog("\r\n【DaoJuLiang.TransferRobotToCS】---转接机器人/保存csid失败，返回结果: " + data);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "【DaoJuLiang.TransferRobotToCS】, kwaiid=" + kwaiid + ",openid=" + openid);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void getOneClickCard(object obj)
        {
            // obj is turned into a string and parsed as JSON, and a payload that cannot be parsed
            // ends the method quietly.
            try
            {
                JObject responseData = obj.ToObjectString().ToJObject(false);
                if (responseData == null) { return; }

                string siteId = responseData["siteId"].ToString();
                string openId = responseData["openId"].ToString();
                // When there is no task item for this site and open id, no request is made.
                var inneritem = AsApplication.SwtTaskList.Get(siteId, openId);
                if (inneritem == null) { return; }

                JObject bmJo = new JObject();
                bmJo["siteId"] = siteId;
                bmJo["sys"] = "";
                string backJson = HttpUtil.SendHttpPost(SystemPara.SWT_JuLiang_HOST + "/lr.api.eo/getOneClickCard.aspx", bmJo.ToString(Newtonsoft.Json.Formatting.None), new CookieContainer(), 10000);
                // An empty reply is raised as an exception, which the catch below logs.
                if (backJson.Length == 0) { throw new Exception("BMS授权信息为空"); }

                // The reply body is GZip-decompressed before parsing. JObject.Parse throws on text
                // that is not valid JSON, and the catch below handles that case.
                JObject js = JObject.Parse(GZipHelper.GZipDecompressString(backJson));
                if (!js["success"].ToBool()) { return; }

                // Each entry in "data" is routed by its "sys" value. "juliang-smsapp" entries go
                // to ModJuKfCardList, "juliang-qcard" entries go to ModJuQCardList, and all others
                // are ignored. Cards are appended, and the lists are not cleared first.
                JToken[] cards = js["data"].ToArray();
                foreach (JToken value in cards)
                {
                    // The cast throws if an entry is not a JSON object. That stops the loop, and
                    // any cards already added stay on the item.
                    JObject config = (JObject)value;
                    if (string.Equals(config["sys"].ToObjectString(), "juliang-smsapp"))
                    {
                        inneritem.ModJuKfCardList.Add(config.ToObject<ModJuKfCardItem>());
                    }
                    else if (string.Equals(config["sys"].ToObjectString(), "juliang-qcard"))
                    {
                        inneritem.ModJuQCardList.Add(config.ToObject<ModJuQCardItem>());
                    }
                }
            }
            catch (Exception ex)
            {
                // All failures end here. The caller gets no result, so the only trace of a failed
                // fetch is this log entry.
                ErrorLog.AddErrorLog(ex, "【生成微信分享链接】，生成微信分享链接异常");
            }
        }

        #endregion

    }
}
