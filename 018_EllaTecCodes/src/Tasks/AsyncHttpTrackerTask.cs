/*
 * Flushes cached HTTP tracking records to the database on a timer. Init must run first, because it
 * stores the main form and the account site ID used for the inserts. Tick does nothing when saving
 * is off or the cache is missing, writes only in two short windows each minute, and logs failures
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using static EllaTec.Codes.Common.SwtDebugUtil;
using static EllaTec.Codes.Pool.AsApplication;
using static EllaTec.Codes.Pool.SystemPara;
using static EllaTec.Codes.Common.ErrorLog;
using EllaTec.Codes.Common;
using Dapper;

namespace EllaTec.Codes.Tasks
{
    public static class AsyncHttpTrackerTask
    {
        private static String UserInfo;

        public static void Init(frmMain fm)
        {
            MainForm = fm;
            UserInfo = Codes.Pool.AsApplication.UserInfo.AccountSiteID;
        }

        public static void Tick(Object obj)
        {
            if (!IsSaveHttpTrackerToDB) return;

            if (cacheHttpTrackerList == null) return;

            // Continues only at seconds 0–3 or 30–33. At second 31 both range tests are false, so
            // the flush proceeds.
            if (DateTime.Now.Second > 3 && DateTime.Now.Second <= 29 || DateTime.Now.Second > 33 && DateTime.Now.Second <= 59) return;

            try
            {

                List<HttpTrackerModel> data = cacheHttpTrackerList.TakeAll();

                if (data != null && data.Count > 0)
                {
                    HttpTracker_BulkInsert2(UserInfo, data, 1000);
                }

            }
            catch (Exception err)
            {
                AddErrorLog(err, "AsyncHttpTrackerTask.Tick 出错了");

            }

        }
    }


}
