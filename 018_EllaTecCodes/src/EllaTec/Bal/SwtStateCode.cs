namespace EllaTec.Bal
{
    /// <summary>
    /// The operator state that setAllSwtState (CefAsyncTalkTree.4) reports for a watched operator
    /// with no entry in the seat's operator list: OL is 0, the States value that a new
    /// ModSwtOperatorStatesItem starts with.
    /// </summary>
    public enum SwtStateCode
    {
        OL
    }
}
