/*
 * Holds the state of the selected chat, partly copied from its session; string fields start empty,
 * while SelectedIndex and H5_ApiId start at -1.
 */
using Newtonsoft.Json.Linq;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 当前聊天信息
    /// ModCurrentChatInfo
    /// </summary>
    public partial class ModCurrentChatInfo
    {
        /// <summary>当前会话的对话类型</summary>
        public int EnumTalkType { get; set; }
        /// <summary>
        /// The source identifiers and operator id are empty strings, not null, until they are set.
        /// </summary>
        public string SourceID { get; set; } = "";
        public string SourceUserID { get; set; } = "";
        public string OperatorId { get; set; } = "";

        /// <summary>当前会话的应用类型（选中会话时从会话复制）</summary>
        public EllaTec.Codes.Model.Enum.EnumAppType AppType { get; set; }
        public int CountOfOnce { get; set; }
        /// <summary>多个坐席共用一个站点时最后选中的坐席ID</summary>
        public string MuchSwtId { get; set; } = "";
        /// <summary>当前会话的选中序号（关闭后为 -1）</summary>
        public int SelectedIndex { get; set; } = -1;

        /// <summary>当前会话在页面上的分组键（分组名称的 Base64 文本）</summary>
        public string UniqueGroup { get; set; } = "";

        /// <summary>
        /// ChatKey and IsShow are plain strings that start empty; IsShow holds text, not a bool.
        /// </summary>
        public string ChatKey { get; set; } = "";
        public string IsShow { get; set; } = "";
        /// <summary>H5 访客的 IP、地区和接口ID（-1 为没有）</summary>
        public string H5_IP { get; set; } = "";
        public string H5_Area { get; set; } = "";
        public int H5_ApiId { get; set; } = -1;

    }
}
