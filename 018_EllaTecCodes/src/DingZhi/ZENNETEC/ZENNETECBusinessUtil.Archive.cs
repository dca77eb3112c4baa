using System;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    public partial class ZENNETECBusinessUtil
    {
        /// <summary>
        /// Saves a visitor archive whose tag the delay queue changed: at the archive server (DaoArchives.UpdateVisitorArchives),
        /// then in the local archive list, and tells the chat server (DaoArchives.NoticeSwtServerUpdateArchives). Answers
        /// {tags, success, msg}. The copy in ZENNETECBusinessUtil.2 (from another version: archive Tags, ChatGuid,
        /// SyncChatArchive, SendArchiveNotice ... stand nowhere) is out of the build; this one is built.
        /// </summary>
        public static JObject UpdateArchive(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, ModVisitorArchivesItem archivesItem)
        {
            var jo = new JObject();
            bool flag = false;
            string msg = string.Empty;
            try
            {
                jo.Add("tags", archivesItem.Tag);
                NetResult result = DaoArchives.UpdateVisitorArchives((int)chatItem.AppType, swtItem.SiteId, swtItem.UserID, swtItem.SN, swtItem.UserID, archivesItem);
                if (result.Success)
                {
                    AsApplication.VisitorArchivesList.Update(archivesItem);
                    DaoArchives.NoticeSwtServerUpdateArchives(swtItem.UserID, chatItem, archivesItem);
                    flag = true;
                }
                else
                {
                    msg = result.ErrorMsg;
                }
            }
            catch (Exception ex)
            {
                msg = "更新失败：" + ex.Message;
            }
            jo.Add("success", flag);
            jo.Add("msg", msg);
            return jo;
        }
    }
}
