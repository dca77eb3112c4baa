/*
 * Holds eight string values as a plain data object, with a public get and set on each and no logic
 * of its own. NoInlining on every accessor keeps each get and set as a separate call that the JIT
 * does not inline. There are no naming attributes, so a serializer that maps by property name uses
 * keys spelled exactly like these lowercase properties.
 */
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.JsonEntity.ShenMaTG;

public class ShenMaTGCSInputState
{
    public string siteid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string loginname { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string visitorid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string sessionid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string aliuid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string alisid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string content { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string state { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    /// <summary>
    /// Assigns nothing, so every property starts null until it is set.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ShenMaTGCSInputState()
    {
    }
}
