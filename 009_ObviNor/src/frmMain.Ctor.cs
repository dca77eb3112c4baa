using System;
using Chromium.Remote.Event;
using ObviNor.BusinessLogic;
using ObviNor.Common;

namespace ObviNor
{
    // The constructor that the first commit lacks: it loads the page, starts the task thread and puts the
    // page objects (the BLLs and frmMain's own handlers) on it.
    public partial class frmMain
    {
        public frmMain()
            : base("app://obvinor/index.html")
        {
            InitializeComponent();
            PublicData.Instance.InitData.ProcessingTasks = new ProcessingTasksThread { pForm = this };
            PublicData.Instance.InitData.ProcessingTasks.StartThread();
            GlobalObject.Add("hostFrmMain", new JsFrmMainObject(this));
            GlobalObject.Add("HistoricalRecordBLL", new HistoricalRecordBLL(this));
            GlobalObject.Add("AnalysisDataBLL", new AnalysisDataBLL(this));
            GlobalObject.Add("ChannelSettingBLL", new ChannelSettingBLL(this));
            GlobalObject.Add("VisitorArchivesBLL", new VisitorArchivesBLL(this));
            GlobalObject.AddFunction("CopentyCont").Execute += new CfrV8HandlerExecuteEventHandler(CopentyCont);
            GlobalObject.AddFunction("SaveqQrImage").Execute += new CfrV8HandlerExecuteEventHandler(SaveqQrImage);
        }
    }
}
