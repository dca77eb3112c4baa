/*
 * Static constructor for one part of the partial class PeldetraManager, which sets start values
 * for its shared static settings: empty domain strings, on/off flags, interval counts and message
 * names.
 */
using System;


namespace EllaTec.Codes.Common
{
    public partial class PeldetraManager
    {
        /// <summary>A start-up value that the static constructor clears (its type and readers stand nowhere in the repo).</summary>
        private static object uUe44LXgQEd;

        /// <summary>
        /// Runs once, before any static member is first used, so later code reads these values
        /// instead of the type defaults.
        /// </summary>
        static PeldetraManager()
        {
            defaultPELDETRAAwakeFlag = "";
            peldetraKFMsgDomain = "";
            peldetraResourceDomain = "";
            peldetraCheckAuthDomain = "";
            IsOpenUpdateLocationUseBaiduDataFlag_SWT = true;
            IsOpenUpdateLocationUseBaiduDataFlag_Baidu = true;
            isBaiduSupportToBaiduVoice = false;
            UpdateLocationUseBaiduDataInstruction = "";
            isOpenReplaceSWTZXKeyWord = true;
            PeldetraReVisitIntervalTime = 30;
            baiduRobotZhiNengTiMsgName = "智能体对话机器人";
            IsSendQuickAppQrcodeMsgToBaidu = true;
            isAllowAwakeOperatorCloseChat = true;
            moreVisitCanAwakeType = 1;
            moreVisitDealBaiduTGInfoType = 1;
            CurrentBaiduTGInfo66Split = (char)26;
            baiduAutoMsgName = "免费智能体签约服务机器人";
            IsOpenSyncInputStateToBaidu = true;
            baiduNMDataRefreshTime = 10;
            uUe44LXgQEd = null;
            // The first placeholder gets the same character assigned to CurrentBaiduTGInfo66Split,
            // and the second gets an empty string.
            AlreadyDealKeyWordInfo = String.Format("已处理{0}时发送取关键词{1}文本消息", (char)26, "");
        }
    }
}
