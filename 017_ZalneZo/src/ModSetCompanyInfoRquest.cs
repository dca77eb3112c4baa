/*
 * Request model pairing a site id with a list of string key/value settings to apply to that site.
 */
using System.Collections.Generic;

namespace ZalneZo
{
    public class ModSetCompanyInfoRquest
    {
        public string siteid { get; set; }
        public List<ModSetCompanyInfoType> settings { get; set; }
    }

    public class ModSetCompanyInfoType
    {
        public string key { get; set; }
        public string value { get; set; }
    }
}
