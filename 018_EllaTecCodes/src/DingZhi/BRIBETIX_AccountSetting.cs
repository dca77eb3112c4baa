/*
 * Plain data types for an account setting: a version string plus a list of account entries, each
 * with a name, id, manager and domain name.
 */
using System.Collections.Generic;
using System.Web;
using System.Data.Common;

using Dapper;

using EllaTec.Codes;

namespace EllaTec.Codes.DingZhi
{
    public class BRIBETIX_AccountSetting
    {
        public  string version { get; set; }
        public List<BRIBETIX_AccountItem> account { get; set; }
        public BRIBETIX_AccountSetting()
        {
            // Starts empty so entries can be added right after construction without a null check.
            account = new List<BRIBETIX_AccountItem>();
        }
    }

    public class BRIBETIX_AccountItem
    {
        public string account_name { get; set; }
        public string account_id { get; set; }
        public string manager { get; set; }
        public string domain_name { get; set; }
    }
}
