/*
 * Holds a result made of a success flag, an error text, a list of ModMsg items and a separate item
 * count, each exposed through a plain get/set property with no validation. Construction calls
 * EnsureRuntime first and then InitializeInstance on the new object.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace ZalneZo
{
    internal partial class AsycMsgDataResult
    {
        /// <summary>
        /// Backing fields are hidden from debugger variable windows, so a paused session shows only
        /// the properties.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool success;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string error;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<ModMsg> list;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int itemCount;

        public bool Success
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return success;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                success = value;
            }
        }

        public string Error
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return error;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                error = value;
            }
        }

        /// <summary>
        /// The getter hands back the stored list reference itself, so changes a caller makes to it
        /// show up in this result.
        /// </summary>
        public List<ModMsg> List
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return list;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                list = value;
            }
        }

        /// <summary>
        /// count is not derived from List: it keeps whatever was assigned, so a List of 3 items
        /// with count set to 10 still reports 10.
        /// </summary>
        public int count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return itemCount;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                itemCount = value;
            }
        }

        /// <summary>
        /// EnsureRuntime runs before InitializeInstance, so the static call it forwards to happens
        /// ahead of any per-instance setup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AsycMsgDataResult()
        {
            AsycMsgDataResult.EnsureRuntime();
            AsycMsgDataResult.InitializeInstance(this);
        }

        /// <summary>
        /// Both helpers are static constants that read no instance state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnsTrue()
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ReturnsFalse()
        {
            return false;
        }

        /// <summary>
        /// Called from each constructor, so it runs once per created instance, not once per type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EnsureRuntime()
        {
            cJxwT5Abi5ieaPFhYb.VGBw0HDkD6ecRxNgrT.g0bmN78zrLKmt();
        }
    }
}
