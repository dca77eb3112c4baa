/*
 * Turns chat sessions from AsApplication.ChatList into outgoing models: a visitor's page-browsing
 * track, a single message record, and a leave-message model. FillMsgModel finds the session by id
 * and then the message within it. It maps the message's source and type to strings, then looks for
 * contact details in the text in several regex passes. Each pass uses matchMatch with patterns
 * kept in static fields of this partial class and removes what it found before the next pass.
 * getAddHtml runs a last pass only when nothing was found so far. Every method except getAddHtml
 * catches its own exceptions, logs them through ErrorLog and returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
    /// <summary>
    /// 业务方法公共类
    /// </summary>
    public static partial class DRAVONIABusinessUtil
    {
        /// <summary>
        /// 获取会话访客浏览轨迹
        /// </summary>
        /// <param name="chatItem">访客</param>
        /// <returns>会话访客浏览轨迹</returns>
        public static TrackModel FillTrackModel(ModChatItem chatItem)
        {
            try
            {
                // Sessions that DRAVONIACommonUtil.isSatisfySite rejects produce no track model at
                // all, not an empty one.
                if (!DRAVONIACommonUtil.isSatisfySite(chatItem))
                {
                    return null;
                }

                TrackModel trackModel = new TrackModel();
                trackModel.EnumThemeType = 0;
                trackModel.VisitorId = chatItem.VisitorId;
                trackModel.SessionID = chatItem.SessionID;
                trackModel.VisUniqueId = BusinessUtil.GetUniqueID(chatItem);

                trackModel.TrackList = new List<TrackItem>();

                // With no SwtTrackInfos the model is still returned, with an empty TrackList.
                if (chatItem.SwtTrackInfos != null)
                {
                    for (int ti = 0; ti < chatItem.SwtTrackInfos.Count; ti++)
                    {
                        TrackItem trackItem = new TrackItem();

                        ModSwtTrackInfo trackInfo = chatItem.SwtTrackInfos[ti];

                        // Entries whose PageUrl is empty are dropped, so TrackList can be shorter
                        // than SwtTrackInfos and keeps the order of the entries that remain.
                        if (StringUtil.IsNotEmpty(trackInfo.PageUrl))
                        {
                            trackItem.PageUrl = trackInfo.PageUrl;
                            trackItem.Title = trackInfo.PageTitle;
                            trackItem.Time = BusinessUtil.NewBaseDateTime(trackInfo.Time).ToString();
                            trackModel.TrackList.Add(trackItem);
                        }
                    }
                }

                return trackModel;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DRAVONIA获取会话访客浏览轨迹");
                return null;
            }
        }

        #region 自定义业务方法

        /// <summary>
        /// 获取留言的实体类
        /// </summary>
        /// <param name="chatItem">访客</param>
        /// <param name="seid">客服ID</param>
        /// <param name="eType">留言内容</param>
        /// <param name="time">留言时间</param>
        /// <returns>留言model</returns>
        private static LeaveMessageModel LMModel(object chatItem, object seid, object eType, DateTime time)
        {
            
            // The casts to ModChatItem and JObject throw on a wrong argument type; the catch below
            // logs that and returns null.
            try
            {
                bool fillSuccess = false;
                LeaveMessageModel model = new LeaveMessageModel();
                model.EnumThemeType = 0;
                model.VisitorId = ((ModChatItem)chatItem).VisitorId;
                model.VisUniqueId = BusinessUtil.GetUniqueID((ModChatItem)chatItem);
                model.SessionID = ((ModChatItem)chatItem).SessionID;

                ((JObject)eType).Properties().ToList().ForEach(delegate(JProperty myJProperty)
                {
                });

                // The model is returned only when fillSuccess is true; otherwise the caller gets
                // null, the same as on an exception.
                if (fillSuccess)
                {
                    return model;
                }

                return null;

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DRAVONIA获取留言的实体类");
                return null;
            }
        }

        /// <summary>
        /// JAVA消息通知用-获取消息记录数据 
        /// </summary>
        /// <param name="sessionid">会话唯一编号</param>
        /// <param name="kind">内容类型</param>
        /// <param name="text">文本</param>
        /// <param name="id">会话消息编号</param>
        /// <param name="time">留言时间</param>
        /// <returns>消息记录model</returns>
        public static MsgModel FillMsgModel(string sessionid, int kind, string text, int id, DateTime time)
        {
            try
            {
                // The session is looked up by sessionid in the shared ChatList; an unknown id
                // yields null here and the method returns null.
                var chatItem = (ModChatItem)AsApplication.ChatList[sessionid];
                if (chatItem == null)
                {
                    return null;
                }

                if (!DRAVONIACommonUtil.isSatisfySite(chatItem))
                {
                    return null;
                }

                var msgs = chatItem.GetChatMsgs;
                // The message is chosen by its ID within this session; when no message has that
                // id, no model is built.
                var chatMsg = (ModChatMsgItem)msgs.Find(m => m.ID == id);
                if (chatMsg == null)
                {
                    return null;
                }

                MsgModel model = new MsgModel();

                model.EnumThemeType = 0;
                model.VisitorId = chatItem.VisitorId;
                model.VisUniqueId = BusinessUtil.GetUniqueID(chatItem);
                model.SessionID = chatItem.SessionID;
                model.WebUrl = chatItem.WebUrl;

                MsgItem mitem = new MsgItem();
                model.MsgList.Add(mitem);

                // MsgID is the value HSStringUtil.MD5 returns for the visitor id, unique id,
                // session id, the text argument and the formatted time, joined in that order.
                mitem.MsgID = DRAVONIAWX.EntWebUtil.HSStringUtil.MD5(model.VisitorId + model.VisUniqueId + model.SessionID + text + BusinessUtil.NewBaseDateTime(time).ToString());

                // Any MsgSource not listed here leaves SenderType as MsgItem initialises it.
                switch (chatMsg.MsgSource)
                {
                    case EnumMsgSource.System:
                        mitem.SenderType = "system";
                        break;
                    case EnumMsgSource.Visitor:
                        mitem.SenderType = "member";
                        break;
                    case EnumMsgSource.Operator:
                        mitem.SenderType = "service";
                        break;
                    case EnumMsgSource.Track:
                        mitem.SenderType = "track";
                        break;
                    case EnumMsgSource.Evaluate:
                        mitem.SenderType = "evaluate";
                        break;
                    case EnumMsgSource.LeaveTelephone:
                        mitem.SenderType = "LeaveTelephone";
                        break;
                    case EnumMsgSource.LeaveMsg:
                        mitem.SenderType = "LeaveMsg";
                        break;
                    case EnumMsgSource.VisotorInfoCaiji:
                        mitem.SenderType = "VisotorInfoCaiji";
                        break;
                    case EnumMsgSource.FormSystem:
                        mitem.SenderType = "FormSystem";
                        break;
                }

                // Kind is set the same way; a message type outside these five cases leaves Kind
                // unset by this method.
                switch (chatMsg.MsgType)
                {
                    case EnumMsgType.Text:
                        mitem.Kind = "text";
                        break;
                    case EnumMsgType.Voice:
                        mitem.Kind = "voice";
                        break;
                    case EnumMsgType.Image:
                        mitem.Kind = "image";
                        break;
                    case EnumMsgType.File:
                        mitem.Kind = "file";
                        break;
                    case EnumMsgType.Video:
                        mitem.Kind = "video";
                        break;
                }
                mitem.Text = chatMsg.Content;
                mitem.SiteOperatorUniqueId = BusinessUtil.GetSiteOperatorUniqueId(chatMsg);

                #region 查询有没有手机号
                List<string> phoneInfoList = new List<string>();
                List<string> visotorInformList = new List<string>();
                string text_lef = "";
                // Contact extraction runs only for text messages with non-empty Info. It scans the
                // Text field deserialised from Info as MsgInfo, not chatMsg.Content.
                if (EnumMsgType.Text == chatMsg.MsgType && StringUtil.IsNotEmpty(chatMsg.Info))
                {
                    text_lef = ((MsgInfo)JsonHelper.DeserializeJsonToObject(chatMsg.Info, typeof(MsgInfo))).Text;
                    if (phoneInfoList != null)
                    {
                        // First pass: every match of the pattern in T50dMK3hid is kept as is and
                        // cut out of text_lef, so later passes cannot match the same characters
                        // again.
                        List<string> kk2 = matchMatch(text_lef, T50dMK3hid);
                        if (kk2 != null && kk2.Count() > 0)
                        {
                            phoneInfoList.AddRange(kk2);
                            foreach (string vcString in kk2)
                            {
                                text_lef = text_lef.Replace(vcString, "");
                            }
                            CustomLog.AddDevLog(CustomLog.LogChannel.DRAVONIA, "匹配正常的手机号:" + kk2 + ";文本：" + text_lef + ";");
                        }
                    }
                    if (phoneInfoList != null)
                    { 
                        // Second pass: matches of QZvdVXk3FX are removed from the text whether or
                        // not they are kept. A match is kept only when its first three characters
                        // are in LakdJA7QEE or its first four are in xq3dZDP8My.
                        List<string> kk = matchMatch(text_lef, QZvdVXk3FX);
                        if (kk != null && kk.Count() > 0)
                        {
                            foreach (string s in kk)
                            {
                                // A match shorter than four characters whose first three are not
                                // in LakdJA7QEE throws in Substring, and the outer catch returns
                                // null for the whole message.
                                if (LakdJA7QEE.Contains(s.Substring(0, 3)) || xq3dZDP8My.Contains(s.Substring(0, 4)))
                                {
                                    // Kept matches are normalised by removing hyphens and spaces,
                                    // e.g. "12-34 56" becomes "123456".
                                    string visotorInform = s.Replace("-", "").Replace(" ", "");
                                    phoneInfoList.Add(visotorInform);
                                    CustomLog.AddDevLog(CustomLog.LogChannel.DRAVONIA, "匹配含-的手机号:" + visotorInform + ";文本：" + text_lef + ";");
                                }
                                text_lef = text_lef.Replace(s, "");
                            }

                        }
                    }
                    if (visotorInformList != null)
                    {
                        // Third pass: matches of TgHd7vsJhQ go to visotorInformList instead of the
                        // phone list, and are also cut from the text.
                        List<string> kk1 = matchMatch(text_lef, TgHd7vsJhQ);
                        if (kk1 != null && kk1.Count() > 0)
                        {
                            visotorInformList.AddRange(kk1);
                            foreach (string vcString in kk1)
                            {
                                text_lef = text_lef.Replace(vcString,"");
                            }
                        }
                    }
                }

                // Only the first entry of each list is reported; either list being non-empty marks
                // the message as having left contact details.
                if (phoneInfoList.Count() > 0)
                {
                    mitem.IsLeftContact = "1";
                    mitem.PhoneInfo = phoneInfoList[0];
                }
                if (visotorInformList.Count() > 0)
                {
                    mitem.IsLeftContact = "1";
                    mitem.VisotorInform = visotorInformList[0];
                }
                #endregion

                // getAddHtml adds anything it finds to phoneInfoList and may set PhoneInfo and
                // IsLeftContact on mitem.
                text_lef = getAddHtml(mitem, phoneInfoList, text_lef);
                mitem.Time = BusinessUtil.NewBaseDateTime(time).ToString();
                mitem.Sequence = BusinessUtil.NewBaseDateTime(chatMsg.Date).ToString();
                // ReceiverType depends on the contact flag: "service" when any contact was
                // detected above or in getAddHtml, otherwise "member".
                mitem.ReceiverType = mitem.IsLeftContact == "1" ? "service" : "member";
                return model;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DRAVONIA获取消息记录数据");
                return null;
            }
        }

        /// <summary>
        ///  添加特殊行为前端显示内容
        /// </summary>
        /// <param name="mitem">消息项</param>
        /// <param name="phoneInfoList">已匹配的手机号</param>
        /// <param name="text_lef">剩余文本</param>
        /// <returns>去除手机号后的文本</returns>
        private static string getAddHtml(object mitem, List<string> phoneInfoList, object text_lef)
        {
            // From FillMsgModel this branch is reached only when both earlier lists were empty, so
            // phoneInfoList starts empty here and PhoneInfo below is the first value found in this
            // pass.
            if (((MsgItem)mitem).IsLeftContact != "1")
            {
                if (BelnoRix.IsNotEmpty((string)text_lef))
                {
                    // Matches of M27d8Wej7V that are six characters or shorter are ignored.
                    List<string> kk = matchMatch(text_lef, M27d8Wej7V);
                    if (kk != null && kk.Count() > 0)
                    {
                        foreach (string s in kk)
                        {
                            if (s.Length > 6)
                            {
                                // Full-width colon, parentheses and comma and the character 是 are
                                // stripped before testing. For example "客户：12345678" becomes
                                // "客户12345678", which fails the first test and reaches the 客户
                                // branch with "12345678".
                                string t = s.Replace("：", "").Replace("（", "").Replace("）", "").Replace("，", "").Replace("是", "");
                                if (StringUtil.IsPhoneNumber(t))
                                {
                                    // Only the cleaned value t goes into the list, but the
                                    // original match s is what is removed from the text.
                                    text_lef = ((string)text_lef).Replace(s, "");
                                    phoneInfoList.Add(t);
                                    CustomLog.AddDevLog(CustomLog.LogChannel.DRAVONIA, "手机号:" + t + ";文本：" + text_lef + ";");
                                }
                                else if (t.StartsWith("客户") && StringUtil.IsPhoneNumber(t.Substring(2)))
                                {
                                    text_lef = ((string)text_lef).Replace(s, "");
                                    phoneInfoList.Add(t.Substring(2));
                                    CustomLog.AddDevLog(CustomLog.LogChannel.DRAVONIA, "手机号客户:" + t.Substring(2) + ";文本：" + text_lef + ";");
                                }
                                else
                                {
                                    // Fallback: when the pattern QZvdVXk3FX matches anywhere in t,
                                    // the whole match s is removed from the text. Only sub-matches
                                    // passing the same prefix lists are kept, and unlike in
                                    // FillMsgModel they keep hyphens and spaces.
                                    List<string> kk1 = matchMatch(t, QZvdVXk3FX);
                                    if (kk1 != null && kk1.Count() > 0)
                                    {
                                        text_lef = ((string)text_lef).Replace(s, "");
                                        foreach (string vk in kk1)
                                        {
                                            if (LakdJA7QEE.Contains(vk.Substring(0, 3)) || xq3dZDP8My.Contains(vk.Substring(0, 4)))
                                            {
                                                phoneInfoList.Add(vk);
                                                CustomLog.AddDevLog(CustomLog.LogChannel.DRAVONIA, "匹配输出进行替换:" + vk + ";文本：" + text_lef + ";");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Unlike FillMsgModel, PhoneInfo is trimmed here.
                    if (phoneInfoList.Count() > 0)
                    {
                        ((MsgItem)mitem).IsLeftContact = "1";
                        ((MsgItem)mitem).PhoneInfo = phoneInfoList[0].Trim();
                    }
                }

            }
            // When the branch is skipped, the text comes back unchanged.
            return (string)text_lef;
        }
        /// <summary>
        /// 正则匹配，返回匹配到的字符串列表
        /// </summary>
        /// <param name="text">文本</param>
        /// <param name="SuXia">正则表达式</param>
        /// <returns>匹配到的字符串列表</returns>
        private static List<string> matchMatch(object text, object SuXia)
        {
            try
            {
                List<string> phoneListss = new List<string>();
                // text and SuXia are cast to string and used as the input and the pattern. A null
                // text or an invalid pattern throws, and the catch returns null, which is why
                // callers check for null as well as Count.
                System.Text.RegularExpressions.MatchCollection mcc = System.Text.RegularExpressions.Regex.Matches((string)text, (string)SuXia);
                if (mcc.Count > 0)
                {
                    for (int i = 0; i < mcc.Count; i++)
                    {
                        phoneListss.Add(mcc[i].Value);
                    }
                }
                // No match gives an empty list, not null; values keep the order they occur in the
                // text.
                return phoneListss;
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "PD-匹配手机号");
                return null;
            }
        }

        /// <summary>
        /// 提取访客信息字段
        /// </summary>
        /// <param name="hexString">文本</param>
        /// <returns>匹配到的访客信息</returns>
        private static string hexStringToString(object hexString)
        {
            try
            {
                // Only the first occurrence is used. The lazy group stops at the first comma after
                // the key, so a value containing a comma is cut short.
                System.Text.RegularExpressions.Match ma = System.Text.RegularExpressions.Regex.Match((string)hexString, "\"visotorInform\":(.*?),");
                bool aaa = false;
                string asd = "";
                while (ma.Success)
                {
                    aaa = true;
                    // The whole match is returned, key and trailing comma included, not just the
                    // group. For {"visotorInform":"a","x":1} the result is "visotorInform":"a",
                    // with the quotes and comma kept.
                    asd = (string)ma.ToString();
                    break;
                }
                if (aaa)
                {
                    return asd;
                }
                else
                {
                    // No match gives an empty string; a null argument throws inside Regex.Match,
                    // and the catch below returns null instead.
                    return "";
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "DRAVONIA_单字符串十六进制转正常字符串");
                return null;
            }
        }

        #endregion
    }
}
