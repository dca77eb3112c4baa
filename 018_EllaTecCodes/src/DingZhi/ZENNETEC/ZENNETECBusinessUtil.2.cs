/*
 * Adds keyword-derived tags to a chat visitor's archive and pushes the changed archive back
 * through the data layer. Tagging runs only when both the RequiredTags and KeywordTaggingService
 * singletons report ready. It takes the archive from the session cache, or fetches it when
 * missing, and leaves it alone if it is tag-locked or already has the required tags. Otherwise it
 * matches the message text to one tag, merges that tag's id into the comma-separated Tags string
 * and hands the archive to UpdateArchive. UpdateArchive saves the archive, refreshes the cache,
 * syncs chat and visitor data, sends a notice and reports the outcome as a JObject.
 * IsChatHasRequiredTags reads only the cached archive.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    public partial class ZENNETECBusinessUtil
    {
        /// <summary>
        /// Returns null when the services are not ready, the chat is locked, the required tags are
        /// already present, no keyword matches, or an exception is thrown. Otherwise it returns
        /// UpdateArchive's result object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JObject Tagging(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, string text)
        {
            JObject jo = null;

            if (RequiredTags.Instance.IsTagsReady && KeywordTaggingService.Instance.IsReady)
            {
                try
                {
                    // Item1 of the returned tuple is the lock flag. A locked chat is never tagged.
                    var flag = RequiredTags.Instance.IsTagLocked(chatItem).Item1;

                    if (!flag)
                    {
                        var archive = (ModVisitorArchivesItem)AsApplication.VisitorArchivesList.GetFromSession(chatItem.ChatId);

                        // 再查一次archive（如果archive是null的话）
                        if (archive == null)
                        {
                            // The placeholder holds only ChatId and is cached before the remote
                            // fetch. On success it is replaced through Update below. On failure it
                            // stays cached and is still tagged further down.
                            archive = new ModVisitorArchivesItem { ChatId = chatItem.ChatId };
                            AsApplication.VisitorArchivesList.Add(archive);

                            var archiveResult = DaoArchives.GetVisitorArchives(swtItem.SiteId, swtItem.UserID, swtItem.Token, chatItem.ChatId, (int)chatItem.AppType);

                            if (archiveResult.IsSuccess)
                            {
                                archive = archiveResult.Data;

                                // For QQ chats, the qq value from the chat's ext data overwrites
                                // the archive's QQ unless Status is 1 or 2.
                                if (chatItem.AppType == EnumAppType.QQKF && archive.Status != 1 && archive.Status != 2)
                                {
                                    archive.QQ = chatItem.GetExtValue("qq").ToStringNotNull();
                                }

                                if (chatItem.AppType == EnumAppType.DouYinKF && string.IsNullOrEmpty(archive.VisitorName))
                                {
                                    archive.VisitorName = chatItem.VisitorName;
                                }

                                // Data may be null even when the call succeeds, so this guards
                                // both the cache update and the DingZhiJson parse.
                                if (archive != null)
                                {
                                    AsApplication.VisitorArchivesList.Update(archive);

                                    if (!string.IsNullOrEmpty(archive.DingZhiJson))
                                    {
                                        // DingZhiDictionary is filled only on this fetch path, not
                                        // when the archive came from the cache.
                                        chatItem.DingZhiDictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(archive.DingZhiJson);
                                    }
                                }
                            }
                            else
                            {
                                CustomLog.LogChannel.evrora.Log("更新-无archive_" + chatItem.ChatId);
                            }
                        }

                        // HasRequiredTags decides whether keyword tagging is still needed. Item1
                        // of the parse result is the matched tag, or null, and Item2 is the
                        // keyword that matched.
                        if (archive != null && !RequiredTags.Instance.HasRequiredTags(archive.Tags))
                        {
                            var result = KeywordTaggingService.Instance.ParseVisitorMessageReturnTagByKeywords(text);

                            if (result.Item1 != null)
                            {
                                CustomLog.AddChatLog(swtItem.SiteId, swtItem.UserID, chatItem.VisitorId, string.Concat("关键词：", result.Item2, "，标签：", result.Item1.Name));

                                if (string.IsNullOrEmpty(archive.Tags))
                                {
                                    archive.Tags = result.Item1.Id.ToString();
                                }
                                else
                                {
                                    // Duplicates are not removed. For example, Tags "3,12" plus
                                    // tag 7 gives "12,3,7", because the ids are sorted as strings,
                                    // not as numbers.
                                    var tags = archive.Tags.Split(',').ToList();

                                    tags.Add(result.Item1.Id.ToString());

                                    archive.Tags = string.Join(",", tags.OrderBy(x => x).ToArray());
                                }

                                jo = UpdateArchive(swtItem, chatItem, archive);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed, so the caller gets null.
                    ErrorLog.AddErrorLog(ex, "ZENNETECBusinessUtil.Tagging");
                }
            }

            return jo;
        }

        // -------------- 此ID的专属业务

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsChatHasRequiredTags(ModChatItem chatItem)
        {
            // Stays false when no archive is cached, Tags is empty, or any exception occurs, since
            // the catch is empty.
            var flag = false;

            try
            {
                var archive = (ModVisitorArchivesItem)AsApplication.VisitorArchivesList.GetFromSession(chatItem.ChatId);

                if (archive != null)
                {
                    if (!string.IsNullOrEmpty(archive.Tags))
                    {
                        flag = RequiredTags.Instance.HasRequiredTags(archive.Tags);
                    }
                }
            }
            catch (Exception)
            {
            }

            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JObject UpdateArchive(ModSwtPoolSyncItem swtItem, ModChatItem chatItem, ModVisitorArchivesItem archivesItem)
        {
            // The result object always carries success, msg and data. Tags is added inside the
            // try, so it is missing if archivesItem throws there.
            var jo = new JObject();
            var flag = false;
            var msg = string.Empty;
            JObject data = null;

            try
            {
                jo.Add("tags", archivesItem.Tags);

                // swtItem.UserID is passed twice, once as the user and once as the operator
                // argument.
                var result = DaoArchives.UpdateVisitorArchives((int)chatItem.AppType, swtItem.SiteId, swtItem.UserID, swtItem.Token, swtItem.UserID, archivesItem);

                // The follow-up steps run only after a successful remote update, in this order. If
                // any of them throws, success stays false even though the remote archive was
                // already updated.
                if (result.IsSuccess)
                {
                    DaoArchives.AddArchivesHandleLog(swtItem.SiteId, swtItem.UserID, EnumArchivesHandleSub.EllaTec, archivesItem);

                    AsApplication.VisitorArchivesList.Update(archivesItem);

                    SyncChatArchive(swtItem.UserID, chatItem, archivesItem);

                    var notice = new JObject();
                    notice["chatGuid"] = chatItem.ChatGuid;
                    notice["siteId"] = chatItem.AppID;
                    notice["visitorId"] = chatItem.VisitorId;
                    notice["visitorName"] = archivesItem.VisitorName;
                    notice["mobile"] = archivesItem.Mobile;
                    notice["archivesId"] = archivesItem.ArchivesId;

                    SendArchiveNotice(notice);

                    SyncSwtVisitor(swtItem, archivesItem.ArchivesId, archivesItem.VisitorName, archivesItem.Mobile);

                    flag = true;

                    // data is built last, so it is null whenever any earlier step failed.
                    data = GetArchiveData(archivesItem, swtItem);
                }
                else
                {
                    msg = result.Message;
                }
            }
            catch (Exception ex)
            {
                // Exception messages get this prefix, while a failed result passes its Message
                // through unchanged.
                msg = "更新失败：" + ex.Message;
            }

            jo.Add("success", flag);
            jo.Add("msg", msg);
            jo.Add("data", data);

            return jo;
        }
    }
}
