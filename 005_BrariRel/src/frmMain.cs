using Net.HtmlUI;

namespace BrariRel
{
    /// <summary>
    /// The archive window that Program starts. Neither its page nor any page function of it is in the repo: it shows
    /// the start page of the BrariRel scheme that Program registers (the code names no page; "index.html" is assumed).
    /// </summary>
    public class frmMain : HtmlUIForm
    {
        public frmMain() : base("BrariRel://index.html")
        {
        }
    }
}
