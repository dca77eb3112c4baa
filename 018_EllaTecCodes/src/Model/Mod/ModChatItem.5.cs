/*
 * Decides whether the current agent client may send messages into this chat or take it over,
 * returning true only when every gate passes and otherwise returning false with a reason in
 * logMsg. It first resolves the client from AsApplication.SwtTaskList when none is passed, then
 * checks visitor identity, login level, chat state and operator ownership against the other
 * clients of the same site. When AsApplication.SystemSettingInfo is loaded, it adds
 * settings-driven gates: session lock, remote, capacity and mobile limits, domain ownership, the
 * shield list, the search-box key, channel authorization, allowed channels and AppIDs, per-channel
 * message filters, wait-reply limits, timing and IP limits, and JSON keyword rules. The first
 * failing gate returns at once, so the order of the blocks decides which reason the caller sees.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;


namespace EllaTec.Codes.Model.Mod
{


    public partial class ModChatItem
    {

        /// <summary>
        /// 方法 IsShowChat(ref string logMsg)<para></para>
        /// 注意事项:主要用于配置可发送消息的权限
        /// </summary>
        /// <param name="swtItem">客户端连接对象</param>
        /// <param name="logMsg">判断的结果消息</param>
        /// <param name="isCheckVisitor">是否检测访客</param>
        /// <param name="isSearchBoxQuery">满足在客服端搜索框中搜到该访客</param>
        public bool IsShowChat(ModSwtPoolSyncItem swtItem, ref string logMsg, bool isCheckVisitor = true, bool isSearchBoxQuery = false)
        {
            // Operator value that marks the robot as the handler; both state-code mappings below
            // give it code 5.
            const string robotOperator = "robot";
            // Tokens matched against the comma-separated per-channel filter settings; "msg" and
            // "robot" are also compared against the Type field of WeChat message JSON.
            const string optionMsg = "msg";
            const string optionRobot = "robot";
            const string optionWait = "wait";
            const string optionChating = "chating";
            const string optionTerminated = "terminated";
            const string optionReVisit = "revisit";
            // JSON property names read from each WeChat message's MsgContent after it is parsed
            // with BelnoRix.ToJObject.
            const string contentKey = "Content";
            const string typeKey = "Type";
            // Outer guard: any exception not handled by the inner filter try below turns into
            // false, with the full exception text in logMsg.
            try
            {
                // Callers may pass null; the client is then looked up by this chat's AppID and
                // AppUserId.
                if(swtItem ==null)
                    swtItem = AsApplication.SwtTaskList.Get(this.AppID, this.AppUserId);
                
                // Still null after the lookup means no connected client for this app user, so
                // nothing below can be evaluated.
                if (swtItem == null)
                {
                    logMsg = "客户端不存在";
                    return false;
                }


                // Only channels outside this list must carry a visitor identity; for example a
                // DouYin chat with an empty CName is rejected here when isCheckVisitor is true,
                // while the same chat on WeChat passes this gate.
                if (AppType != EnumAppType.SWT && AppType != EnumAppType.WeChat && AppType != EnumAppType.LKB && AppType != EnumAppType.WKB && AppType != EnumAppType.BDMA &&
                    AppType != EnumAppType.WB && AppType != EnumAppType.BDTG && AppType != EnumAppType.ByteDanceTG && AppType != EnumAppType.SouGouTG && AppType != EnumAppType.ALiOcpcTG &&AppType != EnumAppType.TG360)//推广渠道可以不需要访客身份信息
                {
                    // Callers can pass false to skip the identity requirement entirely.
                    if (isCheckVisitor)
                    {
                        //当访客不属于某个终端的时候，禁止发消息 一般情况下为访客访问客户的website
                        if (string.IsNullOrEmpty(SwtVisitorInfo.CustomID) || string.IsNullOrEmpty(SwtVisitorInfo.CName))
                        {
                            logMsg = "当访客不属于某个终端的时候，禁止发消息 一般情况下为访客访问客户的website或者SDK没接入";
                            return false;
                        }
                    }
                }



                // LoginLevel is a string compared with enum names, so only "SU" or the
                // concatenation of SU and SS (for example "SUSS") may act on a chat still in
                // WaitResponse.
                if (swtItem.SwtLoginResult.LoginLevel != EnumLoginLevel.SU.ToString() && 
                    swtItem.SwtLoginResult.LoginLevel != string.Format("{0}{1}", EnumLoginLevel.SU, EnumLoginLevel.SS)&&
                    Status == EnumChatState.WaitResponse) 
                {
                    logMsg = "商桥客户端处于等待接待状态，只有超管可以发送消息";
                    return false;
                }

                // A finished or revisit chat is closed to non-admin clients once the client's
                // IsForceCloseSession reports true; admins pass regardless.
                if ((Status == EnumChatState.Terminated||Status==EnumChatState.ReVisit) &&swtItem.IsForceCloseSession()&&!swtItem.IsAdmin)
                {
                    logMsg = "当前接待已经结束,无权使用自动插入";
                    return false;
                }

                // Every connected client of the same site; this list feeds the operator check, the
                // session lock and the domain check below.
                var list = AsApplication.SwtTaskList.GetListByWhere(o => o.SiteId == swtItem.SiteId);
                // In active states the chat's Operator must be this client's own user, or belong
                // to the site, either as a connected client's UserID or as an entry in some
                // client's ChatlistNode_Show.
                if (Status == EnumChatState.Chating || Status == EnumChatState.Transfered || Status == EnumChatState.Transfering || Status == EnumChatState.Inviting)
                {
                    // Builds the allowed set from site user IDs plus each client's
                    // ChatlistNode_Show; with site clients A and B where B shows C, the set is A,
                    // B, C, so Operator C passes even when swtItem is A.
                    var chats = list.Select(o => o.UserID).ToList();
                    foreach (var item in list)
                    {
                        chats.AddRange(item.ChatlistNode_Show);
                    }
                    if (Operator != swtItem.UserID && !chats.Contains(Operator))
                    {
                        logMsg = "当前会话只有会话操作人员本人可以发送消息";
                        return false;
                    }

                }

                // Everything from here is settings-driven; with no settings loaded the method
                // returns true after the checks above.
                if (AsApplication.SystemSettingInfo != null)
                {
                    #region 会话锁定判断
                    // Session lock: decides whether this chat's state is lockable, then rejects
                    // when the chat is not tied to this site's clients.
                    if (AsApplication.SystemSettingInfo.IsOpenSessionLock)
                    {
                        var isLock = false;
                        // An empty SessionLockStates list means the lock applies in every state.
                        if (string.IsNullOrEmpty(AsApplication.SystemSettingInfo.SessionLockStates))
                        {
                            isLock = true;
                        }
                        else
                        {
                            // States without a case here, such as WaitResponse or OoChating, keep
                            // -1, so they are lockable only if the setting contains the token
                            // "-1".
                            var stateCode = -1;
                            switch (Status)
                            {
                                case EnumChatState.Visiting:
                                    stateCode = 3;
                                    break;
                                case EnumChatState.Inviting:
                                    stateCode = 2;
                                    break;
                                case EnumChatState.Chating:
                                case EnumChatState.Transfering:
                                case EnumChatState.Transfered:
                                    // Within active states: robot operator gives 5, an operator
                                    // with no connected client under this AppID gives 1, and a
                                    // connected operator or empty Operator leaves -1.
                                    if (Operator.IsNotEmpty())
                                    {
                                        if (Operator == robotOperator)
                                        {
                                            stateCode = 5;
                                        }
                                        else if (AsApplication.SwtTaskList.Get(this.AppID, this.Operator) == null)
                                        {
                                            stateCode = 1;
                                        }
                                    }
                                    break;
                                case EnumChatState.Terminated:
                                    stateCode = 4;
                                    break;
                                case EnumChatState.ReVisit:
                                    stateCode = 6;
                                    break;
                                case EnumChatState.RobotReception:
                                    stateCode = 5;
                                    break;
                            }
                            // Wrapping both sides in commas forces whole-token matching: with
                            // setting "1,4", a Terminated chat builds ",4," which is found in
                            // ",1,4,", while code 1 would not match a setting of "11".
                            isLock = ("," + AsApplication.SystemSettingInfo.SessionLockStates + ",").Contains("," + stateCode.ToString() + ",");
                        }
                        // Holds the user IDs of all connected clients of this site for the two
                        // lock tests below.
                        var bc = new
                        {
                            userids = list.Select(o => o.UserID).ToList(),
                        };
                        // Operators is a comma-separated list; any entry equal to a site user ID
                        // marks the chat as already tied to this site.
                        var isOtherOperator = false;
                        var isOtherOperatorStrs = Operators.Split(',');
                        foreach (var item in isOtherOperatorStrs)
                        {
                            if (bc.userids.Contains(item))
                            {
                                isOtherOperator = true;
                                break;
                            }
                        }
                        // Number of messages in the chat whose source is the visitor; zero means
                        // the visitor has not written yet.
                        var visitorMsgCount = MsgList.GetNewInstanceList().Count(o =>
                        {
                            return o.MsgSource == EnumMsgSource.Visitor;
                        });
                        // A lockable chat with an empty Operator or empty Operators is refused
                        // outright.
                        if (isLock && (System.String.IsNullOrEmpty(Operator) || System.String.IsNullOrEmpty(Operators) ))
                        {
                            logMsg = "当前会话被其他客户锁定";
                            return false;
                        }
                        else if (isLock && !bc.userids.Contains(Operator) && !isOtherOperator && visitorMsgCount == 0)
                        {
                            // Second refusal: lockable, Operator is not a site user, no Operators
                            // entry is a site user, and the visitor has sent no message.
                            logMsg = "当前会话被其他客户锁定,当前客户可以发送暂时简单的验证消息,因为用户已经与客服聊天";
                            return false;
                        }
                    }
                    #endregion

                    // With the leaving-phone setting on, only chats whose own IsLeavingPhone flag
                    // is set may continue.
                    if (AsApplication.SystemSettingInfo.IsLeavingPhone)
                    {
                        if (!IsLeavingPhone)
                        {
                            logMsg = "需要大屏客户端连接才可以通过并继续聊天";
                            return false;
                        }
                    }

                    // The remote-talk, capacity-warning and mobile-limit rules are evaluated
                    // inside SystemSettingInfo with both the client and this chat; this method
                    // only maps a false result to a message.
                    if (!AsApplication.SystemSettingInfo.IsAllowWhenRemoteTalking(swtItem, this))
                    {
                        logMsg = "禁止远程会话：接待会话和发消息的所在的服务器IP是否一致";
                        return false;
                    }
                    if (!AsApplication.SystemSettingInfo.IsAllowWhenCapWarning(swtItem, this))
                    {
                        logMsg = "超出已接待数量并不允许出现预警情况";
                        return false;
                    }

                    if (!AsApplication.SystemSettingInfo.IsAllowWhenMobileLimit(swtItem, this))
                    {
                        logMsg = "根据最大已接待手机客户数量来限制   手机客户数量为超出";
                        return false;
                    }
                    // Domain ownership check, applied to channels such as WeChat, WB, LKB or
                    // QQAdvert; the listed promotion channels and SWT skip it.
                    if (AppType != EnumAppType.SWT && AppType != EnumAppType.ByteDanceTG && AppType !=EnumAppType.SouGouTG && AppType != EnumAppType.ALiOcpcTG && AppType!= EnumAppType.TG360 && AppType!=EnumAppType.BDTG)//BDTG是普通的百度问一问 渠道商桥用alioCPC
                    {
                        // Each pass over the site clients adds swtItem's own OwnerDomains, so
                        // list2 holds the same domains once per site client; duplicates do not
                        // change the substring test below.
                        var list2 = new List<string>();
                        foreach (var item in list)
                        {
                            // For QQAdvert the domains are added without the null and empty test
                            // applied to the other channels.
                            if (this.AppType == EnumAppType.QQAdvert)
                            {
                                list2.AddRange(swtItem.SwtLoginResult.OwnerDomains);
                            }
                            else if (swtItem.SwtLoginResult.OwnerDomains != null && swtItem.SwtLoginResult.OwnerDomains.Count>0)
                            {
                                list2.AddRange(swtItem.SwtLoginResult.OwnerDomains);
                            }
                           
                        }
                        // With no owner domains, or no clients in the site list, the ownership
                        // check is skipped and the chat passes.
                        if (list2.Count > 0)
                        {
                            // Only the newest track by MsgTimestemp is compared; a domain "abc"
                            // matches any newest PageUrl that contains "abc" as a substring.
                            if (this.SwtTrackInfos != null && this.SwtTrackInfos.Count > 0)
                            {
                                bool isThinkOwner = false;
                                foreach (var item in list2)
                                {

                                    // The ordering is recomputed for every domain, but the same
                                    // newest track is picked each time.
                                    if (this.SwtTrackInfos.OrderByDescending(o => o.MsgTimestemp).First().PageUrl.Contains(item))
                                    {
                                        isThinkOwner = true;
                                        break;
                                    } 
                                }
                                if (!isThinkOwner)
                                {
                                    //最后再次判断是否通过百度商盟进来的,如果是通过百度百科的方式进来的则接待上去
                                    var isBaiduBox = false;
                                    // Any exception while inspecting BaiduTuiGuangInfo is
                                    // swallowed here, leaving isBaiduBox false.
                                    try
                                    {
                                        if (this.BaiduTuiGuangInfo != null)
                                        {
                                            // getAttrOfBaiduAppId stands nowhere: if (BaiduTuiGuangInfo.getAttrOfBaiduAppId().IsNotEmpty())
                                            // getAttrOfBaiduAppId stands nowhere: {
                                            // getAttrOfBaiduAppId stands nowhere:     isBaiduBox = true;
                                            // getAttrOfBaiduAppId stands nowhere: }
                                        }
                                    }
                                    catch (Exception)
                                    { }
                                    // Without a positive isBaiduBox, a chat whose newest page
                                    // matches none of the owner domains is refused.
                                    if (!isBaiduBox)
                                    {
                                        logMsg = "网站和坐席通常域名不属于同一个客户";
                                        return false;
                                    }
                                }
                            }
                            else
                            {
                                // Without any track the chat is refused; the condition exempts
                                // only BDTG chats whose BaiduTuiGuangInfo source type is BaiduBox.
                                if (AppType != EnumAppType.BDTG || BaiduTuiGuangInfo == null || BaiduTuiGuangInfo.SourceType != EnumBdtgSourceType.BaiduBox)//如果是百度问一问的访客,则这里不处理,直接放通
                                {
                                    logMsg = "不存在访问来路";
                                    return false;
                                }
                            }
                        }

                    }

                    //添加屏蔽访客列表控制,如果在屏蔽栏目则发送一条提示
                    if(AsApplication.ShieldChatList.ContainsKey(this.SwtVisitorInfo.CustomID))
                    {
                        // The shield list is keyed by the visitor's CustomID; a listed visitor is
                        // refused even when every earlier gate passed.
                        logMsg = string.Format("访客:{0}在访客屏蔽列表中",this.SwtVisitorInfo.CustomID);
                        return false;
                    }

                    #region 会话搜索框中非当前会话客户的判断
                    //会话搜索框中非当前会话客户的判断
                    if (AsApplication.TalkPageSearchSessionKey != null && AsApplication.TalkPageSearchSessionKey.IsNotEmpty() &&
                        !this.GetCName().Contains(AsApplication.TalkPageSearchSessionKey) &&
                        !this.SwtVisitorInfo.CName.Contains(AsApplication.TalkPageSearchSessionKey) &&
                        !this.MsgList.IsContainsSearchKey(AsApplication.TalkPageSearchSessionKey) &&
                        !this.SwtVisitorInfo.CustomID.Equals(AsApplication.TalkPageSearchSessionKey))
                    {
                        // Reached only when a search key is set and it appears in neither the
                        // chat's GetCName, the visitor CName nor any message, and does not equal
                        // the CustomID; tracks and then the visitor archive get a last chance to
                        // match.
                        bool isContainTrackKeyword = false;
                        // Track matching is limited to SWT, BDTG chats without a BaiduBox source,
                        // SouGouTG, ALiOcpcTG and TG360, and needs at least one track; ByteDanceTG
                        // and other channels go straight to the archive test.
                        if ((AppType == EnumAppType.SWT ||
                            (  AppType ==EnumAppType.BDTG && (BaiduTuiGuangInfo  ==null ||(BaiduTuiGuangInfo !=null &&   BaiduTuiGuangInfo.SourceType != EnumBdtgSourceType.BaiduBox ))) ||
                            (AppType  ==EnumAppType.SouGouTG ||AppType ==EnumAppType.ALiOcpcTG ||AppType ==EnumAppType.TG360)
                            ) 
                            && this.SwtTrackInfos != null && this.SwtTrackInfos.Count > 0)
                        {
                            // Each track's PageUrl, PageReferrer and SearchUrl is tested by exact
                            // equality, not substring: key "abc" matches a PageUrl of "abc" but
                            // not "xabc". The first match stops the loop.
                            foreach (var item in this.SwtTrackInfos)
                            {
                                if (item.PageUrl != null)
                                {
                                    if (item.PageUrl.Equals(AsApplication.TalkPageSearchSessionKey) ||
                                        item.PageUrl.Equals(AsApplication.TalkPageSearchSessionKey))
                                    {
                                        isContainTrackKeyword = true;
                                        break;
                                    }
                                }
                                if (item.PageReferrer != null)
                                {
                                    if (item.PageReferrer.Equals(AsApplication.TalkPageSearchSessionKey) ||
                                        item.PageReferrer.Equals(AsApplication.TalkPageSearchSessionKey))
                                    {
                                        isContainTrackKeyword = true;
                                        break;
                                    }
                                }
                                if (item.SearchUrl != null)
                                {
                                    if (item.SearchUrl.Equals(AsApplication.TalkPageSearchSessionKey) ||
                                        item.SearchUrl.Equals(AsApplication.TalkPageSearchSessionKey))
                                    {
                                        isContainTrackKeyword = true;
                                        break;
                                    }
                                }
                                if (item.PageUrl != null)
                                {
                                    if (item.PageUrl.Equals(AsApplication.TalkPageSearchSessionKey) ||
                                        item.PageUrl.Equals(AsApplication.TalkPageSearchSessionKey))
                                    {
                                        isContainTrackKeyword = true;
                                        break;
                                    }
                                }
                                if (item.SearchUrl != null)
                                {
                                    if (item.SearchUrl.Equals(AsApplication.TalkPageSearchSessionKey) ||
                                        item.SearchUrl.Equals(AsApplication.TalkPageSearchSessionKey))
                                    {
                                        isContainTrackKeyword = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // No track matched, so the visitor archive looked up by CustomID decides;
                        // a missing archive or empty Name means refusal.
                        if (!isContainTrackKeyword)
                        {
                            // As a last resort, the visitor archive passes when its Name
                            // contains the search key as a substring.
                            var visitorArchivesItem = AsApplication.VisitorArchivesList.Get(this.SwtVisitorInfo.CustomID);
                            if (!(visitorArchivesItem != null && visitorArchivesItem.Name.IsNotEmpty() && visitorArchivesItem.Name.Contains(AsApplication.TalkPageSearchSessionKey)))
                            {
                                logMsg = string.Format("搜索条件:{0}不存在于当前会话中,不允许接待", AsApplication.TalkPageSearchSessionKey);
                                return false;
                            }
                        }
                    }
                    #endregion
                    // Per-account switch stored under the SessionFilter node for
                    // AsApplication.UserInfo.AccountUserID; when on, chats nobody has answered are
                    // refused.
                    if (AppConfigClass.
                        GetBooleanItemPropertyValue(AsApplication.UserInfo.AccountUserID,
                        "IsOpenFilterInSessionFromMessage",
                        EnumAppConfigNodeType.SessionFilter))
                    {
                        // Counts messages not from the visitor, leave-message, VisotorInfoCaiji or
                        // leave-telephone sources, that is, replies from the agent side; zero
                        // replies triggers the refusal, and logMsg then carries the setting name
                        // itself.
                        if (MsgList.GetCountByWhere((Func<ModChatMsgItem, bool>)((o) =>
                        {
                            return o.MsgSource != EnumMsgSource.Visitor && o.MsgSource != EnumMsgSource.LeaveMsg &&
                            o.MsgSource != EnumMsgSource.VisotorInfoCaiji && o.MsgSource != EnumMsgSource.LeaveTelephone;
                        })) == 0)
                        {
                            logMsg = "IsOpenFilterInSessionFromMessage";
                            return false;
                        }
                    }
                    // Per-channel function authorization: WB needs WeiBo, LKB QuickApp, WKB
                    // WeiXinXiaoChengXu, BDMA BaiDuXiaoChengXu, JQR Robot, TouTiao and DouYin
                    // TouTiaoDouYinXiaoChengXu; the other listed cases and the default pass
                    // unchanged.
                    switch (AppType)
                    {
                        #region UI介质中进行过滤
                        case EnumAppType.SWT:
                            {
                                break;
                            }
                        case EnumAppType.WB:
                            {
                                if (swtItem == null)
                                {
                                    logMsg = "客户端不存在";
                                    return false;
                                }
                                // IsAuth on the client's SwtFunctionAuthList decides; the refusal
                                // text tells the agent to ask an administrator.
                                if (!swtItem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.WeiBo))
                                {
                                    logMsg = "客户端无微博小程序的坐席接待权限,请联系管理员开通~";
                                    return false;
                                }
                                break;
                            }
                        case EnumAppType.BDTG:
                            {
                                

                                break;
                            }
                        case EnumAppType.LKB:
                            {
                                if (swtItem == null)
                                {
                                    logMsg = "客户端不存在";
                                    return false;
                                }
                                if (!swtItem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.QuickApp))
                                {
                                    logMsg = "客户端无轻应用小程序的坐席接待权限,请联系管理员开通~";
                                    return false;
                                }
                                break;
                            }
                        case EnumAppType.WKB:
                            {
                                if (swtItem == null)
                                {
                                    logMsg = "客户端不存在";
                                    return false;
                                }
                                if (!swtItem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.WeiXinXiaoChengXu))
                                {
                                    logMsg = "客户端无微信新小程序的坐席接待权限,请联系管理员开通~";
                                    return false;
                                }
                                break;
                            }
                        case EnumAppType.BDMA:
                            {
                                if (swtItem == null)
                                {
                                    logMsg = "客户端不存在";
                                    return false;
                                }
                                if (!swtItem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.BaiDuXiaoChengXu))
                                {
                                    logMsg = "客户端无百度小程序的坐席接待权限,请联系管理员开通~";
                                    return false;
                                }
                                break;
                            }
                        case EnumAppType.WeChat:
                            {

                                break;
                            }
                        // Robot chats need the Robot function on the client, checked like the
                        // mini-program channels.
                        case EnumAppType.JQR:
                            {
                                if (swtItem == null)
                                {
                                    logMsg = "客户端不存在";
                                    return false;
                                }
                                if (!swtItem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.Robot))
                                {
                                    logMsg = "客户端无机器人坐席接待权限,请联系管理员开通~";
                                    return false;
                                }
                                break;
                            }
                        // TouTiao and DouYin share one case and one authorization flag.
                        case EnumAppType.TouTiao:
                        case EnumAppType.DouYin:
                            {
                                if (swtItem == null)
                                {
                                    logMsg = "客户端不存在";
                                    return false;
                                }
                                if (!swtItem.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.TouTiaoDouYinXiaoChengXu))
                                {
                                    logMsg = "客户端无今日头条/抖音 小程序的坐席接待权限,请联系管理员开通~";
                                    return false;
                                }
                                break;
                            }
                        case EnumAppType.ByteDanceTG:
                            {

                                break;
                            }
                        case EnumAppType.SouGouTG:
                            {
                                break;
                            }
                        case EnumAppType.ALiOcpcTG:
                            {
                                break;
                            }
                        case EnumAppType.TG360:
                            {
                                break;
                            }
                        #endregion
                        default:
                            break;
                    }
                    // Inner guard for the remaining filters: exceptions are logged and turned into
                    // false with only the exception Message, unlike the outer catch, which records
                    // the full text.
                    try
                    {
                        #region 允许接待的渠道与AppID
                        // The numeric AppType must appear as a whole token in
                        // SessionFilter_AppType; with setting "1,5" and AppType 5, ",1,5,"
                        // contains ",5," and passes. An empty or null setting gives ",," and
                        // refuses every channel.
                        if (!("," + AsApplication.SystemSettingInfo.SessionFilter_AppType + ",").Contains("," + ((int)AppType).ToString() + ",") ||
                            AsApplication.SystemSettingInfo.SessionFilter_AppType.Length == 0)
                        {
                            logMsg = "当前渠道类型不在允许接待的渠道范围内";
                            return false;
                        }
                        // Same whole-token match for AppID against SessionFilter_SiteID; an empty
                        // setting refuses every AppID.
                        if (!("," + AsApplication.SystemSettingInfo.SessionFilter_SiteID + ",").Contains("," + AppID + ","))
                        {
                            logMsg = "当前AppID不在允许接待的范围内";
                            return false;
                        }
                        #endregion

                        #region 微信消息过滤
                        // WeChat filter: option tokens pick which of the five fixed markers count
                        // as filtered (msg to WeChatFilter1, robot to 2, wait to 3, chating to 4,
                        // terminated to 5); revisit and unknown tokens add nothing.
                        if (AppType == EnumAppType.WeChat && AsApplication.SystemSettingInfo.WeChatMsgFilter.IsNotEmpty())
                        {
                            var weChatFilterStr = new List<string>() { "WeChatFilter1", "WeChatFilter2", "WeChatFilter3", "WeChatFilter4", "WeChatFilter5" };
                            var weChatListFilter = new List<string>();
                            foreach (var option in AsApplication.SystemSettingInfo.WeChatMsgFilter.Split(','))
                            {
                                if (option == optionMsg)
                                    weChatListFilter.Add(weChatFilterStr[0]);
                                else if (option == optionRobot)
                                    weChatListFilter.Add(weChatFilterStr[1]);
                                else if (option == optionWait)
                                    weChatListFilter.Add(weChatFilterStr[2]);
                                else if (option == optionChating)
                                    weChatListFilter.Add(weChatFilterStr[3]);
                                else if (option == optionTerminated)
                                    weChatListFilter.Add(weChatFilterStr[4]);
                            }
                            // When no token mapped to a marker, the WeChat filter is skipped.
                            if (weChatListFilter.Count > 0)
                            {
                                // Candidates are visitor messages whose parsed Content is one of
                                // the five markers, or whose Type is "msg" or "robot"; each
                                // MsgContent is parsed into a JObject for every test.
                                var weChatMsgs = MsgList.GetListByWhere(o => o.MsgSource == EnumMsgSource.Visitor &&
                                    (weChatFilterStr.Contains(BelnoRix.ToObjectString(BelnoRix.ToJObject(o.MsgContent, true)[contentKey])) ||
                                     new[] { optionMsg, optionRobot }.Contains(BelnoRix.ToObjectString(BelnoRix.ToJObject(o.MsgContent, true)[typeKey]))));
                                if (weChatMsgs.Count > 0)
                                {
                                    // Counts candidates whose Content is an enabled marker; with
                                    // setting "msg,wait", two WeChatFilter1 messages plus one
                                    // ordinary "msg" message give 2 of 3 and pass, while the two
                                    // markers alone give 2 of 2 and are refused.
                                    var filterCount = weChatMsgs.Count(o => weChatListFilter.Contains(BelnoRix.ToObjectString(BelnoRix.ToJObject(o.MsgContent, true)[contentKey])));
                                    if (weChatMsgs.Count == filterCount)
                                    {
                                        logMsg = "微信会话中访客仅发送了被过滤的消息,不允许接待";
                                        return false;
                                    }
                                }
                                else
                                {
                                    // No candidate message at all is refused with the same text.
                                    logMsg = "微信会话中访客仅发送了被过滤的消息,不允许接待";
                                    return false;
                                }
                            }
                        }
                        #endregion

                        #region 抖音客服过滤
                        // DouYinKF filter: each token is an independent gate, checked in the order
                        // written in the setting, and the first one that fails returns.
                        if (AppType == EnumAppType.DouYinKF && AsApplication.SystemSettingInfo.DouYinKFMsgFilter.IsNotEmpty())
                        {
                            var douYinFilterStr = new List<string>() { "DouYinKFFilter" };
                            foreach (var option in AsApplication.SystemSettingInfo.DouYinKFMsgFilter.Split(','))
                            {
                                if (option == optionMsg)
                                {
                                    // Visitor messages are compared as whole raw content strings,
                                    // without JSON parsing, against the single marker
                                    // "DouYinKFFilter".
                                    var douYinMsgs = MsgList.GetListByWhere(o => o.MsgSource == EnumMsgSource.Visitor &&
                                        douYinFilterStr.Contains(BelnoRix.ToObjectString(o.MsgContent)));
                                    if (douYinMsgs.Count > 0)
                                    {
                                        var douYinListFilter = new List<string>() { "DouYinKFFilter" };
                                        var filterCount = douYinMsgs.Count(o => douYinListFilter.Contains(BelnoRix.ToObjectString(o.MsgContent)));
                                        // The matched messages are compared against a second list
                                        // holding the same marker; equal counts refuse the chat.
                                        if (douYinMsgs.Count == filterCount)
                                        {
                                            logMsg = "抖音客服会话中访客仅发送了被过滤的消息,不允许接待";
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        // Without any visitor message carrying the marker, the
                                        // "msg" token refuses the chat.
                                        logMsg = "抖音客服会话中没有访客消息,不允许接待";
                                        return false;
                                    }
                                }
                                else if (option == optionRobot)
                                {
                                    // The robot, wait, terminated and revisit tokens each refuse
                                    // the matching chat state.
                                    if (Status == EnumChatState.RobotReception)
                                    {
                                        logMsg = "抖音客服会话处于机器人接待状态,不允许接待";
                                        return false;
                                    }
                                }
                                else if (option == optionWait)
                                {
                                    if (Status == EnumChatState.WaitResponse)
                                    {
                                        logMsg = "抖音客服会话处于等待应答状态,不允许接待";
                                        return false;
                                    }
                                }
                                else if (option == optionChating)
                                {
                                    // The chating token refuses inviting or chatting sessions only
                                    // when IsChatWithMe reports another handler.
                                    if ((Status == EnumChatState.Inviting || Status == EnumChatState.Chating) && !IsChatWithMe())
                                    {
                                        logMsg = "抖音客服会话正在由其他坐席接待,不允许接待";
                                        return false;
                                    }
                                }
                                else if (option == optionTerminated)
                                {
                                    if (Status == EnumChatState.Terminated)
                                    {
                                        logMsg = "抖音客服会话已结束,不允许接待";
                                        return false;
                                    }
                                }
                                else if (option == optionReVisit)
                                {
                                    if (Status == EnumChatState.ReVisit)
                                    {
                                        logMsg = "抖音客服会话处于回访状态,不允许接待";
                                        return false;
                                    }
                                }
                            }
                        }
                        #endregion

                        #region 快手消息过滤
                        // Kuaishou filter: only the "msg" token enables its single marker, and
                        // content is compared as a raw string; the counting and refusals follow
                        // the WeChat pattern.
                        if (AppType == EnumAppType.KUAISHOU && AsApplication.SystemSettingInfo.KuaiShouMsgFilter.IsNotEmpty())
                        {
                            var kuaiShouFilterStr = new List<string>() { "KuaiShouFilter" };
                            var kuaiShouListFilter = new List<string>();
                            foreach (var option in AsApplication.SystemSettingInfo.KuaiShouMsgFilter.Split(','))
                            {
                                if (option == optionMsg)
                                    kuaiShouListFilter.Add(kuaiShouFilterStr[0]);
                            }
                            if (kuaiShouListFilter.Count > 0)
                            {
                                var kuaiShouMsgs = MsgList.GetListByWhere(o => o.MsgSource == EnumMsgSource.Visitor &&
                                    kuaiShouFilterStr.Contains(BelnoRix.ToObjectString(o.MsgContent)));
                                if (kuaiShouMsgs.Count > 0)
                                {
                                    var filterCount = kuaiShouMsgs.Count(o => kuaiShouListFilter.Contains(BelnoRix.ToObjectString(o.MsgContent)));
                                    if (kuaiShouMsgs.Count == filterCount)
                                    {
                                        logMsg = "快手会话中访客仅发送了被过滤的消息,不允许接待";
                                        return false;
                                    }
                                }
                                else
                                {
                                    logMsg = "快手会话中访客仅发送了被过滤的消息,不允许接待";
                                    return false;
                                }
                            }
                        }
                        #endregion

                        #region 巨量消息过滤
                        // JuLiang filter follows the Kuaishou pattern with its own setting and
                        // marker.
                        if (AppType == EnumAppType.JULIANG && AsApplication.SystemSettingInfo.JuLiangMsgFilter.IsNotEmpty())
                        {
                            var juLiangFilterStr = new List<string>() { "JuLiangFilter" };
                            var juLiangListFilter = new List<string>();
                            foreach (var option in AsApplication.SystemSettingInfo.JuLiangMsgFilter.Split(','))
                            {
                                if (option == optionMsg)
                                    juLiangListFilter.Add(juLiangFilterStr[0]);
                            }
                            if (juLiangListFilter.Count > 0)
                            {
                                var juLiangMsgs = MsgList.GetListByWhere(o => o.MsgSource == EnumMsgSource.Visitor &&
                                    juLiangFilterStr.Contains(BelnoRix.ToObjectString(o.MsgContent)));
                                if (juLiangMsgs.Count > 0)
                                {
                                    var filterCount = juLiangMsgs.Count(o => juLiangListFilter.Contains(BelnoRix.ToObjectString(o.MsgContent)));
                                    if (juLiangMsgs.Count == filterCount)
                                    {
                                        logMsg = "巨量会话中访客仅发送了被过滤的消息,不允许接待";
                                        return false;
                                    }
                                }
                                else
                                {
                                    logMsg = "巨量会话中访客仅发送了被过滤的消息,不允许接待";
                                    return false;
                                }
                            }
                        }
                        #endregion

                        #region 未回复时长限制
                        // Wait-reply limit: refuses chats that stayed unanswered in a limited
                        // state longer than the minutes configured for that state.
                        if (AsApplication.SystemSettingInfo.IsOpenWaitReplyLimit)
                        {
                            var isLimitState = false;
                            var stateCode = -1;
                            // An empty WaitReplyLimitStates limits every state, and stateCode then
                            // stays -1 when passed to GetWaitReplyLimitMinutes.
                            if (string.IsNullOrEmpty(AsApplication.SystemSettingInfo.WaitReplyLimitStates))
                            {
                                isLimitState = true;
                            }
                            else
                            {
                                // This mapping differs from the session-lock one: Visiting gets 3
                                // only with an empty Operator, and a connected human operator gets
                                // 0 instead of -1.
                                switch (Status)
                                {
                                    case EnumChatState.Visiting:
                                        if (string.IsNullOrEmpty(Operator))
                                        {
                                            stateCode = 3;
                                        }
                                        break;
                                    case EnumChatState.Inviting:
                                        stateCode = 2;
                                        break;
                                    case EnumChatState.Chating:
                                    case EnumChatState.Transfering:
                                    case EnumChatState.Transfered:
                                        if (Operator.IsNotEmpty())
                                        {
                                            if (Operator == robotOperator)
                                            {
                                                stateCode = 5;
                                            }
                                            else if (AsApplication.SwtTaskList.Get(this.AppID, this.Operator) != null)
                                            {
                                                stateCode = 0;
                                            }
                                            else
                                            {
                                                stateCode = 1;
                                            }
                                        }
                                        break;
                                    case EnumChatState.Terminated:
                                        stateCode = 4;
                                        break;
                                    case EnumChatState.ReVisit:
                                        stateCode = 6;
                                        break;
                                    case EnumChatState.RobotReception:
                                        stateCode = 5;
                                        break;
                                }
                                // Same comma-wrapped whole-token match as the lock states, for
                                // example ",0,5," containing ",5," for a robot-handled chat.
                                isLimitState = ("," + AsApplication.SystemSettingInfo.WaitReplyLimitStates + ",").Contains("," + stateCode.ToString() + ",");
                            }
                            // Unanswered means no message from the agent side, counted with the
                            // same source exclusions as the session filter above.
                            var isNoReply = MsgList.GetCountByWhere((Func<ModChatMsgItem, bool>)((o) =>
                            {
                                return o.MsgSource != EnumMsgSource.Visitor && o.MsgSource != EnumMsgSource.LeaveMsg &&
                                o.MsgSource != EnumMsgSource.VisotorInfoCaiji && o.MsgSource != EnumMsgSource.LeaveTelephone;
                            })) == 0;
                            // Both flags are already computed bools, so the non-short-circuit &
                            // gives the same result as &&.
                            if (isLimitState & isNoReply)
                            {
                                // Configured minutes become seconds: 5 minutes gives 300, and a
                                // chat whose StateChangeTime is 301 seconds ago is refused; a
                                // limit of zero or less refuses the chat as unconfigured.
                                var limitSeconds = AsApplication.SystemSettingInfo.GetWaitReplyLimitMinutes(stateCode) * 60;
                                if (limitSeconds > 0)
                                {
                                    var waitSeconds = DateTime.Now.Subtract(StateChangeTime).TotalSeconds;
                                    if (waitSeconds > limitSeconds)
                                    {
                                        logMsg = string.Format("坐席:{0} 状态:{1} 未回复时间超过{2}秒,不允许接待", Operator, Status, limitSeconds);
                                        return false;
                                    }
                                }
                                else
                                {
                                    logMsg = string.Format("坐席:{0} 状态:{1} 未配置等待时长,不允许接待", Operator, Status);
                                    return false;
                                }
                            }
                        }
                        #endregion

                        // Visiting chats are refused unless the setting explicitly allows them.
                        if (!AsApplication.SystemSettingInfo.IsAllowVisitingChat && Status == EnumChatState.Visiting)
                        {
                            logMsg = "系统设置不允许接待访问中的访客";
                            return false;
                        }

                        // default(EnumChatState) is the enum's zero value; with a timeout of 600 a
                        // chat still in that state 601 seconds after StateChangeTime is refused,
                        // and 0 disables the check.
                        if (Status == default(EnumChatState) && AsApplication.SystemSettingInfo.DefaultStateTimeoutSeconds != 0)
                        {
                            if (StateChangeTime.AddSeconds(AsApplication.SystemSettingInfo.DefaultStateTimeoutSeconds) < DateTime.Now)
                            {
                                logMsg = string.Format("会话状态超过{0}秒未变化,不允许接待", AsApplication.SystemSettingInfo.DefaultStateTimeoutSeconds);
                                return false;
                            }
                        }

                        // Inside the protection window after termination the method returns false
                        // without setting logMsg, so the caller keeps whatever logMsg held before.
                        if (Status == EnumChatState.Terminated && AsApplication.SystemSettingInfo.TerminatedProtectSeconds != 0)
                        {
                            if (StateChangeTime.AddSeconds(AsApplication.SystemSettingInfo.TerminatedProtectSeconds) > DateTime.Now)
                            {
                                return false;
                            }
                        }

                        // Cumulative visit cap applies in every state except OoChating; a cap of 3
                        // refuses a visitor with VisiteCounts 4, and 0 disables it.
                        if (Status != EnumChatState.OoChating && AsApplication.SystemSettingInfo.SessionFilter_MaxCumulativeVisiteCount != 0)
                        {
                            if (SwtVisitorInfo != null && SwtVisitorInfo.VisiteCounts > AsApplication.SystemSettingInfo.SessionFilter_MaxCumulativeVisiteCount)
                            {
                                logMsg = string.Format("访客访问次数超过{0}次,不允许接待", AsApplication.SystemSettingInfo.SessionFilter_MaxCumulativeVisiteCount);
                                return false;
                            }
                        }

                        if (AsApplication.SystemSettingInfo.SessionFilter_VisitMinTime > 0)
                        {
                            // Dwell time is measured from FirstTime and truncated to whole
                            // seconds, so with a minimum of 30 a stay of 29.9 seconds counts as 29
                            // and is refused.
                            var staySeconds = (int)(DateTime.Now - FirstTime).TotalSeconds;
                            if (staySeconds < AsApplication.SystemSettingInfo.SessionFilter_VisitMinTime)
                            {
                                logMsg = string.Format("访客停留时间未达到{0}秒(当前{1}秒),不允许接待", AsApplication.SystemSettingInfo.SessionFilter_VisitMinTime, staySeconds);
                                return false;
                            }
                        }

                        if (AsApplication.SystemSettingInfo.SessionFilter_VisitMaxTime > 0)
                        {
                            // Same truncated dwell time against the maximum; 0 or less disables
                            // the upper bound.
                            var staySeconds = (int)(DateTime.Now - FirstTime).TotalSeconds;
                            if (staySeconds > AsApplication.SystemSettingInfo.SessionFilter_VisitMaxTime)
                            {
                                logMsg = string.Format("访客停留时间超过{0}秒(当前{1}秒),不允许接待", AsApplication.SystemSettingInfo.SessionFilter_VisitMaxTime, staySeconds);
                                return false;
                            }
                        }

                        if (AsApplication.SystemSettingInfo.SessionFilter_IPs.IsNotEmpty())
                        {
                            // The visitor IP from GetIP is checked with the settings' Contains; an
                            // empty IP never matches, and the message shows the whole configured
                            // IP setting.
                            var ip = GetIP();
                            if (ip.IsNotEmpty() && AsApplication.SystemSettingInfo.SessionFilter_IPs.Contains(ip))
                            {
                                logMsg = string.Format("访客IP命中禁止接待IP:{0}", AsApplication.SystemSettingInfo.SessionFilter_IPs);
                                return false;
                            }
                        }

                        #region 关键词规则过滤
                        // Rule JSON carries IsOpen, Visitor with Value, IsCheckChating and Mode,
                        // and Track with Value and Mode; Mode 0 means whitelist, any other value
                        // blacklist. A missing property makes a cast throw, which the inner catch
                        // turns into a refusal.
                        if (AsApplication.SystemSettingInfo.ChatFilterRuleJson.IsNotEmpty())
                        {
                            JObject ruleJson = BelnoRix.ToJObject(AsApplication.SystemSettingInfo.ChatFilterRuleJson, true);
                            if ((int)ruleJson["IsOpen"] == 1)
                            {
                                var visitorKeywords = BelnoRix.ToObjectString(ruleJson["Visitor"]["Value"]);
                                // The visitor rule applies to chatting sessions only when
                                // IsCheckChating is true; other states are always checked.
                                if ((bool)ruleJson["Visitor"]["IsCheckChating"] || Status != EnumChatState.Chating)
                                {
                                    if (visitorKeywords.IsNotEmpty())
                                    {
                                        var isWhiteList = (int)ruleJson["Visitor"]["Mode"] == 0;
                                        // Fields are joined without separators, so a keyword can
                                        // match across a boundary: a CustomID ending in "ab"
                                        // followed by an AppID starting with "c" matches "abc".
                                        // CName appears twice.
                                        var visitorText = string.Concat(new string[]
                                        {
                                            OpenTime.ToString("yyyy-MM-dd HH:mm:ss"),
                                            SwtVisitorInfo.CustomID,
                                            AppID,
                                            Operator,
                                            SwtVisitorInfo.CName,
                                            SwtVisitorInfo.CName,
                                            ClientAddress,
                                            SwtVisitorInfo.IPFrom2,
                                            SwtVisitorInfo.IPFrom1,
                                            SwtVisitorInfo.SearchKey
                                        });
                                        // Only the visitor text is lowercased; keywords are used
                                        // exactly as split from the setting.
                                        visitorText = visitorText.ToLower();
                                        var isHit = false;
                                        // Keywords are split on commas; an empty entry such as the
                                        // middle of "a,,b" is contained in any text, so it hits
                                        // every visitor.
                                        foreach (var keyword in visitorKeywords.Split(','))
                                        {
                                            if (isWhiteList)
                                            {
                                                if (visitorText.Contains(keyword))
                                                {
                                                    isHit = true;
                                                    break;
                                                }
                                            }
                                            else if (visitorText.Contains(keyword))
                                            {
                                                logMsg = "访客信息命中过滤关键词:" + keyword + ",不允许接待";
                                                return false;
                                            }
                                        }
                                        // In whitelist mode no keyword hit means refusal, and the
                                        // message lists the whole keyword setting.
                                        if (isWhiteList && !isHit)
                                        {
                                            logMsg = "访客信息未命中白名单关键词:" + visitorKeywords + ",不允许接待";
                                            return false;
                                        }
                                    }
                                }
                                // The track rule applies to every non-chatting session and to
                                // chats handled by the robot.
                                if (Status != EnumChatState.Chating || Operator == robotOperator)
                                {
                                    var trackKeywords = BelnoRix.ToObjectString(ruleJson["Track"]["Value"]);
                                    if (trackKeywords.IsNotEmpty())
                                    {
                                        var isTrackWhiteList = (int)ruleJson["Track"]["Mode"] == 0;
                                        var trackText = new StringBuilder();
                                        // All track PageUrls are concatenated in list order into
                                        // one text, so a keyword may also span two adjacent URLs.
                                        foreach (var track in SwtTrackInfos)
                                        {
                                            trackText.Append(track.PageUrl);
                                        }
                                        var isTrackHit = false;
                                        foreach (var keyword in trackKeywords.Split(','))
                                        {
                                            if (isTrackWhiteList)
                                            {
                                                if (trackText.ToString().Contains(keyword))
                                                {
                                                    isTrackHit = true;
                                                    break;
                                                }
                                            }
                                            else if (trackText.ToString().Contains(keyword))
                                            {
                                                logMsg = "访问轨迹命中过滤规则:" + keyword + ",不允许接待";
                                                return false;
                                            }
                                        }
                                        // Whitelist mode with no track hit refuses the chat,
                                        // reusing the same message text as a blacklist hit.
                                        if (isTrackWhiteList && !isTrackHit)
                                        {
                                            logMsg = "访问轨迹命中过滤规则:" + trackKeywords + ",不允许接待";
                                            return false;
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                    catch (Exception filterEx)
                    {
                        // The exception goes to the error log first, then its Message becomes the
                        // refusal reason.
                        ErrorLog.AddErrorLog(filterEx, string.Format("判断接待过滤规则时发生异常:{0}", filterEx.Message));
                        logMsg = "判断接待过滤规则时发生异常:" + filterEx.Message;
                        return false;
                    }
                }
                // Reached only after every applicable gate passed, or right after the basic checks
                // when no settings are loaded.
                return true;
            }
            catch (Exception ex)
            {
                // Failures outside the filter block, such as a null SwtLoginResult or
                // SwtVisitorInfo, end here with the full exception text.
                ErrorLog.AddErrorLog(ex, "商桥判断是否允许交流时发生异常");
                logMsg = "商桥判断是否允许交流时发生异常:" + ex.ToString();
                return false;
            }
        }

    }
}
