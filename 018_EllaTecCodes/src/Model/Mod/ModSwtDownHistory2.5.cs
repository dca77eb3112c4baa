/*
 * Supplies helpers for download-history syncing: a readable label for the current download
 * command, collection of audit records into a cache, and a filter for a site's live chats. Records
 * go into auditCache through AddDownHisToAuditList. UpdateDownHisToAuditList then takes them out,
 * turns them into a DataTable by reflection, and writes them as one JSON audit log entry. Both
 * audit methods catch exceptions, so audit failures never reach the sync caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.JsonEntity.SwtDownHistory;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 下载历史
    /// </summary>
    public partial class ModSwtDownHistory2
    {
        /// <summary>
        /// Maps DownInstance.CallFormCmd to a label. For example, LRHistoryRecordSyncLRDataForTT
        /// gives "获取服务端的[头条]数据".
        /// </summary>
        private string GetDownCmdName()
        {
            string aRet;
            switch (DownInstance.CallFormCmd)
            {
                case Enum.EnumDownHistoryType.CymeRiaSyncLRData:
                    aRet = "获取用户端数据";
                    break;
                case Enum.EnumDownHistoryType.LRHistoryRecordSyncLRData:
                    aRet = "获取服务端数据";
                    break;
                case Enum.EnumDownHistoryType.LRHistoryRecordSyncLRDataForPeldetra:
                    aRet = "获取服务端的[销售通]数据";
                    break;
                case Enum.EnumDownHistoryType.LRHistoryRecordSyncLRDataForSG:
                    aRet = "获取服务端的[适雨]数据";
                    break;
                case Enum.EnumDownHistoryType.LRHistoryRecordSyncLRDataForNM:
                    aRet = "获取服务端的[网盟]数据";
                    break;
                case Enum.EnumDownHistoryType.LRHistoryRecordSyncLRDataForALiOcpc:
                    aRet = "获取服务端的[阿里OCPC]数据";
                    break;
                case Enum.EnumDownHistoryType.LRHistoryRecordSyncLRDataFor360Ocpc:
                    aRet = "获取服务端的[360]数据";
                    break;
                case Enum.EnumDownHistoryType.LRHistoryRecordSyncLRDataForTT:
                    aRet = "获取服务端的[头条]数据";
                    break;
                case Enum.EnumDownHistoryType.LRHisSyncLRDataForTencentTG:
                    aRet = "获取服务端的[QQTG]数据";
                    break;
                case Enum.EnumDownHistoryType.LRHisSyncLRDataForBilibiliTG:
                    aRet = "获取服务端的[BilibiliTG]数据";
                    break;
                // HomePageRefreshData shares the default branch, so it and any value not listed
                // get the generic server-data label.
                case Enum.EnumDownHistoryType.HomePageRefreshData:
                default:
                    aRet = "获取服务端数据";
                    break;
            }
            return aRet;
        }
        private void AddDownHisToAuditList(DownHistoryProcessAuditInfo newInfo)
        {
            try
            {
                // When auditCache is null the record is dropped without any log entry.
                bool aIsRead = (auditCache != null);
                if (aIsRead)
                {
                    auditCache.Add(newInfo);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "历史审计表：AddDownHisToAuditList");
            }
        }
        /// <summary>
        /// Does nothing when the cache yields a null or empty list. ClearAndStopWrite is still
        /// called after the list is taken.
        /// </summary>
        private void UpdateDownHisToAuditList()
        {
            try
            {
                List<DownHistoryProcessAuditInfo> aList = auditCache.GetNewInstanceList();
                auditCache.ClearAndStopWrite();
                if (aList != null && aList.Count > 0)
                {
                    var aTable = new DataTable();
                    var aType = typeof(DownHistoryProcessAuditInfo);
                    // Only public instance properties are used. DisplayInfo is skipped both here
                    // and in the row loop, so every name assigned to a row has a matching column.
                    PropertyInfo[] props = aType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                    foreach (PropertyInfo prop in props)
                    {
                        string name = prop.Name;
                        if (name != "DisplayInfo")
                        {
                            // Columns are added without a type, so they default to string and each
                            // property value is stored in text form.
                            aTable.Columns.Add(name);
                        }
                    }

                    foreach (DownHistoryProcessAuditInfo item in aList)
                    {
                        DataRow aRow = aTable.NewRow();
                        PropertyInfo[] props2 = props;
                        foreach (PropertyInfo prop2 in props2)
                        {
                            string name2 = prop2.Name;
                            if (name2 != "DisplayInfo")
                            {
                                object value = prop2.GetValue(item, null);
                                // Null property values are stored as DBNull.Value in the row.
                                aRow[name2] = value ?? DBNull.Value;
                            }
                        }
                        aTable.Rows.Add(aRow);
                    }
                    // Prefix naming the site and the time range. With SiteId 1001 it reads
                    // "同步用户[1001]于" + BeginningTime + "-" + EndTime + "的[历史Chat行为统计]", and the
                    // table's JSON is appended after it.
                    string str = "同步用户[" + SwtItem.SiteId + "]于" + BeginningTime + "-" + EndTime
                                    + "的[历史Chat行为统计]";

                    ErrorLog.AddAuditLog(str + ZChatEncrypHelper.DataTableToJsonT<DownHistoryProcessAuditInfo>(aTable));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the first DisplayNameAttribute declared directly on the member (inherited ones
        /// are ignored), or the member's own name when there is none.
        /// </summary>
        internal static string GetDisplayName(MemberInfo aMember)
        {
            string aName;
            object[] aAttrs = aMember.GetCustomAttributes(typeof(DisplayNameAttribute), false);
            if (aAttrs.Length != 0)
            {
                aName = ((DisplayNameAttribute)aAttrs[0]).DisplayName;
            }
            else
            {
                aName = aMember.Name;
            }
            return aName;
        }

        /// <summary>
        /// A chat counts only when all three conditions hold: it is not deleted, its AppID equals
        /// this site's SiteId, and its status is not Terminated.
        /// </summary>
        private bool IsActiveChatOfSite(ModChatItem aChat)
        {
            return !aChat.IsDeleted
                   && aChat.AppID == SwtItem.SiteId
                   && aChat.Status != Enum.EnumChatState.Terminated;
        }
    }
}
