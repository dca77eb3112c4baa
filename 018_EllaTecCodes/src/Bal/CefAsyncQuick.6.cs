/*
 * Handles a page request to open a visitor chat together with its archives record. The JSON
 * parameter string is parsed into a ModVisitorArchivesItem, checked against the chat and site that
 * LrCommonHelper.VerifyChatAndSite supplies, and sent to ApiServiceInterfaceBusiness.ChatArchives
 * in up to three attempts. After the first accepted attempt, the archives are cached in
 * AsApplication.VisitorArchivesList and chat tags are pushed to the page. Then a handler chosen by
 * app type runs for the lead or visitor note, and the chat's archives id is updated. Every
 * outcome, including thrown errors, ends with one /chatArchives reply through mCef carrying the
 * open flag, the message and, when known, the archives id.
 */
#region using

using System;
using System.Linq;
using System.Windows.Forms;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.DingZhi.ZENNETEC;
using EllaTec.Codes.DingZhi.PELVIFEN;
using EllaTec.Codes.JsonEntity.Tecent.OpenPlatform;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model;
#endregion

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncQuick : JSObject
    {
        /// <summary>
        /// Expects mParamers to be a JSON string; any other argument fails the string cast and is
        /// reported through the general catch as a generic error.
        /// </summary>
        private void OpenArchivesChat(Object mParamers)
        {
            // Holds the failure text that goes into the reply; the WB open call, each failed
            // ChatArchives attempt and both catch blocks can set it.
            string mErrMsg = string.Empty;
            string mChatId = string.Empty;
            // mSite, mVClient and mVisitorId are copied out as the work proceeds so that the
            // LrException log can name the chat; an error thrown before they are set leaves them
            // as empty strings in that log.
            string mSite = "";
            string mVClient = "";
            string mVisitorId = "";

            // mIsOpenWindow becomes the reply's open flag; mIsNoteSent keeps the visitor note from
            // being queued twice on the same successful attempt.
            bool mIsOpenWindow = false;
            bool mIsNoteSent = false;

            // Built up through the method and always sent at the end, so an archives id written
            // into it survives an exception thrown later.
            JObject mReturnObj = new JObject();

            ModChatItem mChat = null;
            ModSwtPoolSyncItem mSwtItem = null;

            try
            {
                // A null parse result is treated the same as a missing parameter.
                JObject mParamerObj = ((String)mParamers).ToJObject(false);
                if (mParamerObj == null)
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }

                mChatId = (String)mParamerObj[ZlrCefClientHandler.C_CHAT_ID];
                if (mChatId.IsEmpty())
                {
                    throw new LrException(LrErrorMsg.ParamerEmpty);
                }

                // Supplies mChat and mSwtItem, which every later step reads for app type, account,
                // site number and client ids.
                LrCommonHelper.VerifyChatAndSite(mChatId, out mChat, out mSwtItem);

                ModVisitorArchivesItem mArchives = new ModVisitorArchivesItem();

                // String fields use JToken's explicit string conversion, which gives null for a
                // missing key. The int and long casts for soft type, terminal id and client type
                // instead throw on a missing or null key, and that ends in the general catch.
                mArchives.ID = (String)mParamerObj[ZlrCefClientHandler.C_VISITOR_ID];
                mArchives.StatParamers = (String)mParamerObj[ZlrCefClientHandler.C_STAT_PARAMERS];
                mArchives.SourceIP = (String)mParamerObj[ZlrCefClientHandler.C_SOURCE_IP];
                mArchives.OperId = (String)mParamerObj[ZlrCefClientHandler.C_OPER_ID];
                mArchives.SiteFirstUrl = (String)mParamerObj[ZlrCefClientHandler.C_SITE_FIRST_URL];
                mArchives.SoftWareType = (ZlrSoftType)(int)mParamerObj[ZlrCefClientHandler.C_SOFT_TYPE];
                mArchives.KeywordQQ = (String)mParamerObj[ZlrCefClientHandler.C_KEYWORD_QQ];
                mArchives.SiteFirst = (String)mParamerObj[ZlrCefClientHandler.C_SITE_FIRST];
                // This second assignment replaces the ID read from C_VISITOR_ID, so the value
                // under CHATARCHIVES_ID is the one used from here on.
                mArchives.ID = (String)mParamerObj[JKeys.CHATARCHIVES_ID];
                mArchives.TerminalId = (long)mParamerObj[ZlrCefClientHandler.C_TERMINAL_ID];
                mArchives.VClient = (ZlrVisitorClientType)(int)mParamerObj[ZlrCefClientHandler.C_V_CLIENT];
                mArchives.SearchEgine = (String)mParamerObj[ZlrCefClientHandler.C_SEARCH_EGINE];
                mArchives.SiteTime = (String)mParamerObj[ZlrCefClientHandler.C_SITE_TIME];
                mArchives.KeywordDistinguish = (String)mParamerObj[ZlrCefClientHandler.C_KEYWORD_DISTINGUISH];

                // When the request carries no archives id, a chat of type 1 that already knows its
                // visitor falls back to that visitor id; other chat types keep the empty id.
                if (String.IsNullOrEmpty(mArchives.ID) && mChat.ChatInfo.ChatType == 1 && !String.IsNullOrEmpty(mChat.ChatInfo.VisitorId))
                {
                    mArchives.ID = mChat.ChatInfo.VisitorId;
                }

                mSite = mChat.AppID;
                mVClient = mChat.ChatInfo.ClientId;
                mVisitorId = mArchives.ID;
                string mSiteNo = mSwtItem.Websiteno;
                mArchives.ClientId = mChat.ChatInfo.ClientId;

                // Statistic parameters are validated only when IsLongFormatString accepts them,
                // and any other value, including an empty one, passes unchecked. A rejected value
                // raises an LrException whose message includes that value.
                if (mArchives.StatParamers.IsLongFormatString() && !LrCommonHelper.VerifyStatParamers(mArchives.StatParamers))
                {
                    throw new LrException(String.Concat("统计参数错误：", mArchives.StatParamers));
                }

                // For ZENNETEC accounts with a locked tag, reopening with the archives that carry
                // the locked tag is refused, and the page gets the stored archives id for this
                // client instead of the request's id.
                if (LrApplication.IsZENNETECAccount(mSwtItem.TaskAccount) && RequiredTags.Instance.IsTagLocked(mChat).Item1)
                {
                    string mLockedTag = mChat.DingZhiDictionary["LockedTag"];
                    string mArchivesTag = RequiredTags.Instance.GetArchivesTag(mArchives.ID);
                    if (mLockedTag == mArchivesTag)
                    {
                        ModVisitorArchivesItem mLockedArchives = (ModVisitorArchivesItem)AsApplication.VisitorArchivesList.Get(mChat.ChatInfo.ClientId);
                        mReturnObj[JKeys.CHATARCHIVES_ID] = mLockedArchives.ID;
                        throw new LrException("该对话标签已锁定");
                    }
                }

                // Written before any attempt so the page learns the archives id even when every
                // attempt fails.
                mReturnObj[JKeys.CHATARCHIVES_ID] = mArchives.ID;

                // At most three attempts. A success runs all follow-up work and then breaks out,
                // while each failure logs and keeps result_msg before the next try. For example,
                // if attempts one and two fail and the third succeeds, ChatArchives is called
                // three times and two failures are logged.
                for (int mTry = 0; mTry < 3; mTry++)
                {
                    // For WB chats the WB open call runs on every attempt ahead of ChatArchives,
                    // and its success alone sets the open flag, independent of the ChatArchives
                    // result.
                    if (mChat.AppType == EnumAppType.WB)
                    {
                        if (WbChatBusiness.OpenSwtNormalChat(mChat.WbFormInfo.AppId, mChat.WbFormInfo.AccessToken, mChat.WbFormInfo.UserId, mChat.ChatId, mArchives.ID, mArchives.StatParamers, mArchives.SourceIP, mArchives.SiteTime, mArchives.SiteFirstUrl, mSwtItem.Websiteno, out mErrMsg))
                        {
                            mIsOpenWindow = true;
                        }
                    }

                    NetResult mOpenChat = ApiServiceInterfaceBusiness.ChatArchives((int)mChat.AppType, mSwtItem.TaskAccount,
                        mSwtItem.Websiteno, mSwtItem.UserID, mSiteNo, mArchives);

                    if (mOpenChat.IsSuccess())
                    {
                        // From here on the attempt counts as accepted: the archives are handled,
                        // logged and announced to the page before they are cached and the tags are
                        // synced against them.
                        ArchivesHandlerBusiness.ArchivesHandler(mSwtItem.TaskAccount, mSwtItem.Websiteno,
                            EnumArchivesHandleSub.EllaTec,
                            mArchives);
                        BaseBusiness.LogSwtBusiness(String.Concat(LrMsgKey.Chat.OpenWindow,
                            mChat.ChatInfo.ClientId, "软件", mChat.AppID, "访问",
                            mArchives.ID));
                        mCef.AsyncCallAsJson(LrMsgKey.Chat.OpenWindowSuccess);

                        // Caches these archives by client; the locked-tag check above reads the
                        // same list with mChat.ChatInfo.ClientId.
                        AsApplication.VisitorArchivesList.Set(mArchives);

                        // A successful tag sync refreshes the page's tag view through the chatTag
                        // channel with the current tag list.
                        if (ChatTagBusiness.SyncChatTags(mSiteNo, mChat, mArchives).IsSuccess())
                        {
                            mCef.AsyncCallAsJson(String.Concat("refreshChatTag(", JsonConvert.SerializeObject(ChatTagBusiness.GetChatTags(mChat, mSwtItem)), ")"), "chatTag");
                        }
                        else
                        {
                            // When the sync fails, the chat's client type is taken from the
                            // archives before the tags are read, and the page gets a full load
                            // wrapped as an object with a tags property instead of a refresh.
                            mChat.ChatInfo.ClientType = mArchives.VClient;
                            JObject mTagObj = new JObject();
                            mTagObj.Add("tags", ChatTagBusiness.GetChatTags(mChat, mSwtItem));
                            mCef.AsyncCallAsJson(String.Concat("loadChatTag(", JsonConvert.SerializeObject(mTagObj), ")"));
                        }

                        #region 移动端推送
                        // These six app types send the visitor note here and set mIsNoteSent, so
                        // the generic note below is skipped for them; each other branch runs its
                        // own lead handling and the generic note still follows.
                        if (mChat.AppType == EnumAppType.SWT || mChat.AppType == EnumAppType.BDTG || mChat.AppType == EnumAppType.ByteDanceTG
                            || mChat.AppType == EnumAppType.SouGouTG || mChat.AppType == EnumAppType.ALiOcpcTG || mChat.AppType == EnumAppType.TG360)
                        {
                            JObject mNoteInfoJson = new JObject();
                            mNoteInfoJson.Add(JKeys.APP_ID, mChat.ChatId);
                            mNoteInfoJson.Add(JKeys.APP_NO, mChat.ClientNo);
                            mNoteInfoJson.Add(JKeys.SITEID, mChat.AppID);
                            mNoteInfoJson.Add(JKeys.VISITOR_ID, mArchives.ID);
                            mNoteInfoJson.Add(JKeys.IDINFO_VISITORFIRSTURL, mArchives.SiteFirstUrl);
                            mNoteInfoJson.Add(JKeys.USER_ID, mArchives.OperId);
                            // Queued on the thread pool so the note-name call runs outside this
                            // method.
                            ThreadPool.QueueUserWorkItem(new WaitCallback(DaoSwtServer.SetVisitorNoteName), mNoteInfoJson);
                            mIsNoteSent = true;
                        }
                        else if (mChat.AppType == EnumAppType.DouYinKF)
                        {
                            TecentLeadsCollectionBusiness.HandleDYChat(mChat.ChatId, mChat.LeadsInfo, mArchives);
                        }
                        else if (mChat.AppType == EnumAppType.WeChat)
                        {
                            // WeChat chats pass the extended field named ToUserName as the domain
                            // for the lead handler.
                            string mDomain = mChat.SoftWareExtendDomain("ToUserName");
                            TecentLeadsCollectionBusiness.HandleWxChat(mSwtItem.TaskAccount, mSwtItem.Websiteno, mSwtItem.UserID, mDomain, mArchives);
                        }
                        else if (mChat.AppType == EnumAppType.KUAISHOU)
                        {
                            String mLeadsInfo = mChat.LeadsInfo;
                            TecentLeadsCollectionBusiness.HandleKSChat(mSwtItem.TaskAccount, mLeadsInfo, mArchives, mSwtItem.TagInfo);
                        }
                        else if (mChat.AppType == EnumAppType.XIAOHS)
                        {
                            String mLeadsInfo = mChat.LeadsInfo;
                            TecentLeadsCollectionBusiness.HandleXhsChat(mSwtItem.TaskAccount, mLeadsInfo, mArchives);
                        }
                        else if (mChat.AppType == EnumAppType.QQKF)
                        {
                            // QQKF gets the archives fields as one JSON object, keyed partly by
                            // shared constants and partly by literal names.
                            JObject infoJson = new JObject();
                            infoJson.Add(LrMsgKey.Extend.QQKFCustomid, mArchives.ID);
                            infoJson.Add(LrMsgKey.Extend.QQKFSoftSiteType, mArchives.SoftWareType.ToInt());
                            infoJson.Add("visitorIp", mArchives.SourceIP);
                            infoJson.Add("statParamers", mArchives.StatParamers);
                            infoJson.Add("siteTime", mArchives.SiteTime);
                            infoJson.Add("vClient", mArchives.VClient.ToInt());
                            infoJson.Add(ZlrCefClientHandler.C_SITE_FIRST_URL, mArchives.SiteFirstUrl);
                            infoJson.Add(JKeys.CHAT_ID, mArchives.ID);
                            infoJson.Add(ZlrCefClientHandler.C_KEYWORD_QQ, mArchives.KeywordQQ);
                            infoJson.Add(ZlrCefClientHandler.C_SITE_FIRST, mArchives.SiteFirst);
                            infoJson.Add(ZlrCefClientHandler.C_SEARCH_EGINE, mArchives.SearchEgine);
                            DaoQQKFServer.QQKFGetVisitorBaseInfo(mChat, infoJson);
                        }
                        else if (mChat.AppType == EnumAppType.QQAdvert)
                        {
                            // Lead fields are filled only when the chat carries lead info whose
                            // LeadsId has a value greater than zero.
                            if (mChat.TagInfo != null && mChat.TagInfo.LeadsInfo != null && mChat.TagInfo.LeadsInfo.LeadsId.HasValue && mChat.TagInfo.LeadsInfo.LeadsId.Value > 0)
                            {
                                ModBusiness.CopyLeadsInfoStatInfo(mChat.TagInfo.LeadsInfo, mArchives.StatParamers);
                                // A QQ keyword that IsLongFormatString accepts becomes a number;
                                // anything else clears LeadsQQ to null.
                                if (mArchives.KeywordQQ.IsLongFormatString()) mChat.TagInfo.LeadsInfo.LeadsQQ = mArchives.KeywordQQ.ToLong(); else mChat.TagInfo.LeadsInfo.LeadsQQ = null;
                                mChat.TagInfo.LeadsInfo.RequestIp = mArchives.SourceIP;
                                mChat.TagInfo.LeadsInfo.VisitorId = mArchives.ID;
                                mChat.TagInfo.LeadsInfo.PageTitle = mArchives.SiteFirst;
                                mChat.TagInfo.LeadsInfo.PageUrl = mArchives.SiteFirstUrl;
                                // A terminal id of zero or less leaves SubSiteId as it was.
                                if (mArchives.TerminalId > 0)
                                {
                                    mChat.TagInfo.LeadsInfo.SubSiteId = mArchives.TerminalId.ToString();
                                }
                                mChat.TagInfo.LeadsInfo.SearchEngine = mArchives.SearchEgine;
                                // The lead level is stored as the enum's integer in text form: Web
                                // maps to Advert, Mobile to Wap, and any other soft type to Ad400.
                                switch (mArchives.SoftWareType)
                                {
                                    case ZlrSoftType.Web:
                                        mChat.TagInfo.LeadsInfo.LeadsLevel = EnumLeadsLevel.Advert.ToInt().ToString();
                                        break;
                                    case ZlrSoftType.Mobile:
                                        mChat.TagInfo.LeadsInfo.LeadsLevel = EnumLeadsLevel.Wap.ToInt().ToString();
                                        break;
                                    default:
                                        mChat.TagInfo.LeadsInfo.LeadsLevel = EnumLeadsLevel.Ad400.ToInt().ToString();
                                        break;
                                }

                                DaoTencentAdvert.HttpUpdateLeads(mChat, mSwtItem);
                            }

                            // The QQ chat is installed whether or not a lead was updated above,
                            // and the referer is always passed empty.
                            string mChatPTId = mChat.TagInfo.ChatPTId;
                            string mSoftType = mChat.SoftWareType.ToInt().ToString();
                            string mReferer = string.Empty;

                            TecentLeadsCollectionBusiness.InstallQQChat(mSwtItem,
                                mChat.ChatInfo.ClientId, mChat.AppID, mChat.TagInfo.AccountId,
                                mChat.TagInfo.PfUinId, mChatPTId, mSoftType, mReferer, mArchives.ID,
                                mArchives.StatParamers,
                                mArchives.SourceIP, mArchives.KeywordQQ, mArchives.SiteFirst);
                        }
                        #endregion

                        // App types that did not send the note in the branch above get the same
                        // note here, built from the same fields.
                        if (!mIsNoteSent)
                        {
                            //异步通知通讯服务器修改名称
                            JObject mNoteInfoJson = new JObject();
                            mNoteInfoJson.Add(JKeys.APP_ID, mChat.ChatId);
                            mNoteInfoJson.Add(JKeys.APP_NO, mChat.ClientNo);
                            mNoteInfoJson.Add(JKeys.SITEID, mChat.AppID);
                            mNoteInfoJson.Add(JKeys.VISITOR_ID, mArchives.ID);
                            mNoteInfoJson.Add(JKeys.IDINFO_VISITORFIRSTURL, mArchives.SiteFirstUrl);
                            mNoteInfoJson.Add(JKeys.USER_ID, mArchives.OperId);
                            ThreadPool.QueueUserWorkItem(new WaitCallback(DaoSwtServer.SetVisitorNoteName), mNoteInfoJson);
                        }

                        // Records the operator, archives id and first URL for this chat once the
                        // archives are accepted.
                        DaoChat.UpdateChatArchivesId(mSwtItem, mArchives.OperId, mArchives.ID, mArchives.SiteFirstUrl);

                        // PELVIFEN patient updates run only for CALLAFEN accounts and only once
                        // accountModel is loaded; the page is told only when the update reports
                        // success, and it receives the returned text.
                        if (LrApplication.IsCALLAFENAccount(mSwtItem.TaskAccount) && PELVIFENBusinessUtil.accountModel != null)
                        {
                            Tuple<Boolean, String> mTulple = PELVIFENBusinessUtil.UpdatePatientByArchives(mChat,
                                mArchives);
                            if (mTulple.Item1)
                            {
                                mCef.AsyncCallAsJson("/changePatient", mTulple.Item2, LrMsgKey.WebScoketId.GetPatientInfo);
                            }
                        }

                        // When the chat was retired after the site's last sync time, the cached
                        // chat list is told about the new archives owner; a null retire time skips
                        // this step.
                        if (mChat.ChatRetiredTime != null && mChat.ChatRetiredTime > mSwtItem.SyncTime)
                        {
                            if (!mArchives.ID.TestGuidIsNullOrEmpty())
                            {
                                AsApplication.ChatList.UpdateChatAfterUpload(mChatId, mArchives.ID, mChat.ChatInfo.ChatType, mChat.ClientType);
                                // Only the chat currently shown receives the /apichat message,
                                // whose body looks like
                                // {"chatId":"c1","ownId":"a1","IsInsert":true}; any error while
                                // sending it is swallowed so that the success is still reported.
                                if (mChatId == AsApplication.CurrentChatInfo.ChatId)
                                {
                                    try
                                    {
                                        mCef.AsyncCallAsJson("/apichat", String.Concat("{\"chatId\":\"", mChatId, "\",\"ownId\":\"", mArchives.ID, "\",\"IsInsert\":true}"), LrMsgKey.WebScoketId.UpdateMsgStat);
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                        // Marks the open as successful and stops retrying, so the failure log
                        // below runs only for rejected attempts.
                        mIsOpenWindow = true;
                        break;
                    }

                    // Logs the client, app and archives ids with the service's reason, and keeps
                    // that reason for the reply.
                    BaseBusiness.LogSwtBusiness(String.Concat("打开对话失败", mChat.ChatInfo.ClientId, "软件", mChat.AppID, "访问", mArchives.ID, "，原因：", mOpenChat.result_msg));
                    mErrMsg = mOpenChat.result_msg;
                }

                // ZENNETEC accounts reload the page's chat list after the attempts, whether they
                // succeeded or not; this is skipped when an exception left the try block.
                if (LrApplication.IsZENNETECAccount(mSwtItem.TaskAccount))
                {
                    var mParamersObj = new { VisitorClientNo = mChat.AppID };
                    mCef.AsyncCallAsJson("reloadArray", mParamersObj.ToJson(), LrMsgKey.WebScoketId.OpenSwtChat);
                }
            }
            catch (LrException ex)
            {
                // Expected errors, including the locked-tag refusal, are logged with the chat ids
                // gathered so far and replied with their own full message text.
                BaseBusiness.LogSwtBusiness(String.Concat("打开对话失败", mVClient, "软件", mSite, "访问", mVisitorId, "系统错误", ex.GetExceptionAllMsg()));
                mErrMsg = ex.GetExceptionAllMsg();
            }
            catch (Exception ex)
            {
                // Unexpected errors reply with the generic LrErrorMsg.Error text and go to the
                // error log under Open_ArchivesChat.
                mErrMsg = LrErrorMsg.Error;
                ErrorLog.AddErrorLog(ex, "Open_ArchivesChat");
            }

            // Runs after both catch blocks, so the page gets one /chatArchives reply on every
            // path; the open flag is sent as text through ToStr.
            mReturnObj[JKeys.SWT_IS_OPEN] = mIsOpenWindow.ToStr();
            mReturnObj[JKeys.MSG] = mErrMsg;
            mCef.AsyncCallAsJson("/chatArchives", JsonConvert.SerializeObject(mReturnObj), LrMsgKey.WebScoketId.OpenSwtChat);
        }
    }
}
