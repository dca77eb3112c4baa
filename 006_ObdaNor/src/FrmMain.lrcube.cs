/*
 * Registers the main browser form and announces its start to another process. LRCube2_Server
 * records the form in LRPointLy.staFrmMain and the static instance and keeps the GUID. It then
 * sends a ProcessMessage carrying the start command, this process's main window handle, the GUID
 * and the form title.
 */
using System.Diagnostics;
using System.Windows.Forms;
using Shame.PInvoke;
using Shame;

namespace ObdaNor
{
    /// <summary>
    /// 指示窗口启动时位置
    /// </summary>
    public enum FormStartPosition
    {
        /// <summary>
        /// 窗口居中显示
        /// </summary>
        CenterScreen,
        /// <summary>
        /// 窗口位置由Windows默认定位机制指定
        /// </summary>
        WindowsDefaultLocation
    }

    /// <summary>
    /// LRBCube2サーバ用 ブラウザコントロールな
    /// </summary>
    public partial class FrmMain
    {

        /// <summary>
        /// ブラウザ画面GUID
        /// </summary>
        public string LRGUID = "";


        public static FrmMain instance;

        /// <summary>
        /// Call this before anything reads FrmMain.instance or LRPointLy.staFrmMain, because both
        /// are assigned here before the start message is sent.
        /// </summary>
        public void LRCube2_Server(string sguid)
        {
            LRPointLy.staFrmMain = this;
            this.LRGUID = sguid;
            instance = this;
            Process plrnet2 = Process.GetCurrentProcess();
            SendProcessMessage.Send(new ProcessMessage(LRPointLy.staFrmMainText, (int)plrnet2.MainWindowHandle)
            {
                Command = LRPointLy.WinCommandStart,
                LParam = this.LRGUID,
                WParam = LRPointLy.staFrmMainText
            });
        }
    }
}
