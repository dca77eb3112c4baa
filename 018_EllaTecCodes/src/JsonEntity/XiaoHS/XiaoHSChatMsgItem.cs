/*
 * Turns a chat message record whose fields are all strings into a ModChatMsgItem. The content goes
 * through XiaoHSHelper.ReplaceFaceToHtml, and the string codes in msgtype and msgsource are mapped
 * onto enum values. The time, tick and id are then copied across; cid, sid and mark1 are not
 * carried over.
 */
using System;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.JsonEntity.XiaoHS
{
    /*
         msgid: 消息编号
        msgtype：消息类型
        msgsource: 消息来源
        cid: 客户编号
        sid: 坐席编号
        createtime：消息生成时间
        tick: 时间
        content：消息内容
        mark1：备注1
        oname: 坐席名称
    */
    public class XiaoHSChatMsgItem
    {
        public ModChatMsgItem ToModChatMsgItem()
        {
            ModChatMsgItem target = new ModChatMsgItem();

            target.MsgContent = XiaoHSHelper.ReplaceFaceToHtml(this.content);

            #region 消息类型

            //3：卡片
            //8:历史会话图片
            string msgType = this.msgtype;
            // Codes are matched as exact strings, so a value such as "03", " 3" or null falls
            // through to the Text branch.
            if (msgType == "3")
            {
                target.MsgType = EnumMsgType.XiaoHSCard;
            }
            else if (msgType == "8")
            {
                target.MsgType = EnumMsgType.XiaoHSHistoryImg;
            }
            else if (msgType == "9")
            {
                target.MsgType = EnumMsgType.XiaoHSLiuZi;
            }
            else if (msgType == "10")
            {
                target.MsgType = EnumMsgType.XiaoHSLuoDi;
            }
            else if (msgType == "11")
            {
                target.MsgType = EnumMsgType.XiaoHSJyk;
            }
            else
            {
                target.MsgType = EnumMsgType.Text;
            }

            #endregion


            #region 来源

            //1：客人
            //2:坐席
            //其他：系统

            string msgSource = this.msgsource;
            // Only "1" and "2" are recognised sources; any other value, including null, is treated
            // as a system message.
            if (msgSource == "1")
            {
                target.MsgSource = EnumMsgSource.Visitor;
            }
            else if (msgSource == "2")
            {
                target.MsgSource = EnumMsgSource.Operator;

                // The operator name is filled in only for source "2". If BelnoRix.IsNotEmpty
                // rejects oname, the name falls back to "客服".
                target.MsgOperator = BelnoRix.IsNotEmpty(this.oname) ? this.oname : "客服";
            }
            else
            {
                target.MsgSource = EnumMsgSource.System;
            }

            #endregion

            // Convert.ToDateTime returns DateTime.MinValue for a null createtime and throws
            // FormatException for text it cannot parse.
            target.MsgTime = Convert.ToDateTime(this.createtime);
            // tick is copied as a raw string, with no parsing or check against createtime.
            target.Ticks = this.tick;
            target.MsgID = this.msgid;

            return target;
        }

        public string msgid { get; set; }//消息编号

        public string msgtype { get; set; }//消息类型

        /*
         1：客人
         2：坐席
         其他：系统
         */
        public string msgsource { get; set; }//消息来源

        public string cid { get; set; }//客户编号

        public string sid { get; set; }//坐席编号

        public string createtime { get; set; }//时间

        public string tick { get; set; }//时间

        public string content { get; set; }//消息内容

        public string mark1 { get; set; }//备注

        public string oname { get; set; }//坐席名称


    }
}
