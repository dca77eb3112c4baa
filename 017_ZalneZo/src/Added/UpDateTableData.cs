namespace ZalneZo
{
    /// <summary>The JSON keys of the public-category requests and replies (Keyword.14). Not in the first commit:
    /// written from the callers, each key spelled as its name.</summary>
    internal static class UpDateTableData
    {
        internal const string RunMsg = "RunMsg";
        internal const string IsSuccess = "IsSuccess";
        internal const string Response = "Response";
        internal const string RecordList = "RecordList";
        internal const string Records = "Records";
        internal const string CategoriesName = "CategoriesName";
        internal const string CurrentPages = "CurrentPages";
        internal const string AllPages = "AllPages";
        internal const string UpdateDate = "UpdateDate";
    }

    /// <summary>The operator key of the same requests (Keyword.14).</summary>
    internal static class OperationRecordData
    {
        internal const string OperationName = "OperationName";
    }
}
