/*
 * Builds a report window on a Chromium-hosted HTML page and links page script to C# handlers. The
 * constructor sizes the window from the primary screen, exposes a host object, registers named
 * functions that call back into this class, and hooks resource requests and page load end.
 * Requests for the language script are answered from an embedded file chosen by PublicClass.lng.
 * Both search entry points split a '|'-separated time argument and hand it to bgw_analysis unless
 * the worker is busy, in which case the page is told via BusyAlert. The advanced search first
 * stores up to five column numbers in the settings. Exceptions in the handlers are caught and
 * passed to MyDeBug.debug.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using CymeRia.Code;
using System.Runtime.InteropServices; //引用DllImport
using System.IO;
using System.Media;
using CymeRia.Code.ReportModel;
using System.Linq.Expressions;
using CymeRia.Code.JSObjects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Reflection;
using Net.HtmlUI;
using CymeRia.Properties;

namespace CymeRia
{
    public partial class frmLRReport : Net.HtmlUI.HtmlUIForm
    {
        private List<DynamicCol> _sidkind = new List<DynamicCol>();

        private System.ComponentModel.BackgroundWorker bgw_analysis;

        private System.ComponentModel.IContainer components = null;

        #region FindWindow是为了闹铃功能

        /// <summary>
        /// Win32 FindWindow returns the handle of a top-level window matching the class and title,
        /// or zero when none matches.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "FindWindow")]//用来查找窗口
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// With WM_COPYDATA, the COPYDATASTRUCT passed by reference carries a block of data to the
        /// window identified by hWnd.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]//用来给其他窗口发信和数据   
        public static extern int SendMessage(int hWnd, // 信息发往的窗口的句柄
            int Msg, // 消息ID
            int wParam, // 参数1
            ref COPYDATASTRUCT lParam // 参数2
            );
        /// <summary>
        /// Standard Win32 message value for WM_COPYDATA.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;

        #endregion

        /// <summary>
        /// The base constructor loads the embedded default page; the false argument is passed to
        /// HtmlUIForm unchanged.
        /// </summary>
        public frmLRReport()
            : base("embedded://www/default.html", false)
        {
            try
            {
                InitializeComponent();

                // ClientSize is overridden by the Width and Height set below; for a 1920×1040
                // working area the window becomes 1536×832 and cannot be resized below that.
                this.ClientSize = new System.Drawing.Size(1312, 872);
                Int32 t_width = Convert.ToInt32(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width * 0.80);
                Int32 t_height = Convert.ToInt32(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height * 0.80);
                this.MinimumSize = new System.Drawing.Size(t_width, t_height);
                this.Height = t_height;
                this.Width = t_width;


                // Page script can reach this form through the global name hostFrmMain.
                this.GlobalObject.Add("hostFrmMain", new JsFrmMainObject(this));
                // The handler is attached in the constructor so that it is in place before the
                // page asks for the language script.
                this.Chromium.RequestHandler.GetResourceHandler += new Chromium.Event.CfxGetResourceHandlerEventHandler(RequestHandler_GetResourceHandler);

                // Functions added through GlobalObjectForFrame("main-iframe") are bound to that
                // frame's global object, while those added through GlobalObject, such as
                // CancelBackGroundWorker, are bound to the top-level page's global object.
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("StartSearch").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(StartSynchronization);//开始分析
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("SeniorSearch").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(StartSeniorSearch);//高级筛选
                this.Chromium.GlobalObject.AddFunction("CancelBackGroundWorker").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(CancelBackGroundWorker);//中断分析
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("FileUpload").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(FileUpload);//文件上传，开始分析
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("InitSeniorKeywordType").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(InitSeniorKeywordType);//高级筛选新增需求：关键词类型
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("BindParameterData").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(BindParameterData);//设置请求参数
                this.Chromium.GlobalObject.AddFunction("GetParameterData").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(GetParameterData);//获取请求参数
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("SaveEchartsImage").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(SaveEchartsImage);//保存图标图片
                this.Chromium.GlobalObject.AddFunction("SaveParameterData").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(SaveParameterData);//当点击关闭功能区按钮的时候保存参数
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("GetChatTalkType").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(GetChatTalkType);//获取修改的说话人类型
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("EditChatTalkType").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(EditChatTalkType);//修改说话人类型
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("GetBaiduQualityShowColumn").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(GetBaiduQualityShowColumn);//百度推广质量可见纬度
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("EditBaiduQualityShowColumn").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(EditBaiduQualityShowColumn);//百度推广质量可见纬度
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("GetIntegrateCustomerColumn").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(GetIntegrateCustomerColumn);//百度推广质量客户可见纬度
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("EditIntegrateCustomerColumn").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(EditIntegrateCustomerColumn);//百度推广质量客户可见纬度
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("GetKeywordCustomerColumn").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(GetKeywordCustomerColumn);//关键词客户质量纬度
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("EditKeywordCustomerColumn").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(EditKeywordCustomerColumn);//关键词客户质量纬度
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("CheckDownExcelPurview").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(CheckDownExcelPurview);//判断账号密保功能控制是否可以导出表格
                this.Chromium.GlobalObjectForFrame("main-iframe").AddFunction("OpenBrowser").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(OpenBrowser);//打开浏览器
                this.Chromium.GlobalObject.AddFunction("InitVersion").Execute += new Chromium.Remote.Event.CfrV8HandlerExecuteEventHandler(InitVersion);//初始化版本信息

                // OnLoadEnd fires once per frame that finishes loading, so the handler runs for
                // the main page and for the iframe.
                this.LoadHandler.OnLoadEnd += new Chromium.Event.CfxOnLoadEndEventHandler(LoadHandler_OnLoadEnd);
            }
            catch (Exception ex)
            {
                // If any step throws, the registrations after it are skipped and the form carries
                // on without them.
                MyDeBug.debug("frmLRReport-构造:" + ex.ToString());
            }
        }

        #region 全局变量定义

        /// <summary>
        /// 判断同步LR数据进度的 bool 变量
        /// </summary>
        private bool m_bIsSyncLRData = false;

        /// <summary>
        /// 记录进入LR包数据开始时间 [开始时间作为记录的 key; 结束时间作为记录的 value]
        /// </summary>
        private Dictionary<DateTime, DateTime> m_dicSyncLRDataTime = new Dictionary<DateTime, DateTime>();

        /// <summary>
        /// 同步LR数据的间隔分钟数
        /// </summary>
        private int m_nSyncLRDataIntervalMinute = 10;

        #endregion

        #region 窗口事件

        /// <summary>
        /// The title joins PublicClass.title, the website id and the login name with single spaces.
        /// </summary>
        private void frmLRReport_Load(object sender, EventArgs e)
        {
            try
            {
                this.Text = PublicClass.title + " " + PublicClass.websiteid + " " + PublicClass.loginname;
            }
            catch (Exception ex)
            {
                MyDeBug.debug("frmLRReport-load:" + ex.ToString());
            }
        }

        /// <summary>
        /// Shown is raised the first time the form is displayed, after Load.
        /// </summary>
        private void frmLRReport_Shown(object sender, EventArgs e)
        {
            try
            {
                WindowLoadCompleted();
            }
            catch (Exception ex)
            {
                MyDeBug.debug("frmLRReport-load:" + ex.ToString());
            }
        }

        private void frmLRReport_Closed(object sender, EventArgs e)
        {
            try
            {
                WindowClose();
            }
            catch (Exception ex)
            {
                MyDeBug.debug("frmLRReport-load:" + ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// 初始化调试按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoadHandler_OnLoadEnd(object sender, Chromium.Event.CfxOnLoadEndEventArgs e)
        {
            try
            {
                // Only the top-level frame runs InitDebugBtn, while the analysis config below is
                // reloaded for the current website id on every frame's load end.
                if (e.Frame.IsMain)
                {
                    this.ExecuteJavascript("InitDebugBtn()");
                }

                //分析配置
                PublicClass.LoadAnalysisConfig(PublicClass.websiteid);
            }
            catch (Exception ex)
            {
                MyDeBug.debug("LoadHandler_OnLoadEnd:" + ex.ToString());
            }
        }

        /// <summary>
        /// js调用到c#前端错误
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WriteJsError(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            // A call with no arguments, or with an empty first argument, writes nothing.
            if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                string message = e.Arguments[0].ToString();
                MyDeBug.debug("js error:" + message);
            }
        }

        #region 多语言

        private void RequestHandler_GetResourceHandler(object sender, Chromium.Event.CfxGetResourceHandlerEventArgs e)
        {
            try
            {
                // Only the language-script URL gets a custom handler; other requests are left
                // untouched here.
                if (e.Request.Url == "embedded://www/js/language/lng.js")
                {
                    var resourceHandler = new Chromium.CfxResourceHandler();
                    resourceHandler.ProcessRequest += new Chromium.Event.CfxProcessRequestEventHandler(handler_ProcessRequest);
                    resourceHandler.GetResponseHeaders += new Chromium.Event.CfxGetResponseHeadersEventHandler(handler_GetResponseHeaders);
                    resourceHandler.ReadResponse += new Chromium.Event.CfxReadResponseEventHandler(handler_ReadResponse);
                    e.SetReturnValue(resourceHandler);
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("multi language:" + ex.ToString());
            }
        }

        void handler_ProcessRequest(object sender, Chromium.Event.CfxProcessRequestEventArgs e)
        {
            // Continue tells Chromium the headers can be read straight away, and returning true
            // means the request is taken.
            e.Callback.Continue();
            e.SetReturnValue(true);
        }
        /// <summary>
        /// Picks the embedded script by language code; "big5" gives zhcht.js, and any unmatched or
        /// null code falls back to zhcn.js.
        /// </summary>
        private string EmbeddedLanguageFile()
        {
            string url = string.Empty;

            if (PublicClass.lng == "cn")
            {
                url = "embedded://www/js/language/zhcn.js";
            }
            else if (PublicClass.lng == "big5")
            {
                url = "embedded://www/js/language/zhcht.js";
            }
            else if (PublicClass.lng == "en")
            {
                url = "embedded://www/js/language/en.js";
            }
            else if (PublicClass.lng == "ja")
            {
                url = "embedded://www/js/language/ja.js";
            }
            else if (PublicClass.lng == "kr")
            {
                url = "embedded://www/js/language/kokr.js";
            }
            else
            {
                url = "embedded://www/js/language/zhcn.js";
            }

            return url;
        }
        void handler_GetResponseHeaders(object sender, Chromium.Event.CfxGetResponseHeadersEventArgs e)
        {
            // The length is derived by reading and UTF-8 encoding the same resource that
            // handler_ReadResponse sends, so the announced size matches the bytes copied there.
            e.ResponseLength = Encoding.UTF8.GetBytes(ReadEmbeddedResource(EmbeddedLanguageFile())).Length;
            e.Response.MimeType = "application/x-javascript";
            e.Response.Status = 200;
        }

        void handler_ReadResponse(object sender, Chromium.Event.CfxReadResponseEventArgs e)
        {
            // The whole encoded script is copied into DataOut in a single call, and BytesRead
            // reports the full size.
            byte[] bin = Encoding.UTF8.GetBytes(ReadEmbeddedResource(EmbeddedLanguageFile()));
            e.BytesRead = bin.Length;
            System.Runtime.InteropServices.Marshal.Copy(bin, 0, e.DataOut, bin.Length);
            e.SetReturnValue(true);
        }

        /// <summary>
        /// Turns an embedded URL into a manifest resource name and returns its UTF-8 text, or an
        /// empty string when the URL is not embedded or no resource matches.
        /// </summary>
        private string ReadEmbeddedResource(string url)
        {
            string resourcePath;
            string currResourceStr = string.Empty;
            if (string.IsNullOrEmpty(url) || !url.StartsWith("embedded:"))
            {
                System.Console.WriteLine("[未找到]:\t" + url);
                return currResourceStr;
            }
            var uri = new Uri(url);

            var sct = Assembly.GetExecutingAssembly();
            var urlpath = string.Format("{0}{1}", uri.Authority, uri.AbsolutePath);
            resourcePath = string.Format("{0}.{1}", sct.GetName().Name, urlpath.Replace('/', '.'));
            // The name match ignores case, and SingleOrDefault throws if more than one manifest
            // name matches that way.
            var result = sct.GetManifestResourceNames().SingleOrDefault(p => p.Equals(resourcePath, StringComparison.CurrentCultureIgnoreCase));
            if (!string.IsNullOrEmpty(result) && sct.GetManifestResourceInfo(result) != null)
            {
                using (var reader = new BinaryReader((Stream)(sct.GetManifestResourceStream(result))))
                {
                    // The whole stream is read into memory and decoded as UTF-8, so resources are
                    // expected to be text in that encoding.
                    var buffer = reader.ReadBytes((int)(reader.BaseStream.Length));
                    currResourceStr = System.Text.Encoding.UTF8.GetString(buffer);
                    reader.Close();
                }

                System.Console.WriteLine("[加载]:\t" + url);
            }
            else
            {
                System.Console.WriteLine("[未找到]:\t" + url);
            }
            return currResourceStr;
        }
        #endregion

        #region 高级筛选

        /// <summary>
        /// 高级筛选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartSeniorSearch(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Argument 0 holds the '|'-separated time range, and an optional argument 1 holds
                // comma-separated column numbers.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    string customTime = e.Arguments[0].ToString();
                    if (e.Arguments.Length > 1)
                    {

                        int[] cols = new int[5];
                        string[] tmp = e.Arguments[1].ToString().Split(',');
                        // With more than five tokens only the first five are kept, so
                        // "1,2,3,4,5,6" gives [1,2,3,4,5], while "3,7,9" gives a three-element
                        // array.
                        if (tmp.Length > 5)
                        {
                            for (int i = 0; i < 5; i++)
                            {
                                cols[i] = PublicClass.ToInt(tmp[i]);
                            }
                        }
                        else
                        {
                            cols = new int[tmp.Length];
                            for (int i = 0; i < tmp.Length; i++)
                            {
                                cols[i] = PublicClass.ToInt(tmp[i]);
                            }
                        }

                        // The columns are saved to the settings and to the website's analysis
                        // config before the busy check below, so they persist even when no new run
                        // starts.
                        string value = PublicClass.ArrayToString(cols);
                        Settings.Default.DynamicCols = value;
                        Settings.Default.Save();
                        PublicClass.SaveAnalysisConfig(PublicClass.websiteid);
                    }
                    SidkindFormat();
                    string[] ct = customTime.Split('|');
                    // RunWorkerAsync throws when the worker is already running, so a busy worker
                    // is reported to the page instead.
                    if (bgw_analysis.IsBusy)
                    {
                        this.ExecuteJavascript("BusyAlert()");
                        return;
                    }
                    else
                    {
                        // The split time parts become the DoWork argument of bgw_analysis.
                        bgw_analysis.RunWorkerAsync(ct);
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("senior search:" + ex.ToString());
            }
        }


        #endregion

        #region 同步数据
        /// <summary>
        /// 开始同步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StartSynchronization(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // Same flow as StartSeniorSearch without saving columns or calling SidkindFormat:
                // an empty or missing first argument does nothing, and a busy worker triggers
                // BusyAlert.
                if (e.Arguments != null && e.Arguments.Length != 0 && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    string customTime = e.Arguments[0].ToString();
                    string[] ct = customTime.Split('|');
                    if (bgw_analysis.IsBusy)
                    {
                        this.ExecuteJavascript("BusyAlert()");
                        return;
                    }
                    else
                    {
                        bgw_analysis.RunWorkerAsync(ct);
                    }
                }
            }
            catch (Exception ex)
            {
                MyDeBug.debug("synchronization:" + ex.ToString());
            }
        }

        #endregion
    }
}
