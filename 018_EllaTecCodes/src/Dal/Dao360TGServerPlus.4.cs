/*
 * Classifies chat visitors and page URLs as coming from 360 sources, as part of the partial
 * Dao360TGServerPlus class. The chat-item overload of Is360TGVisitor_360ChatNew takes the Cid and
 * visitor ID from a ModChatItem and hands them to the string overload. That overload checks
 * whether either value, lowercased, starts with a prefix supplied by GMPaaSAIUtil.
 * CheckIsHas360JianZhanDomain scans a URL, ignoring case, for any of a list of markers, most
 * supplied by GMPaaSAIUtil and two written inline. Each method is static, keeps no state, and
 * turns any exception into a false result.
 */
using System;
using System.Net.NetworkInformation;
using System.IO.Compression;
using Newtonsoft.Json;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Model.Enum;
namespace EllaTec.Codes.Dal
{
    public partial class Dao360TGServerPlus
    {

    #region 对象

        #region 360对象

        /// <summary>
        /// Returns the string overload's verdict on the item's Cid and visitor ID. A null item is
        /// checked with two empty strings, and an item whose SwtVisitorInfo is null throws inside
        /// the try and yields false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Is360TGVisitor_360ChatNew(Model.Mod.ModChatItem chatItem)
        {
            try
            {
                // IsNewChatItemType stands nowhere (kept: the block, for the one chat item type built): bool isNew = IsNewChatItemType(chatItem);
                // if (isNew)
                {
                    string cid = string.Empty;
                    string visitorId = string.Empty;
                    if (chatItem != null)
                    {
                        // Cid is converted with ToString, so the prefix test sees its text form.
                        cid = chatItem.Cid.ToString();
                        visitorId = chatItem.SwtVisitorInfo.VisitorID;
                    }
                    return Is360TGVisitor_360ChatNew(cid, visitorId);
                }
    
            }
            catch
            {

            }
            return false;
    
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Is360TGVisitor_360ChatOld(Model.Mod.ModChatItem chatItem)
        {
            try
            {
                // IsNewChatItemType, ModChatItem.OldUserId, Check360TGVisitor_360ChatOld stand nowhere: bool isNew = IsNewChatItemType(chatItem);
                // if (!isNew)
                // {
                //     string cid = string.Empty;
                //     string visitorId = string.Empty;
                //     if (chatItem != null)
                //     {
                //         // Old-style items are matched on OldUserId, not Cid.
                //         cid = chatItem.OldUserId;
                //         visitorId = chatItem.SwtVisitorInfo.VisitorID;
                //     }
                //     return Check360TGVisitor_360ChatOld(cid, visitorId);
                // }
    
            }
            catch
            {

            }
            return false;
    
        }
        /// <summary>
        /// A visitor counts as new 360 when the cid matches the prefix, and otherwise when sid
        /// does; either match alone is enough. For example, an empty cid with a matching sid skips
        /// the first branch and returns true through the second.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool Is360TGVisitor_360ChatNew(string cid, string sid)
        {
            // 新访客对象
            bool result = false;
            try
            {
                // Only the input is lowercased, not the prefix, so the prefix must already be in
                // lowercase form to match. StartsWith here uses the current culture.
                bool isNew = !cid.IsEmpty() && cid.ToLower().StartsWith(GMPaaSAIUtil.GetLsitkey360TGNew());
                if (isNew)
                {
                    result = true;
                }
                else if (!sid.IsEmpty() && sid.ToLower().StartsWith(GMPaaSAIUtil.GetLsitkey360TGNew()))
                {
                    result = true;
                }

            }
            catch
            {

            }
            // An exception from either test leaves result at false.
            return result;

        }

        /// <summary>
        /// 通过URL带的特征参数，检测访客是否是从360集站来
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool CheckIsHas360JianZhanDomain(string url)
        {
            bool result = false;
            try
            {
                // An empty URL returns false before any marker is looked up.
                if (url.IsEmpty())
                {
                    return result;
                }
                if (url.IndexOf(GMPaaSAIUtil.GetJkd360(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf("360jk.cn", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    // This marker and the next are literal domains rather than values from
                    // GMPaaSAIUtil.
                    result = true;
                }
                else if (url.IndexOf("360kuajing.cn", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360slcdz(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360slcdzQa(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360syw(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360yyp(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360cctv(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360lk(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360ykt(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360ykal(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360ygtc(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.GetYyqf(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Gettdltqw(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360ytjk(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360ydtc(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360yjj(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360yljs(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360yq(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                else if (url.IndexOf(GMPaaSAIUtil.Get360yjs(), StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = true;
                }
                // Reaching here with no marker matched returns false.
                return result;
            }
            catch (System.Exception)
            {

                // Any exception is swallowed and reported as no match, for instance IndexOf
                // throwing on a null marker.
                result = false;
            }
            return result;
        }

        #endregion
    #endregion
    }
}
