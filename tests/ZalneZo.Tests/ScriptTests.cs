using Xunit;

[Collection("page")]
public class ScriptTests
{
    [Fact]
    public void APhoneCorpusIsAddedForTheUserAndAnEmptyOneSaysNoData()
    {
        using (var page = new Page())
        {
            Assert.Contains("暂无数据", page.Call("CategoriesSpeech.GetPhoneCorpusList(\"x\")", "CallHandle.callback_corpusList"));
            Assert.Contains("\"flag\": \"true\"", page.Call("CategoriesSpeech.AddPhoneCorpus(\"{\\\"section\\\":\\\"售前\\\",\\\"industry\\\":\\\"教育\\\",\\\"mobiles\\\":\\\"13800000000\\\"}\")", "AfterAddPhoneCorpus"));
            Assert.Contains("13800000000", page.Call("CategoriesSpeech.GetPhoneCorpusList(\"x\")", "CallHandle.callback_corpusList"));
        }
    }
}
