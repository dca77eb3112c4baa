/*
 * Builds the parameter string used to open a visitor chat window, and provides helpers that turn
 * channel codes and source types into display names, encrypt a visitor note and produce visitor
 * wake text. The parameter builder reads the operator's entry from the shared
 * AsApplication.SwtTaskList pool. Two permission checks from that entry decide whether search and
 * region values are replaced with "***". It calls GetPeldetraVisitorChannel when no channel name
 * is passed in. All methods except the channel lookup catch their own exceptions and fall back to
 * an empty string or the unchanged input.
 */
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EllaTec.Codes.Common.SwtBusiness;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    public partial class PeldetraManager
    {
        /// <summary>
        /// 生成访客会话窗口的参数串
        /// </summary>
        /// <param name="isHistoryUse">历史网站使用时显示完整的访客信息</param>
        /// <param name="encodeType">为true时对整个参数串编码</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string PeldetraVisitorExplan_SWTZX_After(string siteId, string userId, bool isHistoryUse, bool encodeType, string queryKey, string buyKey, string channelType,
            string strChannelName, string aduserID, string region, string diyu, string keywordID, string fromSource, string awakeFlag, bool isLandingPage)
        {
            string strUrlParam;
            try
            {
                // Looks up the pool entry for this site and user. Its two permission results and
                // its IsSuperManager flag control masking below.
                ModSwtPoolSyncItem swtSiteInfo = AsApplication.SwtTaskList.Get(siteId, userId);
                // A true result from the k29 check hides region values, and a true result from the
                // k50 check hides search values. Either is overridden when isHistoryUse is set or
                // the operator is a super manager.
                bool isOut_k29 = SwtPurviewUtil.CheckOperatorPurview(swtSiteInfo, EnumOperatorPurview.k29);
                bool isOut_k50 = SwtPurviewUtil.CheckOperatorPurview(swtSiteInfo, EnumOperatorPurview.k50);
                if (string.IsNullOrEmpty(awakeFlag))
                {
                    // Falls back to the class default so that the isNew_sobot pair below is still
                    // decided when the caller passes no flag.
                    awakeFlag = defaultPELDETRAAwakeFlag;
                }
                var strBuilder = new StringBuilder();
                // Landing pages open as type 6 in a tab. Other pages open as type 61 in a page
                // window, with an extra InterfaceType pair.
                if (isLandingPage)
                {
                    strBuilder.Append("Sw020.openType=6&resFrom=tabPage");
                }
                else
                {
                    strBuilder.Append("Sw020.openType=61&resFrom=pageWindow&InterfaceType=2");
                }
                if (string.IsNullOrEmpty(strChannelName))
                {
                    // An empty channel name is derived from the channel code. For example,
                    // "SWTFM2" becomes "分组2".
                    strChannelName = GetPeldetraVisitorChannel(channelType);
                }
                strBuilder.AppendFormat("&service_name={0}&fromTabID=", strChannelName);
                if (isLandingPage)
                {
                    strBuilder.Append(LandPageManage.LandPageName);
                }
                else
                {
                    strBuilder.Append(PublicClass.SwtChatWindowName);
                }
                // The text from here on ends with "&", so each optional pair below can be appended
                // as "name=value&" without checking what came before.
                strBuilder.Append("&c=new");
                strBuilder.Append("&offline=false&");

                //无权限时隐藏搜索词等信息
                bool showSearchInfo = isHistoryUse || swtSiteInfo.IsSuperManager || !isOut_k50;
                // Empty values are left out rather than masked. For example, with isHistoryUse
                // false, no super manager and a true k50 check, queryKey "abc" is written as
                // "queryKey=***&".
                if (!string.IsNullOrEmpty(queryKey))
                {
                    strBuilder.Append("queryKey=").Append(showSearchInfo ? queryKey : "***").Append("&");
                }
                if (!string.IsNullOrEmpty(buyKey))
                {
                    strBuilder.Append("buyKey=").Append(showSearchInfo ? buyKey : "***").Append("&");
                }
                if (!string.IsNullOrEmpty(keywordID))
                {
                    strBuilder.Append("keywordID=").Append(showSearchInfo ? keywordID : "***").Append("&");
                }
                if (!string.IsNullOrEmpty(channelType))
                {
                    // The presence of a channel code decides whether this pair is written, but the
                    // value written is the resolved channel name, which is the same text as
                    // service_name.
                    strBuilder.Append("service_type=").Append(strChannelName).Append("&");
                }

                //无权限时隐藏地域信息
                bool showRegionInfo = isHistoryUse || swtSiteInfo.IsSuperManager || !isOut_k29;
                if (!string.IsNullOrEmpty(region))
                {
                    strBuilder.Append("region=").Append(showRegionInfo ? region : "***").Append("&");
                }
                if (!string.IsNullOrEmpty(diyu))
                {
                    strBuilder.Append("diyu=").Append(showRegionInfo ? diyu : "***").Append("&");
                }
                if (!string.IsNullOrEmpty(aduserID))
                {
                    // The ad click id is written as given and is not subject to either permission
                    // mask.
                    strBuilder.Append("adclickid=").Append(aduserID).Append("&");
                }
                if (!string.IsNullOrEmpty(awakeFlag))
                {
                    // Only the exact value "1" is written as 1. Any other non-empty flag, such as
                    // "0" or "yes", is written as 0.
                    strBuilder.Append("isNew_sobot=").Append(awakeFlag == "1" ? "1" : "0").Append("&");
                }
                // Ends the string with a fixed pair, so no trailing "&" is left over from the
                // optional pairs.
                strBuilder.Append("v=1");

                if (encodeType)
                {
                    // The whole string is turned into UTF-8 bytes, then Base64, then URL-encoded.
                    // The URL encoding is needed because Base64 output can contain '+', '/' and
                    // '=', which would otherwise be read as query syntax.
                    strUrlParam = System.Web.HttpUtility.UrlEncode(System.Convert.ToBase64String(Encoding.UTF8.GetBytes(strBuilder.ToString())));
                }
                else
                {
                    strUrlParam = strBuilder.ToString();
                }
            }
            catch
            {
                // Any exception gives an empty string rather than a partial one. One example is a
                // null pool entry when IsSuperManager is read.
                strUrlParam = string.Empty;
            }
            return strUrlParam;
        }

        /// <summary>
        /// 创建加密后的访客说明参数
        /// </summary>
        /// <param name="shuoming"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string CreateSWTBDTGShuoMingInfo(string shuoming)
        {
            string result = string.Empty;
            try
            {
                // Uses a fixed key and IV with UTF-8 text through the project's DES helper.
                result = DesEncryptHelper.SwEncrypt("YOUR_DES_KEY", "YOUR_DES_IV", Encoding.UTF8, shuoming);
            }
            catch
            {
                // If encryption throws, the plain note is returned, so the result alone does not
                // show whether encryption happened.
                result = shuoming;
            }
            return result;
        }

        /// <summary>
        /// 渠道类型
        /// </summary>
        /// <param name="channelType"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetPeldetraVisitorChannel(string channelType)
        {
            string strRes;
            // Null and empty codes get the same "unknown/no source" label as unrecognised codes.
            if (string.IsNullOrEmpty(channelType))
            {
                strRes = "未知/无来源";
            }
            else
            {
                // Matching is exact and case-sensitive. Pairs of codes share one group label, so
                // the label cannot be mapped back to a single code.
                switch (channelType)
                {
                    case "SWTFZK":
                        strRes = "分组1";//分子1 品牌词
                        break;

                    case "SWTFM1":
                        strRes = "分组1";//分母1 竞品词
                        break;

                    case "SWTFZK1":
                        strRes = "分组2";//分子2 客悦词
                        break;

                    case "SWTFM2":
                        strRes = "分组2"; //分母2 搜索词
                        break;

                    case "SWTFZK2":
                        strRes = "分组3";//分子3   微信
                        break;

                    case "SWTHB":
                        strRes = "分组3";//分母3 广告
                        break;

                    case "SWTWX":
                        strRes = "未知/无来源";
                        break;

                    case "SWTQT":
                        strRes = "分组4";//其他
                        break;

                    case "BXSWTFHZBZK":
                        strRes = "保险平台"; //保险平台
                        break;

                    // Any code not listed, including lower-case forms of listed codes, falls here.
                    default:
                        strRes = "未知/无来源"; //默认 未知
                        break;
                }
            }
            return strRes;
        }

        /// <summary>
        /// 来源
        /// </summary>
        /// <param name="sourceType"></param>
        /// <param name="isLandingPage"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetPeldetraVisitorSourceName(string sourceType, bool isLandingPage)
        {
            string result = string.Empty;
            try
            {
                // Only the listed source types are renamed. Any other value, including null, is
                // returned unchanged by the final branch.
                if (sourceType == "400来电")
                {
                    result = @"电话录音";
                }
                else if (sourceType == "搜索快投")
                {
                    // On a landing page this source type is shown as an empty string instead of
                    // its name.
                    if (isLandingPage == true)
                    {
                        result = @"";
                    }
                    else
                    {
                        result = @"搜索快投";
                    }
                }
                else if (sourceType == "百度PC搜索" || sourceType == "百度移动搜索")
                {
                    // Both search variants are merged into the single "natural visit" label.
                    result = @"自然来访";
                }
                else
                {
                    result = sourceType;
                }
            }
            catch
            {
                result = sourceType;
            }
            return result;
        }

        /// <summary>
        /// 来访唤醒信息
        /// </summary>
        /// <param name="awakeFlag"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetPeldetraVisitorAwakeInfo(string awakeFlag)
        {
            // Starts empty so that the catch path returns an empty string.
            var strRes = string.Empty;
            try
            {
                if (awakeFlag == "0")//标识唤醒
                {
                    strRes = "刷新后再次进入会话";
                }
                else if (awakeFlag == "1")
                {
                    strRes = "刷新后再次进入会话";
                }
                else
                {
                    strRes = "刷新后再次进入会话";
                }
            }
            catch
            {
                return strRes;
            }
            return strRes;
        }
    }
}
