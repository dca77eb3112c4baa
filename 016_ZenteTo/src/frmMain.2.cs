/*
 * Handles this form's lifecycle and its message exchange with a host client application, and keeps
 * a "flag" marker file in the account's Weibo data folder. When the form is shown, it registers
 * its window handle with the host and requests account and operator nicknames. The host sends
 * replies and other commands back as WM_COPYDATA messages, which WndProc decodes and dispatches:
 * nicknames go into PublicData, and login-progress data goes to the page's JavaScript. On close,
 * the form asks the host to remove this client, and size changes are forwarded to the page. Most
 * handlers swallow exceptions, so a failure ends that step without any error being shown.
 */
#pragma warning disable CS1591

namespace ZenteTo
{
    using Chromium;
    using ZenteTo.Common;
    using ImportFromDLL = ObviNor.Common.ImportFromDLL;
    using Net.HtmlUI;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Web;
    using System.Windows.Forms;

    /// <summary>
    /// Class frmMain.
    /// Implements the <see cref="HtmlUI.HtmlUIForm" />.
    /// </summary>
    /// <seealso cref="HtmlUI.HtmlUIForm" />
    public partial class frmMain : HtmlUIForm
    {
        /// <summary>
        /// 创建移除标识文件
        /// </summary>
        private void CreateRemoveFlagFile()
        {
            try
            {
                // The marker lives at LrDataPath\LrID\Weibo\WeiboDB\flag, the same path
                // IsExistDelFlagFile checks. Any failure, such as a missing parent folder, is
                // ignored.
                string delPath = Path.Combine(PublicData.LrDataPath, PublicData.LrID, "Weibo", PublicData.WeiboDB, "flag");
                File.Create(delPath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 判断是否存在移除标识文件
        /// </summary>
        /// <returns>System.Boolean.</returns>
        private bool IsExistDelFlagFile()
        {
            try
            {
                // The path is built the same way as in CreateRemoveFlagFile, so both methods agree
                // on the marker's location.
                string delPath = Path.Combine(PublicData.LrDataPath, PublicData.LrID, "Weibo", PublicData.WeiboDB, "flag");
                string parentPath = Path.Combine(PublicData.LrDataPath, PublicData.LrID, "Weibo", PublicData.WeiboDB);
                bool isExistParent = Directory.Exists(parentPath);
                // If the parent folder is missing, it is created so that a later
                // CreateRemoveFlagFile can succeed. A new folder cannot hold the flag, so the
                // result is false.
                if (!isExistParent)
                {
                    Directory.CreateDirectory(parentPath);
                    return false;
                }
                return File.Exists(delPath);
            }
            catch
            {
                // Any error reading the path counts as "no flag".
                return false;
            }
        }

        /// <summary>
        /// Handles the FormClosed event of the frmMain control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="FormClosedEventArgs"/> instance containing the event data.</param>
        private void frmMain_FormClosed(object? sender, FormClosedEventArgs e)
        {
            try
            {
                //判断是否是新版客户端
                if (PublicData.IsNewClient)
                {
                    // The message carries the login id, the login name and a fixed client key
                    // pair. It is sent only for the new client, under the command
                    // sys_remove_client_local.
                    JObject para = new JObject();
                    para.Add("loginId", JToken.FromObject(PublicData.LrID));
                    para.Add("loginName", JToken.FromObject(PublicData.LoginName));
                    para.Add("CLIENT_KEY", JToken.FromObject("CLIENT_VALUE"));
                    AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, "sys_remove_client_local", para.ToString(Formatting.None), string.Empty);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles the SizeChanged event of the frmMain control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void frmMain_SizeChanged(object? sender, EventArgs e)
        {
            try
            {
                // WindowState's enum name, for example "Maximized", "Minimized" or "Normal", is
                // passed as a single-quoted JavaScript string literal.
                ExecuteJavascript("onWindowFormSizeChanged('" + this.WindowState.ToString() + "')");
            }
            catch
            {
            }
        }

        /// <summary>
        /// 覆盖底层处理消息
        /// </summary>
        /// <param name="m">窗体消息</param>
        protected override void WndProc(ref Message m)
        {
            try
            {
                // 0x4a is WM_COPYDATA. The host sends its commands in this message's data.
                if (m.Msg == 0x4a)  //WM_COPYDATA
                {
                    ImportFromDLL.COPYDATASTRUCT cds = new ImportFromDLL.COPYDATASTRUCT();
                    Type t = cds.GetType();
                    // The COPYDATASTRUCT is marshalled from the message's lParam. Its lpData text
                    // is decoded with LrPoint.DeString and then URL-decoded before parsing.
                    cds = (ImportFromDLL.COPYDATASTRUCT)m.GetLParam(t);
                    //客户端通讯消息
                    string receiveText = HttpUtility.UrlDecode(LrPoint.DeString(cds.lpData, "LrPoint", EnumLrPointKey.CurrentSystemKey));
                    if (string.IsNullOrEmpty(receiveText))
                    {
                        return;
                    }

                    //将配置字符串转换为json对象
                    JObject? receiveObj = JObject.Parse(receiveText);
                    // The received object wraps the command in a "Para" entry, which is itself a
                    // JSON string and must be parsed a second time. For example,
                    // {"Para":"{\"cmd\":\"sys_client_logining\",\"msg\":\"{...}\"}"}.
                    if (receiveObj == null || receiveObj.Count == 0)
                    {
                        return;
                    }

                    string paras = ConvertTo.ToObjectString(receiveObj["Para"]!);
                    if (string.IsNullOrEmpty(paras))
                    {
                        return;
                    }

                    JObject? parasObj = JObject.Parse(paras);
                    if (parasObj == null || parasObj.Count == 0)
                    {
                        return;
                    }

                    // A missing "cmd" or "msg" entry throws here, and the outer catch then ends
                    // the handling.
                    string paraCmd = parasObj["cmd"]!.ToString();
                    string paraMsg = parasObj["msg"]!.ToString();
                    string paramText = ConvertTo.ToObjectString(receiveObj["ParamText"]!);

                    JObject paramObj = new JObject();
                    // If "msg" is empty or is not valid JSON, paramObj stays an empty object. Each
                    // case below then finds no data, and its own try block keeps the failure local
                    // to that case.
                    if (!string.IsNullOrEmpty(paraMsg))
                    {
                        try
                        {
                            paramObj = JObject.Parse(ConvertTo.ToObjectString(paraMsg));
                        }
                        catch
                        {
                        }
                    }

                    // These command names match the requests sent from frmMain_Shown, so the
                    // answers to those requests land in PublicData here. Unknown commands are
                    // ignored.
                    switch (paraCmd)
                    {
                        case "sys_client_get_accounts":
                            //同步用户昵称
                            try
                            {
                                PublicData.Friends = ConvertTo.ToObjectString(paramObj["accounts"]!);
                            }
                            catch
                            {
                            }
                            break;

                        case "sys_client_get_operators":
                            //同步操作员昵称
                            try
                            {
                                PublicData.Operators = ConvertTo.ToObjectString(paramObj["accounts"]!);
                            }
                            catch
                            {
                            }
                            break;

                        case "sys_client_logining":
                            //登陆中
                            try
                            {
                                // Single quotes are stripped so the JSON cannot end the
                                // single-quoted JavaScript literal early. For example,
                                // {"n":"it's"} becomes {"n":"its"}.
                                this.ExecuteJavascript("clientLogining('" + ConvertTo.ToObjectString(paramObj).Replace("'", "") + "')");
                            }
                            catch
                            {
                            }
                            break;
                    }
                }
                else if (m.Msg == 0x0003) //WM_MOVE
                {
                    // 0x0003 is WM_MOVE. The embedded browser host is told that its window moved.
                    this.Chromium.BrowserHost.NotifyMoveOrResizeStarted();
                }
                // Default processing runs for every message that reaches this point, including
                // WM_COPYDATA messages that were handled to the end.
                base.WndProc(ref m);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Handles the Shown event of the frmMain control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void frmMain_Shown(object? sender, EventArgs e)
        {
            try
            {
                //判断是否是新版客户端
                if (PublicData.IsNewClient)
                {
                    // Without a target app id, none of the registration or nickname requests are
                    // sent.
                    bool hasSendAppid = !string.IsNullOrEmpty(PublicData.SendAppid);
                    if (!hasSendAppid)
                    {
                        return;
                    }

                    //向新版框架登记窗口句柄
                    JObject handlePara = new JObject();
                    handlePara.Add("loginId", JToken.FromObject(PublicData.LrID));
                    handlePara.Add("loginName", JToken.FromObject(PublicData.LoginName));
                    handlePara.Add("CLIENT_KEY", JToken.FromObject("CLIENT_VALUE"));
                    // The process's main window handle is sent as a 32-bit integer so the host
                    // knows where to send its WM_COPYDATA replies.
                    handlePara.Add("WINDOW_HANDLE", JToken.FromObject(Process.GetCurrentProcess().MainWindowHandle.ToInt32()));
                    AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, "SET_WINDOW_HANDLE", handlePara.ToString(Formatting.None), string.Empty);

                    //新版框架获取新昵称
                    JObject para = new JObject();
                    para.Add("loginId", JToken.FromObject(PublicData.LrID));
                    // The same para object, holding the login id and name, is reused for both the
                    // account request and the operator request.
                    string? selfName = PublicData.LoginName;
                    para.Add("loginName", JToken.FromObject(selfName));
                    AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, "sys_client_get_accounts", para.ToString(Formatting.None), "sys_client_get_accounts");

                    //新版框架获取操作员昵称
                    AppSendParaUtil.SendToLRAppPara(PublicData.SendAppid, "sys_client_get_operators", para.ToString(Formatting.None), "sys_client_get_operators");
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose call, not from a
            // finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the form's size, icon and centred start position, and wires the Shown, FormClosed
        /// and SizeChanged handlers in this file. Layout is suspended while these properties are
        /// set and resumed afterwards without forcing a layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmMain));
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(9F, 18F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1566, 918);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(4);
            this.Name = "frmMain";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "frmMain";
            this.FormClosed += new FormClosedEventHandler(this.frmMain_FormClosed);
            this.Shown += new EventHandler(this.frmMain_Shown);
            this.SizeChanged += new EventHandler(this.frmMain_SizeChanged);
            this.ResumeLayout(false);
        }
    }
}
