using System.ComponentModel;

namespace ZenteTo
{
    // The constructor, components and SetNotify of frmMain are not in the first commit: this piece creates the form
    // and loads the page address PublicData.MainPageURL (a hidden string).
    public partial class frmMain
    {
        private IContainer components = null;

        public frmMain()
        {
            InitializeComponent();
            // The page object FrmJavaScriptFun joins here, GlobalObject.Add("FrmJavaScriptFun", new FrmJavaScriptFun(this)),
            // once it is in the build (ZenteTo.csproj says why it is out).
            LoadUrl(PublicData.MainPageURL);
        }

        /// <summary>Shows the cache-sync progress text (SynData) to the page.</summary>
        internal void SetNotify(string tip)
        {
            ExecuteJavascript("SetNotify('" + (tip ?? "").Replace("'", "") + "')");
        }
    }
}
