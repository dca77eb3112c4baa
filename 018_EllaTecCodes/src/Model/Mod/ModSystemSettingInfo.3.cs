using System;
using System.Collections.Generic;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using Newtonsoft.Json;


namespace EllaTec.Codes.Model.Mod
{   
    /// <summary>
    /// 系统设置
    /// </summary>
    public partial class ModSystemSettingInfo
    {       
        /// <summary>
        /// Sets every default. Properties not assigned here, such as
        /// SystemParaSetting_Quick_ShowTree, start at their type default, which is false.
        /// </summary>
        public ModSystemSettingInfo()
        {
            GlobalParaSetting_FontSize = 0;
            GlobalParaSetting_PageType = 1;
            GlobalParaSetting_PageColorTheme = "2";
            GlobalParaSetting_PageColorThemeCustom = "";
            GlobalParaSetting_PageColorThemeCustomOpen = 0;
            GlobalParaSetting_PageLocationType = 2;
            GlobalParaSetting_CustomEllaTecDataPath = "";
            GlobalParaSetting_OldVersion = "";
            // Default hot keys as JSON. Mvalue is the character code of Mkey (A=65, D=68, S=83).
            // Keep this in step with the same literal in the get and set methods below.
            GlobalParaSetting_HotKeys = "[{ \"Key\": \"ScreenshotHotkey\", \"Alt\": true, \"Ctrl\": true, \"Mkey\": \"A\", \"Mvalue\": 65 },{ \"Key\": \"OpenClientHotkey\", \"Alt\": false, \"Ctrl\": true, \"Mkey\": \"D\", \"Mvalue\": 68 },{ \"Key\": \"LockClientHotkey\", \"Alt\": true, \"Ctrl\": true, \"Mkey\": \"S\", \"Mvalue\": 83 }]";
            GlobalParaSetting_DpiAwareness = 0;
            // The integer 1 becomes the double 1.0, which per the property comment means 100%
            // scaling.
            GlobalParaSetting_FormScaling = 1;
            // The integer 1 becomes 1.0, meaning 100% CEF zoom.
            GlobalParaSetting_CefZoomLevel = 1;

            SessionFilter_AppType = Consts.AllAppTypeOptionString;
            SessionFilter_SiteID = "";
            SessionFilter_IPs = "";
            SessionFilter_IgnoreNoWord = false;
            SessionFilter_IgnoreNoWordType = "";
            SessionFilter_IgnoreNoWordDelayTime = "";          
            SessionFilter_OnlyShowMyChat = false;
            SessionFilter_OnlyShowMyChatType = "";
            SessionFilter_OnlyShowLeavePhoneChat = false;
            SessionFilter_IgnoreWechatTtpe = "";
            SessionFilter_IgnoreDouyinTtpe = "";
            SessionFilter_IgnoreKuaishouTtpe = "";
            SessionFilter_ignoreJuliangTtpe = "";
            SessionFilter_IgnoreXiaoHSTtpe = "";            
            SessionFilter_ShowVisitingOnly = true;      
            SessionFilter_VisitMinTime = 0;
            SessionFilter_VisitMaxTime = 0;
            SessionFilter_VisitingTime = 0;
            SessionFilter_TerminatedTime = 1200;
            SessionFilter_MaxCumulativeVisiteCount = 0;
            SessionFilter_RobotingMaxCount = 0;
            // The three list caps all start at 100. The robot cap starts at 0, like the other
            // zero-valued filters above.
            SessionFilter_WaitingMaxCount = 100;
            SessionFilter_VisitingMaxCount = 100;
            SessionFilter_TerminatedMaxCount = 100;
            SessionFilter_AdvancedFilter = "";

            SystemParaSetting_Reminder_Color = 0;
            SystemParaSetting_HeadReminder = 0;
            SystemParaSetting_leavemsg_issound = true;
            SystemParaSetting_leavemsg_sound = "";          
            SystemParaSetting_IsShowChatDetail = true;
            SystemParaSetting_Quick_DefaultOpen = true;
            SystemParaSetting_Fast_Accept = true;
            SystemParaSetting_Fast_AcceptRobot = true;
            SystemParaSetting_Auto_Chat_ShowTip = true;
            SystemParaSetting_Auto_Cann_ShowTip = false;
            SystemParaSetting_Auto_TalkInfo_ShowTip = true;
            SystemParaSetting_Auto_Del_EndedChat = 30;
            SystemParaSetting_Transfer_Timeout = 30;
            SystemParaSetting_Double_Click_Action = 0;            
            SystemParaSetting_Blinkkind = 0;
            SystemParaSetting_Mousecapture_m = 6;
            SystemParaSetting_Mousecapture_k = 83;
            SystemParaSetting_Mousefchat_m = 0;
            SystemParaSetting_Mousefchat_k = 0;
            SystemParaSetting_ConnectionTimeout = 60;
            SystemParaSetting_UseProxy = false;
            SystemParaSetting_cProxyAddress = "";
            // Default port 80 lies inside the documented range of 0 to 65535.
            SystemParaSetting_cProxyPort = 80;
            SystemParaSetting_cProxyUsername = "";
            SystemParaSetting_cProxyPassword = "";
            SystemParaSetting_cProxyDomain = "";
            SystemParaSetting_autodownhistory = false;
            SystemParaSetting_autoDownloadUpdatePack = true;
            SystemParaSetting_historyRecordUserSearchRecord = false;
            SystemParaSetting_ContainerRight = false;
            SystemParaSetting_scroll_all = true;
            SystemParaSetting_see_inputting = true;
            SystemParaSetting_CheckLeave = false;
            SystemParaSetting_LeaveTime = 2;
            SystemParaSetting_CheckGoPubPool = false;
            SystemParaSetting_GoPubPoolTime = 1;
            SystemParaSetting_hideautomsg = false;
            SystemParaSetting_leavemsg_remind = true;
            SystemParaSetting_ChattingOrderKind = 0;
            SystemParaSetting_ListColorStyle = 0;
            SystemParaSetting_NewCHat_InTo_TuoGuan = false;
            SystemParaSetting_Newchat_Open_Into_TuoguanSwitch = false;
            SystemParaSetting_tuoguanrobot_knowledgequestionswitch = false;            
            SystemParaSetting_IntelligentReminderBulbVisible = true;            
            SystemParaSetting_IsTopMost = false;
            SystemParaSetting_IsShowNewYearWarn = true;
            // Stored as a JSON string of a default-constructed GuestsWaitTimeoutAutoReplySetting.
            // Memory_GuestsWaitTimeoutAutoReply is not filled here and stays null until other code
            // sets it.
            SystemParaSetting_GuestsWaitTimeoutAutoReply = JsonConvert.SerializeObject(new GuestsWaitTimeoutAutoReplySetting());
            SystemParaSetting_Track_FirstResponseTime = true;
            SystemParaSetting_History_Personal_Usage_Settings = "";
            // Starts empty so the quick-access getter returns "[]" before anything has been
            // loaded.
            _quickAccessButtonIds = new List<int>();
            SystemParaSetting_ShowCompleteFirstVisitTrack = false;
            //忽略无字
            IgnoreNoWordDelayTimeMap = new Dictionary<int, int>();

            
            ChatInputSetting_Font = "";//chatinput_font
            ChatInputSetting_SendMsg_ShortcutKeys = "";//chatinput_keymsgtype
                        
            Others_ChatWaitTimeType = 0;//ChatWaitTimetype
            Others_AutoSync_SwtHistory_Times = 30;//TimeTongbuSwthis
            Others_Default_QuickReplay_ShowDetailInfo = true;//delyinfochk
            // The same constant is used as the default for several unrelated string fields below
            // (129 to 131). Changing the constant changes all of them.
            Others_Default_QuickReplayInfo = Consts.AllAppTypeOptionString;//infoquery
            Others_Default_QuickReplay_SiteID = "";//infoSite
            Others_Default_QuickReplay_SHowType = "";//infoshowtype            
            Others_Chat_VisitorInfo_IsOpend = false;//LinkInfoUpIsOpend
            Others_QuickReplay_Position_IsRight = true;//delyinfoUsers
            Others_KeFuMsg_Position_IsRight = true;//layMsgIsRight
            Others_RobotZhiShiKu_AutoTixing = false;//chatquestion_tixing
            Others_LocalSendMsgLocalFileName = "";//chatmessage_localfile_filename
            Others_KindEditorFontStyle = Consts.AllAppTypeOptionString;//chatinput_property
            Others_IsSucceedeOpenFunction = Consts.AllAppTypeOptionString;//formIsLoad1
            Others_FunctionData = Consts.AllAppTypeOptionString;//formfunctionjson
            Others_Friend_Rules = 1;//friendrules
            Others_Refresh_Quick_Reply = 0;//flushquick
            Others_IsDoubleCickSendQuick = 0;//isdoubleclicksendquick
            Others_TalkTreeWidth = 255;//langlist
            Others_QuickWidth = 250;//delyinfosize
            Others_TalkBodyHeight = 0;//atalkrightsize
            Others_TiXingWidth = 0;//tixingsize
            Others_TiXingHeight = 0;//tixingsizeh
            Others_IsShowHuaXiang = true;//whether_display_portrait
            Others_DefaultBrowser = "";
            Others_History_LastSyncInfo = "";
            Others_CloseFormType = -1;//显示窗体方式 0 最小化 1 隐藏窗体  -1 直接关闭
            Others_WarnVoice_Priority = -1;// 关联预留 历史来访 优先级 0 相同时间排最上优先 | 历史来访 1 相同时间 时间最新优先
            Others_IsFirstAddApptype14 = true;//是否第一次插入历史记录手机来访   如果没有访问过                脚本手机来访分组不更新                  应该更新
            Others_IsFirstAddApptype15 = true;//是否第一次插入历史记录来路链接来访 如果没有访问过                脚本来路链接分组不更新                  应该更新
            Others_IsFirstAddApptype16 = true;//是否第一次插入历史记录来路关键词来访 如果没有访问过            脚本来路关键词分组不更新                应该更新
            Others_IsFirstAddApptype17 = true;//是否第一次插入历史记录直接打开坐席端对话 如果没有访问过        脚本                                    不会更新
            Others_IsFirstAddApptype18 = true;//是否第一次插入历史记录QQ通路来访 如果没有访问过               脚本                                    不会更新
            Others_IsFirstAddApptype20 = true;//是否第一次插入历史记录网址链接来访的 如果没有访问过           脚本                                    不会更新
            Others_IsFirstAddApptype21 = true;//是否第一次插入历史记录系统插码生成新的关联关系又没有记录的  脚本                                    不会更新
            Others_IsShowChatListToolTip = 0;//是否显示会话框ToolTip信息 -1 隐藏未设置 0 全部可见 1 切换易语言脚本时隐藏 2 | 访客头像 访客昵称 1第1个访问地址 3 到访次数 4 停留最短 5停留最长 6停留时长 7IP地址 8 | 9 发起时间 10 访客名称搜索 11 IP属地 12 | 13 客服ID 14 操作员ID 15 关联 16备注 | 17 最近关键词
            Others_TxLocation = 1;//听讯座标 1 左 2 上 3 右 4 下
            Others_TxOrder = Consts.AllAppTypeOptionString;//听组排序序列 -1 未设置 0 随机 1 可见性 2 | 访客昵称 访客头像 1第1个访问地址 3 到访次数 4 停留最短 5停留最长 6停留时长 7IP地址 8 | 发起时间 9 入队时间 10 接入时间 11 关联关系 12 访客名称搜索 13 备注 14 IP属地 15 客服 16 接入 17 最近关键词 18 访客咨询内容搜索 协助者
            Others_TxVisitorMsg = true;//听讯访客音 true 打开 false 关闭            
            Others_TxSelectedClose = false;//听讯会话选中音 true 打开 false 关闭
            Others_TxAutoOpen = false;//听讯新会话自动打开 true 打开 false 关闭
            Others_SendFormType = 0;//登录成功后呼出客户端窗口 0 最大化 1 最小化 -1 关闭

        }
        /// <summary>
        /// Font size and page type have no documented value ranges. The defaults set in the
        /// constructor are 0 and 1.
        /// </summary>
        public int GlobalParaSetting_FontSize { get; set; }
        public int GlobalParaSetting_PageType { get; set; }
        /// <summary>
        /// 自动皮肤
        /// </summary>
        public string GlobalParaSetting_PageColorTheme { get; set; }
        /// <summary>
        /// 自动皮肤
        /// </summary>
        public string GlobalParaSetting_PageColorThemeCustom { get; set; }//globalparames_MyJson_pagecolor_handwork
        /// <summary>
        /// 是否开启自定义皮肤 0 关闭 global == globalparames_MyJson_pagecolor_isuse  1 开启 global == globalparames_MyJson_pagecolor_handwork
        /// </summary>
        public int GlobalParaSetting_PageColorThemeCustomOpen { get; set; }
        /// <summary>
        /// 打开新页面的方式 1 当前页页面打开 0 弹出窗体打开
        /// </summary>
        public int GlobalParaSetting_PageLocationType { get; set; }
        public string GlobalParaSetting_CustomEllaTecDataPath { get; set; }
        /// <summary>
        /// 旧版本号
        /// </summary>
        public string GlobalParaSetting_OldVersion { get; set; }
        /// <summary>
        /// 热键设置 单个暂时无用 ，多个存到这里，json
        /// </summary>
        public string GlobalParaSetting_HotKeys { get; set; }
        /// <summary>
        /// DPI感知-显示大小 0 未设置 | 1 自定义特性覆盖 | 2 | 3 系统默认 | 4 | 0x00000002 窗体直接最大100% 0x00002000 根据窗体 0x00004000 缩小窗体
        /// </summary>
        public int GlobalParaSetting_DpiAwareness { get; set; }//Others_FormScaling_Mode
        /// <summary>
        /// 自定义窗体缩放比例 1.0 为 100%
        /// </summary>
        public double GlobalParaSetting_FormScaling { get; set; }//Others_FormScaling_Value
        /// <summary>
        /// CEF缩放比例 1.0 为100 当 Cef.GetDeviceScaleFactor() <=1 似乎无效果 大于1 才有效果
        /// </summary>
        public double GlobalParaSetting_CefZoomLevel { get; set; }//Others_Cef_ZoomLevel
        /// <summary>
        /// 应用来源 frm129
        /// </summary> 
        public string SessionFilter_AppType { get; set; }
        /// <summary>
        /// 站点ID frm1896 
        /// </summary> 
        public string SessionFilter_SiteID { get; set; }
        /// <summary>
        /// IP地址 frm1009
        /// </summary> 
        public string SessionFilter_IPs { get; set; }
        /// <summary>
        /// 忽略无字
        /// </summary> 
        public bool SessionFilter_IgnoreNoWord { get; set; }
        /// <summary>
        /// 忽略无字类型 frm1508
        /// </summary> 
        public string SessionFilter_IgnoreNoWordType { get; set; }
        /// <summary>
        /// 忽略无字延时时间
        /// </summary> 
        public string SessionFilter_IgnoreNoWordDelayTime { get; set; }
        /// <summary>
        /// 只显示我的聊天
        /// </summary> 
        public bool SessionFilter_OnlyShowMyChat { get; set; }
        /// <summary>
        /// 只显示我的聊天类型
        /// </summary> 
        public string SessionFilter_OnlyShowMyChatType { get; set; }
        /// <summary>
        /// 只显示离线留言
        /// </summary> 
        public bool SessionFilter_OnlyShowLeavePhoneChat { get; set; }
        /// <summary>
        /// 忽略微来时间类型（分钟）
        /// </summary> 
        public string SessionFilter_IgnoreWechatTtpe { get; set; }
        /// <summary>
        /// 忽略抖音时间类型（分钟）
        /// </summary> 
        public string SessionFilter_IgnoreDouyinTtpe { get; set; }
        /// <summary>
        /// 忽略快手时间类型（分钟）
        /// </summary> 
        public string SessionFilter_IgnoreKuaishouTtpe { get; set; }
        /// <summary>
        /// 忽略巨量时间类型（小时）
        /// </summary> 
        public string SessionFilter_ignoreJuliangTtpe { get; set; }
        /// <summary>
        /// 忽略小红书
        /// </summary> 
        public string SessionFilter_IgnoreXiaoHSTtpe { get; set; }
        /// <summary>
        /// 只显示接待中
        /// </summary>
        public bool SessionFilter_ShowVisitingOnly { get; set; }
        /// <summary>
        /// 访问时间最小值
        /// </summary> 
        public int SessionFilter_VisitMinTime { get; set; }//frm1512
        /// <summary>
        /// 访问时间最大值
        /// </summary> 
        public int SessionFilter_VisitMaxTime { get; set; }//frm1384        
        /// <summary>
        /// 停留时间
        /// </summary> 
        public int SessionFilter_VisitingTime { get; set; }//frm2296
        /// <summary>
        /// 即将掉线的时间
        /// </summary> 
        public int SessionFilter_TerminatedTime { get; set; }//frm870
        /// <summary>
        /// 接入前最大的对话数
        /// </summary> 
        public int SessionFilter_MaxCumulativeVisiteCount { get; set; }//frm1904
        /// <summary>
        /// 机器人接待中最大数量
        /// </summary> 
        public int SessionFilter_RobotingMaxCount { get; set; }//frm_Robotingmx
        /// <summary>
        /// 等待接待最大数量
        /// </summary> 
        public int SessionFilter_WaitingMaxCount { get; set; }//frm2035
        /// <summary>
        /// 接待中最大数量
        /// </summary> 
        public int SessionFilter_VisitingMaxCount { get; set; }//frm442
        /// <summary>
        /// 即将掉线最大数量
        /// </summary> 
        public int SessionFilter_TerminatedMaxCount { get; set; }//frm2291        
        /// <summary>
        /// 高级筛选条件
        /// </summary> 
        public string SessionFilter_AdvancedFilter { get; set; }//frm1330

