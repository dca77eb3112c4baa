using System;
using System.Windows.Forms;
using IxreDor.Common;
using IxreDor.DataAccess;
using Newtonsoft.Json.Linq;
using IxreDor.Model;
using IxreDor.Model.Jsons.UpdateCustomerArchive;
using IxreDor.BusinessLogic.Migrations;
using System.Threading.Tasks;
using Chromium;
using IxreDor.Startup;
using static System.Net.Mime.MediaTypeNames;
using static IxreDor.Common.Enum;
using Net.HtmlUI.ChromiumCore;
using Newtonsoft.Json;
using IxreDor.Startup.view;
using IxreDor.BLL;

namespace IxreDor.BusinessLogic
{
    public partial class GetChatBLL : JSObject
    {
        public async Task<int> Detail(UpdateCustomerArchiveModel archiveData)
        {
            // The database file is per site: the folder name is the site id followed by two
            // underscores, holding Table.db.
            string filepath = PublicClass.GetTordeLioDataPath(PublicData.Instance.InitData.WebSiteID + "__", "Table.db");
            string connectstr = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
            // The work runs on a thread-pool task so the caller's thread is not blocked; it
            // currently always yields 0.
            return await Task.Factory.StartNew<int>(() =>
            {
                return 0;
                }); 
        }
    }
}
