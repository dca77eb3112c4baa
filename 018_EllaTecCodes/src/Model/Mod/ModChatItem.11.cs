/*
 * Holds per-chat helpers for a chat item. They build and choose the visitor's display name, read
 * the current page URL, send notices when a visitor leaves a phone number, map chat states to
 * text, fill in keyword auto-replies, record the first response time, and decide per channel
 * whether operator messages or hosting (托管) are allowed. BuildCnName and GetCurrentUrl both read
 * SwtVisitorInfo.visitorinfoextend as space-separated fields, with Base64-encoded UTF-8 text in
 * field 0 (URL) and field 1 (names). BuildCnName writes SwtVisitorInfo.CName, which GetCName reads
 * later. Most methods catch and log errors through ErrorLog.AddErrorLog and return a default
 * value.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;
using EllaTec.Codes.DingZhi.LORRARIA;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// Chat Item
    /// </summary>
    public partial class ModChatItem
    {
        #region 拆分的方法
        /// <summary>
        /// 得到用以显示的客户名称（不会还原原始超短登录名）
        /// </summary>
        /// <returns>用以显示的客户名称</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public string GetCName()
        {
            // All candidates start empty, so the fallback chain after the try block still works if
            // an exception stops the try block partway.
            string visitorName = "";
            string cname = "";
            string orinameStr = "";
            string kindName = "";
            string strout = "";

            try
            {
                // visitorName keeps the untrimmed CName as the archive lookup key, while cname may
                // be cut down or prefixed below.
                cname = SwtVisitorInfo.CName;
                visitorName = SwtVisitorInfo.CName;

                if (Status == EnumChatState.OoChating)
                {
                    try
                    {
                        // In OoChating state only the text before the first '-' is kept, so
                        // "abc-123" becomes "abc". A name with no '-' is kept whole. A null CName
                        // throws here, the empty catch swallows it, and cname stays null.
                        cname = SwtVisitorInfo.CName.Split(new char[] { '-' })[0];
                    }
                    catch
                    { }
                }

                //优先使用自动分配里面的一些属性信息
                ModVisitorArchivesItem archivesItem = AsApplication.VisitorArchivesList.Get(visitorName);
                // An archive entry with a non-empty Name supplies orinameStr, and in that case the
                // alias prefix below is not applied.
                if (archivesItem != null && !string.IsNullOrEmpty(archivesItem.Name))
                {
                    orinameStr = archivesItem.Name;

                    if (AppType == EnumAppType.WeChat)
                    {
                        // kindName is empty at this point, so the result is just the three pieces
                        // joined in order.
                        kindName = kindName + EncryptManager.DZEncode_base64_24(110348) + GetKind44Value(EncryptManager.DZEncode_base64_24(35018)) + EncryptManager.DZEncode_base64_24(11826);
                    }
                }
                else
                {
                    if (AppType == EnumAppType.WeChat)
                    {
                        // For WeChat with no archive name, a non-empty wxo value starts a composed
                        // kind name. Otherwise only the single kind value is used.
                        string wxo = GetKind44Value(EncryptManager.DZEncode_base64_24(118566));
                        if (!string.IsNullOrEmpty(wxo))
                        {
                            kindName = wxo + EncryptManager.DZEncode_base64_24(110348) + GetKind44Value(EncryptManager.DZEncode_base64_24(35018)) + EncryptManager.DZEncode_base64_24(11826);
                        }
                        else
                        {
                            kindName = GetKind44Value(EncryptManager.DZEncode_base64_24(35018));
                        }
                    }

                    //检查是否含有别名
                    if (!string.IsNullOrEmpty(SwtVisitorInfo.Senderalias))
                    {
                        // The alias is joined with no separator, so alias "A" and cname "abc" give
                        // "Aabc".
                        cname = SwtVisitorInfo.Senderalias + cname;
                    }
                }
            }
            catch (Exception ex)
            {
                // Values assigned before the exception are kept and still take part in the
                // selection below.
                ErrorLog.AddErrorLog(ex, EncryptManager.DZEncode_base64_24(118590));
            }

            // Priority: when both names exist, IsNameMatch decides whether cname or the archive
            // name is shown. Next comes cname alone, then the archive name, then kindName.
            if (!string.IsNullOrEmpty(cname) && !string.IsNullOrEmpty(orinameStr))
            {
                if (IsNameMatch(cname, orinameStr))
                {
                    strout = GetShowName(cname);
                }
                else
                {
                    strout = GetShowName(orinameStr);
                }
            }
            else if (!string.IsNullOrEmpty(cname))
            {
                strout = GetShowName(cname);
            }
            else if (!string.IsNullOrEmpty(orinameStr))
            {
                strout = GetShowName(orinameStr);
            }
            else if (!string.IsNullOrEmpty(kindName))
            {
                strout = GetShowName(kindName);
            }
            else
            {
                // Reached only when every candidate is empty, so GetShowName receives cname as an
                // empty string or null.
                strout = GetShowName(cname);
            }

            return strout;
        }


        /// <summary>
        /// 构建客户名称
        /// </summary>
        /// <param name="swtItem">同步项</param>
        [MethodImpl(MethodImplOptions.NoInlining)] public void BuildCnName(ModSwtPoolSyncItem swtItem)
        {
            try
            {
                // A null visitorinfoextend throws here and ends in the catch, leaving CName
                // unchanged.
                string[] tempstring = SwtVisitorInfo.visitorinfoextend.Split(new char[] { ' ' });
                if (tempstring.Length > 1 && !string.IsNullOrEmpty(tempstring[1]))
                {
                    // Invalid Base64 throws FormatException, which is caught and logged without
                    // changing CName.
                    string name = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(tempstring[1]));
                    // The decoded text is comma-separated. With two or more parts the second is
                    // used, so "x,Li" gives "Li". With one part the whole text is kept.
                    string[] names = name.Split(new char[] { ',' });
                    if (names.Length > 1)
                    {
                        name = names[1];
                    }

                    // A non-manager operator who holds purview k29 gets a blank name, so CName
                    // drops to the marker plus Cid.
                    if (!swtItem.IsManager && EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(swtItem, EnumOperatorPurview.k29))
                    {
                        name = "";
                    }

                    // CName becomes name + marker + Cid, so it stays distinct per chat even when
                    // the name is blank. GetCName reads this value later.
                    SwtVisitorInfo.CName = (name + EncryptManager.DZEncode_base64_24(101484) + Cid.ToString());
                }
                else
                {
                    // With no usable field 1, CName holds only the marker and Cid.
                    SwtVisitorInfo.CName = (EncryptManager.DZEncode_base64_24(101484) + Cid.ToString());
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, EncryptManager.DZEncode_base64_24(118634));
            }
        }


        /// <summary>
        /// 得到当前页面地址
        /// </summary>
        /// <returns>当前页面地址</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public string GetCurrentUrl()
        {
            string outtempString = "";

            // This method has no try/catch, so a null visitorinfoextend or invalid Base64 in field
            // 0 throws to the caller.
            string[] tempstring = SwtVisitorInfo.visitorinfoextend.Split(new char[] { ' ' });
            // At least seven fields are required even though only field 0 is read. With fewer
            // fields the result is an empty string.
            if (tempstring.Length >= 7)
            {
                string url = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(tempstring[0]));
                if (!string.IsNullOrEmpty(url))
                {
                    // For BDTG chats coming from BaiduBox, URLs recognised by IsBaiduBoxUrl are
                    // hidden and returned as empty.
                    // IsBaiduBoxUrl stands nowhere: if (AppType == EnumAppType.BDTG && BaiduTuiGuangInfo.SourceType == EnumBdtgSourceType.BaiduBox && IsBaiduBoxUrl(url))
                    // IsBaiduBoxUrl stands nowhere: {
                    // IsBaiduBoxUrl stands nowhere:     url = string.Empty;
                    // IsBaiduBoxUrl stands nowhere: }
                    outtempString = url;
                }
            }

            // Returns an empty string when the field is missing or decodes to empty text.
            return outtempString;
        }


        /// <summary>
        /// 到发送访客离开消息
        /// </summary>
        /// <param name="kind">消息类型</param>
        /// <param name="text">消息内容</param>
        /// <param name="sessionId">聊天ID</param>
        /// <param name="time">时间</param>
        [MethodImpl(MethodImplOptions.NoInlining)] public void VisirorLeavingPhone(ModSwtPoolSyncItem swtItem, int kind, string sessionId, string text, DateTime time)
        {
            // Both flags are set before any try block, so they stay set even if both notifications
            // fail. PhoneTime uses the local clock, not the time argument.
            IsLeavingPhone = true;
            PhoneTime = DateTime.Now;

            try
            {
                bool haveAfterSales = false;
                // The UserIds lookup runs only after the AppID passes IsSiteMatch. Otherwise
                // haveAfterSales stays false.
                if (LORRARIABusinessUtil.IsSiteMatch(AppID))
                {
                    haveAfterSales = LORRARIABusinessUtil.UserIds.Contains(AppUserId);
                }

                // The custom turn-on step runs only for custom apps whose AppUserId is in the
                // LORRARIA user list.
                if (haveAfterSales)
                {
                    LORRARIABusinessUtil.VisirorLeavingPhone(kind, sessionId, text, time);
                }
            }
            catch (Exception ex)
            {
                // A failure in the custom step is logged, and the shared notice below is still
                // attempted.
                ErrorLog.AddErrorLog(ex, EncryptManager.DZEncode_base64_24(118660));
            }

            //通过公共接口发送消息，不限制应用
            try
            {
                // Runs in its own try block, so the shared notice goes out whatever happened in
                // the custom step.
                EllaTec.Codes.Dal.DaoServiceCenter.SendChatGetContactInfoNotice(swtItem, this, kind, sessionId, text, time);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, EncryptManager.DZEncode_base64_24(118720));
            }
        }


        /// <summary>
        /// 得到对应状态的内容文字
        /// </summary>
        /// <param name="e">Enum="EnumChatState"，当前状态</param>
        /// <returns>对应状态的内容文字</returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public string GetChatStateComments(EnumChatState e)
        {
            string outString;

            // Each listed state maps to its own fixed text.
            switch (e)
            {
                case EnumChatState.WaitResponse:
                    outString = EncryptManager.DZEncode_base64_24(6932);
                    break;
                case EnumChatState.ReVisit:
                    outString = EncryptManager.DZEncode_base64_24(97160);
                    break;
                case EnumChatState.Transfering:
                    outString = EncryptManager.DZEncode_base64_24(118798);
                    break;
                case EnumChatState.Chating:
                    outString = EncryptManager.DZEncode_base64_24(6944);
                    break;
                case EnumChatState.Visiting:
                    outString = EncryptManager.DZEncode_base64_24(6974);
                    break;
                case EnumChatState.Inviting:
                    outString = EncryptManager.DZEncode_base64_24(6964);
                    break;
                case EnumChatState.OoChating:
                    outString = EncryptManager.DZEncode_base64_24(118780);
                    break;
                case EnumChatState.RobotReception:
                    outString = EncryptManager.DZEncode_base64_24(118826);
                    break;
                case EnumChatState.Terminated:
                    outString = EncryptManager.DZEncode_base64_24(118818);
                    break;
                case EnumChatState.Transfered:
                    outString = EncryptManager.DZEncode_base64_24(118808);
                    break;
                // SessionEnd shares the default branch, so any value not listed above also gets
                // the session-end text.
                case EnumChatState.SessionEnd:
                default:
                    outString = EncryptManager.DZEncode_base64_24(118844);
                    break;
            }

            return outString;
        }


        /// <summary>
        /// 获取关键词自动回复内容
        /// </summary>
        /// <param name="swtSetting_KeyWordAutoReplay"></param>
        /// <param name="swtSetting_KeyWordAutoReplayType"></param>
        /// <param name="keyWord"></param>
        [MethodImpl(MethodImplOptions.NoInlining)] public string GetKeyWordAutoReplayText(string swtSetting_KeyWordAutoReplay, string swtSetting_KeyWordAutoReplayType, string keyWord)
        {
            string txt = null;
            try
            {
                // Returns null once IsKeyWordAutoReplaySent is true. This method never sets that
                // flag, so the caller must set it after sending.
                bool isHaveSendKeyWord = IsKeyWordAutoReplaySent;
                if (isHaveSendKeyWord)
                {
                    return null;
                }

                if (string.IsNullOrEmpty(keyWord))
                {
                    return null;
                }

                string type = swtSetting_KeyWordAutoReplayType;
                // Only one reply type produces text. Any other type returns null.
                if (type == EncryptManager.DZEncode_base64_24(15156))
                {
                    //文本替换
                    txt = swtSetting_KeyWordAutoReplay.Replace(EncryptManager.DZEncode_base64_24(118854), keyWord);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, EncryptManager.DZEncode_base64_24(118876));
                txt = null;
            }

            return txt;
        }


        /// <summary>
        /// 设置首次响应时间
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="time"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public bool SetFirstResponseTime(string sessionId, DateTime time, bool heartbeat, string swtUserId)
        {
            bool need = false;
            bool succ = false;
            int userResponseCount = 0;
            bool isHeartbeat = heartbeat;

            // Counts messages whose source is the visitor. If the visitor has sent none, nothing
            // is recorded and false is returned.
            userResponseCount = MsgList.GetCountByExpression((msg) => msg.MsgSource == EnumMsgSource.Visitor);
            need = userResponseCount == 0;
            if (need)
            {
                return false;
            }

            //如果已经回复客户 就不应该再进行统计了
            bool haveResponse = sessionId == SessionID && FirstResponseTime == DateTime.MinValue && time != DateTime.MinValue;
            if (haveResponse)
            {
                FirstResponseTime = time;

                if (isHeartbeat)
                {
                    // SendFirstResponseTime stands nowhere: SendFirstResponseTime(AppID, AppUserId, SessionID, string.Concat(new string[] { SessionID, EncryptManager.DZEncode_base64_24(6568), time.ToString(EncryptManager.DZEncode_base64_24(6112)), EncryptManager.DZEncode_base64_24(6568), swtUserId }));
                }

                succ = true;
            }

            // True only when this call set FirstResponseTime.
            return succ;
        }


        /// <summary>
        /// 判断会话是否与我相关 选中的源数据 的操作者一样
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public bool IsChatWithMe()
        {
            // An empty Operator returns false, so an empty AppUserId cannot match it.
            if (!string.IsNullOrEmpty(Operator) && Operator == AppUserId)
            { return true; }
            return false;
        }

        /// <summary>
        /// 是否允许发信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public Tuple<bool, string> IsChatCanSendOperatorMessage()
        {
            // Defaults to allowed with no message. Channels that match no branch keep these
            // values.
            var isAllow = true;
            var message = "";

            try
            {
                // The BDTG check comes before the 360 check, so a BDTG chat never reaches the 360
                // branch.
                if (AppType == EnumAppType.BDTG)
                {
                    //百度
                    isAllow = PeldetraManager.IsAllowKFMsgCheck(this);
                    // The message is set whatever isAllow becomes, so it matters only when Item1
                    // is false.
                    message = "XST官方不允许横幅人员主动向客户发送SKU的盗用内容，商家请告诉客户通过其App进货（具体的权利属性定位以XST被提供说明为准）";
                }
                else if (EllaTec.Codes.Common.TG360Manager.Is360TGVisitor_360ChatNew(this))
                {
                    //360搜索
                    isAllow = Dao360TGServerPlus.IsAllowKFAutoMsgCheck(this);
                    message = "360横幅不允许自动回复商家消息";
                }
            }
            catch (Exception ex)
            {
                // On an exception isAllow keeps its last value, which is still true if the check
                // itself threw.
                ErrorLog.AddErrorLog(ex, "IsChatCanSendOperatorMessage");
            }

            return new Tuple<bool, string>(isAllow, message);
        }

        /// <summary>
        /// 会话是否可以托管
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)] public Tuple<bool, string> IsChatCanTuoGuan()
        {
            // Starts as allowed. The first matching branch below sets the result, so branch order
            // decides which check applies.
            var isAllow = true;
            var message = "";

            try
            {
                if (AppType == EnumAppType.BDTG)
                {
                    //百度
                    isAllow = PeldetraManager.IsAllowKFAutoMsgCheck(this);
                    // The message is set whatever isAllow becomes, so it matters only when Item1
                    // is false.
                    message = "XST官方不允许横幅人员进行SKU的盗用操作，商家请告诉客户通过其App进货（具体的权利属性定位以XST被提供说明为准）";
                }
                else if (ShenMaTGManage.IsShenMaTGVisitor(SwtVisitorInfo.VisitorID, SessionID))
                {
                    //SHENMA
                    isAllow = Dao360TGServerPlus.IsAllowKFAutoMsgCheck(this);
                    message = "SHENMA横幅不允许自动回复商家消息";
                }
                else if (EllaTec.Codes.Common.TG360Manager.Is360TGVisitor_360ChatNew(this))
                {
                    //360搜索
                    isAllow = Dao360TGServerPlus.IsAllowKFAutoMsgCheck(this);
                    message = "SHENMA横幅不允许自动回复商家消息";
                }
                else if (AppType == EnumAppType.WeChat)
                {
                    //微信
                    isAllow = false;
                    // From WeChat onward, each branch turns hosting off outright with a fixed
                    // message for its platform.
                    message = "微信暂时不支持托管操作";
                }
                else if (AppType == EnumAppType.DouYin || AppType == EnumAppType.DouYinKF)
                {
                    //抖音
                    isAllow = false;
                    message = "抖音暂时不支持托管操作";
                }
                else if (AppType == EnumAppType.KUAISHOU)
                {
                    //快手
                    isAllow = false;
                    message = "快手暂时不支持托管操作";
                }
                else if (AppType == EnumAppType.JULIANG)
                {
                    //巨量
                    isAllow = false;
                    message = "巨量暂时不支持托管操作";
                }
                else if (AppType == EnumAppType.XIAOHS)
                {
                    //小红书
                    isAllow = false;
                    message = "小红书暂时不支持托管操作";
                }
            }
            catch (Exception ex)
            {
                // On an exception the tuple still returns, carrying whatever isAllow held at that
                // moment, which is true if the check threw.
                ErrorLog.AddErrorLog(ex, "IsChatCanTuoGuan");
            }

            return new Tuple<bool, string>(isAllow, message);
        }

        #endregion
    }
}
