namespace ZalneZo
{
    /// <summary>
    /// Setting key names shared between the robot and chat settings and change requests.
    /// </summary>
    public class ModSettingKey
    {
        /// <summary>
        /// 访客第一句话
        /// </summary>
        public const string FirstMsg = "firstmsg";
        /// <summary>
        /// 访客最后一句话
        /// </summary>
        public const string LastMsg = "lastmsg";
        /// <summary>
        /// IM界面的标题
        /// </summary>
        public const string PageTitle = "pagetitle";
        /// <summary>
        /// 企业名称
        /// </summary>
        public const string CompanyName = "companyname";

        /// <summary>
        /// 企业LOGO路径
        /// </summary>
        public const string LogoUrl = "logourl";
        /// <summary>
        /// 关于我们的HTML
        /// </summary>
        public const string AboutMark = "aboutmark";

        /// <summary>
        /// 快捷回复列表
        /// </summary>
        public const string QuickList = "quicklist";

        /// <summary>
        /// 访客头像
        /// </summary>
        public const string CustomerImg = "customerimg";

        /// <summary>
        /// 自动应答机器人是否开启
        /// </summary>
        public const string IsOpen = "isopen";

        /// <summary>
        /// 自动应答机器人名称
        /// </summary>
        public const string BotName = "botname";

        /// <summary>
        /// 无答案未知问题加入知识库开关
        /// </summary>
        public const string NoAnswerRecv = "noanswerrecv";

        /// <summary>
        /// 自动问候语
        /// </summary>
        public const string AutoMsgs = "automsgs";

        /// <summary>
        /// 访客自定义问题响应建议行业知识库答案开关
        /// </summary>
        public const string KnowledgeAnswer = "knowledgeanswer";
        /// <summary>
        /// 访客自定义问题响应行业知识点参考标题开关
        /// </summary>
        public const string KnowledgeTitle = "knowledgetitle";

        /// <summary>
        /// 匹配知识点标题
        /// </summary>
        public const string byTitle = "bytitle";
        /// <summary>
        /// 匹配知识点内容
        /// </summary>
        public const string byContent = "bycontent";
        /// <summary>
        /// 是否开启机器人谈话超过语句不回复
        /// </summary>
        public const string ToCustomerMsgCount = "tocustomermsgcount";
        /// <summary>
        /// 重点词匹配知识（首轮关键词）规则
        /// </summary>
        public const string KeyWordFirstMsg = "keywordfirstmsg";
        /// <summary>
        /// 智能问答超时无应答知识点
        /// </summary>
        public const string RobotNnoAnswer = "robotnoanswer";
        /// <summary>
        /// 第***号请问“***”是您要的回答吗?
        /// </summary>
        public const string IsShowToCustomer = "isshowtocustomer";
        /// <summary>
        /// 页面离开删除聊天记录时间
        /// </summary>
        public const string DelatTime = "delattime";
        /// <summary>
        /// 相关快捷问句
        /// </summary>
        public const string ToLearn = "tolearn";

        /// <summary>
        /// 自动回复的静默消息
        /// </summary>
        public const string AutoReplyMsg = "autoreplymsg";

        /// <summary>
        /// 是否自动询问电话号码
        /// </summary>
        public const string OpenAskTelNext = "openasktelnext";

        /// <summary>
        /// 询问访客电话
        /// </summary>
        public const string OpenAskTel = "openasktel";

