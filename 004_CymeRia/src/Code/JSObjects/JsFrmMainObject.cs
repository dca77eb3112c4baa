/*
 * Makes three named functions callable from page script, each wired to a C# handler that runs when
 * the script calls it. The constructor registers the functions. GetCSharpTime returns the current
 * local time, formatted by PublicClass.ToMinute_Str. ShowDevTools passes the request to the owning
 * report form.
 */
using System;
using Net.HtmlUI;
using Chromium.Remote;
using Newtonsoft.Json;
using System.Data.SQLite;
using CymeRia.Code.ReportModel;
using CymeRia.Code.JSObjects;
using Chromium.Remote.Event;
using System.Windows.Forms;

namespace CymeRia.Code.JSObjects
{
    /// <summary>
    /// 主体网页的HTML代码操作
    /// </summary>
    class JsFrmMainObject : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// Kept as object, so ShowDevTools must cast it back to frmLRReport before use.
        /// </summary>
        private object pForm;
        internal JsFrmMainObject(frmLRReport parentForm)
        {
            this.pForm = parentForm;
            JSFunction jsf = this.AddFunction("EditIframeContent");
            jsf.Execute += new CfrV8HandlerExecuteEventHandler(JsFrmMainObject_ExecuteEditIframeContent);
            jsf = this.AddFunction("ShowDevTools");
            jsf.Execute += new CfrV8HandlerExecuteEventHandler(ShowDevTools);
            jsf = this.AddFunction("GetCSharpTime");
            jsf.Execute += new CfrV8HandlerExecuteEventHandler(JsFrmMainObject_ExecuteGetCSharpTime);
        }

        /// <summary>
        /// 获取CSharp时间
        /// </summary>
        private void JsFrmMainObject_ExecuteGetCSharpTime(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The formatted string becomes the value the script call returns.
            e.SetReturnValue(CfrV8Value.CreateString(PublicClass.ToMinute_Str(DateTime.Now)));
        }


        private void JsFrmMainObject_ExecuteEditIframeContent(object sender, CfrV8HandlerExecuteEventArgs e)
        {
        }

        private void ShowDevTools(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // A null form makes the script call a silent no-op.
            if (pForm != null)
                ((frmLRReport)pForm).ShowDevTools();
        }

    }
}
