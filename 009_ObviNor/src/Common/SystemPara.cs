using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using ObviNor.Model;

namespace ObviNor.Common
{
    /// <summary>
    /// The start data from the launcher and what the host client sends later (the keys that the code reads).
    /// </summary>
    public static class SystemPara
    {
        /// <summary>Key of the start argument and of the window messages (LrPoint.DeString).</summary>
        public static string Key = "ObviNor";
        public static string Version = "1.0.0.0";
        public static string Siteid = "";
        public static string SN = "";
        public static string UserName = "";
        public static string SendappId = "";
        public static string Error = "";
        public static string ErrorPath = "";
        public static bool CDNHTTP;
        public static string SWT_SERVER_HOST = "";
        public static string SwtArchivesServerurl = "";
        public static string CompanyMsxTime = "";
        public static string BisSuccessOpenFunction = "0";
        public static List<CustomerColorType> CustomerTypeList = new List<CustomerColorType>();
        public static JObject TagInfo = new JObject();
        public static List<string> OperatorList;
    }
}
