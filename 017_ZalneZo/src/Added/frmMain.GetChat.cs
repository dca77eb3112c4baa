namespace ZalneZo
{
    // Members of frmMain that GetChat calls and that are not in the first commit: each runs the page function it is
    // named after in the chat page's frame.
    public partial class frmMain
    {
        internal void CallJSshowCustomerTypeList(string json)
        {
            Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript("showCustomerTypeList(" + json + ")");
        }

        internal void jsCallQuickly(string function)
        {
            Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript(function + "()");
        }
    }
}
