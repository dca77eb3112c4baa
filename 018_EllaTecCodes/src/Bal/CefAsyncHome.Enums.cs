namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// Result code of the page's first initialisation step (CefAsyncHome.13 OnBaseInit), sent to BaseInitCallBack as
    /// its integer value. The only member the code uses is Failed; no caller shows its value.
    /// </summary>
    public enum HttpOperateResult
    {
        Failed
    }
}
