using System.Collections.Generic;

namespace ZalneZo
{
    // Members of PublicClass that GetChat.8 reads and that are not in the first commit.
    public partial class PublicClass
    {
        /// <summary>
        /// 档案字段名: the key under which a visitor archive holds a field (the names of UpdateVisitorArchives_json_input).
        /// </summary>
        public static readonly Dictionary<string, string> orderdatakey = new Dictionary<string, string>
        {
            { "orderdata-visitortype", "visitortype" },
        };
    }
}

namespace ZalneZo
{
    public partial class PublicClass
    {
        /// <summary>
        /// 当前账号 (GetChat.3 reads its wlzt to decide whether a hidden column is listed). The start data carries no
        /// such field, so it stays empty and that column is not listed.
        /// </summary>
        public static CurrentUser currentUser = new CurrentUser();

        public class CurrentUser
        {
            public string wlzt { get; set; } = "";
        }
    }
}
