/*
 * Detail resolves the path of a Table.db file in a data folder named by the site ID plus two
 * underscores, turns it into a SQLite connection string, and then awaits a task started on the
 * default task factory that yields 0.
 */
using System;
using System.Windows.Forms;
using IxreDor.Common;
using Newtonsoft.Json.Linq;
using IxreDor.Model;
using IxreDor.Model.Jsons.UpdateCustomerArchive;
using System.Threading.Tasks;
using Chromium;
using static System.Net.Mime.MediaTypeNames;
using Net.HtmlUI;
using Newtonsoft.Json;

namespace IxreDor.BusinessLogic
{
    public partial class GetChatBLL : JSObject
    {
        public async Task<int> Detail(UpdateCustomerArchiveModel archiveData)
        {
            // The folder key is the WebSiteID followed by "__", so site 42 gives "42__".
            string filepath = PublicClass.GetTordeLioDataPath(PublicData.Instance.InitData.WebSiteID + "__", "Table.db");
            string connectstr = SQLiteDataHelper.GetSqlServer("Data Source=" + filepath);
            // Task.Factory.StartNew runs the lambda on a thread-pool thread, and the awaited
            // result is the int it returns.
            return await Task.Factory.StartNew<int>(() =>
            {
                return 0;
                }); 
        }
    }
}
