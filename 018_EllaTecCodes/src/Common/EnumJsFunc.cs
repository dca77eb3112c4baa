namespace EllaTec.Codes.Common
{
    /// <summary>
    /// Page-function keys (PeldetraManager.6 ReplaceKeyWordAutoReplyInfo puts MRQueryFuncKeySplit's number into the
    /// keyword auto-reply pattern). Members as the callers use them; no caller shows a value, so 0..n.
    /// </summary>
    public enum EnumJsFunc
    {
        MRQueryFuncKeySplit
    }
}
