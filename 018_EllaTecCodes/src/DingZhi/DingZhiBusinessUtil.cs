/*
 * Filters chat history records by the site group (NCG, NAD or NCU) of the logged-in operator and
 * by their admin level. For each group, a list of operator names is built from a URL-encoded JSON
 * setting, which is deserialized into the nested model classes below. The list is kept in a static
 * field, so later calls for that group reuse it instead of parsing the setting again. A record is
 * shown when its operator string names someone on that list, or names the current operator when
 * the list is empty.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;

namespace EllaTec.Codes.DingZhi
{
    public class DingZhiBusinessUtil
    {
        /// <summary>
        /// Per-group caches of the operator names a department admin may see. An empty list means
        /// "not built yet", and the next call tries to build it again.
        /// </summary>
        public static List<string> ncgAllDeptUserList = new List<string>();
        public static List<string> nadAllDeptUserList = new List<string>();
        public static List<string> ncuAllDeptUserList = new List<string>();

        #region json序列化定义
        /// <summary>
        /// Root of the deserialized group setting. Only molAllUserDomainList feeds the filtering;
        /// molDepartmentDomainList is only checked for null.
        /// </summary>
        public class MolSettingsModel
        {
            public List<MolDomainOfDepartment> molDepartmentDomainList { get; set; }
            public List<MolDomainListOfUser> molAllUserDomainList { get; set; }
        }
        public class MolDomainListOfUser
        {
            public string userName { get; set; }
            public bool isDepartmentAdmin { get; set; }
            public List<string> domainList { get; set; }
            public List<MolDepartment> departmentList { get; set; }
        }

        public class MolDomainOfDepartment
        {
            public MolDepartment department { get; set; }
            public List<string> domainList { get; set; }

        }
        public class MolDepartment
        {
            public string id { get; set; }
            public string name { get; set; }
            public int operator_nomsg_time { get; set; }
            public int visitor_nomsg_time { get; set; }
            public string operator_nomsg_text { get; set; }
            public string visitor_nomsg_text { get; set; }
        }
        #endregion

        /// <summary>
        /// Returns false only for a terminated chat, with a non-empty operator, on a site whose
        /// lower-cased id is contained in the fixed id string, when that operator is neither in the
        /// item's show list nor the user themself; every other chat returns true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        //是否本人与好友的聊天
        public static bool IsOnlyShowMyAndFriendlyChat(ModSwtPoolSyncItem swtitem, ModChatItem chatItem)
        {
            if ("175508".ToLower().Contains(swtitem.SiteId.ToLower())
                && chatItem.Status == EnumChatState.Terminated
                && chatItem.Operator != "")
            {
                // The list is not copied, so the Add below appends UserID to
                // swtitem.ChatlistNode_Show itself.
                List<string> showFriends = swtitem.ChatlistNode_Show;
                showFriends.Add(swtitem.UserID);
                if (!showFriends.Contains(chatItem.Operator))
                {
                    return false;
                }
            }
            return true;
        }



        //通过站点对应的部门（nad，ncg，ncu）以及admin级别，过滤不同的记录
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool JudgeNCGNADNCUHistoryRight(string operatorsStr, ModSwtPoolSyncItem swtitem)
        {
            bool rtn = false;
            // Admins see every record and skip the whole lookup.
            if (swtitem.IsAdmin)
            {
                rtn = true;
                return rtn;
            }
            List<string> operatorsDept = new List<string>();
            // The key number is cast to EnumSwtSettingParaKey to fetch that group's setting. Any
            // other site keeps 0 and a fresh empty list, which is never cached.
            int dedGroupType = 0;
            string siteId = swtitem.SiteId.ToUpper();
            switch (siteId)
            {
                case ConstChatServerGroup.NCG:
                    dedGroupType = 99991;
                    // This aliases the static list, so names added further down go straight into
                    // the cache.
                    operatorsDept = ncgAllDeptUserList;
                    break;
                case ConstChatServerGroup.NAD:
                    dedGroupType = 99992;
                    operatorsDept = nadAllDeptUserList;
                    break;
                case ConstChatServerGroup.NCU:
                    dedGroupType = 99993;
                    operatorsDept = ncuAllDeptUserList;
                    break;
                default:
                    break;
            }

            if (operatorsDept.Count == 0)
            {
                // Only runs while the group's list is empty, whether never built or built with no
                // names.
                var deptJson = swtitem.SwtSettingInfo.GetSwtKeySettingsInfo((EnumSwtSettingParaKey)dedGroupType);
                if (!string.IsNullOrEmpty(deptJson))
                {
                    // The setting is stored URL-encoded, so it is decoded as UTF-8 before JSON
                    // parsing.
                    MolSettingsModel settingsModel = JsonConvert.DeserializeObject<MolSettingsModel>(HttpUtility.UrlDecode(deptJson, Encoding.GetEncoding("UTF-8")));

                    //部门域名配置 -- 域名属于那个部门 
                    if (settingsModel.molDepartmentDomainList != null && settingsModel.molDepartmentDomainList.Count >= 0)
                    {
                        var curoper = swtitem.SwtLoginResult.OName;
                        MolDomainListOfUser curUser = new MolDomainListOfUser();
                        // The last entry whose userName equals the login name wins. If none match,
                        // curUser stays a default instance with isDepartmentAdmin false, so no
                        // names are added.
                        foreach (var item in settingsModel.molAllUserDomainList)
                        {
                            if (item.userName.Equals(curoper))
                            {
                                curUser = item;
                                curUser.domainList = new List<string>();
                            }
                        }

                        if (curUser.isDepartmentAdmin)
                        {
                            // Joins the admin's department names with commas, e.g.
                            // "Sales,Support,". The test below is a substring check on this text.
                            string deptGroup = string.Empty;
                            foreach (DingZhiBusinessUtil.MolDepartment dept in curUser.departmentList)
                            {
                                deptGroup += dept.name + ",";
                            }

                            foreach (var item in settingsModel.molAllUserDomainList)
                            {
                                if (item.departmentList != null)
                                {
                                    // Only each user's first listed department is tested, because
                                    // the loop breaks after one pass whether or not it matched.
                                    foreach (DingZhiBusinessUtil.MolDepartment dept in item.departmentList)
                                    {
                                        if (deptGroup.Contains(dept.name))
                                        {
                                            operatorsDept.Add(item.userName);
                                        }
                                        break;
                                    }
                                }

                            }
                        }
                    }

                    // Stores the list back as the group's cache, including when it is empty.
                    switch (swtitem.SiteId.ToUpper())
                    {
                        case ConstChatServerGroup.NCG:
                            ncgAllDeptUserList = operatorsDept;
                            break;
                        case ConstChatServerGroup.NAD:
                            nadAllDeptUserList = operatorsDept;
                            break;
                        case ConstChatServerGroup.NCU:
                            ncuAllDeptUserList = operatorsDept;
                            break;
                        default:
                            break;
                    }
                }
            }

            // Matching is by substring. With a list, any listed name inside operatorsStr grants
            // access; null entries are skipped. Without one, the operator string must contain the
            // current login name.
            if (operatorsDept.Count > 0)
            {
                foreach (string oper in operatorsDept)
                {
                    if (oper != null && operatorsStr.Contains(oper))
                    {
                        rtn = true;
                        break;
                    }
                }
            }
            else if (operatorsStr.Contains(swtitem.SwtLoginResult.OName))
            {
                rtn = true;
            }
            return rtn;
        }
        /// <summary>
        /// Judges the site identifier only NCG.
        /// </summary>
        /// <param name="swtitem">The swtitem.</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool JudgeSiteId_Only_NCG(ModSwtPoolSyncItem swtitem)
        {
            // Site ids are compared upper-cased, so a lower-case id matches the group constant.
            return swtitem.SiteId.ToUpper() == ConstChatServerGroup.NCG;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool JudgeSiteId_Only_NAD(ModSwtPoolSyncItem swtitem)
        {
            return swtitem.SiteId.ToUpper() == ConstChatServerGroup.NAD;

        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool JudgeSiteId_Only_NCU(ModSwtPoolSyncItem swtitem)
        {
            return swtitem.SiteId.ToUpper() == ConstChatServerGroup.NCU;

        }
    }

}
