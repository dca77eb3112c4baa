/*
 * Decides whether a chat or a fellow operator is shown to the logged-in customer-service operator,
 * and whether a chat may be transferred. All three public checks use one test: one operator's
 * ServerKind is split on '|', and each piece, wrapped in commas, is searched for in another
 * operator's ServerKind; a hit means the two share a group. Admins, and sites that
 * IsLoginInitOperator does not match, skip the test and get true. Missing operator records or
 * empty names or ServerKind give false, while any caught exception is logged under the method's
 * tag and yields true.
 */
using System;
using System.Linq;

namespace EllaTec.Codes.DingZhi
{
    public class RENRELIXBusinessUtil
    {
        /// <summary>
        /// 判断是否只显示客服部门下
        /// </summary>
        /// <param name="swtitem"></param>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        public static bool IsOnlyShowChatMyDepert(Model.Mod.ModSwtPoolSyncItem swtitem, Model.Mod.ModChatItem chatItem)
        {
            try
            {
                if (swtitem.IsAdmin) return true;


                // A chat on a site outside the listed ones, or a chat with no operator assigned
                // yet, is shown without restriction.
                if (IsLoginInitOperator(chatItem.AppID) == false || string.IsNullOrEmpty(chatItem.Operator) == true)
                {
                    return true;
                }

                // An operator equal to this value skips every group check and reaches the final
                // return true.
                if (chatItem.Operator != "6918")
                {
                    // The chat's operator is compared against the sync tasks for the chat's site,
                    // read from the application pool.
                    var list = Pool.AsApplication.SwtTaskList.GetListByWhere(p => p.SiteId == chatItem.AppID);
                    // With no sync task for the site there is no logged-in operator to compare
                    // against, so the chat is hidden.
                    if (list == null || list.Count == 0) return false;
                    var siteId = string.Join(",", list.Select(p => p.UserID));
                    // Wrapping both the joined list and the operator in commas makes this an
                    // exact-token match: operator "12" is found in ",12,34," but not in ",123,".
                    if (("," + siteId + ",").Contains("," + chatItem.Operator + ",") == true)
                    {
                        return true;
                    }
                    //获取操作员信息
                    Model.Mod.ModSwtOperatorStatesItem user = swtitem.SwtOperatorList.Get(chatItem.Operator);
                    if (user == null || string.IsNullOrEmpty(user.OperatorName) == true || string.IsNullOrEmpty(user.ServerKind) == true)
                    {
                        return false;
                    }
                    //判断客服是否包含登录用户
                    string[] otherArray = user.ServerKind.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var t in list)
                    {
                        // Each task's own operator record comes from that task's list. The first
                        // task whose record is missing or incomplete ends the whole check with
                        // false, so later tasks are not examined.
                        Model.Mod.ModSwtOperatorStatesItem user1 = t.SwtOperatorList.Get(t.UserID);
                        if (user1 == null || string.IsNullOrEmpty(user1.OperatorName) == true || string.IsNullOrEmpty(user1.ServerKind) == true)
                        {
                            return false;
                        }
                        for (int i = 0; i < otherArray.Length; i++)
                        {
                            string siteId1 = otherArray[i];
                            // Example: a ServerKind of "A|B" gives the pieces A and B; against
                            // user1.ServerKind ",B,C," the search for ",B," hits and returns true.
                            // An entry in user1.ServerKind without a comma on each side is never
                            // matched.
                            if (user1.ServerKind.Contains(("," + siteId1 + ",")) == true)
                            {
                                return true;
                            }

                        }
                    }
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Common.ErrorLog.AddErrorLog(ex, "IsOnlyShowMyDepert");
                return true;
            }


        }

