/*
 * Runs a periodic authorization check over the synced account pool. Tick reads the pool list,
 * keeps only admin entries and drops duplicates. It asks one lazily created DaoVerifyAccount to
 * verify all channels for each ID and site, then logs the combined results as JSON or logs that
 * there are none. Init only stores the main form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Tasks
{
    /// <summary>
    /// 账户授权任务
    /// </summary>
    public static partial class VerifyAccountTask
    {
        private static DaoVerifyAccount _verifyAccount;

        private static frmMain _frmMain;

        public static void Init(frmMain fm)
        {
            _frmMain = fm;
        }

        /// <summary>
        /// 巡检周期函数
        /// </summary>
        /// <param name="obj"></param>
        public static void Tick(object obj)
        {
            try
            {
                List<ModSwtPoolSyncItem> acctList = AsApplication.SwtTaskList.GetList();
                if (acctList == null || acctList.Count == 0)
                {
                    return;
                }

                // 筛选并去重
                var uniqueActivations = acctList
                    .Select(x => new { x.ID, x.SiteId, x.UserID, x.SN, x.IsAdmin })
                    .Where(x => x.IsAdmin)
                    .Distinct()
                    .ToList();

                // Distinct above compares the projected objects by value over all five properties,
                // so entries that differ only in SN or UserID are each verified.
                if (uniqueActivations != null && uniqueActivations.Count > 0)
                {
                    ErrorLog.AddLog("开始执行账户授权巡检...");
                    _verifyAccount = _verifyAccount ?? new DaoVerifyAccount();

                    // 存储所有渠道的验证结果
                    var allResults = new List<Newtonsoft.Json.Linq.JObject>();

                    foreach (var item in uniqueActivations)
                    {
                        // The returned task is not awaited: if it is still running here, it is
                        // skipped and that entry's results are not collected in this pass.
                        var task = _verifyAccount.VerifyAllChannels(item.ID, item.SiteId);
                        if (!task.IsCompleted)
                            continue;
                        // Reading Result on a faulted task throws, and the outer catch then logs
                        // it and ends the pass, so the remaining entries are skipped.
                        if (task.Result != null)
                        {
                            allResults.AddRange(task.Result);
                        }
                    }

                    if (allResults != null && allResults.Count > 0)
                    {
                        ErrorLog.AddLog("账户授权巡检结果: " + Newtonsoft.Json.JsonConvert.SerializeObject(allResults));
                    }
                    else
                    {
                        ErrorLog.AddLog("账户授权巡检无授权失效账户");
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "账户授权定时巡检失败");
            }
        }
    }
}
