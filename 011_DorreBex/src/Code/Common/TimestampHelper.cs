namespace DorreBex.Code.Common
{
    public static class TimestampHelper
    {
        /// <summary>
        /// Whether the debug log lines (ErrorLog.AddLogOneDay, AddLogAppendClassLine) are written: in the program's
        /// debug mode only.
        /// </summary>
        public static bool IsLoggerActivity()
        {
            return AsApplication.IsDebug;
        }
    }
}