        /// <summary>
        /// 访客占线提醒次数
        /// </summary>
        public const string LeavingCount = "leavingcount";
        /// <summary>
        /// 页面离开提醒次数
        /// </summary>
        public const string TGLeavingCount = "tgleavingcount";
        /// <summary>
        /// 是否加载光标照明 1 加载 其他不加载
        /// </summary>
        public const string CBrowserImg = "cbrowserimg";
        /// <summary>
        /// 回复包含该字母自动回复百度那个地址
        /// </summary>
        public const string IncludLetters = "includletters";
        /// <summary>
        /// This key has no description comment; its name suggests script content, but the shown
        /// code does not say how it is used.
        /// </summary>
        public const string ScriptJs = "scriptjs";
        /// <summary>
        /// 访客进入上传在线访问域名信息
        /// </summary>
        public const string DomainStrTime = "domainstrtime";
        /// <summary>
        /// 机器人回答问题后面加附加语音。(输出素语库中的语音指派的附加)
        /// </summary>
        public const string BaseSpeech = "basespeech";
        /// <summary>
        /// 是素语代答素库是否开启
        /// </summary>
        public const string IsOpenBaseSpeech = "isopenbasespeech";
        /// <summary>
        /// 聊天界面主题样式
        /// </summary>
        public const string themeStyle = "themestyle";
        /// <summary>
        /// chatgpt智能回复知识库是否开启
        /// </summary>
        public const string ChatGPTIsOpen = "chatgptisopen";
        /// <summary>
        /// 千帆智能回复知识库是否开启
        /// </summary>
        public const string QDChatGPTIsOpen = "qdchatgptisopen";
        /// <summary>
        /// 触发电话发送验证码填写开关
        /// </summary>
        public const string CheckPhone = "checkphone";
        /// <summary>
        /// 触发电话回复语
        /// </summary>
        public const string CheckPhoneMsg = "checkphonemsg";
        /// <summary>
        /// 关闭自动应答超不回复
        /// </summary>
        public const string StopAutoMsg = "stopautomsg";

        /// <summary>
        /// 结束电话是否显示给用户
        /// </summary>
        public const string IsShowEndBtn = "isshowendbtn";
        /// <summary>
        /// 电电机器人ApiKey
        /// </summary>
        public const string ApiKey = "apikey";
        /// <summary>
        /// 电电机器人接口地址
        /// </summary>
        public const string BaseURL = "baseurl";
        /// <summary>
        /// 电电机器人部署模型配置内容。
        /// </summary>
        public const string DeploymentName = "deploymentname";
        /// <summary>
        /// 云呼叫用电电机器人供应商名称
        /// </summary>
        public const string DZInterface = "dzinterface";
        /// <summary>
        /// 谈话中触发关键词后素知立刻停止获取信息（检测到信息后已触发关键此为准）
        /// </summary>
        public const string TalkStopGetInfo = "talkstopgetinfo";

