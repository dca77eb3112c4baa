using Net;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Management;
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// zoosLRwatcherжњ︽Ж░Их╣┤ТЮћт╣╗Уињ
    /// </summary>
    public class EllatecWatcherUtil
    {


        private string ProcessId { get; set; }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public EllatecWatcherUtil(string ProcessId)
        {
            this.ProcessId = ProcessId;
            // Runs on every construction, before any message can be sent.
            // AppSendParaUtil.init() stands nowhere and nothing shows what it prepared: SendToLRAppPara needs no set-up.

        }


        /// <summary>
        /// зљЂТЙљЖ┤ётац
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SendMsgToWatcher(EnumAction action, JObject data)
        {
            try
            {
                // The watcher receives the enum member's name as the action text and the data as
                // single-line JSON. A null data throws here and is caught below.
                AppSendParaUtil.SendToLRAppPara(ProcessId, action.ToString(), data.ToString(Formatting.None));
            }
            catch (System.Exception e)
            {
                // A failed send is only logged, so the event can be lost without the caller
                // knowing.
                ErrorLog.AddErrorLog(e, "веЂУ┤»ТцџТЮЕТгЊт╝│у╝ЃТе╗тъ│жЇћт║ЮТ«ЉТхютггтДИKey");
            }
        }

        /// <summary>
        /// Member names are sent as text, so renaming one changes what the watcher receives.
        /// </summary>
        public enum EnumAction
        {
            /// <summary>
            /// уЂЈт┐ЊЛЄма┐ТХЉТИХтбњУц░ТЏбтјцТхют║бТ╣║жј┤?
            /// </summary>
            login_success,

            /// <summary>
            /// уђхуЉ░тЈЙса┤ТхютгФтцёТ┤ЁТЌѓТЂЕжљћ?
            /// </summary>
            login_failure,

            /// <summary>
            /// жіє№╣ђС╗ЏжљќтцњТх╝т▓ёТ»ЃжЇюТХўСИЇтДўТддТХЊТњ│тЈ╝тД╣СИ???
            /// </summary>
            lost_connection,
            /// <summary>
            /// жЈЇ?ОътєеуфАтд»Рђ│у┤АТхют║бТ╣║ТхИтЌЎРЅѕТЃѓТЦатѓЏтДИ?
            /// </summary>
            application_error,

            /// <summary>
            /// жјгТњХт»їТхютггтДИ
            /// </summary>
            heartbeat,
            /// <summary>
            /// жјгТњХт»їТхютгФтцёТ┤ЁТЌѓТЂЕжљћ?
            /// </summary>
            heartbeat_failure,

            /// <summary>
            /// A seat's login result for the login form of the service-side watcher (CommonTask.AfterSwtLogonForSer).
            /// </summary>
            UpdateInspectorStatus_for_xrLoginForm,

            /// <summary>
            /// A message the watcher hands on to its client (CommonTask.AfterSwtLogonForSer sends the full login result).
            /// </summary>
            SendMsgToXrClient
        }

    }
}
