namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// The keys are mostly 100xx. The language-specific message switches jump from 10024 to
    /// 10042-10045.
    /// </summary>
    public enum EnumSwtSettingParaKey
    {
        //参数设置
        /// <summary>
        /// 百度推广邀请消息
        /// </summary>
        BdtgQuickInviteMsg = 10011,
        /// <summary>
        /// 支持小鱼小客二维码 ==  1：是，0：否
        /// </summary>
        SupportLkbQRCode = 10012,
        /// <summary>
        /// 孩子关键词自动回复
        /// </summary>
        KeyWordAutoReplay = 10013,
        /// <summary>
        /// 访客信息采集
        /// </summary>
        VisitorInfoCaiji = 10014,
        /// <summary>
        /// 当前登录账号的头像设置-默认头像
        /// </summary>
        CurrentUserHeadImageDefault = 10015,
        /// <summary>
        /// 当前登录账号的头像设置-自定义头像
        /// </summary>
        CurrentUserHeadImageSet = 10016,
        /// <summary>
        /// 当前登录账号的昵称
        /// </summary>
        CurrentUserFriendlyName = 10017,
        /// <summary>
        /// 操作员邀请访客数
        /// </summary>
        OperatorInviteCount = 10018,
        /// <summary>
        /// 将会话转接到离线人工
        /// </summary>
        ChatNoReplyTransferedTime = 10019,
        /// <summary>
        /// 坐席的部门ID
        /// </summary>
        OperatorDeptment =10020,
        /// <summary>
        /// 停止记录访问历史：(1,历史记录和在线等待访客停止统计；0,记录) 
        /// </summary>
        History_Time_Stop = 10021,
        /// <summary>
        /// 停止记录访问历史：次数 
        ///停止记录访问历史2
        ///停止记录中文历史
        /// </summary>
        History_Num_Stop = 10022,
        /// <summary>
        /// 停止统计历令
        /// </summary>
        History_Count = 10023,
        /// <summary>
        /// 简体客户启用留言:1启用 0停用
        /// </summary>
        IsOpenMsgCancel_cn = 10024,
        /// <summary>
        /// 繁体客户启用留言:1启用 0停用
        /// </summary>
        IsOpenMsgCancel_big5 = 10042,
        /// <summary>
        /// 英文客户启用留言:1启用 0停用
        /// </summary>
        IsOpenMsgCancel_en = 10043,
        /// <summary>
        /// 日文客户启用留言:1启用 0停用
        /// </summary>
        IsOpenMsgCancel_ja = 10044,
        /// <summary>
        /// 韩文客户启用留言
        /// </summary>
        IsOpenMsgCancel_kr = 10045,
        /// <summary>
        /// 启用已读开关
        /// </summary>
        IsOpenMsgRead = 10025,


        /// <summary>
        /// 提交归档不良信息的接口
        /// </summary>
        SubmitArchiveUrl = 10026,
        /// <summary>
        /// 是否打开提交不良信息的界面
        /// </summary>
        IsOpenSubmitArchive =10027,

        /// <summary>
        /// 第三方服务页面Title
        /// </summary>
        ThridServicePageTitle = 10028,
        /// <summary>
        /// 第三方服务页面Url
        /// </summary>
        ThridServicePageUrl = 10029,
        /// <summary>
        /// 是否开启第三方服务页面导航
        /// </summary>
        ThridServicePageOpen = 10030,
        /// <summary>
        /// 敏感词汇
        /// </summary>
        SensitiveWords = 10033,
        /// <summary>
        /// 自定义表单
        /// </summary>
        Form = 10034,
        /// <summary>
        /// 机器人是否开启优先开场白
        /// </summary>
        RobotFirst = 10035,
        /// <summary>
        /// 机器人全局托管设置
        /// </summary>
        RobotFirstTime = 10036,

        /// <summary>
        /// RobotGlobalTrusteeship is a separate key from RobotFirstTime (10036).
        /// </summary>
        RobotGlobalTrusteeship = 10038,
        /// <summary>
        /// 百度智能分词
        /// </summary>
        BaiDuTranslateid_share = 10039,

        /// <summary>
        /// KeyWordAutoReplayType sets how KeyWordAutoReplay (10013) replies.
        /// </summary>
        KeyWordAutoReplayType = 10040,

        /// <summary>
        /// The no-reply transfer notice has a separate Opm variant at 10055, and the
        /// ChatNoReplyTransferedType key is 10061.
        /// </summary>
        ChatNoReplyTransferedNotice = 10041,

        OpmChatNoReplyTransferedNotice = 10055,
        /// <summary>
        /// 自动回复的消息间隔时间
        /// </summary>
        AutoAnswer3_Time = 10048,
        /// <summary>
        /// 自动回复的消息内容
        /// </summary>
        AutoAnswer3 = 10049,
        /// <summary>
        /// 默认回复消息 访客超时提示
        /// </summary>
        VReplyTimeout_share = 10054,


        //--------------------中转服务平台相关- 开始
        /// <summary>
        /// 默认联系方式: 手机
        /// </summary>
        DefaultPhoneNum=10055,
        /// <summary>
        /// 默认联系方式：微信
        /// </summary>
        DefaultWeiXinNum =10056,
        /// <summary>
        /// 默认联系方式： 微信二维码
        /// </summary>
        DefaultWeiXinQRCode=10057,

        /// <summary>
        /// 当前用户联系方式： 手机
        /// </summary>
        CurrentUserPhoneNum = 10058,
        /// <summary>
        /// 当前用户联系方式： 微信
        /// </summary>
        CurrentUserWeiXinNum = 10059,
        /// <summary>
        /// 当前用户联系方式： 微信二维码
        /// </summary>
        CurrentUserWeiXinQRCode = 10060,
        //--------------------中转服务平台相关- 结束


        /// <summary>
        /// 消息会话无回复自动转接的方式
        /// </summary>
        ChatNoReplyTransferedType = 10061,


        /// <summary>
        /// 机器人接待时，坐席自己主动接待的会话数量
        /// </summary>
        OperatorManualReceiveRobotCount = 10063,

        /// <summary>
        /// SWT新广告系统促使网站接入的快捷回复
        /// </summary>
        OpmNCG80941051 =99991,
        /// <summary>
        /// SWT新广告系统激发购买决策的快捷回复
        /// </summary>
        OpmNAD71799537 =99992,
        /// <summary>
        /// SWT新广告系统提升品牌认知的快捷回复
        /// </summary>
        OpmNCU20882096 =99993,

        /// <summary>
        /// SWT广告来源配置地址分享到坐席端
        /// </summary>
        VisitorSourceConfigurationShare = 99994,
    }
}
