/*
 * Holds the string values of a chat type setting: peldetra_id, cid, vtime and colors behind
 * explicit accessors, plus an auto-implemented zdscustomertype. Each accessor reads or writes its
 * own private field with no check, so null or empty strings pass through unchanged.
 */
namespace ZalneZo.Model
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    public class SetChatType_json_input
    {
		
		public string peldetra_id
        {
            // NoInlining keeps each getter and setter a real method call instead of letting the
            // JIT inline it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.peldetraIdValue;
            }
			
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.peldetraIdValue = value;
            }
        }

        /// <summary>
        /// Hidden in the debugger; the value shows under peldetra_id.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string peldetraIdValue;
		
		public string cid
        {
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
        /// Like the other backing fields, this is hidden from the debugger so its value shows once,
        /// under cid.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string cidValue;
		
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

        /// <summary>
        /// vtime is kept as a string; no parsing or format check happens here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string vtimeValue;
		
		/// <summary>
		/// colors is a plain string; nothing here splits or validates its contents.
		/// </summary>
		public string colors
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.colorsValue;
            }
			
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.colorsValue = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string colorsValue;
    
        /// <summary>客户类型编号 (GetChat.GetCustomerTypeBindData)</summary>
        public string zdscustomertype { get; set; }
    }

}
