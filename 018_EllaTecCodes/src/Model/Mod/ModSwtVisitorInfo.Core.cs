namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// The visitor properties over this class's own fields (ModSwtVisitorInfo.3) that its constructor, GetJson and the
    /// callers set and read. The piece that held them (ModSwtVisitorInfo.2, from another version) is out of the build:
    /// its setters save into a chat-list API (UpdateSwtCustomerUserName ... without the value) and EllaTec.Models
    /// classes that stand nowhere, and would fail in this constructor before any chat exists.
    /// </summary>
    public partial class ModSwtVisitorInfo
    {
        public string UserName { get { return _UserName; } set { _UserName = value; } }

        /// <summary>所属品类</summary>
        public string UserNote { get { return _UserNote; } set { _UserNote = value; } }

        /// <summary>访客类型</summary>
        public string VisitorTypeName { get { return _VisitorTypeName; } set { _VisitorTypeName = value; } }

        public string YiAiTao { get { return _YiAiTao; } set { _YiAiTao = value; } }

        public bool XiaoHSKos { get { return _XiaoHSKos; } set { _XiaoHSKos = value; } }
    }
}
