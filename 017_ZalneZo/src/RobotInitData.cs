/*
 * Bundles site, user and app identifiers, tag data and a list of customer colour types used to set
 * up a robot.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ZalneZo
{
    public class RobotInitData
    {
        public string Siteid { get; set; }
        public string Userid { get; set; }
        public int Sendappid { get; set; }
        /// <summary>
        /// Untyped JSON object, so its fields are read by key rather than through a fixed class.
        /// </summary>
        public JObject tagInfo { get; set; }
        public List<CustomerColorType> customerTypeList { get; set; }
        public string swtArchivesServerurl { get; set; }

    }


    public class CustomerColorType
    {
        public string colorIndex { get; set; }
        public string colorName { get; set; }
        //颜色的文字 (GetChat.11)
        public string colorText { get; set; }
    }

}
