using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;
using ZenteTo;

namespace ZenteTo.Tests
{
    // Dispatch targets of the page bridge (FrmJavaScriptFun keys) on FrmJavaScriptAPI.
    [Collection("PublicData")]
    public class BridgeTests
    {
        static void Ready()
        {
            string dir = Path.Combine(Path.GetTempPath(), "zenteto-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            PublicData.LrDataPath = dir;
            PublicData.LrID = "1001";
            PublicData.Initcomplete = true;
            PublicData.ConfigWeibo = new List<JObject>();
        }

        [Fact]
        public void HtmlExportOfAnUnboundAccountIsRefused()
        {
            Ready();
            PublicData.ConfigWeibo.Add(JObject.Parse("{\"sina_uid\":\"u1\",\"sina_id\":\"s1\"}"));
            JObject ret = (JObject)new FrmJavaScriptAPI().ExportHtmlHistoryData(new List<string> { "SYF_WorkStat_ContactList_UI_SY", "{\"sina_uid\":\"u2\",\"_total\":45,\"pagesize\":20}" });
            Assert.Equal("参数不对", (string)JObject.Parse((string)ret["CallBackArgs"])["msg"]);
        }

        [Fact]
        public void MessageSentBeforeTheDomainIsLoadedIsRefused()
        {
            Ready();
            PublicData.Initcomplete = false;
            JObject ret = new FrmJavaScriptAPI().SendMsg(new List<string> { "SYF_PostWeiboMsg", "{\"text\":\"hi\"}" });
            Assert.Equal("尚未完成初始化", (string)JObject.Parse((string)ret["data"])["msg"]);
        }

        [Fact]
        public void ExcelExportWithoutAKeywordFindsNothingToSave()
        {
            Ready();
            JObject ret = (JObject)new FrmJavaScriptAPI().ExportExcelData(new List<string> { "SYF_WorkStat_UI_SY", "{\"keyword\":\"\",\"page\":1,\"limit\":20}" });
            Assert.Equal("搜索后没有数据", (string)JObject.Parse((string)ret["CallBackArgs"])["msg"]);
        }
    }
}
