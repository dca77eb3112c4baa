/*
 * Carries a mark record as a plain data object: ten string properties and one int, each with a
 * public get and set and no logic. The first six properties match the identifying properties of
 * ShenMaTGCSInputState by name and type. NoInlining on each accessor keeps every get and set as a
 * separate call. There are no naming attributes, so a serializer that maps by name uses these
 * property names as keys.
 */
using System.Runtime.CompilerServices;

namespace EllaTec.Codes.JsonEntity.ShenMaTG;

public class ShenMaTGMark
{
    public string siteid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string loginname { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string visitorid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string sessionid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string aliuid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string alisid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    /// <summary>
    /// This is the only property that is not a string, so it starts at 0 rather than null. A zero
    /// here cannot be told apart from a value that was never set.
    /// </summary>
    public int markkind { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string markid { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string markname { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string state { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    public string chatkind { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

    /// <summary>
    /// Assigns nothing, so the string properties start null and markkind starts at 0.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ShenMaTGMark()
    {
    }
}
