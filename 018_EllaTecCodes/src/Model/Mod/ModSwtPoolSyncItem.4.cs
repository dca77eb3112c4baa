/*
 * Takes the delimited tracking payload carried in cShopID, copies its positional fields onto the
 * chat item's shop info and member info, and rewrites the item's track texts. The rewrites cover
 * the client-source section, the 【咨询消息】 QQ/phone segments, the keyword auto-reply and the location
 * area. Data flows from the first separator-delimited segment of cShopID, split on '|', into
 * cItem.CurrentShopInfo, cItem.SwtBussinessMemberInfo, cItem.SwtTrackInfos and cItem.MsgList.
 * Behaviour depends on static PeldetraManager switches and on the instance's SiteId, UserID,
 * opWorker, SwtSettingInfo and SiteLoginTime. The method ends by inserting an explanatory shop
 * message built from the track title when none exists yet, and by triggering the receive sound for
 * fresh messages after login. Every step runs inside one try with an empty catch, so a failure
 * stops processing silently and keeps whatever changes were already written to cItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Common.SwtBusiness;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 店铺监控池 消息同步项
    /// </summary>
    public partial class ModSwtPoolSyncItem
    {
        /// <summary>
        /// 插入店铺消息
        /// </summary>
        /// <param name="cIndex"></param>
        /// <param name="cShopID"></param>
        /// <param name="Sid"></param>
        /// <param name="time"></param>
        /// <param name="content"></param>
        /// <param name="cItem"></param>
        /// <param name="login"></param>
        /// <param name="isPlaySnd"></param>
        private void SaveShopMsg(int cIndex, string cShopID, int Sid, DateTime time, string content, ModChatItem cItem, bool login, bool isPlaySnd = true)
        {
            // The outer try covers the whole method and its catch is empty. Any exception, for
            // example a null cShopID or a null TrackTitle reaching a Contains call, ends
            // processing with no signal to the caller. Fields already assigned on cItem keep their
            // new values, and no message is inserted after that point.
            try
            {
                string _content = string.Empty;

                // RemoveEmptyEntries drops empty pieces, so the first non-empty segment is used.
                // For example, with separator S, "kw|url" + S + "other" yields _content =
                // "kw|url", and everything after the first separator is ignored here.
                string[] arrContent = cShopID.Split(new char[] { PeldetraManager.CurrentBaiduTGInfo66Split }, StringSplitOptions.RemoveEmptyEntries);
                if (arrContent != null && arrContent.Length > 0)
                {
                    _content = arrContent[0];
                }
                else
                {
                    // The split returns no entries only when cShopID is empty or made only of
                    // separator characters. In that case the raw cShopID is kept, so an empty
                    // input stays empty and the guard below skips all further work.
                    _content = cShopID;
                }
                // An empty payload skips the whole method body: no fields are updated, no message
                // is inserted and no sound is played.
                if (!string.IsNullOrEmpty(_content))
                {
                    // The isPlaySnd argument is overwritten with true once a payload is present,
                    // whatever value the caller passed.
                    isPlaySnd = true;
                    // Marking the item as BDTG before any parsing matters for the final sound
                    // check, which requires AppType == EnumAppType.BDTG. The window type is set to
                    // the SWT chat window at the same point, so both hold even if a later step
                    // throws.
                    cItem.AppType = EnumAppType.BDTG;
                    cItem.ChatWindow = EnumChatWindowType.SWTChatWindow;
                    // The split keeps empty entries, so field positions stay stable. For example
                    // "kw||b" gives ["kw", "", "b"], where index 1 is empty and index 2 is "b".
                    // The layout read below is: 0 keyword, 1 road-match URL, 2 back-message code,
                    // 3 local city, 4 client source, 5 title match, 6 can-awake flag, 7 score
                    // info, 8 visit URL, 10 JSON title-match dictionary, 11 refer URL, 12 refer
                    // search. Index 9 is not read in this method.
                    string[] strContentArr = _content.Split('|');
                    if (strContentArr != null && strContentArr.Length > 0)
                    {
                        string TgKeyWordValue = string.Empty;
                        if (strContentArr.Length > 0)
                        {
                            // Each field passes through StringManageUtil.TrimAll before use.
                            // Missing trailing fields default to an empty string or to the
                            // fallbacks below, so a short payload such as "kw" is still processed.
                            TgKeyWordValue = StringManageUtil.TrimAll(strContentArr[0]);
                        }
                        string RoadMatchUrl = string.Empty;
                        if (strContentArr.Length > 1)
                        {
                            RoadMatchUrl = StringManageUtil.TrimAll(strContentArr[1]);
                            if (!string.IsNullOrEmpty(RoadMatchUrl) &&
                                string.IsNullOrEmpty(TgKeyWordValue))
                            {
                                TgKeyWordValue = RoadMatchUrl;
                            }
                        }

                        // This flag is the only gate, besides the settings checks, for the keyword
                        // auto-reply further down. It becomes true only when keyword replacement
                        // is switched on, a keyword is present, IsVisitPageAdd2KeyWord is 1, the
                        // shop has no keyword trigger, and the visit level is at least 3.
                        bool bUseVisitPage2AddSwtBusinesCenter = false;

                        #region 处理推广数据

                        // With isOpenReplaceSWTZXKeyWord off, the payload keyword is never stored
                        // on the member info, IsVisitPageAdd2KeyWord is not set here, and the
                        // later 【咨询消息】 rewrites and auto-reply are also skipped, because they test
                        // the same switch.
                        if (PeldetraManager.isOpenReplaceSWTZXKeyWord)
                        {
                            // When the item has no current keyword yet, a non-empty payload
                            // keyword is always adopted.
                            if (string.IsNullOrEmpty(cItem.CurKeyWord))
                            {
                                if (!string.IsNullOrEmpty(TgKeyWordValue))
                                {
                                    cItem.SwtBussinessMemberInfo.TgKeyWordValue = TgKeyWordValue;
                                    // IsMustValidVisitKeyWord decides whether the keyword is also
                                    // copied into TgKeyWordValue_Old. The copy happens only on a
                                    // true result.
                                    if (PeldetraManager.IsMustValidVisitKeyWord(TgKeyWordValue))
                                    {
                                        //隐藏原始关键字
                                        cItem.SwtBussinessMemberInfo.TgKeyWordValue_Old = TgKeyWordValue;
                                    }
                                    // IsVisitPageAdd2KeyWord = 1 records that the keyword came
                                    // from the visit payload. The later checks that gate the
                                    // auto-reply and both 【咨询消息】 segment rewrites test for exactly
                                    // this value.
                                    cItem.SwtBussinessMemberInfo.IsVisitPageAdd2KeyWord = 1;
                                }
                            }
                            else
                            {
                                // When the item already has a keyword, an equal payload keyword
                                // changes nothing. A different one is adopted only if the member's
                                // visit URL yields no page title through
                                // RegexUtil.GetUrlTitleFromUrl, so a titled visit URL keeps the
                                // existing keyword.
                                if (!string.IsNullOrEmpty(TgKeyWordValue))
                                {
                                    if (cItem.CurKeyWord != TgKeyWordValue)
                                    {
                                        bool hasVisitTitle = false;
                                        // IsNullOrEmpty below covers both a null and an empty
                                        // conversion result, so a missing VisitUrl counts as "no
                                        // title" and lets the payload keyword replace the current
                                        // one.
                                        string visitUrl = Convert.ToString(cItem.SwtBussinessMemberInfo.VisitUrl);
                                        if (!string.IsNullOrEmpty(visitUrl))
                                        {
                                            string visitTitle = RegexUtil.GetUrlTitleFromUrl(visitUrl);
                                            if (!string.IsNullOrEmpty(visitTitle))
                                            {
                                                hasVisitTitle = true;
                                            }
                                        }
                                        if (!hasVisitTitle)
                                        {
                                            cItem.SwtBussinessMemberInfo.TgKeyWordValue = TgKeyWordValue;
                                            if (PeldetraManager.IsMustValidVisitKeyWord(TgKeyWordValue))
                                            {
                                                //隐藏原始关键字
                                                cItem.SwtBussinessMemberInfo.TgKeyWordValue_Old = TgKeyWordValue;
                                            }
                                            cItem.SwtBussinessMemberInfo.IsVisitPageAdd2KeyWord = 1;
                                        }
                                    }
                                }
                            }

                            // IsVisitPageAdd2KeyWord may already be 1 from an earlier call, so
                            // this check can pass even when neither branch above assigned it on
                            // this call, as long as a payload keyword is present.
                            if (!string.IsNullOrEmpty(TgKeyWordValue) &&
                                cItem.SwtBussinessMemberInfo.IsVisitPageAdd2KeyWord == 1 &&
                                !cItem.CurrentShopInfo.IsContainsKeyWordTrigger)
                            {
                                // The visit level is compared by its integer value. For example, a
                                // level whose value is 2 leaves the auto-reply flag false, while 3
                                // or higher sets it.
                                if ((int)cItem.SwtShopVisitLevel >= 3)
                                {
                                    bUseVisitPage2AddSwtBusinesCenter = true;
                                }
                            }
                        }

                        #endregion

                        string bBaiduTGInfoBackMSGSWT = string.Empty;
                        if (strContentArr.Length > 2)
                        {
                            bBaiduTGInfoBackMSGSWT = StringManageUtil.TrimAll(strContentArr[2]);
                        }

                        string CurUserLocalCity = string.Empty;
                        if (strContentArr.Length > 3)
                        {
                            CurUserLocalCity = StringManageUtil.TrimAll(strContentArr[3]);
                        }

                        string CurUserClientSource = string.Empty;
                        if (strContentArr.Length > 4)
                        {
                            CurUserClientSource = StringManageUtil.TrimAll(strContentArr[4]);
                        }

                        string TitleMatch = string.Empty;
                        if (strContentArr.Length > 5)
                        {
                            TitleMatch = StringManageUtil.TrimAll(strContentArr[5]);
                        }

                        string IsCanAwake = string.Empty;
                        if (strContentArr.Length > 6)
                        {
                            IsCanAwake = StringManageUtil.TrimAll(strContentArr[6]);
                        }
                        // A payload without field 6, or with it empty, takes
                        // PeldetraManager.defaultPELDETRAAwakeFlag. The value passed on to the
                        // client-source builder is therefore never empty unless that default is.
                        if (string.IsNullOrEmpty(IsCanAwake))
                        {
                            IsCanAwake = PeldetraManager.defaultPELDETRAAwakeFlag;
                        }

                        string visiterShopScoreInfoInit = string.Empty;
                        if (strContentArr.Length > 7)
                        {
                            visiterShopScoreInfoInit = StringManageUtil.TrimAll(strContentArr[7]);
                        }
                        // When field 7 is absent or empty, the score info is derived from the
                        // back-message code in field 2 through ClassifyEnumUtil.GetName, so both
                        // values come from the same payload field.
                        if (string.IsNullOrEmpty(visiterShopScoreInfoInit))
                        {
                            visiterShopScoreInfoInit = ClassifyEnumUtil.GetName(bBaiduTGInfoBackMSGSWT);
                        }

                        // The status is compared as text against m_VisitorEngageStatuRobot. The
                        // can-awake flag and origin URL are refreshed in every case except one:
                        // the shop is in that robot status and moreVisitCanAwakeType equals 1. For
                        // example, robot status with type 2 still refreshes them.
                        string CurrentSwtStatus = Convert.ToString((object)cItem.CurrentShopInfo.SwtStatus);
                        if (CurrentSwtStatus != PeldetraManager.m_VisitorEngageStatuRobot
                            || PeldetraManager.moreVisitCanAwakeType != 1)
                        {
                            //更新机器人接待
                            cItem.CurrentShopInfo.CanAwakeFlag = GetValidCanUseStr(IsCanAwake);
                            // In this branch OriginVisitUrl is overwritten from field 8 even when
                            // it already holds a value. A payload with 8 or fewer fields leaves it
                            // untouched.
                            if (strContentArr.Length > 8)
                            {
                                cItem.CurrentShopInfo.OriginVisitUrl = StringManageUtil.TrimAll(strContentArr[8]);
                            }
                        }

                        // When the refresh above was skipped, field 8 still fills OriginVisitUrl,
                        // but only if it is empty, so an existing origin is preserved.
                        if (string.IsNullOrEmpty(cItem.CurrentShopInfo.OriginVisitUrl) && strContentArr.Length > 8)
                        {
                            cItem.CurrentShopInfo.OriginVisitUrl = StringManageUtil.TrimAll(strContentArr[8]);
                        }

                        string curVisitUrl = string.Empty;
                        if (strContentArr.Length > 8)
                        {
                            curVisitUrl = StringManageUtil.TrimAll(strContentArr[8]);
                        }
                        // The current visit URL prefers field 8 and falls back to
                        // cItem.CurVisitUrl. After the next step, OriginVisitUrl is empty only if
                        // field 8, the stored origin and CurVisitUrl are all empty.
                        if (string.IsNullOrEmpty(curVisitUrl))
                        {
                            curVisitUrl = cItem.CurVisitUrl;
                        }
                        cItem.CurrentShopInfo.CurVisitUrl = curVisitUrl;
                        if (string.IsNullOrEmpty(cItem.CurrentShopInfo.OriginVisitUrl))
                        {
                            cItem.CurrentShopInfo.OriginVisitUrl = curVisitUrl;
                        }
                        // The dictionary starts empty and non-null. It maps the extracted QQ or
                        // phone keys to replacement text for the 【咨询消息】 rewrites.
                        Dictionary<string, string> dicTitleMatch = new Dictionary<string, string>();
                        // At least 11 fields are needed before field 10 is read. The field is not
                        // trimmed before deserialising.
                        if (strContentArr.Length > 10)
                        {
                            try
                            {
                                string _TitleMatch = strContentArr[10];
                                if (!string.IsNullOrEmpty(_TitleMatch))
                                {
                                    // Malformed JSON is swallowed by the local catch and leaves
                                    // the empty dictionary in place. The JSON literal null makes
                                    // Json.NET return null, which the later lookups guard against
                                    // with their dicTitleMatch != null checks.
                                    dicTitleMatch = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(_TitleMatch);
                                }
                            }
                            catch
                            {

                            }
                        }
                        string curReferUrl = string.Empty;
                        if (strContentArr.Length > 11)
                        {
                            curReferUrl = StringManageUtil.TrimAll(strContentArr[11]);
                        }
                        string curReferSearch = string.Empty;
                        if (strContentArr.Length > 12)
                        {
                            curReferSearch = StringManageUtil.TrimAll(strContentArr[12]);
                        }
                        // The stored local city changes only for a non-empty payload city that
                        // differs from it. An empty field never clears an existing city.
                        if (!string.IsNullOrEmpty(CurUserLocalCity)
                            && cItem.CurrentShopInfo.LocalCityOrg != CurUserLocalCity)
                        {
                            cItem.CurrentShopInfo.LocalCityOrg = CurUserLocalCity;
                        }

                        bool isMobileVisit = cItem.IsMobileVisit;
                        // The title is computed with the mobile flag taken from the item. It is
                        // used below to decide whether an existing source section in the track
                        // title or member track info is replaced in place or rebuilt.
                        string clientSourceTitle = GetSwtVisiterClientSourceTitle(false, isMobileVisit);
                        // The whole first payload segment, not just one field, is kept on the item
                        // after StringManageUtil.EncodePrint.
                        cItem.BaiduTGInfoStr = "" + StringManageUtil.EncodePrint(_content);
                        //根据 关键词翻译客户端
                        string clientSourceInfo = GetSwtVisiterClientSourceInfo(SiteId, UserID, false, true, TgKeyWordValue, RoadMatchUrl, bBaiduTGInfoBackMSGSWT, visiterShopScoreInfoInit, CurUserLocalCity, CurUserClientSource, curReferUrl, curReferSearch, TitleMatch, IsCanAwake, isMobileVisit);
                        // The block ending just before the message insertion runs only when the
                        // client-source text is non-empty and the item's IsOpenTrackTitle is set.
                        // This covers the source rewrite, the QQ/phone rewrites, the auto-reply,
                        // the member track info and the client address/location updates.
                        // Otherwise, only the message insertion and sound steps below run.
                        if (!string.IsNullOrEmpty(clientSourceInfo))
                        {
                            if (cItem.IsOpenTrackTitle)
                            {
                                // TrackTitle is read once into a local, and all marker tests in
                                // this section run against that snapshot. A null title throws at
                                // the first Contains, and the outer catch then ends the method
                                // before any message is inserted.
                                string curTrackTitle = cItem.CurrentShopInfo.TrackTitle;

                                #region 更换客户端来源
                                // When the title already spans several lines and the marker checks
                                // pass, the existing source section is located and edited.
                                // Otherwise the else branch builds a fresh source header from the
                                // client-source text.
                                if (curTrackTitle.Contains(Environment.NewLine)
                                    && ((curTrackTitle.Contains("") && curTrackTitle.Contains(string.Format("", PublicClass.SwtChatWindowName)))
                                        || curTrackTitle.Contains("")))
                                {
                                    int sourceIndex = -1;
                                    // Desktop and mobile visits search for different start
                                    // markers, so the source section is found by the one that
                                    // matches isMobileVisit. A miss returns -1 and leaves the
                                    // title unchanged.
                                    if (!isMobileVisit)
                                    {
                                        sourceIndex = curTrackTitle.IndexOf("");
                                    }
                                    else
                                    {
                                        sourceIndex = curTrackTitle.IndexOf("");
                                    }
                                    if (sourceIndex > -1)
                                    {
                                        string sourceInfo = curTrackTitle.Substring(sourceIndex);
                                        int sourceEndIndex = sourceInfo.IndexOf("");
                                        if (sourceEndIndex > -1)
                                        {
                                            // oldSource runs from the start marker up to, but not
                                            // including, the end marker found within the
                                            // remainder. An empty slice leaves the title
                                            // unchanged.
                                            string oldSource = sourceInfo.Substring(0, sourceEndIndex);
                                            if (!string.IsNullOrEmpty(oldSource))
                                            {
                                                // When the title already names the computed
                                                // client-source title, string.Replace swaps every
                                                // occurrence of the old section text for the trimmed
                                                // new source info. This is done in place, so the
                                                // rest of the title survives.
                                                if (curTrackTitle.Contains(clientSourceTitle))
                                                {
                                                    cItem.CurrentShopInfo.TrackTitle = curTrackTitle.Replace(oldSource, StringManageUtil.TrimAll(clientSourceInfo));
                                                }
                                                else
                                                {
                                                    string newSource = StringManageUtil.TrimAll(clientSourceInfo);
                                                    // Rebuilding happens only if the trimmed source text
                                                    // is not already in the title, so repeated syncs
                                                    // with the same payload do not rewrite it.
                                                    if (!curTrackTitle.Contains(newSource))
                                                    {
                                                        if (newSource.Contains(""))
                                                        {
                                                            // RemoveRepeatInfo runs first and ReplaceKeyWordInfo
                                                            // second, using this site and user. Swapping the
                                                            // order would apply keyword substitution to text
                                                            // that still contains repeated entries.
                                                            newSource = SwtKeyWordMatchRule.RemoveRepeatInfo(newSource);
                                                            newSource = SwtKeyWordMatchRule.ReplaceKeyWordInfo(SiteId, UserID, newSource);
                                                        }
                                                        // The source text is cut into parts, with empty
                                                        // parts removed. Each trimmed part is appended to
                                                        // the header with wrapping chosen by the marker
                                                        // checks. No parts means the title is left
                                                        // unchanged.
                                                        string[] sourceParts = newSource.Split(new string[] { "" }, StringSplitOptions.RemoveEmptyEntries);
                                                        string sourceHeader = "" + "" + Environment.NewLine;
                                                        if (sourceParts.Length > 0)
                                                        {
                                                            if (!curTrackTitle.Contains(newSource))
                                                            {
                                                                foreach (string part in sourceParts)
                                                                {
                                                                    string partValue = StringManageUtil.TrimAll(part);
                                                                    if ((partValue.Contains("") || partValue.Contains("")) && partValue.Contains("") && partValue.Contains(""))
                                                                    {
                                                                        sourceHeader = sourceHeader + "" + StringManageUtil.TrimAll(part) + "";
                                                                    }
                                                                    else
                                                                    {
                                                                        sourceHeader = sourceHeader + "" + StringManageUtil.TrimAll(part) + "";
                                                                    }
                                                                }
                                                                string newTrackTitle = sourceHeader + "";
                                                                // The rebuilt header replaces the entire track
                                                                // title, not just a section. It is written only when
                                                                // the current title is non-null and does not already
                                                                // contain it, which keeps the assignment idempotent
                                                                // across repeated calls.
                                                                if (cItem.CurrentShopInfo != null && cItem.CurrentShopInfo.TrackTitle != null && cItem.CurrentShopInfo.TrackTitle.IndexOf(newTrackTitle) == -1)
                                                                {
                                                                    cItem.CurrentShopInfo.TrackTitle = newTrackTitle;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // This path has no existing section to locate: it always
                                    // builds the header from the trimmed source text, using the
                                    // same cleanup, split and wrapping as the rebuild above. It
                                    // then replaces the whole title only when that header is
                                    // absent from it.
                                    string newSource = StringManageUtil.TrimAll(clientSourceInfo);
                                    if (newSource.Contains(""))
                                    {
                                        newSource = SwtKeyWordMatchRule.RemoveRepeatInfo(newSource);
                                        newSource = SwtKeyWordMatchRule.ReplaceKeyWordInfo(SiteId, UserID, newSource);
                                    }
                                    string[] sourceParts = newSource.Split(new string[] { "" }, StringSplitOptions.RemoveEmptyEntries);
                                    string sourceHeader = "" + "" + Environment.NewLine;
                                    if (sourceParts.Length > 0)
                                    {
                                        if (!curTrackTitle.Contains(newSource))
                                        {
                                            foreach (string part in sourceParts)
                                            {
                                                string partValue = StringManageUtil.TrimAll(part);
                                                if ((partValue.Contains("") || partValue.Contains("")) && partValue.Contains("") && partValue.Contains(""))
                                                {
                                                    sourceHeader = sourceHeader + "" + StringManageUtil.TrimAll(part) + "";
                                                }
                                                else
                                                {
                                                    sourceHeader = sourceHeader + "" + StringManageUtil.TrimAll(part) + "";
                                                }
                                            }
                                            string newTrackTitle = sourceHeader + "";
                                            if (cItem.CurrentShopInfo != null && cItem.CurrentShopInfo.TrackTitle != null && cItem.CurrentShopInfo.TrackTitle.IndexOf(newTrackTitle) == -1)
                                            {
                                                cItem.CurrentShopInfo.TrackTitle = newTrackTitle;
                                            }
                                        }
                                    }
                                }
                                #endregion

                                #region 处理QQ号和手机号
                                // The QQ/phone rewrite needs both the replacement switch and
                                // IsVisitPageAdd2KeyWord == 1. Any exception inside is caught at
                                // this level, so a failed rewrite still lets the auto-reply,
                                // member-info and location steps run.
                                if (PeldetraManager.isOpenReplaceSWTZXKeyWord)
                                {
                                    try
                                    {
                                        if (cItem.SwtBussinessMemberInfo.IsVisitPageAdd2KeyWord == 1)
                                        {
                                            string keyWordInstruction = "【咨询消息】";
                                            // qqInfo and phoneInfo combine the 【咨询消息】 tag,
                                            // PeldetraManager.AlreadyDealKeyWordInfo and the #QQ#
                                            // or #手机# suffix through StringManageUtil.Append. A
                                            // segment whose text already contains qqInfo is
                                            // skipped. Each rewritten segment gets phoneInfo
                                            // followed by the key and its replacement text.
                                            string qqInfo = StringManageUtil.Append(keyWordInstruction, PeldetraManager.AlreadyDealKeyWordInfo, "#QQ#");
                                            string phoneInfo = StringManageUtil.Append(keyWordInstruction, PeldetraManager.AlreadyDealKeyWordInfo, "#手机#");

                                            // curSwtTrackTitle is a cursor that is cut down after
                                            // each segment, while all rewrites go to
                                            // cItem.CurrentShopInfo.TrackTitle by text matching.
                                            // Indices taken from the cursor are therefore never
                                            // applied to the full title directly; only the
                                            // extracted target text is.
                                            string curSwtTrackTitle = cItem.CurrentShopInfo.TrackTitle;

                                            int curIndex = -1;
                                            if (!string.IsNullOrEmpty(curSwtTrackTitle))
                                            {
                                                curIndex = curSwtTrackTitle.IndexOf(keyWordInstruction);
                                            }
                                            if (curIndex > -1)
                                            {
                                                // The loop ends only when the cursor has no further
                                                // 【咨询消息】 tag or when any step throws, for example a
                                                // Substring past the end of the cursor. Both exits
                                                // leave rewrites already applied in place.
                                                while (true)
                                                {
                                                    try
                                                    {
                                                        int curIndexSub = curSwtTrackTitle.IndexOf(keyWordInstruction);
                                                        if (curIndexSub > -1)
                                                        {
                                                            string nextIndex = curSwtTrackTitle.Substring(curIndexSub);

                                                            string replaceQQ = string.Empty;
                                                            string qqValueCur = nextIndex.Substring(keyWordInstruction.Length);
                                                            int qqEndIndex = qqValueCur.IndexOf("】");
                                                            if (qqEndIndex > -1)
                                                            {
                                                                // The segment text lies between the tag and the next
                                                                // "】". For cursor "【咨询消息】abc】X…", the tag is 6
                                                                // characters, qqValueCur starts at "abc】",
                                                                // qqEndIndex is 3 and replaceQQ is "abc". Without a
                                                                // closing bracket, the rest of the cursor becomes
                                                                // the segment and qqEndIndex is reset to 0.
                                                                replaceQQ = nextIndex.Substring(keyWordInstruction.Length, qqEndIndex);
                                                            }
                                                            else
                                                            {
                                                                replaceQQ = qqValueCur;
                                                                qqEndIndex = 0;
                                                            }
                                                            if (!string.IsNullOrEmpty(replaceQQ))
                                                            {
                                                                if (!replaceQQ.Contains(qqInfo))
                                                                {
                                                                    bool alreadyReplace = false;
                                                                    bool canKishi = true;
                                                                    string txt = string.Empty;
                                                                    string qqNo = string.Empty;
                                                                    // The offset skips the tag, the segment text, its
                                                                    // closing "】" and one more character. In the
                                                                    // example, 0 + 6 + 3 + 2 = 11, so index 10 ("X") is
                                                                    // skipped and the text from the following "【"
                                                                    // onwards is examined.
                                                                    string curTextInfoByQQ = curSwtTrackTitle.Substring(curIndexSub + keyWordInstruction.Length + qqEndIndex + 2);
                                                                    int endIndexTextQq = 0;
                                                                    // Only text that starts with "【QQ#替换为：" takes part
                                                                    // in the dictionary lookup. endIndexTextQq then
                                                                    // holds the offset of that bracket's "】". Otherwise
                                                                    // it stays 0, nothing is found, and only the URL/IP
                                                                    // branch below can rewrite the segment.
                                                                    if (curTextInfoByQQ.StartsWith("【QQ#替换为："))
                                                                    {
                                                                        endIndexTextQq = curTextInfoByQQ.IndexOf("】");
                                                                        if (endIndexTextQq > -1)
                                                                        {
                                                                            string replaceRes1 = curTextInfoByQQ.Substring(0, endIndexTextQq);
                                                                            string replaceRes = StringUtil.RemoveHtmlTag(replaceRes1);
                                                                            if (!string.IsNullOrEmpty(replaceRes))
                                                                            {
                                                                                if (replaceRes.Contains(""))
                                                                                {
                                                                                    // If the bracket's text yields a URL title through
                                                                                    // RegexUtil.GetUrlTitleFromUrl, canKishi becomes
                                                                                    // false. Neither the dictionary branch nor the
                                                                                    // URL/IP branch then changes this segment.
                                                                                    string urlInfo = RegexUtil.GetUrlTitleFromUrl(replaceRes);
                                                                                    urlInfo = StringManageUtil.TrimAll(StringManageUtil.TrimAll(urlInfo));
                                                                                    if (!string.IsNullOrEmpty(urlInfo))
                                                                                    {
                                                                                        canKishi = false;
                                                                                    }
                                                                                    if (canKishi)
                                                                                    {
                                                                                        bool isFind = false;
                                                                                        string qqText = string.Empty;
                                                                                        if (replaceRes.Contains("【QQ#替换为："))
                                                                                        {
                                                                                            // The key is the text after "【QQ#替换为：" cleaned by
                                                                                            // StringManageUtil.TrimSymbol. It is looked up in
                                                                                            // the payload's title-match dictionary. For example,
                                                                                            // with {"12345":"kwA"} and key "12345", txt becomes
                                                                                            // "kwA" and alreadyReplace is set. A key mapped to
                                                                                            // empty text counts as found but not replaced.
                                                                                            qqText = StringManageUtil.GetSafeSubString(replaceRes, "【QQ#替换为：");
                                                                                        }
                                                                                        if (!string.IsNullOrEmpty(qqText))
                                                                                        {
                                                                                            qqNo = StringManageUtil.TrimSymbol(qqText);
                                                                                            if (!string.IsNullOrEmpty(qqNo))
                                                                                            {
                                                                                                if (dicTitleMatch != null && dicTitleMatch.Count > 0)
                                                                                                {
                                                                                                    if (dicTitleMatch.ContainsKey(qqNo))
                                                                                                    {
                                                                                                        isFind = true;
                                                                                                        txt = StringManageUtil.TrimAll(dicTitleMatch[qqNo]);
                                                                                                        if (!string.IsNullOrEmpty(txt))
                                                                                                        {
                                                                                                            alreadyReplace = true;
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                        if (!isFind)
                                                                                        {
                                                                                            string phoneText = string.Empty;
                                                                                            // Without a dictionary hit on the QQ key, the text
                                                                                            // starting 3 characters after the first bracket's
                                                                                            // "】" is examined. If it opens another "【QQ#替换为："
                                                                                            // bracket, the slice up to and including "#QQ#" (+4
                                                                                            // is that marker's length) is stripped of HTML. The
                                                                                            // "【电话#" portion inside it supplies a second key for
                                                                                            // the same dictionary.
                                                                                            string curTextInfoByQQ1 = curTextInfoByQQ.Substring(endIndexTextQq + 3);
                                                                                            if (curTextInfoByQQ1.StartsWith("【QQ#替换为："))
                                                                                            {
                                                                                                int qqEndIndex2 = 0;
                                                                                                qqEndIndex2 = curTextInfoByQQ1.IndexOf("#QQ#");
                                                                                                if (qqEndIndex2 > -1)
                                                                                                {
                                                                                                    string replaceQQ11 = curTextInfoByQQ1.Substring(0, qqEndIndex2 + 4);
                                                                                                    phoneText = StringUtil.RemoveHtmlTag(replaceQQ11);
                                                                                                }
                                                                                            }
                                                                                            if (!string.IsNullOrEmpty(phoneText) && phoneText.Contains("【电话#"))
                                                                                            {
                                                                                                string replaceQQ12 = StringManageUtil.GetSafeSubString(phoneText, "【电话#");
                                                                                                if (!string.IsNullOrEmpty(replaceQQ12))
                                                                                                {
                                                                                                    qqNo = StringManageUtil.TrimSymbol(replaceQQ12);
                                                                                                    if (!string.IsNullOrEmpty(qqNo))
                                                                                                    {
                                                                                                        if (dicTitleMatch != null && dicTitleMatch.Count > 0)
                                                                                                        {
                                                                                                            if (dicTitleMatch.ContainsKey(qqNo))
                                                                                                            {
                                                                                                                isFind = true;
                                                                                                                txt = StringManageUtil.TrimAll(dicTitleMatch[qqNo]);
                                                                                                                if (!string.IsNullOrEmpty(txt))
                                                                                                                {
                                                                                                                    alreadyReplace = true;
                                                                                                                }
                                                                                                            }
                                                                                                        }
                                                                                                    }
                                                                                                }
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    bool isReplaceDeal = false;
                                                                    string target = string.Empty;
                                                                    string dest = string.Empty;
                                                                    if (canKishi)
                                                                    {
                                                                        if (alreadyReplace)
                                                                        {
                                                                            // The target spans from the tag through the end of
                                                                            // the QQ bracket, with length tag + qqEndIndex + 2 +
                                                                            // endIndexTextQq. Inside it, the segment text is
                                                                            // swapped for phoneInfo + key + mapped text, and the
                                                                            // swap is then applied to the full title by
                                                                            // string.Replace, so every identical target
                                                                            // occurrence changes.
                                                                            target = curSwtTrackTitle.Substring(curIndexSub, keyWordInstruction.Length + qqEndIndex + 2 + endIndexTextQq);
                                                                            dest = target.Replace(replaceQQ, phoneInfo + qqNo + txt);
                                                                            cItem.CurrentShopInfo.TrackTitle = cItem.CurrentShopInfo.TrackTitle.Replace(target, dest);
                                                                            isReplaceDeal = true;
                                                                        }
                                                                        else
                                                                        {
                                                                            // Without a mapped text, a segment carrying an
                                                                            // http(s) link or an 【IP# entry is rewritten with
                                                                            // the item's current keyword, or else the payload
                                                                            // keyword. With neither keyword, the segment stays
                                                                            // as it is. qqNo may be empty here, giving phoneInfo
                                                                            // followed directly by the keyword.
                                                                            if (replaceQQ.Contains("http://") || replaceQQ.Contains("https://") || replaceQQ.Contains("【IP#"))
                                                                            {
                                                                                string curKeyWord = cItem.CurKeyWord;
                                                                                if (string.IsNullOrEmpty(curKeyWord))
                                                                                {
                                                                                    curKeyWord = TgKeyWordValue;
                                                                                }
                                                                                if (!string.IsNullOrEmpty(curKeyWord))
                                                                                {
                                                                                    txt = curKeyWord;
                                                                                    int beginIndex = curIndexSub;
                                                                                    // The target's start can move back from the tag to
                                                                                    // an earlier marker found by LastIndexOf in the
                                                                                    // preceding text. The rewritten span then also
                                                                                    // covers that leading part, and its length grows by
                                                                                    // the same distance.
                                                                                    int lastIndex = curSwtTrackTitle.Substring(0, curIndexSub).LastIndexOf("");
                                                                                    if (lastIndex > -1)
                                                                                    {
                                                                                        beginIndex = lastIndex;
                                                                                    }
                                                                                    target = curSwtTrackTitle.Substring(beginIndex, curIndexSub - beginIndex + keyWordInstruction.Length + qqEndIndex + 2 + endIndexTextQq);
                                                                                    dest = target.Replace(replaceQQ, phoneInfo + qqNo + txt);
                                                                                    cItem.CurrentShopInfo.TrackTitle = cItem.CurrentShopInfo.TrackTitle.Replace(target, dest);
                                                                                    isReplaceDeal = true;
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    // After a rewrite, the title text that follows the
                                                                    // new segment, up to the next 【咨询消息】 tag, is passed
                                                                    // to ReplaceKeyWordAutoReplyInfo with the
                                                                    // replacement text. That text is swapped for the
                                                                    // result only when a keyword trigger is reported and
                                                                    // the result is non-empty. Errors here are swallowed
                                                                    // without stopping the loop.
                                                                    if (isReplaceDeal && !string.IsNullOrEmpty(dest))
                                                                    {
                                                                        try
                                                                        {
                                                                            string remainTrackTitle = cItem.CurrentShopInfo.TrackTitle;
                                                                            int destIndex = -1;
                                                                            if (!string.IsNullOrEmpty(remainTrackTitle))
                                                                            {
                                                                                destIndex = remainTrackTitle.IndexOf(dest);
                                                                                if (destIndex > -1)
                                                                                {
                                                                                    remainTrackTitle = remainTrackTitle.Substring(destIndex + dest.Length);
                                                                                    if (!string.IsNullOrEmpty(remainTrackTitle))
                                                                                    {
                                                                                        int nextInstructionIndex = -1;
                                                                                        nextInstructionIndex = remainTrackTitle.IndexOf(keyWordInstruction);
                                                                                        if (nextInstructionIndex > -1)
                                                                                        {
                                                                                            remainTrackTitle = remainTrackTitle.Substring(0, nextInstructionIndex);
                                                                                        }
                                                                                        if (!string.IsNullOrEmpty(remainTrackTitle))
                                                                                        {
                                                                                            bool isContainsKeyWordTrigger = false;
                                                                                            string matchBussinessKeyWordResult = PeldetraManager.ReplaceKeyWordAutoReplyInfo(SiteId, UserID, remainTrackTitle, txt, ref isContainsKeyWordTrigger);
                                                                                            if (isContainsKeyWordTrigger && !string.IsNullOrEmpty(matchBussinessKeyWordResult))
                                                                                            {
                                                                                                cItem.CurrentShopInfo.TrackTitle = cItem.CurrentShopInfo.TrackTitle.Replace(remainTrackTitle, matchBussinessKeyWordResult);
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                        catch
                                                                        {

                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            // The cursor advances past the segment by the same
                                                            // tag + qqEndIndex + 2 offset used above. Each pass
                                                            // therefore finds the next tag, and an unclosed
                                                            // segment (qqEndIndex 0) advances by only the tag
                                                            // length plus 2.
                                                            curSwtTrackTitle =
                                                                curSwtTrackTitle.Substring(curIndexSub + keyWordInstruction.Length +
                                                                                           qqEndIndex + 2);
                                                        }
                                                        else
                                                        {
                                                            break;
                                                        }

                                                    }
                                                    catch
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {

                                    }
                                }
                                #endregion

                                // The keyword auto-reply is considered only when opWorker reports
                                // IsOnlyCanUseLocal for this site and user.
                                if (opWorker.IsOnlyCanUseLocal(SiteId, UserID))
                                {
                                    #region 自动回复客户关键字
                                    if (PeldetraManager.isOpenReplaceSWTZXKeyWord)
                                    {
                                        try
                                        {
                                            // The auto-reply needs the flag set in the
                                            // promotion-data step, a non-empty keyword, and
                                            // IsStopAutoReplyKeyWord returning false for the
                                            // current system settings. Otherwise the track title
                                            // is left as the earlier steps built it.
                                            bool canAutoReply = bUseVisitPage2AddSwtBusinesCenter;
                                            if (canAutoReply && !string.IsNullOrEmpty(TgKeyWordValue)
                                                && !PeldetraManager.IsStopAutoReplyKeyWord(AsApplication.SystemSettingInfo))
                                            {
                                                // Every "|" in the KeyWordAutoReplay setting is
                                                // replaced by the trimmed keyword. For example, with
                                                // the template "A|B" and keyword "kw" the message is
                                                // "AkwB". An empty setting produces no reply.
                                                string autoReplayKeyWordMsg = SwtSettingInfo.GetSettingParaValueByKey(EnumSwtSettingParaKey.KeyWordAutoReplay).Replace("|", StringManageUtil.TrimAll(TgKeyWordValue));
                                                if (!string.IsNullOrEmpty(autoReplayKeyWordMsg))
                                                {
                                                    string matchReplyKeyWordResult = string.Concat(new string[] { "", time.ToString(""), "", autoReplayKeyWordMsg, "", AutoCreateIDUtil.GetSerialNumOfTwoCount(), "" });
                                                    // The reply replaces the whole track title. It is
                                                    // built from the message time, the filled-in
                                                    // template and a serial from
                                                    // AutoCreateIDUtil.GetSerialNumOfTwoCount.
                                                    // AlreadyDealKeyWordFlag is set so the shop info
                                                    // records that the keyword was handled.
                                                    cItem.CurrentShopInfo.TrackTitle = matchReplyKeyWordResult;
                                                    cItem.CurrentShopInfo.AlreadyDealKeyWordFlag = true;
                                                }
                                            }
                                        }
                                        catch
                                        {

                                        }
                                    }
                                    #endregion
                                }

                                // The member's keyword track info gets the same source-section
                                // treatment as the track title. Here the parts are joined with
                                // StringManageUtil.Append rather than prefixed by a header, and no
                                // line-break test applies. A null KeyWordTrackInfo throws at
                                // Contains and ends the method through the outer catch.
                                string memberTrackInfo = cItem.SwtBussinessMemberInfo.KeyWordTrackInfo;
                                if ((memberTrackInfo.Contains("") && memberTrackInfo.Contains(string.Format("", PublicClass.SwtChatWindowName)))
                                    || memberTrackInfo.Contains(""))
                                {
                                    int sourceIndex = -1;
                                    if (!isMobileVisit)
                                    {
                                        sourceIndex = memberTrackInfo.IndexOf("");
                                    }
                                    else
                                    {
                                        sourceIndex = memberTrackInfo.IndexOf("");
                                    }
                                    if (sourceIndex > -1)
                                    {
                                        string sourceInfo = memberTrackInfo.Substring(sourceIndex);
                                        int sourceEndIndex = sourceInfo.IndexOf("");
                                        if (sourceEndIndex > -1)
                                        {
                                            string oldSource = sourceInfo.Substring(0, sourceEndIndex);
                                            if (!string.IsNullOrEmpty(oldSource))
                                            {
                                                if (memberTrackInfo.Contains(clientSourceTitle))
                                                {
                                                    // As for the title, when the computed client-source
                                                    // title is already present, the old section is
                                                    // replaced in place by the trimmed source info and
                                                    // the rest of the text is kept.
                                                    cItem.SwtBussinessMemberInfo.KeyWordTrackInfo = memberTrackInfo.Replace(oldSource, StringManageUtil.TrimAll(clientSourceInfo));
                                                }
                                                else
                                                {
                                                    string newSource = StringManageUtil.TrimAll(clientSourceInfo);
                                                    if (!memberTrackInfo.Contains(newSource))
                                                    {
                                                        if (newSource.Contains(""))
                                                        {
                                                            newSource = SwtKeyWordMatchRule.RemoveRepeatInfo(newSource);
                                                            newSource = SwtKeyWordMatchRule.ReplaceKeyWordInfo(SiteId, UserID, newSource);
                                                        }
                                                        string[] sourceParts = newSource.Split(new string[] { "" }, StringSplitOptions.RemoveEmptyEntries);
                                                        if (sourceParts.Length > 0)
                                                        {
                                                            if (!memberTrackInfo.Contains(newSource))
                                                            {
                                                                string newTrackInfo = "";
                                                                foreach (string part in sourceParts)
                                                                {
                                                                    string partValue = StringManageUtil.TrimAll(part);
                                                                    if ((partValue.Contains("") || partValue.Contains("")) && partValue.Contains("") && partValue.Contains(""))
                                                                    {
                                                                        newTrackInfo = StringManageUtil.Append(newTrackInfo, "", StringManageUtil.TrimAll(part));
                                                                    }
                                                                    else
                                                                    {
                                                                        newTrackInfo = StringManageUtil.Append(newTrackInfo, "", StringManageUtil.TrimAll(part));
                                                                    }
                                                                }
                                                                // The rebuilt info replaces the whole
                                                                // KeyWordTrackInfo when it is not already contained.
                                                                // This branch has no empty-value check, unlike the
                                                                // fallback branch below.
                                                                if (cItem.SwtBussinessMemberInfo.KeyWordTrackInfo.IndexOf(newTrackInfo) == -1)
                                                                {
                                                                    cItem.SwtBussinessMemberInfo.KeyWordTrackInfo = newTrackInfo;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // The fallback path splits the trimmed source text without the
                                    // RemoveRepeatInfo/ReplaceKeyWordInfo cleanup. It writes the
                                    // rebuilt info only when the member already has non-empty
                                    // track info that lacks it, so an empty KeyWordTrackInfo stays
                                    // empty.
                                    string newSource = StringManageUtil.TrimAll(clientSourceInfo);
                                    string[] sourceParts = newSource.Split(new string[] { "" }, StringSplitOptions.RemoveEmptyEntries);
                                    if (sourceParts.Length > 0)
                                    {
                                        if (!memberTrackInfo.Contains(newSource))
                                        {
                                            string newTrackInfo = "";
                                            foreach (string part in sourceParts)
                                            {
                                                string partValue = StringManageUtil.TrimAll(part);
                                                if ((partValue.Contains("") || partValue.Contains("")) && partValue.Contains("") && partValue.Contains(""))
                                                {
                                                    newTrackInfo = StringManageUtil.Append(newTrackInfo, "", StringManageUtil.TrimAll(part));
                                                }
                                                else
                                                {
                                                    newTrackInfo = StringManageUtil.Append(newTrackInfo, "", StringManageUtil.TrimAll(part));
                                                }
                                            }
                                            if (!string.IsNullOrEmpty(cItem.SwtBussinessMemberInfo.KeyWordTrackInfo) && cItem.SwtBussinessMemberInfo.KeyWordTrackInfo.IndexOf(newTrackInfo) == -1)
                                            {
                                                cItem.SwtBussinessMemberInfo.KeyWordTrackInfo = newTrackInfo;
                                            }
                                        }
                                    }
                                }

                                // The 【咨询消息】 segment rewrite is applied again, this time to each
                                // entry of cItem.SwtTrackInfos. It uses the same gating, tags,
                                // offsets and dictionary lookups as the track-title pass. Errors
                                // thrown by the search lambda, such as a null TrackInfo, are
                                // caught by this block's catch.
                                if (PeldetraManager.isOpenReplaceSWTZXKeyWord)
                                {
                                    try
                                    {
                                        if (cItem.SwtBussinessMemberInfo.IsVisitPageAdd2KeyWord == 1)
                                        {
                                            string keyWordInstruction = "【咨询消息】";
                                            string qqInfo = StringManageUtil.Append(keyWordInstruction, PeldetraManager.AlreadyDealKeyWordInfo, "#QQ#");
                                            string phoneInfo = StringManageUtil.Append(keyWordInstruction, PeldetraManager.AlreadyDealKeyWordInfo, "#手机#");
                                            int firstIndex = -1;
                                            if (cItem.SwtTrackInfos != null && cItem.SwtTrackInfos.Count > 0)
                                            {
                                                // FindIndex only decides whether the loop runs at
                                                // all. The foreach then starts from the first entry,
                                                // and its own check stops at the first entry without
                                                // a tag.
                                                firstIndex = cItem.SwtTrackInfos.FindIndex(m => m.TrackInfo.Contains(keyWordInstruction));
                                            }
                                            if (firstIndex > -1)
                                            {
                                                foreach (ModSwtTrackInfo trackItem in cItem.SwtTrackInfos)
                                                {
                                                    try
                                                    {
                                                        // Each entry is handled for its first 【咨询消息】 tag
                                                        // only. Any exception while handling an entry stops
                                                        // the loop for the remaining entries.
                                                        int curIndexSub = trackItem.TrackInfo.IndexOf(keyWordInstruction);
                                                        if (curIndexSub <= -1)
                                                        {
                                                            break;
                                                        }
                                                        string nextIndex = trackItem.TrackInfo.Substring(curIndexSub);
                                                        string replaceQQ = string.Empty;
                                                        string qqValueCur = nextIndex.Substring(keyWordInstruction.Length);
                                                        int qqEndIndex = qqValueCur.IndexOf("】");
                                                        if (qqEndIndex > -1)
                                                        {
                                                            replaceQQ = nextIndex.Substring(keyWordInstruction.Length, qqEndIndex);
                                                        }
                                                        else
                                                        {
                                                            replaceQQ = qqValueCur;
                                                            qqEndIndex = 0;
                                                        }
                                                        // As in the title pass, an empty segment or one
                                                        // already containing qqInfo is left unrewritten. The
                                                        // trailing assignment still runs for it.
                                                        if (!string.IsNullOrEmpty(replaceQQ) && !replaceQQ.Contains(qqInfo))
                                                        {
                                                            bool alreadyReplace = false;
                                                            bool canKishi = true;
                                                            string txt = string.Empty;
                                                            string qqNo = string.Empty;
                                                            string curTextInfoByQQ = trackItem.TrackInfo.Substring(curIndexSub + keyWordInstruction.Length + qqEndIndex + 2);
                                                            int endIndexTextQq = 0;
                                                            if (curTextInfoByQQ.StartsWith("【QQ#替换为："))
                                                            {
                                                                endIndexTextQq = curTextInfoByQQ.IndexOf("】");
                                                                if (endIndexTextQq > -1)
                                                                {
                                                                    string replaceRes1 = curTextInfoByQQ.Substring(0, endIndexTextQq);
                                                                    string replaceRes = StringUtil.RemoveHtmlTag(replaceRes1);
                                                                    if (!string.IsNullOrEmpty(replaceRes) && replaceRes.Contains(""))
                                                                    {
                                                                        string urlInfo = RegexUtil.GetUrlTitleFromUrl(replaceRes);
                                                                        urlInfo = StringManageUtil.TrimAll(StringManageUtil.TrimAll(urlInfo));
                                                                        if (!string.IsNullOrEmpty(urlInfo))
                                                                        {
                                                                            canKishi = false;
                                                                        }
                                                                        if (canKishi)
                                                                        {
                                                                            bool isFind = false;
                                                                            string qqText = string.Empty;
                                                                            if (replaceRes.Contains("【QQ#替换为："))
                                                                            {
                                                                                qqText = StringManageUtil.GetSafeSubString(replaceRes, "【QQ#替换为：");
                                                                            }
                                                                            if (!string.IsNullOrEmpty(qqText))
                                                                            {
                                                                                qqNo = StringManageUtil.TrimSymbol(qqText);
                                                                                if (!string.IsNullOrEmpty(qqNo)
                                                                                    && dicTitleMatch != null && dicTitleMatch.Count > 0
                                                                                    && dicTitleMatch.ContainsKey(qqNo))
                                                                                {
                                                                                    isFind = true;
                                                                                    txt = StringManageUtil.TrimAll(dicTitleMatch[qqNo]);
                                                                                    if (!string.IsNullOrEmpty(txt))
                                                                                    {
                                                                                        alreadyReplace = true;
                                                                                    }
                                                                                }
                                                                            }
                                                                            if (!isFind)
                                                                            {
                                                                                string phoneText = string.Empty;
                                                                                string curTextInfoByQQ1 = curTextInfoByQQ.Substring(endIndexTextQq + 3);
                                                                                if (curTextInfoByQQ1.StartsWith("【QQ#替换为："))
                                                                                {
                                                                                    int qqEndIndex2 = 0;
                                                                                    qqEndIndex2 = curTextInfoByQQ1.IndexOf("#QQ#");
                                                                                    if (qqEndIndex2 > -1)
                                                                                    {
                                                                                        string replaceQQ11 = curTextInfoByQQ1.Substring(0, qqEndIndex2 + 4);
                                                                                        phoneText = StringUtil.RemoveHtmlTag(replaceQQ11);
                                                                                    }
                                                                                }
                                                                                if (!string.IsNullOrEmpty(phoneText) && phoneText.Contains("【电话#"))
                                                                                {
                                                                                    string replaceQQ12 = StringManageUtil.GetSafeSubString(phoneText, "【电话#");
                                                                                    if (!string.IsNullOrEmpty(replaceQQ12))
                                                                                    {
                                                                                        qqNo = StringManageUtil.TrimSymbol(replaceQQ12);
                                                                                        if (!string.IsNullOrEmpty(qqNo)
                                                                                            && dicTitleMatch != null && dicTitleMatch.Count > 0
                                                                                            && dicTitleMatch.ContainsKey(qqNo))
                                                                                        {
                                                                                            isFind = true;
                                                                                            txt = StringManageUtil.TrimAll(dicTitleMatch[qqNo]);
                                                                                            if (!string.IsNullOrEmpty(txt))
                                                                                            {
                                                                                                alreadyReplace = true;
                                                                                            }
                                                                                        }
                                                                                    }
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            if (canKishi)
                                                            {
                                                                if (alreadyReplace)
                                                                {
                                                                    // A dictionary hit rewrites the target span, from
                                                                    // the tag to the end of the QQ bracket, with
                                                                    // phoneInfo + key + mapped text, and applies it to
                                                                    // the entry by string.Replace.
                                                                    string target = trackItem.TrackInfo.Substring(curIndexSub, keyWordInstruction.Length + qqEndIndex + 2 + endIndexTextQq);
                                                                    string dest = target.Replace(replaceQQ, phoneInfo + qqNo + txt);
                                                                    trackItem.TrackInfo = trackItem.TrackInfo.Replace(target, dest);
                                                                }
                                                                else if (replaceQQ.Contains("http://") || replaceQQ.Contains("https://") || replaceQQ.Contains("【IP#"))
                                                                {
                                                                    string curKeyWord = cItem.CurKeyWord;
                                                                    if (string.IsNullOrEmpty(curKeyWord))
                                                                    {
                                                                        curKeyWord = TgKeyWordValue;
                                                                    }
                                                                    if (!string.IsNullOrEmpty(curKeyWord))
                                                                    {
                                                                        int beginIndex = curIndexSub;
                                                                        int lastIndex = trackItem.TrackInfo.Substring(0, curIndexSub).LastIndexOf("");
                                                                        if (lastIndex > -1)
                                                                        {
                                                                            beginIndex = lastIndex;
                                                                        }
                                                                        string target = trackItem.TrackInfo.Substring(beginIndex, curIndexSub - beginIndex + keyWordInstruction.Length + qqEndIndex + 2 + endIndexTextQq);
                                                                        // The URL/IP case writes the chosen keyword directly
                                                                        // after phoneInfo and the key. Unlike the title
                                                                        // pass, no follow-up auto-reply matching runs on the
                                                                        // text after it.
                                                                        string dest = target.Replace(replaceQQ, phoneInfo + qqNo + curKeyWord);
                                                                        trackItem.TrackInfo = trackItem.TrackInfo.Replace(target, dest);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        // The entry's TrackInfo is set to its text after the
                                                        // handled segment, using the same tag + qqEndIndex +
                                                        // 2 offset as the title cursor.
                                                        trackItem.TrackInfo = trackItem.TrackInfo.Substring(curIndexSub + keyWordInstruction.Length + qqEndIndex + 2);
                                                    }
                                                    catch
                                                    {
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {

                                    }
                                }

                                // With no client address on the item, the member's address info is
                                // rebuilt from the payload client source and the client IP. The
                                // source part is left empty when opWorker hides client sources for
                                // this site and user. A failure, for example a null ClientIP, is
                                // swallowed here.
                                if (string.IsNullOrEmpty(cItem.ClientAddress))
                                {
                                    try
                                    {
                                        string clientSource = string.Empty;
                                        if (!opWorker.IsHideClientSource(SiteId, UserID))
                                        {
                                            clientSource = StringManageUtil.TrimAll(CurUserClientSource);
                                        }
                                        cItem.SwtBussinessMemberInfo.ClientAddressInfo = StringManageUtil.Append(clientSource, "", cItem.ClientIP.ToString());
                                    }
                                    catch
                                    {
                                    }
                                }
                                else
                                {
                                    // With an address already present, the area is refreshed only
                                    // when the location-update switch is on, client sources are
                                    // not hidden, and the payload carries a client source.
                                    if (PeldetraManager.IsOpenUpdateLocationUseBaiduDataFlag_SWT && !opWorker.IsHideClientSource(SiteId, UserID))
                                    {
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(CurUserClientSource))
                                            {
                                                string newArea = StringManageUtil.TrimAll(CurUserClientSource);
                                                // ClientLocationInfo is split on spaces. The pieces
                                                // are read as: index 1 the area, index 2 a marker
                                                // compared with
                                                // UpdateLocationUseBaiduDataInstruction. Fewer than
                                                // three pieces means no update.
                                                string[] locationArr = Convert.ToString(cItem.SwtBussinessMemberInfo.ClientLocationInfo).Split(' ');
                                                if (locationArr != null && locationArr.Length > 2)
                                                {
                                                    string oldArea = StringManageUtil.TrimAll(Convert.ToString(locationArr[1]));
                                                    bool needUpdate = false;
                                                    // An update is needed when the old area is empty,
                                                    // when the marker piece differs from the
                                                    // instruction, or when the areas differ and the old
                                                    // area does not contain the new one. For example,
                                                    // old "AreaA" with the marker and new "AreaB"
                                                    // updates, while new "AreaA" does not.
                                                    if (string.IsNullOrEmpty(oldArea))
                                                    {
                                                        needUpdate = true;
                                                    }
                                                    else
                                                    {
                                                        bool isAreaChanged;
                                                        if (locationArr.Length <= 2)
                                                        {
                                                            isAreaChanged = false;
                                                        }
                                                        else if (string.IsNullOrEmpty(locationArr[2])
                                                            || StringManageUtil.TrimAll(locationArr[2]) != PeldetraManager.UpdateLocationUseBaiduDataInstruction)
                                                        {
                                                            isAreaChanged = true;
                                                        }
                                                        else if (oldArea != newArea)
                                                        {
                                                            isAreaChanged = !oldArea.Contains(newArea);
                                                        }
                                                        else
                                                        {
                                                            isAreaChanged = false;
                                                        }
                                                        if (isAreaChanged)
                                                        {
                                                            needUpdate = true;
                                                        }
                                                    }
                                                    if (needUpdate)
                                                    {
                                                        // The area and marker pieces are rewritten through
                                                        // EncodePrint, the update time and ClientArea are
                                                        // set, and the pieces are joined back into
                                                        // ClientLocationInfo.
                                                        locationArr[1] = StringManageUtil.EncodePrint(newArea);
                                                        locationArr[2] = StringManageUtil.EncodePrint(PeldetraManager.UpdateLocationUseBaiduDataInstruction);
                                                        cItem.LocationUpdateTime = time;
                                                        cItem.SwtBussinessMemberInfo.ClientArea = newArea;
                                                        cItem.SwtBussinessMemberInfo.ClientLocationInfo = string.Join("", locationArr);
                                                        string addressSplit = "";
                                                        // The address info switches to the new area only
                                                        // when the current ClientAddress equals exactly the
                                                        // old area joined with the IP. An address composed
                                                        // some other way is kept.
                                                        if (string.Compare(cItem.ClientAddress, StringManageUtil.Append(oldArea, addressSplit, Convert.ToString((object)cItem.ClientIP))) == 0)
                                                        {
                                                            cItem.SwtBussinessMemberInfo.ClientAddressInfo = StringManageUtil.Append(newArea, addressSplit, cItem.ClientIP.ToString());
                                                        }
                                                        // An area-change note is written only for a real
                                                        // change, so a marker-only refresh adds none. The
                                                        // note combines the time with the old and new areas
                                                        // and replaces the whole track title.
                                                        if (oldArea != newArea && !oldArea.Contains(newArea))
                                                        {
                                                            string areaChangeInfo = StringManageUtil.Append(time.ToString(""), "" + oldArea + newArea);
                                                            cItem.CurrentShopInfo.TrackTitle = areaChangeInfo;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }

                        #region 插消息
                        // This step runs even when the client-source text was empty. A non-empty
                        // trimmed track title yields the explanatory text through
                        // GetTrackShuoMingInfo. GetTGShuoMingMsg checks the message list for it,
                        // and a message is added only when none exists, so repeated syncs insert
                        // it once.
                        string trackTitle = StringManageUtil.TrimAll(cItem.CurrentShopInfo.TrackTitle);
                        if (!string.IsNullOrEmpty(trackTitle))
                        {
                            string shuoMingInfo = SwtKeyWordMatchRule.GetTrackShuoMingInfo(trackTitle);
                            List<ModChatMsgItem> lstShuoMingMsg = cItem.MsgList.GetTGShuoMingMsg(shuoMingInfo);
                            if (lstShuoMingMsg == null || lstShuoMingMsg.Count == 0)
                            {
                                // The message id is built from Sid. AddShopMsg receives the
                                // explanatory text together with the original content and time, as
                                // a text-type message.
                                string msgId = Sid.ToString() + "";
                                AddShopMsg(0, shuoMingInfo, content, msgId, time, cItem, false, EnumMsgType.Text, "", false);
                            }
                        }
                        // The message list's track messages are updated with the item's current
                        // keyword on every call that reaches this point, whether or not a message
                        // was just inserted.
                        var lstContextMsg = cItem.MsgList.UpdateTrackMsgKeyword(cItem.CurKeyWord);
                        #endregion
                        // The receive sound plays only during a logged-in sync for a message newer
                        // than SiteLoginTime, per TimeUtil.IsDataAfterDate, on a BDTG item whose
                        // SwtChatMode is not 1. Messages dated at or before the login do not play
                        // it.
                        if (login && TimeUtil.IsDataAfterDate(time, SiteLoginTime) && cItem.AppType == EnumAppType.BDTG && !(cItem.SwtChatMode == 1))
                        {
                            PlaySndTGMsgReceive(cItem, Sid, login, cIndex);
                        }
                    }
                }

            }
            catch
            {

            }
        }
    }
}
