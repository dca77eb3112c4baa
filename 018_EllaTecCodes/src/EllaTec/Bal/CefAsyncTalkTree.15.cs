/*
 * Two static helpers hand a conversation from the bot to a human agent, one per channel, each
 * forwarding its arguments to that channel's data-access class. Both take the same parameters and
 * return true.
 */
using System.Web;
using System.Windows.Forms;
using Net.HtmlUI;
using EllaTec.Codes;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Timers;
using System.Threading;
using Timer = System.Timers.Timer;
using System.Runtime.Remoting.Messaging;
using System.Runtime.CompilerServices;
using EllaTec.Codes.JsonEntity;

namespace EllaTec.Bal
{
    public partial class CefAsyncTalkTree : Net.HtmlUI.JSObject
    {

        #region 字节跳动

        //转接给客服
        private static bool SendTransferToCSForDouYinTGZNZX(ModSwtPoolSyncItem poolsyncitem, string qudaoid, string targetdisplayname, string targetcode, string randomstaffid, string reason)
        {
            // The pool item supplies only its IsCurrentCookie() result; the other arguments pass
            // through unchanged.
            DaoDouYinKF.TransferRobotToCS(qudaoid, targetdisplayname, targetcode, randomstaffid, poolsyncitem.IsCurrentCookie());
            // True comes back whenever the call above returns without throwing, because nothing
            // from it is checked.
            return true;
        }

        #endregion


        #region 快手

        //转接给客服
        private static bool SendTransferToCSForKuaiShouTGZNZX(ModSwtPoolSyncItem poolsyncitem, string qudaoid, string targetdisplayname, string targetcode, string randomstaffid, string reason)
        {
            // Same forwarding as the other channel's helper, aimed at this channel's data-access
            // class.
            DaoKuaiShou.TransferRobotToCS(qudaoid, targetdisplayname, targetcode, randomstaffid, poolsyncitem.IsCurrentCookie());
            // An exception from the call above propagates instead of yielding false.
            return true;
        }

        #endregion

    }
}
