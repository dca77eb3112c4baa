/*
 * Rewrites chat text and recognizes visitors from one chat channel by their IDs. A static table
 * pairs bracketed emoticon tags with Chinese labels. ReplaceFaceToHtml scans text for those labels
 * and rewrites them as tags, and ReplaceXiaoHSImgTag collapses custom PNG image messages to a line
 * break. IsXiaoHSVisitor pulls the IDs from a chat item and hands them to the prefix check. The
 * text methods log exceptions and return what they hold, while the ID checks swallow exceptions
 * and answer false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Common
{
    /// <summary>小红书聊天消息帮助类</summary>
    public static class XiaoHSHelper
    {
        /// <summary>小红书访客标识前缀</summary>
        public const string XiaoHSVisitorIdentityPrefix = "LRXIAOHS_";

        /// <summary>
        /// Maps each bracketed emoticon tag to a Chinese label, and ReplaceFaceToHtml searches text
        /// for the labels, not the tags. Some labels repeat, such as 困了 for both [睡] and [困]. Being
        /// public and mutable, the table can be changed by any caller for the whole process.
        /// </summary>
        public static Dictionary<string, string> m_Faces = new Dictionary<string, string>() {
            {"[微笑]","得意"},{"[撇嘴]","嘲讽"},{"[色]","花痴"},{"[发呆]","呆滞"},
            {"[得意]","宽面"},{"[流泪]","委屈"},{"[害羞]","羞涩"},{"[闭嘴]","捂嘴"},
            {"[睡]","困了"},{"[大哭]","大哭"},{"[尴尬]","尴尬"},{"[发怒]","生气"},
            {"[调皮]","调皮"},{"[呲牙]","开心"},{"[惊讶]","疑问"},{"[难过]","郁闷"},
            {"[冷汗]","冷汗"},{"[抓狂]","抓狂"},{"[吐]","吐"},{"[偷笑]","偷笑"},
            {"[可爱]","可爱"},{"[白眼]","白眼"},{"[傲慢]","傲慢"},{"[饥饿]","饿了"},
            {"[困]","困了"},{"[惊恐]","惊恐"},{"[流汗]","流汗"},{"[憨笑]","开心"},
            {"[悠闲]","悠闲"},{"[奋斗]","奋斗"},{"[咒骂]","咒骂"},{"[疑问]","疑问"},
            {"[嘘]","嘘"},{"[晕]","晕"},{"[折磨]","折磨"},{"[衰]","衰"},{"[骷髅]","骷髅"},
            {"[敲打]","敲打"},{"[再见]","再见"},{"[擦汗]","擦汗"},{"[抠鼻]","抠鼻"},
            {"[鼓掌]","鼓掌"},{"[坏笑]","坏笑"},{"[左哼哼]","嘿哼哼"},{"[右哼哼]","嘿哼哼"},
            {"[哈欠]","打哈欠"},{"[鄙视]","鄙视"},{"[委屈]","委屈"},{"[快哭了]","快哭了"},
            {"[阴险]","阴险"},{"[亲亲]","亲亲"},{"[吓]","吓"},{"[可怜]","可怜"},
            {"[拥抱]","拥抱"},{"[月亮]","月亮"},{"[太阳]","太阳"},{"[玫瑰]","玫瑰"},
            {"[强]","强"},{"[弱]","弱"},{"[握手]","握手"},{"[胜利]","胜利"},
            {"[拜谢]","拜谢"},{"[抱拳]","抱拳"},{"[勾引]","勾引"},{"[爱心]","爱心"},
            {"[爱慕]","爱慕"},{"[赞]","赞"},{"[俏皮]","俏皮"},{"[狗狗]","狗狗"},{"[猫咪]","猫咪"},
            {"[看一看]","稍等一下"},{"[赚钱]","赚钱"},{"[差评]","差评"},{"[好评]","好评"},
            {"[转圈]","转圈圈"},{"[好的,没问题]","好的呢，没问题"},{"[稍等一下,马上处理]","稍等一下，马上处理"},
            {"[收到转账]","收到转账"},{"[生病了]","您生病了？需要我帮您开药吗？"},{"[关灯睡觉]","关灯睡觉"},
            {"[打开天窗]","打开天窗"},{"[Hey]","HEY~"},{"[奇怪]","奇怪"},{"[票]","票"},{"[贝壳]","贝壳"},
            {"[盾牌]","防御"},{"[晚安]","晚安"},{"[冰雪]","冰雪"},{"[心碎]","心碎"},
            {"[干杯]","干杯"},{"[干饭]","干饭"},{"[宠溺]","宠溺"},{"[礼物]","礼物"},
            {"[获得专属称号:钻石爱心]","获得专属称号:钻石爱心"},
        };

        /// <summary>将小红书表情转为 html </summary>
        /// <param name="txt">待处理文本</param>
        /// <returns>替换后的文本</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ReplaceFaceToHtml(string txt)
        {
            try
            {
                // Null or empty input yields an empty string, not null.
                if(string.IsNullOrEmpty(txt))
                    return "";
                Dictionary<string, string> itemList = new Dictionary<string, string>();
                bool isExist;
                // Every occurrence of a matching label is replaced by its tag wrapped in another
                // pair of brackets, so the label 得意 of [微笑] becomes [[微笑]]. Because txt is
                // rewritten entry by entry, a repeated label is consumed by whichever entry is
                // enumerated first, and later entries find nothing.
                foreach (var item in m_Faces)
                {
                    isExist = txt.Contains(item.Value);
                    if (!isExist)
                        continue;
                    txt = txt.Replace(item.Value, "[" + item.Key +"]");
                }
                // The bracket test only guards the two Replace calls, which remove the literal
                // markers [0] and [1], so "ok[1]" becomes "ok".
                if ((txt.Contains("[") || txt.Contains("]")))
                {
                    txt = txt.Replace("[0]", "").Replace("[1]", "");
                }
                return txt;
            }
            catch (Exception ex)
            {
                // txt may already hold some replacements when the exception is raised, so the
                // caller receives partly converted text.
                ErrorLog.AddErrorLog(ex, "ReplaceFaceTag");
                return txt;
            }
        }

        /// <summary>替换小红书消息中的表情图片标签</summary>
        /// <param name="txt">待处理文本</param>
        /// <returns>替换后的文本</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string ReplaceXiaoHSImgTag(string txt)
        {
            try
            {
                // Text containing both custom-image and .png is replaced whole by a single <br>,
                // while custom-image without .png passes through unchanged.
                if(txt.Contains("custom-image"))
                {
                    if (txt.Contains(".png"))
                        return "<br>"; 
                    return txt;
                }
                return txt;
            }
            catch (Exception ex)
            {
                // A null txt throws at Contains, is logged here and is returned as null.
                ErrorLog.AddErrorLog(ex, "ReplaceXiaoHSImgTag");
                return txt;
            }
        }

        /// <summary>判断是否小红书APP访客ID标识</summary>
        /// <param name="cid">网站访客ID</param>
        /// <param name="sid">会话ID</param>
        /// <returns>true代表小红书访客</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsXiaoHSAppVisitorByPrefix(string cid, string sid)
        {
            bool isHSd = false;
            try
            {
                // The session ID is tried before the visitor ID, and either one starting with the
                // prefix after upper-casing is enough, so lrxiaohs_42 matches.
                if (!isHSd && !string.IsNullOrEmpty(sid) && sid.ToUpper().StartsWith(XiaoHSVisitorIdentityPrefix))
                {
                    return true;
                }
                if (!isHSd && !string.IsNullOrEmpty(cid) && cid.ToUpper().StartsWith(XiaoHSVisitorIdentityPrefix))
                {
                    return true;
                }
            }
            catch
            { }
            // Reached only when neither ID matches or a check threw, giving false.
            return isHSd;
        }

        /// <summary>判断是否小红书会话</summary>
        /// <param name="chatItem">会话数据</param>
        /// <returns>true代表小红书会话</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsXiaoHSVisitor(ModChatItem chatItem)
        {
            bool b = false;
            try
            {
                if (chatItem != null)
                {
                    // A null SwtVisitorInfo throws here, and the empty catch turns that into
                    // false, just as a null chatItem gives false.
                    string visitorId = chatItem.SwtVisitorInfo.VisitorID;
                    string sessionId = chatItem.SessionID;
                    if (!b)
                        b = IsXiaoHSAppVisitorByPrefix(visitorId, sessionId);
                }
            }
            catch
            { }
            return b;
        }

        /// <summary>
        /// Does nothing, because m_Faces is filled by its field initializer.
        /// </summary>
        static XiaoHSHelper()
        {
          
        }
    }
}