        /// <summary>
        /// 判断siteid 是否包含在此客服的初始化切换信息中
        /// </summary>
        /// <param name="siteid"></param>
        /// <returns></returns>
        public static bool IsLoginInitOperator(string siteid)
        {
            // This is a case-insensitive substring test on the comma-joined text, so a siteid that
            // is only part of one entry, or that spans a comma, also returns true. A null siteid
            // throws, since nothing here catches it.
            string loginSiteid = "dalrimexzbxdt,dalrimex_zbxdt_lenovo_nz,dalrimex_zbxdt_reddit_nz".ToLower();
            string str = siteid.ToLower();
            return loginSiteid.Contains(str);
        }
        public static bool IsNotAdminShowLiKai(string siteid)
        {
            // This is the same substring test, made against a single entry.
            string loginSiteid = "dalrimexzbxdt".ToLower();
            string str = siteid.ToLower();
            return loginSiteid.Contains(str);
        }

        public static bool IsOnlyShowFrientMyDepert(string name, Model.Mod.ModSwtPoolSyncItem swtitem)
        {
            try
            {
                if (swtitem.IsAdmin)
                {
                    return true;
                }


                // An operator checking their own name is always shown.
                if (IsLoginInitOperator(swtitem.SiteId) == false || name == swtitem.UserID)
                {
                    return true;
                }


                //判断是否在客服下面
                Model.Mod.ModSwtOperatorStatesItem user = swtitem.SwtOperatorList.Get(name);
                if (user == null || string.IsNullOrEmpty(user.OperatorName) == true || string.IsNullOrEmpty(user.ServerKind) == true)
                {
                    return false;
                }
                // The groups of the named operator are matched against the ServerKind of the
                // logged-in operator, swtitem.UserID.
                string[] otherArray = user.ServerKind.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                Model.Mod.ModSwtOperatorStatesItem user1 = swtitem.SwtOperatorList.Get(swtitem.UserID);
                if (user1 == null || string.IsNullOrEmpty(user1.OperatorName) == true || string.IsNullOrEmpty(user1.ServerKind) == true)
                {
                    return false;
                }
                for (int i = 0; i < otherArray.Length; i++)
                {
                    string siteId = otherArray[i];
                    if (user1.ServerKind.Contains(("," + siteId + ",")) == true)
                    {
                        return true;
                    }

                }
                return false;
            }
            catch (Exception ex)
            {
                Common.ErrorLog.AddErrorLog(ex, "IsOnlyShowFrientMyDepert");
                return true;
            }



        }
        /// <summary>
        /// 判断是否可以转接
        /// </summary>
        /// <param name="toOperator">转接的客服</param>
        /// <param name="chatOperator">客户原因客服的哪个客服</param>
        /// <param name="swtitem">自己的客服</param>
        /// <returns></returns>
        public static bool IsCanTransfer(string toOperator, string chatOperator, Model.Mod.ModSwtPoolSyncItem swtitem)
        {
            try
            {


                // A transfer to the operator who already holds the chat is always allowed.
                if (swtitem.IsAdmin || IsLoginInitOperator(swtitem.SiteId) == false || toOperator == chatOperator)
                {
                    return true;
                }
                Model.Mod.ModSwtOperatorStatesItem user = swtitem.SwtOperatorList.Get(chatOperator);
                if (user == null || string.IsNullOrEmpty(user.OperatorName) == true || string.IsNullOrEmpty(user.ServerKind) == true)
                {
                    return false;
                }

                Model.Mod.ModSwtOperatorStatesItem user1 = swtitem.SwtOperatorList.Get(toOperator);
                if (user1 == null || string.IsNullOrEmpty(user1.OperatorName) == true || string.IsNullOrEmpty(user1.ServerKind) == true)
                {
                    return false;
                }
                // The chat operator's groups are searched for in the target operator's ServerKind.
                // The direction matters, because only the target's string is searched for
                // comma-wrapped entries.
                string[] otherArray = user.ServerKind.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < otherArray.Length; i++)
                {
                    string siteId = otherArray[i];

                    if (user1.ServerKind.Contains(("," + siteId + ",")) == true)
                    {
                        return true;
                    }

                }
                return false;
            }
            catch (Exception ex)
            {
                Common.ErrorLog.AddErrorLog(ex, "IsCanTransfer");
                return true;
            }
        }

    }
}
