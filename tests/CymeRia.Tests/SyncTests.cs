using System;
using System.IO;
using System.Reflection;
using CymeRia;
using Xunit;

/// <summary>Refreshing the data through the main client (job 13): the progress it reports is shown in the page's window.</summary>
[Collection("page log")]
public class SyncTests
{
    [Fact]
    public void ProgressIsShownAsAPercentCappedAtOneHundred()
    {
        string log = Path.GetTempFileName();
        Environment.SetEnvironmentVariable("HTMLUI_LOG", log);
        try
        {
            using (var form = new frmLRReport())
            {
                var refresh = typeof(frmLRReport).GetMethod("RefreshProgressBar", BindingFlags.NonPublic | BindingFlags.Instance);
                refresh.Invoke(form, new object[] { 8, 2, "2024-01" });
                refresh.Invoke(form, new object[] { 3, 5, "2024-02" });
                refresh.Invoke(form, new object[] { 0, 0, "2024-03" });
            }
            string text = File.ReadAllText(log);
            Assert.Contains("RefreshSyncLRDataWindow(\"25\", \"正在缓存2024-01的数据,共有8个数据文件,正在保存第2个,请耐心等候...\")", text);
            Assert.Contains("RefreshSyncLRDataWindow(\"100\"", text);
            Assert.Contains("RefreshSyncLRDataWindow(\"0\"", text);
        }
        finally
        {
            Environment.SetEnvironmentVariable("HTMLUI_LOG", null);
            File.Delete(log);
        }
    }
}
