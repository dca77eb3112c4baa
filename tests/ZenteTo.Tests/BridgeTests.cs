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
        public void HistoryExportPageRereadsTheLastSearch()
        {
            Ready();
            var api = new FrmJavaScriptAPI();
            api.GetHistoryList(new List<string> { "LRF_StatisticalInformationShow", "{\"WeiboName\":\"\",\"page\":2}" });
            JObject ret = (JObject)api.GetHistoryArgs(new List<string> { "317B3FB242AA1203E289E193EE0C12C1" });
            JObject args = JObject.Parse((string)ret["CallBackArgs"]);
            Assert.Equal("ok", (string)args["status"]);
            Assert.Equal(2, (int)args["CallBackArgs"]["page"]);
            Assert.Equal("1001", (string)args["CallBackArgs"]["LrID"]);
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
        public void MessageWithoutAReachableServiceReportsANetworkFault()
        {
            Ready();
            JObject ret = new FrmJavaScriptAPI().SendMsg(new List<string> { "SYF_PostWeiboMsg", "{\"text\":\"hi\"}" });
            Assert.Equal("网络故障", (string)JObject.Parse((string)ret["data"])["msg"]);
        }

        [Fact]
        public void ExcelExportWithoutAKeywordFindsNothingToSave()
        {
            Ready();
            JObject ret = (JObject)new FrmJavaScriptAPI().ExportExcelData(new List<string> { "SYF_WorkStat_UI_SY", "{\"keyword\":\"\",\"page\":1,\"limit\":20}" });
            Assert.Equal("搜索后没有数据", (string)JObject.Parse((string)ret["CallBackArgs"])["msg"]);
        }

        [Fact]
        public void StatusListShowsWhichPostsAreBoundForStatistics()
        {
            Ready();
            // The account's database folder; the program copies it from its template folder (建库模板), not in the repo.
            Directory.CreateDirectory(Path.Combine(PublicData.LrDataPath, "1001", "数据库文件", PublicData.WeiboDB));
            var db = new ZenteTo.Common.DataAccessSqlite();
            db.ExecuteSql(ZenteTo.Common.CommonSqlText.StatusCountTableCreateSql);
            db.ExecuteSql("CREATE TABLE Weibo_StatusInfo (Company_UID TEXT, Status_ID TEXT, Status_Text TEXT, Status_Bmiddle_PicURL TEXT, Status_User_UID TEXT, Retweeted_Status_ID TEXT, Status_VisibleType TEXT, Status_CreateTime TEXT, Remark TEXT, State TEXT)");
            db.ExecuteSql("INSERT INTO Weibo_StatusInfo (Company_UID, Status_ID, Status_Text, Status_CreateTime) VALUES ('c1','s1','old','2026-01-01'), ('c1','s2','new','2026-02-01'), ('c2','s3','other','2026-03-01')");
            db.ExecuteSql("INSERT INTO Weibo_StatusCountInfo (Company_UID, Status_ID, Status_SimpleName, CountDate, State) VALUES ('c1','s1','tracked','2026-01-02','1')");
            JObject ret = (JObject)new FrmJavaScriptAPI().GetStatisticsStatusData(new List<string> { "SYF_WorkStat_Status", "{\"CompanyUID\":\"c1\"}" });
            JArray rows = (JArray)JObject.Parse((string)ret["data"])["data"];
            Assert.Equal(2, rows.Count);
            Assert.Equal("s2", (string)rows[0]["Status_ID"]);
            Assert.Equal("2", (string)rows[0]["BindState"]);
            Assert.Equal("1", (string)rows[1]["BindState"]);
            Assert.Equal("tracked", (string)rows[1]["Status_SimpleName"]);
        }
    }
}
