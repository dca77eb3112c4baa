// The obfuscator runtime calls that ZENNETECBusinessUtil's constructors make (the type initialiser hook and the
// instance hook); they are not in the repo and do nothing here (GUIDE.md, hidden strings: obfuscator runtime calls get
// stand-ins that do nothing).
namespace EllaTec.Codes.DingZhi.ZENNETEC
{
    public partial class ZENNETECBusinessUtil
    {
        static void hZ20Q7mWur85K3aD8Ni2() { }

        static void pj6OBbmWSp2I15KbXVqt(object instance) { }

        // the same two hooks as the closure class gr (ZENNETECBusinessUtil.6) calls them
        static void NuFh8b7Egwqk00nZAxNc() { }

        static void duiRRQ7EeciNXDf7as8o(object instance) { }
    }
}
