using System;
using System.Collections.Generic;
using System.Data;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.JsonEntity.DouYin;
using Newtonsoft.Json;
using EllaTec.Codes.JsonEntity.Tecent;
using EllaTec.Codes.JsonEntity.Tecent.OpenPlatform;
using System.Threading;
using EllaTec.Codes.DingZhi.ZENNETEC;
using Newtonsoft.Json.Linq;


namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 录入数据
    /// </summary>
    public partial class ModSwtPoolSyncItem
    {
        #region 平台登录时

        /// <summary>
        /// 平台登录时，已经执行过了初始化会话列表等操作
        /// </summary>
        public bool M_IsLoginInitChat = false;

        /// <summary>
        /// 正在初始化会话列表中，
        /// 一旦初始化完成了，那么就要把这个变量在恢复为FALSE
        /// </summary>
        public bool M_IsFirstInitChatListIng = false;
        #endregion

        #region 存储对象的变量区
        /// <summary>
        /// 千牛登录会话状态
        /// </summary>
        private int m_QianNiuLoginState = 0;

        /// <summary>
        /// Starts as DateTime.MinValue until first assigned. Comparing the current time against it
        /// before then always yields an elapsed span of about two thousand years.
        /// </summary>
        private DateTime m_LastCheckTime;

        /// <summary>
        /// Starts as DateTime.MinValue. Code that compares against it must allow for that value
        /// before the first update.
        /// </summary>
        private DateTime m_LastUpdateTime;

        /// <summary>
        /// Starts as DateTime.MinValue, so the first interval check against it always finds a
        /// refresh due.
        /// </summary>
        private DateTime m_LastRefreshTime;

        /// <summary>
        /// Null until a thread is created. Check it for null before calling Join, Abort or IsAlive
        /// on it.
        /// </summary>
        private Thread m_WorkThread;

        /// <summary>
        /// Null until started, like the work thread.
        /// </summary>
        private Thread m_MonitorThread;

        /// <summary>
        /// Starts false. It is a plain bool, not volatile, so a loop on another thread that reads
        /// it gets no guarantee of seeing a change promptly without a lock or memory barrier.
        /// </summary>
        private bool m_IsRunning;

        /// <summary>
        /// Starts at 0, so 0 is the state seen before any run begins.
        /// </summary>
        private int m_RunState;

        /// <summary>
        /// Readonly, so this reference can be set only by an initializer or a constructor of this
        /// class. It has no initializer here, so it stays null unless a constructor assigns it, and
        /// it can never be swapped for a new DataSet later.
        /// </summary>
        private readonly DataSet m_DataSet;

        /// <summary>
        /// Readonly like the DataSet above. Its rows can still change, but the field can never
        /// point to a different table after construction.
        /// </summary>
        private readonly DataTable m_DataTable;

        /// <summary>
        /// A 64-bit counter starting at 0. On a 32-bit process a plain ++ on a long is not atomic,
        /// so updates from several threads need Interlocked.
        /// </summary>
        private long m_SendCount;

        /// <summary>
        /// Same rules as the send counter: it starts at 0 and needs Interlocked when shared across
        /// threads.
        /// </summary>
        private long m_ReceiveCount;

        /// <summary>
        /// Same rules as the send counter: it starts at 0 and needs Interlocked when shared across
        /// threads.
        /// </summary>
        private long m_ErrorCount;

        /// <summary>
        /// Starts as DateTime.MinValue, so a throttle based on it lets the first request through at
        /// once.
        /// </summary>
        private DateTime m_LastRequestTime;

        /// <summary>
        /// Has no initializer, so it starts as null and must be created before any delayed request
        /// is queued through it.
        /// </summary>
        private ZENNETECDelayRequestQueue m_DelayRequestQueue;

        #endregion


        /// <summary>
        /// Created with the object, so it is non-null unless reassigned through this public field.
        /// </summary>
        public ModActionInfo ActionInfo = new ModActionInfo();
        /// <summary>
        /// A bool field with no initializer, so it starts as false until something sets it.
        /// </summary>
        public bool HistoryPwdError;

        #region 变量区

        /// <summary>
        /// 登录类型-用户名登录/自动登录/员工号登录
        /// </summary>
        private EnumLoginType m_LoginType;

        /// <summary>
        /// 座席平台的名字
        /// </summary>
        private string m_SwtName;

        /// <summary>
        /// 最近一次使用密码登录使用的用户名
        /// </summary>
        private string m_LastPwdLoginUserName;

        /// <summary>
        /// 选择的渠道平台大类，
        /// 如果渠道平台大类没有变化，那么就使用系统默认的，如果发生变化，那么重启的时候就使用此大类
        /// 对于敦煌的情况来说，只有京东和淘宝两种情况，那么这两个情况的值分别为：
        ///   0 淘宝千牛
        ///   3 京东延保旗舰
        /// </summary>
        private string m_SelectedChannelKind;

        /// <summary>
        /// 座席的工号
        /// </summary>
        private string m_OperatorNo;

        /// <summary>
        /// 员工的姓名
        /// </summary>
        private string m_EmployeeName;

        /// <summary>
        /// 强制不用百度浏览器标记
        /// </summary>
        private string m_ForceNoBaiduBrowser;

        /// <summary>
        /// 座席的职员ID
        /// </summary>
        private string m_OperatorId;

        /// <summary>
        /// 是否为微信虚拟客户端录入
        /// </summary>
        private bool m_IsWeChatVirtualClient;

        /// <summary>
        /// 客户端的类型
        /// </summary>
        private string m_ClientType;

        /// <summary>
        /// 最后一次查询输密码提示框的时间
        /// </summary>
        private DateTime m_LastPwdPromptQueryTime;

        /// <summary>
        /// 支持滑块验证码登录的时间
        /// </summary>
        private DateTime m_SliderCaptchaLoginTime;


        #endregion

        #region 变量区

        /// <summary>
        /// 路由地址
        /// </summary>
        private string m_RouteAddress;


        /// <summary>
        /// 当前工作路径
        /// </summary>
        private string m_WorkPath;


        /// <summary>
        /// 座席的注册状态
        /// </summary>
        private int m_RegisterState;

        /// <summary>
        /// 千牛读取出来的用户ID
        /// </summary>
        private string m_QianNiuUserId;

        /// <summary>
        /// 网站Session的ID信息
        /// </summary>
        private string m_SessionId;

        /// <summary>
        /// 微信信息
        /// </summary>
        private bool m_WeChatInfo;


        /// <summary>
        /// 设置工作目录被修改
        /// </summary>
        private bool m_IsWorkPathChanged;

        /// <summary>
        /// 远程重启的时候，使用的工作目录
        /// </summary>
        private string m_RemoteRestartWorkPath;

        /// <summary>
        /// 这一次从磁盘里初始化啦这个变量的数值，以便在启动的时候使用
        /// </summary>
        private bool m_IsInitFromDisk;

        /// <summary>
        /// 强制使用谷歌浏览器登录
        /// </summary>
        private bool m_ForceChromeLogin;



        /// <summary>
        /// 使用会话监控来收取消息，那么就使用延时来发送和接受消息，这样避免消息遗漏
        /// </summary>
        private int m_ChatMonitorDelay;

        /// <summary>
        /// 是执行过百度浏览器的安装检测，如果执行过，那么第二次的时候就做接受消息的操作了.
        /// </summary>
        private bool m_IsBaiduBrowserChecked;

        /// <summary>
        /// 网络地址(在DispachServer上的地址)
        /// </summary>
        private List<string> m_NetAddressList;


        /// <summary>
        /// 硬件加密信息 
        /// </summary>
        private string m_HardwareKey;

        /// <summary>
        /// 最近一次登录产生的时间
        /// </summary>
        private DateTime m_LastLoginTime;

        /// <summary>
        /// 最后一次收取消息的时间-当会话监控收取消息的时候、都需要更新此时间
        /// </summary>
        private DateTime m_LastReceiveMessageTime;


        /// <summary>
        /// 重新登录的次数
        /// </summary>
        private int m_ReLoginCount;

        /// <summary>
        /// 浏览器提示我需要重新登录
        /// </summary>
        private bool m_BrowserNeedReLogin;


        /// <summary>
        /// 最近一次正常访问的时间
        /// </summary>
        private DateTime m_LastNormalAccessTime;

        #endregion

        #region 服务器下发的信息对象

        /// <summary>
        /// 登录结果信息
        /// </summary>
        public ModSwtPoolLoginResult SwtLoginResult = new ModSwtPoolLoginResult();


        /// <summary>
        /// 站点验证状态-当从服务器上重新下载的时候要重新初始化啦这个数值
        /// </summary>
        public ModSwtSiteAuthInfo SwtAuthInfo = new ModSwtSiteAuthInfo();


        /// <summary>
        /// 平台坐席状态列表
        /// </summary>
        public ModSwtOperatorStatesList SwtOperatorList = new ModSwtOperatorStatesList();

        /// <summary>
        /// 网络IP地址列表
        /// </summary>
        public ModSwtIPList SwtIPList = new ModSwtIPList();

        /// <summary>
        /// 会话类型
        /// </summary>
        public ModSwtChatKindList ChatKindList = new ModSwtChatKindList();

        /// <summary>
        /// 关键词
        /// </summary>
        public ModSwtKeyWordLevelList KeyWordLevelList = new ModSwtKeyWordLevelList();


        /// <summary>
        /// 功能权限
        /// </summary>
        public ModSwtFunctionAuthList SwtFunctionAuthList = new ModSwtFunctionAuthList();

        /// <summary>
        /// 功能使用时使用到的数据
        /// </summary>
        public ModFunctionDataList SwtFunctionDataList = new ModFunctionDataList();


        #endregion

        #region 工具

        /// <summary>
        /// 常用邀评用语
        /// </summary>
        public List<string> ChangYongInviteMessage = new List<string>();

        /// <summary>
        /// 常用网址
        /// </summary>
        public List<ModSwtCannUrlItem> SwtCannUrlItemList = new List<ModSwtCannUrlItem>();


        /// <summary>
        /// 常用文件
        /// </summary>
        public ModSwtChangYongFileList SwtChangYongFileList = new ModSwtChangYongFileList();


        #endregion




        #region 对象化的数据集合

        /// <summary>
        /// 全局站点验证信息
        /// </summary>
        public ModSwtCrossSiteList SwtCrossSiteList = new ModSwtCrossSiteList();


        /// <summary>
        /// 座席平台设置信息
        /// </summary>
        public ModSwtSetting SwtSettingInfo = new ModSwtSetting();


        /// <summary>
        /// 机器人服务端数据
        /// </summary>
        public ModRobotZhiShiKuList RobotZhiShiKuList = new ModRobotZhiShiKuList();

        /// <summary>
        /// 接受文件状态列表
        /// </summary>
        public ModSwtDownloadingFileList DownloadingFileList = new ModSwtDownloadingFileList();


        /// <summary>
        /// 部门信息列表
        /// </summary>
        public ModSwtDeptmentList SwtDeptmentList = new ModSwtDeptmentList();

        /// <summary>
        /// 平台地址修正列表
        /// </summary>
        public PoolListBase<ModAddressXiuZhengItem> XiuZhengAddressList = new PoolListBase<ModAddressXiuZhengItem>();


        /// <summary>
        /// 座席标签对象管理信息
        /// </summary>
        public JObject TagInfo = new JObject();

        /// <summary>
        /// 授权信息
        /// </summary>
        public string AuthorityInfo = "";


        #endregion

        #region 抖音通知信息的用法

        /// <summary>
        /// 调整为集合的方式来进行而存储数据，
        /// 以便在后期的情况下，提高相应的效率，音信表现出相应的情况。
        /// </summary>
        internal ModServiceCenterNoticeInfoList ServiceCenterNoticeInfoList = new ModServiceCenterNoticeInfoList();

        /// <summary>
        /// 记录的信息被读取的情况
        /// 如果存储的信息为已读取啦一次，那么就直接拿去出来，而不读取啦
        /// </summary>
        private Dictionary<string, string> IDAndJsonDict = new Dictionary<string, string>();

        #endregion

        #region 机器人相关设置信息
        /// <summary>
        /// 机器人设置
        /// </summary>
        private ModSwtRobotSettingsInfo RobotSettingsInfo = new ModSwtRobotSettingsInfo();
        #endregion

        #region 抖音账号授权信息
        
        /// <summary>
        /// 抖音账号授自信息
        /// </summary>
        private DouYinAuth DouyinAccessToken = new DouYinAuth();
        #endregion

        #region 存储抖店卡片数据信息
        /// <summary>
        /// 存储抖店卡片数据信息
        /// </summary>
        private ModDouyinMiniCardList DouyinMiniCardList = new ModDouyinMiniCardList();

        /// <summary>
        /// 存储抖店的保障卡片数据信息
        /// </summary>
        private ModDouyinKfundCardList DouyinKfundCardList = new ModDouyinKfundCardList();

        /// <summary>
        /// 存储抖店的快捷回复卡片数据信息 
        /// </summary>
        private ModDouyinQCardList DouyinQCardList = new ModDouyinQCardList();

        /// <summary>
        /// 存储抖店的快捷回复文本数据
        /// </summary>
        private ModDouyinQuickReplyList DouyinQuickReplyList = new ModDouyinQuickReplyList();
        #endregion

        #region 存储快手的卡片数据

        /// <summary>
        /// 存储快手完美的数据对象
        /// </summary>
        private ModKwaiKfCardList KwaiKfCardList = new ModKwaiKfCardList();

        #endregion

        #region 存储聚水的数据

        /// <summary>
        /// 客服卡片的数据
        /// </summary>
        private ModJuKfCardList JuKfCardList = new ModJuKfCardList();

        /// <summary>
        /// 快捷卡片的数据
        /// </summary>
        private ModJuQCardList JuQCardList = new ModJuQCardList();

        #endregion
        #region 存储小红书的卡片数据
        /// <summary>
        /// 存储小红书客服卡片数据信息
        /// </summary>
        internal ModXiaoHSCardList XiaoHSCardList = new ModXiaoHSCardList();

        /// <summary>
        /// 存储有kos号的小红书客服卡片数据信息
        /// </summary>
        internal ModXiaoHSCardByKosList XiaoHSCardByKosList = new ModXiaoHSCardByKosList();

        /// <summary>
        /// 存储钉钉的小红书客服卡片数据信息
        /// </summary>
        internal ModXiaoHSLiuZiList XiaoHSLiuZiList = new ModXiaoHSLiuZiList();

        /// <summary>
        /// 存储有kos号的钉钉的小红书客服卡片数据信息
        /// </summary>
        internal ModXiaoHSLiuZiByKosList XiaoHSLiuZiByKosList = new ModXiaoHSLiuZiByKosList();

        /// <summary>
        /// 存储落地的小红书客服卡片数据信息
        /// </summary>
        internal ModXiaoHSLuoDiList XiaoHSLuoDiList = new ModXiaoHSLuoDiList();

        /// <summary>
        /// 存储进一步的小红书客服卡片数据信息
        /// </summary>
        internal ModXiaoHSJykList XiaoHSJykList = new ModXiaoHSJykList();

        /// <summary>
        /// 存储有kos号的进一步的小红书客服卡片数据信息
        /// </summary>
        internal ModXiaoHSJykByKosList XiaoHSJykByKosList = new ModXiaoHSJykByKosList();
        #endregion




        #region 服务中心信息

        /// <summary>
        /// Public and created empty, so it is never null unless reassigned. Outside code can add to
        /// or clear it directly without going through the breaker below.
        /// </summary>
        public List<ModServiceCenterNoticeLog> serviceCenterNoticeLogs = new List<ModServiceCenterNoticeLog>();

        /// <summary>
        /// 防止并发时操纵数据队列出现异常
        /// </summary>
        // The breaker has only its (limit seconds, allowed errors) constructor; nothing pushes into this one yet, so the
        // values (one minute, five errors) change no behaviour.
        private ModSwtPoolSyncItemBreaker ModSwtPoolSyncItemBreaker = new ModSwtPoolSyncItemBreaker(60, 5);

        /// <summary>
        /// Starts as DateTime.MinValue (0001-01-01). Any "time since last service-center visit"
        /// computed from it before it is first set will be very large, so an age check against it
        /// passes on first use.
        /// </summary>
        private DateTime m_ServiceCenterTime;

        #endregion

        #region 登录access_token值
        /// <summary>
        /// 登录access_token值
        /// </summary>
        private List<Token> LoginAccessToken = new List<Token>();
        #endregion

        /// <summary>
        /// 是否显示录入值
        /// </summary>
        private bool IsShowMainWindow = false;

        /// <summary>
        /// 当次正常访问浏览后，第一次响应查询的时间
        /// </summary>
        private DateTime dateTimeOnce = new DateTime();
    }
}
