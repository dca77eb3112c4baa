/*
 * Adds computed and side-effecting properties to several partial model classes. On
 * ModRobotHuaShuItem, the tick and time properties derive from the stored AwakeTimeSpan and
 * SendTime values, and three of the four setters do nothing, so writes through them are dropped.
 * On ModChatItem, setting TuoGuanChatTimer cancels the previous token source, and setting
 * RobotType can start a robot message depending on QQRecvMsgResult. Several read-only ModChatItem
 * properties look data up through DAO or helper calls on every read. ModByteDanceTGInfo exposes
 * two thin wrappers over its parsing methods.
 */
using System;
using System.Linq.Expressions;
using System.Threading;
using EllaTec.Codes.Common;
using EllaTec.Codes.JsonEntity.Tecent.OpenPlatform;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModChatItem
    {
        public int stayzrw
        {
            get
            {
                // Recalculated on every read. The setter discards the value so serializers can
                // write the property without changing anything.
                // CalcStayZrw stands nowhere: return this.CalcStayZrw();
                return 0;
            }
            set
            {
            }
        }
    }
    public partial class ModRobotHuaShuItem
    {
        /// <summary>
        /// Reads AwakeTimeSpan as a tick count through ToLongZero; writes are dropped, so change
        /// AwakeTimeSpan itself.
        /// </summary>
        public long AwakeTimeSpanTicks
        {
            get
            {
                return this.AwakeTimeSpan.ToLongZero();
            }
            set
            {

            }
        }
        /// <summary>
        /// Built from AwakeTimeSpanTicks, so a stored value of 600000000 ticks reads as a
        /// one-minute TimeSpan.
        /// </summary>
        public TimeSpan AwakeTimeSpanTime
        {
            get
            {
                return TimeSpan.FromTicks(this.AwakeTimeSpanTicks);
            }
            set
            {

            }
        }

        public long SendTimeTicks
        {
            get
            {
                return this.SendTime.ToLongZero();
            }
            set
            {

            }
        }

        /// <summary>
        /// The getter goes through SendTimeTicks, while the setter writes the DateTime straight to
        /// SendTime; a tick count of 0 reads back as DateTime.MinValue.
        /// </summary>
        public DateTime SendTimeTime
        {
            get
            {
                return new DateTime(this.SendTimeTicks);
            }
            set
            {
                this.SendTime = value;
            }
        }
    }
    public partial class ModChatItem
    {
        private CancellationTokenSource _TuoGuanChatTimer;

        /// <summary>
        /// Replacing the source cancels the current one first, so pending work bound to its token
        /// stops; assigning null also cancels it and leaves no source set.
        /// </summary>
        public CancellationTokenSource TuoGuanChatTimer
        {
            get
            {
                return this._TuoGuanChatTimer;
            }
            set
            {
                if (this._TuoGuanChatTimer != null)
                {
                    this._TuoGuanChatTimer.Cancel();
                }
                this._TuoGuanChatTimer = value;
            }
        }
    }
    public partial class ModChatItem
    {
        private string _RobotType;

        /// <summary>
        /// QQ 收消息的结果（1 时设置机器人型号 "qq" 会启动合作机器人消息）
        /// </summary>
        public int QQRecvMsgResult { get; set; }

        /// <summary>
        /// 机器人型号
        /// </summary>
        public string RobotType
        {
            get
            {
                return _RobotType;
            }
            set
            {
                // The value is stored before the check, so it is kept even when no message is
                // sent.
                this._RobotType = value;
                if (!String.IsNullOrEmpty(value))
                {
                    // The comparison trims and lower-cases, so " QQ " also matches, and the
                    // message starts only when QQRecvMsgResult is already 1, so assign that
                    // property before RobotType.
                    if (value.Trim().ToLower() == "qq" && QQRecvMsgResult == 1)
                    {
                        // Passes this item's SSId and the current local time along with fixed
                        // arguments.
                        EllaTec.Codes.DingZhi.VELNENO.VELNENOBusinessUtil.ApplyKeHuServiceRobotMsg(this.SSId, 7, "", -2, DateTime.Now);
                    }
                }
            }
        }
    }
    public partial class ModTencentTGInfo
    {
        private bool _TecentLeadsEnabled;

        private LeadsInfo _LeadsInfo;

        public bool TecentLeadsEnabled
        {
            get
            {
                return _TecentLeadsEnabled;
            }
            set
            {
                _TecentLeadsEnabled = value;
            }
        }
        public LeadsInfo LeadsInfo
        {
            get
            {
                return this._LeadsInfo;
            }
            set
            {
                this._LeadsInfo = value;
            }
        }
    }
    public partial class ModChatItem
    {
        private string _BaiduRobotCiteString;

        /// <summary>
        /// 百度机器人引用内容
        /// </summary>
        public string BaiduRobotCiteString
        {
            get
            {
                return _BaiduRobotCiteString;
            }
            set
            {

                this._BaiduRobotCiteString = value;
            }
        }
        /// <summary>
        /// 百度机器人引用内容
        /// </summary>
        public string BaiduRobotCiteMsgCite
        {
            get
            {
                // Yields an empty string unless both the cite text and VisitorChatMsg are
                // non-empty; only then does CheckDataUtil.DealVisitorMsgCiteMsgInfo combine them,
                // with an empty first argument.
                if (string.IsNullOrEmpty(this._BaiduRobotCiteString))
                {
                    return string.Empty;
                }
                if (string.IsNullOrEmpty(this.VisitorChatMsg))
                {
                    return string.Empty;
                }
                return EllaTec.Codes.Common.CheckDataUtil.DealVisitorMsgCiteMsgInfo("", this._BaiduRobotCiteString, this.VisitorChatMsg);
            }
        }

    }
    public partial class ModVisitorInfo
    {
       
        /// <summary>
        /// 最近访客极意图Kind3.3中获取(体验服务、优惠、了解产品特点)
        /// </summary>
        public string LastYiTuKind33_3
        {
            get; set;
        }
        /// <summary>
        /// 最近访客极意图Kind3.3中获取Id
        /// </summary>
        public string LastYiTuKind33_3Id
        {
            get; set;
        }
        /// <summary>
        /// 最近访客意图之产品
        /// </summary>
        public string LastYiTuKind33_1
        {
            get; set;
        }
        /// <summary>
        /// 最近访客意图之品类
        /// </summary>
        public string LastYiTuKind33_2
        {
            get;
            set;
        }
        /// <summary>
        /// 最近访客意图Kind3.3中获取(功能、使用、教程、攻略等)
        /// </summary>
        public string LastYiTuKind33_4
        {
            get; set;
        }
        /// <summary>
        /// 最近访客意图Kind3.3中获取Id
        /// </summary>
        public string LastYiTuKind33_4Id
        {
            get; set;
        }
        /// <summary>
        /// 最近访客意图Kind45
        /// </summary>
        public string LastYiTuKind45
        {
            get; set;
        }
    }
    public partial class ModByteDanceTGInfo
    {
        public string AwakeParam(string aa)
        {
            // Hands aa to ParseDataToModelFromAwakeParam and returns its string unchanged.
            return ParseDataToModelFromAwakeParam(aa);
        }
        public void FenPeiCSParam(string aa)
        {
            // Passes aa to ParseDataToModelFromFenPeiCSParam; no result is passed back to the
            // caller.
            ParseDataToModelFromFenPeiCSParam(aa);
        }
    }
    public partial class ModChatItem
    {
    }
    public partial class ModChatItem
    {
        public string DouYinKFVisitor_Explan_Info
        {
            get
            {
                // Evaluated on every read with a DaoDouYinKF lookup by SSId, so repeated reads
                // repeat the call.
                return EllaTec.Codes.Dal.DaoDouYinKF.VisitorExplanInfo(this.SSId);
            }
        }
        /// <summary>
        /// RobotChatFenPei
        /// </summary>
        public string RobotChatFenPeiDouBaoCID
        {
            // Reads always yield string.Empty and there is no setter.
            get
            {
                // DouBaoConfig stands nowhere: return DouBaoConfig.DouBaoSettings.GetCID();
                return string.Empty;
            }
        }
        /// <summary>
        /// RobotChatFenPei
        /// </summary>
        public string RobotChatFenPeiDouBaoClientID
        {
            // Like the CID property above, reads always yield string.Empty.
            get
            {
                // DouBaoConfig stands nowhere: return DouBaoConfig.DouBaoSettings.GetClientID();
                return string.Empty;
            }
        }
        public int QQKFHuiFangCountLimit { get; set; }
    }
}
