/*
 * Exposes a JavaScript-callable object to the embedded Chromium page so page script can control
 * the host window and pass requests out of the process. The constructor stores the parent form and
 * registers six functions, each named by a string looked up from an integer id through
 * DecodeString and wired to one handler. The window handlers act on the stored form only when it
 * is non-null, casting it to Form or HtmlUIForm. OpenUrl passes http or https addresses to
 * Process.Start. SendOpenFunction packs two string arguments with site and user ids into nested
 * JSON and sends the result as a ProcessMessage.
 */
using System;
using System.Windows.Forms;

using Net.HtmlUI;
using Chromium.Remote;
using Chromium.Remote.Event;

using System.Diagnostics;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;


namespace ZalneZo
{
    internal class JsFrmMainObject : JSObject
    {
        /// <summary>
        /// Typed as object and cast in every handler; it is assigned only in the constructor, so
        /// the null checks matter only if the constructor received null.
        /// </summary>
        private object pForm;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal JsFrmMainObject(frmMain parentForm)
        {
            pForm = parentForm;
            // Each AddFunction result raises Execute when page script calls that function, and the
            // handler runs with the call's arguments in e.Arguments.
            AddFunction(DecodeString(54976)).Execute += new CfrV8HandlerExecuteEventHandler(ShowDevTools);
            AddFunction(DecodeString(55004)).Execute += new CfrV8HandlerExecuteEventHandler(minWindow);
            AddFunction(DecodeString(55026)).Execute += new CfrV8HandlerExecuteEventHandler(closeWindow);
            AddFunction(DecodeString(55052)).Execute += new CfrV8HandlerExecuteEventHandler(maxWindow);
            AddFunction(DecodeString(55074)).Execute += new CfrV8HandlerExecuteEventHandler(SendOpenFunction);
            AddFunction(DecodeString(55110)).Execute += new CfrV8HandlerExecuteEventHandler(OpenUrl);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ShowDevTools(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (pForm != null)
            {
                ((HtmlUIForm)pForm).ShowDevTools();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OpenUrl(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                Uri uri;
                // Relative paths and any other scheme, such as file or mailto, return silently; a
                // null or empty argument list throws here and lands in the catch below.
                if (!Uri.TryCreate(e.Arguments[0].ToString(), UriKind.Absolute, out uri)
                    || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
                {
                    return;
                }
                Process.Start(uri.AbsoluteUri);
            }
            catch (Exception ex)
            {
                // Failures are logged as two debug lines, the second carrying the exception
                // message; the script caller gets no result either way.
                MyDebug.debug(DecodeString(55128));
                MyDebug.debug(DecodeString(55148) + ex.Message);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void minWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (pForm != null)
            {
                ((Form)pForm).WindowState = FormWindowState.Minimized;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void closeWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (pForm != null)
            {
                ((Form)pForm).Close();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void maxWindow(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (pForm != null)
            {
                // Only a maximized window is restored to normal; a normal or minimized window is
                // maximized.
                if (((Form)pForm).WindowState == FormWindowState.Maximized)
                {
                    ((Form)pForm).WindowState = FormWindowState.Normal;
                }
                else
                {
                    ((Form)pForm).WindowState = FormWindowState.Maximized;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SendOpenFunction(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            JObject data;
            JObject request;
            ProcessMessage message;
            // Exactly two arguments are required, otherwise nothing is sent.
            if (e.Arguments == null || e.Arguments.Length != 2)
            {
                return;
            }
            // Holds the site id, the user id, one fixed value and both script arguments; it is
            // serialized compactly and stored as a string under one key of request, so the payload
            // is JSON nested as text inside JSON.
            data = new JObject();
            data.Add(DecodeString(2848), PublicData.Instance.InitData.Siteid);
            data.Add(DecodeString(53180), PublicData.Instance.InitData.Userid);
            data.Add(DecodeString(51962), DecodeString(55202));
            data.Add(DecodeString(55216), e.Arguments[0].StringValue);
            data.Add(DecodeString(55234), e.Arguments[1].StringValue);
            request = new JObject();
            request[DecodeString(53158)] = DecodeString(55262);
            request[DecodeString(53244)] = data.ToString(Formatting.None);
            message = new ProcessMessage();
            message.msgtype = DecodeString(53214);
            message.msgtext = JsonConvert.SerializeObject(request);
            // MainWindowHandle is IntPtr.Zero when the process has no main window, which gives the
            // text "0".
            message.sendid = Process.GetCurrentProcess().MainWindowHandle.ToString();
            message.callbackfunction = DecodeString(55304);
            SendProcessMessage.Send(message);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string DecodeString(int id)
        {
            return (string)btFy13pd5uf4WC4h18.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        }
    }
}
