using System;
using System.Collections.Generic;

namespace CymeRia.Code.ReportModel
{
    /// <summary>
    /// Treats visitors as the same when they visited on the same day, ignoring time of day, so
    /// Distinct keeps one record per visit day.
    /// </summary>
    public class VisitorVtimeComparer : IEqualityComparer<Visitors>
    {
        public bool Equals(Visitors x, Visitors y)
        {
            // Check whether the compared objects reference the same data. 
            if (Object.ReferenceEquals(x, y)) return true;

            // Check whether any of the compared objects is null. 
            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false;

            //Check whether the visitors' visit days are equal. 
            return PublicClass.ToDate_Str(x.vtime) == PublicClass.ToDate_Str(y.vtime); //比较到天
        }

        public int GetHashCode(Visitors obj)
        {
            //Check whether the object is null 
            if (Object.ReferenceEquals(obj, null)) return 0;

            //Get hash code for the day of the vtime field. 
            string day = PublicClass.ToDate_Str(obj.vtime);
            // Hash must come from the same day string Equals compares, or records from one day
            // could land in different buckets and fail to merge.
            return day == null ? 0 : day.GetHashCode();
        }
    }
}
