using System;
using System.IO;
using System.Threading;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using EllaTec.Codes.Common;

namespace EllaTec.Bal
{
    /// <summary>
    /// Handlers that CefAsyncTalkTree's constructor puts on the page and that stood nowhere, written
    /// from their names with what the client already has: opening a received file or its folder
    /// (Common/FileUtil), the platform question, and setting a cross site (the add worker of
    /// CefAsyncTalkTree.4).
    /// </summary>
    public partial class CefAsyncTalkTree : JSObject
    {
        /// <summary>
        /// openFileByPath(path): opens the file with its program.
        /// </summary>
        private void OpenFileByPath(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].StringValue))
                {
                    return;
                }
                string path = e.Arguments[0].StringValue;
                FileUtil.OpenFile(Path.GetDirectoryName(path), Path.GetFileName(path));
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "openFileByPath");
            }
        }

        /// <summary>
        /// openFieldByPath(path): opens the folder of the file with the file selected.
        /// </summary>
        private void OpenFieldByPath(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                if (e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].StringValue))
                {
                    return;
                }
                FileUtil.OpenDirectoryAndSelectedFile(e.Arguments[0].StringValue);
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "openFieldByPath");
            }
        }

        /// <summary>
        /// is64PlantForm(): true on a 64-bit Windows.
        /// </summary>
        private void Is64PlantForm(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            e.SetReturnValue(CfrV8Value.CreateBool(Environment.Is64BitOperatingSystem));
        }

        /// <summary>
        /// setCrossSite(json): the same worker as addCrossSite (CefAsyncTalkTree.4 __addSwtCrossSite).
        /// </summary>
        private void SetCrossSite(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length == 0 || null == e.Arguments[0])
            {
                return;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(__addSwtCrossSite), e.Arguments[0].ToString());
        }
    }
}
