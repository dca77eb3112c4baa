/*
 * Defines the numeric codes that name what an operation-log entry changed. Each name pairs a
 * category and an item, joined by an underscore. The values run from 1016001 to 1016032 in steps
 * of one, in declaration order.
 */
using System;

namespace DorreBex.Code.Common.OperationLogs
{
    /// <summary>
    /// 记录操作内容
    /// </summary>
    [Serializable]
    public enum PubOperationContent
    {
        账号绑定_微信公众号 = 1016001,
        对话设置_对话记录 = 1016002,
        对话设置_内部对话 = 1016003,
        对话设置_发送敏感词 = 1016004,
        对话设置_屏蔽对话 = 1016005,
        对话设置_对话转机器人 = 1016006,
        对话设置_机器人学习 = 1016007,
        对话设置_客服超时离开 = 1016008,
        对话设置_历史记录 = 1016009,
        对话设置_访客留言 = 1016010,
        对话设置_访客档案统计 = 1016011,
        参数变更_客服状态变更 = 1016012,
        参数变更_分配规则 = 1016013,
        参数变更_离线方案 = 1016014,
        参数变更_防恶意 = 1016015,
        参数变更_敏感词 = 1016016,
        渠道对接_开启关闭 = 1016017,
        渠道对接_绑定 = 1016018,
        渠道对接_解绑 = 1016019,
        渠道对接_SDK接入 = 1016020,
        渠道对接_配置变更 = 1016021,
        渠道对接_到期提醒 = 1016022,
        渠道对接_疑似留电=1016023,
        渠道对接_访客留言=1016024,
        渠道对接_机器人配置变更 = 1016025,
        其他_微信小程序上传推广页 = 1016026,
        其他_新浪微博token到期 = 1016027,
        其他_机器人智慧包到期提醒 = 1016028,
        /// <summary>
        /// Categories do not occupy separate numeric ranges: this account-binding code follows the
        /// "other" codes, so a category cannot be picked out by a value range.
        /// </summary>
        账号绑定_群机器人 = 1016029,
        对话设置_留电提醒 = 1016030,
        参数变更_掉线提醒 = 1016031,
        渠道对接_验证码生成通知 = 1016032,
    }
}
