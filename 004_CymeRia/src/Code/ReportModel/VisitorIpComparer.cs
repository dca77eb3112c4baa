using System;
using System.Collections.Generic;

namespace CymeRia.Code.ReportModel
{
    /// <summary>
    /// Treats visitors as the same when their ip strings match, so Distinct with this comparer
    /// keeps one record per IP; two null ips count as equal.
    /// </summary>
    public class VisitorIpComparer : IEqualityComparer<Visitors>
    {
        public bool Equals(Visitors x, Visitors y)
        {
            // Check whether the compared objects reference the same data. 
            if (Object.ReferenceEquals(x, y)) return true;

            // Check whether any of the compared objects is null. 
            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false;

            //Check whether the visitors' IPs are equal. 
            return x.ip == y.ip;
        }

        public int GetHashCode(Visitors obj)
        {
            //Check whether the object is null 
            if (Object.ReferenceEquals(obj, null)) return 0;

            //Get hash code for the ip field if it is not null. 
            return obj.ip == null ? 0 : obj.ip.GetHashCode();
        }
    }
}
