using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using CymeRia;
using CymeRia.Code;
using CymeRia.Code.ReportModel;
using Xunit;

/// <summary>
/// Traffic (job 1), chat (job 2) and integrated (job 4) analyses, tried from behind the cache reads that hidden strings
/// hold back: the worker's result for a compared query, as DoWork hands it over (type, time type, the two periods'
/// rows serialized by PublicClass.JsonSerializer, the two start dates), goes through the form's completion handler,
/// which lines the periods up and writes the page's chart call.
/// </summary>
[Collection("site")]
public class ChartTests
{
    readonly Site site;
    public ChartTests(Site site) { this.site = site; }

    static string Complete(Action<frmLRReport> prepare, params string[] result)
    {
        string log = Path.GetTempFileName();
        Environment.SetEnvironmentVariable("HTMLUI_LOG", log);
        try
        {
            using (var form = new frmLRReport())
            {
                prepare(form);
                typeof(frmLRReport).GetMethod("bgw_fluxAnalysis_RunWorkerCompleted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[]
                    { new BackgroundWorker(), new RunWorkerCompletedEventArgs(Tuple.Create(result, "", (byte[])null), null, false) });
            }
            using (var r = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
                return r.ReadToEnd();
        }
        finally
        {
            Environment.SetEnvironmentVariable("HTMLUI_LOG", null);
            File.Delete(log);
        }
    }

    [Fact]
    public void ComparedTrafficPadsTheShorterPeriodWithEmptyDays()
    {
        var now = new List<FluxDate> { new FluxDate { daytime = new DateTime(2024, 2, 1), vc = 5, uv = 4 }, new FluxDate { daytime = new DateTime(2024, 2, 2), vc = 7, uv = 6 } };
        var before = new List<FluxDate> { new FluxDate { daytime = new DateTime(2024, 1, 1), vc = 3, uv = 2 } };
        string page = Complete(f => { }, "7", "0", PublicClass.JsonSerializer(now), PublicClass.JsonSerializer(before), "2024-02-01", "2024-01-01");

        Assert.Contains("BindCompareFluxChart(['2024-02-01','2024-02-02'],['2024-01-01','2024-01-02'],", page);
        Assert.Contains("{\"daytime\":\"2024-01-02T00:00:00\",\"hour\":null,\"vc\":0,\"uv\":0,", page);
    }

    [Fact]
    public void ComparedChatPadsTheShorterPeriodFromItsStart()
    {
        var now = new List<ChatDate> { new ChatDate { daytime = new DateTime(2024, 2, 1), vc = 5, cc = 2 } };
        var before = new List<ChatDate>();
        string page = Complete(f => { }, "8", "0", PublicClass.JsonSerializer(now), PublicClass.JsonSerializer(before), "2024-02-01", "2024-01-01");

        Assert.Contains("BindCompareChatChart(['2024-02-01'],['2024-01-01'],", page);
    }

    [Fact]
    public void IntegratedChartCarriesTheServersChatKindsAsColumns()
    {
        PublicClass.chatkinds = PublicClass.GetSidKind();
        var day = new ColligateDate { daytime = new DateTime(2024, 1, 2), vc = 9, uv = 8, sidkind = new Dictionary<string, int> { { "1", 3 }, { "2", 1 } } };
        string page = Complete(f => typeof(frmLRReport).GetMethod("SidkindFormat", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, null),
            "12", "0", PublicClass.JsonSerializer(new List<ColligateDate> { day }));

        Assert.Contains("BindColligateChart(['2024-01-02'],[{", page);
        Assert.Contains("\"vc\":9,\"uv\":8,\"pv\":0,\"rc\":0,\"ic\":0,\"ec\":0,\"1\":3,\"2\":1}]", page);
        Assert.Contains("\"ColumnKey\":1,\"ColumnName\":\"Presales\"", page);
        Assert.Contains("\"ColumnKey\":2,\"ColumnName\":\"Aftersales\"", page);
    }
}
