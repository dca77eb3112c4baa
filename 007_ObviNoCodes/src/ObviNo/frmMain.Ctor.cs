using Chromium.Remote.Event;
using ObviNo.Codes.Bal;

namespace ObviNo
{
    // The constructor and field of frmMain that the first commit lacks: it loads the page and puts the page
    // objects on it (one per Bal class, and frmMain's own handlers).
    public partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;

        public frmMain()
            : base("cached://obvino/index.html")
        {
            InitializeComponent();
            GlobalObject.Add("JsFrmMainObject", new JsFrmMainObject(this));
            GlobalObject.Add("WXBindInfoBLL", new WXBindInfoBLL(this));
            GlobalObject.Add("MenuBLL", new MenuBLL(this));
            GlobalObject.Add("TemplataBLL", new TemplataBLL(this));
            GlobalObject.Add("HighMassBLL", new HighMassBLL(this));
            GlobalObject.Add("QuickReplyMsgBLL", new QuickReplyMsgBLL(this));
            GlobalObject.Add("HistoryBLL", new HistoryBLL(this));
            GlobalObject.AddFunction("CopentyCont").Execute += new CfrV8HandlerExecuteEventHandler(CopentyCont);
            GlobalObject.AddFunction("OpenBrowser").Execute += new CfrV8HandlerExecuteEventHandler(OpenBrowser);
            GlobalObject.AddFunction("GetAuthMaxTime").Execute += new CfrV8HandlerExecuteEventHandler(GetAuthMaxTime);
        }
    }
}
