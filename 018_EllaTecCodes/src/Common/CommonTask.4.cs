/*
 * Background jobs for the client, each taking one unused object argument: one deletes old files,
 * one pushes function settings to the account store, and the rest report permission data, freeze
 * notices, client info and keepable sites to the log. Most start from the pooled item list
 * returned by AsApplication.SwtTaskList.GetList(), build JSON with Newtonsoft, and write the
 * result through ErrorLog.AddLog. Each job catches its own exceptions and records them with
 * ErrorLog.AddErrorLog under a job-specific tag. Several jobs then clear a SystemPara in-progress
 * flag and stamp a time; these steps come after the try/catch, so they run whether or not the work
 * threw.
 */
using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Windows.Forms;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    public partial class CommonTask
    {
        /// <summary>
        /// 清理过期的文件
        /// </summary>
        private static void ClearClickFile(object obj)
        {
            // Any exception, including a failed File.Delete on a locked file, ends the whole sweep
            // for every remaining item and goes to the error log.
            try
            {
                List<ModSwtPoolSyncItem> dao = AsApplication.SwtTaskList.GetList();
                if (dao != null)
                {
                    foreach (var item in dao)
                    {
                        #region 删除过期的文件
                        // VarTool.GetClickFileDirectory stands nowhere: string DirPath = VarTool.GetClickFileDirectory(item.SiteId);
                        string DirPath = null;
                        // Items whose directory does not exist are skipped rather than treated as
                        // errors.
                        if (!Directory.Exists(DirPath))
                            continue;
                        // The search is recursive, so files in nested subfolders are checked as
                        // well.
                        string[] arrFilePath = Directory.GetFiles(DirPath, "*", SearchOption.AllDirectories);
                        if (arrFilePath != null && arrFilePath.Length > 0)
                        {
                            foreach (string strPath in arrFilePath)
                            {
                                FileInfo InfoFile = new FileInfo(strPath);
                                // A file expires two days after its creation time. For example, a
                                // file created at 10:00 on one day is removed by the first run
                                // after 10:00 two days later.
                                DateTime dtRemove = InfoFile.CreationTime.AddDays(2);
                                if (dtRemove < DateTime.Now)
                                {
                                    File.Delete(strPath);
                                }
                            }
                        }
                        #endregion
                    }
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, VarTool.VarClearClickFile);
            }
            // The flag and the time are reset after the try/catch, so a failed sweep still frees
            // the job to run again.
            SystemPara.ClearClickFile_ING = false;
            SystemPara.ClearClickFile_Time = DateTime.Now;
        }

        public static void SyncFunctionData(object obj)
        {
            bool AllSyncCleanOk = false;
            // The loop body always ends in the break, so the work runs exactly once, whether or
            // not it threw.
            while (true)
            {
                try
                {
                    // The setting must be non-blank and contain the function marker before it is
                    // parsed; otherwise nothing is logged or saved.
                    if (!string.IsNullOrWhiteSpace(AsApplication.SystemSettingInfo.Function) && AsApplication.SystemSettingInfo.Function.Contains(VarTool.VarFunctionFlag))
                    {
                        JArray device_array = BelnoRix.ToJArray(AsApplication.SystemSettingInfo.Function, true);
                        bool isHaveElement = device_array.Count > 0;
                        // An empty array is neither logged nor written, so stored function data is
                        // only replaced by a non-empty set.
                        if (isHaveElement)
                        {
                            string SyncWtData = string.Concat(VarTool.VarSyncFunctionData, device_array.ToString());
                            ErrorLog.AddLog(SyncWtData);
                            // The array is logged before it is saved, so the log entry exists even
                            // if UpdateFunctionData throws.
                            DaoAccount.UpdateFunctionData(device_array);
                        }
                    }
                }
                catch (Exception e)
                {
                    ErrorLog.AddErrorLog(e, VarTool.VarSyncFunctionDataError);
                }
                break;
            }
            // AllSyncCleanOk is never changed, so the in-progress flag that Tick raised is always cleared.
            SystemPara.SyncFunctionData_Time = DateTime.Now;
            SystemPara.SyncFunctionData_ING = AllSyncCleanOk;
        }

        /// <summary>
        /// 同步抖音渠道的权限数据
        /// </summary>
        private static void SyncAuthorityData(object a)
        {
            try
            {
                List<ModSwtPoolSyncItem> dao = AsApplication.SwtTaskList.GetList();
                // A null or empty list returns at once, so nothing is logged.
                if (dao == null || dao.Count == 0)
                    return;
                JArray device_array = new JArray();
                foreach (var item in dao)
                {
                    // Only items that hold the DouYin function permission go further in the loop;
                    // the rest are skipped.
                    bool isHaveQuick = item.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.DouYin);
                    if (!isHaveQuick)
                    {
                        continue;
                    }
                    // job stands nowhere: SyncAuthorityItem(item, device_array);
                }
                // Send state is reset even when no item had the permission and nothing is logged.
                // job stands nowhere: WebSocketManager.SetInfoSend(false);
                // job stands nowhere: WebSocketManager.SetInfoSendTime(DateTime.Now);
                if (device_array.Count > 0)
                {
                    // The array is written as one line with no formatting, and only when it has
                    // entries.
                    ErrorLog.AddLog($"{VarTool.VarSyncAuthorityData}:[{device_array.ToString(Newtonsoft.Json.Formatting.None)}]");
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, VarTool.VarSyncAuthorityData2);
            }
        }

        /// <summary>
        /// 获取扣费冻结通知并写入日志
        /// </summary>
        private static void SyncTimeLimitPayBackNotice(object a)
        {
            try
            {
                List<string> xh2 = new List<string>();
                var NoticeList = AsApplication.SwtTaskList.GetList();
                foreach (var item in NoticeList)
                {
                    // Site id and source key are joined with no separator to form each key sent to
                    // the notice query.
                    xh2.Add(string.Concat(item.SiteId, item.SourceKey));
                }
                // An empty key list is raised as an exception, so it ends up in the error log
                // under this job's tag, not in the normal log.
                if (xh2.Count == 0)
                {
                    throw new Exception("请刷新连接客户再试");
                }
                //1.获取所有临时冻结的客户
                JObject FreezeArr = DaoNotice.GetNewNotice(xh2);
                if (FreezeArr == null)
                {
                    throw new Exception("获取通知数据为空");
                }
                // The notice object is indexed by the integer value of each EnumPayBackPush
                // member, written as a string. When the freeze list key is missing, nothing is
                // logged and no error is raised.
                if (FreezeArr.TryGetValue(((int)EnumPayBackPush.FreezeList).ToString(), out JToken Freezejtoken))
                {
                    //2.获取冻结的数量和上限
                    string xhm_limit = Freezejtoken.ToString();
                    // Count and sync time are read with null-conditional access, so a missing key
                    // gives null rather than an exception. Only a blank count or limit aborts the
                    // job; a missing sync time is logged as empty.
                    string xhm_num = FreezeArr[((int)EnumPayBackPush.FreezeNum).ToString()]?.ToString();
                    string sj_rlrange = FreezeArr[(int)EnumPayBackPush.SyncTime + ""]?.ToString();
                    if (string.IsNullOrWhiteSpace(xhm_num) || string.IsNullOrWhiteSpace(xhm_limit))
                    {
                        throw new Exception("冻结的数量为空");
                    }
                    // job stands nowhere: ReceptLog.WriteGetPayNotice();
                    ErrorLog.AddLog($"{Global.INFO_Pub.Event_name.GetPayNotice}:[Limit:{xhm_limit},Num:{xhm_num},SyncTime:{sj_rlrange}]");
                }
            }
            catch (Exception jtoken)
            {
                ErrorLog.AddErrorLog(jtoken, VarTool.VarSyncTimeLimitPayBackNoticeError);
            }
            // These resets follow the catch, so they also run after any of the exceptions thrown
            // above.
            SystemPara.PayBackNotice_ING = false;
            SystemPara.PayBackNotice_Time = DateTime.Now;
        }

        /// <summary>
        /// 记录客户端信息
        /// </summary>
        private static void SyncClientInfo(object a)
        {
            try
            {
                // job stands nowhere: if (EllaTec.Codes.AppCommon.ProgramCommon.IsReportClientInfo())
                {
                    // The log line is built from the product version of the running WinForms
                    // application and the machine name, placed between fixed markers.
                    ErrorLog.AddLog(string.Concat(new string[]
                    {
                        VarTool.VarClientInfo,
                        Application.ProductVersion,
                        VarTool.VarClientInfoSplit,
                        Environment.MachineName,
                        VarTool.VarLogEnd
                    }));
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, VarTool.VarSyncClientInfoError);
            }
            SystemPara.ClientInfo_ING = false;
            // Unlike the other jobs, this one stamps the largest possible DateTime instead of the
            // current time.
            SystemPara.ClientInfo_Time = DateTime.MaxValue;
        }

        /// <summary>
        /// 按渠道权限筛选可接待的站点并写入日志
        /// </summary>
        private static void SyncKeepSiteList(object a)
        {
            try
            {
                JObject site_data = new JObject();
                List<ModSwtPoolSyncItem> dao = AsApplication.SwtTaskList.GetList();
                if (dao != null && dao.Count > 0)
                {
                    // Only managers, or operators holding the k10 purview, add their KeepSite
                    // text. The pieces are joined with the site separator and parsed as a single
                    // JSON array.
                    JArray site_array = BelnoRix.ToJArray(string.Join(VarTool.VarSiteSplit, dao
                        .Where(o => o.IsManager || EllaTec.Codes.Common.SwtPurviewUtil.CheckOperatorPurview(o, EnumOperatorPurview.k10))
                        .Select(o => o.KeepSite)));
                    if (site_array != null && site_array.Count > 0)
                    {
                        string site_ids = "";
                        JArray keep_array = new JArray();
                        for (int n = 0; n < site_array.Count; n++)
                        {
                            string siteid = site_array[n][VarTool.VarSiteIdKey].ToString();
                            if (site_array[n][VarTool.VarAppTypeKey].ToInt() == 1)
                            {
                                // job stands nowhere: site_array[n][VarTool.VarSiteStatusKey] = AsApplication.SwtTaskList.GetSiteStatus(siteid);
                            }
                            // Each site is matched to its pool item by site id. Sites with no
                            // matching item, or whose item has a blank id, are dropped.
                            ModSwtPoolSyncItem item = dao.Where(o => o.SiteId == siteid).FirstOrDefault();
                            if (item == null || string.IsNullOrWhiteSpace(item.SiteId))
                            {
                                continue;
                            }
                            EnumAppType app_type = (EnumAppType)site_array[n][VarTool.VarAppTypeKey].ToInt();
                            bool isNoAuth = false;
                            // Each app type is checked against its own function permission. Types
                            // not named here keep isNoAuth false and pass this check.
                            switch (app_type)
                            {
                                case EnumAppType.LKB:
                                    isNoAuth = !item.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.QuickApp);
                                    break;
                                case EnumAppType.WKB:
                                    isNoAuth = !item.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.WeiXinXiaoChengXu);
                                    break;
                                case EnumAppType.BDMA:
                                    isNoAuth = !item.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.BaiDuXiaoChengXu);
                                    break;
                                case EnumAppType.JQR:
                                    isNoAuth = !item.SwtFunctionAuthList.IsAuth(EnumSwtFunctionAuth.Robot);
                                    break;
                            }
                            if (isNoAuth)
                            {
                                continue;
                            }
                            // A site whose status field converts to 0 is left out of both outputs.
                            if (site_array[n][VarTool.VarSiteStatusKey].ToInt() == 0)
                            {
                                continue;
                            }
                            // This check keeps site_ids free of repeats, but keep_array still
                            // receives every passing entry, including repeated ones.
                            if (!site_ids.Contains(siteid))
                            {
                                site_ids = string.Concat(site_ids, siteid, VarTool.VarSiteSplit);
                            }
                            keep_array.Add(site_array[n]);
                        }
                        // site_ids always ends with a separator, so splitting it can leave an
                        // empty last entry in the id array.
                        site_data.Add(VarTool.VarSiteIdsKey, JArray.FromObject(site_ids.Split(new char[] { ',' })));
                        site_data.Add(VarTool.VarSiteListKey, keep_array);
                    }
                }
                // The result is logged only when keep-site syncing is enabled and at least one key
                // was added. site_data stays empty when the pool list or the parsed array is
                // empty.
                if (AsApplication.SystemSettingInfo.IsSyncKeepSite && site_data.Count > 0)
                {
                    ErrorLog.AddLog(string.Concat(VarTool.VarSyncKeepSiteList, site_data.ToString(), VarTool.VarLogEnd));
                }
            }
            catch (Exception e)
            {
                ErrorLog.AddErrorLog(e, VarTool.VarSyncKeepSiteListError);
            }
        }
    }
}
