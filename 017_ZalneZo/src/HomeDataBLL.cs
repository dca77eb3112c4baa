/*
 * Exposes a function to the embedded Chromium page's scripts; calling it returns the current
 * SystemPara.ErrorType value as a string.
 */
using Net.HtmlUI;
using System.Windows.Forms;
using Chromium.Remote;
using Chromium.Remote.Event;

namespace ZalneZo
{
    class HomeDataBLL: JSObject
    {
        private object pForm;

        internal HomeDataBLL(frmMain parentForm)
        {
            this.pForm = parentForm;
            // Page scripts call this function by the name given here.
            AddFunction("CheckCompanyWhetherOpening").Execute += new CfrV8HandlerExecuteEventHandler(CheckCompanyWhetherOpening);
        }

        private void CheckCompanyWhetherOpening(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Whatever ErrorType holds is passed back to script as a V8 string.
            e.SetReturnValue(CfrV8Value.CreateString(SystemPara.ErrorType));
        }


    }
}
