using System.IO;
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

    [Fact]
    public void TheScriptListHoldsOnlyScriptsInUseAndAMissingDepartmentFails()
    {
        using (var page = new Page())
        {
            File.WriteAllText(Path.Combine(page.Data, "zalnezo_speeches.json"),
                "[{\"id\":\"s1\",\"status\":\"1\",\"title\":\"欢迎语\"},{\"id\":\"s2\",\"status\":\"0\",\"title\":\"停用\"}]");
            var list = page.Call("Speech.getSpeechList(\"\")", "speech.setSpeechLists");
            Assert.Contains("欢迎语", list);
            Assert.DoesNotContain("停用", list);
            Assert.Contains("暂无数据", page.Call("Speech.getTemplate(\"{\\\"dept_id\\\":\\\"d1\\\"}\")", "speech.getTemplateResult"));
            Assert.Contains("\"IsSuccess\": false", page.Call("Speech.getTemplate(\"\")", "speech.getTemplateResult"));
        }
    }
}
