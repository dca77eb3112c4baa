using System.IO;
using EllaTec.Codes.Common;
using EllaTec.Codes.Dal;
using EllaTec.Codes.Pool;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>The background loops that Main starts after the sign-in (CommonTask.InitTask), and the update check that
    /// their Tick runs against the update server's Compare.xml.</summary>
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
                Assert.False(desk.Served("GET /Compare.xml", 1));
                try
                {
                    CommonTask.InitTask(new frmMain());
                    Assert.True(desk.Served("GET /Compare.xml", 15));
                    Desk.Until(5000, () => VersionUpdateUtil.NewVersion == "9.0.0.0");
                    Assert.Equal("9.0.0.0", VersionUpdateUtil.NewVersion);
                    Assert.Equal("http://127.0.0.1:18018/lza.exe", SystemPara.Version_UpdateUrl);
                    Assert.True(SystemPara.Version_ForceUpdate);
                }
                finally
                {
                    CommonTask.IsStart = false;
                }
            }
        }
    }
}
