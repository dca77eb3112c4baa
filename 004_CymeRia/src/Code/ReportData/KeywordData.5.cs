namespace CymeRia.Code.ReportData
{
    public partial class KeywordData
    {
    }
}
