/*
 * Part of a login-user record carrying the account's user ID, relation key, site, serial, status
 * and login time; the constructor presets IsForcewxbind to 1.
 */
using System;

namespace EllaTec.Codes.Model.Mod;

public partial class ModLoginUserInfo
{
    public string AccountUserID { get; set; }

    public string AccountRelationKey { get; set; }

    public string AccountSiteID { get; set; }

    public int LoginStatus { get; set; }

    public string AccountSN { get; set; }

    public DateTime LoginTime { get; set; }

    public int IsForcewxbind { get; set; }

    public bool IsDB { get; set; }

    public ModLoginUserInfo()
    {
        IsForcewxbind = 1;
    }
}
