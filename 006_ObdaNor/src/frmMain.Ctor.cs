using System;
using System.Windows.Forms;
using Chromium.Remote.Event;
using ObdaNor.BusinessLogic;

namespace ObdaNor
{
    // The constructor and fields of frmMain that the first commit lacks: it loads the page, starts the
    // task thread and puts the page objects on it (FrmJSFun and frmMain's own handlers).
    public partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;
        private string m_SelectDirPath;
        delegate void DeleSelectDir();

        public frmMain()
            : base("embedded://obdanor/index.html")
        {
            InitializeComponent();
            PublicData.Instance.InitData.ProcessingTasks = new ProcessingTasksThread { pForm = this };
            PublicData.Instance.InitData.ProcessingTasks.StartThread();
            GlobalObject.Add("FrmJSFun", new FrmJSFun(this));
            GlobalObject.AddFunction("GetAuthMaxTime").Execute += new CfrV8HandlerExecuteEventHandler(GetAuthMaxTime);
            GlobalObject.AddFunction("CopentyCont").Execute += new CfrV8HandlerExecuteEventHandler(CopentyCont);
            GlobalObject.AddFunction("CheckCompanyWhetherOpeningHistory").Execute += new CfrV8HandlerExecuteEventHandler(CheckCompanyWhetherOpeningHistory);
            GlobalObject.AddFunction("GetConmmpanyBisOpen").Execute += new CfrV8HandlerExecuteEventHandler(GetConmmpanyBisOpen);
            GlobalObject.AddFunction("SendOpenFunction").Execute += new CfrV8HandlerExecuteEventHandler(SendOpenFunction);
        }
    }
}
