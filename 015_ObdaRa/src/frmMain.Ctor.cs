using System.ComponentModel;
using Net.HtmlUI;
using ObdaRa.Code;

namespace ObdaRa
{
    public partial class frmMain
    {
        private IContainer components = null;

        /// <summary>
        /// 页面对象 TelneFenClientManger（CefAsyncSetting）
        /// </summary>
        public CefAsyncSetting Setting { get; private set; }

        public frmMain() : base("ObdaRa://index.html")
        {
            InitializeComponent();
            Setting = new CefAsyncSetting();
            Setting.MainForm = this;
            GlobalObject.Add("TelneFenClientManger", Setting);
            GlobalObject.AddFunction("SelectFile").Execute += SelectFile_Execute;
            GlobalObject.AddFunction("SaveFile").Execute += SaveFile_Execute;
        }
    }
}
