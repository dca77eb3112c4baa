namespace DorreBex.Code
{
    /// <summary>
    /// Window-message constants of the exchange with EllaTec: the message number, and the actions that frmMain sends
    /// when it is shown (the action names are the constants' own names).
    /// </summary>
    public static class CsDefihe
    {
        public const int WM_COPYDATA = ImportFromDLL.WM_COPYDATA;
        public const string GenerateCsCompletedResult = "GenerateCsCompletedResult";
        public const string ServiceOK = "ServiceOK";
    }
}
