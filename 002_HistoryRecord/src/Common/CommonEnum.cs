/*
 * Groups the chat, report, database, date and marking enums as types nested in one static class,
 * so callers write CommonEnum.SWTDBType and the like; every member carries an explicit number.
 */
namespace HistoryRecord.Common
{
    public static class CommonEnum
    {
        /// <summary>
        /// 服务端返回的客服发起 邀请的 对话类型
        /// </summary>
        public enum StartKind
        {
            客人请求 = 1,
            客服手动邀请 = 2,
            跨站点转入 = 3
        }

        /// <summary>
        /// 服务端返回的 对话是因为什么原因而关闭
        /// </summary>
        public enum EndKind
        {
            客人拒绝邀请 = 1,
            客服拒绝对话 = 2,
            未发送讯息超时 = 3,
            客服下线导致结束 = 4,
            客服主动结束 = 5,
            客人主动结束 = 6,
            跨站点转出 = 7,
        }

        /// <summary>
        /// Values 1 to 6 match ReportChatType member for member; this enum adds 0 for showing all
        /// and 7 to 10 for further filters.
        /// </summary>
        public enum SubReportCategory
        {
            显示所有 = 0,
            只显示有效对话 = 1,
            只显示错失对话 = 2,
            只显示来自搜索引擎 = 3,
            只显示来自友情链接 = 4,
            只显示有效对话和错失对话 = 5,
            只显示内部对话 = 6,
            只显示与机器人有过对话的客人 = 7,
            只显示已备注对话 = 8,
            只显示手机访客对话 = 9,
            只显示访客发送过信息的对话 = 10
        }

        public enum AttackVisitorKind
        {
            仅仅发出警告 = 1,
            系统攻击 = 2
        }

        /// <summary>
        /// 在对数据库进行操作时，指定操作的数据库文件类型
        /// </summary>
        public enum SWTDBType
        {
            /// <summary>
            /// IDal's query, paging and update methods take this as dbType, and GetDBConnStr takes
            /// it as its only argument.
            /// </summary>
            历史记录 = 1,
            恶意点击 = 2,
            访客留言 = 3
        }

        /// <summary>
        /// 级别/对话质量 (仅客服端可见)
        /// </summary>
        public enum ChatKind
        {            
            /// <summary>
            /// Runs from 0 for unclassified to 10 with no gaps, so any stored int in that range
            /// maps to a member.
            /// </summary>
            未分类 = 0,
            仅访问 = 1,
            客服未接受 = 2,
            客服无讯息 = 3,
            客人无讯息 = 4,
            一般对话 = 5,
            较好对话 = 6,
            极佳对话 = 7,
            内部对话 = 8,
            已删除对话 = 9,
            有效对话 = 10
        }

        /// <summary>
        /// web端使用的默认报表类型（主要用于桌面版报表抓取快速导入）
        /// </summary>
        public enum DefaultReportType
        {
            //web端和替代下载都是用数字.
            All = 0, //全部对话
            Chat = 1,//对话记录
            CustomerRegion = 2,  //客人地区
            Operater = 3,  //客服情况
            Marked = 4,//级别情况
            SearchEngine = 5, //搜索引擎
            FriendlyLink = 6, //友情链接
            /// <summary>
            /// LeaveWord through JuLiangTG are OtherAppType's LeaveMsg through JuLiangTG plus six,
            /// for example TencentTG 13 is TencentTT 7 + 6; All is 0 in both.
            /// </summary>
            LeaveWord = 7,   //留言统计
            PELDETRA = 8,   //回访统计
            NMAM = 9,  //百度NM
            TTTuiGuang=10,//头条推广
            SGTuiGuang=11,//搜狗推广
            AliOcpcTG = 12, //阿里神马
            TencentTG = 13,//腾讯推广
            OcpcTG360=14, //360推广
            BilibiliTG=15, //B站推广
            JuLiangTG = 16, //巨量引擎
        }

        /// <summary>
        /// Starts at 1, so a default DateType of 0 names no member.
        /// </summary>
        public enum DateType
        {
            quick_date_today = 1,
            quick_date_lastday = 2,
            quick_date_thisweek = 3,
            quick_date_thismonth = 4
        }

        public enum EnumLrPointKey
        {
            /// <summary>
            /// Starts at 0, so CurrentSystemKey is also the default value.
            /// </summary>
            CurrentSystemKey = 0,//当前服务服务器
            OldSwtKey = 1,//老商务通
            KyjKey = 2,//商务易
            ArchivesServer = 3 //访客档案服务器
        }

        public enum LeaveMsgKind
        {
            短信留言 = 1,
            电话回拨 = 2,
            网页留言 = 3
        }

        public enum EnumMarkType
        {
            CustomerMark = 1,//涉外客人标记
            ChatMark = 2 //涉外对话标记
        }
    }
}
