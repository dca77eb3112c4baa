/*
 * Holds lists of filter values for history records. An outer Condition class has only an empty
 * constructor and wraps a nested serializable RecordsFilters, whose ten ArrayList fields are each
 * read and replaced through a matching property. The constructor creates no lists, so every
 * property returns null until a caller assigns one. The getters return the stored list itself
 * rather than a copy, so edits made through a returned list change the filter. Nothing here checks
 * or combines the lists; matching them against records happens wherever a filter is read.
 */
using System;
using System.Collections;
using System.Diagnostics;
namespace HistoryRecord.BusinessLogic.HistoryRecord
{
    /// <summary>
    /// Only a container for the nested filter type; it keeps no state of its own.
    /// </summary>
    public class Condition
    {
        public Condition()
        {
        }
        /// <summary>
        /// Marked serializable so a filter can go through the runtime's serializers. With binary
        /// serialization, every element added to these lists must also be serializable, or
        /// serializing the whole filter fails.
        /// </summary>
        [Serializable]
        public class RecordsFilters
        {
            /// <summary>
            /// Each backing field is hidden from the debugger, so watch windows show only the
            /// matching public property instead of both.
            /// </summary>
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private ArrayList _friendlink;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private ArrayList _searchlink;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private ArrayList _searchkey;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private ArrayList _ipfrom;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private ArrayList _pageurl;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private ArrayList _pingjias;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private ArrayList _visitorfirstmsg_friendlink;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private ArrayList _visitorfirstmsg_searchlink;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private ArrayList _visitorfirstmsg_searchkey;
            [DebuggerBrowsable(DebuggerBrowsableState.Never)]
            private ArrayList _visitorfirstmsg_pageurl;
            /// <summary>
            /// The setter keeps the caller's list reference as is. Assigning null clears this
            /// filter, and later changes the caller makes to the same list are seen here.
            /// </summary>
            public ArrayList friendlink
            {
                get
                {
                    return this._friendlink;
                }
                set
                {
                    this._friendlink = value;
                }
            }
            public ArrayList searchlink
            {
                get
                {
                    return this._searchlink;
                }
                set
                {
                    this._searchlink = value;
                }
            }
            public ArrayList searchkey
            {
                get
                {
                    return this._searchkey;
                }
                set
                {
                    this._searchkey = value;
                }
            }
            public ArrayList ipfrom
            {
                get
                {
                    return this._ipfrom;
                }
                set
                {
                    this._ipfrom = value;
                }
            }
            public ArrayList pageurl
            {
                get
                {
                    return this._pageurl;
                }
                set
                {
                    this._pageurl = value;
                }
            }
            public ArrayList pingjias
            {
                get
                {
                    return this._pingjias;
                }
                set
                {
                    this._pingjias = value;
                }
            }
            /// <summary>
            /// The visitorfirstmsg_ group is a second set of four lists matching friendlink,
            /// searchlink, searchkey and pageurl above. ipfrom and pingjias have no counterpart in
            /// this group.
            /// </summary>
            public ArrayList visitorfirstmsg_friendlink
            {
                get
                {
                    return this._visitorfirstmsg_friendlink;
                }
                set
                {
                    this._visitorfirstmsg_friendlink = value;
                }
            }
            public ArrayList visitorfirstmsg_searchlink
            {
                get
                {
                    return this._visitorfirstmsg_searchlink;
                }
                set
                {
                    this._visitorfirstmsg_searchlink = value;
                }
            }
            public ArrayList visitorfirstmsg_searchkey
            {
                get
                {
                    return this._visitorfirstmsg_searchkey;
                }
                set
                {
                    this._visitorfirstmsg_searchkey = value;
                }
            }
            public ArrayList visitorfirstmsg_pageurl
            {
                get
                {
                    return this._visitorfirstmsg_pageurl;
                }
                set
                {
                    this._visitorfirstmsg_pageurl = value;
                }
            }
            /// <summary>
            /// Leaves all ten lists null. A caller must assign a list before calling Add on it
            /// through a property, or the call throws NullReferenceException.
            /// </summary>
            public RecordsFilters()
            {
            }
        }
    }
}
