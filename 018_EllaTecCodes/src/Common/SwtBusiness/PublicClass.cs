/*
 * Keeps a per-channel visitor message counter inside a chat item's qudaochatvmsginfo JSON string
 * and uses message counts to re-rank a chat's kind. The three counter methods follow one pattern.
 * Each reads QuDaoSid, deserializes the JSON list (empty or null becomes a new list) and finds the
 * entry whose qudaosid equals the current sid. Init then adds a zero entry, Set increments or adds
 * one, and Get only reads. ReCaculateChatKindData compares counts against thresholds from
 * swtItem's settings, and CheckIsValidKeyWord filters placeholder keyword values. Each method
 * catches all exceptions and reports failure through its bool result.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using EllaTec.Codes.JsonEntity;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Common.SwtBusiness
{
    public class PublicClass
    {
        public static string SwtChatWindowName = "ZoosWebCHatWin";

        /// <summary>
        /// Numeric chat kind codes that ReCaculateChatKindData takes in and hands back; kinds 5 to
        /// 7 are chosen by the message count thresholds, kind 4 by the operator-only rule.
        /// </summary>
        private const int ChatKindNewTrace = 2;
        private const int ChatKindNewShowMsg = 3;
        private const int ChatKindOperatorOnly = 4;
        private const int ChatKindYiBan = 5;
        private const int ChatKindJiaoHao = 6;
        private const int ChatKindJiJia = 7;

        /// <summary>
        /// 初始化当前访客 当前渠道sid 接待会话中访客总回话次数信息
        /// </summary>
        public static bool InitCurrentQuDaoSidVisitorMsgCountInfoData(ModChatItem chatItem)
        {
            // Stays false for a null chatItem, an empty QuDaoSid or any exception such as
            // malformed JSON; in those cases qudaochatvmsginfo is left unchanged because the
            // write-back happens only at the end.
            bool result = false;
            try
            {
                if (chatItem != null)
                {
                    var strQuDaoSid = chatItem.BaiduTuiGuangInfo.QuDaoSid;
                    // An empty sid means there is no channel to count for, so nothing is read or
                    // written and the method returns false.
                    bool mIsInitSuccess = !string.IsNullOrEmpty(strQuDaoSid);
                    if (mIsInitSuccess)
                    {
                        var mChatVisitorMsgCountInfo = chatItem.BaiduTuiGuangInfo.qudaochatvmsginfo;
                        var mVisitorMsgCountInfoList = (List<ModelQuDaoSidVisitorMsgCountItem>)null;
                        bool needInit = !string.IsNullOrEmpty(mChatVisitorMsgCountInfo);
                        if (needInit)
                        {
                            mVisitorMsgCountInfoList = JsonConvert.DeserializeObject<List<ModelQuDaoSidVisitorMsgCountItem>>(mChatVisitorMsgCountInfo);
                        }
                        // The JSON literal null deserializes to null, which this check turns into
                        // an empty list, so a missing, blank or null payload all start from zero
                        // entries.
                        if (mVisitorMsgCountInfoList == null)
                        {
                            mVisitorMsgCountInfoList = new List<ModelQuDaoSidVisitorMsgCountItem>();
                        }
                        bool mIsExists = false;
                        if (mVisitorMsgCountInfoList.Count > 0)
                        {
                            // Matching uses ordinal string equality, so sids that differ only in
                            // case get separate entries.
                            var mQuDaoSidVisitorMsgCountItem = mVisitorMsgCountInfoList.Find(r => r.qudaosid == strQuDaoSid);
                            if (mQuDaoSidVisitorMsgCountItem != null && !string.IsNullOrEmpty(mQuDaoSidVisitorMsgCountItem.qudaosid))
                            {
                                mIsExists = true;
                            }
                        }
                        // An existing entry keeps its count, so repeated calls leave a count
                        // already gathered as it was.
                        if (!mIsExists)
                        {
                            var mQuDaoSidVisitorMsgCountItem1 = new ModelQuDaoSidVisitorMsgCountItem();
                            mQuDaoSidVisitorMsgCountItem1.qudaosid = strQuDaoSid;
                            mQuDaoSidVisitorMsgCountItem1.visitormsgcount = 0;
                            mVisitorMsgCountInfoList.Add(mQuDaoSidVisitorMsgCountItem1);
                        }
                        // Serializing the whole list back keeps the entries for other sids, so one
                        // chat item can carry counts for several channels.
                        var temp_chatVMsgCountInfoStr = JsonConvert.SerializeObject(mVisitorMsgCountInfoList);
                        chatItem.BaiduTuiGuangInfo.qudaochatvmsginfo = temp_chatVMsgCountInfoStr;
                        result = true;
                    }
                }
            }
            catch (Exception exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 设置当前访客 
        /// </summary>
        public static bool SetCurrentQuDaoSidVisitorMsgCountInfoData(ModChatItem chatItem)
        {
            // Counts one more visitor message for the current sid and needs no prior Init call: a
            // missing entry is created with count 1, the same end state as Init followed by one
            // increment.
            bool result = false;
            try
            {
                if (chatItem != null)
                {
                    var strQuDaoSid = chatItem.BaiduTuiGuangInfo.QuDaoSid;
                    bool mIsInitSuccess = !string.IsNullOrEmpty(strQuDaoSid);
                    if (mIsInitSuccess)
                    {
                        var mChatVisitorMsgCountInfo = chatItem.BaiduTuiGuangInfo.qudaochatvmsginfo;
                        var mVisitorMsgCountInfoList = (List<ModelQuDaoSidVisitorMsgCountItem>)null;
                        bool needInit = !string.IsNullOrEmpty(mChatVisitorMsgCountInfo);
                        if (needInit)
                        {
                            mVisitorMsgCountInfoList = JsonConvert.DeserializeObject<List<ModelQuDaoSidVisitorMsgCountItem>>(mChatVisitorMsgCountInfo);
                        }
                        if (mVisitorMsgCountInfoList == null)
                        {
                            mVisitorMsgCountInfoList = new List<ModelQuDaoSidVisitorMsgCountItem>();
                        }
                        bool mIsExists = false;
                        if (mVisitorMsgCountInfoList.Count > 0)
                        {
                            var mQuDaoSidVisitorMsgCountItem = mVisitorMsgCountInfoList.Find(r => r.qudaosid == strQuDaoSid);
                            if (mQuDaoSidVisitorMsgCountItem != null && !string.IsNullOrEmpty(mQuDaoSidVisitorMsgCountItem.qudaosid))
                            {
                                mIsExists = true;
                                // A negative stored count is treated as zero before incrementing,
                                // so for example -3 becomes 1 while 3 becomes 4.
                                if (mQuDaoSidVisitorMsgCountItem.visitormsgcount < 0)
                                {
                                    mQuDaoSidVisitorMsgCountItem.visitormsgcount = 0;
                                }
                                mQuDaoSidVisitorMsgCountItem.visitormsgcount++;
                            }
                        }
                        if (!mIsExists)
                        {
                            var mModel = new ModelQuDaoSidVisitorMsgCountItem();
                            mModel.qudaosid = strQuDaoSid;
                            mModel.visitormsgcount = 1;
                            mVisitorMsgCountInfoList.Add(mModel);
                        }
                        // The count lives only in this JSON string, so the increment is kept only
                        // once it is written back here.
                        var temp_chatVMsgCountInfoStr = JsonConvert.SerializeObject(mVisitorMsgCountInfoList);
                        chatItem.BaiduTuiGuangInfo.qudaochatvmsginfo = temp_chatVMsgCountInfoStr;
                        result = true;
                    }
                }
            }
            catch (Exception exception)
            {
                result = false;
            }
            return result;
        }


        /// <summary>
        /// 获取当前访客 当前渠道sid 接待会话中访客总回话次数信息
        /// </summary>
        public static bool GetCurrentQuDaoSidVisitorMsgCount(ModChatItem chatItem, ref int visitorMsgCount)
        {
            bool result = false;
            // Reset up front so callers see 0 on every false return, including null input, an
            // empty sid, a missing entry or a parse error.
            visitorMsgCount = 0;
            try
            {
                if (chatItem != null)
                {
                    var strQuDaoSid = chatItem.BaiduTuiGuangInfo.QuDaoSid;
                    bool mIsInitSuccess = !string.IsNullOrEmpty(strQuDaoSid);
                    if (mIsInitSuccess)
                    {
                        var mChatVisitorMsgCountInfo = chatItem.BaiduTuiGuangInfo.qudaochatvmsginfo;
                        var mVisitorMsgCountInfoList = (List<ModelQuDaoSidVisitorMsgCountItem>)null;
                        bool needInit = !string.IsNullOrEmpty(mChatVisitorMsgCountInfo);
                        if (needInit)
                        {
                            mVisitorMsgCountInfoList = JsonConvert.DeserializeObject<List<ModelQuDaoSidVisitorMsgCountItem>>(mChatVisitorMsgCountInfo);
                        }
                        // Unlike Init and Set, a missing list or entry is not created and nothing
                        // is written back, so Get can be called before Init without changing the
                        // chat item.
                        if (mVisitorMsgCountInfoList != null && mVisitorMsgCountInfoList.Count > 0)
                        {
                            var visitorMsgCountItem = mVisitorMsgCountInfoList.Find(r => r.qudaosid == strQuDaoSid);
                            if (visitorMsgCountItem != null && !string.IsNullOrEmpty(visitorMsgCountItem.qudaosid))
                            {
                                // The stored value is returned as is, so a negative count is not
                                // clamped the way Set clamps it.
                                visitorMsgCount = visitorMsgCountItem.visitormsgcount;
                                result = true;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                result = false;
                visitorMsgCount = 0;
            }
            return result;
        }

        /// <summary>
        /// 根据访客和客服的消息次数重新计算会话等级
        /// </summary>
        public static bool ReCaculateChatKindData(ModSwtPoolSyncItem swtItem, int sourceChatKind, int visitorMsgCount, int csMsgCount, ref int newChatKind)
        {
            bool result = false;
            // newChatKind starts as the source kind, so on a false return the caller gets its
            // input back; true means newChatKind now differs from sourceChatKind.
            newChatKind = sourceChatKind; //初始化
            try
            {
                // Only kinds 2, 3, 5, 6 and 7 are re-ranked; kind 4 or any other value returns
                // false with no change, so an operator-only chat is not promoted here.
                if (sourceChatKind == ChatKindNewTrace || sourceChatKind == ChatKindNewShowMsg || sourceChatKind == ChatKindYiBan || sourceChatKind == ChatKindJiaoHao || sourceChatKind == ChatKindJiJia)
                {
                    //积极
                    if (visitorMsgCount > swtItem.SwtSettingInfo.HistoryChatType_JiJiaVisitor && csMsgCount > swtItem.SwtSettingInfo.HistoryChatType_JiJiaOperator)
                    {
                        // Tiers are tested from highest to lowest, and both counts must be
                        // strictly greater than their thresholds; with thresholds 5/5, 3/3 and
                        // 1/1, visitor 4 and operator 6 fail this test (4 > 5 is false) and land
                        // in kind 6.
                        if (newChatKind != ChatKindJiJia)
                        {
                            newChatKind = ChatKindJiJia;
                            result = true;
                        }
                    }
                    //较好
                    else if (visitorMsgCount > swtItem.SwtSettingInfo.HistoryChatType_JiaoHaoVisitor && csMsgCount > swtItem.SwtSettingInfo.HistoryChatType_JiaoHaoOperator)
                    {
                        if (newChatKind != ChatKindJiaoHao)
                        {
                            newChatKind = ChatKindJiaoHao;
                            result = true;
                        }
                    }
                    //一般
                    else if (visitorMsgCount > swtItem.SwtSettingInfo.HistoryChatType_YiBanVisitor && csMsgCount > swtItem.SwtSettingInfo.HistoryChatType_YiBanOperator)
                    {
                        if (newChatKind != ChatKindYiBan)
                        {
                            newChatKind = ChatKindYiBan;
                            result = true;
                        }
                    }
                    else if (visitorMsgCount > 0 && csMsgCount > 0)
                    {
                        // Both sides sent at least one message but no YiBan threshold was
                        // exceeded, so the chat still gets kind 5; for example counts 1 and 1 with
                        // YiBan thresholds 2/2 rank as kind 5.
                        if (newChatKind != ChatKindYiBan)
                        {
                            newChatKind = ChatKindYiBan;
                            result = true;
                        }
                    }
                    //客服有回复 访客无回复
                    if (!result)
                    {
                        // Reached when no tier changed the kind; only a chat still at kind 2 with
                        // operator messages and no visitor messages moves to kind 4.
                        if (sourceChatKind == ChatKindNewTrace && csMsgCount > 0 && visitorMsgCount <= 0)
                        {
                            if (newChatKind != ChatKindOperatorOnly)
                            {
                                newChatKind = ChatKindOperatorOnly;
                                result = true;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {

            }
            // A null swtItem or SwtSettingInfo throws on the first threshold read and ends here
            // with false and newChatKind still equal to sourceChatKind.
            return result;
        }

        /// <summary>
        /// 验证关键字是否类型数据是否合理
        /// </summary>
        public static bool CheckIsValidKeyWord(string keyword)
        {
            // Returns true only for a keyword that is non-empty after hyphen removal and differs
            // from each placeholder value tested below.
            bool result = false;
            try
            {
                //校验
                if (!string.IsNullOrEmpty(keyword))
                {
                    // All hyphens are stripped before the checks, so for example "--" becomes
                    // empty and "-0-" becomes "0", and both are rejected.
                    keyword = keyword.Replace("-", "");
                }
                if (string.IsNullOrEmpty(keyword))
                {
                    result = false;
                }
                else
                {
                    // Comparisons are exact and case-sensitive on the stripped text, so values
                    // with surrounding spaces pass as valid.
                    if (keyword == "0")
                    {
                        result = false;
                    }
                    else if (keyword == Guid.Empty.ToString())
                    {
                        result = false;
                    }
                    else if (keyword == "85086008")
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            catch (Exception exception)
            {
                result = false;
            }
            return result;
        }
    }
}
