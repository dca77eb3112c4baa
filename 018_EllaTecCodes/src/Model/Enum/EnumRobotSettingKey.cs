namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// Each value keys one robot-reception setting.
    /// </summary>
    public enum EnumRobotSettingKey
    {
        /// <summary>
        /// 机器人自动接待软件开启后发给访客的“第一句话”：
        /// </summary>
        FirstMsg=0,
        /// <summary>
        /// 访客说出关键词时，发送此下面的消息
        /// </summary>
        KeyWordFirstMsg=1,
        /// <summary>
        /// 机器人关闭后发给访客的内容
        /// </summary>
        LastMsg=2,

        ///<summary>
        ///机器人显示的页面标题
        ///</summary>
        PageTitle=3,
        /// <summary>
        /// 页面右上角企业名称
        /// </summary>
        CompanyName=4,
        /// <summary>
        /// 软件左上角机器人头像
        /// </summary>
        LogoUrl=5,
        /// <summary>
        /// 页面右下角的"机器人技术支持:三公司"
        /// </summary>
        AboutMark=6,
        /// <summary>
        /// 发送给访客的第二条消息
        /// </summary>
        QuickList=7,
        /// <summary>
        /// 机器人接待的开启与关闭，自动接待态，0：关闭；1：开启
        /// </summary>
        IsOpen=8,

        /// <summary>
        /// 机器人名称
        /// </summary>
        BotName=9,

        //-----------------添加语音相关配置-----------开始
        /// <summary>
        /// 机器人接待： 当机器人无法回答时发送的“虚拟语音”
        /// </summary>
        NoAnswerRecv = 10,
        /// <summary>
        /// 机器人接待： 自动消息的“虚拟语音”
        /// </summary>
        AutoMsgs = 11,
        /// <summary>
        /// 机器人接待： 访客发送词条的“虚拟语音”
        /// </summary>
        CustomerImg = 12,
        //-----------------添加语音相关配置-----------结束

        //-----------------添加知识库相关配置-----------开始
        /// <summary>
        /// 机器人接待： 是否启用知识库
        /// </summary>
        KnowledgeAnswer = 13,

        /// <summary>
        /// 机器人接待： 知识库回复标题
        /// </summary>
        KnowledgeTitle=14,

        /// <summary>
        /// 机器人接待： 匹配按钮[问题] 或 [答案]
        /// </summary>
        byTitle=15,

        /// <summary>
        /// 机器人接待： 匹配按钮[问题] 或 [答案]
        /// </summary>
        byContent=16,
        //-----------------添加知识库相关配置-----------结束

        //-----------------百度第三方智能托管相关配置-----------开始
        /// <summary>
        /// 第三方智能托管接待： 第三方智能托管根据访客对话，发送的消息条数
        /// </summary>
        ToCustomerMsgCount = 17,

        /// <summary>
        /// 机器人接待： 是否机器人无回复才让第三方智能托管进行解答
        /// </summary>
        RobotNoAnswer = 18,
        //-----------------百度第三方智能托管相关配置-----------结束

       
        /// <summary>
        /// 机器人接待： 是否让坐席可见
        /// </summary>
        IsShowToCustomer=19,


        /// <summary>
        /// 机器人发送延迟时间
        /// </summary>
        DelatTime=20,
        
        /// <summary>
        /// 机器人接待： 机器人学习功能
        /// </summary>
        ToLearn=21,


        /// <summary>
        /// 机器人接待： 机器人自动消息提示
        /// </summary>
        AutoReplyMsg=22,


        /// <summary>
        /// 引导访客留电功能显示次数，不再询问，开启的开关
        /// </summary>
        OpenAskTelNext=23,

        /// <summary>
        /// 引导访客留电功能开关
        /// </summary>
        OpenAskTel=24,

        /// <summary>
        /// 机器人接待： 机器人输出的时候，会略过的英文字母数，默认是4位
        /// </summary>
        IncludLetters = 25,

        /// <summary>
        /// 若访客提出超过N个敏感词语后则请留下电话号码
        /// </summary>
        LeavingCount=26,

        /// <summary>
        /// 用于显示浏览器界面
        /// </summary>
        CBrowserImg=27,

        /// <summary>
        /// 植入在浏览器里面的脚本代码
        /// </summary>
        ScriptJs=28,
        /// <summary>
        /// The keys run from 0 to 51 without gaps, so a new setting takes 52.
        /// </summary>
        DomainStrTime = 29,
        /// <summary>
        /// 聊天窗口背景图片
        /// </summary>
        ChatBgImg=30,
        /// <summary>
        /// 修改上面的数值时会同时修改的字段，用于同步上下班这里的配置信息
        /// </summary>
        TimeStamp = 31,

        #region 添加强制留电功能时间，是否开启次功能等功能
        /// <summary>
        /// 强制留电上面的数值时会同时修改的字段，用于同步上下班这里的配置信息
        /// </summary>
        TalkStopGetInfo = 32,
        #endregion

        /// <summary>
        /// 说这些话的时候停止留电提示
        /// </summary>
        IsStopSpeechKeys = 33,
        /// <summary>
        /// 包含这些词时候停止留电提示
        /// </summary>
        StopSpeechKeys = 34,
        /// <summary>
        /// 旧配置：重复话语发送答案
        /// </summary>
        RepeatSpeech = 35,
        /// <summary>
        /// 旧配置：包含这些字，机器人提醒
        /// </summary>
        RepeatSpeechCount = 36,

        /// <summary>
        /// 机器人接待： 获取名片的信息
        /// </summary>
        BusinessCard=37,

        /// <summary>
        /// 分类的快捷回复
        /// </summary>
        SettingCategories =38,

        /// <summary>
        /// 提醒欲望下单
        /// </summary>
        RemindOrder = 39,
        /// <summary>
        /// 提醒欲望下单的次数
        /// </summary>
        RemindhCount =40,

        /// <summary>
        /// 强制转第三方智能托管
        /// </summary>
        TotruSteeship =41,

        /// <summary>
        /// 转人工时第三方智能托管开启按钮
        /// </summary>
        ToTrusteeshipKeFuNoAnswer =42,

        /// <summary>
        /// 分词搜索智能匹配
        /// </summary>
        SearchKeyPPFenZhi =43,
        //---推广留电配置
        TGLeavingCount = 44,

        /// <summary>
        /// TrusteeshipSwitch turns hosted reception on or off.
        /// </summary>
        TrusteeshipSwitch = 45,

        /// <summary>
        /// ToChatting, SendImgMsg and ToCustomerFirstMsg are robot reception options stored under
        /// these keys.
        /// </summary>
        ToChatting=46,

        SendImgMsg=47,

        ToCustomerFirstMsg =48,

        /// <summary>
        /// FenZhiCount goes with the segmented search of SearchKeyPPFenZhi (43).
        /// </summary>
        FenZhiCount = 49,

        /// <summary>
        /// 推广留电配置：消息自动跟踪留电
        /// </summary>
        MsgStopGetInfo=50,


        /// <summary>
        /// 推广留电配置：离线消息
        /// </summary>
        OnLineStopMsg=51,
    }
}
