using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

static class Seed
{
    public const string Clients = "[{\"siteid\":\"1001\",\"cid\":\"DY_A1\",\"mobile\":\"13800000001\",\"nickName\":\"Ann\",\"city\":\"Hangzhou\",\"province\":\"Zhejiang\",\"country\":\"CN\",\"gender\":\"1\",\"age\":\"30\",\"source\":\"dy\",\"remark\":\"\",\"wechatcode\":\"\",\"createtime\":\"2026-12-01 10:00:00\",\"tick\":\"101\"},"
        + "{\"siteid\":\"1001\",\"cid\":\"DY_B2\",\"mobile\":\"\",\"nickName\":\"Bo\",\"city\":\"Suzhou\",\"province\":\"Jiangsu\",\"country\":\"CN\",\"gender\":\"2\",\"age\":\"41\",\"source\":\"tt\",\"remark\":\"vip\",\"wechatcode\":\"bo_wx\",\"createtime\":\"2026-12-02 11:00:00\",\"tick\":\"102\"}]";
    public const string Chats = "[{\"siteid\":\"1001\",\"sid\":\"S1\",\"tick\":\"201\",\"cid\":\"DY_A1\",\"createtime\":\"2026-12-01 10:01:00\",\"endtime\":\"2026-12-01 10:09:00\",\"ip\":\"1.2.3.4\",\"ipmark\":\"Hangzhou\",\"trails\":\"\",\"lastcusname\":\"agent1\",\"nowcusname\":\"agent1\",\"cusmsgcount\":\"2\",\"vismsgcount\":\"2\",\"sysmsgcount\":\"0\",\"visitcount\":\"1\",\"ots\":\"\",\"source\":\"dy\"},"
        + "{\"siteid\":\"1001\",\"sid\":\"S2\",\"tick\":\"202\",\"cid\":\"DY_B2\",\"createtime\":\"2026-12-02 11:01:00\",\"endtime\":\"2026-12-02 11:05:00\",\"ip\":\"5.6.7.8\",\"ipmark\":\"Suzhou\",\"trails\":\"\",\"lastcusname\":\"agent2\",\"nowcusname\":\"agent2\",\"cusmsgcount\":\"1\",\"vismsgcount\":\"1\",\"sysmsgcount\":\"0\",\"visitcount\":\"2\",\"ots\":\"\",\"source\":\"tt\"}]";
    public const string Messages = "[{\"id\":\"G1\",\"visitorid\":\"DY_A1\",\"oname\":\"\",\"appid\":\"1001\",\"apptype\":\"9\",\"name\":\"Ann\",\"phone\":\"138\",\"weixin\":\"\",\"qq\":\"\",\"email\":\"\",\"title\":\"price\",\"content\":\"call me\",\"device\":\"\",\"useragent\":\"\",\"ip\":\"\",\"region\":\"\",\"addtime\":\"2026-12-05 09:00:00\",\"status\":\"0\",\"statuschangetime\":\"\",\"statuschangeuser\":\"\",\"ticks\":\"501\",\"remarks\":\"\",\"p1\":\"\",\"p2\":\"\",\"p3\":\"\",\"p4\":\"\"},"
        + "{\"id\":\"G2\",\"visitorid\":\"DY_B2\",\"oname\":\"\",\"appid\":\"1001\",\"apptype\":\"9\",\"name\":\"Bo\",\"phone\":\"\",\"weixin\":\"bo\",\"qq\":\"\",\"email\":\"\",\"title\":\"hours\",\"content\":\"when open\",\"device\":\"\",\"useragent\":\"\",\"ip\":\"\",\"region\":\"\",\"addtime\":\"2026-12-06 09:00:00\",\"status\":\"0\",\"statuschangetime\":\"\",\"statuschangeuser\":\"\",\"ticks\":\"502\",\"remarks\":\"\",\"p1\":\"\",\"p2\":\"\",\"p3\":\"\",\"p4\":\"\"}]";

    /// <summary>A short silent PCM wave (8 kHz, 16 bit, mono), as a voice message's file.</summary>
    public static string Wave()
    {
        var samples = 800 * 2;
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
        w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples); w.Write(new byte[samples]);
        return Encoding.GetEncoding("ISO-8859-1").GetString(ms.ToArray());
    }
}

