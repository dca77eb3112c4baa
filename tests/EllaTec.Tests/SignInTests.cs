using System.IO;
using EllaTec.Codes.DingZhi;
using EllaTec.Codes.Pool;
using Xunit;

namespace EllaTec.Tests
{
    /// <summary>The one-site lock that seat sign-in checks first (OneSiteLogin, in LocalDataPath\test.txt).</summary>
    public class SignInTests
    {
        static readonly string RecordFile = SystemPara.LocalDataPath + "\\test.txt";

        static void WithRecords(System.Action test)
        {
            string saved = File.Exists(RecordFile) ? File.ReadAllText(RecordFile) : null;
            try
            {
                OneSiteLogin.DeleteBiaoJiFile();
                test();
            }
            finally
            {
                if (saved == null) OneSiteLogin.DeleteBiaoJiFile(); else File.WriteAllText(RecordFile, saved);
            }
        }

        [Fact]
        public void ASignedInYifuSeatLocksOutOtherSites() => WithRecords(() =>
        {
            Assert.True(OneSiteLogin.IsCanLogin("LZA10000001", out _));
            OneSiteLogin.BiaoJiFile("YIFU", "agent1");
            Assert.False(OneSiteLogin.IsCanLogin("LZA10000001", out string message));
            Assert.Contains("YIFU", message);
            Assert.True(OneSiteLogin.IsCanLogin("YIFU", out _));
        });

        [Fact]
        public void AnotherSiteSignedInLocksOutYifu() => WithRecords(() =>
        {
            OneSiteLogin.BiaoJiFile("LZA10000001", "agent1");
            Assert.False(OneSiteLogin.IsCanLogin("YIFU", out _));
            OneSiteLogin.BiaoJiFile("LZA10000001", "agent1", false);
            Assert.True(OneSiteLogin.IsCanLogin("YIFU", out _));
        });
    }
}