        /// <summary>
        /// 定义触发关键词，访客首次输入消息未触发过任何知识点则就所匹配关键词为准。（回复为唯一触发关键词回复内容之列表）
        /// </summary>
        public const string TalkStopKeys = "talkstopkeys";
        /// <summary>
        /// 配置AzureOpenAI调用版本(或则调用kimi智能回复的模型)
        /// </summary>
        public const string ApiVersion = "apiversion";
        /// <summary>
        /// 是否显示业务联系单
        /// </summary>
        public const string BusinessCard = "businesscard";
        /// <summary>
        /// 聊天界面上传背景图
        /// </summary>
        public const string ChatBgImg = "chatbgimg";
        /// <summary>
        /// 智能回复私有知识库启用开关
        /// </summary>
        public const string PubKnowledgeId = "pubknowledgeid";
        /// <summary>
        /// 公共知识库匹配关键词开关
        /// </summary>
        public const string PubKeywordState = "pubkeywordstate";
        /// <summary>
        /// 分类匹配回复公共库知识点
        /// </summary>
        public const string PubCategoriesSpeechState = "pubcategoriesspeechstate";
        /// <summary>
        /// 分类匹配回复素语库知识点
        /// </summary>
        public const string PubSiteCategoriesSpeechState = "pubsitecategoriesspeechstate";
        /// <summary>
        /// 是否启用分值匹配，或者模糊匹配
        /// </summary>
        public const string UseFenZhi = "usefenzhi";
        /// <summary>
        /// 复读功能开关
        /// </summary>
        public const string RepeatSpeech = "repeatspeech";
        /// <summary>
        /// 复读间隔访客消息数
        /// </summary>
        public const string RepeatSpeechCount = "repeatspeechcount";
        /// <summary>
        /// 访客发送特殊关键词后转人工客户访问触发回复
        /// </summary>
        public const string TrusteeshipSwitch = "trusteeshipswitch";
        /// <summary>
        /// 如用户未订阅【新会话通知】工单提醒消息是否强制发送
        /// </summary>
        public const string RemindOrder = "remindorder";
        /// <summary>
        /// 无客户会话 工单提醒客服次数
        /// </summary>
        public const string RemindhCount = "remindhcount";
        /// <summary>
        /// 访客发送特殊关键词后转人工客户访问触发回复
        /// </summary>
        public const string TotruSteeship = "totrusteeship";
        /// <summary>
        /// 人工接待中的文字提示（怕客户知道是机器人正在与您交流）
        /// </summary>
        public const string ToChatting = "tochatting";
        /// <summary>
        /// 结束通话按钮
        /// </summary>
        public const string EndChatBtn = "endchatbtn";
        /// <summary>
        /// 腾讯云文字识别联网key
        /// </summary>
        public const string TengXunServiceKey = "tengxunservicekey";
        /// <summary>
        /// 匹配分值知识库意图
        /// </summary>
        public const string PubIntentionState = "pubintentionstate";
        /// <summary>
        /// AI生成图片提示词：客户发送图片询问详细内容则不返回通用链接。
        /// </summary>
        public const string SendImgMsg = "sendimgmsg";
        /// <summary>
        /// 咨询访客下线停止回复话术
        /// </summary>
        public const string OnlineStopMsg = "onlinestopmsg";
        /// <summary>
        /// 访客顺沟通信息如电话如忽略已触发知识点且不回复或回复请留下您的联系方式
        /// </summary>
        public const string MsgStopGetInfo = "msgstopgetinfo";
        /// <summary>
        /// 分值匹配达到这个分值后就回复时机器人进行关键词匹配获取新知识点回复开关
        /// </summary>
        public const string SearchKeyPPFenZhi = "searchkeyppfenzhi";
        /// <summary>
        /// 触发关键词允许未知访客消息在空闲时发送给客服端开关
        /// </summary>
        public const string IsShowToLeaving = "isshowtoleaving";
        /// <summary>
        /// 定义触发关键词，AI回复模式和无知识点模式机器人发送到客服端关键词之回复内容。
        /// </summary>
        public const string ToCustomerKeys = "tocustomerkeys";
        /// <summary>
        /// 触发无知识点模式或AI回复模式触发关键词启用开关。
        /// </summary>
        public const string IsToCustomerKeys = "istocustomerkeys";
        /// <summary>
        /// 访客灵活发送语音指令机器人可以自动同步到预设的话术组。
        /// </summary>
        public const string ToSpeechKeys = "tospeechkeys";
        /// <summary>
        /// 访客匹配知识灵活发送语音指令机器人可以自动同步到预设的话术组。
        /// </summary>
        public const string IsSendSpeechKeys = "issendspeechkeys";
        /// <summary>
        /// 访客发起对话机器人首次回复
        /// </summary>
        public const string ToCustomerFirstMsg = "tocustomerfirstmsg";
        /// <summary>
        /// 收集留言组件配置json
        /// </summary>
        public const string ContactUsRemark = "contactusremark";
        /// <summary>
        /// 获取私有知识库查询的知识库列表
        /// </summary>
        public const string PubKnowledgeIdList = "pubknowledgeidlist";
        /// <summary>
        /// 获取私有知识库查询的工单列表
        /// </summary>
        public const string PubOrderIdList = "puborderidlist";
        /// <summary>
        /// 是否启用全域内工单模糊匹配
        /// </summary>
        public const string IsOpenFuzzyDomain = "isopenfuzzydomain";
        /// <summary>
        /// ChatGPT、千帆、AzureOpenAI知识库学习启用开关
        /// </summary>
        public const string AIUsePrivateKnowledge = "aiuseprivateknowledge";
        /// <summary>
        /// 监管脚本提示开关
        /// </summary>
        public const string CustodyScriptSwitch = "custodyscriptswitch";
        /// <summary>
        /// 黑名单IP
        /// </summary>
        public const string BlockIP = "blockip";
    }
}
