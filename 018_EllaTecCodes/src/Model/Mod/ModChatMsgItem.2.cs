using System;
using EllaTec.Codes.Pool;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 类名：ModChatMsgItem
    /// 说明：Chat聊天消息类
    /// </summary>
    [Serializable]
    public partial class ModChatMsgItem
    {
        /// <summary>回复所引用的消息</summary>
        public string QuoteContent { get; set; } = "";
        /// <summary>语音的下载地址</summary>
        public string VoiceUrl { get; set; } = "";
        /// <summary>是否显示时间</summary>
        public bool ShowTime { get; set; }
        /// <summary>是否其他坐席的消息</summary>
        public bool IsOtherOperator { get; set; }
        /// <summary>智能语音的文本</summary>
        public string EmbedContent { get; set; } = "";
        /// <summary>图片/名片消息的详细文本</summary>
        public string ImgDetail { get; set; } = "";
        /// <summary>是否欢迎语</summary>
        public bool IsWelcome { get; set; }

        /// <summary>
        /// 消息来源类型-访客或客服
        /// </summary>
        public EnumMsgSource MsgSource { get; set; }

        /// <summary>
        /// 消息传送类型-用于判断语言和图片信息
        /// </summary>
        public EnumMsgType MsgType { get; set; }

        /// <summary>
        /// receive的时间
        /// </summary>
        public string Lkb_Swt { get; set; }

        /// <summary>
        /// 小花生表情处理
        /// </summary>
        public string XiaoHSFaceReplaceToHtml()
        {
            return EllaTec.Codes.Common.XiaoHSHelper.ReplaceFaceToHtml(this.MsgContent);
        }

        /// <summary>
        /// 视频转换为文字
        /// </summary>
        public string VideoToText { set; get; }

        /// <summary>
        /// 播放视频 ID
        /// </summary>
        public string VideoID { set; get; }

        /// <summary>
        /// 获取是否开启AI接待
        /// </summary>
        public bool GetSwtAIGoodReceptionIsStart()
        {
            // Using the local service turns AI reception on whatever the channel switches say.
            if (Class.Config.WebHelper.GetIsUseLocalHostService())
            {
                return true;
            }

            // Any single channel switch is enough to report AI reception as started.
            if (EllaTec.Class.Bussiness.Bus_PostBarConfig.GetBBPAI_IsOpenStart()
                || EllaTec.Class.Bussiness.Bus_DouYinF5Config.GetDouYinAI_IsOpenStart()
                || EllaTec.Class.Bussiness.Bus_KuaiShouF5Config.GetKuaiShouAI_IsOpenStart()
                || WeiBoTG.WeiBoTGManage.AIAutoSwitch // 微博AI随动开关(值为真，表示开启)
                )
            {

                return true;
            }

            return false;
        }

        /// <summary>
        /// 判断是否属于抖音来源
        /// </summary>
        public bool GetSwtSourceIsDouYinForBool()
        {
            // Each source check tests MsgContent against that channel's configured splitter string,
            // so a change in configuration changes the result.
            return EllaTec.Codes.Common.StringUtil.IsShangShanWenStr(this.MsgContent, EllaTec.Class.Bussiness.Bus_DouYinF5Config.Get_SpliterStr());
        }

        /// <summary>
        /// 判断是否属于 快手 来源
        /// </summary>
        public bool GetSwtSourceIsKuaiShouForBool()
        {
            return EllaTec.Codes.Common.StringUtil.IsShangShanWenStr(this.MsgContent, EllaTec.Class.Bussiness.Bus_KuaiShouF5Config.Get_SpliterStr());
        }

        /// <summary>
        /// 判断是否属于帖吧来源
        /// </summary>
        public bool GetSwtSourceIsTieBaForBool()
        {
            return EllaTec.Codes.Common.StringUtil.IsShangShanWenStr(this.MsgContent, EllaTec.Class.Bussiness.Bus_PostBarConfig.Get_SpliterStr());
        }

        /// <summary>
        /// 判断是否属于微博来源
        /// </summary>
        public bool GetSwtSourceIsWeiBoForBool()
        {
            return EllaTec.Codes.Common.StringUtil.IsShangShanWenStr(this.MsgContent, EllaTec.Codes.WeiBoTG.WeiBoTGManage.Spliter);
        }

        /// <summary>
        /// 消息ID
        /// </summary>
        public string MsgID { get; set; }

        /// <summary>
        /// 用于自助服务区消息类型的固定值1=8
        /// </summary>
        public int MsgKind { get; set; }

        /// <summary>
        /// 消息显示时间
        /// </summary>
        public DateTime MsgTime { get; set; }

        /// <summary>
        ///是否机器人回复的消息
        /// </summary>
        public bool IsSystemAutoMsg { get; set; }

        /// <summary>
        /// 客服ID
        /// </summary>
        public string MsgOperator { get; set; }

        /// <summary>
        /// 当前显示的HTML客服ID标识
        /// </summary>
        public string LocationOperataorID { set; get; }

        /// <summary>
        /// 匿名腾讯网是否为当前操作客服
        /// </summary>
        public bool IsCurrentGuiShuOpeartorMsg { get; set; }

        /// <summary>
        /// 标记focus属性
        /// </summary>
        public bool IsReceiveMsgInfo = false;

        /// <summary>
        /// 快手表情处理
        /// </summary>
        public string KuaiShouFaceReplaceToHtml()
        {
            return EllaTec.Codes.Common.KuaiShouHelper.ReplaceFaceToHtml(this.MsgContent);
        }

        /// <summary>
        /// 腾讯匿名网保密信息 如QQ号码或是微信、手机号、网银信息等作为模糊保密
        /// </summary>
        public string GuiShuAboutHiddenContent { set; get; }

        /// <summary>
        ///访客 聊天内容对象 ；  备用 内容
        /// </summary>
        public string BeiYongContent { set; get; }

        /// <summary>
        /// 消息备注
        /// </summary>
        public string HiddenContent { set; get; }

        /// <summary>
        /// Html过滤
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public string RemoveHtmlHiddenContent(string content)
        {
            return BelnoRix.RemoveHtmlHiddenContent(content);
        }

        /// <summary>
        /// 消息唯一标识
        /// </summary>
        public string Ticks { set; get; }

        /// <summary>
        /// 是否为已读取消息
        /// </summary>
        public bool IsRead { set; get; }

        /// <summary>
        /// 是否能够撤回  1、需要根据谈话状态标识；2、访客是否属于过期标识。
        /// </summary>
        public bool IsCanCheHui { set; get; }

        /// <summary>
        /// 大图片消息存储路径
        /// </summary>
        public string ImagePathBig { set; get; }

        /// <summary>
        /// 小图片消息存储路径
        /// </summary>
        public string ImagePathMini { set; get; }

        /// <summary>
        /// 是否已提交至智能知识库
        /// </summary>
        public bool IsSubmitZhiShiKu { get; set; }

        /// <summary>
        /// 是否示C开头智能帮助的消息
        /// </summary>
        public bool IsC_Help_Msg()
        {
            // The test runs on HiddenContent, not MsgContent.
            if (StringUtil.IsInCIinit(this.HiddenContent))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 是否为会话邀请消息机制
        /// </summary>
        public bool IsHuiHuaInvitation
        {
            get
            {
                // Equals is called on HiddenContent itself, so a null HiddenContent throws
                // NullReferenceException instead of returning false.
                if (this.HiddenContent.Equals(Class.Config.WebHelper.InvitationMessageHideContent)
                    || this.HiddenContent.Equals("InvitationFromCustomerService"))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
        }

        /// <summary>
        /// 访客是否已经发送对话找客服信息
        /// </summary>
        public bool IsVisitorReadKfMsg { get; set; }

        /// <summary>
        /// 消息事件类型 0：消息upload事件 1：文件upload事件 2：图片upload事件
        /// </summary>
        public int msgEventType { set; get; }

        /// <summary>
        /// 是否为机器人智能消息之ChatGPT
        /// </summary>
        public bool IsChatGPT { set; get; }

        /// <summary>
        /// 1 when the message was answered by the robot FAQ (秒答); ModChatItem.GetChatShellMessageReceiveCount counts these.
        /// </summary>
        public int IsFaq { get; set; }
    }
}
