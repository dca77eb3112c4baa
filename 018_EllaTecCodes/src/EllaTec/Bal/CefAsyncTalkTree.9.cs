/*
 * Moves a robot-handled chat to a human agent: GotoCustomer reads a chat id from a JSON argument,
 * verifies the chat and its site, checks that manual takeover is allowed, and then picks exactly
 * one transfer route. The route depends first on whether a landing-page customer exists and
 * otherwise on the chat's advertising app type and source type. Most routes build a visitor id
 * with the same fallback chain over the chat's last track record. Some routes queue the work on
 * the thread pool, some call a handler on the current thread, and unmatched chats retry
 * DaoRobot.ToCustomer. Every path ends by sending a flag and a message through ReturnServerResult.
 */
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Web;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.JsonEntity.ShenMaTG;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
namespace EllaTec.Bal
{
    public partial class CefAsyncTalkTree : JSObject
    {
        /// <summary>
        /// NoInlining stops the JIT from folding this method into its callers, so it always runs as
        /// its own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GotoCustomer(object o)
        {
            // Holds the reply for the caller; it is filled only after the try/catch, so it is sent
            // whether or not an exception occurred.
            var result = new JObject();
            // Stays false unless a branch sets it, so any exception thrown before a branch
            // finishes reports failure.
            var isok = false;
            // Stays empty on every successful branch; only caught exceptions and the robot retry
            // loop write a message here.
            var msg = "";
            try
            {
                // A null argument throws from ToString, which lands in the generic catch and
                // yields LrErrorMsg.Error rather than ParamerEmpty.
                var jparam = o.ToString().ToJObject();
                if (jparam == null)
                {
                    // The ParamerEmpty message reaches the caller only if ThrowException raises an
                    // LrException, which the first catch turns into msg.
                    LrException.ThrowException(LrErrorMsg.ParamerEmpty);
                }
                // The JObject indexer gives null for a missing key, so calling ToString on it
                // throws and ends in the generic catch with the error logged.
                var chatid = jparam[TConstHelper.ReadApiAddVisitor__chatid].ToString();
                ModChatItem chatItem;
                ModSwtPoolSyncItem swtSyncItem;
                // Both out values are used by every branch below: chatItem supplies the chat data
                // and swtSyncItem supplies the site name and user id.
                LrCommonHelper.VerifyChatAndSite(chatid, out chatItem, out swtSyncItem);
                // Item1 says whether takeover is allowed and Item2 carries the reason; a refusal
                // stops here, before any transfer is started.
                var isAllowToManualReceive = chatItem.CheckIsCanManualReceiveRobotChat(swtSyncItem);
                if (!isAllowToManualReceive.Item1)
                {
                    LrException.ThrowException(isAllowToManualReceive.Item2);
                }
                // The branches are tested in order and only the first match runs, so a chat with a
                // landing-page customer takes this route whatever its app type is.
                if (chatItem.IsLandPageExistCustomer())
                {
                    var visitor = string.Empty;
                    // No step fills this, so the payload always carries an empty customer name.
                    var customername = string.Empty;
                    // Only the last entry of SwtTrackInfos is read; a null or empty list leaves
                    // the visitor empty.
                    if (chatItem.SwtTrackInfos != null && chatItem.SwtTrackInfos.Count() > 0)
                    {
                        // Takes FormFeature first, then Fromhost, then PageReferrer, stopping at
                        // the first non-empty one; for example, an empty FormFeature with Fromhost
                        // "h1" gives "h1".
                        var swtTrackInfo = chatItem.SwtTrackInfos[chatItem.SwtTrackInfos.Count() - 1];
                        if (swtTrackInfo != null)
                        {
                            visitor = swtTrackInfo.FormFeature;
                            if (visitor.IsEmpty())
                            {
                                visitor = swtTrackInfo.Fromhost;
                            }
                            if (visitor.IsEmpty())
                            {
                                visitor = swtTrackInfo.PageReferrer;
                            }
                        }
                    }
                    var f = new JObject();
                    f[TConstHelper.ReadApiAddVisitor__acount] = swtSyncItem.SwtName;
                    f[TConstHelper.ReadApiAddVisitor__todepart] = chatItem.GetCurrentDepartId();
                    f[TConstHelper.ReadApiAddVisitor__chatid] = chatItem.ChatId;
                    f[TConstHelper.ReadApiAddVisitor__touser] = swtSyncItem.UserID;
                    f[TConstHelper.ReadApiAddVisitor__fromurl] = chatItem.FromUrl;
                    f[TConstHelper.ReadApiAddVisitor__visitor] = visitor;
                    f[TConstHelper.ReadApiAddVisitor__inviteid] = String.Empty;
                    f[TConstHelper.ReadApiAddVisitor__customername] = customername;
                    // The transfer runs later on a pool thread, so setting isok next only means
                    // the work was queued; an exception in that worker is not caught by this
                    // method.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(DaoLandPageServer.TransferVisitorToCS), f);
                    isok = true;
                }
                else if (chatItem.AppType == EnumAppType.BDTG && chatItem.BaiduTuiGuangInfo.SourceType != EnumBdtgSourceType.Swt)
                {
                    var strVisitor_lbid = string.Empty;
                    var strVisitor_unitid = string.Empty;
                    // SupplyPageName is split on the U+001A control character; with 17 or more
                    // fields the unit id comes from index 1 and the lbid from index 16.
                    var strLBQuery = chatItem.PageNameInfo.SupplyPageName.ToStringEx();
                    if (!strLBQuery.IsNullOrEmptyEx())
                    {
                        var arrLBQuery = strLBQuery.Split('\u001A');
                        if (arrLBQuery != null)
                        {
                            // Each index is bounds-checked on its own, so a string with 2 to 16
                            // fields fills only the unit id and leaves the lbid empty.
                            if (arrLBQuery.Length > 1)
                            {
                                strVisitor_unitid = arrLBQuery[1];
                            }
                            if (arrLBQuery.Length > 16)
                            {
                                strVisitor_lbid = arrLBQuery[16];
                            }
                        }
                    }
                    else
                    {
                        // The track-record fallback runs only when SupplyPageName is empty; a
                        // non-empty string that is too short leaves the lbid empty without trying
                        // the track record.
                        if (chatItem.SwtTrackInfos != null && chatItem.SwtTrackInfos.Count() > 0)
                        {
                            var swtTrackInfo = chatItem.SwtTrackInfos[chatItem.SwtTrackInfos.Count() - 1];
                            if (swtTrackInfo != null)
                            {
                                strVisitor_lbid = swtTrackInfo.FormFeature;
                                if (strVisitor_lbid.IsEmpty())
                                {
                                    strVisitor_lbid = swtTrackInfo.Fromhost;
                                }
                                if (strVisitor_lbid.IsEmpty())
                                {
                                    strVisitor_lbid = swtTrackInfo.PageReferrer;
                                }
                            }
                        }
                    }
                    // Same keys as the landing-page payload, except that the customer name slot
                    // carries the unit id parsed above, and an extra unitid key is filled from
                    // GetBaiDu_UnitId.
                    var h = new JObject();
                    h[TConstHelper.ReadApiAddVisitor__acount] = swtSyncItem.SwtName;
                    h[TConstHelper.ReadApiAddVisitor__todepart] = chatItem.GetCurrentDepartId();
                    h[TConstHelper.ReadApiAddVisitor__chatid] = chatItem.ChatId;
                    h[TConstHelper.ReadApiAddVisitor__touser] = swtSyncItem.UserID;
                    h[TConstHelper.ReadApiAddVisitor__fromurl] = chatItem.FromUrl;
                    h[TConstHelper.ReadApiAddVisitor__visitor] = strVisitor_lbid;
                    h[TConstHelper.ReadApiAddVisitor__inviteid] = "";
                    h[TConstHelper.ReadApiAddVisitor__customername] = strVisitor_unitid;
                    h[TConstHelper.ReadApiAddVisitor__unitid] = chatItem.GetBaiDu_UnitId();
                    // Queued on the pool like the landing-page route, so isok reports that the
                    // work was queued, not whether the Baidu transfer succeeded.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(DaoBdtgServer.TransferVisitorToCS), h);
                    isok = true;
                }
                else if (chatItem.AppType == EnumAppType.SouGouTG && chatItem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX)
                {
                    // The Sogou SoGou_P value is preferred; the track-record chain is consulted
                    // only when it is empty.
                    var strPvid_gdtvid = (string)chatItem.SoGouTGInfo.SoGou_P;
                    if (strPvid_gdtvid.IsEmpty())
                    {
                        if (chatItem.SwtTrackInfos != null && chatItem.SwtTrackInfos.Count() > 0)
                        {
                            var swtTrackinfo = chatItem.SwtTrackInfos[chatItem.SwtTrackInfos.Count() - 1];
                            if (swtTrackinfo != null)
                            {
                                strPvid_gdtvid = swtTrackinfo.FormFeature;
                                if (strPvid_gdtvid.IsEmpty())
                                {
                                    strPvid_gdtvid = swtTrackinfo.Fromhost;
                                }
                                if (strPvid_gdtvid.IsEmpty())
                                {
                                    strPvid_gdtvid = swtTrackinfo.PageReferrer;
                                }
                            }
                        }
                    }
                    // This payload mixes ReadApiAddVisitor and ReadApiAddConversion key names, and
                    // the site user id is sent under sitename instead of touser.
                    var i = new JObject();
                    i[TConstHelper.ReadApiAddVisitor__acount] = swtSyncItem.SwtName;
                    i[TConstHelper.ReadApiAddVisitor__todepart] = chatItem.GetCurrentDepartId();
                    i[TConstHelper.ReadApiAddVisitor__chatid] = chatItem.ChatId;
                    // The click id is sent as text through ToString, whatever type SoGou_XRKID
                    // holds.
                    i[TConstHelper.ReadApiAddConversion__clickid] = chatItem.SoGouTGInfo.SoGou_XRKID.ToString();
                    i[TConstHelper.ReadApiAddConversion__visitor] = strPvid_gdtvid;
                    i[TConstHelper.ReadApiAddConversion__customername] = "";
                    i[TConstHelper.ReadApiAddVisitor__sitename] = swtSyncItem.UserID;
                    i[TConstHelper.ReadApiAddVisitor__fromurl] = chatItem.FromUrl;
                    ThreadPool.QueueUserWorkItem(new WaitCallback(DaoSoGouTGServer.AddSearchSoGouTGConversion), i);
                    isok = true;
                }
                else if (chatItem.AppType == EnumAppType.ALiOcpcTG && chatItem.ShenMaTGInfo.SourceType == EnumShenMaTG.EnumShenMaTGSourceType.Chat_ShenMaZNZX)
                {
                    // Same preference as the Sogou route: ShenMa_P first, with the track-record
                    // chain used only when it is empty.
                    var strPvid_gdtvid = (string)chatItem.ShenMaTGInfo.ShenMa_P;
                    if (strPvid_gdtvid.IsEmpty())
                    {
                        if (chatItem.SwtTrackInfos != null && chatItem.SwtTrackInfos.Count() > 0)
                        {
                            var swtTrackinfo = chatItem.SwtTrackInfos[chatItem.SwtTrackInfos.Count() - 1];
                            if (swtTrackinfo != null)
                            {
                                strPvid_gdtvid = swtTrackinfo.FormFeature;
                                if (strPvid_gdtvid.IsEmpty())
                                {
                                    strPvid_gdtvid = swtTrackinfo.Fromhost;
                                }
                                if (strPvid_gdtvid.IsEmpty())
                                {
                                    strPvid_gdtvid = swtTrackinfo.PageReferrer;
                                }
                            }
                        }
                    }
                    // Unlike the other queued routes, this one passes a typed ShenMaTGTransferInfo
                    // to the worker instead of a JObject.
                    var l = new ShenMaTGTransferInfo();
                    l.Acount = swtSyncItem.SwtName;
                    l.Todepart = chatItem.GetCurrentDepartId();
                    l.Chatid = chatItem.ChatId;
                    // The source and first-page URLs come from the ShenMa info (ShenMaZNZXRefer
                    // and ShenMaZNZXPage), not from chatItem.FromUrl.
                    l.Fromurl = chatItem.ShenMaTGInfo.ShenMaZNZXRefer;
                    l.PageFirstFromUrl = chatItem.ShenMaTGInfo.ShenMaZNZXPage;
                    l.Visitor = strPvid_gdtvid;
                    l.Customername = "";
                    l.Sitename = swtSyncItem.UserID;
                    ThreadPool.QueueUserWorkItem(new WaitCallback(DaoShenMaTGServer.AddSearchShenMaTGConversion), l);
                    isok = true;
                }
                else if (chatItem.AppType == EnumAppType.TG360 && chatItem.TG360Info.SourceType == Enum360TG.Enum360TGSourceType.Chat_360)
                {
                    // Starts with no value, so the visitor id for this route is taken from the
                    // track-record chain.
                    String strQihooId = null;
                    if (strQihooId.IsEmpty())
                    {
                        if (chatItem.SwtTrackInfos != null && chatItem.SwtTrackInfos.Count() > 0)
                        {
                            var swtTrackinfo = chatItem.SwtTrackInfos[chatItem.SwtTrackInfos.Count() - 1];
                            if (swtTrackinfo != null)
                            {
                                strQihooId = swtTrackinfo.FormFeature;
                                if (strQihooId.IsEmpty())
                                {
                                    strQihooId = swtTrackinfo.Fromhost;
                                }
                                if (strQihooId.IsEmpty())
                                {
                                    strQihooId = swtTrackinfo.PageReferrer;
                                }
                            }
                        }
                    }
                    // The key layout matches the Sogou payload, including the click id read from
                    // SoGouTGInfo.SoGou_XRKID.
                    var b = new JObject();
                    b[TConstHelper.ReadApiAddVisitor__acount] = swtSyncItem.SwtName;
                    b[TConstHelper.ReadApiAddVisitor__todepart] = chatItem.GetCurrentDepartId();
                    b[TConstHelper.ReadApiAddVisitor__chatid] = chatItem.ChatId;
                    b[TConstHelper.ReadApiAddConversion__clickid] = chatItem.SoGouTGInfo.SoGou_XRKID.ToString();
                    b[TConstHelper.ReadApiAddConversion__visitor] = strQihooId;
                    b[TConstHelper.ReadApiAddConversion__customername] = "";
                    b[TConstHelper.ReadApiAddVisitor__sitename] = swtSyncItem.UserID;
                    b[TConstHelper.ReadApiAddVisitor__fromurl] = chatItem.FromUrl;
                    // Queued like the Sogou route, so the flag set next reflects only the queuing.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(Dao360TGServer.AddSearch360TGConversion), b);
                    isok = true;
                }
                else if (chatItem.AppType == EnumAppType.ByteDanceTG)
                {
                    // No platform-specific id is read first here; the track-record chain is the
                    // only source of the visitor id.
                    var strPvid_gdtvid = string.Empty;
                    if (chatItem.SwtTrackInfos != null && chatItem.SwtTrackInfos.Count() > 0)
                    {
                        var swtTrackinfo = chatItem.SwtTrackInfos[chatItem.SwtTrackInfos.Count() - 1];
                        if (swtTrackinfo != null)
                        {
                            strPvid_gdtvid = swtTrackinfo.FormFeature;
                            if (strPvid_gdtvid.IsEmpty())
                            {
                                strPvid_gdtvid = swtTrackinfo.Fromhost;
                            }
                            if (strPvid_gdtvid.IsEmpty())
                            {
                                strPvid_gdtvid = swtTrackinfo.PageReferrer;
                            }
                        }
                    }
                    // Phone number, encrypted name and area code start from the chat item's
                    // ByteDance data and may be replaced by site settings just below.
                    var strCurrentVisitorAreaCode = (string)chatItem.GetByteDanceTG_AreaCode();
                    var strCurrentVisitorPhoneNum = (string)chatItem.GetByteDanceTG_PhoneNum();
                    var strCurrentVisitorEncryptName = (string)chatItem.GetByteDanceTG_EncryptName();
                    var objChatItemByteDanceTgInfo = (ModByteDanceTGInfo)chatItem.GetByteDanceTG_CurrentVisitorRecvINFO();
                    // If the recorded receiver is not marked real, or the phone number is empty,
                    // all three values are replaced with site data: the phone number becomes the
                    // site user id and the other two come from the site's key settings.
                    if (!objChatItemByteDanceTgInfo.CurrentVisitorRecvIsReal || strCurrentVisitorPhoneNum.IsEmpty())
                    {
                        strCurrentVisitorPhoneNum = (string)swtSyncItem.UserID;
                        strCurrentVisitorEncryptName = (string)swtSyncItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserFriendlyName);
                        strCurrentVisitorAreaCode = (string)swtSyncItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserHeadImageSet);
                        // The area-code value comes from the CurrentUserHeadImageSet setting and
                        // falls back to CurrentUserHeadImageDefault when that setting is empty.
                        if (strCurrentVisitorAreaCode.IsEmpty())
                        {
                            strCurrentVisitorAreaCode = (string)swtSyncItem.SwtSettingInfo.GetSwtKeySettingsInfo(EnumSwtSettingParaKey.CurrentUserHeadImageDefault);
                        }
                        // An empty friendly name falls back to the site user id, which the phone
                        // number also holds on this path.
                        if (strCurrentVisitorEncryptName.IsEmpty())
                        {
                            strCurrentVisitorEncryptName = (string)swtSyncItem.UserID;
                        }
                    }
                    // This payload uses its own key set (DepartId, ChatId and the CurrentVisitor
                    // keys), so a ByteDance handler cannot read the todepart or chatid keys used
                    // by the other routes.
                    var d = new JObject();
                    d[TConstHelper.ReadApiAddVisitor__acount] = swtSyncItem.SwtName;
                    d[TConstHelper.ReadApiAddVisitor__DepartId] = chatItem.GetCurrentDepartId();
                    d[TConstHelper.ReadApiAddVisitor__ChatId] = chatItem.ChatId;
                    d[TConstHelper.ReadApiAddVisitor__AesEncryptBase64String] = chatItem.GetByteDanceTG_AesEncryptBase64String();
                    d[TConstHelper.ReadApiAddVisitor__ImeiMd5] = chatItem.GetByteDanceTG_ImeiMd5();
                    d[TConstHelper.ReadApiAddVisitor__CurrentVisitorPhoneNum] = strCurrentVisitorPhoneNum;
                    d[TConstHelper.ReadApiAddVisitor__CurrentVisitorEncryptName] = strCurrentVisitorEncryptName;
                    d[TConstHelper.ReadApiAddVisitor__CurrentVisitorAreaCode] = strCurrentVisitorAreaCode;
                    // The receiver level is stored as an Int32 number, not as text.
                    d[TConstHelper.ReadApiAddVisitor__CurrentVisitorLevel] = (Int32)chatItem.GetByteDanceTG_CurrentVisitorRecvLevel();
                    d[TConstHelper.ReadApiAddVisitor__CurrentVisitorIsRealWhite] = 10;
                    d[TConstHelper.ReadApiAddVisitor__sitename] = swtSyncItem.UserID;
                    d[TConstHelper.ReadApiAddVisitor__fromurl] = chatItem.FromUrl;
                    d[TConstHelper.ReadApiAddVisitor__visitor] = strPvid_gdtvid;
                    d[TConstHelper.ReadApiAddVisitor__inviteid] = "";
                    // Queued like the other payload-based routes; isok is set as soon as the work
                    // is queued.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(DaoByteDanceServer.TransferVisitorToCS), d);
                    isok = true;
                }
                else if (chatItem.AppType == EnumAppType.QQAdvert && chatItem.TencentTGInfo.SourceType == EnumTencentTG.EnumTencentTGSourceType.Chat_TencentZNZX)
                {
                    // The Tencent Tencent_VID value is preferred, with the track-record chain as
                    // the fallback when it is empty.
                    var strPvid_gdtvid = (string)chatItem.TencentTGInfo.Tencent_VID;
                    if (strPvid_gdtvid.IsEmpty())
                    {
                        if (chatItem.SwtTrackInfos != null && chatItem.SwtTrackInfos.Count() > 0)
                        {
                            var swtTrackinfo = chatItem.SwtTrackInfos[chatItem.SwtTrackInfos.Count() - 1];
                            if (swtTrackinfo != null)
                            {
                                strPvid_gdtvid = swtTrackinfo.FormFeature;
                                if (strPvid_gdtvid.IsEmpty())
                                {
                                    strPvid_gdtvid = swtTrackinfo.Fromhost;
                                }
                                if (strPvid_gdtvid.IsEmpty())
                                {
                                    strPvid_gdtvid = swtTrackinfo.PageReferrer;
                                }
                            }
                        }
                    }
                    var strTencentTG_GdtClickId = chatItem.TencentTGInfo.Tencent_XRKID;
                    var strTencentTG_TencentAdvertiseSite = chatItem.TencentTGInfo.TencentChannelName;
                    // Unlike the queued routes, this handler runs on the calling thread, so an
                    // exception from it reaches the catch blocks below and leaves isok false.
                    DaoQQDuiHuaTuiGuang.OcpcTakeNewCustomerDo(swtSyncItem, chatItem.GetCurrentDepartId(), chatItem.ChatId, strTencentTG_TencentAdvertiseSite, strTencentTG_GdtClickId, strPvid_gdtvid, "");
                    isok = true;
                }
                else if (chatItem.AppType == EnumAppType.Bilibili && chatItem.BilibiliTGInfo.SourceType == EnumBilibiliTG.EnumBilibiliTGSourceType.Chat_BilibiliZNZX)
                {
                    // The Bilibili_VID value is preferred, with the track-record chain as the
                    // fallback when it is empty.
                    var strPvid_gdtvid = (string)chatItem.BilibiliTGInfo.Bilibili_VID;
                    if (strPvid_gdtvid.IsEmpty())
                    {
                        if (chatItem.SwtTrackInfos != null && chatItem.SwtTrackInfos.Count() > 0)
                        {
                            var swtTrackinfo = chatItem.SwtTrackInfos[chatItem.SwtTrackInfos.Count() - 1];
                            if (swtTrackinfo != null)
                            {
                                strPvid_gdtvid = swtTrackinfo.FormFeature;
                                if (strPvid_gdtvid.IsEmpty())
                                {
                                    strPvid_gdtvid = swtTrackinfo.Fromhost;
                                }
                                if (strPvid_gdtvid.IsEmpty())
                                {
                                    strPvid_gdtvid = swtTrackinfo.PageReferrer;
                                }
                            }
                        }
                    }
                    var strBilibiliTG_GdtClickId = chatItem.BilibiliTGInfo.Bilibili_XRKID;
                    var strBilibiliTG_BilibiliAdvertiseSite = chatItem.BilibiliTGInfo.BilibiliChannelName;
                    // Runs on the calling thread like the Tencent route, with the same argument
                    // order: channel name, click id, visitor id, then an empty string.
                    DaoBilibiliDuiHuaTuiGuang.OcpcTakeNewCustomerDo(swtSyncItem, chatItem.GetCurrentDepartId(), chatItem.ChatId, strBilibiliTG_BilibiliAdvertiseSite, strBilibiliTG_GdtClickId, strPvid_gdtvid, "");
                    isok = true;
                }
                else if (chatItem.AppType == EnumAppType.DouYinKF)
                {
                    // This route and the kuaishou, juliang, xiaohs and wechat routes pass the
                    // visitor's first URL and false, and run on this thread; isok becomes true
                    // only if the call returns without an exception.
                    DaoDouYinKFZX.TakeNewCustomerDo(swtSyncItem.SwtName, chatItem.GetCurrentDepartId(), chatItem.SwtVisitorInfo.FirstURL, swtSyncItem.UserID, false);
                    isok = true;
                }
                else if (chatItem.AppType == EnumAppType.KUAISHOU)
                {
                    DaoKuaiShouKFZX.TakeNewCustomerDo(swtSyncItem.SwtName, chatItem.GetCurrentDepartId(), chatItem.SwtVisitorInfo.FirstURL, swtSyncItem.UserID, false);
                    isok = true;
                }
                else if (chatItem.AppType == EnumAppType.JULIANG)
                {
                    // Adds the site name, campaign and ad values from the chat's SpecialProps
                    // ahead of the user id.
                    DaoJuLiangZX.TakeNewCustomerDo(swtSyncItem.SwtName, chatItem.GetCurrentDepartId(), chatItem.SwtVisitorInfo.FirstURL, chatItem.SpecialProps.SpecialAd_SiteName, chatItem.SpecialProps.SpecialAd_Campaign, chatItem.SpecialProps.SpecialAd_Ad, swtSyncItem.UserID, false);
                    isok = true;
                }
                else if (chatItem.AppType == EnumAppType.XIAOHS)
                {
                    // Uses the WeiXin WX handler with a fixed page-name literal as the last
                    // argument, while the WeChat route below passes no such value.
                    DaoWeiXinKFZX_WX.TakeNewCustomerDo(swtSyncItem.SwtName, chatItem.GetCurrentDepartId(), chatItem.SwtVisitorInfo.FirstURL, swtSyncItem.UserID, false, "Page-05\\盟略-企业全托-小荷树");
                    isok = true;
                }
                else if (chatItem.AppType == EnumAppType.WeChat)
                {
                    DaoWeiXinKFZX.TakeNewCustomerDo(swtSyncItem.SwtName, chatItem.GetCurrentDepartId(), chatItem.SwtVisitorInfo.FirstURL, swtSyncItem.UserID, false);
                    isok = true;
                }
                else
                {
                    // Chats that match no route get up to five ToCustomer attempts; each failure
                    // is followed by a 100 ms pause, so five failures block this thread for about
                    // 500 ms.
                    var num2 = 0;
                    while (num2 < 5)
                    {
                        // Each attempt overwrites msg, so after five failures the caller gets the
                        // message from the fifth attempt, and after a success the message from the
                        // successful one.
                        isok = DaoRobot.ToCustomer(swtSyncItem.SwtName, chatid, swtSyncItem.UserID, out msg);
                        if (isok)
                        {
                            break;
                        }
                        num2++;
                        Thread.Sleep(100);
                    }
                }
            }
            catch (LrException lr)
            {
                // Turns an LrException into msg without logging it, so refusals and validation
                // messages reach the caller as written.
                msg = lr.Message;
            }
            catch (Exception ex)
            {
                // Any other exception is logged under the method name, and the caller gets only
                // the generic error message.
                msg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "GotoCustomer");
            }
            // Written outside the try/catch, so every path, failed or not, produces exactly one
            // reply carrying both the flag and the message.
            result["flag"] = isok.ToStr();
            result[LrOpenApi.Prop_Message] = msg;
            ReturnServerResult(result);
        }
    }
}
