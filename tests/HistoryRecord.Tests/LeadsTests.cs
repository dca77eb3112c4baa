using HistoryRecord.Common;
using HistoryRecord.Model.Jsons;
using Xunit;

namespace HistoryRecord.Tests
{
    /// <summary>Job 10, Tencent leads (HistoryApiJSObject): a visitor's ad account must be one the site holds a token of.</summary>
    public class LeadsTests
    {
        [Fact]
        public void A_visitor_of_an_account_without_the_sites_token_is_refused_without_asking_the_server()
        {
            using (var site = new Site())
            {
                PublicData.Instance.HistoryInitData.TecentOpenPlatform.TecentTokens = new System.Collections.Generic.List<TecentToken> { new TecentToken { Account_ID = "A1", Swt_ID = "LRW12345678901" } };
                site.Form.Call("HistoryApi.call_tecent_api_gethistoryrecord_internal(\"{\\\"cid\\\":\\\"c2\\\",\\\"extendfield7\\\":\\\"B9\\\"}\")");
                Assert.NotNull(site.WaitForPage("SWTE-Token-ID:B9与当前商家认证关系不匹配，请重新登录。"));
                Assert.NotNull(site.WaitForPage("\"isTokenVerified\": false"));
            }
        }
    }
}
