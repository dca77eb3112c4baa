using System;
using System.Net;
using EllaTec.Codes.Common;

namespace EllaTec
{
    /// <summary>
    /// Saves the picture under the mouse (frmMain's "save image as" menu) on a pool thread:
    /// SourceUrl is downloaded to FileName, the place the user picked; an empty FileName (the
    /// dialog was cancelled) saves nothing.
    /// </summary>
    public class SaveImageTask
    {
        public frmMain Owner { get; set; }

        public string SourceUrl { get; set; }

        public string FileName { get; set; }

        public void Run(object state)
        {
            if (string.IsNullOrEmpty(this.SourceUrl) || string.IsNullOrEmpty(this.FileName))
            {
                return;
            }
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    webClient.DownloadFile(this.SourceUrl, this.FileName);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "SaveImageTask " + this.SourceUrl);
            }
        }
    }
}