        /// <summary>
        /// 提醒颜色 -1 未设置 0 默认
        /// </summary> 
        public int SystemParaSetting_Reminder_Color { get; set; }//xianxhao
        /// <summary>
        /// 头部提醒 -1未设置 0 关闭 1 提醒
        /// </summary> 
        public int SystemParaSetting_HeadReminder { get; set; }//remindchk
        /// <summary>
        /// 留言提示音是否开启
        /// </summary> 
        public bool SystemParaSetting_leavemsg_issound { get; set; }
        /// <summary>
        /// 留言提示音类型
        /// </summary> 
        public string SystemParaSetting_leavemsg_sound { get; set; }//leavemsg_sound 帮助提示音
        /// <summary>
        /// 打开新会话时自动显示详细信息
        /// </summary> 
        public bool SystemParaSetting_IsShowChatDetail { get; set; }
        /// <summary>
        /// 快速回复默认打开
        /// </summary> 
        public bool SystemParaSetting_Quick_DefaultOpen { get; set; }
        /// <summary>
        /// 快速回复上方显示关联树
        /// </summary> 
        public bool SystemParaSetting_Quick_ShowTree { get; set; }
        /// <summary>
        /// 快速接受访客
        /// </summary> 
        public bool SystemParaSetting_Fast_Accept { get; set; }
        /// <summary>
        /// 直接进入机器人对话
        /// </summary> 
        public bool SystemParaSetting_Fast_AcceptRobot { get; set; }//fastEntering
        /// <summary>
        /// 坐席直接回复新会话时，弹出是否进入该会话的提示
        /// </summary> 
        public bool SystemParaSetting_Auto_Chat_ShowTip { get; set; }//newchaProm
        /// <summary>
        /// 消除断线弹出窗口设置
        /// </summary> 
        public bool SystemParaSetting_Auto_Cann_ShowTip { get; set; }//cancel_reconnect
        /// <summary>
        /// 访客断开对话后，弹出是否删除该会话的提示
        /// </summary> 
        public bool SystemParaSetting_Auto_TalkInfo_ShowTip { get; set; }
        /// <summary>
        /// 自动删除历史会话是否“开启”
        /// </summary> 
        public int SystemParaSetting_Auto_Del_EndedChat { get; set; }
        /// <summary>
        /// 转接留言超时时长
        /// </summary> 
        public int SystemParaSetting_Transfer_Timeout { get; set; }
        /// <summary>
        /// 双击时 0 都关闭 1 打开快速回复 2 打开听讯 
        /// </summary> 
        public int SystemParaSetting_Double_Click_Action { get; set; }//dbl_event
        /// <summary>
        /// 闪烁方式
        /// </summary> 
        public int SystemParaSetting_Blinkkind { get; set; }//BlinkType
        /// <summary>
        /// 鼠标悬浮led窗口处，延时 显示窗口
        /// </summary> 
        public int SystemParaSetting_Mousecapture_m { get; set; }//capture_m
        /// <summary>
        /// 鼠标悬浮led窗口处，显示窗口持续时间
        /// </summary> 
        public int SystemParaSetting_Mousecapture_k { get; set; }//capture_k
        /// <summary>
        ///  鼠标焦点置于chat面板时，延时 持续时间 强制刷新坐席意愿为登录状态
        /// </summary> 
        public int SystemParaSetting_Mousefchat_m { get; set; }//fchat_m
        /// <summary>
        ///  鼠标焦点置于chat面板时，显示持续时间 单位秒钟
        /// </summary> 
        public int SystemParaSetting_Mousefchat_k { get; set; }//fchat_k
        /// <summary>
        /// 请求响应超时设置（秒）frm1803 
        /// </summary> 
        public int SystemParaSetting_ConnectionTimeout { get; set; }
        /// <summary>
        /// 代理
        /// </summary> 
        public bool SystemParaSetting_UseProxy { get; set; }
        /// <summary>
        /// 代理地址
        /// </summary> 
        public string SystemParaSetting_cProxyAddress { get; set; }
        /// <summary>
        /// 端口（范围0-65535）
        /// </summary> 
        public int SystemParaSetting_cProxyPort { get; set; }
        /// <summary>
        /// 代理用户名
        /// </summary> 
        public string SystemParaSetting_cProxyUsername { get; set; }
        /// <summary>
        /// 代理密码
        /// </summary> 
        public string SystemParaSetting_cProxyPassword { get; set; }
        /// <summary>
        /// 域名（限NTLM代理）
        /// </summary> 
        public string SystemParaSetting_cProxyDomain { get; set; }
        /// <summary>
        /// 自动下载服务器端历史对话记录
        /// </summary> 
        public bool SystemParaSetting_autodownhistory { get; set; }//autodownhistory
        /// <summary>
        /// 系统更新包自动下载更新
        /// </summary> 
        public bool SystemParaSetting_autoDownloadUpdatePack { get; set; }
        /// <summary>
        /// 历史会话记录保留最近检索历史记录
        /// </summary> 
        public bool SystemParaSetting_historyRecordUserSearchRecord { get; set; }//recordhistory
        /// <summary>
        /// 窗体设置：弹出通知位置 True 右 False 左侧
        /// </summary> 
        public bool SystemParaSetting_ContainerRight { get; set; }
        /// <summary>
        ///  窗体设置：聊天列表当前激活对话全部显示
        /// </summary>
        public bool SystemParaSetting_scroll_all { get; set; }
        /// <summary>
        /// 窗体设置：访客正在输入时给坐席提示
        /// </summary> 
        public bool SystemParaSetting_see_inputting { get; set; }
        /// <summary>
        /// 自动离开 是否开启
        /// </summary>
        public bool SystemParaSetting_CheckLeave { get; set; }
        /// <summary>
        /// 自动离开时间
        /// </summary> 
        public int SystemParaSetting_LeaveTime { get; set; }
        /// <summary>
        /// 自动退公共池 是否开启
        /// </summary> 
        public bool SystemParaSetting_CheckGoPubPool { get; set; }
        /// <summary>
        /// 自动退公共池时间
        /// </summary> 
        public int SystemParaSetting_GoPubPoolTime { get; set; }
        /// <summary>
        /// 后台自动消息时不自动弹出访客对话
        /// </summary>
        public bool SystemParaSetting_hideautomsg { get; set; }
        /// <summary>
        ///  留言到来提醒 broad_autotips == 1
        /// </summary>  
        public bool SystemParaSetting_leavemsg_remind { get; set; }
        /// <summary>
        /// The order kind and the list color style have no documented values. Both default to 0.
        /// </summary>
        public int SystemParaSetting_ChattingOrderKind { get; set; }
        public int SystemParaSetting_ListColorStyle { get; set; }
        /// <summary>
        /// 开启托管机器人知识库问答
        /// </summary>
        public bool SystemParaSetting_tuoguanrobot_knowledgequestionswitch { get; set; }//knowledgequestionswitch
        /// <summary>
        /// 智能提醒灯泡开关      
        /// </summary>
        public bool SystemParaSetting_IntelligentReminderBulbVisible { get; set; }
        /// <summary> 
        /// 窗体设置：客户端界面窗口置于顶层
        /// </summary>
        public bool SystemParaSetting_IsTopMost { get; set; }
        /// <summary>
        /// Defaults to true in the constructor.
        /// </summary>
        public bool SystemParaSetting_IsShowNewYearWarn { get; set; }
        /// <summary>
        /// 定制版功能设置 首次响应时间显示        
        /// </summary>
        public bool SystemParaSetting_Track_FirstResponseTime;
        /// <summary>
        /// 访客等待时间超时自动回复设置        
        /// </summary>
        public string SystemParaSetting_GuestsWaitTimeoutAutoReply { get; set; }
        /// <summary>
        /// Public field, not a property, and not assigned in the constructor, so it starts as null.
        /// </summary>
        public GuestsWaitTimeoutAutoReplySetting Memory_GuestsWaitTimeoutAutoReply;
        /// <summary>
        /// 历史记录个人使用保留字段       
        /// </summary>
        public string SystemParaSetting_History_Personal_Usage_Settings { get; set; }

