/*
 * Turns one chat into the two payloads sent for this customer. FillChatModel builds a ChatModel
 * from the chat item, the landing-page extension JSON in LandPage.AppendInfoObj and the visitor
 * info. It first sets a chat class, then fills contact, source and ad-platform fields.
 * FillEventModel builds a smaller EventModel for an "End" action. Both return null right away when
 * the SentBy check in SwtUtil fails. Both also catch every exception, log it under their own tag
 * and return null, so callers must treat null as "nothing to send".
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.DingZhi.DRAVONIA
{
    /// <summary>
    /// 企业服务-360广告-客户标识：DRAVONIA
    /// </summary>
    public static partial class DRAVONIABusinessUtil
    {
        /// <summary>
        /// 根据聊天的信息，生成JS信息
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static ChatModel FillChatModel(ModChatItem chatItem, ModSwtPoolSyncItem swtItem, string kind = null, string text = null)
        {
            // Everything below sits inside this try, so any exception from a missing member or a
            // failed cast is logged and turned into a null result instead of reaching the caller.
            try
            {
                // The filter runs before the DRAVONIA log line, so chats rejected here leave no
                // user-log entry.
                if (!SwtUtil.IsNotNullAndNotAdvSentBy116(chatItem.SentBy))
                {
                    return null;
                }

                // The direct cast throws if AppendInfoObj holds some other kind of object. Every
                // later jobj_ext.Value lookup depends on this object, so such a chat ends in the
                // catch block.
                JObject jobj_ext = (JObject)chatItem.LandPage.AppendInfoObj;

                //通过chatItem.VisitorId查找历史设备ID
                ModVisitorArchivesItem visitorArchivesItem = AsApplication.VisitorArchivesList.GetItem(chatItem.VisitorId);

                CustomLog.LogChannel.DRAVONIA.LogUser($"[{kind}],chatId:{chatItem.ChatId},statusTrack:{chatItem.StatusTrack},text:{text}");

                // From here on the model is filled field by field, and later blocks overwrite
                // earlier ones. Keep that order when adding fields.
                ChatModel result = new ChatModel();
                result.ActionType = "ZiXunContent";//默认咨询发送的是ZiXunContent
                result.ChatId = chatItem.ChatId;
                result.VisitorID = chatItem.VisitorId;

                result.SiteID = chatItem.AppID;
                // ScreenWindow is the enum's numeric value as text, so a location whose underlying
                // value is 2 is sent as "2". FillEventModel uses GetCurrentRightScreenWindow
                // instead.
                result.ScreenWindow = ((int)chatItem.ChatWindowLocation).ToString();
                // This first pass sets ChatClass from the window type. The block below replaces it
                // in most cases.
                switch (chatItem.ChatWindow)
                {
                    case EnumChatWindowType.SWTChatWindow:
                        result.ChatClass = "Chat_Swt";
                        break;
                    case EnumChatWindowType.LandPageChatWindow:
                        //弹窗、侧边栏（方式一、方式二）
                        result.ChatClass = "Chat_LandPage";
                        break;
                    default:
                        result.ChatClass = "SelfDefine";
                        break;
                }

                //这里查找最原始的来源
                if (chatItem.LandPage.IsAdvChatOriginalFromMdPage)
                {
                    // The original-source flag takes precedence over both the window type and the
                    // app type.
                    result.ChatClass = "Chat_LandPage";//如果是独立页来源，则ChatClass=Chat_LandPage
                }
                else
                {
                    // The app type replaces the window-based class only where a case assigns one.
                    // For ALiOcpcTG, QQAdvert and TG360, a source type outside the two tested
                    // values, or an app type with no case here, keeps the value from the window
                    // switch. For example, a TG360 chat from a landing-page window with another
                    // source type stays "Chat_LandPage".
                    switch (chatItem.AppType)
                    {
                        case Model.Enum.EnumAppType.SWT:
                            result.ChatClass = "Chat_Swt";
                            break;
                        case Model.Enum.EnumAppType.BDTG:
                            //4、百度：通过Swt来的需要返回Chat_Swt，其余返回SelfDefine
                            if ((chatItem.BaiduTuiGuangInfo.BdtgSourceType == Model.Enum.EnumBdtgSourceType.Swt))
                            {
                                result.ChatClass = "Chat_Swt";
                            }
                            else if ((chatItem.BaiduTuiGuangInfo.BdtgSourceType == Model.Enum.EnumBdtgSourceType.ZhiNengZiXun))
                            {
                                result.ChatClass = "SelfDefine";
                            }
                            else if ((chatItem.BaiduTuiGuangInfo.BdtgSourceType == Model.Enum.EnumBdtgSourceType.NewZhiNengZiXun))
                            {
                                result.ChatClass = "SelfDefine";
                            }
                            else
                            {
                                result.ChatClass = "SelfDefine";
                            }
                            break;
                        case Model.Enum.EnumAppType.ALiOcpcTG:
                            //5.1、阿里：通过Swt来的返回Chat_Swt，通过智能咨询来的返回SelfDefine
                            if ((chatItem.ShenMaTGInfo.SourceType == Model.Enum.EnumShenMaTG.EnumShenMaTGSourceType.Chat_Swt))
                            {
                                result.ChatClass = "Chat_Swt";
                            }
                            else if ((chatItem.ShenMaTGInfo.SourceType == Model.Enum.EnumShenMaTG.EnumShenMaTGSourceType.Chat_ShenMaZNZX))
                            {
                                result.ChatClass = "SelfDefine";
                            }
                            break;
                        case Model.Enum.EnumAppType.QQAdvert:
                            //5.1、腾讯：通过Swt来的返回Chat_Swt，通过智能咨询来的返回SelfDefine
                            if ((chatItem.TencentTGInfo.SourceType == Model.Enum.EnumTencentTG.EnumTencentTGSourceType.Chat_Swt))
                            {
                                result.ChatClass = "Chat_Swt";
                            }
                            else if ((chatItem.TencentTGInfo.SourceType == Model.Enum.EnumTencentTG.EnumTencentTGSourceType.Chat_TencentZNZX))
                            {
                                result.ChatClass = "SelfDefine";
                            }
                            break;
                        case Model.Enum.EnumAppType.TG360:
                            //通过Swt来的需要返回Chat_Swt，通过360来的返回SelfDefine
                            if ((chatItem.TG360Info.SourceType == Enum360TG.Enum360TGSourceType.Chat_Swt))
                            {
                                result.ChatClass = "Chat_Swt";
                            }
                            else if ((chatItem.TG360Info.SourceType == Enum360TG.Enum360TGSourceType.Chat_360))
                            {
                                result.ChatClass = "SelfDefine";
                            }
                            break;
                        // These app types are always "SelfDefine", whatever window the chat came
                        // through.
                        case Model.Enum.EnumAppType.WB:
                        case Model.Enum.EnumAppType.LKB:
                        case Model.Enum.EnumAppType.BDMA:
                        case Model.Enum.EnumAppType.WeChat:
                        case Model.Enum.EnumAppType.JQR:
                        case Model.Enum.EnumAppType.TouTiao:
                        case Model.Enum.EnumAppType.DouYin:
                        case Model.Enum.EnumAppType.DouYinKF:
                        case Model.Enum.EnumAppType.XiaoyuXiaoke:
                        case Model.Enum.EnumAppType.ByteDanceTG:
                        case Model.Enum.EnumAppType.SouGouTG:
                        case Model.Enum.EnumAppType.QQKF:
                            result.ChatClass = "SelfDefine";
                            break;
                    }

                }

                result.ChatStartTime = chatItem.LastActiveTime;
                result.ZXContentTime = chatItem.FirstVisitTime;
                result.PageURL = chatItem.LastPageUrl;
                result.PageTitle = jobj_ext.Value<string>("LandPageName");

                if (!chatItem.VisitSource.IsNullOrWhiteSpace())
                {
                    try
                    {
                        // VisitSource is split on '|'. When there are at least two segments, the
                        // second is URL-decoded and used, so "x|a%20b|c" gives "a b". With one
                        // segment the text is used as is. Any error here is swallowed and leaves
                        // VisitSource unset.
                        string[] vsArray = chatItem.VisitSource.Split('|');
                        if (vsArray.Length > 1)
                        {
                            result.VisitSource = HttpUtility.UrlDecode(vsArray[1]);
                        }
                        else
                        {
                            result.VisitSource = vsArray[0];
                        }
                    }
                    catch
                    {
                    }
                }

                // VisitorUserInfo is read as a JSON dictionary. An explicit "ZiXunTitle" entry
                // wins. Otherwise the first '|' segment of HiddenPrompt is used, so "Title|rest"
                // gives "Title". A null HiddenPrompt throws here and ends in the catch block.
                if (((IDictionary<String, JToken>)chatItem.VisitorUserInfo).ContainsKey("ZiXunTitle"))
                    result.ZXTitle = (String)chatItem.VisitorUserInfo["ZiXunTitle"];
                else
                    result.ZXTitle = chatItem.HiddenPrompt.Split('|')[0];

                // The message keeps the whole HiddenPrompt, including any segments after the
                // title.
                result.ZXMessage = chatItem.HiddenPrompt;
                result.VisitArea1 = jobj_ext.Value<string>("Area1");
                result.VisitArea2 = jobj_ext.Value<string>("Area2");
                // This test reads the final ChatClass, so it must stay after the classification
                // above. The agent id is only looked up for Swt and landing-page chats.
                if (result.ChatClass == "Chat_Swt" || result.ChatClass == "Chat_LandPage")
                {
                    if (chatItem.SwtTrackInfos.Count > 0)
                    {
                        List<String> alladId = new List<string>();
                        // Only track entries flagged IsKefu count. Their user names are taken in
                        // list order and mapped through GetRealKefuId, and empty names and empty
                        // mapped ids are dropped.
                        foreach (string theid in chatItem.SwtTrackInfos.Where(x => x.IsKefu).Select(p => p.UserName).ToArray())
                        {
                            if (!string.IsNullOrEmpty(theid))
                            {
                                var newid = GetRealKefuId(theid);
                                if (newid.IsNotNullOrEmpty())
                                {
                                    alladId.Add(newid);
                                }
                            }
                        }
                        // The first remaining id wins, or null if none is left. When SwtTrackInfos
                        // is empty, ChatUSERID is never assigned.
                        result.ChatUSERID = alladId.Where(x => x.IsNotEmpty()).FirstOrDefault();
                    }
                }

                result.VisitKeyword = jobj_ext.Value<string>("SearchWord");
                // Keyword text with a label is cut at the full-width colon '：' and the second
                // segment is kept, so "关键词：abc" becomes "abc". This value may be replaced again by
                // the ad-platform block below.
                if (result.VisitKeyword != null && result.VisitKeyword.Contains("关键词："))
                {
                    if (result.VisitKeyword.Split('：').Length >= 2)
                    {
                        result.VisitKeyword = result.VisitKeyword.Split('：')[1];
                    }
                }
                // The visit count comes from the chat app's own records for this visitor id, not
                // from the extension JSON.
                result.VisitCounts = Dto.AsChatApp.FillVisitCounts(chatItem.VisitorId);
                result.DeviceType = jobj_ext.Value<string>("DeviceType");
                result.SWTName = jobj_ext.Value<string>("CompanyName");
                result.WXName = jobj_ext.Value<string>("WebsiteName");

                // The visitor's name comes first, and the extension "AreaPos" value is only a
                // fallback.
                result.VisitNoteUser = chatItem.VisitorUserInfo.VisitorName ?? jobj_ext.Value<string>("AreaPos");
                result.QQ = jobj_ext.Value<string>("ClientQQ");
                result.WX = jobj_ext.Value<string>("ClientWeChat");
                result.MobilePhone = jobj_ext.Value<string>("ClientMobile");
                // A phone from visitor info, or failing that the extension "ExtraPhone", replaces
                // the ClientMobile value set just above. Only its first '|' segment is kept, so
                // "A|B" gives "A". When both sources are empty, the extension ClientMobile stays.
                string mp = chatItem.VisitorUserInfo.ClientMobile ?? jobj_ext.Value<string>("ExtraPhone");
                if (!string.IsNullOrEmpty(mp))
                {
                    string[] mpp = mp.Split('|');
                    if (mpp.Length > 0) result.MobilePhone = mpp[0];
                }


                result.TelePhone = jobj_ext.Value<string>("ClientTel");
                result.Email = jobj_ext.Value<string>("ClientEmail");
                result.VisitNote = chatItem.VisitorUserInfo.VisitorNote;

                // The flag is sent as the string "1" or "0", not as a boolean.
                result.IsVisitorWhiteList = chatItem.IsWhiteList ? "1" : "0";


                result.VisitRemark = jobj_ext.Value<string>("WxRemark");
                // Each of these two fields uses the more specific visitor value and falls back to
                // the coarser IP-based or partial area when it is null.
                result.VisitAddr = chatItem.VisitorUserInfo.VisitorAddress ?? chatItem.VisitorUserInfo.VisitorIpPos;
                result.VisitArea = chatItem.VisitorUserInfo.VisitorAreaPos ?? chatItem.VisitorUserInfo.VisitorAreaPosPart;
                result.VisitOS = Ex_EllaTecCore.GetOSName(chatItem.VisitorUserInfo.VisitorOS);
                result.CsZiXunUrl = jobj_ext.Value<string>("CsZiXunUrl");
                result.CsZiXunData = chatItem.CsZiXunData;
                result.CsZiXunDevice = jobj_ext.Value<string>("CsZiXunDevice");

                // New visitors are labelled "新客户" and returning ones "老客户".
                result.VisitUserType = chatItem.IsNewVisitor ? "新客户" : "老客户";

                result.CsZiXunPosition = jobj_ext.Value<string>("CsZiXunPosition");


                // This block runs last on purpose. For the five ad platforms, when their info
                // object is present, it overwrites VisitKeyword from the extension JSON and fills
                // the engine, title, creative and plan fields. VisitUrl is blanked for all of them
                // except ByteDance, which uses SourceUrl. Other app types leave these fields
                // unset.
                if (chatItem.AppType == EnumAppType.BDTG && chatItem.BaiduTuiGuangInfo != null)
                {
                    result.VisitEngine = chatItem.BaiduTuiGuangInfo.ReferCT;
                    result.VisitKeyword = chatItem.BaiduTuiGuangInfo.Word;
                    result.VisitUrl = "";
                    result.VisitTitle = "";
                    result.VisitARQID = chatItem.BaiduTuiGuangInfo.AdPriceSign;
                    // Numeric plan and creative ids are turned into text. For Tencent and
                    // ByteDance these values are passed through without conversion.
                    result.VisitPlanID = chatItem.BaiduTuiGuangInfo.AdPlanId.ToString();
                }
                else if (chatItem.AppType == EnumAppType.ALiOcpcTG && chatItem.ShenMaTGInfo != null)
                {
                    result.VisitEngine = chatItem.ShenMaTGInfo.ReferCT;
                    result.VisitKeyword = chatItem.ShenMaTGInfo.KeyWord;
                    result.VisitUrl = "";
                    result.VisitTitle = chatItem.ShenMaTGInfo.TitleName;
                    result.VisitARQID = chatItem.ShenMaTGInfo.CreativtId.ToString();
                    result.VisitPlanID = chatItem.ShenMaTGInfo.PlanId.ToString();
                }
                else if (chatItem.AppType == EnumAppType.QQAdvert && chatItem.TencentTGInfo != null)
                {
                    result.VisitEngine = chatItem.TencentTGInfo.ReferCT;
                    result.VisitKeyword = chatItem.TencentTGInfo.Word;
                    result.VisitUrl = "";
                    result.VisitTitle = chatItem.TencentTGInfo.TitleName;
                    result.VisitARQID = chatItem.TencentTGInfo.CreativeId;
                    result.VisitPlanID = chatItem.TencentTGInfo.AdAccoutPlanId;
                }
                else if (chatItem.AppType == EnumAppType.TG360 && chatItem.TG360Info != null)
                {
                    result.VisitEngine = chatItem.TG360Info.ReferCT;
                    result.VisitKeyword = chatItem.TG360Info.Words;
                    result.VisitUrl = "";
                    result.VisitTitle = chatItem.TG360Info.TitleName;
                    result.VisitARQID = chatItem.TG360Info.IdeaId.ToString();
                    result.VisitPlanID = chatItem.TG360Info.PlanId.ToString();
                }
                else if (chatItem.AppType == EnumAppType.ByteDanceTG && chatItem.ByteDanceTGChatInfo != null)
                {
                    result.VisitEngine = chatItem.ByteDanceTGChatInfo.ReferCT;
                    result.VisitKeyword = chatItem.ByteDanceTGChatInfo.KeyWord;
                    result.VisitUrl = chatItem.ByteDanceTGChatInfo.SourceUrl;
                    result.VisitTitle = chatItem.ByteDanceTGChatInfo.DspName;
                    result.VisitARQID = chatItem.ByteDanceTGChatInfo.CreativeIdStr;
                    result.VisitPlanID = chatItem.ByteDanceTGChatInfo.PromotionIdStr;
                }



                return result;
            }
            catch (Exception exp)
            {
                // The tag names the customer and method, so failures can be told apart in the
                // shared error log.
                ErrorLog.AddErrorLog(exp, "DRAVONIA.FillChatModel");
                return null;
            }
        }

        /// <summary>
        /// 根据聊天的信息，生成JS事件信息
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static EventModel FillEventModel(this ModChatItem chatItem, string EventType, string EventMsg = "")
        {
            // This is an extension on ModChatItem with the same try and null-on-failure contract
            // as FillChatModel. It does not read the landing-page JSON.
            try
            {
                // The same sender filter as FillChatModel applies, so a chat skipped there is also
                // skipped for events.
                if (!SwtUtil.IsNotNullAndNotAdvSentBy116(chatItem.SentBy))
                {
                    return null;
                }

                EventModel result = new EventModel();
                // Every event built here is sent as "End". The caller's EventType becomes
                // CsResult, and EventMsg defaults to an empty string rather than null.
                result.ActionType = "End";
                result.ChatId = chatItem.ChatId;
                result.SiteID = chatItem.AppID;
                result.VisitorID = chatItem.VisitorId;
                result.ScreenLocation = chatItem.ChatWindowLocation.GetCurrentRightScreenWindow();
                result.CsResult = EventType;
                result.CsMessage = EventMsg;
                // RiskFlag is whatever SwtUtil.HaveRob reports for this chat.
                result.RiskFlag = SwtUtil.HaveRob(chatItem);
                return result;
            }
            catch (Exception exp)
            {
                // As in FillChatModel, any failure is logged under its own tag and the caller gets
                // null.
                ErrorLog.AddErrorLog(exp, "DRAVONIA.FillEventModel");
                return null;
            }
        }
    }
}
