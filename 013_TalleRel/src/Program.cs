/*
 * Starts the application: loads the embedded Chromium layer, decodes a JSON launch payload from
 * the second command-line argument into SystemPara, and derives an error message from its admin
 * and authorization fields. Only when Error is empty are the site's two local database files
 * checked and updated; in either case it then sends "openappcallback", registers the embedded
 * scheme and runs frmMain.
 */
extern alias ObviNorExe;
using LrPoint = ObviNorExe::ObviNor.Common.LrPoint;
using System;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using System.Web;
using TalleRel.Common;
using System.Runtime.CompilerServices;
using Net.HtmlUI;
using System.Reflection;


namespace TalleRel
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [STAThread]
        static void Main(string[] args)
        {
            #region 初始化数据

            // If Chromium fails to load, Main returns without a message and nothing else runs.
            bool isSucessLoadChromiumWeb = HtmlUILauncher.InitializeChromium(null, null);
            if (!isSucessLoadChromiumWeb)
            {
                return;
            }

            //定义页面初始化数据模型
            PublicData.Instance.InitData = new Model.FastAppInitData();

            try
            {
                // A launch without arguments is refused with a warning box; the box offers only an
                // OK button, so Main normally ends here.
                if (args == null || args.Length == 0)
                {
                    System.Windows.Forms.DialogResult r = MessageBox.Show("请不要直接打开此程序！", "商务通提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    if (r == System.Windows.Forms.DialogResult.OK)
                    {
                        Application.Exit();
                        return;
                    }
                }

                if (args.Length != 0)
                {
                    // The payload is passed through LrPoint.DeString keyed by this assembly's
                    // name, then URL-decoded and parsed; a missing key makes its ToString call
                    // throw into the catch below.
                    JObject JOb = JObject.Parse(System.Web.HttpUtility.UrlDecode(LrPoint.DeString(args[1], Assembly.GetExecutingAssembly().GetName().Name)));

                    SystemPara.Siteid = JOb["siteid"].ToString();
                    SystemPara.SendappId = JOb["sendappid"].ToString();
                    SystemPara.SN = JOb["sn"].ToString();
                    SystemPara.UserName = JOb["userid"].ToString();
                    SystemPara.ErrorPath = JOb["lrdata"].ToString().Trim();

                    string statusfunctionAuth = JOb["swtfunctionauth"].ToString();//是否授权
                    // An empty swtfunctionauth string means there is no authorization object, and
                    // the site falls to the not-opened message.
                    bool bisStatusAuth = statusfunctionAuth.Length > 0;

                    //站点有授权的才能取出数据做判断
                    if (bisStatusAuth == true)
                    {
                        JObject JObFunctionAuth = JObject.Parse(statusfunctionAuth);

                        bool isFunctionAuth = ((Newtonsoft.Json.Linq.JContainer)JObFunctionAuth).Count > 0;

                        if (isFunctionAuth == true)
                        {
                            int thisIsive = Convert.ToInt32(JOb["isadmin"].ToString());
                            int getloginuserid = Convert.ToInt32(JObFunctionAuth["isopen"].ToString());
                            SystemPara.CompanyMsxTime = JObFunctionAuth["authmaxtime"].ToString();
                            // BisLeaveMessageShowHongDian is true only for a leavingmessagecount
                            // above zero, e.g. "3" gives true and "0" gives false.
                            SystemPara.BisLeaveMessageShowHongDian = int.Parse(JOb["leavingmessagecount"].ToString()) > 0;

                            // The three checks run in order and each one overwrites Error, so the
                            // last failing check wins: with isadmin 0 and isopen 0, the admin
                            // message is replaced by the not-opened one.
                            bool isNoResStatus = thisIsive == 0;
                            if (isNoResStatus)
                            {
                                SystemPara.Error = "请使用管理员账号打开此程序！";
                            }

                            // Convert.ToDateTime parses authmaxtime with the current culture; a
                            // time already in the past marks the authorization expired.
                            bool bisFunctionAuth = System.DateTime.Now > System.Convert.ToDateTime(JObFunctionAuth["authmaxtime"].ToString());//功能权限是否已过期
                            if (bisFunctionAuth)
                            {
                                SystemPara.Error = "该站点授权头条抖音小程序已到期，请联系管理员！";
                            }

                            bool isNotOpen = getloginuserid == 0;
                            if (isNotOpen)
                            {
                                SystemPara.Error = "该站点暂未开通头条抖音小程序，请联系管理员！";
                            }
                        }
                        else
                        {
                            SystemPara.Error = "该站点暂未开通头条抖音小程序，请联系管理员！";
                        }
                    }
                    else
                    {
                        SystemPara.Error = "该站点暂未开通头条抖音小程序，请联系管理员！";
                    }

                    // Every not-opened message is cleared here and issuccessopenfunction is stored
                    // instead, so an unopened site goes on to the database setup as if no error
                    // had occurred; only the admin and expiry messages survive. In the example
                    // above, Error ends up empty.
                    if (SystemPara.Error.StartsWith("该站点暂未开通头条抖音小程序"))
                    {
                        SystemPara.BisSuccessOpenFunction = JOb["issuccessopenfunction"].ToString();
                        SystemPara.Error = "";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any parse or lookup failure is shown, and startup continues with whatever
                // SystemPara already holds.
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

            if (SystemPara.Error.Length == 0)
            {
                string chatAndMsgSql = @"CREATE TABLE tb_chat(id INTEGER PRIMARY KEY AUTOINCREMENT,sid TEXT,tick TEXT,cid TEXT,createtime TEXT,endtime TEXT,ip TEXT,ipmark TEXT,trails TEXT,lastcusname TEXT,nowcusname TEXT,cusmsgcount TEXT,vismsgcount TEXT,sysmsgcount,viscount TEXT,ots TEXT,siteid TEXT,source TEXT);CREATE TABLE tb_msg(id INTEGER PRIMARY KEY AUTOINCREMENT,msgid TEXT,sid TEXT,cid TEXT,tick TEXT,createtime TEXT,source TEXT,msgtype TEXT,content TEXT);CREATE INDEX msgsid ON tb_msg (msgid);CREATE INDEX isid ON tb_chat (sid);CREATE INDEX itime ON tb_chat (createtime);";
                string clientsSql = @"CREATE TABLE tb_clients (id INTEGER PRIMARY KEY AUTOINCREMENT,mobile TEXT,openid TEXT,cid  TEXT NOT NULL,avatarurl  TEXT,city  TEXT,country  TEXT,gender  TEXT,language  TEXT,nickname  TEXT,province  TEXT,age  TEXT,sex  TEXT,wechatcode  TEXT,qq  TEXT,groupid  TEXT,bisval  TEXT,tagval  TEXT,remark  TEXT,createtime  TEXT,tick  TEXT,type TEXT,source TEXT);CREATE INDEX ccid ON tb_clients (cid ASC);CREATE INDEX ctick ON tb_clients (tick ASC);";

                // Each local database file is checked together with its CREATE statements, the
                // clients file first; if either check fails, Main exits before any window opens.
                if (!PublicClass.CheckDbFile(SystemPara.Siteid, "tb_clients.config", clientsSql))
                {
                    return;
                }
                if (!PublicClass.CheckDbFile(SystemPara.Siteid, "tinyprogram.config", chatAndMsgSql))
                {
                    return;
                }

                string dbFilePath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.clientsDbFileName);
                UpdateLocalTempDBStructure.UpdateClientDB(dbFilePath);

                dbFilePath = PublicClass.GetTordeLioDataPath(SystemPara.Siteid + "\\TinyProgram", PublicClass.chatAndMsgDbFileName);
                UpdateLocalTempDBStructure.UpdateFastAppDB(dbFilePath);
            }

            #endregion

            IxreDor.Common.AppSendParaUtil.SendToLRAppPara("openappcallback");

            Application.EnableVisualStyles();

            // Both rendering settings are applied before frmMain is constructed, as Windows Forms
            // requires for them to take effect on its controls.
            Application.SetCompatibleTextRenderingDefault(false);
            // The embedded scheme is registered for this assembly before frmMain runs.
            HtmlUILauncher.RegisterEmbeddedScheme(Assembly.GetExecutingAssembly(), "embedded", null);

            Application.Run(new frmMain());
        }
    }
}
