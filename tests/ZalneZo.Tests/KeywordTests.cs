using System.IO;
using Xunit;

[Collection("page")]
public class KeywordTests
{
    const string Fields = "\\\"keywordpri\\\":\\\"1\\\",\\\"collection\\\":\\\"\\\",\\\"collectiontype\\\":\\\"\\\",\\\"objecttyope\\\":\\\"\\\",\\\"contenttype\\\":\\\"\\\",\\\"contentstatus\\\":\\\"\\\",\\\"contentlanguage\\\":\\\"\\\",\\\"contentcorner\\\":\\\"\\\",\\\"headline\\\":\\\"h\\\"";

    static string Add(string name) => "Keyword.AddKeyword(\"{\\\"keywordname\\\":\\\"" + name + "\\\"," + Fields + "}\")";

    [Fact]
    public void AKeywordIsAddedCountedAndADuplicateNameIsRefused()
    {
        using (var page = new Page())
        {
            Assert.Contains("\\\"success\\\": true", page.Call(Add("价格"), "HideDocHistoryLoading"));
            Assert.Contains("\\\"success\\\": true", page.Call(Add("地址"), "HideDocHistoryLoading"));
            Assert.Contains("关键词已存在", page.Call(Add("价格"), "HideDocHistoryLoading"));
            Assert.Contains("\\\"KeywordCount\\\": \\\"2\\\"", page.Call("Keyword.GetreKeywordCount(\"\")", "ReturnFun"));
        }
    }

    [Fact]
    public void TheQuestionLogIsPagedByDateAndAnUnknownIdIsNotDeleted()
    {
        using (var page = new Page())
        {
            File.WriteAllText(Path.Combine(page.Data, "zalnezo_keywordlog.json"),
                "[{\"id\":\"l1\",\"time\":\"2026-12-01 10:00:00\"},{\"id\":\"l2\",\"time\":\"2026-11-01 10:00:00\"}]");
            var log = page.Call("Keyword.GetKeywordLog(\"{\\\"st\\\":\\\"2026-12-01\\\",\\\"et\\\":\\\"2026-12-31\\\",\\\"pageIndex\\\":\\\"1\\\",\\\"pageSize\\\":\\\"10\\\"}\")", "CmdCallback");
            Assert.Contains("\"total\":\"1\"", log);
            Assert.Contains("\"isdelete\":false", page.Call("Keyword.DeleteKeywordLog(\"{\\\"ids\\\":\\\"nope\\\"}\")", "QueryJSDummyCallback"));
            Assert.Contains("\"isdelete\":true", page.Call("Keyword.DeleteKeywordLog(\"{\\\"ids\\\":\\\"l1\\\"}\")", "QueryJSDummyCallback"));
        }
    }
}
