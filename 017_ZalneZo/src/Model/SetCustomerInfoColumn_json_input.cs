/*
 * Holds four strings for a customer info column update: cid, cname, adminnote and vtime. Each is a
 * property with NoInlining accessors over a private field hidden from the debugger, and none
 * validates or transforms its value.
 */
namespace ZalneZo.Model
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    public class SetCustomerInfoColumn_json_input
    {
		
		public string cid
        {
            // NoInlining keeps this getter, like every accessor here, a separate call that the JIT
            // does not inline.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.cidValue;
            }
			
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.cidValue = value;
            }
        }

        /// <summary>
        /// Hidden in the debugger so the value is shown once, through cid.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string cidValue;
		
		public string cname
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.cnameValue;
            }
			
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.cnameValue = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string cnameValue;
		
		/// <summary>
		/// adminnote is stored exactly as assigned, including null or empty text.
		/// </summary>
		public string adminnote
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.adminnoteValue;
            }
			
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.adminnoteValue = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string adminnoteValue;
		
		/// <summary>
		/// vtime stays a string; no date parsing happens in this class.
		/// </summary>
		public string vtime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.vtimeValue;
            }
			
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.vtimeValue = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string vtimeValue;
    }
}
