using System;
using System.Threading;
using Chromium.Remote.Event;

namespace ZalneZo
{
    // Handlers that MisaTo.2 binds and that are in no piece, written from their workers and their siblings: SetData_JL
    // (its worker AsyncSetData_JL stands in MisaTo.22) takes the page's argument as SetJLHuaShuSwitch does.
    partial class MisaTo
    {
        private void SetData_JL(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (PublicData.Instance.APPName.Contains("juliangPowerOff"))
            {
                return;
            }
            String strDatas = "";
            if (e.Arguments.Length > 0 && e.Arguments[0].StringValue != null && !string.IsNullOrEmpty(e.Arguments[0].ToString()))
            {
                strDatas = e.Arguments[0].StringValue;
            }
            ThreadPool.QueueUserWorkItem(AsyncSetData_JL, strDatas);
        }
    }
}
