/*
 * Holds shared static settings for the Peldetra feature and two helpers built on them. A lazily
 * built table maps text keys to image markup that embeds peldetraResourceDomain. A second helper
 * assembles a visitor description from search, channel, region, user and wake-flag values, and can
 * return it Base64- and URL-encoded. The resource domain must be set before the table is first
 * read, and defaultPELDETRAAwakeFlag is only the fallback for an empty wake flag.
 */
using System.Collections;
using System.Text;

namespace EllaTec.Codes.Common
{
public partial class PeldetraManager
{

/// <summary>
/// Used by PeldetraVisitorExplan_SWTZX_After in place of an empty or null awakeFlag argument.
/// </summary>
public static string defaultPELDETRAAwakeFlag;

public static bool isOpenReplaceSWTZXKeyWord;

public static int PeldetraReVisitIntervalTime;

public static bool isBaiduSupportToBaiduVoice;

public static bool IsSendQuickAppQrcodeMsgToBaidu;

public static string peldetraKFMsgDomain;

/// <summary>
/// Read once, by the first access to PELDETRAFace; later changes do not reach the cached entries.
/// </summary>
public static string peldetraResourceDomain;

public static string peldetraCheckAuthDomain;

public static bool isAllowAwakeOperatorCloseChat;

public static int moreVisitCanAwakeType;

public static int moreVisitDealBaiduTGInfoType;

/// <summary>
/// Five pipe characters used as a multi-character separator; as a const its value is compiled into
/// any code that uses it.
/// </summary>
public const string CurrentBaiduTGInfo65Split = "|||||";

public static char CurrentBaiduTGInfo66Split;

public static string baiduAutoMsgName;

public static string baiduRobotZhiNengTiMsgName;

public static bool IsOpenSyncInputStateToBaidu;

public static bool IsOpenUpdateLocationUseBaiduDataFlag_SWT;

public static bool IsOpenUpdateLocationUseBaiduDataFlag_Baidu;
public static string UpdateLocationUseBaiduDataInstruction;

public static int baiduNMDataRefreshTime;

/// <summary>
/// Stays null until PELDETRAFace is first read, which fills it.
/// </summary>
private static System.Collections.Hashtable peldetraFace;

public static string AlreadyDealKeyWordInfo;

/// <summary>
/// Built on first read and cached for the life of the process, so later changes to
/// peldetraResourceDomain are not picked up once this has run.
/// </summary>
public static System.Collections.Hashtable PELDETRAFace
{
    get
    {
        if (peldetraFace == null)
        {
            // Every image markup entry embeds this same base address, so peldetraResourceDomain must be
            // set before the first read.
            string resourceUrl = string.Concat(peldetraResourceDomain, GetText(611688));
            // The field is assigned before any entry is added. Keys must be distinct, because
            // Hashtable.Add throws ArgumentException on a duplicate key.
            peldetraFace = new System.Collections.Hashtable();
            peldetraFace.Add(GetText(461040), string.Concat(GetText(461048), resourceUrl, GetText(461088)));
            peldetraFace.Add(GetText(611710), string.Concat(GetText(611718), resourceUrl, GetText(611758)));
            peldetraFace.Add(GetText(551090), string.Concat(GetText(611870), resourceUrl, GetText(611908)));
            peldetraFace.Add(GetText(559388), string.Concat(GetText(612012), resourceUrl, GetText(612050)));
            peldetraFace.Add(GetText(543592), string.Concat(GetText(612158), resourceUrl, GetText(612198)));
            peldetraFace.Add(GetText(458464), string.Concat(GetText(458472), resourceUrl, GetText(458512)));
            peldetraFace.Add(GetText(466808), string.Concat(GetText(466814), resourceUrl, GetText(466852)));
            peldetraFace.Add(GetText(470766), string.Concat(GetText(470772), resourceUrl, GetText(470810)));
            peldetraFace.Add(GetText(463428), string.Concat(GetText(463436), resourceUrl, GetText(463476)));
            peldetraFace.Add(GetText(479044), string.Concat(GetText(479052), resourceUrl, GetText(479092)));
            peldetraFace.Add(GetText(612308), string.Concat(GetText(612316), resourceUrl, GetText(612356)));
            peldetraFace.Add(GetText(458624), string.Concat(GetText(458632), resourceUrl, GetText(458672)));
            peldetraFace.Add(GetText(467592), string.Concat(GetText(467600), resourceUrl, GetText(467640)));
            peldetraFace.Add(GetText(457992), string.Concat(GetText(458000), resourceUrl, GetText(458040)));
            peldetraFace.Add(GetText(470916), string.Concat(GetText(470924), resourceUrl, GetText(470964)));
            peldetraFace.Add(GetText(459592), string.Concat(GetText(459600), resourceUrl, GetText(459640)));
            peldetraFace.Add(GetText(469636), string.Concat(GetText(469644), resourceUrl, GetText(469684)));
            peldetraFace.Add(GetText(462482), string.Concat(GetText(462490), resourceUrl, GetText(462530)));
            peldetraFace.Add(GetText(612466), string.Concat(GetText(612472), resourceUrl, GetText(612510)));
            peldetraFace.Add(GetText(479522), string.Concat(GetText(479530), resourceUrl, GetText(479570)));
            // From here on each template is passed to string.Format with resourceUrl as argument
            // {0}. Every template therefore needs that placeholder and must escape any other
            // braces, or string.Format throws FormatException.
            peldetraFace.Add(GetText(612618), string.Format(GetText(612630), resourceUrl));
            peldetraFace.Add(GetText(612800), string.Format(GetText(612812), resourceUrl));
            peldetraFace.Add(GetText(612986), string.Format(GetText(612998), resourceUrl));
            peldetraFace.Add(GetText(613172), string.Format(GetText(613184), resourceUrl));
            peldetraFace.Add(GetText(613348), string.Format(GetText(613360), resourceUrl));
            peldetraFace.Add(GetText(481794), string.Format(GetText(613526), resourceUrl));
            peldetraFace.Add(GetText(613678), string.Format(GetText(613686), resourceUrl));
            peldetraFace.Add(GetText(613842), string.Format(GetText(613850), resourceUrl));
            peldetraFace.Add(GetText(471398), string.Format(GetText(614004), resourceUrl));
            peldetraFace.Add(GetText(481308), string.Format(GetText(614158), resourceUrl));
            peldetraFace.Add(GetText(614314), string.Format(GetText(614322), resourceUrl));
            peldetraFace.Add(GetText(9938), string.Format(GetText(614486), resourceUrl));
            peldetraFace.Add(GetText(614632), string.Format(GetText(614640), resourceUrl));
            peldetraFace.Add(GetText(614792), string.Format(GetText(614800), resourceUrl));
            peldetraFace.Add(GetText(345522), string.Format(GetText(614956), resourceUrl));
            peldetraFace.Add(GetText(615106), string.Format(GetText(615118), resourceUrl));
        }
        return peldetraFace;
    }
}

public static string PeldetraVisitorExplan_SWTZX_After(bool encodeType, string queryKey, string buyKey, string channelType, string strChannelName, string aduserID, string region, string fromSource, string awakeFlag, bool isLandingPage)
{
    string result;
    try
    {
        // If defaultPELDETRAAwakeFlag is also empty, the wake segment further down is left out
        // entirely.
        if (string.IsNullOrEmpty(awakeFlag))
        {
            awakeFlag = defaultPELDETRAAwakeFlag;
        }
        StringBuilder builder = new StringBuilder();
        // The opening piece and the piece appended after the channel line both depend on
        // isLandingPage, so the two pieces always come as a pair.
        if (isLandingPage)
        {
            builder.Append(GetText(131324));
        }
        else
        {
            builder.Append(GetText(131156));
        }
        if (string.IsNullOrEmpty(strChannelName))
        {
            // Only used when no channel name is given. If this lookup also returns empty, the
            // channel line is still formatted, but the optional channel segment below is skipped.
            strChannelName = GetPeldetraVisitorChannel(channelType);
        }
        builder.AppendFormat(GetText(615284), strChannelName);
        if (isLandingPage)
        {
            builder.Append(GetText(412226));
        }
        else
        {
            builder.Append(GetText(106818));
        }
        builder.Append(GetText(235104));
        builder.Append(GetText(235140));
        // Each optional segment is a prefix, the raw value and the same closing piece, and is
        // added only when the value is non-empty. Their order here is their order in the output.
        if (!string.IsNullOrEmpty(queryKey))
        {
            builder.Append(GetText(214036)).Append(queryKey).Append(GetText(195258));
        }
        if (!string.IsNullOrEmpty(buyKey))
        {
            builder.Append(GetText(214048)).Append(buyKey).Append(GetText(195258));
        }
        if (!string.IsNullOrEmpty(strChannelName))
        {
            builder.Append(GetText(235232)).Append(strChannelName).Append(GetText(195258));
        }
        if (!string.IsNullOrEmpty(region))
        {
            builder.Append(GetText(214022)).Append(region).Append(GetText(195258));
        }
        if (!string.IsNullOrEmpty(aduserID))
        {
            builder.Append(GetText(195240)).Append(aduserID).Append(GetText(195258));
        }
        if (!string.IsNullOrEmpty(awakeFlag))
        {
            // The flag's own text is never written. Only whether it equals one fixed text chooses
            // which of two texts is appended.
            builder.Append(GetText(615312)).Append(awakeFlag == GetText(15156) ? GetText(615334) : GetText(615328)).Append(GetText(195258));
        }
        builder.Append(GetText(131458));
        string explan = builder.ToString();
        if (encodeType)
        {
            // The text becomes UTF-8 bytes, then Base64, and UrlEncode then escapes the Base64
            // '+', '/' and '='. For example "ab" gives "YWI=", which becomes "YWI%3d".
            result = System.Web.HttpUtility.UrlEncode(System.Convert.ToBase64String(Encoding.UTF8.GetBytes(explan)));
        }
        else
        {
            result = explan;
        }
    }
    catch
    {
        // Any exception, whether from the channel lookup, formatting or encoding, yields an empty
        // string rather than propagating. An empty result therefore signals failure.
        result = string.Empty;
    }
    return result;
}
}
}
