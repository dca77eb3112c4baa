/*
 * Declares an empty attribute with no members, usable as a marker.
 */
using System;

namespace ZenteTo.Common
{
    /// <summary>
    /// 用于标记Sql字段的Attribute
    /// </summary>
    class SqlFieldAttribute : Attribute
    {
        public SqlFieldAttribute()
            : base()
        { }
    }

}