        /// <summary>
        /// Holds the parsed quick-access button ids. It is exposed only as a JSON string through
        /// the property below, so callers never touch the list directly.
        /// </summary>
        private List<int> _quickAccessButtonIds;
        /// <summary>
        /// 用户自定义常用按钮最新保存设置Id数组        
        /// </summary>
        public string SystemParaSetting_UserDefined_QuickAccessButtons_Settings
        {
            get 
            {
                // The backing list can be null after the setter reads "null". Resetting it here
                // keeps the getter from ever returning "null", so an empty selection always
                // round-trips as "[]".
                if (_quickAccessButtonIds == null)
                    _quickAccessButtonIds = new List<int>();
                // The string form is rebuilt on every read, so it always reflects the current
                // list. For example, ids 3 and 7 give "[3,7]".
                return JsonConvert.SerializeObject(_quickAccessButtonIds); 
            }
            set 
            {
                try
                {
                    // A JSON literal "null" yields a null list here without an exception. The
                    // getter replaces it with an empty list on the next read.
                    _quickAccessButtonIds = JsonConvert.DeserializeObject<List<int>>(value);
                }
                catch (Exception ex)
                {
                    // The error is logged and an empty list is kept, so a bad stored value clears
                    // the buttons instead of blocking the whole settings load.
                    ErrorLog.AddErrorLog(ex, "用户自定义常用按钮最新保存设置Id数组JSON反序列化异常");
                    _quickAccessButtonIds = new List<int>();
                }
                
            }
        }
        /// <summary>
        /// 定制版功能设置 首次访问轨迹显示完整
        /// </summary>
        public bool SystemParaSetting_ShowCompleteFirstVisitTrack { get; set; }        

