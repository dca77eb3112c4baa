using System;
using System.Windows.Forms;
using Chromium.Event;
using Net.HtmlUI;
using System.Runtime.CompilerServices;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Chromium.Remote.Event;

namespace ZalneZo
{
    partial class MisaTo : JSObject
    {

        //异步设置分组数据 jl
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCategoriesSpeech_JL(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The page must pass at least one non-null argument; a missing or null first argument
            // ends the call with no request and no message.
            if (e.Arguments.Length == 0 || e.Arguments[0] == null) return;
            string data = string.Empty;
            if (e.Arguments.Length > 0) {
                data = e.Arguments[0].ToString();
            }
            // When the app name matches "吉林", a blank or whitespace argument is still queued, so
            // that edition can send an empty value to the backend; other editions drop it here.
            if (!StringHelper.GetLikeStr(PublicData.APPName, "吉林")) {
                if (string.IsNullOrWhiteSpace(e.Arguments[0].ToString())) return;
            }
            //异步设置数据
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetCategoriesSpeech_JL), data);
        }
        /// <summary>
        /// 设置推荐话术(吉林)
        /// </summary>
        /// <param name="param">分组id|备用字段json</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetCategoriesSpeech_JL(object param)
        {
            JObject outobj;
            String outString = string.Empty;
            try
            {
                outobj = new JObject();
                outString = string.Empty;
                HttpHandler w = new HttpHandler();
                // The same raw argument string is sent as both "info" and "seleCategoryId", so the
                // page passes just the category id here, not a JSON object.
                w.addParam("method", "LR_SetCategoriesSpeech")
                    .addParam("platID", GetPlatID())
                    .addParam("info", param.ToString())
                    .addParam("seleCategoryId", param.ToString())
                    .addParam("isSync", "0");
                outobj.Add("isSync",false);
                //将变量值回写到json
                outobj.Add("result", w.getMessage());
                // outobj and outString are filled but never leave this method, so the backend
                // reply reaches neither the page nor the user.
                outString = w.getResult("result");
            }
            catch (Exception ex)
            {
                // Errors raise both a modal message box and the app dialog; the box is shown from
                // a pool thread, not the UI thread.
                MessageBox.Show("Error(logo:11):执行程序时出错!\n原因:" + ex.ToString(), "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Common.AlertDialog("Error(logo:11):" + ex.Message + "!", "提示");
            }
        }

        //异步设置品牌分组
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetCategoriesData_JL(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length == 0 || e.Arguments[0] == null) return;
            string data = string.Empty;
            if (e.Arguments.Length > 0)
                data = e.Arguments[0].ToString();
            if (!StringHelper.GetLikeStr(PublicData.APPName, "吉林"))
            {
                if (string.IsNullOrWhiteSpace(e.Arguments[0].ToString())) return;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetCategoriesData_JL), data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetCategoriesData_JL(object param)
        {
            JObject outobj;
            String outString = string.Empty, optsd = string.Empty;
            try
            {
                // The argument must be a JSON object; a non-object or malformed text throws here
                // and ends in the error dialogs with no request sent.
                JObject postobj = (JObject)JsonConvert.DeserializeObject(param.ToString());

                outobj = new JObject();
                outString = string.Empty;
                HttpHandler w = new HttpHandler();
                w.addParam("method", "LR_SyncBrandCategory")
                    .addParam("platID", GetPlatID())
                    .addParam("info", ((object)postobj).ToString())
                    .addParam("seleCategoryId", Convert.ToString(postobj.GetValue("seleCategoryId")));
                // Checked before the request so the log entry below is written only when the page
                // sent a "seleCategoryId" field.
                bool b = IsHasParams(postobj, "seleCategoryId");
                w.addParam("isSync", false);
                optsd = Convert.ToString(postobj.GetValue("seleCategoryId"));
                outobj.Add("isSync", w.isError());
                outobj.Add("result", w.getMessage());
                outString = w.getResult("result");
                w.setMode(2);
                // The change is logged with the selected category id after the request calls; a
                // failure reported by the handler does not stop the log entry.
                if (b)
                    AddOperationLog(OperationType.XIUGAI, OperationContent.FENZHIHUASHU, optsd);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error(logo:1)." + ex.Message, "提示!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Common.AlertDialog("Error(logo:1)." + ex.Message + "!", "提示!");
            }
        }
        //异步设置智汇宝数据
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetZhiHuiBaoSwitchData_JL(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length == 0 || e.Arguments[0] == null) return;
            string data = string.Empty;
            if (e.Arguments.Length > 0)
                data = e.Arguments[0].ToString();
            if (!StringHelper.GetLikeStr(PublicData.APPName, "吉林"))
            {
                if (string.IsNullOrWhiteSpace(e.Arguments[0].ToString())) return;
            }
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetZhiHuiBaoSwitchData_JL), data);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AsyncSetZhiHuiBaoSwitchData_JL(object param)
        {
            JObject outobj;
            String outString = string.Empty;
            try
            {
                outobj = new JObject();
                outString = string.Empty;
                HttpHandler w = new HttpHandler();
                // The switch payload must also be a JSON object; it is forwarded whole as "info"
                // with no id field.
                JObject postobj = (JObject)JsonConvert.DeserializeObject(param.ToString());
                w.addParam("method", "LR_SetZhiHuiBaoAuditSwitch")
                    .addParam("platID", GetPlatID())
                    .addParam("info", ((object)postobj).ToString());
                outobj.Add("result", w.getMessage());
                w.setMode(2);
                outobj.Add("isSync", w.isError());
                outString = w.getResult("result");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error(logo:1)." + ex.Message, "提示!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Common.AlertDialog("Error(logo:1)." + ex.Message + "!", "提示!");
            }
        }
        /// <summary>
        /// 设置私有品牌通用分组
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPrivatePublicCategoriesJLData(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments.Length == 0 || e.Arguments[0] == null) return;
            string data = string.Empty;
            if (e.Arguments.Length > 0)
                data = e.Arguments[0].ToString();
            if (!StringHelper.GetLikeStr(PublicData.APPName, "吉林"))
            {
                if (string.IsNullOrWhiteSpace(e.Arguments[0].ToString())) return;
            }
            // Same argument rules as the other handlers: null or missing is ignored, blank is
            // ignored outside the "吉林" edition.
            ThreadPool.QueueUserWorkItem(new WaitCallback(AsyncSetPrivatePublicCategoriesJLData), data);
        }
    }
}
