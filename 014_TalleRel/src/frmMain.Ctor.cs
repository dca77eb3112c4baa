using System;
using Chromium.Remote.Event;
using TalleRel.BusinessLogic;
using TalleRel.Common;

namespace TalleRel
{
    // The constructor and fields of frmMain that the first commit lacks: it loads the page, starts the
    // task thread that answers in frame "main-iframe" and puts the 12 page objects and frmMain's own
    // handlers on the page.
    public partial class frmMain
    {
        private string m_SelectDirPath;
        delegate void DeleSelectDir();

        public frmMain()
            : base("embedded://tallerel/index.html")
        {
            InitializeComponent();
            PublicData.Instance.InitData.ProcessingTasks = new ProcessingTasksThread { pForm = this };
            PublicData.Instance.InitData.ProcessingTasks.StartThread();
            GlobalObject.Add("JsFrmMainObject", new JsFrmMainObject(this));
            GlobalObject.Add("AsycDataBLL", new AsycDataBLL(this));
            GlobalObject.Add("HistoricalRecordBLL", new HistoricalRecordBLL(this));
            GlobalObject.Add("ArchiveBLL", new ArchiveBLL(this));
            GlobalObject.Add("ReturnVisitRecord", new ReturnVisitRecord(this));
            GlobalObject.Add("MessageRecordDataBLL", new MessageRecordDataBLL(this));
            GlobalObject.Add("HomeDataBLL", new HomeDataBLL(this));
            GlobalObject.Add("AnalysisDataBLL", new AnalysisDataBLL(this));
            GlobalObject.Add("SetCompanyInfo", new SetCompanyInfo(this));
            GlobalObject.Add("OtherSettings", new OtherSettings(this));
            GlobalObject.Add("SetBindInfoBLL", new SetBindInfoBLL(this));
            GlobalObject.Add("RobotBLL", new RobotBLL(this));
            GlobalObject.AddFunction("SaveqQrImage").Execute += new CfrV8HandlerExecuteEventHandler(SaveqQrImage);
            GlobalObject.AddFunction("CopentyCont").Execute += new CfrV8HandlerExecuteEventHandler(CopentyCont);
            GlobalObject.AddFunction("SaveEchartsImage").Execute += new CfrV8HandlerExecuteEventHandler(SaveEchartsImage);
            GlobalObject.AddFunction("ShowDevTools").Execute += new CfrV8HandlerExecuteEventHandler(ShowDevTools);
        }
    }
}
