/*
 * Carries a visitor record's editable fields, all as strings, for an update request. Every field
 * starts null except visitortype.
 */
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using System.Web;
using Newtonsoft.Json;



using ObdaNor.BusinessLogic;

namespace ObdaNor
{
    //修改访客信息的请求模型
    public class UpdateVisitorArchivesRequest
    {
        public string id { get; set; }
        public string visitorid { get; set; }
        public string name { get; set; }
        public string mobile { get; set; }
        public string wxcode { get; set; }
        public string guishuoperator { get; set; }
        public string remark { get; set; }
        public string visitortype { get; set; }
        public string thirdmark { get; set; }
        public string qq { get; set; }
        public string email { get; set; }
        public string age { get; set; }
        public string address { get; set; }
        public string sex { get; set; }
        public string tag { get; set; }

        public UpdateVisitorArchivesRequest() 
        {
            // A request that never sets visitortype therefore carries "-1" rather than null.
            this.visitortype = "-1";  //默认值不修改
        }
    }

}
