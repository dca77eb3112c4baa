using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EllaTec.Codes.Model;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using System.Threading;

namespace EllaTec.Codes.Common
{
    public class ActionDataInfoUtil
    {
        private static ReaderWriterLock locker = new ReaderWriterLock();
        /// <summary>
        /// 保存旧的操作记录信息
        /// </summary>
        public static void SaveOldActionDataInfo()
        {
            var NewFilePath = SystemPara.ActionDataFilePath + SystemPara.ActionInfoFileName;
            if (File.Exists(NewFilePath))
            {
                // Only a path containing "\ActionData\" is renamed. The current tick count is
                // added to the folder before that segment, so each archive call targets a new
                // folder.
                var OldFile = NewFilePath.Replace(@"\ActionData\", "_" + DateTime.Now.Ticks.ToString() + @"\ActionData\");
                // The file is copied first and deleted after. If the copy throws, the current file
                // is kept.
                File.Copy(NewFilePath, OldFile);//将原来AD文件拷贝至备用文件
                File.Delete(NewFilePath);//删除原来AD文件
            }
        }

        /// <summary>
        /// 保存全局操作记录信息
        /// </summary>
        public static void SaveActionData()
        {
            string path = SystemPara.ActionDataFilePath + SystemPara.ActionInfoFileName;

            Dictionary<string, ModActionInfo> ModActionInfo;
            if (File.Exists(path))
            {
                // Existing entries are loaded first, so entries for tasks no longer in the list
                // are kept in the file.
                ModActionInfo = JsonConvert.DeserializeObject<Dictionary<string, ModActionInfo>>(FileUtil.DeserializeFileToObject(path).ToString());
            }
            else
            {
                ModActionInfo = new Dictionary<string, ModActionInfo>();
            }
             var task = EllaTec.Codes.Pool.AsApplication.SwtTaskList.GetList();
            foreach (var item in task)
            {
                // The key is the site id followed directly by the user id, with no separator.
                var key = item.SiteId + item.UserID;
                if (!ModActionInfo.ContainsKey(key))
                {
                    ModActionInfo.Add(key, item.ActionInfo);
                }
                else
                {
                    // For a key that already exists, the in-memory value of the current task
                    // replaces the stored one.
                    ModActionInfo[key]=item.ActionInfo;
                }
            }
            FileUtil.SerializeObjectToFile(path, JsonConvert.SerializeObject(ModActionInfo));
        }
        /// <summary>
        /// 上传本地操作记录文件
        /// </summary>
        public static void SaveLocalActionDataService(object obj)
        {
            JArray data = new JArray();
            // One new GUID is created per run, and every record uploaded in that run carries it as
            // UserName.
            var user = StringUtil.GetNewGuid();
            try
            {
                var files= Directory.GetFiles(SystemPara.ActionDataFilePath);
                foreach (var file in files)
                {
                    if (file.Contains("Actiondata_"))
                    {
                        try
                        {
                            Dictionary<string, ModActionInfo> ModActionInfo = JsonConvert.DeserializeObject<Dictionary<string, ModActionInfo>>(FileUtil.DeserializeFileToObject(file).ToString());
                            if (ModActionInfo != null && ModActionInfo.Count > 0)
                            {
                                JObject jitem;
                                foreach (var item in ModActionInfo)
                                {
                                    jitem = (JObject)item.Value.GetJson();
                                    // The first 11 characters of the key are taken as the user id
                                    // and the rest as the site id. A key shorter than 11
                                    // characters throws here, and the catch below skips the rest
                                    // of that file.
                                    jitem.Add("UserId", item.Key.Substring(0, 11));
                                    jitem.Add("SiteId", item.Key.Remove(0, 11));
                                    jitem.Add("UserName", user);
                                    data.Add(jitem);
                                }
                            }
                            // The batch size is checked only after a whole file has been added. A
                            // batch is sent only when it holds exactly 5 records.
                            if (data.Count == 5)
                            {
                                DaoAccount.SaveActionToServer(data);
                                data.Clear();
                            }
                        }
                        catch 
                        {
                            ErrorLog.AddLog("解析操作记录文件出现异常:"+file);
                        }
                        // The file is deleted even when parsing or uploading it failed, so a bad
                        // file is never retried.
                        File.Delete(file);
                    }
                }
                // Any records left over after the last file are sent in one final batch.
                if (data.Count > 0)
                {
                    DaoAccount.SaveActionToServer(data);
                }
            }
            catch (Exception ex)
            {
                // If the directory listing fails, nothing is uploaded and no file is deleted.
                ErrorLog.AddErrorLog(ex, "上传特定操作记录文件");
            }
        }

        public static void SaveCountData(string siteid, string userid, EnumExeName exetype, EnumActionInfoType atype)
        {
            JObject info;
            try
            {
                // A timeout of -1 waits without limit. The writer lock serializes counter updates,
                // so two increments cannot read the same old value.
                locker.AcquireWriterLock(-1);
                if (!string.IsNullOrEmpty(siteid))
                {
                    var t = AsApplication.SwtTaskList.Get(siteid, userid);
                    if (t != null)
                    {
                        if (exetype == EnumExeName.EllaTec)
                        {
                            info = new JObject();
                            // If the stored text is empty or has no "{}", the counters restart
                            // from an empty object.
                            if (!string.IsNullOrEmpty(t.ActionInfo.EllaTec_Actinfo) && t.ActionInfo.EllaTec_Actinfo.Contains("{}") && t.ActionInfo.EllaTec_Actinfo.Contains(""))
                            {
                                info = BelnoRix.ToJObject(t.ActionInfo.EllaTec_Actinfo, true);
                                if (info.ContainsKey(atype.ToString().ToLower()))
                                {
                                    // Counter keys are the lowercased action type name. For
                                    // example, {"open":2} becomes {"open":3}.
                                    info[atype.ToString().ToLower()] = info[atype.ToString().ToLower()].ToInt() + 1;
                                }
                                else
                                {
                                    info.Add(atype.ToString().ToLower(), 1);
                                }
                            }
                            else
                            {
                                info.Add(atype.ToString().ToLower(), 1);
                            }
                            t.ActionInfo.EllaTec_Actinfo = JsonConvert.SerializeObject(info, Formatting.None);
                        }
                    }
                }
                else
                {
                    // An empty site id applies the increment to every task in the list.
                    List<ModSwtPoolSyncItem> items = EllaTec.Codes.Pool.AsApplication.SwtTaskList.GetList();
                    EnumExeName oldexetype;
                    foreach (var item in items)
                    {
                        oldexetype = exetype;
                        if (oldexetype == EnumExeName.EllaTec)
                        {
                            info = new JObject();
                            if (!string.IsNullOrEmpty(item.ActionInfo.EllaTec_Actinfo) && item.ActionInfo.EllaTec_Actinfo.Contains("{}") && item.ActionInfo.EllaTec_Actinfo.Contains(""))
                            {
                                info = BelnoRix.ToJObject(item.ActionInfo.EllaTec_Actinfo, true);
                                if (info.ContainsKey(atype.ToString().ToLower()))
                                {
                                    info[atype.ToString().ToLower()] = info[atype.ToString().ToLower()].ToInt() + 1;
                                }
                                else
                                {
                                    info.Add(atype.ToString().ToLower(), 1);
                                }
                            }
                            else
                            {
                                info.Add(atype.ToString().ToLower(), 1);
                            }
                            item.ActionInfo.EllaTec_Actinfo = JsonConvert.SerializeObject(info, Formatting.None);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "保存全局操作记录发生异常。");
            }
            finally
            {
                locker.ReleaseWriterLock();
            }


        }

    }
}