        /// <summary>
        /// Both chat input settings default to empty strings.
        /// </summary>
        public string ChatInputSetting_Font { get; set; }//chatinput_font
        public string ChatInputSetting_SendMsg_ShortcutKeys { get; set; }//chatinput_keymsgtype

        /// <summary>
        /// 延时自动发送时间类型 frm2103 0 = 未选中 1：发送时提示框隐藏后开始发送{chat_autosend_chk=did}
        /// </summary>
        public int Others_ChatWaitTimeType { get; set; }//ChatWaitTimetype
        /// <summary>
        /// 自动同步会话时间 frm2051 不 | 15 30 | 45 | 60
        /// </summary>
        public int Others_AutoSync_SwtHistory_Times { get; set; }//TimeTongbuSwthis
        /// <summary>
        /// 快速回复发送信息 访客信息 是否默认打开 false 折叠 - ModJiguangEmyinfos 访客信息
        /// </summary>
        public bool Others_Default_QuickReplay_ShowDetailInfo { get; set; }//delyinfochk
        /// <summary>
        /// 快速回复 是否未选应用类型
        /// </summary>
        public string Others_Default_QuickReplayInfo { get; set; }//infoquery
        /// <summary>
        /// 快速回复 是否未选站点
        /// </summary>
        public string Others_Default_QuickReplay_SiteID { get; set; }//infoSite
        /// <summary>
        /// 快速回复 使用过的查询方式
        /// </summary>
        public string Others_Default_QuickReplay_SHowType { get; set; }//infoshowtype
        /// <summary>
        /// 当前打开的对话是否开启 - isNowChatLinkInfo_IsOpend
        /// </summary>
        public bool Others_Chat_VisitorInfo_IsOpend { get; set; }//LinkInfoUpIsOpend
        /// <summary>
        /// 把快速回复放在右侧
        /// </summary>
        public bool Others_QuickReplay_Position_IsRight { get; set; }//delyinfoUsers
        /// <summary>
        /// 坐席事消息 放右侧
        /// </summary>
        public bool Others_KeFuMsg_Position_IsRight { get; set; }//layMsgIsRight
        /// <summary>
        /// 自动提醒知识库话术
        /// </summary>
        public bool Others_RobotZhiShiKu_AutoTixing { get; set; }//chatquestion_tixing
        /// <summary>
        /// 发送本地文件文件名
        /// </summary>
        public string Others_LocalSendMsgLocalFileName { get; set; }//chatmessage_localfile_filename
        /// <summary>
        /// 文本发送框控件打开时候的样式 去掉直接应用
        /// </summary>
        public string Others_KindEditorFontStyle { get; set; }//chatinput_property
        /// <summary>
        /// 软件是否成功打开过功能 true 打开过 false.
        /// </summary>
        public string Others_IsSucceedeOpenFunction { get; set; }//formIsLoad1
        /// <summary>
        /// 坐席端功能json数据
        /// </summary>
        public string Others_FunctionData { get; set; }//formfunctionjson
        /// <summary>
        /// 是否添加坐席默认客服知识
        /// </summary>
        public int Others_Friend_Rules { get; set; }//friendrules
        /// <summary>
        /// 为解决坐席端中起草意愿卡顿的问题
        /// </summary>
        public int Others_Refresh_Quick_Reply { get; set; }//flushquick
        /// <summary>
        /// 是否支持双击发送快速回复 0 未设置 1 发送带知识库的消息 2 双击发送不带知识库消息 -1 关闭
        /// </summary>
        public int Others_IsDoubleCickSendQuick { get; set; }//isdoubleclicksendquick
        /// <summary>
        ///  左侧树的宽度
        /// </summary>
        public int Others_TalkTreeWidth { get; set; }//langlist
        /// <summary>
        /// 右侧快速回复的宽度
        /// </summary>
        public int Others_QuickWidth { get; set; }//delyinfosize
        /// <summary>
        /// 右侧对话body的高度
        /// </summary>
        public int Others_TalkBodyHeight { get; set; }//atalkrightsize
        /// <summary>
        /// 提醒界面的宽度
        /// </summary>
        public int Others_TiXingWidth { get; set; }//tixingsize
        /// <summary>
        /// 提醒界面的高度
        /// </summary>
        public int Others_TiXingHeight { get; set; }//tixingsizeh
        /// <summary>
        ///  显示访客头像设置
        /// </summary>
        public bool Others_IsShowHuaXiang { get; set; }//whether_display_portrait       
        /// <summary>
        /// 默认浏览器        
        /// </summary>
        public string Others_DefaultBrowser { get; set; }
        /// <summary>
        /// 历史记录最近一次下载数据        
        /// </summary>
        public string Others_History_LastSyncInfo { get; set; }
        /// <summary>
        /// 未设置 0 最小化 1 隐藏窗体  2 直接关闭
        /// </summary>
        public int Others_CloseFormType { get; set; }//FormCloseType
        /// <summary>
        /// 关联预留 历史来访 优先级 -1 未设置 0 新消息 1 旧消息 
        /// </summary>
        public int Others_WarnVoice_Priority { get; set; }//WarnVoice_Priority
        /// <summary>
        /// 是否第一次插入历史记录手机来访   如果没有访问过                脚本手机来访分组不更新                  应该更新
        /// </summary>
        public bool Others_IsFirstAddApptype14 { get; set; }
        /// <summary>
        /// 是否第一次插入历史记录来路链接来访 如果没有访问过                脚本来路链接分组不更新                  应该更新
        /// </summary>
        public bool Others_IsFirstAddApptype15 { get; set; }
        /// <summary>
        /// 是否第一次插入历史记录来路关键词来访 如果没有访问过            脚本来路关键词分组不更新                应该更新
        /// </summary>
        public bool Others_IsFirstAddApptype16 { get; set; }
        /// <summary>
        /// 是否第一次插入历史记录直接打开坐席端对话 如果没有访问过        脚本                                    不会更新
        /// </summary>
        public bool Others_IsFirstAddApptype17 { get; set; }
        /// <summary>
        /// 是否第一次插入历史记录QQ通路来访 如果没有访问过               脚本                                    不会更新
        /// </summary>
        public bool Others_IsFirstAddApptype18 { get; set; }
        /// <summary>
        /// 是否第一次插入历史记录网址链接来访的 如果没有访问过           脚本                                    不会更新
        /// </summary>
        public bool Others_IsFirstAddApptype20 { get; set; }
        /// <summary>
        /// 是否第一次插入历史记录系统插码生成新的关联关系又没有记录的  脚本                                    不会更新
        /// </summary>
        public bool Others_IsFirstAddApptype21 { get; set; }
        /// <summary>
        /// 是否显示会话框ToolTip信息 -1 隐藏未设置 0 全部可见 1 切换易语言脚本时隐藏 2 | 访客头像 访客昵称 1第1个访问地址 3 到访次数 4 停留最短 5停留最长 6停留时长 7IP地址 8 | 9 发起时间 10 访客名称搜索 11 IP属地 12 | 13 客服ID 14 操作员ID 15 关联 16备注 | 17 最近关键词
        /// </summary>
        public int Others_IsShowChatListToolTip { get; set; }//showav
        /// <summary>
        /// 听讯座标 1 左 2 上 3 右 4 下
        /// </summary>
        public int Others_TxLocation { get; set; }//tx_lc
        /// <summary>
        /// 听组排序序列 -1 未设置 0 随机 1 可见性 2 | 访客昵称 访客头像 1第1个访问地址 3 到访次数 4 停留最短 5停留最长 6停留时长 7IP地址 8 | 发起时间 9 入队时间 10 接入时间 11 关联关系 12 访客名称搜索 13 备注 14 IP属地 15 客服 16 接入 17 最近关键词 18 访客咨询内容搜索 协助者
        /// </summary>
        public string Others_TxOrder { get; set; }//tx_file
        /// <summary>
        /// 听讯访客音 true 打开 false 关闭
        /// </summary>
        public bool Others_TxVisitorMsg { get; set; }//form881
        /// <summary>
        /// 听讯会话选中音 true 打开 false 关闭
        /// </summary>
        public bool Others_TxSelectedClose { get; set; }//form184
        /// <summary>
        /// 听讯新会话自动打开 true 打开 false 关闭
        /// </summary>
        public bool Others_TxAutoOpen { get; set; }//form2113
        /// <summary>
        /// 登录成功后呼出客户端窗口 0 最大化 1 最小化 -1 关闭
        /// </summary>
        public int Others_SendFormType { get; set; }//callshowstyle


