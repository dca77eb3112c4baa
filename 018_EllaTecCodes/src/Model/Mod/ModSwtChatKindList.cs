using System.Xml.Xsl;
using System.Xml.XPath;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;


namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 聊天类型管理列表
    /// </summary>
    public class ModSwtChatKindList : PoolListBase<ModSwtChatKindItem>
    {
    }


}
