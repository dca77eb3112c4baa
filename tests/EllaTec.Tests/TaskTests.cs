using System.IO;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>The background loops that Main starts after the sign-in (CommonTask.InitTask): the update check that their
    /// Tick runs against the update server's Compare.xml, and the leaving messages' worker that the Tick's first pass queues
    /// (CommonTask.GetLeavingMessageTick, issue 18 job 6): each site of the seat list asks the leaving-message API and keeps
    /// its unread count on the site's login result; a message of another site is not counted, a read one no longer counts
    /// at the next fetch.</summary>
    public class TaskTests
    {
        [Fact]
        public void TheLoopsStartAndTheirUpdateCheckTakesTheNewerReleaseOfTheSeatsSite()
        {
            using (var desk = new Desk("[{'account':'client1','siteid':'LZA10000001','userid':'agent1','pwd':'secret'}]"))
            {
                Assert.True(DaoAccount.Login("client1", "pass1", out _));
                File.WriteAllText(Path.Combine(desk.Data, "compare.json"), "{'Version':'9.0.0.0','UpdateText':'http://127.0.0.1:18018/all.exe',"
                    + "'UpdateUrl_LZB_':'http://127.0.0.1:18018/lzb.exe','UpdateUrl_LZA_':'http://127.0.0.1:18018/lza.exe','ForceUpdate':'1'}");
                File.WriteAllText(Path.Combine(desk.Data, "leavingmessages.json"), "[{'id':1,'siteid':'LZA10000001','name':'访客1','content':'请回电'},"
                    + "{'id':2,'siteid':'LZA10000001','name':'访客2','content':'价格？'},{'id':3,'siteid':'LZB20000002','name':'访客3','content':'x'}]");
                Assert.False(desk.Served("GET /Compare.xml", 1));
                try
                {
                    CommonTask.InitTask(new frmMain());
                    Assert.True(desk.Served("GET /Compare.xml", 15));
                    Desk.Until(5000, () => VersionUpdateUtil.NewVersion == "9.0.0.0");
                    Assert.Equal("9.0.0.0", VersionUpdateUtil.NewVersion);
                    Assert.Equal("http://127.0.0.1:18018/lza.exe", SystemPara.Version_UpdateUrl);
                    Assert.True(SystemPara.Version_ForceUpdate);
                    Assert.True(desk.Served("POST /get_leaving.aspx", 15));
                    Assert.True(Desk.Until(5000, () => AsApplication.SwtTaskList.GetLeavingMessageCount("LZA10000001") == 2));
                }
                finally
                {
                    CommonTask.IsStart = false;
                }
                DaoLeavingMessage.SetReadLeavingMessage(new JObject { ["id"] = 1, ["enterpriseId"] = "LZA10000001", ["siteidsName"] = "LZA10000001" });
                typeof(CommonTask).GetMethod("GetLeavingMessageTick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { "" });
                Assert.Equal(1, AsApplication.SwtTaskList.GetLeavingMessageCount("LZA10000001"));
            }
        }
    }
}
