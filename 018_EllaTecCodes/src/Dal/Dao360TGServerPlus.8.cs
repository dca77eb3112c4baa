/*
 * Static helpers answer permission questions about a pool sync item (admin, group manager,
 * change-group purview). They also build a readable multi-line summary of group-manager purviews,
 * looking up each group id in the global blind-group cache, and test text for slash-delimited
 * emoji codes. Null input yields false, null or an empty string rather than an exception.
 */
using System;
using System.Text;
using EllaTec.Codes;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Http;
using System.Windows.Forms;
using System.Web;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 360数据源接口
    /// </summary>
    public partial class Dao360TGServerPlus
    {



        /// <summary>
        /// 检查组长权限
        /// </summary>
        public static bool CheckIsAdmin(ModSwtPoolSyncItem poolSyncItem)
        {
            if (poolSyncItem == null) return false;

            return poolSyncItem.IsAdmin;
        }

        /// <summary>
        /// 检查工作组管理
        /// </summary>
        /// <param name="poolSyncItem"></param>
        /// <returns></returns>
        public static bool CheckIsGroupManager(ModSwtPoolSyncItem poolSyncItem)
        {
            if (poolSyncItem == null) return false;

            return poolSyncItem.IsGroupManager;
        }

        public static bool CheckIsAllowChangeGroup(ModSwtPoolSyncItem poolSync)
        {
            if (poolSync == null) return false;

            // Delegates to SwtPurviewUtil with the ApplyChangeGroup purview; any other outcome
            // falls through to false.
            if (SwtPurviewUtil.CheckOperatorPurview(poolSync, EnumOperatorPurview.ApplyChangeGroup)) return true;

            return false;
        }

        public static List<string> GetGroupManagerPurviewList(ModSwtPoolSyncItem poolSync)
        {
            if (poolSync == null) return null;

            return poolSync.GroupManagerPurviewList;
        }

        public static string GetGroupManagerPurview(ModSwtPoolSyncItem poolSync)
        {
            if (poolSync == null) return "";

            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append(EllaTec.Language.Strings.ApplyChangeGroup + " "); //申请父级工作组权限
            stringBuilder.Append("\r\n");

            var purviewList = poolSync.GroupManagerPurviewList;

            // A null list throws away the header already appended and returns an empty string, the
            // same result as a null item.
            if (purviewList == null) return "";

            foreach (var childGroupId in purviewList)
            {
                // Ids are stored as strings and converted with ConvertHelper.ToInt; ids with no
                // cached group are skipped, so the summary can list fewer groups than the list
                // holds.
                var group = GlobalCaches.SwtBlindGroupPool.GetPoolByID(ConvertHelper.ToInt(childGroupId));
                if (group == null) continue;

                stringBuilder.Append(EllaTec.Language.Strings.GroupManager + " "); //工作组管理权限
                // The group name and server code are joined by " - ", one group per line.
                stringBuilder.Append(" " + group.Name + " - " + group.ServerCode);
                stringBuilder.Append("\r\n");
            }

            stringBuilder.Append(EllaTec.Language.Strings.AllowCustormerView); //允许查看与转接这些工作组的客户信息.
            stringBuilder.Append("\r\n");

            return stringBuilder.ToString();
        }

        #region 快速回复

        public static bool IsEmoji(string text)
        {
            // Lazily matches one or more ASCII letters, digits or CJK ideographs between two
            // slashes, so "hi /smile/" matches while "a/b" or "//" does not.
            var regex = new Regex("(\\/[a-zA-Z0-9\u4e00-\u9fa5]+?\\/)");

            // Null or whitespace-only text returns false before the regex is tried.
            if (text == null || text.Trim() == "")
            {
                return false;
            }
            else
            {
                if (!regex.IsMatch(text))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion
    }
}
