/*
 * Converts one chat-message record, whose fields are all strings, into a ModChatMsgItem.
 * ToModChatMsgItem maps fixed msgtype and msgsource values to enums, parses the time text, and
 * passes the content through DouYinKFHelper.ReplaceFaceToHtml. It then swaps a fixed image address
 * in that content for a local image path.
 */
using System;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.JsonEntity.DouYin
{
    /// <summary>
    /// 	消息	
    /// </summary>
    public class DouYinChatMsgItem
    {
        /// <summary>
        ///msgid	是	消息ID	
        /// </summary>
        public string msgid { set; get; }

        /// <summary>
        /// 	msgtype	是	消息类型	message
        /// </summary>
        public string msgtype { set; get; }

        /// <summary>
        ///        	msgsource	否	消息来源	visitor通过小店进来的客户；wxuser通过微信进来的客户
        /// 
        /// </summary>
        public string msgsource { set; get; }

        /// <summary>
        ///cid	否	会话ID	com(com开头)：客户会话；sys：系统会话，一般没有会话的情况下都是系统消息
        /// </summary>
        public string cid { set; get; }

        /// <summary>
        ///        	sid	否	客服ID	格式：cs(如果这字段没有，则默认为cs)
        /// 
        /// </summary>
        public string sid { set; get; }

        /// <summary>
        ///createtime	是	消息时间	2020-11-18 10:57:51
        /// </summary>
        public string createtime { set; get; }

        /// <summary>
        ///        	tick	是	消息时间戳	13位	
        /// 
        /// </summary>
        public string tick { set; get; }

        /// <summary>
        ///content	是	消息内容	
        /// </summary>
        public string content { set; get; }


        /// <summary>
        /// Read only for messages whose msgsource is "cs", where a non-empty value becomes the
        /// operator name.
        /// </summary>
        public string mark1 { set; get; }


        public ModChatMsgItem ToModChatMsgItem()
        {
            var item = new ModChatMsgItem();
            item.MsgID = this.msgid;

            // Only these two exact msgtype strings get special types; any other value, including
            // null, becomes Text.
            if (this.msgtype == "im_to_host_card_msg")
                item.MsgType = EnumMsgType.DouyinMiniCard;
            else if (this.msgtype == "txt_to_kf_emoji")
                item.MsgType = EnumMsgType.DouYinKFEmojo;
            else
                item.MsgType = EnumMsgType.Text;

            // Only "visitor" and "cs" are recognised; any other msgsource, including null, is
            // treated as a system message.
            if (msgsource == "visitor")
                item.MsgSource = EnumMsgSource.Visitor;
            else if (msgsource == "cs")
            {
                item.MsgSource = EnumMsgSource.Operator;
                // An empty mark1 falls back to a fixed operator label.
                item.MsgOperator = this.mark1.IsNotEmpty() ? this.mark1 : "抖音";
            }
            else item.MsgSource = EnumMsgSource.System;

            // Convert.ToDateTime gives DateTime.MinValue for a null string and throws
            // FormatException for text it cannot parse.
            item.MsgTime = Convert.ToDateTime(createtime);

            // The timestamp is kept as text and is not parsed.
            item.Ticks = this.tick;

            item.MsgContent = Common.DouYinKFHelper.ReplaceFaceToHtml(this.content);

            // The check runs on the already converted content, and Replace swaps every occurrence
            // for the relative path image/productmsg.png.
            bool IsProductMsg = item.MsgContent.Contains("http://package-assets.bytedance.net/douyin/im/douyin_im_core_web_sdk/product.png");
            if (IsProductMsg)
            {
                // 通过抖音小店进来的消息为http://package-assets.bytedance.net/douyin/im/douyin_im_core_web_sdk/product.png
                item.MsgContent = item.MsgContent.Replace("http://package-assets.bytedance.net/douyin/im/douyin_im_core_web_sdk/product.png", "image/productmsg.png");
            }
            return item;
        }
    }
}