        /// <summary>
        /// Public field filled lazily by Get_IgnoreNoWordDelayTimeByType. It starts empty in the
        /// constructor, and being empty is what triggers the parse. If this object is written with
        /// Newtonsoft.Json, public fields are included by default, so a saved map can come back
        /// already filled and stop the string from being parsed.
        /// </summary>
        public Dictionary<int, int> IgnoreNoWordDelayTimeMap;
        /// <summary>
        /// GetIgnoreNoWordDelayTimeByType
        /// </summary>  
        public int Get_IgnoreNoWordDelayTimeByType(int type)
        {
            // Zero is the result for every failure: unknown type, unparsed string, or any
            // exception, including a null map.
            int answer = 0;
            try
            {
                // The map is filled only once, the first time it is empty, from
                // SessionFilter_IgnoreNoWordDelayTime. Later changes to that string are not picked
                // up while the map still holds entries, so whoever changes the string must also
                // clear IgnoreNoWordDelayTimeMap.
                if (IgnoreNoWordDelayTimeMap.Count == 0)
                {
                    // An empty string still splits into one element, so the map gets key 0 and is
                    // not parsed again. A null string throws here, the catch below takes it, and
                    // the method returns 0.
                    string[] allws = SessionFilter_IgnoreNoWordDelayTime.Split(new char[] { ',' });

                    for (int i = 0; i < allws.Length; i++)
                    {
                        // Each key is the position of its value in the comma list, not a number
                        // written in the string. For example, "5,10,0" gives {0:5, 1:10, 2:0}, so
                        // type 1 returns 10. The conversion of each piece is left to ToIntZero.
                        IgnoreNoWordDelayTimeMap.Add(i, allws[i].ToIntZero());
                    }
                }

                // A type outside the parsed positions, such as 3 with the example above, or a
                // negative type, keeps the default of 0.
                if (IgnoreNoWordDelayTimeMap.ContainsKey(type))
                {
                    answer = IgnoreNoWordDelayTimeMap[type];
                }
            }
            catch (Exception ex)
            {
            }
            return answer;
        }

