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
            // The page bridge: the page calls FrmJavaScriptFun.GetData(key, ...) and the others on this object.
            GlobalObject.Add("FrmJavaScriptFun", new FrmJavaScriptFun(this));
            LoadUrl(PublicData.MainPageURL);
        }

        /// <summary>Shows the cache-sync progress text (SynData) to the page.</summary>
        internal void SetNotify(string tip)
        {
            ExecuteJavascript("SetNotify('" + (tip ?? "").Replace("'", "") + "')");
        }
    }
}
