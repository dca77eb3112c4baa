/*
 * Carries six values as one mutable record: a name string, an optional visit time, an integer
 * kind, an amend time, a text body and an operator string. Every property reads or writes its
 * backing field directly, so callers fill the object and read it back with nothing changed.
 */
namespace HistoryRecord.Model {
    using System;

    public class ExportHtmlChatwordsAndVisitor {
        // Fields
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _cname;
        /// <summary>
        /// Vtime is the only nullable member and starts with HasValue false. Readers must check
        /// HasValue before using .Value, which throws InvalidOperationException when no time is
        /// set.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Nullable<System.DateTime> _vtime;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private int _kind;
        /// <summary>
        /// Amendtime is not nullable, so an unset value reads as DateTime.MinValue rather than
        /// null. Code that must tell a missing time apart has to compare against that value.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.DateTime _amendtime;
        /// <summary>
        /// Cname, Text and Operator all start as null and stay null until assigned, so code reading
        /// them must allow for null.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _text;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string _operator;

        // Properties
        public string Cname {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => _cname;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set => _cname = value;
		}

        public System.Nullable<System.DateTime> Vtime {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => _vtime;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set => _vtime = value;
		}

        /// <summary>
        /// Kind is a plain int with no range enforced here, and a new instance holds 0.
        /// </summary>
        public int Kind {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => _kind;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set => _kind = value;
		}

        public System.DateTime Amendtime {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => _amendtime;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set => _amendtime = value;
		}

        public string Text {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => _text;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set => _text = value;
		}

        public string Operator {
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get => _operator;
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set => _operator = value;
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public ExportHtmlChatwordsAndVisitor() { }
	}
}