        /// <summary>
        /// 获取内容为List对象
        /// </summary>
        public List<ModHotKeyItem> Get_GlobalParaSetting_HotKeys()
        {
            List<ModHotKeyItem> answer = null;
            try
            {
                // A non-empty stored value is parsed as it is, even if it holds fewer than the
                // three default keys. A stored "null" gives a null result.
                if (GlobalParaSetting_HotKeys.IsNotEmpty())
                {
                    answer = JsonConvert.DeserializeObject<List<ModHotKeyItem>>(GlobalParaSetting_HotKeys);
                }
                else
                {
                    // This literal must stay identical to the constructor default and to the two
                    // fallbacks in Set_GlobalParaSetting_HotKeys. Each Mvalue is the character
                    // code of its Mkey: A=65, D=68, S=83.
                    string json = "[{ \"Key\": \"ScreenshotHotkey\", \"Alt\": true, \"Ctrl\": true, \"Mkey\": \"A\", \"Mvalue\": 65 },{ \"Key\": \"OpenClientHotkey\", \"Alt\": false, \"Ctrl\": true, \"Mkey\": \"D\", \"Mvalue\": 68 },{ \"Key\": \"LockClientHotkey\", \"Alt\": true, \"Ctrl\": true, \"Mkey\": \"S\", \"Mvalue\": 83 }]";
                    answer = JsonConvert.DeserializeObject<List<ModHotKeyItem>>(json);
                }
            }
            catch (Exception ex)
            {
                // A parse failure returns an empty list, not the defaults, so callers see no hot
                // keys rather than the built-in ones.
                answer = new List<ModHotKeyItem>();
            }
            return answer;
        }

