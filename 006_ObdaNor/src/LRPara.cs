using System;
using System.Configuration;

namespace ObdaNor
{
    /// <summary>
    /// The start data from the host client (Program.Main) and what it sends later (operators).
    /// </summary>
    public class LRPara
    {
        public static string SITEID = "";
        public static string USERID = "";
        public static string SN = "";
        public static int SWT_APPID = 0;
        public static string ISADMIN = "0";
        public static string OPERATORS = "";
        public static int LEAVINGMESSAGECOUNT = 0;
        /// <summary>Expiry of the mini-program function (swtfunctionauth.authmaxtime).</summary>
        public static string AuthMaxTime = "";
        /// <summary>Why the program may not be used (not admin, expired); empty when it may.</summary>
        public static string SYSTEM_ERRORMSG = "";
        public static string BisSuccessOpenFunction = "0";
        /// <summary>Visitor archive server (appSettings "SwtArchivesServerurl").</summary>
        public static string SwtArchivesServerurl = ConfigurationManager.AppSettings["SwtArchivesServerurl"] ?? "https://archives.example/";

        /// <summary>Where the *.example hosts are answered (appSettings "ServerHost"); empty = as the code names them.</summary>
        public static string ServerHost = ConfigurationManager.AppSettings["ServerHost"];

        /// <summary>
        /// A server address as the code names it, moved to ServerHost when that is set (e.g. the stand-in
        /// on 127.0.0.1); otherwise the address as it is.
        /// </summary>
        public static string ServerUrl(string url)
        {
            string host = ServerHost;
            if (string.IsNullOrEmpty(host))
                return url;
            Uri uri = new Uri(url);
            return host.TrimEnd('/') + uri.PathAndQuery;
        }
    }
}
