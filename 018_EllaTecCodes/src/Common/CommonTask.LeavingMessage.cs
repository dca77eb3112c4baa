using System;
using System.Linq;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Common
{
    public partial class CommonTask
    {
        /// <summary>
        /// The leaving-message count (the Tick queues it every 10 minutes): each site of the seat list asks the
        /// leaving-message service for its unread messages, and the count goes on that site's login result (NoteCounts,
        /// cleared and handed to the leaving-message program when its window opens).
        /// </summary>
        private static void GetLeavingMessageTick(object obj)
        {
            try
            {
                foreach (string siteId in AsApplication.SwtTaskList.GetList().Select(x => x.SiteId).Where(x => !string.IsNullOrEmpty(x)).Distinct())
                {
                    int count = DaoLeavingMessage.GetLeavingMessageCount(siteId).Count;
                    AsApplication.SwtTaskList.UpdateLeavingMessageCount(siteId, count);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "GetLeavingMessageTick");
            }
        }
    }
}
