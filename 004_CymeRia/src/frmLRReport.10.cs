/*
 * Turns the shared source and landing-page parameter collections into encoded strings and passes
 * them to the page's renderReportUI function, either from the "main" frame or directly on the
 * form's page. InitializeTracking clears the parameters before making the direct call.
 */
using Chromium;
using CymeRia.Code;
using Net.HtmlUI;
using System;
using System.Linq;
using System.Web;

namespace CymeRia
{
    public partial class frmLRReport : HtmlUIForm
    {
        private void RunFrameScriptFlow()
        {
            // Each pair becomes "k=<key>&v=<value>", so repeated keys survive, and encoding stops
            // & or = inside a value from splitting pairs: key "a b" with value "x&y" gives
            // "k=a+b&v=x%26y".
            string sourceParam = string.Join("&", PublicClass.SourceParameter.Select(p => string.Format("k={0}&v={1}", HttpUtility.UrlEncode(p.Key), HttpUtility.UrlEncode(p.Value))));
            string landingParam = string.Join("&", PublicClass.LandPageParameter.Select(p => string.Format("k={0}&v={1}", HttpUtility.UrlEncode(p.Key), HttpUtility.UrlEncode(p.Value))));
            string jsonParam = "{\"sourceParam\":\"" + sourceParam + "\",\"landingParam\":\"" + landingParam + "\"}";
            // If no frame named "main" is loaded, nothing is sent.
            if (this.Chromium.Browser.GetFrame("main") != null)
            {
                // The script runs inside the frame and calls the function on its parent window.
                this.Chromium.Browser.GetFrame("main").ExecuteJavaScript("parent.renderReportUI('" + jsonParam + "');");
            }
        }

        private void InitializeTracking()
        {
            try
            {
                PublicClass.ResetParameter();
                // Invoke runs the script call on the form's UI thread, and any exception from the
                // reset or the call is discarded.
                this.Invoke(new Action(RunBrowserScriptFlow));
            }
            catch (Exception)
            {
            }
        }

        private void RunBrowserScriptFlow()
        {
            string sourceParam = string.Join("&", PublicClass.SourceParameter.Select(p => string.Format("k={0}&v={1}", HttpUtility.UrlEncode(p.Key), HttpUtility.UrlEncode(p.Value))));
            string landingParam = string.Join("&", PublicClass.LandPageParameter.Select(p => string.Format("k={0}&v={1}", HttpUtility.UrlEncode(p.Key), HttpUtility.UrlEncode(p.Value))));
            string jsonParam = "{\"sourceParam\":\"" + sourceParam + "\",\"landingParam\":\"" + landingParam + "\"}";
            this.ExecuteJavascript("renderReportUI('" + jsonParam + "');");
        }
    }
}
