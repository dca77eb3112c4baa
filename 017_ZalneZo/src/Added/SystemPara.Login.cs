namespace ZalneZo
{
    // The account the robot's settings calls name (BaiduAISettings: each piece asked its own login holder for it, all
    // pointed here): the agent of the start data, and as token the account's sn, the only credential the start data
    // carries. ClazzId (BaiduAISettings.5) is set by nothing in the part.
    public partial class SystemPara
    {
        public static string GetUserId() => PublicData.Instance.InitData?.Userid ?? "";

        public static string GetToken() => PublicData.Instance.sn;

        public static string ClazzId = "0";

        /// <summary>JSON key names that MisaTo.29 reads from SystemPara: the result flag and the cookies of a failed call,
        /// and the statistics field of the 360 data (the next line of the caller names it "IQYParams").</summary>
        public static string GetData_Result_Name = "result";
        public static string Cookies_Name = "cookies";
        public static string IQYParams_Name = "IQYParams";

        /// <summary>The DY channel server (MisaTo.19 named it in each call; appSettings key DY_URL, the code's host as default).</summary>
        public static string DY_URL = System.Configuration.ConfigurationManager.AppSettings["DY_URL"] ?? "https://bratato.baidu.com";
    
        /// <summary>全角转半角 (MisaTo.39 reads the ShenMa server's answer through it): full-width characters to their
        /// half-width forms, the ideographic space to a space.</summary>
        public static string ToDBC(string input)
        {
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i] == 12288) c[i] = (char)32;
                else if (c[i] > 65280 && c[i] < 65375) c[i] = (char)(c[i] - 65248);
            }
            return new string(c);
        }
    
        /// <summary>The address of an API path on the server that the config key names (MisaTo.22 asks Utils.GetApiUrl for
        /// the JL server under the key "saat"; MisaTo_Jeab... calls it BuildApiUrl, with a hidden key): appSettings[key] + path; without the key the path stays relative and the
        /// request fails.</summary>
        public static string GetApiUrl(string api, string key)
        {
            return (System.Configuration.ConfigurationManager.AppSettings[key] ?? "").TrimEnd('/') + "/" + api.TrimStart('/');
        }
    
        /// <summary>The address that MisaTo.10 posts to: the code's full address, or, when appSettings holds the key it
        /// names ("url1"), the same path on that host (HttpAPIintefaceHelper.BaiduOrSouGou, not in the first commit).</summary>
        public static string BaiduOrSouGou(string url, string key)
        {
            string host = System.Configuration.ConfigurationManager.AppSettings[key];
            return host == null ? url : host.TrimEnd('/') + new System.Uri(url).AbsolutePath;
        }
    }
}
