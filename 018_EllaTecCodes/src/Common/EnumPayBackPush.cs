namespace EllaTec.Codes.Common
{
    /// <summary>
    /// The fields of the pay-back (freeze) notice that DaoNotice.GetNewNotice returns, keyed by their number
    /// (CommonTask.4 SyncTimeLimitPayBackNotice reads them as ((int)member).ToString()). Members as the caller
    /// uses them, in the order first met, values 0..n (no caller shows a value).
    /// </summary>
    public enum EnumPayBackPush
    {
        FreezeList,
        FreezeNum,
        SyncTime
    }
}
