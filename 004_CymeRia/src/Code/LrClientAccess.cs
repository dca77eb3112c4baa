// The local client's database, as the main client asks for it (WndProc "changeClientSetting", answered with
// "Client_Resetting:" and a JSON list of these): no file of the part holds it, written from its caller.
using System.IO;

namespace CymeRia.Code
{
    public class LrClientDb
    {
        public string siteid { get; set; }
        public string dbpath { get; set; }
    }

    public class LrClientAccess
    {
        /// <summary>The history database this program reads, or null when it does not exist.</summary>
        public LrClientDb GetClientDbInfoPath()
        {
            if (string.IsNullOrEmpty(PublicClass.historyfile) || !File.Exists(PublicClass.historyfile))
            {
                return null;
            }
            return new LrClientDb { siteid = PublicClass.websiteid, dbpath = PublicClass.historyfile };
        }
    }
}
