/*
 * Starts the client. It initializes the Chromium browser core, then requires launch arguments of
 * "lrnew" followed by an encoded JSON string, decodes them, and copies site, user and permission
 * values into LRPara and SystemPara. The feature authorization fields pick an error message, and
 * that message is then cleared in the not-opened case. Any parse failure ends startup with an
 * upgrade message. After the local database check and the embedded-scheme registration, it runs
 * the main form.
 */
using System;
using System.Windows.Forms;
using ObdaNor;
using ObdaNor.BusinessLogic;
using System.Net.Sockets;
using System.Web;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Data.Common;
using QRCoder;
using Net.HtmlUI;
using System.Runtime.CompilerServices;
using ObviNor.Common;

namespace ObdaNor
{
    /// <summary>
    /// 程序总入口类
    /// </summary>
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            //初始化浏览器内核
            bool SetInit = HtmlUILauncher.InitializeChromium(null, null);
            // If the browser core fails to start, Main ends silently, before any data or UI is set
            // up.
            if (!SetInit)
            {
                return;
            }

            //初始化客户端启动需要的数据
            PublicData.Instance.InitData = new Model.FastAppInitData();

            //判断登录数据
            try
            {
                // This branch needs at least two arguments, and the first must be exactly "lrnew"
                // (a case-sensitive comparison). Anything else falls to the error box below.
                if (args != null && args.Length > 1 && string.Compare(args[0], "lrnew") == 0)  //商务通新登录
                {
                    //解析参数
                    string strTemp = LRPoint.DeString(args[1], Application.ProductName, EnumLrPointKey.NewSwtKey);
                    // The decoded text is URL-decoded before parsing. A missing key makes its
                    // ToString call throw, and a non-numeric count makes int.Parse throw; both
                    // land in the catch that shows the upgrade message.
                    strTemp = System.Web.HttpUtility.UrlDecode(strTemp);
                    JObject oResult = JObject.Parse(strTemp);

                    // The site id is stored upper-cased. User id and sn are kept as given.
                    LRPara.SITEID = oResult["siteid"].ToString().ToUpper();
                    LRPara.USERID = oResult["userid"].ToString();
                    LRPara.SN = oResult["sn"].ToString();
                    //这里之前默认是0，但是对话时不知道这个访客是谁？导致无法点击底部的历史对话记录图标
                    LRPara.SWT_APPID = int.Parse(oResult["sendappid"].ToString());

                    //初始化当前新客留言和老客留言数量
                    LRPara.LEAVINGMESSAGECOUNT = int.Parse(oResult["leavingmessagecount"].ToString());

                    #region 读取【系统功能权限】数据
                    // This value is itself JSON carried as a string and is parsed further down. An
                    // empty string counts as the feature not being opened.
                    string _JsonswtFunctionAuth = oResult["swtfunctionauth"].ToString();

                    //解析是否开通并进行提示    开通时从服务端取，不开通时从本地取设计的有问题
                    try
                    {
                        //需要判断接口是否返回此值
                        if (oResult["userpurviewnew"] == null)
                        {
                            //历史消息查询权限
                            SystemPara.strLookHisAuth = "1";
                        }
                        else
                        {
                            // The flag is the character at index 47. Strings shorter than 49
                            // characters deny access. For example, a 49-character string with '1'
                            // at index 47 yields "1".
                            char[] _listAuth = oResult["userpurviewnew"].ToString().ToCharArray();
                            if (_listAuth.Length >= 49)
                            {
                                //历史消息查询权限第48位
                                if (_listAuth[47] == '1')
                                {
                                    //改用客户端参数，用户权限仅在商务通后台直接操作时使用
                                    SystemPara.strLookHisAuth = "1";
                                }
                                else
                                {
                                    SystemPara.strLookHisAuth = "0";
                                }
                            }
                            else
                            {
                                SystemPara.strLookHisAuth = "0";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // On an exception the history flag keeps its earlier value, which is "0"
                        // from the SystemPara static constructor unless it was already set.
                        MyDebug.debug("权限参数获取异常：" + ex.Message);
                    }

                    if (_JsonswtFunctionAuth.Length > 0)
                    {
                        JObject _objswtFunctionAuth = JObject.Parse(_JsonswtFunctionAuth) ;
                        // An empty auth object gets the same not-opened message as an empty
                        // string.
                        if (_objswtFunctionAuth.Count > 0)
                        {
                            // isadmin is read from the outer object, and only when the auth object
                            // has entries.
                            int _isadmin = Convert.ToInt32(oResult["isadmin"].ToString());   //百度管理员标记
                            LRPara.ISADMIN = _isadmin.ToString();
                            int _isOpen = Convert.ToInt32(_objswtFunctionAuth["isopen"].ToString());   //是否服务器开通了百度小程序

                            //授权费用到期时间
                            LRPara.AuthMaxTime=_objswtFunctionAuth["authmaxtime"].ToString();

                            // These three checks run in order, and each can overwrite the message.
                            // The last one that matches wins: not opened beats expired, and
                            // expired beats non-admin.
                            if (_isadmin == 0)
                            {
                                LRPara.SYSTEM_ERRORMSG = "请使用管理员账号打开此程序！";
                            }
                            // Convert.ToDateTime parses with the current culture. An unparseable
                            // date throws into the outer catch.
                            if (DateTime.Now > Convert.ToDateTime(_objswtFunctionAuth["authmaxtime"].ToString()))
                            {
                                LRPara.SYSTEM_ERRORMSG = "该站点授权百度小程序已到期，请联系管理员！";
                            }
                            if (_isOpen == 0)
                            {
                                LRPara.SYSTEM_ERRORMSG = "该站点暂未开通百度小程序，请联系管理员！";
                            }
                        }
                        else
                        {
                            LRPara.SYSTEM_ERRORMSG = "该站点暂未开通百度小程序，请联系管理员！";
                        }
                    }
                    else
                    {
                        LRPara.SYSTEM_ERRORMSG = "该站点暂未开通百度小程序，请联系管理员！";
                    }
                    #endregion
                    #region 读取【百度小程序系统功能提示】数据
                    //如果开通了百度小程序，需要判断是否到期和有没开通相关功能，需要进行相应的提示
                    if (((string)LRPara.SYSTEM_ERRORMSG).StartsWith("该站点暂未开通百度小程序"))
                    {
                        //数据初始化
                        LRPara.BisSuccessOpenFunction = oResult["issuccessopenfunction"].ToString();
                        LRPara.SYSTEM_ERRORMSG = "";
                    }
                    #endregion
                }
                else
                {
                    // No message loop is running yet, so the return is what actually ends Main.
                    System.Windows.Forms.MessageBox.Show("请不要直接打开此程序！", "商务通提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    Application.Exit();
                    return;
                }
            }
            catch (Exception)
            {
                // Any exception while reading the launch data, including a missing key or a bad
                // number or date, ends up here.
                System.Windows.Forms.MessageBox.Show("您的程序版本太低，请升级到最新版本");
                return;
            }

            // Visual styles are set up after the argument checks and before the main form is
            // created.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            //判断数据库文件
            if (!DaoInitDB.CreateDB())
            {
                // If the database check returns false, startup stops here with a message box.
                System.Windows.Forms.MessageBox.Show("初始化失败");
                return;
            }

            // The scheme is registered before the main form is constructed.
            HtmlUILauncher.RegisterEmbeddedScheme(System.Reflection.Assembly.GetExecutingAssembly(), "embedded", null);

            // This call blocks until the main form closes.
            Application.Run(new frmMain());

        }

        //应用切换下一级指令方法
        private static void ExecOtherFunction()
        {
        }
    }
}
