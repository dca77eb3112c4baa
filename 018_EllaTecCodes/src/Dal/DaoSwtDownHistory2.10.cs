/*
 * Copies a visitor record into the caller's VisitorInfo (passed by ref) for display. Each target
 * field is overwritten only when the source holds a value, so fields the caller set beforehand
 * survive otherwise. The ip and browser values are also merged with the ipfrom1 and ipfrom2
 * strings. How they merge depends on whether the operator in swtItem is an admin or holds the k57
 * purview. Any exception is logged and swallowed, which can leave visitorInfo partly filled.
 */
using Dapper;
using System.Linq;
using System.Web;
using System;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.Dal
{
    public partial class DaoSwtDownHistory2
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void GetSessionInfoForInfoHtml(V_visitors visitor, string ipfrom1, string ipfrom2, ref VisitorInfo visitorInfo
            , ModSwtPoolSyncItem swtItem)
        {
            try
            {
                // A null visitor returns at once and leaves visitorInfo exactly as the caller
                // passed it.
                if (visitor == null)
                {
                    return;
                }

                if (visitor.firstvisit != null)
                {
                    visitorInfo.firstTime = Convert.ToDateTime(visitor.firstvisit).ToString("");
                }

                if (visitor.chattime != null)
                {
                    // This writes back into the visitor argument itself, not into visitorInfo.
                    visitor.chattimeText = Convert.ToDateTime(visitor.chattime).ToString("");
                }

                // A value that Convert.ToInt32 cannot parse throws here, and the catch then skips
                // every assignment below.
                if (Convert.ToInt32(visitor.visitcount) > 0)
                {
                    visitorInfo.visitcount = Lid.Tool.StringHelper.xConvertInt(visitor.visitcount);
                }

                if (Convert.ToInt32(visitor.pvcount) > 0)
                {
                    visitorInfo.pvcount = Lid.Tool.StringHelper.xConvertInt(visitor.pvcount);
                }

                if (visitor.lastvisit != null)
                {
                    visitorInfo.lastTime = visitor.lastvisit;
                }

                string[] visitorTagArr = null;

                if (!string.IsNullOrEmpty(ipfrom1))
                {
                    // Empty entries are dropped, so "a||b" gives ["a","b"] and "||" gives an empty
                    // array, which falls through to the plain visitor.ip branch.
                    visitorTagArr = ipfrom1.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                }
                if ((visitorTagArr != null) && (visitorTagArr.Length > 0))
                {
                    // Privileged operators start from the stored visitor ip and get the first tag
                    // appended; everyone else sees only the first tag.
                    if (swtItem.isAdmin || ModelTools.CheckCrmOperatorRule(swtItem, EllaTec.Codes.Model.Enum.EnumOperatorPurview.k57))
                    {
                        if (!string.IsNullOrEmpty(visitor.ip))
                        {
                            visitorInfo.ip = visitor.ip;
                        }

                        if (swtItem.roleFlag == "" || swtItem.roleFlag == "" || swtItem.roleFlag == "")
                        {
                            // The whole ipfrom1 and the customer (null treated as empty) are
                            // URL-encoded before being joined, so any '|' separators stay intact
                            // inside the combined text.
                            visitorInfo.ip = string.Concat(new string[] { visitorInfo.ip, "", HttpUtility.UrlEncode(ipfrom1), "",
                                HttpUtility.UrlEncode(visitor._customer == null ? "" : visitor._customer), "" });
                        }

                        // If visitor.ip was empty, the tag is appended to whatever ip value the
                        // caller already placed in visitorInfo.
                        visitorInfo.ip = visitorInfo.ip + "" + visitorTagArr[0];
                    }
                    else
                    {
                        visitorInfo.ip = visitorTagArr[0];

                        if (swtItem.roleFlag == "" || swtItem.roleFlag == "" || swtItem.roleFlag == "")
                        {
                            visitorInfo.ip = string.Concat(new string[] { visitorInfo.ip, "", HttpUtility.UrlEncode(ipfrom1), "",
                                HttpUtility.UrlEncode(visitor._customer == null ? "" : visitor._customer), "" });
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(visitor.ip))
                {
                    visitorInfo.ip = visitor.ip;
                }

                if (!string.IsNullOrEmpty(ipfrom2))
                {
                    // Same permission split as for ip: privileged operators keep the stored
                    // browser text plus ipfrom2, others see ipfrom2 alone.
                    if (swtItem.isAdmin || ModelTools.CheckCrmOperatorRule(swtItem, EllaTec.Codes.Model.Enum.EnumOperatorPurview.k57))
                    {
                        if (!string.IsNullOrEmpty(visitor.browser))//有些浏览器名称中指定了浏览器版本号等信息
                        {
                            // Browser text containing "Mozilla/" is replaced by a fixed
                            // placeholder label instead of being shown.
                            if (visitor.browser.IndexOf("Mozilla/") > -1)
                            {
                                visitorInfo.browser = "未知";
                            }
                            else
                            {
                                visitorInfo.browser = visitor.browser;
                            }
                        }

                        // When visitor.browser is empty, ipfrom2 is appended to the browser value
                        // visitorInfo already held.
                        visitorInfo.browser = visitorInfo.browser + "" + ipfrom2;
                    }
                    else
                    {
                        visitorInfo.browser = ipfrom2;
                    }
                }
                else if (!string.IsNullOrEmpty(visitor.browser))//有些浏览器名称中指定了浏览器版本号等信息
                {
                    if (visitor.browser.IndexOf("Mozilla/") > -1)
                    {
                        visitorInfo.browser = "未知";
                    }
                    else
                    {
                        visitorInfo.browser = visitor.browser;
                    }
                }

                if (!string.IsNullOrEmpty(visitor.os))
                {
                    visitorInfo.os = visitor.os;
                }

                if (visitor.monitor.HasValue)
                {
                    // Only a monitor value of 1 gives true; any other value gives false, and null
                    // leaves the field unchanged.
                    visitorInfo.windowsState = visitor.monitor.Value == 1 ? true : false;
                }

                if (!string.IsNullOrEmpty(visitor._customer))
                {
                    visitorInfo.customer = visitor._customer == null ? "" : visitor._customer;
                }

                if (!string.IsNullOrEmpty(visitor.dname))
                {
                    // The stored name is URL-decoded here, while the ip pieces above are
                    // URL-encoded.
                    visitorInfo.dname = HttpUtility.UrlDecode(visitor.dname);
                }

                if (!string.IsNullOrEmpty(visitor.guestmessage))
                {
                    visitorInfo.guestmessage = visitor.guestmessage;
                }

                if (!string.IsNullOrEmpty(visitor.cctype))
                {
                    visitorInfo.cctype = visitor.cctype;
                }

                if (!string.IsNullOrEmpty(visitor.city))
                {
                    visitorInfo.city = visitor.city;
                }
            }
            catch (Exception ex)
            {
                // Errors go to the log and are not rethrown, so callers cannot tell a partial copy
                // from a full one.
                Common.ErrorLog.AddErrorLog(ex, "DaoSwtDownHistory2==GetSessionInfoForInfoHtml");
            }
        }
    }
}
