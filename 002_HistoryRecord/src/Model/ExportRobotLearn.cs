/*
 * Groups a list of ChatForLearn messages under two identifier strings, sid and cid. Both ids start
 * null, while the list is ready to use from construction.
 */
namespace HistoryRecord.Model {
    using System.Collections.Generic;

    public class ExportRobotLearn {
        // Fields
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _sid;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _cid;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Collections.Generic.List<ChatForLearn> _chatList;

        // Methods
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ExportRobotLearn() {
            // The list is created here so chatList is not null right after construction and
            // callers can Add to it at once. The public setter can still replace it with another
            // list or with null, since it stores any value unchanged.
            chatList = new System.Collections.Generic.List<ChatForLearn>();
        }

        // Properties
        public string sid {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => _sid;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set => _sid = value;
		}

        public string cid {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => _cid;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set => _cid = value;
		}

        /// <summary>
        /// The getter returns the stored list itself, so items added or removed through it change
        /// this object's contents.
        /// </summary>
        public System.Collections.Generic.List<ChatForLearn> chatList {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => _chatList;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set => _chatList = value;
		}
	}
}
