/*
 * Runs a background poll that checks pending QR-code scans with the remote service and reports the
 * results to the main form. Init stores the form in a static field before starting the loop, so
 * the form is set before the first poll uses it; each call to Init starts another loop. Every
 * three seconds the loop sends cached items still in state 0 to the account/webscan/query action
 * and writes each returned state back into the matching cached item. It then passes the reply
 * array to the form's page script.
 */
using DorreBex.Code.Common;
using DorreBex.Code.Common.OperationLogs;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DorreBex.Code
{
    public class TaskPool
    {
        static frmMain frmMainInstance;

        public static void Init(frmMain frmMain)
        {
            try
            {
                frmMainInstance = frmMain;


                //监听扫码状态
                Task.Factory.StartNew(() =>
                {
                    QrcodeStateWrok();
                });

            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "开启后台临时处理任务");
            }
        }

        /// <summary>
        /// 监听扫码状态
        /// </summary>
        static void QrcodeStateWrok()
        {
            while (true)
            {
                System.Threading.Thread.Sleep(3000);
                //调用接口查询服务相关信息
                try
                {
                    // Only items still at state 0 are polled. Once a reply sets a nonzero state,
                    // that item drops out of later requests.
                    var list = AsApplication.CacheQrcodeStateList.GetListByWhere(m => m.State == 0);

                    if (list == null || list.Count == 0)
                    {
                        continue;
                    }
                    string r;
                    var code = ServiceCenterServer.LrclientAPI("account/webscan/query", new ApiRequest<string>(list.ToCamelCaseJsonString()).ToCamelCaseJsonString(), out r);
                    if (code)
                    {
                        var jr = r.ToJArray(true);
                        if (jr.Count > 0)
                        {
                            for (var i = 0; i < jr.Count; i++)
                            {
                                var id = jr[i]["id"].ToObjectString();
                                var state = jr[i]["state"].ToInt();
                                var item = AsApplication.CacheQrcodeStateList.GetItem(m => m.ID == id);
                                if (item == null || item.ID.IsEmpty())
                                {
                                    continue;
                                }
                                item.State = state;
                                if (state == 1)
                                {
                                    DorreBex.Code.Common.OperationLogs.LogSystemService.AddOperationLog(PubOperationContent.账号绑定_微信公众号, null, "操作人:" + item.bindOname + "扫码授权成功");
                                }
                            }
                            // The whole reply array is pushed to the page, including entries that
                            // matched no cached item.
                            frmMainInstance.ExecuteIframeJavascript("subGetResult", jr.ToString(Newtonsoft.Json.Formatting.None));
                        }
                    }
                    else
                    {
                        ErrorLog.AddLog("获取机器人状态失败：" + r);
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and the loop continues, so one failed poll does not stop
                    // later ones.
                    ErrorLog.AddErrorLog(ex,"任务池LrclientAPI");
                }


            }
        }

    }
}
