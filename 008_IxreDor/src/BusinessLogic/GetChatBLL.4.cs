/*
 * Reads a visitor's archive record from a per-site SQLite file, and handles archive updates sent
 * from the page. GetArchiveData builds the database path from the site ID, queries by cid through
 * a bound parameter and copies the row's columns into an ArchiveModel; read errors are logged and
 * rethrown. UpdateCustomerArchive deserializes the first script argument and awaits
 * UpdateArchiveDb. Only when that result is not -1 does it build a response model from the edited
 * fields and push it over HTTP.
 */
using Chromium.Remote.Event;
using IxreDor.Common;
using IxreDor.Model.Jsons.AsycArchiveData;
using Net.HtmlUI;
using System;
using System.Data.SQLite;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;


namespace IxreDor.BusinessLogic
{
    /// <summary>
    /// 获取数据业务类
    /// </summary>
    public partial class GetChatBLL : JSObject
    {
        /// <summary>
        /// Appended to the website ID in GetArchiveData to form the site key passed to
        /// GetTordeLioDataPath.
        /// </summary>
        private const string CustomerInfoSiteSuffix = "";

        /// <summary>
        /// 获取访客档案信息接口
        /// </summary>
        /// <param name="cid"></param>
        public ArchiveModel GetArchiveData(string cid)
        {
            ///访客档案信息数据库地址
            var dbPath = PublicClass.GetTordeLioDataPath(PublicData.Instance.InitData.WebSiteID + CustomerInfoSiteSuffix, Chat_Database.CustomerInfoFileName);
            var jsonModel = new ArchiveModel();
            try
            {
                using (var con = new SQLiteConnection("Data Source=" + dbPath))
                {
                    con.Open();
                    using (var tran = con.BeginTransaction())
                    {
                        using (var com = new SQLiteCommand(con))
                        {
                            // The query template takes the parameter name as its {0} placeholder,
                            // so the cid is bound through @cid rather than pasted into the SQL
                            // text.
                            com.CommandText = string.Format(Chat_Database.SQLText.QueryCustomerArchiveInfo, "@cid");
                            com.Parameters.AddWithValue("@cid", cid);
                            using (SQLiteDataReader sqClientLog = com.ExecuteReader())
                            {
                                // Each row overwrites every field, so if several rows match, the
                                // last one read wins; with zero rows the freshly constructed model
                                // is returned unchanged.
                                while (sqClientLog.Read())
                                {
                                    // A database NULL becomes an empty string here, because
                                    // DBNull's ToString returns String.Empty.
                                    jsonModel.cid = sqClientLog["Cid"].ToString();
                                    jsonModel.sysver = sqClientLog["Kh_Os"].ToString();
                                    jsonModel.syslng = sqClientLog["Kh_CharacterSet"].ToString();
                                    jsonModel.screenwidth = sqClientLog["Kh_ScreenWidth"].ToString();
                                    jsonModel.screenheight = sqClientLog["Kh_ScreenHeight"].ToString();
                                    jsonModel.sysname = sqClientLog["Kh_Browser"].ToString();
                                    jsonModel.sex = sqClientLog["Kh_Sex"].ToString();
                                    jsonModel.age = sqClientLog["Kh_Age"].ToString();
                                    jsonModel.mobile = sqClientLog["Kh_Phone"].ToString();
                                    jsonModel.wechatcode = sqClientLog["Kh_Wechat"].ToString();
                                    jsonModel.qq = sqClientLog["Kh_QQ"].ToString();
                                    jsonModel.remark = sqClientLog["Kh_Msg"].ToString();
                                    jsonModel.groupid = sqClientLog["Kh_GroupId"].ToString();
                                    jsonModel.bisval = sqClientLog["Kh_BisVal"].ToString();
                                    jsonModel.tagval = sqClientLog["Kh_TagVal"].ToString();
                                    jsonModel.age = sqClientLog["Kh_Age"].ToString();
                                    jsonModel.remarkname = sqClientLog["Kh_RemarkName"].ToString();
                                    jsonModel.devbrand = sqClientLog["Kh_Brand"].ToString();
                                    jsonModel.pushid = sqClientLog["Kh_PushId"].ToString();
                                }
                            }
                        }
                        // Reached only after the reader is disposed; if anything throws first,
                        // disposing the uncommitted transaction rolls it back.
                        tran.Commit();
                    }
                }
                return jsonModel;
            }
            catch (Exception ex)
            {
                // Logs under this method's name, then the bare throw rethrows with the original
                // stack trace, so callers still see the failure.
                ErrorLog.AddDebug(MethodBase.GetCurrentMethod().Name, ex);
                throw;
            }
        }


        /// <summary>
        /// 更新档案信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void UpdateCustomerArchive(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Only the first script argument is read, and it is expected to be the archive JSON as
            // a string.
            var meg = e.Arguments[0].StringValue;
            var archiveData = Newtonsoft.Json.JsonConvert.DeserializeObject<Model.Jsons.UpdateCustomerArchive.UpdateCustomerArchiveModel>(meg);
            //更新档案信息数据库
            var result = await UpdateArchiveDb(archiveData);
            // -1 from UpdateArchiveDb marks a failed write; in that case nothing is pushed to the
            // server.
            if (result != -1)
            {
                // Carries only the fields the visitor can edit, plus the custom input, select and
                // check values; device fields such as browser or screen size are not sent.
                UpdateCustomerArchiveResponseModel responseModel = new UpdateCustomerArchiveResponseModel(cid: archiveData.cid,
                    sex: archiveData.sex,
                    age: archiveData.age,
                    phone: archiveData.mobile,
                    wechat: archiveData.wechatcode,
                    qq: archiveData.qq,
                    msg: archiveData.remark,
                    bisval: archiveData.bisval,
                    tagval: archiveData.tagval,
                    remarkname: archiveData.remarkname,
                    customerInputs: archiveData.custorminputs,
                    customerSelects: archiveData.customerselects,
                    customerChecks: archiveData.customerchecks);

                //异地登录推送
                var httpresult = await TordeLioRequestHttp.UpdateCustomerArchive(responseModel);
            }
        }

        // UpdateArchiveDb: the copy in GetChatBLL.verIl.cs is built (this one repeated it with an UPDATE ... INNER JOIN that SQLite does not take).
    }
}
