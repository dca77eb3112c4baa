using System.ComponentModel;
using Chromium.Remote.Event;

namespace ZalneZo
{
    // The constructor, components and page load of frmMain are not in the first commit: this piece creates the form,
    // joins the page objects to the page under their class names (their page names are not in the code) and the
    // form's own handlers under their method names, and loads the page from the embedded scheme.
    public partial class frmMain
    {
        private IContainer components = null;
        private const int WM_MOVE = 0x0003;

        public frmMain()
        {
            InitializeComponent();
            GlobalObject.Add("JsFrmMainObject", new JsFrmMainObject(this));
            GlobalObject.Add("AnalysisChat", new AnalysisChat(this));
            GlobalObject.Add("AnalysisMonthBLL", new AnalysisMonthBLL(this));
            GlobalObject.Add("ExportFrmBLL", new BusinessLogic.ExportFrmBLL(this));
            GlobalObject.Add("DomainGroup", new DomainGroup(this));
            GlobalObject.Add("GetOfflineMsg", new GetOfflineMsg(this));
            GlobalObject.Add("GetOperationLog", new GetOperationLog(this));
            GlobalObject.Add("HomeDataBLL", new HomeDataBLL(this));
            GlobalObject.Add("IntentionSetting", new IntentionSetting(this));
            GlobalObject.Add("KeyWordGroup", new KeyWordGroup(this));
            GlobalObject.Add("PubKnowledge", new PubKnowledge(this));
            GlobalObject.Add("Settings", new Settings(this));
            GlobalObject.Add("OfflineMessage", new OfflineMessage(this));
            GlobalObject.Add("Keyword", new Keyword(this));
            GlobalObject.Add("CategoriesSpeech", new CategoriesSpeech(this));
            GlobalObject.Add("Speech", new Speech(this));
            GlobalObject.Add("MisaTo", new MisaTo(this));
            GlobalObject.Add("GetChat", new GetChat(this));
            GlobalObject.Add("AsycData", new AsycData(this));
            GlobalObject.Add("BaiduAISettings", new BaiduAISettings(this));
            GlobalObject.AddFunction("ShowDevTools").Execute += new CfrV8HandlerExecuteEventHandler(ShowDevTools);
            GlobalObject.AddFunction("GetAuthMaxTime").Execute += new CfrV8HandlerExecuteEventHandler(GetAuthMaxTime);
            GlobalObject.AddFunction("GetKnowledgeCount").Execute += new CfrV8HandlerExecuteEventHandler(GetKnowledgeCount);
            GlobalObject.AddFunction("SaveEchartsImage").Execute += new CfrV8HandlerExecuteEventHandler(SaveEchartsImage);
            LoadUrl(EncryptedStrings.Get(100416) + "://index.html");
        }
    }
}
