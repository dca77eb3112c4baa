using System;
using System.Collections.Generic;
using System.Data;

namespace CymeRia.Code.ReportModel
{
    /// <summary>
    /// 客人DataRow类比较复杂对象
    /// </summary>
    public class VisitorDataTableCidComparer : IEqualityComparer<DataRow>
    {
        /// <summary>
        /// Treats rows as the same when their customercolumnid strings match; a row without that
        /// column throws instead of comparing.
        /// </summary>
        public bool Equals(DataRow x, DataRow y)
        {
            // Check whether the compared objects reference the same data.
            if (Object.ReferenceEquals(x, y)) return true;

            // Check whether any of the compared objects is null.
            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false;

            //Check whether the rows' customer ids are equal.
            return x.Field<string>("customercolumnid") == y.Field<string>("customercolumnid");
        }

        public int GetHashCode(DataRow obj)
        {
            //Check whether the object is null
            if (Object.ReferenceEquals(obj, null)) return 0;

            //Get hash code for the customercolumnid field if it is not null.
            string cid = obj.Field<string>("customercolumnid");
            // Rows with a null id all hash to zero and compare equal, so Distinct folds them into
            // one row.
            return cid == null ? 0 : cid.GetHashCode();
        }
    }
}
