/*
 * Builds the preview text and "HH:mm" time shown for a chat's most recent relevant message.
 * GetLastInfo chooses one message from MsgList by its source, according to type. Evaluation,
 * leave-message and phone-message entries get fixed labels; other messages are labelled by message
 * type or turned into display text. Text messages are then processed per AppType: a QQ prefix is
 * stripped, a WeChat JSON payload is inspected, or the content is URL- and HTML-decoded. If
 * nothing qualifies, the outputs keep their defaults: empty text and NewTime.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModChatItem
    {
        ///<summary>
        /// 获取最后的文本和时间
        ///</summary>
        public void GetLastInfo(out string lastmsg, out string lasttime, int type, bool isshowbiaoqiang)
        {
            // These defaults are what the caller gets when the list is null, no message matches,
            // or one of the early returns below is taken, so lasttime stays at the chat's NewTime
            // in those cases.
            lastmsg = "";
            lasttime = NewTime.ToString("HH:mm");
            //基础信息
            var msgs = MsgList.GetNewInstanceList();
            if (msgs != null)
            {
                // type 1 keeps only the last visitor message and type 2 only the last operator
                // message; any other value uses the broader filter below.
                bool istoperator = type == 1;  //是否推送给客服
                bool isrobot = type == 2;      //是否是机器人对话
                // This broader filter is the only path on which Evaluate, LeaveMsg and
                // LeaveTelephone messages can be picked, because the type 1 and type 2 filters
                // replace it.
                var lastmsgitem = msgs.Where(o =>
                    (o.MsgSource == EnumMsgSource.Operator || o.MsgSource == EnumMsgSource.Visitor || o.MsgSource == EnumMsgSource.Evaluate || o.MsgSource == EnumMsgSource.LeaveMsg || o.MsgSource == EnumMsgSource.LeaveTelephone)).LastOrDefault();
                if (istoperator)
                {
                    lastmsgitem = msgs.Where(o => o.MsgSource == EnumMsgSource.Visitor).LastOrDefault();
                }
                else if (isrobot)
                {
                    lastmsgitem = msgs.Where(o => o.MsgSource == EnumMsgSource.Operator).LastOrDefault();
                }
                if (lastmsgitem != null)
                {
                    // These three sources return at once with a fixed label and do not set
                    // lasttime from the message, so the time shown is still NewTime.
                    if (lastmsgitem.MsgSource == EnumMsgSource.Evaluate)
                    {
                        //评价
                        lastmsg = "评价消息";
                        return;
                    }
                    if (lastmsgitem.MsgSource == EnumMsgSource.LeaveMsg)
                    {
                        //留言
                        lastmsg = "留言消息";
                        return;
                    }
                    if (lastmsgitem.MsgSource == EnumMsgSource.LeaveTelephone)
                    {
                        //留言电话
                        lastmsg = "您有一份电话留言！";
                        return;
                    }
                    // Only messages that reach the type switch report their own send time.
                    lasttime = lastmsgitem.MsgTime.ToString("HH:mm");
                    // Any MsgType value without a matching case falls to default and leaves
                    // lastmsg empty.
                    var fromtype = (EnumMsgType)lastmsgitem.MsgType;

#region 消息类型
                    switch (fromtype)
                    {
                        case EnumMsgType.Text:
                            // "[QQ]:" is five characters, so Substring(5) turns "[QQ]:hello" into
                            // "hello".
                            if (AppType == EnumAppType.QQKF && lastmsgitem.MsgSource == EnumMsgSource.Operator && lastmsgitem.MsgContent.StartsWith("[QQ]:"))
                            {
                                //qq客服
                                lastmsg = lastmsgitem.MsgContent.Substring(5);
                                // On this path faces are converted first and then removed when
                                // isshowbiaoqiang is false; the else branch removes first and then
                                // converts.
                                lastmsg = WXFaceHelper.ReplaceWXFaceToHtml(lastmsg, true);
                                lastmsg = isshowbiaoqiang ? lastmsg : RemoveBiaoqingStr(lastmsg);
                            }
                            else
                            {
                                // This result is the final text unless the WeChat or XIAOHS block
                                // below replaces it.
                                lastmsg = WXFaceHelper.ReplaceSwtWXFaceToHtml(isshowbiaoqiang ? lastmsgitem.MsgContent : RemoveBiaoqingStr(lastmsgitem.MsgContent), true);
                            }
                            //微信判断消息类型
                            if (AppType == EnumAppType.WeChat)
                            {
                                try
                                {
                                    // For WeChat the content is read as JSON, and the msg_type
                                    // field decides the label, which replaces the text computed
                                    // above.
                                    var json = BelnoRix.ToJObject(lastmsgitem.MsgContent, true);
                                    switch (Convert.ToString(json["msg_type"]))
                                    {
                                        case "text":
                                            // Only the "text" case shows real content, taken from
                                            // the "content" field with the same face handling as
                                            // the other text paths.
                                            lastmsg = WXFaceHelper.ReplaceWXFaceToHtml(Convert.ToString(json["content"]), true);
                                            lastmsg = isshowbiaoqiang ? lastmsg : RemoveBiaoqingStr(lastmsg);
                                            break;
                                        case "image":
                                            lastmsg = "图片消息";
                                            break;
                                        case "news":
                                            lastmsg = "图文消息";
                                            break;
                                        case "voice":
                                            lastmsg = "语音消息";
                                            break;
                                        case "video":
                                            lastmsg = "视频消息";
                                            break;
                                        case "file":
                                            lastmsg = "[文件]";
                                            break;
                                        case "location":
                                            lastmsg = "[位置]";
                                            break;
                                        case "link":
                                        case "mall":
                                            lastmsg = "[购物卡片]";
                                            break;
                                        case "choice":
                                        case "surveyLinkCard":
                                            lastmsg = "[调查问卷]";
                                            break;
                                        case "tip":
                                        case "offline":
                                            lastmsg = "[使用帮助]";
                                            // An unlisted msg_type matches no case and leaves the
                                            // text from the earlier branches unchanged.
                                            break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // If parsing fails, the error is logged with the text computed
                                    // so far, and that text is kept as the result.
                                    ErrorLog.AddErrorLog(ex, "解析消息出错：" + lastmsg);
                                }
                            }
                            // XIAOHS replaces the whole result with decoded raw content, so face
                            // conversion and isshowbiaoqiang have no effect for this app type.
                            if (AppType == EnumAppType.XIAOHS)
                            {
                                // URL decoding runs before HTML decoding: "%26lt%3B" becomes
                                // "&lt;" and then "<".
                                lastmsg = HttpUtility.UrlDecode(Convert.ToString(lastmsgitem.MsgContent));
                                lastmsg = HttpUtility.HtmlDecode(lastmsg);
                            }
                            break;
                        // Every case from here on ignores AppType and isshowbiaoqiang; most set a
                        // fixed label.
                        case EnumMsgType.Voice:
                        case EnumMsgType.WeiboVoice:
                            lastmsg = "语音消息";
                            break;
                        case EnumMsgType.Image:
                        case EnumMsgType.DouYinKFEmojo:
                        case EnumMsgType.WeiboImage:
                            lastmsg = "图片消息";
                            break;
                        case EnumMsgType.File:
                            lastmsg = "文件消息";
                            break;
                        case EnumMsgType.Video:
                        case EnumMsgType.WeiboVideo:
                            lastmsg = "视频消息";
                            break;
                        case EnumMsgType.ClickMenu:
                        case EnumMsgType.WeiboMenuClick:
                            lastmsg = "点击菜单消息";
                            break;
                        case EnumMsgType.Location:
                        case EnumMsgType.WeiboLocation:
                            lastmsg = "地理位置消息";
                            break;
                        case EnumMsgType.ImageText:
                            lastmsg = "图文消息";
                            break;
                        case EnumMsgType.NMGoods:
                            lastmsg = "发来几件商品";
                            break;
                        case EnumMsgType.NMYouhuiQuan:
                            lastmsg = "优惠券消息";
                            break;
                        case EnumMsgType.NMAnLi:
                            lastmsg = "案例消息";
                            break;
                        case EnumMsgType.WeiboText:
                            // Weibo text is read from the "text" field of the JSON content; if
                            // that field is absent, Convert.ToString(null) returns an empty
                            // string.
                            lastmsg = Convert.ToString(BelnoRix.ToJObject(lastmsgitem.MsgContent, true)["text"]);
                            break;
                        case EnumMsgType.WeiboComment:
                            lastmsg = "微博被评论";
                            break;
                        case EnumMsgType.WeiboAttitude:
                            lastmsg = "赞了微博";
                            break;
                        case EnumMsgType.WeiboArticle:
                            lastmsg = "文章微博";
                            break;
                        // Unhandled types keep lastmsg empty, although lasttime has already been
                        // set from the message.
                        default:
                            break;
                    }
#endregion
                }
            }
        }
    }
}
