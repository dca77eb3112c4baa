using System;
using Newtonsoft.Json.Linq;

namespace ObdaRa
{
    public partial class frmMain
    {
        /// <summary>
        /// 在页面执行脚本：frameName 为空时在主框架执行，否则在该名称的框架
        /// </summary>
        public void InvokeFun(string script, string frameName)
        {
            if (string.IsNullOrEmpty(frameName))
            {
                ExecuteJavascript(script);
            }
            else
            {
                ExecuteJavascript(script, frameName);
            }
        }

        /// <summary>
        /// 通知主框架：消息 {"fun": 页面函数名, "data": 参数} 交给页面函数 fun(data)
        /// </summary>
        public void NotifyMainFrame(string message, string frameName)
        {
            try
            {
                JObject jMessage = JObject.Parse(message);
                InvokeFun((string)jMessage["fun"] + "(" + jMessage["data"].ToString(Newtonsoft.Json.Formatting.None) + ")", frameName);
            }
            catch (Exception ex)
            {
                ObdaRa.Code.ErrorLog.AddErrorLog(ex, "NotifyMainFrame");
            }
        }
    }
}
