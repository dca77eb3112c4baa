using System.Web;
using Newtonsoft.Json;

namespace ZalneZo
{
    // Members of GetChat that its pieces use and that are not in the first commit: the form the constructor keeps
    // (pForm), and bindVisitorArchivesRecord, named after the page function that receives a visitor's archive.
    public partial class GetChat
    {
        private frmMain pForm;

        private void bindVisitorArchivesRecord(object record)
        {
            string json = record as string ?? JsonConvert.SerializeObject(record);
            pForm.Chromium.Browser.GetFrame("mainFrame").ExecuteJavaScript("bindVisitorArchivesRecord('" + HttpUtility.JavaScriptStringEncode(json) + "')");
        }
    }
}
