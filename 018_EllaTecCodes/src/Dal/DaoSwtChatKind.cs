/*
 * Parses a pipe-separated list of chat categories and appends them to the pool sync item for the
 * given site and user. Nothing is loaded when the string is empty or no sync item with a site id
 * exists.
 */
using System;
using System.Web;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Enum;

namespace EllaTec.Codes.Dal
{
    /// <summary>
    /// 会话分类
    /// </summary>
    public class DaoSwtChatKind
    {
        #region 会话分类设置
        /// <summary>
        /// 初始化会话分类
        /// </summary>
        public static void InitChatKind(string siteid, string userid,string chatkinds)
        {
            try
            {
                if (string.IsNullOrEmpty(chatkinds)) return;

                ModSwtPoolSyncItem syncItem = AsApplication.SwtTaskList.Get(siteid, userid);
                if (syncItem == null || string.IsNullOrEmpty(syncItem.SiteId))
                {
                    return;
                }
                // Each entry is id,name[,icon]. For example, "3,VIP%20Client,2" gives ID 3, Name
                // "VIP Client" and IconIndex 2. Entries with fewer than two fields are skipped.
                string[] kinds = chatkinds.Split('|');

                foreach (string kind in kinds)
                {
                    string[] para = kind.Split(',');
                    if (para.Length < 2) continue;
                    ModSwtChatKindItem item = new ModSwtChatKindItem();
                    item.ID = para[0].ToInt();
                    item.Name = HttpUtility.UrlDecode(para[1]);
                    if (para.Length > 2)
                    {
                        item.IconIndex = HttpUtility.UrlDecode(para[2]).ToInt();
                    }
                    else
                    {
                        item.IconIndex = 0;
                    }
                    // Items are appended without clearing the list, so calling this twice for the
                    // same site and user duplicates entries.
                    syncItem.ChatKindList.Add(item);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "会话分类初始化失败!");
            }
        }
        #endregion

    }
}
