using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Chromium.Remote;
using Chromium.Remote.Event;
using CymeRia;
using Xunit;

/// <summary>Saving a chart image (job 10): the page's base64 PNG is decoded before the save dialog; a call that the
/// code cannot use is answered with the parameter alert and opens no dialog.</summary>
[Collection("page log")]
public class ImageTests
{
    [Fact]
    public void BadImageDataOrAWrongArgumentCountIsRefused()
    {
        string log = Path.GetTempFileName();
        Environment.SetEnvironmentVariable("HTMLUI_LOG", log);
        try
        {
            using (var form = new frmLRReport())
            {
                var save = typeof(frmLRReport).GetMethod("SaveEchartsImage", BindingFlags.NonPublic | BindingFlags.Instance);
                Func<object[], CfrV8HandlerExecuteEventArgs> args = a => new CfrV8HandlerExecuteEventArgs("SaveEchartsImage", a.Select(CfrV8Value.FromObject).ToArray());
                save.Invoke(form, new object[] { null, args(new object[] { "14", "data:image/png;base64,@@@", "2024-01-01 - 2024-01-31", "1" }) });
                save.Invoke(form, new object[] { null, args(new object[] { "14", "only-two" }) });
            }
            var lines = File.ReadAllLines(log);
            Assert.Equal(2, lines.Count(l => l.EndsWith("AlertParaErrorMsg(\"0\")")));
        }
        finally
        {
            Environment.SetEnvironmentVariable("HTMLUI_LOG", null);
            File.Delete(log);
        }
    }
}
