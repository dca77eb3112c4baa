/*
 * Serves a report page embedded in the assembly to a Chromium-based form and handles calls coming
 * from that page's JavaScript. When the browser requests the fixed report URL, a resource handler
 * is returned whose callbacks accept the request at once, report the page's UTF-8 byte length as
 * the header, and copy the page bytes out. The header and read callbacks each call
 * ReadEmbeddedResource separately, so the resource is read twice per request. The JavaScript
 * callbacks split their first argument on '|' and start bgw_analysis, or show a wait tip in the
 * page if it is already busy; StartSeniorSearch may first save up to five integers to user
 * settings.
 */
namespace CymeRia
{
    using Chromium;
    using Chromium.Event;
    using Chromium.Remote;
    using Chromium.Remote.Event;
    using CymeRia.Code;
    using NPOI.HSSF.UserModel;
    using NPOI.SS.UserModel;
    using Net.HtmlUI;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows.Forms;

    public partial class frmLRReport : HtmlUIForm
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void frmLRReport_Load(object sender, EventArgs e)
        {
            try
            {
                // Builds the window caption from PublicClass fields; any exception is shown in a
                // message box rather than aborting the load.
                this.Text = string.Concat(new string[] { PublicClass.title, "Report", PublicClass.websiteid, "Report", PublicClass.loginname });
            }
            catch (Exception exception)
            {
                MessageBox.Show("错误信息：" + exception.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadHandler_OnLoadEnd(object sender, CfxOnLoadEndEventArgs e)
        {
            try
            {
                // Runs after the browser finishes loading and fetches the website list for the
                // current websiteid; errors are shown instead of escaping the browser callback.
                PublicClass.getwebsitelist(PublicClass.websiteid);
            }
            catch (Exception exception)
            {
                MessageBox.Show("错误信息：" + exception.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteJsError(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Only a non-empty first argument is reported; a call with no arguments does nothing.
            if (((e.Arguments != null) && (e.Arguments.Length != 0)) && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                string arguments = e.Arguments[0].ToString();
                MessageBox.Show("JS错误" + arguments);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string EmbeddedLanguageFile()
        {
            return "http://ic_report/Resource/" + PublicClass.lng + "/ReportIndex.html";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void handler_GetResponseHeaders(object sender, CfxGetResponseHeadersEventArgs e)
        {
            // The length must match the bytes written in handler_ReadResponse, which encodes the
            // same text the same way; a missing resource gives zero for both.
            e.ResponseLength = Encoding.UTF8.GetBytes(this.ReadEmbeddedResource(this.EmbeddedLanguageFile())).Length;
            e.Response.MimeType = "text/html";
            e.Response.Status = 200;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void handler_ProcessRequest(object sender, CfxProcessRequestEventArgs e)
        {
            // The content is produced synchronously, so the request is continued immediately and
            // true marks it as handled.
            e.Callback.Continue();
            e.SetReturnValue(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void handler_ReadResponse(object sender, CfxReadResponseEventArgs e)
        {
            // Encodes the page again and writes all of it to DataOut in one call, reporting its
            // full length as the number of bytes read.
            byte[] buffer = Encoding.UTF8.GetBytes(this.ReadEmbeddedResource(this.EmbeddedLanguageFile()));
            e.BytesRead = buffer.Length;
            Marshal.Copy(buffer, 0, e.DataOut, buffer.Length);
            e.SetReturnValue(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RequestHandler_GetResourceHandler(object sender, CfxGetResourceHandlerEventArgs e)
        {
            try
            {
                // Only this exact URL gets the custom handler; for any other request no handler is
                // returned.
                bool flag = e.Request.Url == "http://ic_report/ReportIndex.html";
                if (flag)
                {
                    // The same form methods serve every request for this URL, because they are
                    // attached to each new handler.
                    CfxResourceHandler handler = new CfxResourceHandler();
                    handler.ProcessRequest += new CfxProcessRequestEventHandler(this.handler_ProcessRequest);
                    handler.GetResponseHeaders += new CfxGetResponseHeadersEventHandler(this.handler_GetResponseHeaders);
                    handler.ReadResponse += new CfxReadResponseEventHandler(this.handler_ReadResponse);
                    e.SetReturnValue(handler);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("错误信息：" + exception.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ReadEmbeddedResource(string url)
        {
            string resourceText = string.Empty;
            // Any URL outside the virtual host yields an empty string, which the handlers then
            // send as a zero-length page.
            if (string.IsNullOrEmpty(url) || !url.StartsWith("http://ic_report/"))
            {
                Console.WriteLine("非虚拟路径_" + url);
                return resourceText;
            }
            Uri uri = new Uri(url);
            string resourceFilename = string.Format("{0}{1}", uri.Host, uri.AbsolutePath);
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            string resourcePath = string.Format("{0}.{1}", executingAssembly.GetName().Name, resourceFilename.Replace('/', '.'));
            // SingleOrDefault gives null when no manifest name matches and throws if more than one
            // name ends with resourcePath.
            string name = (from n in executingAssembly.GetManifestResourceNames()
                where n.EndsWith(resourcePath)
                select n).SingleOrDefault<string>();
            // A missing name or a null stream also yields an empty string.
            if (string.IsNullOrEmpty(name) || (executingAssembly.GetManifestResourceStream(name) == null))
            {
                Console.WriteLine("非虚拟路径_" + url);
                return resourceText;
            }
            using (BinaryReader reader = new BinaryReader(executingAssembly.GetManifestResourceStream(name)))
            {
                // The whole resource is read in one call; the cast limits it to int length.
                byte[] bytes = reader.ReadBytes((int) reader.BaseStream.Length);
                resourceText = Encoding.UTF8.GetString(bytes);
                reader.Close();
            }
            Console.WriteLine("嵌入_" + url);
            return resourceText;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartSeniorSearch(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (((e.Arguments != null) && (e.Arguments.Length != 0)) && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    string key = e.Arguments[0].ToString();
                    // An optional second argument is a comma-separated list of integers. For
                    // example, "3,1,4,1,5,9" has more than five parts, so only [3,1,4,1,5] is
                    // kept, while "2,7" gives [2,7]. A non-numeric part makes Convert.ToInt32
                    // throw, and the catch below shows that error.
                    bool flag2 = e.Arguments.Length > 1;
                    if (flag2)
                    {
                        int[] numArray = new int[5];
                        string[] strArray3 = e.Arguments[1].ToString().Split(new char[] { ',' });
                        bool flag = strArray3.Length > 5;
                        if (flag)
                        {
                            for (int j = 0; j < 5; j++)
                            {
                                numArray[j] = Convert.ToInt32(strArray3[j]);
                            }
                        }
                        else
                        {
                            numArray = new int[strArray3.Length];
                            for (int m = 0; m < strArray3.Length; m++)
                            {
                                numArray[m] = Convert.ToInt32(strArray3[m]);
                            }
                        }
                        // The array is stored as JSON, such as "[2,7]", and saved before
                        // UpdateSearchSetting is called for the current website.
                        string sortSetting = JsonConvert.SerializeObject(numArray);
                        Properties.Settings.Default.SeniorSearch = sortSetting;
                        Properties.Settings.Default.Save();
                        PublicClass.UpdateSearchSetting(PublicClass.websiteid);
                    }
                    // SidkindFormat runs before the busy check, so it runs even when the search is
                    // then refused.
                    this.SidkindFormat();
                    string[] strArray = key.Split(new char[] { '|' });
                    // Only one analysis runs at a time; calling RunWorkerAsync on a busy
                    // BackgroundWorker would throw, so a tip is shown in the page instead.
                    if (this.bgw_analysis.IsBusy)
                    {
                        this.ExecuteJavascriptWithResult("SearchTip('数据正在生成，耐心等待...')");
                        return;
                    }
                    // The '|'-separated pieces are passed as the worker's argument.
                    this.bgw_analysis.RunWorkerAsync(strArray);
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("错误信息：" + exception.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartSynchronization(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (((e.Arguments != null) && (e.Arguments.Length != 0)) && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
                {
                    // Follows the same path as StartSeniorSearch but skips saving settings and
                    // SidkindFormat.
                    string key = e.Arguments[0].ToString();
                    string[] strArray = key.Split(new char[] { '|' });
                    bool flag = this.bgw_analysis.IsBusy;
                    if (flag)
                    {
                        this.ExecuteJavascriptWithResult("SearchTip('数据正在生成，耐心等待...')");
                    }
                    else
                    {
                        this.bgw_analysis.RunWorkerAsync(strArray);
                    }
                }
            }
            catch (Exception exception)
            {
                MessageBox.Show("错误信息：" + exception.ToString());
            }
        }
    }
}
