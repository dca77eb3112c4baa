using System.IO;
using System.Reflection;
using CymeRia;
using CymeRia.Code.ReportModel;
using NPOI.XSSF.UserModel;
using Xunit;

/// <summary>Export to Excel (job 9): the table the page sends, fields split by \b and rows by \u001b, as a workbook.</summary>
public class ExportTests
{
    static byte[] Excel(ReportType type, string table, string time)
    {
        using (var form = new frmLRReport())
            return (byte[])typeof(frmLRReport).GetMethod("GetExcelByte", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(form, new object[] { type, table, time });
    }

    [Fact]
    public void PromotionQualityTableBecomesAWorkbookWithItsRows()
    {
        var bytes = Excel(ReportType.BaiduQualityDay, "dt\bservice_score\u001b2024-01-02\b160\u001b2024-01-05\b100", "2024-01-01~2024-01-31");
        var sheet = new XSSFWorkbook(new MemoryStream(bytes)).GetSheetAt(0);
        string all = "";
        for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
        {
            var row = sheet.GetRow(r);
            if (row == null) continue;
            foreach (var cell in row) all += cell.ToString() + ";";
        }
        Assert.Contains("2024-01-02;160;", all);
        Assert.Contains("2024-01-05;100;", all);
    }

    [Fact]
    public void AnEmptyTableGivesNoWorkbook()
    {
        Assert.Null(Excel(ReportType.BaiduQualityDay, "  ", "2024-01-01~2024-01-31"));
    }
}
