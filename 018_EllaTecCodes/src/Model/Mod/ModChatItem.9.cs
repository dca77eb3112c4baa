/*
 * Derives a visitor's source type, IP address and search keyword from the SwtVisitorInfo of a chat
 * item, mostly by splitting its text fields on spaces. Each method works on its own and returns an
 * empty string when nothing usable is found; GetIP and GetSearchKey pass any exception to
 * ErrorLog.AddErrorLog instead of throwing.
 */
using System;
using System.Linq;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Model.Mod
{
    public partial class ModChatItem
    {
        public string GetSourceType()
        {
            string sourceType = "";
            bool isQq = SwtVisitorInfo.FromSourceType.IsNotEmpty();
            if (isQq)
            {
                sourceType = GetSourceTypeName(SwtVisitorInfo.FromSourceType);
            }

            // The referrer link is consulted only when FromSourceType gave no name, and the
            // literal must equal a whole space-separated token, not just appear inside one.
            if (string.IsNullOrEmpty(sourceType) && SwtVisitorInfo.FromLink.IsNotEmpty())
            {
                if (SwtVisitorInfo.FromLink.Split(' ').Contains("必应"))
                {
                    sourceType = "必应";
                }
            }

            return sourceType;
        }

        public string GetIP()
        {
            string ip = "";

            try
            {
                if (SwtVisitorInfo.IPFrom1.IsNotEmpty())
                {
                    string[] ipInfo = SwtVisitorInfo.IPFrom1.Split(new char[] { ' ' });
                    if (ipInfo.Length > 0)
                    {
                        ip = ipInfo[0].Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "Model_Mod.ModChatItem.GetIp");
            }
            return ip;
        }

        public ModChatItem ModifiedIPlocation(string oldLocation, string newLocation)
        {
            return this;
        }

        public string GetSearchKey()
        {
            string str_keywords = "";
            try
            {
                string[] query_referrer = SwtVisitorInfo.FromLink.Split(new char[] { ' ' });
                // Seven tokens are required because index 1 supplies the fallback source type and
                // index 6 the fallback keyword.
                if (query_referrer.Length >= 7)
                {
                    string sourceType = string.IsNullOrEmpty(SwtVisitorInfo.FromSourceType) ? query_referrer[1].Trim() : SwtVisitorInfo.FromSourceType;
                    if (sourceType.IsNotEmpty())
                    {
                        // A non-empty SearchKey field wins over the token parsed from the link.
                        str_keywords = string.IsNullOrEmpty(SwtVisitorInfo.SearchKey) ? query_referrer[6].Trim() : SwtVisitorInfo.SearchKey;
                        bool isBaidu = str_keywords.Contains("baidu.com");
                        if (isBaidu)
                        {
                            str_keywords = "";
                        }
                        // A keyword containing either marker is discarded, leaving an empty
                        // result.
                        if (str_keywords.Contains("pf=152") || str_keywords.Contains("pf=150"))
                        {
                            str_keywords = "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure, such as splitting a null FromLink, ends with whatever keyword was set
                // before it.
                EllaTec.Codes.Common.ErrorLog.AddErrorLog(ex, "Model_Mod.ModChatItem.GetSearchKey");
            }
            return str_keywords;
        }

    }
}
