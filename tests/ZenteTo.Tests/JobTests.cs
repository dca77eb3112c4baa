using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;
using ZenteTo;

namespace ZenteTo.Tests
{
    // PublicData is one static state: these tests set what they read, one after another.
    [Collection("PublicData")]
    public class JobTests
    {
        static string DataFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "zenteto-" + Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "MsgRecLogsNew", "1001"));
            PublicData.LrDataPath = dir;
            PublicData.LrID = "1001";
            PublicData.LoginName = "agent1";
            return dir;
        }

        [Fact]
        public void QuickPhrasesAreReadFromTheOperatorsCsv()
        {
            string dir = DataFolder();
            File.WriteAllLines(Path.Combine(dir, "MsgRecLogsNew", "1001", "1001_agent1.csv"), new[]
            {
                "20261218 agent1 1 x hello group1 log1 0",
                "20261218 agent1  x bye group1 log2 0",
                "too short line",
            });
            JObject ret = new FrmJavaScriptAPI().GetQuickTalkData(new List<string> { "k", "{\"name\":\"\"}" });
            JArray rows = JArray.Parse((string)ret["retdata"]);
            Assert.Equal(2, rows.Count);
            Assert.Equal("hello", (string)rows[0]["content"]);
            Assert.Equal("-1", (string)rows[1]["type"]);
        }

        [Fact]
        public void QuickPhraseNameOutsideTheLogFolderIsRefused()
        {
            DataFolder();
            JObject ret = new FrmJavaScriptAPI().GetQuickTalkData(new List<string> { "k", "{\"name\":\"x/../../../secret\"}" });
            Assert.Equal("0", (string)JObject.Parse((string)ret["retdata"])["isSuccess"]);
            Assert.Equal("消息话术异常", (string)JObject.Parse((string)ret["retdata"])["errMsg"]);
        }

        [Fact]
        public void HistorySearchBeforeTheDomainIsLoadedIsRefused()
        {
            PublicData.Initcomplete = false;
            JObject ret = new FrmJavaScriptAPI().GetHistoryList(new List<string> { "k", "{\"WeiboName\":\"\"}" });
            Assert.Equal("Failed", (string)JObject.Parse((string)ret["Data"])["OpType"]);
        }
    }
}
