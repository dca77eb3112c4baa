using Newtonsoft.Json.Linq;
using System;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 提供根据输入换话术，使用单话术换接输入控制
    /// </summary>
    public class ModChangeHuaShuDataByHuanJie_Single
    {
        /// <summary>
        /// 是否强制1轮结束后，保存有未处理的用户消息
        /// </summary>
        public bool IsForce1LunAfterHasVisitorMsg;

        /// <summary>
        /// 当前的访客cid
        /// </summary>
        public string VisitorCID;

        /// <summary>
        /// 当前访客的sid
        /// </summary>
        public string VisitorSID;

        /// <summary>
        /// 当前访客的访客昵称
        /// </summary>
        public string VisitorNick;

        /// <summary>
        /// 用户消息
        /// </summary>
        public string VisitorMsg;

        /// <summary>
        /// 是否处理过的后台重置了话术步骤
        /// </summary>
        public bool IsHasDealResetHuaShuStepIndex;


        /// <summary>
        /// Holds a ChangeHuaShuHuanJieModeEnum value (ModChatItem.BuildChangeHuaShuDataByHuanJie_Single
        /// stores it as int).
        /// </summary>
        public int ChangeHuanJieMode;

        /// <summary>
        /// 当前使用的话术数据ID
        /// </summary>
        public string CurrentUseHuaShuDataID;

        /// <summary>
        /// 当前访客的消息次数
        /// </summary>
        public int CurrentVisitorMsgCount;

        /// <summary>
        /// 最后一次访客消息的时间
        /// </summary>
        public DateTime LastVisitorMsgTime;

        /// <summary>
        /// 需要设置的换接类型
        /// </summary>
        public int ChangeHuanJieKind;

        /// <summary>
        /// 获取当前回复的实际答应类型
        /// </summary>
        public EnumChangeHuanJie2_RealAnswerType ChangeHuanJie_RealAnswerType
        {
            get
            {
                // An int not defined in EnumChangeHuanJieKind counts as TG rather than throwing on
                // the cast.
                if (!System.Enum.IsDefined(typeof(EnumChangeHuanJieKind), this.ChangeHuanJieKind)) return EnumChangeHuanJie2_RealAnswerType.TG;
                var changeKind = (EnumChangeHuanJieKind)this.ChangeHuanJieKind;

                switch (changeKind)
                {
                    // Only these three kinds answer from the script (JB); every other defined kind
                    // answers as TG.
                    case EnumChangeHuanJieKind.Old_ChangeHuanJieKind_WhenCurrentFaYanErr:
                    case EnumChangeHuanJieKind.Old_ChangeHuanJieKind_WhenCurrentReplyMeansEmpty:
                    case EnumChangeHuanJieKind.Old_ChangeHuanJieKind_WhenCurrentReplyMeansUsefulMsg:
                        return EnumChangeHuanJie2_RealAnswerType.JB;

                    default:
                        return EnumChangeHuanJie2_RealAnswerType.TG;
                }
            }
        }

        /// <summary>
        /// 当前使用的话术类型
        /// </summary>
        public int CurrentUseHuaShuKind;

        /// <summary>
        /// 当前话术类型的显示消息
        /// </summary>
        public string CurrentUseHuaShuKindMsg;

        /// <summary>
        /// 当前渠道的类型
        /// </summary>
        public int CurrentUseHuaShuQuDaoKind;

        /// <summary>
        /// Display text for CurrentUseHuaShuQuDaoKind.
        /// </summary>
        public string CurrentUseHuaShuQuDaoKindMsg;

        /// <summary>
        /// 当前机器人使用的话术数据信息
        /// </summary>
        public ModTuoGuanRobotCurrentUseHuaShuInfo CurrentUseHuaShuInfo;

        /// <summary>
        /// 生成时机器人秒答(FAQ)回复的消息数
        /// </summary>
        public int ChatRobotFaqCount;

        /// <summary>
        /// 当前的接收到的访客发言 是否已经被通过其他方式回复过 如 人工应答 会话超时 自动回复的关键词匹配
        /// </summary>
        public bool IsCurrentDealHasResponsedMsgData;

    }
}
