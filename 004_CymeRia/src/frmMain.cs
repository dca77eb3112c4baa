/*
 * Serves one page of the embedded browser through a custom resource handler and lets the form
 * exchange values with that page through JavaScript. A request for the virtual-domain Index.html
 * gets a new handler whose three events the browser drives in turn: ProcessRequest accepts the
 * request, GetResponseHeaders reports the length and type, and ReadResponse writes the bytes. Both
 * of the last two steps load and encode the resource on their own, so they agree only because they
 * encode the same string. SetTime and EditIframeContent push values from the form into the page or
 * into one named frame.
 */
using Chromium;
using Chromium.Event;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using System;
using System.Linq;
using System.Windows.Forms;

namespace CymeRia
{
    public partial class frmMain : HtmlUIForm
    {
        #region loading events

        /// <summary>
        /// Only the exact Index.html URL under the virtual domain gets a handler; any other URL
        /// returns without setting a value.
        /// </summary>
        private void RequestHandler_GetResourceHandler(object sender, CfxGetResourceHandlerEventArgs e)
        {
            if (e.Request.Url == WebBrowserUrl.VirtualDOMainUrl + "/Source/Index.html")
            {
                var handler = new CfxResourceHandler();

                // The three handlers share no state; each response step reads the resource again.
                handler.ProcessRequest += handler_ProcessRequest;
                handler.GetResponseHeaders += handler_GetResponseHeaders;
                handler.ReadResponse += handler_ReadResponse;

                e.SetReturnValue(handler);
            }
        }

        void handler_ProcessRequest(object sender, CfxProcessRequestEventArgs e)
        {
            // Content is produced synchronously in the later callbacks, so the request continues
            // at once and returning true accepts it.
            e.Callback.Continue();
            e.SetReturnValue(true);
        }

        void handler_GetResponseHeaders(object sender, CfxGetResponseHeadersEventArgs e)
        {
            var content = System.Text.Encoding.UTF8.GetBytes(ReadEmbeddedResource("Index.html"));
            // The length is the UTF-8 byte count, not the character count, and must equal
            // BytesRead in handler_ReadResponse; for example "é" is one character but two bytes.
            e.ResponseLength = content.Length;
            e.Response.MimeType = "text/html";
            e.Response.Status = 200;
        }

        void handler_ReadResponse(object sender, CfxReadResponseEventArgs e)
        {
            var content = System.Text.Encoding.UTF8.GetBytes(ReadEmbeddedResource("Index.html"));
            // The whole content is written in one call, so BytesRead is the full length.
            e.BytesRead = content.Length;
            System.Runtime.InteropServices.Marshal.Copy(content, 0, e.DataOut, content.Length);
            e.SetReturnValue(true);
        }

        /// <summary>
        /// Maps a URL to a manifest resource name and decodes that resource as UTF-8, giving an
        /// empty string when the prefix does not match or no resource is found.
        /// </summary>
        private string ReadEmbeddedResource(string url)
        {
            string fileContent;

            Uri resourceUri;
            // Null, empty and URLs outside the domain's /Source/ path all fail this check.
            if (!string.IsNullOrEmpty(url) && url.StartsWith(WebBrowserUrl.OnlyDomainUrl + "/Source/"))
            {
                resourceUri = new Uri(url);
            }
            else
            {
                Console.WriteLine("Resource not found: " + url);
                return string.Empty;
            }
            var assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string path = string.Format("{0}{1}", resourceUri.Authority, resourceUri.AbsolutePath);
            // The resource name is the assembly name followed by the URL authority and path, with
            // '/' turned into '.'. For example, assembly CymeRia, authority app and path
            // /Source/Index.html give CymeRia.app.Source.Index.html.
            string resourcePath = string.Format("{0}.{1}", assembly.GetName().Name, path.Replace('/', '.'));
            // The match ignores case under the current culture; SingleOrDefault throws if two
            // resource names differ only by case.
            string resourceName = assembly
                .GetManifestResourceNames()
                .SingleOrDefault(p => p.Equals(resourcePath, StringComparison.CurrentCultureIgnoreCase));

            if (!string.IsNullOrEmpty(resourceName) && assembly.GetManifestResourceInfo(resourceName) != null)
            {
                var stream = assembly.GetManifestResourceStream(resourceName);
                using (var reader = new System.IO.BinaryReader(stream))
                {
                    // The stream length is cast to int, and the whole resource is read in one
                    // call.
                    var content = reader.ReadBytes((int)reader.BaseStream.Length);
                    fileContent = System.Text.Encoding.UTF8.GetString(content);
                    reader.Close();
                }
                Console.WriteLine("Resource loaded: " + url);
            }
            else
            {
                Console.WriteLine("Resource not found: " + url);
                fileContent = string.Empty;
            }

            return fileContent;
        }

        void RequestHandler_OnResourceLoadComplete(object sender, CfxOnResourceLoadCompleteEventArgs e)
        {
            try
            {
                if (e.ReceivedContentLength > 0)
                {
                    if (e.Response.MimeType == "text/html")
                    {
                        var content = e.Request.Url;
                        var len = (int)e.ReceivedContentLength;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Any V8 call routed here only shows a message box.
        /// </summary>
        private void FrmMain_Execute(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            MessageBox.Show("IN DEVELOPMENT");
        }
        
        /// <summary>
        /// The time is computed in the page, and OnTimeEvaluated then writes it back into the
        /// page's 'time' element.
        /// </summary>
        internal void SetTime()
        {
            this.EvaluateJavascript("new Date().toLocaleTimeString();", OnTimeEvaluated);
        }

        private void OnTimeEvaluated(CfrV8Value value, CfrV8Exception ex)
        {
            if (ex == null)
            {
                // A script exception or a non-string result leaves the page unchanged.
                string time = value.IsString ? value.StringValue : null;
                if (time != null)
                {
                    this.ExecuteJavascript("document.getElementById('time').innerText = '" + time + "';");
                }
            }
        }

        internal void EditIframeContent()
        {
            // The frame is looked up by name; nothing runs if it is absent.
            if (this.Chromium.Browser.GetFrame("frmIndicatorSingle") != null)
            {
                this.Chromium.Browser.GetFrame("frmIndicatorSingle").ExecuteJavaScript("document.body.innerHTML = \" Hello My Dear <b>DraroNor</b> <img src='atom://resources/images/sound.png'> \"");
            }
        }

        #endregion

        #region private

        /// <summary>
        /// Wired to the Load event in the designer, but it has no body.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
        }

        #endregion


    }
}
