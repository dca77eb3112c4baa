namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// The kind of a counted page action (the page's JSAddActionInfo sends it as a number; ActionDataInfoUtil.SaveCountData
    /// counts under its lower-cased name). The enum stands nowhere in the repo and no member name is known: the values
    /// pass through as numbers, so the counters are keyed by the number.
    /// </summary>
    public enum EnumActionInfoType
    {
    }
}
