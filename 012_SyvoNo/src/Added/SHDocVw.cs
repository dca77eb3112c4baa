// Stand-in for the Internet Explorer COM automation class (SHDocVw): there is no Internet Explorer here, so
// creating it fails as it does on a machine without it, and the callers fall back to their next way of opening.
namespace SHDocVw
{
    public class InternetExplorerClass
    {
        public InternetExplorerClass() { throw new System.Runtime.InteropServices.COMException("Internet Explorer is not available"); }
        public bool Visible { get; set; }
        public void Navigate2(ref object url, ref object flags, ref object target, ref object postData, ref object headers) { }
    }
}
