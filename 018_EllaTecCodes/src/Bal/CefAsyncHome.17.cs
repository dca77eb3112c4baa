/*
 * Handlers for calls from the page's JavaScript into this partial class. Each one reads its
 * arguments from the V8 event's Params array and works through AsApplication.SystemSettingInfo or
 * AsApplication.SwtTaskList. Readers hand their result back with GetData(e, value). Writers
 * instead call CreateSendSetData with a config node type after the write succeeds.
 */
using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Windows.Forms;
using EllaTec.Codes.Common;
using EllaTec.Codes.Model;
using EllaTec.Codes.Model.Enum;
using EllaTec.Codes.Model.Mod;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
    /// <summary>
    /// 主界面异步JS互操作对象。
    /// </summary>
    public partial class CefAsyncHome : JSObject
    {
        public void GetTestLog(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Any exception is swallowed, such as a Params value that is not an array or has no
            // first element; CreateSendSetData is then skipped.
            try
            {
                AsApplication.SystemSettingInfo.WriteTestLog(((object[])e.Params)[0].ToInt());
                CreateSendSetData(EnumAppConfigNodeType.Others);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取线体信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void GetSiteInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The handler does not catch exceptions, so an exception from CreateSiteInfo leaves
            // this method without calling GetData.
            GetData(e, AsApplication.SystemSettingInfo.CreateSiteInfo());
        }

        public void GetLogContent(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // The first JavaScript argument is converted with ToInt before it is written.
                AsApplication.SystemSettingInfo.WriteLogContent(((object[])e.Params)[0].ToInt());
                CreateSendSetData(EnumAppConfigNodeType.Others);
            }
            catch (Exception)
            {
            }
        }

        public void GetDbInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            GetData(e, AsApplication.SystemSettingInfo.CreateDbInfo());
        }

        /// <summary>
        ///     任务池(服务器对比到FTP服务器)-信号池
        /// </summary>
        public void GetSwtPoolList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // The result starts empty, so GetData is still called with an empty list if reading
            // the task pool throws.
            var result = new List<string>();
            var isHave = false;
            try
            {
                var list = AsApplication.SwtTaskList.GetList();

                isHave = list.Count() > 0;

                if (isHave)
                {
                    // Distinct compares the GetTimeAndJson strings, so two tasks with the same
                    // text produce one entry.
                    result = list.Select(o => o.GetTimeAndJson).Distinct().ToList();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.AddErrorLog(ex, "获取任务池(服务器对比到FTP服务器)-信号池出错！");
            }

            // The separator is the four-character text backslash, r, backslash, n, not an actual
            // line break.
            GetData(e, result.ToListString("\\r\\n"));
        }

        /// <summary>
        /// 配置支持回退机制的新界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RefreshSettingView(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                // SystemSetting(false) runs before CreateSendSetData, so the node is sent only
                // after this call returns without throwing.
                AsApplication.SystemSettingInfo.SystemSetting(false);

                CreateSendSetData(EnumAppConfigNodeType.SystemParaSetting);
            }
            catch (Exception ex)
            {
                //错误记录    
                ErrorLog.AddErrorLog(ex, "RefreshSettingView");
            }
        }

        public void WriteSiteOperatorStates(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            // Only 0 or 1 gets past this check. For example, arguments [2, true] return here and
            // nothing is written.
            if (e.Params == null || ((Array)e.Params).Length == 0 || (((object[])e.Params)[0].ToInt() != 0 && ((object[])e.Params)[0].ToInt() != 1))
            {
                return;
            }

            try
            {
                AsApplication.SystemSettingInfo.WriteSiteOperatorStates(((object[])e.Params)[0].ToInt());
                // With a single argument this index throws after the state is already written; the
                // catch logs it, and nothing is sent.
                var isEmail = ((object[])e.Params)[1].ToBool();//是否邮件告警
                if (isEmail)
                    CreateSendSetData(EnumAppConfigNodeType.Others);
            }
            catch (Exception ex)
            {
                //错误记录    
                ErrorLog.AddErrorLog(ex, "WriteSiteOperatorStates");
            }
        }

        #region 软件配置相关数据

        #region 软件配置 -> GetAppSettingInfo：软件配置相关数据处理

        public void GetAppSettingInfo(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            try
            {
                var data = AsApplication.SystemSettingInfo.GetAppSettingInfo();

                GetData(e, data);
            }
            catch (Exception ex)
            {
                //错误记录    
                ErrorLog.AddErrorLog(ex, "CefAsyncAction.GetAppSettingInfo");
                // On failure the caller receives the boolean false instead of the settings data.
                GetData(e, false);
            }
        }

        #endregion

        #endregion
    }
}
