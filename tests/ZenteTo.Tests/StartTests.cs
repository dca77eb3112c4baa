using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;
using ZenteTo;
using ZenteTo.Common;

namespace ZenteTo.Tests
{
    [Collection("PublicData")]
    public class StartTests
    {
        static string StartFile(string json, string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "zenteto-" + Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, "WeiBoManage.chat");
            File.WriteAllText(file, LrPoint.EnString(json, name, EnumLrPointKey.CurrentSystemKey));
            return file;
        }

        const string Para = "{\"chatsoft\":\"swt\",\"datakey\":\"1001\",\"version\":11,\"bbsid\":\"0\",\"userid\":\"agent1\",\"loginresult\":1,\"colorlist\":[],\"isadmin\":0,\"funauth\":{\"AuthMaxTime\":\"2030-01-01\"},\"funauthresult\":true}";

        [Fact]
        public void StartFileFromEllaTecSetsTheAccount()
        {
            string file = StartFile(Para, "ZenteTo");
            Assert.True(Program.ReadStartData(file));
            Assert.Equal("1001", PublicData.LrID);
            Assert.Equal("agent1", PublicData.LoginName);
            Assert.Equal("0", PublicData.IsAdminPermission);
            Assert.True(PublicData.Permission);
            Assert.Equal(2030, PublicData.AuthMaxtime.Year);
            Assert.Equal(Path.GetDirectoryName(file), PublicData.LrDataPath);
        }

        [Fact]
        public void StartFileOfAnotherProgramIsRefused()
        {
            // the file EllaTec writes for ObdaNor (BDChat.chat) is encrypted under that program's name
            string file = StartFile(Para, "ObdaNor");
            PublicData.LrDataPath = Path.GetDirectoryName(file); // where the refusal is logged
            Assert.False(Program.ReadStartData(file));
        }
    }
}