[Collection("program")]
public class SolmeRelJobTests
{
    [Fact]
    public void TheCompanyAppidComesFromTheServerAndASiteWithoutOneGetsItsError()
    {
        var apps = "[{\"siteid\":\"1001\",\"appid\":\"tt_app_1001\"}]";
        var script = new[] { "wait 300", "OtherSettings.GetCompanyAppid()", "wait 1500" };
        using (var run = new Run(script, Run.Start, "tr_companyapps.json", apps))
            Assert.Contains("SynGetCompanyAppid({\n  \"success\": true,\n  \"error\": \"\",\n  \"appid\": \"tt_app_1001\"", run.Log);
        using (var run = new Run(script, Run.Start.Replace("\"siteid\":\"1001\"", "\"siteid\":\"1002\""), "tr_companyapps.json", apps))
            Assert.Contains("\"error\": \"no appid for site 1002\",\n  \"appid\": \"\"", run.Log);
    }

    [Fact]
    public void AVoiceIsFetchedIntoTheTikTokVoiceFolderAndPlayedAndACallWithoutAddressPlaysNothing()
    {
        using (var run = new Run(new[] { "wait 300", "HistoricalRecordBLL.DownLoadVoice(\"https%3A%2F%2Fservice.example%2Fvoice%2Fv1.wav\")",
            "HistoricalRecordBLL.DownLoadVoice()", "wait 300" }, Run.Start, "voice/v1.wav", Seed.Wave()))
        {
            Assert.Equal(1, run.Log.Split('\n').Count(l => l == "main-iframe> PlaySyncResult('1')"));
            Assert.Equal(1644, new FileInfo(Path.Combine(run.Data + "1001", "TikTokClient", "Voice", "v1.wav")).Length);
        }
    }

    [Fact]
    public void SyncedChatsLandInTheTikTokFolderAndTheHistoryTableListsThem()
    {
        using (var run = new Run(new[] { "wait 300", "AsycDataBLL.AsycChat(\"2026-12-01\", \"2026-12-31\")",
            "HistoricalRecordBLL.GetDataTable(\"2026-12-01\", \"2026-12-31\", \"\", \"\", \"\", \"\", \"\", \"\", \"\", \"\", \"\", \"10\", \"1\")", "wait 1000" },
            Run.Start, "tr_clients.json", Seed.Clients, "tr_chats.json", Seed.Chats))
        {
            Assert.Contains("showMessage(\"数据同步成功\")", run.Log);
            Assert.Equal(2, run.Count("tinyprogram.config", "select count(*) from tb_chat where xcxtype=''"));
            Assert.Equal(2, run.Count("tb_clients.config", "select count(*) from tb_clients"));
            Assert.Contains("\"sid\": \"S2\"", run.Log);
            Assert.Contains("\"sid\": \"S1\"", run.Log);
        }
    }

    [Fact]
    public void LeavingMessagesSignedWithTheSolmeRelKeyAreStoredOnTheFirstStart()
    {
        using (var run = new Run(new[] { "wait 300", "MessageRecordDataBLL.SynMessageRecordData(\"{\\\"synstarttime\\\":\\\"2026-12-01\\\",\\\"synendtime\\\":\\\"2026-12-31\\\"}\")", "wait 1500",
            "MessageRecordDataBLL.GetMessageRecordData(\"2026-12-01\", \"2026-12-31\", \"1\", \"10\", \"\", \"\", \"\")", "wait 1000" }, Run.Start, "tr_messages.json", Seed.Messages))
        {
            Assert.Contains("SynMessageRecordDataSyn({\n  \"success\": true", run.Log);
            Assert.Equal(2, run.Count("tb_clients.config", "select count(*) from tb_messages"));
            Assert.Contains("\"title\": \"hours\"", run.Log);
        }
    }

    [Fact]
    public void ABindingCodeComesFromTheToutiaoQrApiAndAParameterThatIsNoJsonIsReported()
    {
        using (var run = new Run(new[] { "wait 300", "SetBindInfoBLL.getGuid(\"{\\\"qrtype\\\":\\\"1\\\"}\")", "SetBindInfoBLL.getGuid(\"douyin\")", "wait 4000" }))
        {
            Assert.Contains("\"qrimage\": \"data:image/jpg;base64,", run.Log);
            Assert.Contains("\"error\": \"Unexpected character encountered while parsing value: d.", run.Log);
        }
    }
}
