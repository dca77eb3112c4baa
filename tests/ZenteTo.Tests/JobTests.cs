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
