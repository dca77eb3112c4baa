namespace EllaTec.Codes.Common
{
    /// <summary>
    /// What an LrStopwatch times: an HTTP call (its value is the URL; host and path are logged) or any other code.
    /// </summary>
    public enum EnumStopwatchSourceType
    {
        Default,
        Http,
    }
}
