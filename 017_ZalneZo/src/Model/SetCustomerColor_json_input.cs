/*
 * Holds the string values of a customer color setting. Seven properties (peldetra_id, sid, cid,
 * vtime, chat_kind, color_kind, color_name) use NoInlining accessors over debugger-hidden private
 * fields; five more (userid, siteid, custid, color, tableName) are auto-implemented. No property
 * checks its value or links it to another.
 */
namespace ZalneZo.Model
{
    using System.Diagnostics;
    using System.Runtime.CompilerServices;

    public class SetCustomerColor_json_input
    {
		
		/// <summary>
		/// Each accessor pair only copies the string to or from its field; a null assignment is
		/// stored as null.
		/// </summary>
		public string peldetra_id
        {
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

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string peldetraIdValue;
		
		public string sid
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.sidValue;
            }
			
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.sidValue = value;
            }
        }

        /// <summary>
        /// Hidden in the debugger, so the value appears only under sid.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string sidValue;
		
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

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string vtimeValue;
		
		/// <summary>
		/// chat_kind is stored as given; no list of allowed kinds is enforced here.
		/// </summary>
		public string chat_kind
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.chatKindValue;
            }
			
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.chatKindValue = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string chatKindValue;
		
		/// <summary>
		/// color_kind and color_name are independent fields, so setting one leaves the other
		/// unchanged.
		/// </summary>
		public string color_kind
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.colorKindValue;
            }
			
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.colorKindValue = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string colorKindValue;
		
		public string color_name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.colorNameValue;
            }
			
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.colorNameValue = value;
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string colorNameValue;
    
        // 档案颜色 (GetChat.11)
        public string userid { get; set; }
        /// <summary>
        /// siteid and the auto-properties after it have no explicit accessors and no NoInlining
        /// attribute, unlike the properties above.
        /// </summary>
        public string siteid { get; set; }
        public string custid { get; set; }
        /// <summary>
        /// color is a separate property from color_kind and color_name; none of the three updates
        /// the others.
        /// </summary>
        public string color { get; set; }
        /// <summary>
        /// tableName is an ordinary string; nothing here ties it to any other property.
        /// </summary>
        public string tableName { get; set; }
    }

}
