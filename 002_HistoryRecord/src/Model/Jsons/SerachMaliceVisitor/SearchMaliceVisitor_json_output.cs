namespace HistoryRecord.Model.Jsons.SerachMaliceVisitor
{
    /// <summary>
    /// Start data of the malicious-visit search in the detail pane: nothing in the code fills it; it goes to the page as it is.
    /// </summary>
    public class SearchMaliceVisitor_json_output
    {
    }
}
