/*
 * Compares Visitors by cid alone, with null equal only to null, and hashes cid so that Distinct or
 * HashSet deduplicate by it.
 */
using System.Collections.Generic;

namespace CymeRia.Code.ReportModel
{
    public class VisitorCidComparer : IEqualityComparer<Visitors>
    {
        public bool Equals(Visitors x, Visitors y)
        {
            if (x != null) return y != null && x.cid == y.cid;
            else return y == null;
        }

        public int GetHashCode(Visitors obj)
        {
            if (obj == null) return 0;
            return obj.cid.GetHashCode();
        }
    }
}
