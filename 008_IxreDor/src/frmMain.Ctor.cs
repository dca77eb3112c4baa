// The constructor of frmMain is not in the repo: it lays the form out, puts the page objects and the form's
// own page functions on the page (each object under its class name), starts the background dispatcher and
// loads the start page from the embedded scheme that Main registered (the page itself is not in the repo).
using Chromium.Remote.Event;
using IxreDor.BusinessLogic;
using IxreDor.Common;

namespace IxreDor
{
    public partial class frmMain
    {
        public frmMain()
        {
            InitializeComponent();
            GlobalObject.Add("JsFrmMainObject", new JsFrmMainObject(this));
            GlobalObject.Add("GetChatBLL", new GetChatBLL(this));
            GlobalObject.Add("AsycDataBLL", new AsycDataBLL(this));
            GlobalObject.Add("ArchiveBLL", new ArchiveBLL(this));
            GlobalObject.Add("ClientVisitBLL", new ClientVisitBLL(this));
            GlobalObject.Add("SetCompanyInfo", new SetCompanyInfo(this));
            GlobalObject.Add("SetCompanyFristMsg", new SetCompanyFristMsg(this));
            GlobalObject.Add("SetEnvironmentPictures", new SetEnvironmentPictures(this));
            GlobalObject.Add("SetDoctorInstruction", new SetDoctorInstruction(this));
            GlobalObject.Add("IconBLL", new IconBLL(this));
            GlobalObject.Add("AutoReply", new AutoReply(this));
            GlobalObject.Add("RedPacketReply", new RedPacketReply(this));
            GlobalObject.Add("GuessLikeReply", new GuessLikeReply(this));
            GlobalObject.Add("Setting", new Setting(this));
            GlobalObject.Add("SetBindInfoBLL", new SetBindInfoBLL(this));
            GlobalObject.Add("RemarkBLL", new RemarkBLL(this));
            GlobalObject.AddFunction("GetAuthMaxTime").Execute += new CfrV8HandlerExecuteEventHandler(GetAuthMaxTime);
            GlobalObject.AddFunction("IsDebug").Execute += new CfrV8HandlerExecuteEventHandler(IsDebug);
            GlobalObject.AddFunction("ShowDevTools").Execute += new CfrV8HandlerExecuteEventHandler(ShowDevTools);
            GlobalObject.AddFunction("SaveEchartsImage").Execute += new CfrV8HandlerExecuteEventHandler(SaveEchartsImage);
            GlobalObject.AddFunction("SendOpenFunction").Execute += new CfrV8HandlerExecuteEventHandler(SendOpenFunction);
            PublicData.Instance._SystemBackgroundThread.StartThread(this);
            LoadUrl(Program.S_L[1] + "://ixredor/index.html");
        }
    }
}
