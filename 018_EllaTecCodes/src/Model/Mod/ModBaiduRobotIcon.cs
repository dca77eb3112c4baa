/*
 * Holds robot icon state as settable flags and strings: robot kind, release permission, a pending
 * release, source plugin names and a visitor message limit.
 */
namespace EllaTec.Codes.Model.Mod
{
    public partial class ModBaiduRobotIcon
    {
        /// <summary>是否百度智能体机器人（CheckIsBaiduZhiNengTiRobot 写回）</summary>
        public bool IsZhiNengTiRobot { get; set; }

        /// <summary>机器人来源插件</summary>
        public string SourcePlugin { get; set; } = "";
        /// <summary>是否可以释放机器人会话</summary>
        public bool IsCanRelease { get; set; }
        /// <summary>释放前访客消息数的限制</summary>
        public int VisitorMsgCountLimit { get; set; }
        public bool IsReleasePending { get; set; }
        public string ReleasedSourcePlugin { get; set; } = "";
        public string ServerSourcePlugin { get; set; } = "";

        /// <summary>
        /// Both icon flags start false, so a new instance reports its icon as hidden and not yet
        /// shown.
        /// </summary>
        public ModBaiduRobotIcon()
        {
            this.IconDisplay = false;
            HasShownIcon = false;
        }

        public bool HasShownIcon;

        private bool iconDisplay;

    }
}
