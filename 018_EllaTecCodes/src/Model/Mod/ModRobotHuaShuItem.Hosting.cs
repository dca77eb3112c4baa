namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// The per-chat state that the hosting robot loop (CommonTask.5 TuoGuanSendMsg, CommonTask.6) reads and sets and that
    /// stood in no piece of this class.
    /// </summary>
    public partial class ModRobotHuaShuItem
    {
        /// <summary>是否启用托管话术</summary>
        public bool IsEnabled { get; set; }
        /// <summary>是否已初始化</summary>
        public bool IsInit { get; set; }
        /// <summary>是否已结束</summary>
        public bool IsFinished { get; set; }
        /// <summary>是否正在发送</summary>
        public bool IsSending { get; set; }
        /// <summary>收到新的访客问题（待回复）</summary>
        public bool HasNewQuestion { get; set; }
        /// <summary>访客的问题</summary>
        public string Question { get; set; } = "";
        /// <summary>问题消息ID</summary>
        public string QuestionMsgId { get; set; } = "";
        /// <summary>上一次回复的问题消息ID</summary>
        public string LastQuestionMsgId { get; set; } = "";
        /// <summary>话术命令（"End" 交回人工）</summary>
        public string Command { get; set; } = "";
        /// <summary>等待发送的话术时间（JSON 数组，第一项的 "Send" 为主动消息）</summary>
        public string Wait_RobotHuaShu_Time { get; set; } = "";
        /// <summary>话术操作次数</summary>
        public int RobotHuaShuOpeCount { get; set; }
        /// <summary>唤醒间隔，以 Ticks 计（ModLinq 的 AwakeTimeSpanTicks/AwakeTimeSpanTime 读取，600000000 = 60 秒）</summary>
        public long AwakeTimeSpan { get; set; }
    }
}