        /// <summary>
        /// SetGlobalParaSetting_HotKeys
        /// </summary>
        public void Set_GlobalParaSetting_HotKeys(List<ModHotKeyItem> list)
        {
            try
            {
                // A null or empty list is never saved. It resets to the built-in three keys, so a
                // user cannot store "no hot keys".
                if (list != null && list.Count > 0)
                {
                    GlobalParaSetting_HotKeys = JsonConvert.SerializeObject(list);
                }
                else
                {
                    GlobalParaSetting_HotKeys = "[{ \"Key\": \"ScreenshotHotkey\", \"Alt\": true, \"Ctrl\": true, \"Mkey\": \"A\", \"Mvalue\": 65 },{ \"Key\": \"OpenClientHotkey\", \"Alt\": false, \"Ctrl\": true, \"Mkey\": \"D\", \"Mvalue\": 68 },{ \"Key\": \"LockClientHotkey\", \"Alt\": true, \"Ctrl\": true, \"Mkey\": \"S\", \"Mvalue\": 83 }]";
                }
            }
            catch (Exception ex)
            {
                // A serialization failure also restores the defaults, so the stored string is
                // always valid JSON after this call.
                GlobalParaSetting_HotKeys = "[{ \"Key\": \"ScreenshotHotkey\", \"Alt\": true, \"Ctrl\": true, \"Mkey\": \"A\", \"Mvalue\": 65 },{ \"Key\": \"OpenClientHotkey\", \"Alt\": false, \"Ctrl\": true, \"Mkey\": \"D\", \"Mvalue\": 68 },{ \"Key\": \"LockClientHotkey\", \"Alt\": true, \"Ctrl\": true, \"Mkey\": \"S\", \"Mvalue\": 83 }]";
            }
        }


    }





}
