/*
 * Lists the kinds of context menu; DebugForm is its only member.
 */
using global::System;

namespace ObdaRa.Code
{
    public enum EnumContextMenuType
    {
        DebugForm
    }
}
