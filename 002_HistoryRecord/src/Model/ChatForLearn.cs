/*
 * Holds one chat message as three settable values: a timestamp, an integer source code and the
 * message text. ExportRobotLearn keeps a list of these, so each instance is one element of that
 * list.
 */
namespace HistoryRecord.Model {
    using System;

    /// <summary>
    /// A new instance has CreateTime equal to DateTime.MinValue, Source 0 and MsgContent null until
    /// a caller assigns them. No setter checks or changes the value it is given.
    /// </summary>
    public class ChatForLearn {
        // Fields
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.DateTime _createTime;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _source;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _msgContent;

        // Properties
        public System.DateTime CreateTime {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => _createTime;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set => _createTime = value;
		}

        /// <summary>
        /// Source is a bare int with no range kept by this class, so any value is stored as given.
        /// </summary>
        public int Source {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => _source;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set => _source = value;
		}

        public string MsgContent {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => _msgContent;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set => _msgContent = value;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ChatForLearn() { }
	}
}
