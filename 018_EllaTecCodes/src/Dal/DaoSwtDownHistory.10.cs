/*
 * Fills a VisitorInfo for the info display from a V_visitors record and two caller-supplied IP
 * source strings. How the IP text is built depends on whether the ModSwtPoolSyncItem is admin or
 * passes the k57 purview check. Each field is copied only when the source has a value, so any
 * field without one keeps what visitorInfo already held. Any exception is logged under the
 * method's name and swallowed, which can leave visitorInfo only partly filled.
 */
using EllaTec.Codes.Model.Mod;
using System;
using System.Data.SQLite;
using System.Web;
using Newtonsoft.Json;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Dal;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 下行组组采集历史记录
    /// </summary>
    public partial class DaoSwtDownHistory
    {
        #region 信息展示使用的信息
        /// <summary>
        /// 获取访客基本Session信息[信息展示使用的Session信息 (public)]
        /// </summary>
        public static void GetSessionInfoForInfoHtml(V_visitors visitor, string ipfrom1, string ipfrom2, ref VisitorInfo visitorInfo, ModSwtPoolSyncItem swtItem)
        {
            try
            {
                // A null visitor returns before any field is written, so visitorInfo keeps all its
                // incoming values.
                if (visitor == null) return;
                if (visitor.lltime != null) visitorInfo.lltime = Convert.ToDateTime(visitor.lltime).ToString("");
                if (visitor.ftime != null) visitor.ftimestr = Convert.ToDateTime(visitor.ftime).ToString("");
                // Counts are copied only when positive, so zero or a negative count leaves the
                // target field unchanged; Convert.ToInt32 of null gives zero and is skipped the
                // same way.
                if (Convert.ToInt32(visitor.visitcount) > 0) visitorInfo.visitcount = Convert.ToString(visitor.visitcount);
                if (Convert.ToInt32(visitor.pvcount) > 0) visitorInfo.pvcount = Convert.ToString(visitor.pvcount);
                if (visitor.level != null) visitorInfo.lv = visitor.level;

                string[] ipParts = null;
                // Splitting on '|' drops empty pieces, so an ipfrom1 of "a||b" gives two pieces,
                // and only the first, "a", is used below.
                if (!string.IsNullOrWhiteSpace(ipfrom1)) ipParts = ipfrom1.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                if (ipParts != null && ipParts.Length > 0)
                {
                    // With admin rights or the k57 purview, the stored visitor.ipfrom1 is kept and
                    // the new text is appended after it. Otherwise the value is replaced by the
                    // first split piece.
                    if (swtItem.IsAdmin || EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(swtItem, EnumOperatorPurview.k57))
                    {
                        // If visitor.ipfrom1 is blank, the appends below go onto whatever
                        // visitorInfo.ipfrom1 already held.
                        if (!string.IsNullOrWhiteSpace(visitor.ipfrom1)) visitorInfo.ipfrom1 = visitor.ipfrom1;
                        if (swtItem.SwtType == "" || swtItem.SwtType == "" || swtItem.SwtType == "")
                        {
                            // For the listed SwtType values, the whole raw ipfrom1 and the visitor
                            // aid are appended after a '|' separator.
                            visitorInfo.ipfrom1 += "|" + ipfrom1 + " " + (visitor.aid == null ? "" : visitor.aid) + "";
                        }
                        visitorInfo.ipfrom1 += "" + ipParts[0];
                    }
                    else
                    {
                        visitorInfo.ipfrom1 = ipParts[0];
                        if (swtItem.SwtType == "" || swtItem.SwtType == "" || swtItem.SwtType == "")
                        {
                            visitorInfo.ipfrom1 += "|" + ipfrom1 + " " + (visitor.aid == null ? "" : visitor.aid) + "";
                        }
                    }
                }
                else if (!string.IsNullOrWhiteSpace(visitor.ipfrom1))
                {
                    // When ipfrom1 yields no pieces, the stored visitor value is used as it is.
                    visitorInfo.ipfrom1 = visitor.ipfrom1;
                }

                if (!string.IsNullOrWhiteSpace(ipfrom2))
                {
                    // ipfrom2 follows the same purview rule, appending to the stored value for
                    // privileged operators and replacing it otherwise, but it is never split on
                    // '|'.
                    if (swtItem.IsAdmin || EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(swtItem, EnumOperatorPurview.k57))
                    {
                        if (!string.IsNullOrWhiteSpace(visitor.ipfrom2)) visitorInfo.ipfrom2 = visitor.ipfrom2.IndexOf("") > -1 ? "" : visitor.ipfrom2;
                        visitorInfo.ipfrom2 += "" + ipfrom2;
                    }
                    else
                    {
                        visitorInfo.ipfrom2 = ipfrom2;
                    }
                }
                else if (!string.IsNullOrWhiteSpace(visitor.ipfrom2))
                {
                    visitorInfo.ipfrom2 = visitor.ipfrom2.IndexOf("") > -1 ? "" : visitor.ipfrom2;
                }

                if (!string.IsNullOrWhiteSpace(visitor.referer)) visitorInfo.referer = visitor.referer;
                // monitor is written as integer text only when it has a value.
                if (visitor.monitor.HasValue) visitorInfo.monitor = Convert.ToInt32(visitor.monitor).ToString();
                if (!string.IsNullOrWhiteSpace(visitor.aid)) visitorInfo.aid = visitor.aid;
                //关键字
                if (!string.IsNullOrWhiteSpace(visitor.ekey)) visitorInfo.ekey = HttpUtility.UrlDecode(visitor.ekey);
                if (!string.IsNullOrWhiteSpace(visitor.fromsite)) visitorInfo.fromsite = visitor.fromsite;
                //来源搜索引擎
                if (!string.IsNullOrWhiteSpace(visitor.etype)) visitorInfo.etype = visitor.etype;
                if (!string.IsNullOrWhiteSpace(visitor.sdk)) visitorInfo.sdk = visitor.sdk;
            }
            catch(Exception ex)
            {
                // Because of this catch, a null swtItem reaching the purview checks ends the copy
                // midway, and the caller is not told.
                ErrorLog.AddErrorLog(ex, "DaoSwtDownHistory->GetSessionInfoForInfoHtml");
            }
        }
        #endregion
    }
}
