/*
 * Holds one visitor's chat entry in the connection pool: counters, flags, promotion and route
 * details, and the robot script state. Several getters derive their value from the rows of
 * VisitorMsgList. FirstResponseTime reads the last row's ResponseTime. VisitMsgTotalCount and
 * HaveTalkCounts fall back to the row count and store it, so the first read fixes the value. Field
 * initializers create VisitorMsgList, RobotHuaShuItemInfo, TGInfo and TextRoutInfo before the
 * constructor body runs, so these getters can read them right after construction.
 */
using System;
using System.Data;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModChatItem
    /// 类备注:Chat项类
    /// </summary>
    [Serializable]
    public partial class ModChatItem:IMsgBrokerItem
    {
        /// <summary>
        /// 产生回话的起始值
        /// </summary>
        public DateTime FirstResponseTime
        {
            // The value is computed on every read from the current last row of VisitorMsgList, not
            // from a stored field.
            get
            {
                // With no visitor messages there is no time to read.
                if (this.VisitorMsgList.Rows.Count == 0)
                {
                    // Returns the clock at the moment of reading, so two reads on an empty table
                    // can return different values.
                    return DateTime.Now;
                }
                else
                {
                    // Takes the newest (last-added) row, so the result moves forward as rows are
                    // added. Parsing uses DateTime.Parse with the current culture, so the text
                    // stored in ResponseTime must be in a format that culture accepts, or a
                    // FormatException is thrown.
                    return DateTime.Parse(this.VisitorMsgList.Rows[this.VisitorMsgList.Rows.Count - 1]["ResponseTime"].ToString());
                }
            }
            set
            {

            }
        }
        /// <summary>
        /// 结束谈话类型
        /// </summary>
        public EnumEndChatType EndChatType { set; get; }
        /// <summary>
        /// 第一次访问总时间
        /// </summary>
        public DateTime FirstTime { set; get; }

        /// <summary>
        /// 判断当前访客是否需要主动邀请评价
        /// </summary>
        public bool IsCanSendPersonActiveEvaluateInvitation
        {
            set
            {
                _isCanSendPersonActiveEvaluateInvitation = value;
            }
            get
            {
                return _isCanSendPersonActiveEvaluateInvitation;
            }
        }
        /// <summary>
        /// Defaults to false, so a new visitor is not invited to give an evaluation until something
        /// sets the flag.
        /// </summary>
        private bool _isCanSendPersonActiveEvaluateInvitation = false;
         

        /// <summary>
        /// 访客到访的总时间间隔
        /// </summary>
        public int MaliceVisit
        {
            set 
            {
                _maliceVisit = value;    
            }
            get 
            {
                return _maliceVisit;                
            }
        }
        /// <summary>
        /// This is a public field as well as the backing store of MaliceVisit, so writing it
        /// directly has the same effect as the property. It starts at 0.
        /// </summary>
        public int _maliceVisit = 0;

        public string VisitTimeBy
        {
            get
            {
                // A removed (expired) entry always reports "00:00", whatever is stored in
                // _visitTimeBy.
                if (this.IsRemove)
                {
                    return "00:00";
                }
                //取出前三位作为判断条件正式用
                if (this._visitTimeBy.Length < 3)
                {
                    // Any stored value shorter than three characters is overwritten in the field
                    // itself, not only in the returned value. For example "5" becomes "00:00" for
                    // this and every later read, while "5:1" is kept.
                    this._visitTimeBy = "00:00";
                }
                return this._visitTimeBy;
            }
            set
            {
                this._visitTimeBy = value;
            }
        }

        /// <summary>
        /// 只能(AddVisitTime 调用)
        /// </summary>
        private string _visitTimeBy = "00:00";

       /// <summary>
       /// 责任对话客服 *只能(AddVisitTime 调用)
       /// </summary>
        public string VisitKeFu = "";

        /// <summary>
        /// 总访问时长 用类型 *只能(AddVisitTime 调用)
        /// </summary>
        public int TotalVisitTimeSpan = 0;

        /// <summary>
        /// 访客绘画结束时间
        /// </summary>
        public DateTime VisitEndTime { set; get; }

        /// <summary>
        /// 智能机器人语句识别模式 匹配特殊语言
        /// </summary>
        public ModRobotHuaShuItem RobotHuaShuItemInfo=new ModRobotHuaShuItem();
        /// <summary>
        /// 智能机器人 滑梭模式 索引 集合
        /// </summary>
        public ModSwtHuaShuDao HuaShuDaoItemInfo=new ModSwtHuaShuDao();

        /// <summary>
        /// 用户已经发送给客服的总信息
        /// </summary>
        public int VisitMsgTotalCount
        {
            set
            {
                _visitMsgTotalCount = value;
            }
            get
            {
                // Any value below 1 counts as not yet set.
                if (_visitMsgTotalCount < 1)
                {
                    // Caches the current row count in the field. With 4 rows the getter returns 4
                    // and stores 4. If the table later grows to 6 rows, it still returns 4 until a
                    // setter writes a new value.
                    _visitMsgTotalCount = this.VisitorMsgList.Rows.Count;
                }
                return _visitMsgTotalCount;
            }
        }
        private int _visitMsgTotalCount = 0;
        /// <summary>
        /// 用户因为客服缺席通知  超时发送信息次数*只能(AddAbSetVisitorTimes 调用)
        /// </summary>

        public int AbSetVisitorTimes = 0;

        /// <summary>
        /// 访客发送聊天信息的详细 *只能(AddVisitMsgTotalCount 调用)
        /// </summary>
        public DataTable VisitorMsgList = new DataTable { Columns = { "ResponseTime" } };

        /// <summary>
        /// 是否是过期过期连线池访客即客服过期自动脱线接待访客
        /// </summary>
        public bool IsRemove { set; get; }

        /// <summary>
        /// 客服迁移类型
        /// </summary>
        public bool IsChangeOperator = false;

        /// <summary>
        /// 论坛推广到的之前的来源站点ID
        /// </summary>
        public string BBPBeforeSwtId = "";

        /// <summary>
        /// 论坛推广到的之前的来源站点Url
        /// </summary>
        public string BBPBeforeSwtUrl = "";

        /// <summary>
        /// 论坛推广到的之前的来源站点来路国家地区
        /// </summary>
        public string BBPBeforeActiveAddrRegion = "";

        private bool _isSwtAppraiseCustomer;

        /// <summary>
        /// 判断访客是否属于邀请评价访客对象集合
        /// </summary>
        public bool IsSwtAppraiseInvitationCustomer
        {
            get
            {
                return _isSwtAppraiseCustomer;
            }
            set
            {
                _isSwtAppraiseCustomer = value;
            }
        }

        /// <summary>
        /// 设置谈话属性
        /// </summary>
        public DateTime AskQALastTime = DateTime.Now;
    

        /// <summary>
        /// 语句查库使用科玩(因为客服的原因这部分语句不能使用WebThread线程发送数据.[加入连线池]它与_visitorMsgList 同步)
        /// </summary>
        public int HaveTalkCounts
        {
            get
            {
                // The count is shared with RobotHuaShuItemInfo and is replaced only when it is
                // exactly 0. A negative value is returned as it is. Assigning a new
                // RobotHuaShuItemInfo resets the counter to that object's value.
                if (this.RobotHuaShuItemInfo.Count == 0)
                {
                    this.RobotHuaShuItemInfo.Count = this.VisitorMsgList.Rows.Count;
                }

                return this.RobotHuaShuItemInfo.Count;
            }
        }

        /// <summary>
        /// 是否需要发送模板通知
        /// 结合配置表网站配置信息来确定
        /// </summary>
        public string NeedSendTemplateNoticeInfoId = "";

        /// <summary>
        /// 空白键盘索引
        /// </summary>
        public int KeiPanKongBaiIndex = -1;

        /// <summary>
        /// 第三方渠道推广信息
        /// </summary>
        public ModBaiDuTuiGuangInfo TGInfo { set { _TGInfo = value; } get { return _TGInfo; } }
        /// <summary>
        /// Starts as an empty instance, so callers can read TGInfo.BuyKey without a null check
        /// unless TGInfo is later set to null.
        /// </summary>
        private ModBaiDuTuiGuangInfo _TGInfo = new ModBaiDuTuiGuangInfo();

        /// <summary>
        /// 游湖路由信息 (使用新的游壶路由检测需要 URL)
        /// </summary>
        public ModSwtTravelRouteInfo TextRoutInfo { set { _textrouteinfo = value; }
            get { return _textrouteinfo; } }
        /// <summary>
        /// Like _TGInfo, this starts as an empty instance rather than null.
        /// </summary>
        private ModSwtTravelRouteInfo _textrouteinfo = new ModSwtTravelRouteInfo();

        public string CurrentKeFu = "";

        /// <summary>
        /// 811需求 查看当前访客行为DIV显示
        /// </summary>
        public bool IsNew811XingWeiDiv = false;

        /// <summary>
        /// 新811行为显示需求: 默认为False 需要从 数据库轮询 获取 然后同步 (SwtDomain:PoolSync调用)
        /// </summary>
        public bool IsNew811ShowZoneDiv = true;

        /// <summary>
        /// 访客页面跳转需求: "" 不选 或 No...友好提示; Yes...直接跳转
        /// </summary>
        public string SwtVisitDoUrl = "";

        /// <summary>
        /// 访客 输入中  信息  --服务器无需内容
        /// </summary>
        public string InputingInfo = "访客正在输入中";

        public ModSwtPromotionManageItem NewPromotionItem { set; get; }

        /// <summary>
        /// Only NewPromotionItem is set here. Every other member gets its value from its
        /// initializer, and those run before this body.
        /// </summary>
        public ModChatItem() {
            NewPromotionItem = new ModSwtPromotionManageItem();
        }

        /// <summary>
        /// 返回文件上传类型
        /// </summary>
        public string GetFileUploadType()
        {
            return this.GetFileUploadType();
        }
    }
}
