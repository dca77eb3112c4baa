/*
 * Holds an ID, a name and an icon index, and can export them as a Json.NET object; the constructor
 * sets defaults that any property left unset carries into that output.
 */
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;


namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 聊天类型模块列表项
    /// </summary>
    public class ModSwtChatKindItem
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public ModSwtChatKindItem()
        {
            ID = 0;
            Name = "";
            // IconIndex starts at -1 instead of the int default of 0, so an unassigned item can be
            // told apart from one set to 0.
            IconIndex = -1;
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public int IconIndex { get; set; }

        /// <summary>
        /// Writes ID, IconIndex and Name, in that order, under keys named after the properties;
        /// Name comes out as an empty string unless it was set.
        /// </summary>
        public Newtonsoft.Json.Linq.JObject GetJson()
        {
            Newtonsoft.Json.Linq.JObject rvalue = new Newtonsoft.Json.Linq.JObject();

            rvalue.Add("ID", this.ID);

            rvalue.Add("IconIndex", this.IconIndex);

            rvalue.Add("Name", this.Name);
                
            return rvalue;
        }

    }
}
