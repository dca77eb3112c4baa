using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModSwtPoolSyncItem
    {
        /// <summary>
        /// 接收到消息线程执行的事物
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ModChatMsgItem GetMsgItem(int kind, string text, string operatorname,
           string id, DateTime time, ModChatItem chatitem, bool issystemautomsg, EnumMsgType msgtype,
            bool iscanchehui = false)
        {
            // For these three apps, text containing '|' yields null rather than an item, so
            // callers must handle a null result.
            if (
          new List<EnumAppType> { EnumAppType.WeChat, EnumAppType.DouYinKF, EnumAppType.QQAdvert }.Contains(chatitem.AppType)
              && text.Contains("|"))
            {
                return null;
            }
            // This item is returned only if every step succeeds. Any exception in the body turns
            // the result into null.
            var temp = new ModChatMsgItem();
            try
            {
                if (chatitem.Status == EnumChatState.OoChating)
                {
                    // During an active chat, text in the form "operators|label" keeps only the
                    // label. If the first part names this chat's operator, the message is treated
                    // as kind 2.
                    var s = text.Split('|');
                    if (s.Length == 2)
                    {
                        text = s[1];//接待标签
                        if (s[0].Contains(chatitem.Operator))
                        {
                            kind = 2;
                        }
                    }
                }
                // The activity time is updated before any parsing, so it is kept even when a later
                // step throws.
                chatitem.LastActiveTime = time;
                //4月22号 发现个特殊标签中带有10137 ，不知道code为什么  备份注意
                if (text.Contains("10137") && (!text.Contains("765a1703f459ad3ba65092bb93624cc2")) && (!text.Contains("4d25ae9accdc5454d8798206b931cf57")))
                {
                    // The replacement applies only when neither of the two listed markers is
                    // present in the text.
                    // string.ConvertCode stands nowhere: text = text.Replace("10137", Host.ConvertCode(Convert.ToInt32("10137")));
                }
                var tempContent = string.Empty;
                if (msgtype == EnumMsgType.WeiboVoice)
                {
                    var data = text.ToJObject();
                    if (data != null)
                    {
                        string voicefileName = Convert.ToString(data["VoiceFile"]); ;
                        // Voice messages become a placeholder tag that carries the voice file name
                        // between the $ signs. The recognised text goes to EmbedContent later.
                        text = "[view_shop_task voice_$" + voicefileName + "$]";
                        tempContent = Convert.ToString(data["VoiceContent"]);
                        if (data.ContainsKey("QuoteContent"))
                        {
                            temp.QuoteContent = Convert.ToString(data["QuoteContent"]);
                        }
                    }


                }
                if (chatitem.AppType == EnumAppType.BDTG)//过滤百度
                {
                    if (text.Contains("alert") && text.Contains("clickType=codePage"))//不能自动回复
                    {
                        // BDTG.BDTGTools stands nowhere: string data = BDTG.BDTGTools.ParaBDTGAlert(text);
                        // BDTG.BDTGTools stands nowhere: text = "[view_shop_task voice_$" + data + "$]";
                    }
                }

                if (chatitem.AppType == EnumAppType.SouGouTG)
                {
                    try
                    {
                        var isquestuin = chatitem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX;
                        // The loop is only a block that can be left with break. It always runs at
                        // most once.
                        while (true)
                        {
                            if (!isquestuin)
                            {
                                break;
                            }

                            // SouGouTG.SouGouTGTools stands nowhere: var issougouAlert = SouGouTG.SouGouTGTools.GetIsSouGouAlert(text);
                            // SouGouTG.SouGouTGTools stands nowhere: if (issougouAlert)
                            // SouGouTG.SouGouTGTools stands nowhere: {
                                // SouGouTG.SouGouTGTools stands nowhere: var data = SouGouTG.SouGouTGTools.GetOneParContent(text);
                                // SouGouTG.SouGouTGTools stands nowhere: text = "[view_shop_task voice_$" + data + "$]";
                                // SouGouTG.SouGouTGTools stands nowhere: break;
                            // SouGouTG.SouGouTGTools stands nowhere: }

                            break;

                        }
                    }
                    catch
                    {
                    }
                }

                // Voice text is split on '|', and the third part holds the JSON tag with the
                // storage URL. Fewer than three parts leaves the text unchanged apart from the
                // type.
                if (text.Contains("richvoice_action"))
                {
                    //语音消息
                    msgtype = EnumMsgType.Voice;
                    var repeatarry = text.Split('|');
                    if (repeatarry.Length >= 3)
                    {
                        var voicetag = repeatarry[2];
                        if (voicetag != null)
                        {
                            var downurl = voicetag.Substring(voicetag.IndexOf("storage_url\":\"", StringComparison.Ordinal) + 14);
                            downurl = downurl.Substring(0, downurl.IndexOf("\"", StringComparison.Ordinal));
                            temp.VoiceUrl = downurl;
                            JObject PushMessage = new JObject();
                            PushMessage["COCustomerID"] = chatitem.COCustomerID;
                            PushMessage["VoiceTag"] = voicetag;
                            PushMessage["VoiceTagUrl"] = downurl;
                            PushMessage["Id"] = id.ToString();
                            PushMessage["VisitorId"] = 0;
                            PushMessage["Content"] = tempContent;
                            // The page receives the customer, the tag, the URL and the message id
                            // so it can render the voice message.
                            this.ExecuteJavaScript("PostMessage_richvoice_action(" + PushMessage.ToString(Formatting.None) + ")", "EmitMsg");
                        }
                    }

                }
                //支持百度语音识别分析
                if (chatitem.AppType == EnumAppType.WeChat)
                {
                    if (text.Contains("typeSounld"))
                    {
                        try
                        {
                            // 当前是微信客户端IM聊天的对话
                            if (text.Contains("richvoice_action"))
                            {
                                // Keeps the text up to and including "typeSounld" (10 characters),
                                // so that only the JSON part is parsed.
                                text = text.Substring(0, text.IndexOf("typeSounld") + 10);
                            }
                            var in_data = text.ToJObject();
                            if (in_data != null)
                            {
                                // The host is rewritten before the URL is extracted, so both the
                                // page and VoiceUrl get the rewritten host.
                                var voicetag = Convert.ToString(in_data["richvoice_action"]).Replace(SystemPara.SWT_WXBIZ_SERVER_HOSTMoni, SystemPara.SWT_WXBIZ_SERVER_HOST);
                                if (voicetag != null)
                                {
                                    var VoiceUrl = voicetag.Substring(voicetag.IndexOf("storage_url\":\"", StringComparison.Ordinal) + 14);
                                    VoiceUrl = VoiceUrl.Substring(0, VoiceUrl.IndexOf("\"", StringComparison.Ordinal));
                                    temp.VoiceUrl = VoiceUrl;
                                    JObject data20 = new JObject();
                                    data20["COCustomerID"] = chatitem.COCustomerID;
                                    data20["VoiceTag"] = voicetag;
                                    data20["VoiceTagUrl"] = VoiceUrl;
                                    data20["Id"] = id.ToString();
                                    data20["VisitorId"] = 0;
                                    data20["Content"] = tempContent;
                                    this.ExecuteJavaScript("PostMessage_richvoice_action(" + data20.ToString(Formatting.None) + ")", "EmitMsg");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "textErrorLog");
                        }
                    }
                    // Keeps everything from the first "&amp;" onward and then removes every
                    // "&amp;". For example, "a&amp;b&amp;c" becomes "bc".
                    if (text.Contains("&amp;"))
                    {
                        try
                        {
                            text = text.Substring(text.IndexOf("&amp;")).Replace("&amp;", "");
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                if (chatitem.AppType == EnumAppType.XiaoyuXiaoke)
                {
                    if (text.Contains("typeSounld"))
                    {
                        try
                        {
                            var jo = text.ToJObject();
                            if (jo != null)
                            {
                                // The stored path is joined to the host here. The slice below
                                // still looks for the storage_url marker inside this joined
                                // string.
                                string VoiceUrl = SystemPara.SWT_XYXK_HOST + Convert.ToString(jo["richvoice_action"]["storage_url"]);
                                if (VoiceUrl != null)
                                {
                                    var tagurl = VoiceUrl.Substring(VoiceUrl.IndexOf("storage_url\":\"", StringComparison.Ordinal) + 14);
                                    tagurl = tagurl.Substring(0, tagurl.IndexOf("\"", StringComparison.Ordinal));
                                    temp.VoiceUrl = tagurl;
                                    JObject voiceJo = new JObject();
                                    voiceJo["COCustomerID"] = chatitem.COCustomerID;
                                    voiceJo["VoiceTag"] = VoiceUrl;
                                    voiceJo["VoiceTagUrl"] = tagurl;
                                    voiceJo["Id"] = id.ToString();
                                    voiceJo["VisitorId"] = 0;
                                    voiceJo["Content"] = tempContent;
                                    this.ExecuteJavaScript("PostMessage_richvoice_action(" + voiceJo.ToString(Formatting.None) + ")", "EmitMsg");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ErrorLog.AddErrorLog(ex, "textErrorLog");
                        }
                    }
                }

                // && binds tighter than ||, so kind 15 always enters this block. Kind 3 enters
                // only when FetchImgTag finds nothing and the text contains "<img" somewhere after
                // its start.
                if (kind == 15 || kind == 3 && StringUtil.FetchImgTag(text).Length == 0 && (!text.Trim().StartsWith("<img")) && (text.Contains("<img")))
                {
                    try
                    {
                        // For kind 3 this test is always true, because the outer condition already
                        // required "<img". Only kind 15 text without "<img" reaches the File
                        // branch below.
                        if (text.Trim().StartsWith("<img") || text.Contains("<img"))
                        {
                            msgtype = EnumMsgType.Image;
                            JObject jo = new JObject();
                            var hn = StringUtil.FetchImgTag(text);
                            if (hn.Contains("{\"_source\""))
                            {
                                jo["ImgDetail"] = hn.Substring(hn.IndexOf("{\"_source\"") + 30);
                            }
                            else
                            {
                                jo["ImgDetail"] = "";
                            }
                            var imglink = StringUtil.GetHtmlATagUrl(text);
                            //兼容添加客服链接信息
                            if (imglink.Count > 0)
                            {
                                jo["ImgLink"] = EncodeScriptStringContent(imglink[0]);
                            }
                            else
                            {
                                jo["ImgLink"] = "";
                            }
                            var imglist = StringUtil.GetHtmlImgTagUrl(text);
                            if (imglist.Count > 0)
                            {
                                var imgurl = imglist[0];
                                jo["ImgOrg"] = imgurl;
                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: if (SwtLoginResult != null)
                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: {
                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: try
                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: {
                                        // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: // The download runs in the background so the message
                                        // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: // returns without waiting for it. This path never sets
                                        // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: // ImgLocal, and download failures are only logged.
                                        // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: new TaskFactory().StartNew(() =>
                                        // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: {
                                            // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: try
                                            // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: {
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: string filename = "";
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: var array = imgurl.Split('?')[1].Split('&');
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: var suffex = imgurl.Split('/')[imgurl.Split('/').Length - 1];
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: suffex = "?" + suffex;
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: foreach (var first in array)
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: {
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: if (first.StartsWith("code"))
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: {
                                                        // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: // The first code= parameter wins because the loop
                                                        // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: // breaks on it.
                                                        // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: filename = SiteId + first.Split('=')[1] + suffex;//拼接图片名称
                                                        // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: break;
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: }
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: }
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: string down_url = "";
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: if (string.IsNullOrWhiteSpace(down_url))
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: {
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: // For these two sites, tiny images ending in
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: // size=8_8 are fetched through the H5 services proxy
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: // instead of directly.
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: if ((SiteId == "2d1ce288" || SiteId == "c39256bca735bdfbe4a9e4f7df25a512") && imgurl.EndsWith("size=8_8"))
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: {
                                                        // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: down_url = Host.H5ServicesHost + "durik9/swt-other/WeChat/Image?url=" + imgurl;
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: }
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: else
                                                        // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: down_url = imgurl;
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: }
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: if (!string.IsNullOrWhiteSpace(down_url))
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: {
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: // Relative URLs are made absolute against the H5
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: // services host.
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: if (!down_url.StartsWith("http"))
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: {
                                                        // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: down_url = Host.H5ServicesHost + down_url;

                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: }
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: UtilImages UtilImages = new UtilImages();
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: // When no code= parameter was found, the URL's query
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: // string is used as the cache name instead.
                                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: UtilImages.Fetch(((filename == null || filename.Length <= 0) ? new Uri(down_url).Query : filename), down_url, "");
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: }
                                            // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: }
                                            // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: catch (Exception ex)
                                            // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: {
                                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: ErrorLog.AddErrorLog(ex, FileOperatType.IMG_DownFaliu.ToString());
                                            // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: }
                                        // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: });
                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: }
                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: catch (Exception ex)
                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: {
                                        // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: ErrorLog.AddErrorLog(ex, "非移动版异常，按照文本返回");
                                    // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: }
                                // UtilImages/Host.H5ServicesHost/FileOperatType stand nowhere: }
                            }
                            else
                            {
                                jo["ImgOrg"] = "";
                            }

                            // From here on the content is JSON with ImgDetail, ImgLink and ImgOrg
                            // rather than HTML.
                            text = jo.ToString(Formatting.None);
                            ErrorLog.AddLog("接收到消息线程-图片处理后：" + text);
                        }
                        else
                        {
                            msgtype = EnumMsgType.File;
                            JObject jo = new JObject();
                            var hn = StringUtil.FetchImgTag(text);
                            jo["ImgDetail"] = hn.Substring(hn.IndexOf("{\"_source\"") + 30);

                            var imglink = StringUtil.GetHtmlATagUrl(text);

                            //兼容添加客服链接信息
                            if (imglink.Count > 0)
                            {
                                jo["ImgLink"] = imglink[0];
                            }
                            else
                            {
                                jo["ImgLink"] = "";
                            }
                            text = jo.ToString(Formatting.None);
                        }
                    }
                    catch (Exception ec)
                    {

                        ErrorLog.AddErrorLog(ec, "坐席插件收消息图片转换异常，原文本：");
                    }

                }
                //百度处理图片消息
                if ((chatitem.AppType == EnumAppType.WKB || chatitem.AppType == EnumAppType.LKB || chatitem.AppType == EnumAppType.BDMA) && text.Contains("[view_shop_task img_") && !text.Contains("$size=120"))
                {
                    // Only text with exactly one image URL is turned into an image item. Otherwise
                    // the text stays as it is.
                    if (StringUtil.GetHtmlImgTagUrl(text).Count == 1)
                    {
                        JObject ComMsg = new JObject();
                        msgtype = EnumMsgType.Image;
                        var imglist = StringUtil.GetHtmlImgTagUrl(text);
                        if (imglist.Count > 0)
                        {
                            ComMsg["ImgOrg"] = imglist[0];
                        }
                        else
                        {
                            ComMsg["ImgOrg"] = "";
                        }
                        text = ComMsg.ToString(Formatting.None);
                    }
                }
                //百度推广移动版和360手机助手以第一个图片为主
                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: if (((chatitem.AppType == EnumAppType.BDTG && (EnumBdtgSourceType)chatitem.BaiduTuiGuangInfo.SourceType != EnumBdtgSourceType.BDTGPC)
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: || (chatitem.AppType == EnumAppType.SouGouTG && ((EnumSoGouTG.EnumSoGouTGSourceType)chatitem.SoGouTGInfo.SourceType) != EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouPC)
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: || (chatitem.AppType == EnumAppType.ByteDanceTG || chatitem.AppType == EnumAppType.QQAdvert))
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: && text.Contains("[view_shop_task img_") && StringUtil.FetchImgTag(text).Length == 0)
                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: msgtype = EnumMsgType.Image;
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: JObject Comjo = new JObject();
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: string anothorUrl = string.Empty;
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: if (chatitem.AppType == EnumAppType.BDTG)
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: anothorUrl = SystemPara.SWT_BDTG_SERVER_HOST + "/image/pic/";
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: else if (chatitem.AppType == EnumAppType.ByteDanceTG)
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: anothorUrl = SystemPara.SWT_ZD_SERVER_HOST + "/getimage?image_id=";
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: else if (chatitem.AppType == EnumAppType.SouGouTG)
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: anothorUrl = SystemPara.SWT_SOUGOU_SERVER_HOST + "/sct/img/show";
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: else if (chatitem.AppType == EnumAppType.QQAdvert)
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: anothorUrl = SystemPara.SWT_QQG_SERVER_HOST + "/";
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // Operator messages (kind 2) ask for the large size, and all others ask for
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // the middle size.
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: Comjo["ImgDetail"] = StringUtil.HandleImgUrl(SiteId, UserID, WeChatPublicAuthorizationDetailID, anothorUrl,
                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: text, kind == 2 ? "large" : "middle");

                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: var imglist = StringUtil.GetHtmlImgTagUrl(text);
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: if (imglist.Count > 0)
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: string imgSrc = imglist[0];
                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: Comjo["ImgOrg"] = imglist[0];
                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: try
                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: string filename = "";
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // The query is lower-cased before parsing, so the token and Source
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // parameters are matched in lower case. A missing token falls back to
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // a new GUID so the name stays unique.
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: if (imgSrc.ToLower().Contains("token="))
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: string query = imgSrc.ToLower().Split('?')[1];
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: string token = null;
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: string suffex = ".jpg";
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: string[] value = query.Split('&');
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: foreach (var v in value)
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: if (v.Contains("token="))
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: token = v.Replace("token=", "");
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: if (v.Contains("Source"))
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // A Source parameter replaces the default .jpg suffix with
                                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // the text that follows "Source".
                                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: suffex = v.Replace("Source", "");
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: if (string.IsNullOrEmpty(token))
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: token = Guid.NewGuid().ToString();
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: filename = token + suffex;
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: else
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: filename = imgSrc.Split('/')[imgSrc.Split('/').Length - 1];
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: if (!Path.HasExtension(filename))
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // A path segment without an extension is replaced by a
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // tick-count name ending in .jpg.
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: filename = Environment.TickCount + ".jpg";
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // The SiteId prefix keeps the same file name from different sites
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // apart, and invalid path characters are replaced.
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: filename = ToLocalImageFileName(SiteId + filename);
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // The file is downloaded here only for this one site. For other sites
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // ImgLocal is set only if the file already exists.
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: if (!File.Exists(filename) && string.Equals(SiteId, "2d1ce288", StringComparison.OrdinalIgnoreCase))
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: FileUtil.DownloadFileWithBreakPoint(imgSrc, filename, null, "");
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: if (File.Exists(filename))
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: FileInfo fileinfo = new FileInfo(filename);
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: Image img = Image.FromFile(filename);
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // A thumbnail is made when the file is over 1024 KB after
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // rounding, or when either side is over 500 px. For example,
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // 1,100,000 bytes rounds to 1074 KB, so it gets a thumbnail.
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: if (Math.Round(fileinfo.Length / 1024d) > 1024d || img.Width > 500 || img.Height > 500)
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // Inserts _thumb before the extension: "abc.jpg" becomes
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: // "abc_thumb.jpg". ImgLocal then points at the thumbnail.
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: string tempfilepath = filename.Replace(fileinfo.Extension, "_thumb" + fileinfo.Extension);
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: img.Save(tempfilepath);
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: filename = tempfilepath;
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: else
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: img.Dispose();
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: Comjo["ImgLocal"] = filename;
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: catch (Exception ex)
                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: {
                            // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: ErrorLog.AddErrorLog(ex, "非移动版异常，按照文本返回");
                        // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: else Comjo["ImgOrg"] = "";

                    // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: text = Comjo.ToString(Formatting.None);
                // EnumBdtgSourceType.BDTGPC/StringUtil.FetchImgTag stands nowhere: }
                // Only the new smart-consult Baidu source converts kinds 2, 3 and 31.
                if ((chatitem.AppType == EnumAppType.BDTG && (int)chatitem.BaiduTuiGuangInfo.SourceType == (int)EnumBdtgSourceType.NewZhiNengZiXun && (kind == 2 || kind == 3 || kind == 31)))
                {
                    // string.JsBDZhiNengZiXun stands nowhere: text = text.JsBDZhiNengZiXun();
                }

                if (chatitem.AppType == EnumAppType.ByteDanceTG && (kind == 2 || kind == 3 || kind == 31))
                {
                    // string.JsZhiDianDouYin stands nowhere: text = text.JsZhiDianDouYin();
                }

                if (chatitem.AppType == EnumAppType.SouGouTG)//搜狗推广
                {

                    try
                    {
                        var isquestuin = chatitem.SoGouTGInfo.SourceType == EnumSoGouTG.EnumSoGouTGSourceType.Chat_SoGouZNZX;
                        while (true)
                        {
                            if (!isquestuin)
                            {
                                break;
                            }
                            // Kinds 2 and 3 are left as they are. Only other kinds get the
                            // question value conversion.
                            if (kind == 2 || kind == 3)
                            {
                                break;
                            }
                            // string.JsQuestUinSouGouTG stands nowhere: text = text.JsQuestUinSouGouTG();//转化文本中的提问值、、
                            break;
                        }
                    }
                    catch
                    {
                    }
                }


                //判断文本是否是地理位置类型
                if (text.Contains("![LOCATION]") && new List<EnumAppType> { EnumAppType.WKB, EnumAppType.TouTiao, EnumAppType.DouYin }.Contains(chatitem.AppType))
                {
                    var locationArray = (from m in text.Split(new string[] { "![LOCATION]" }, StringSplitOptions.RemoveEmptyEntries).ToList()
                                         select m).ToList();
                    // Splitting on the marker leaves the text before the first marker at index 0,
                    // and that entry is dropped. For
                    // "x![LOCATION]Park![LOCATION]a![LOCATION]30.1![LOCATION]120.2" the list
                    // becomes [Park, a, 30.1, 120.2]. Index 1 is not used.
                    locationArray.RemoveAt(0);
                    for (int i = 0; i < locationArray.Count; i++)
                    {
                        locationArray[i] = Uri.UnescapeDataString(locationArray[i]);
                    }
                    JObject locationJson = new JObject();
                    locationJson["label"] = locationArray[0];
                    locationJson["latitue"] = locationArray[2];
                    locationJson["longitude"] = locationArray[3];
                    text = locationJson.ToString(Formatting.None);
                    msgtype = EnumMsgType.WXMMLocatioin;
                }

                if (text.Contains("<CODE>![IMGMM"))
                {

                    // Removes the prefix and unescapes the rest, which is then used as the picture
                    // URL.
                    var pictureUrl = Uri.UnescapeDataString(text.Remove(0, "<CODE>![IMGMM".Length));
                    if (chatitem.AppType == EnumAppType.QQAdvert)
                    {
                        JObject ComMsg = new JObject();
                        msgtype = EnumMsgType.Image;
                        ComMsg["ImgOrg"] = pictureUrl;
                        text = ComMsg.ToString(Formatting.None);
                    }
                    else if (chatitem.AppType == EnumAppType.QQKF)
                    {
                        // QQKF payloads carry two more leading characters before the URL.
                        pictureUrl = pictureUrl.Remove(0, 2);
                        if (text.Contains("[view_shop_task img"))
                        {
                            JObject ComMsg = new JObject();
                            msgtype = EnumMsgType.Image;
                            ComMsg["ImgOrg"] = pictureUrl;
                            text = ComMsg.ToString(Formatting.None);

                        }
                        else if (text.Contains("[view_shop_task video"))
                        {
                            JObject jo = new JObject();
                            msgtype = EnumMsgType.Video;
                            jo["VideoUrl"] = pictureUrl;
                            text = jo.ToString(Formatting.None);
                        }
                        else if (text.Contains("[view_shop_task openfile"))
                        {
                            JObject jo = new JObject();
                            msgtype = EnumMsgType.File;
                            jo["ImgDetail"] = "";
                            jo["ImgLink"] = pictureUrl;
                            text = jo.ToString(Formatting.None);
                        }
                    }
                    else
                    {
                        string url = "";
                        var repeat = pictureUrl.Split('&');
                        foreach (var rep in repeat)
                        {
                            if (rep.Contains("token="))
                            {
                                url = rep.Replace("token=", "");
                            }
                            if (rep.Contains("imgScope="))
                            {
                                // imgScope=5 marks an image and any other value marks a file. If
                                // several imgScope entries appear, the last one wins.
                                if (rep.Replace("imgScope=", "").Equals("5"))
                                {
                                    msgtype = EnumMsgType.Image;
                                }
                                else
                                {
                                    msgtype = EnumMsgType.File;
                                }
                            }
                        }
                        JObject tempJo = new JObject();
                        tempJo["ImgDetail"] = "";
                        if (msgtype == EnumMsgType.Image)
                        {
                            tempJo["ImgOrg"] = pictureUrl;
                        }
                        else
                        {
                            tempJo["ImgLink"] = pictureUrl;
                        }
                        text = tempJo.ToString(Formatting.None);
                    }

                }

                // The [picMM] prefix is removed and the time is shown for this message.
                if (text.Contains("[picMM]"))
                {
                    text = text.Substring("[picMM]".Length);
                    temp.ShowTime = true;
                }
                if (chatitem.AppType == EnumAppType.DouYinKF || chatitem.AppType == EnumAppType.TouTiao)//抖音客服
                {
                    if (text.Contains("#2$"))
                    {
                        msgtype = EnumMsgType.Text;
                        // A fixed number of leading characters (here 2) is dropped before
                        // unescaping, whatever the position of the matched marker.
                        text = Uri.UnescapeDataString(text.Remove(0, 2));
                        //抖音标签显示
                        // string.DYTag stands nowhere: text = text.DYTag();
                    }
                    else if (text.Contains("#3$"))
                    {
                        msgtype = EnumMsgType.Image;
                    }
                    else if (text.Contains("#4$"))
                    {
                        msgtype = EnumMsgType.DouYinKFEmojo;
                        text = Uri.UnescapeDataString(text.Remove(0, 2));
                    }
                    if (chatitem.AppType == EnumAppType.DouYinKF)
                    {
                        if (text.Contains("#5$"))
                        {
                            msgtype = EnumMsgType.DouyinMiniCard;
                            // The card markers in this group drop 5 leading characters.
                            text = Uri.UnescapeDataString(text.Remove(0, 5));
                        }
                        else if (text.Contains("#100$"))
                        {
                            msgtype = EnumMsgType.KeepFundsCard;
                            text = Uri.UnescapeDataString(text.Remove(0, 5));
                        }
                        else if (text.Contains("#110$"))
                        {
                            msgtype = EnumMsgType.QuestionCard;
                            text = Uri.UnescapeDataString(text.Remove(0, 5));
                        }
                        else if (text.Contains("#120$"))
                        {
                            msgtype = EnumMsgType.QrCard;
                            text = Uri.UnescapeDataString(text.Remove(0, 5));
                        }

                    }
                }
                //快手客服卡片文字的转义判断
                if (chatitem.AppType == EnumAppType.KUAISHOU)
                {
                    if (text.Contains("#6$"))
                    {
                        msgtype = EnumMsgType.KfCard;
                        text = Uri.UnescapeDataString(text.Remove(0, 6));

                    }
                }
                //巨量客服文字的转义判断
                if (chatitem.AppType == EnumAppType.JULIANG)
                {
                    if (text.Contains("#2$"))
                    {
                        msgtype = EnumMsgType.JuliangliuZI;
                        text = Uri.UnescapeDataString(text.Remove(0, 2));
                    }
                    else if (text.Contains("#10$"))
                    {
                        msgtype = EnumMsgType.JuliangQcard;
                        text = Uri.UnescapeDataString(text.Remove(0, 2));
                    }

                }
                temp.MsgID = id;
                temp.MsgContent = text;

                temp.MsgType = msgtype;
                // The source is derived from kind. Later steps can still override it.
                temp.MsgSource = ConvertClientType(kind);
                temp.IsCanCheHui = iscanchehui;
                if (temp.MsgSource == EnumMsgSource.Operator)
                {
                    // Operator messages are flagged as another operator's when the logged-in user
                    // id does not contain the operator name.
                    temp.IsOtherOperator = !UserID.Contains(operatorname);
                }
                temp.MsgTime = time;
                temp.MsgKind = kind;
                temp.IsSystemAutoMsg = issystemautomsg;
                // An empty operator name falls back to the chat's operator. The robot check
                // requires both names to match.
                temp.MsgOperator = string.IsNullOrEmpty(operatorname) ? chatitem.Operator : operatorname;
                temp.IsRobot = chatitem.Operator.Contains("robot") && chatitem.Operator.Contains(temp.MsgOperator);

                if (temp.MsgType == EnumMsgType.CiteMsg)
                {
                }
                // A visitor message whose operator matches both the guideline and the chat
                // operator during an active chat is shown as an operator message.
                // ModChatItem.CustomerCompareGuideLine stands nowhere: if (temp.MsgOperator.Contains(chatitem.CustomerCompareGuideLine) && temp.MsgSource == EnumMsgSource.Visitor && chatitem.Status == EnumChatState.OoChating && temp.MsgOperator.Contains(chatitem.Operator))
                // ModChatItem.CustomerCompareGuideLine stands nowhere: {
                    // ModChatItem.CustomerCompareGuideLine stands nowhere: temp.MsgSource = EnumMsgSource.Operator;
                // ModChatItem.CustomerCompareGuideLine stands nowhere: }

                // This runs after MsgContent was assigned, so each branch writes MsgContent again. Only
                // #7 changes Type, and the other branches set the local msgtype after Type has
                // already been copied.
                if (chatitem.AppType == EnumAppType.DouYinKF)
                {
                    if (text.Contains("#11$"))
                    {
                        msgtype = EnumMsgType.Text;
                        text = Uri.UnescapeDataString(text.Remove(0, 2));
                        // string.DYTag stands nowhere: text = text.DYTag();
                        temp.MsgSource = EnumMsgSource.Operator;
                        temp.MsgOperator = "DYAutobot";
                        temp.MsgContent = text;
                    }
                    else if (text.Contains("#12$"))
                    {
                        msgtype = EnumMsgType.Text;
                        text = Uri.UnescapeDataString(text.Remove(0, 7));
                        // string.DYTag stands nowhere: text = text.DYTag();
                        temp.MsgSource = EnumMsgSource.Operator;
                        temp.MsgOperator = "CommodyCard";
                        temp.MsgContent = text;
                    }
                    else if (text.Contains("#13$"))
                    {
                        msgtype = EnumMsgType.Text;
                        text = Uri.UnescapeDataString(text.Remove(0, 2));
                        // string.DYTag stands nowhere: text = text.DYTag();
                        temp.MsgSource = EnumMsgSource.Operator;
                        temp.MsgContent = text;
                    }
                    else if (text.Contains("#7$"))
                    {
                        temp.MsgType = EnumMsgType.Video;
                        text = Uri.UnescapeDataString(text.Remove(0, 2));
                        temp.MsgContent = text;
                    }
                }
                if (chatitem.AppType == EnumAppType.KUAISHOU)
                {
                    // Kuaishou text gets the common conversion, and MsgContent and MsgType are rewritten
                    // from the local values.
                    // string.AppTypeCommonApplyTxt stands nowhere: text = text.AppTypeCommonApplyTxt();
                    temp.MsgContent = text;
                    temp.MsgType = msgtype;
                }
                if (chatitem.AppType == EnumAppType.XIAOHS)
                {
                    if (chatitem.AppType == EnumAppType.XIAOHS)
                    {
                        if (text.Contains("#6$"))
                        {
                            msgtype = EnumMsgType.XiaoHSCard;
                            text = Uri.UnescapeDataString(text.Remove(0, 5));
                        }
                        else if (text.Contains("#2$"))
                        {
                            msgtype = EnumMsgType.XiaoHSLiuZi;
                            text = Uri.UnescapeDataString(text.Remove(0, 5));
                        }
                        else if (text.Contains("#1$"))
                        {
                            msgtype = EnumMsgType.XiaoHSLuoDi;
                            text = Uri.UnescapeDataString(text.Remove(0, 5));
                        }
                        else if (text.Contains("#5$"))
                        {
                            msgtype = EnumMsgType.XiaoHSJyk;
                            text = Uri.UnescapeDataString(text.Remove(0, 5));
                        }
                    }
                    // MsgContent and MsgType are rewritten so that the XIAOHS card conversions take
                    // effect.
                    temp.MsgContent = text;
                    temp.MsgType = msgtype;
                }

                if (string.Equals(this.SiteId, "4dba69a9003dec928cc60f9e7473e3cd", StringComparison.OrdinalIgnoreCase) && text.Contains("&lt;[LC_REGEX]LC_REGEX&gt;"))
                {
                    // Only this site extracts hidden content. MsgContent is replaced by HiddenContent
                    // in either case.
                    Tuple<string, string> res = BelnoRix.FetchHtmlHiddenContent(text);
                    if (res != null)
                    {
                        temp.HiddenContent = res.Item2;
                    }
                    temp.MsgContent = temp.HiddenContent;
                }

                // EmbedContent holds the recognised voice text, or stays empty for other messages.
                temp.EmbedContent = tempContent; //兼容智能语音文本写入字段

                // Only messages at or after the login time change chat state, so history loaded on
                // login does not reset the robot flag or the contact hint.
                if (time >= this.SiteLoginTime)
                {

                    if (string.Equals(chatitem.COCustomerID, AsApplication.CurrentChatInfo.OperatorId, StringComparison.OrdinalIgnoreCase) && chatitem.IsRobotFlag && !chatitem.COSessionState)
                    {
                        chatitem.IsRobotFlag = false;
                    }
                    // The contact hint is written only while Telephone is empty, so the first hint
                    // stays until it is cleared.
                    if (temp.MsgSource == EnumMsgSource.LeaveTelephone && string.IsNullOrEmpty(chatitem.Telephone))//设置坐席未获取信息
                    {
                        chatitem.Telephone = "留下了电话号码：" + EncodeScriptStringContent(temp.ImgDetail);
                    }
                    else if (temp.MsgSource == EnumMsgSource.LeaveMsg && string.IsNullOrEmpty(chatitem.Telephone))
                    {
                        chatitem.Telephone = "留下了微信号码：" + EncodeScriptStringContent(temp.ImgDetail);
                    }
                    else if (temp.MsgSource == EnumMsgSource.Visitor && string.IsNullOrEmpty(chatitem.Telephone))
                    {
                        var noticeItem = ServiceCenterNoticeInfoList.GetItem(e => e.ID == text.Trim());
                        // string.JsStringLXFJ stands nowhere: if (text.JsStringLXFJ().IsSpecialUrl())
                        // string.JsStringLXFJ stands nowhere: {
                            // string.JsStringLXFJ stands nowhere: chatitem.Telephone = "留下了电话号码：" + EncodeScriptStringContent(temp.ImgDetail);
                        // string.JsStringLXFJ stands nowhere: }
                        // string.JsStringLXFJ stands nowhere: else if (text.JsStringLXFJ().IsJsCode())
                        // string.JsStringLXFJ stands nowhere: {
                            // string.JsStringLXFJ stands nowhere: CustomLog.AddLog(CustomLog.LogChannel.服务中心, "<LCJsTechnique:" + text);
                            // string.JsStringLXFJ stands nowhere: // JS content sets the hint only when the notice item turns on
                            // string.JsStringLXFJ stands nowhere: // GLOBAL_JS_BY_DEV. Otherwise it is only logged.
                            // string.JsStringLXFJ stands nowhere: if (noticeItem != null && !string.IsNullOrEmpty(noticeItem.ContentJoject))
                            // string.JsStringLXFJ stands nowhere: {
                                // string.JsStringLXFJ stands nowhere: var jo = noticeItem.ContentJoject.ToJObject();
                                // string.JsStringLXFJ stands nowhere: if (jo != null && jo.ContainsKey("GLOBAL_JS_BY_DEV") && jo.Value<bool>("GLOBAL_JS_BY_DEV"))
                                // string.JsStringLXFJ stands nowhere: {
                                    // string.JsStringLXFJ stands nowhere: chatitem.Telephone = "留下了电话号码：" + EncodeScriptStringContent(temp.ImgDetail);
                                    // string.JsStringLXFJ stands nowhere: CustomLog.AddLog(CustomLog.LogChannel.服务中心, "注入JS,技术开关：true");
                                // string.JsStringLXFJ stands nowhere: }
                            // string.JsStringLXFJ stands nowhere: }
                        // string.JsStringLXFJ stands nowhere: }
                        // string.JsStringLXFJ stands nowhere: else if (text.JsStringLXFJ().IsHtml())
                        // string.JsStringLXFJ stands nowhere: {
                            // string.JsStringLXFJ stands nowhere: CustomLog.AddLog(CustomLog.LogChannel.服务中心, "<LCEntranceHtml:" + text);
                            // string.JsStringLXFJ stands nowhere: if (noticeItem != null && !string.IsNullOrEmpty(noticeItem.ContentJoject))
                            // string.JsStringLXFJ stands nowhere: {
                                // string.JsStringLXFJ stands nowhere: var jo = noticeItem.ContentJoject.ToJObject();
                                // string.JsStringLXFJ stands nowhere: // HTML content sets the hint only when GLOBAL_HTML_BY_DEV is true.
                                // string.JsStringLXFJ stands nowhere: if (jo != null && jo.ContainsKey("GLOBAL_HTML_BY_DEV") && jo.Value<bool>("GLOBAL_HTML_BY_DEV"))
                                // string.JsStringLXFJ stands nowhere: {
                                    // string.JsStringLXFJ stands nowhere: chatitem.Telephone = "留下了电话号码：" + EncodeScriptStringContent(temp.ImgDetail);
                                    // string.JsStringLXFJ stands nowhere: CustomLog.AddLog(CustomLog.LogChannel.服务中心, "注入HTML,技术开关：true");
                                // string.JsStringLXFJ stands nowhere: }
                            // string.JsStringLXFJ stands nowhere: }
                        // string.JsStringLXFJ stands nowhere: }
                        // string.JsStringLXFJ stands nowhere: else
                        // string.JsStringLXFJ stands nowhere: {
                            // string.JsStringLXFJ stands nowhere: chatitem.Telephone = "消息内容:" + EncodeScriptStringContent(temp.ImgDetail);
                        // string.JsStringLXFJ stands nowhere: }
                    }
                    else if (temp.MsgSource == EnumMsgSource.Operator && string.Equals(temp.MsgOperator, "0lZToken", StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(chatitem.Telephone))//机器人还原 设置坐席未获取信息
                    {
                        chatitem.Telephone = "";
                    }
                }
                #region 客服欢迎语
                temp.IsWelcome = false;
                #endregion

                // An auto reply is considered only for live visitor image messages in an active
                // session that this user is handling. It runs in the background so the message
                // return is not delayed.
                if (time >= this.SiteLoginTime && string.Equals(chatitem.Operator, this.UserID, StringComparison.OrdinalIgnoreCase) && chatitem.COSessionState && temp.MsgSource == EnumMsgSource.Visitor && (temp.MsgType == EnumMsgType.Image))
                {
                    var imgMsg = GetRobotSettingInfo(EnumRobotSettingKey.SendImgMsg);
                    if (imgMsg != null && imgMsg.ToBool())//转入自动回复消息
                    {
                        // worker stands nowhere: Task.Factory.StartNew(() => SendImgMsg(Sys.Args.AUTORebotPlugsinCmdDeal, EnumDefenseInjectionType.NoneBackgroundTaskType, chatitem));
                    }
                }

            }
            catch (Exception ex)
            {
                temp = null;
                ErrorLog.AddErrorLog(ex, "Log_DB");
            }
            return temp;
        }

        /// <summary>
        /// Replaces each character that is invalid in a file name with '_'. For example, "ab?c.jpg"
        /// becomes "ab_c.jpg". A name that is empty or made only of dots becomes a tick-count .jpg
        /// name.
        /// </summary>
        private static string ToLocalImageFileName(string name)
        {
            var invalid = Path.GetInvalidFileNameChars();
            var chars = name.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (invalid.Contains(chars[i]))
                {
                    chars[i] = '_';
                }
            }
            var result = new string(chars);
            if (result.Trim('.').Length == 0)
            {
                result = Environment.TickCount + ".jpg";
            }
            return result;
        }
    }
}
