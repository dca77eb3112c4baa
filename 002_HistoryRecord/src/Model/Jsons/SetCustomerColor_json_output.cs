namespace HistoryRecord.Model.Jsons
{
    /// <summary>
    /// One customer level colour as the search page gets it (built in PublicClass.8 from the site's customer types).
    /// </summary>
    public class SetCustomerColor_json_output
    {
        public string ColorName { get; set; }
        public string ColorHexValue { get; set; }
        public string ColorKind { get; set; }
    }

    /// <summary>
    /// One chat category for the category drop-down of the search page (built in PublicClass.8).
    /// </summary>
    public class ChatCategory_json_output
    {
        public int id { get; set; }
        public string name { get; set; }
        public string IconImg { get; set; }
    }
}
