/*
 * Lowercases every property name Json.NET resolves, so a member such as AccountSiteID is read and
 * written as accountsiteid.
 */
using Newtonsoft.Json.Serialization;
using System;

namespace EllaTec.Codes
{
    public class LowerContractResolver : DefaultContractResolver
    {
        protected override string ResolvePropertyName(string propertyName)
        {
            return propertyName.ToLower();
        }
    }
}
