/*
 * Serves two calls from the embedded browser page for the visitor quick features. Each method
 * takes a raw argument and does its work inside try/catch. It then builds a JObject with State,
 * Msg and, where there is one, Data, and sends it back by running a named JavaScript callback in
 * the browser. AsyncQuickMenu checks the chat, the site's sync configuration and the visitor
 * archive, fills a LeadsInfo and submits it through DaoTencentAdvert.HttpAddLeads.
 * AsyncQuickSentence loads the quick items for an id, marks which ones are leaves of the tree and
 * may replace the result with a flat list plus a "新建快捷" entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.HtmlUI;
using EllaTec.Codes.Model.Mod;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Web;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;
using Dapper;
using EllaTec.Codes.Bal;
using EllaTec.Codes.JsonEntity.Tecent.OpenPlatform;
namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// 访客快捷功能
    /// </summary>
    public partial class CefAsyncQuick : JSObject
    {
        /// <summary>
        /// 访客快捷菜单
        /// </summary>
        /// <param name="a"></param>
        private void AsyncQuickMenu(object a)
        {
            #region 定义变量
            string state = string.Empty;
            string strJson = string.Empty;
            ModChatItem chatInfo = null;
            bool isSucceed = false;
            string msg = string.Empty;
            ModVisitorArchivesItem itemArchives = null;
            LeadsInfo leadsInfo = null;
            Tuple<bool, string> result = null;
            #endregion 定义变量

            //取得参数
            JObject json = JsonConvert.DeserializeObject(a.ToString()) as JObject;
            // The argument must be JSON with a State value and a Data value. State is the key used
            // to verify the chat, and Data holds the LeadsInfo fields sent by the page. Both
            // lookups run before the try block, so an exception here is not caught and no callback
            // is sent.
            state = json["State"].ToString();
            strJson = json["Data"].ToString();
            JObject jInfo = new JObject();
            try
            {
                ModChatItem tempChatItem;
                ModSwtPoolSyncItem tempSwtPoolSyncItem;
                //验证chat
                LrCommonHelper.VerifyChatAndSite(state, out tempChatItem, out tempSwtPoolSyncItem);
                // Each failed check only records a message in msg. The submission further down
                // runs only if msg is still empty.
                if (tempChatItem == null)
                {
                    msg = "会话不存在或已结束";
                }
                if (tempSwtPoolSyncItem == null)
                {
                    msg = "站点未配置工单同步";
                }

                //查询访客资料
                itemArchives = (ModVisitorArchivesItem)AsApplication.VisitorArchivesList.Get(tempChatItem.SwtVisitorInfo.VisitorID);
                if (itemArchives == null)
                {
                    msg = "未找到访客资料";
                }
                else if (string.IsNullOrWhiteSpace(itemArchives.Mobile)
                    && string.IsNullOrWhiteSpace(itemArchives.QQ)
                    && string.IsNullOrWhiteSpace(itemArchives.WXCode))
                {
                    msg = "请先填写访客的电话、QQ或微信";
                }

                // Data is parsed only when no check set a message. Values taken from the chat, the
                // sync configuration and the visitor archive then overwrite whatever the page sent
                // for those fields.
                if (string.IsNullOrEmpty(msg))
                {
                    leadsInfo = JsonConvert.DeserializeObject<LeadsInfo>(strJson);
                    if (leadsInfo != null)
                    {
                        leadsInfo.GroupID = tempSwtPoolSyncItem.GroupId;
                        //客服的编号
                        leadsInfo.UserID = tempChatItem.AppUserId;
                        leadsInfo.ChatId = tempChatItem.SessionID;
                        // Ids from a lead already stored on the chat are copied onto the new
                        // object. Without a stored lead, these fields keep the values parsed from
                        // Data.
                        if (tempChatItem.TencentTGInfo.LeadsInfo != null)
                        {
                            leadsInfo.LeadsId = tempChatItem.TencentTGInfo.LeadsInfo.LeadsId;
                            leadsInfo.AccountId = tempChatItem.TencentTGInfo.LeadsInfo.AccountId;
                            leadsInfo.OuterLeadsId = tempChatItem.TencentTGInfo.LeadsInfo.OuterLeadsId;
                        }
                        //工单系统列表订单唯一标识
                        leadsInfo.SelfTradeId = tempChatItem.SessionID;
                        //联系方式
                        leadsInfo.LeadsTel = itemArchives.Mobile;
                        //QQ号码
                        if (Microsoft.VisualBasic.Information.IsNumeric(itemArchives.QQ))
                        {
                            leadsInfo.LeadsQQ = Convert.ToInt64(itemArchives.QQ);
                        }

                        leadsInfo.LeadsWechat = itemArchives.WXCode;
                        //操作类型
                        leadsInfo.Operation = "ADD";
                        //订单编号
                        leadsInfo.LeadsKeyId = tempChatItem.SessionID;
                        //多次访问标识
                        leadsInfo.IsMultiInquiry = "0";
                        // The three timestamps come from separate DateTime.Now calls, so they can
                        // differ slightly.
                        leadsInfo.CreateTime = DateTime.Now;
                        leadsInfo.UpdateTime = DateTime.Now;
                        leadsInfo.LeadsActionTime = DateTime.Now;
                        //客户姓名
                        leadsInfo.LeadsName = itemArchives.Name;
                        // VisitorLike 1 and 2 pick tag strings that differ only in their last
                        // field. Any other value, including 0, uses the string ending in 0.
                        switch (itemArchives.VisitorLike)
                        {
                            case 1:
                                leadsInfo.LeadsTags = "-1:0:-1:1";
                                break;
                            case 2:
                                leadsInfo.LeadsTags = "-1:0:-1:2";
                                break;
                            default:
                                leadsInfo.LeadsTags = "-1:0:-1:0";
                                break;
                        }
                        //访客ip
                        leadsInfo.VisitorIP = itemArchives.VisitorIP;
                        //访客地址
                        leadsInfo.VisitorLocation = itemArchives.VisitorLocation;
                        //中奖QQ
                        if (itemArchives.WinningQQ <= 0)
                        {
                            leadsInfo.WinningQQ = string.Empty;
                        }
                        else
                        {
                            int winningQQ = itemArchives.WinningQQ;
                            leadsInfo.WinningQQ = winningQQ.ToString();
                        }
                        //摘要
                        leadsInfo.Memo = itemArchives.Remark;
                        // The lead is stored on the chat before the HTTP call because HttpAddLeads
                        // is passed the chat item, not the lead. The chat keeps this lead even if
                        // the submission fails.
                        tempChatItem.TencentTGInfo.LeadsInfo = leadsInfo;

                        // The returned tuple supplies both the success flag and the message shown
                        // on the page.
                        result = DaoTencentAdvert.HttpAddLeads(tempChatItem, tempSwtPoolSyncItem);
                        isSucceed = result.Item1;
                        msg = result.Item2;
                    }
                }
            }
            catch (Exception ee)
            {
                // Any exception during validation or submission replaces the message with a
                // generic one and is logged under this class's full name. State stays false.
                msg = "提交线索失败";
                ErrorLog.AddErrorLog(ee, GetType().FullName);
            }
            jInfo.Add("State", isSucceed);
            jInfo.Add("Msg", msg);
            // On success, the chat is looked up again by state and its stored LeadsInfo is
            // returned as Data.
            if (isSucceed)
            {
                LrCommonHelper.VerifyChat(state, out chatInfo);
                jInfo.Add("Data", JToken.FromObject(chatInfo.TencentTGInfo.LeadsInfo));
            }
            string strResult = jInfo.ToString(Formatting.None);
            // The result JSON is placed directly inside the callback call as its argument.
            browser.ExecuteJavascript("AsyncQuickMenuCallBack(" + strResult + ")", "about:blank");
        }

        /// <summary>
        /// 获取快捷语句
        /// </summary>
        /// <param name="a"></param>
        private void AsyncQuickSentence(object a)
        {
            #region 定义变量
            JArray data = new JArray();
            bool state = false;
            string msg = string.Empty;
            string isuseCenters = string.Empty;
            string cnits = string.Empty;
            #endregion 定义变量

            try
            {
                // The argument's string form is the id passed to DaoSwtQuick.GetCurrentQuick. That
                // call also outputs two strings that are later joined into QuickCenters.
                string cid = a.ToString();

                List<ModSwtQuickItem> listMod = DaoSwtQuick.GetCurrentQuick(cid, out isuseCenters, out cnits);

                foreach (var item in listMod)
                {
                    // An item is a leaf when no item names it as parent. For example, with A (ID
                    // 1) and B (ID 2, ParentId 1), A is not a leaf and B is.
                    item.IsEndNode = !listMod.Any(p => p.ParentId == item.ID);
                    // Non-leaf items get Order -1 and lose their Html. A leaf with empty Html is
                    // marked IsValid 0.
                    if (item.IsEndNode == false)
                    {
                        item.Order = -1;
                        if (!string.IsNullOrEmpty(item.Html))
                        {
                            item.Html = string.Empty;
                        }
                    }
                    if (item.IsEndNode == true && string.IsNullOrEmpty(item.Html))
                    {
                        item.IsValid = 0;
                    }
                }
                listMod = listMod.ToList();
                if (listMod != null)
                {
                    int l = 0, f = -1;
                    // l and f start at 0 and -1 and are passed by ref to esM4UqWnAPK together with
                    // data and the list.
                    esM4UqWnAPK(data, listMod, ref l, ref f);
                    // When l ends equal to the item count and the list is not empty, data is
                    // cleared and rebuilt from every item, each with Order 999999999. A made-up
                    // "新建快捷" item with ID 999999999, ParentId -1 and Order -1 is added at the end.
                    if (l == listMod.Count && listMod.Count > 0)
                    {
                        data.Clear();

                        foreach (var item in listMod)
                        {
                            item.Order = 999999999;
                            data.Add(JObject.FromObject(item));
                        }

                        ModSwtQuickItem dataModel = new ModSwtQuickItem();
                        dataModel.CompanyId = isuseCenters;
                        dataModel.ID = 999999999;
                        dataModel.Title = "新建快捷";
                        dataModel.ParentId = -1;
                        dataModel.Order = -1;
                        dataModel.ImageId = -1;
                        dataModel.IsDel = 0;
                        dataModel.Html = "";
                        dataModel.NodeType = 0;
                        dataModel.BackgroundImg = "";
                        data.Add(JObject.FromObject(dataModel));
                    }
                }
                state = true;
            }
            catch (Exception e)
            {
                // Msg carries the full exception text. Data may still hold any items added before
                // the failure.
                msg = e.ToString();
                ErrorLog.AddErrorLog(e, GetType().FullName);
            }
            JObject j = new JObject();
            j.Add("State", state);
            j.Add("Msg", msg);
            j.Add("Data", data);
            // For example, "a" and "b" become "a,b", and two empty values become ",".
            j.Add("QuickCenters", isuseCenters + "," + cnits);
            //用于判断坐席有没有快捷菜单权限
            j.Add("isQuick", EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.IsQuick);
            string strResult = j.ToString(Formatting.None);
            browser.ExecuteJavascript("AsyncQuickSentenceCallBack(" + strResult + ")", "about:blank");
            // This callback runs after the main one, only when IsUseQuick is false. The IsQuick
            // setting is sent separately in the payload as isQuick.
            if (!EllaTec.Codes.Pool.AsApplication.SystemSettingInfo.IsUseQuick)
            {
                browser.ExecuteJavascript("QuickNoPermission()", "about:blank");
            }
        }
    }
}
