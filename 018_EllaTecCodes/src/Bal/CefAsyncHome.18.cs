/*
 * Handles two calls that page script makes through Chromium V8 handlers on the home object.
 * SetConfig takes JSON text as its first argument and an optional marker as its second. It copies
 * fields of that JSON into the shared AsApplication.SystemSettingInfo, then saves, reloads and
 * checks the configuration, showing tips when the check fails or the marker is "reset".
 * InvokeAction passes its first string argument to HomeAction.Invoke and reports a boolean back to
 * script. Both methods catch exceptions and write them to the error log.
 */
using System;
using System.Collections.Generic;
using System.Text;
using EllaTec.Codes.Pool;
using Newtonsoft.Json.Linq;
using EllaTec.Codes.Common;
using Net.HtmlUI;
using EllaTec.Codes.Model.Enum;
using Chromium.Remote;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncHome : JSObject
    {
        /// <summary>
        /// Takes the JSON config text as its first argument and an optional second string that is
        /// compared with "reset". Nothing is returned to script, and a missing or null first
        /// argument makes the call return without changing anything.
        /// </summary>
        public void SetConfig(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            string config = "";
            string related = "";
            bool HasConfig = false;
            bool HasRelated = false;
            StringBuilder sbIdentifier = null;
            bool noClass = false;
            string tipMessage = ""; string relatedMessage = "";
            if (e.Arguments.Length == 0)
            {
                return;
            }
            if (e.Arguments[0].StringValue == null)
            {
                return;
            }
            config = e.Arguments[0].StringValue;
            related = string.Empty;
            // Any second argument counts as present and its StringValue is used as is; only the
            // exact text "reset" later has an effect.
            HasRelated = e.Arguments.Length > 1;
            if (HasRelated)
            {
                related = e.Arguments[1].StringValue;
            }
            HasConfig = config != null;
            if (!HasConfig)
            {
                return;
            }
            try
            {
                // Parsing and every lookup below run inside the try. Fields are written one by
                // one, so if a cast of a missing key such as setting.minWeight throws, the
                // settings above it are already changed, the ones after it keep their old values,
                // and SaveConfig is never reached.
                JObject configJson = BelnoRix.ToJObject(config, true);
                AsApplication.SystemSettingInfo.FormPageAddress = configJson["uiInterface"].Val();
                AsApplication.SystemSettingInfo.FormPageCcontent = configJson["thirdUrl"].Val();
                AsApplication.SystemSettingInfo.FormBauRate = (int)configJson["setting"]["baudrate"];
                AsApplication.SystemSettingInfo.FormNoWordDeleay = (int)configJson["setting"]["delay"];
                AsApplication.SystemSettingInfo.FormSerialPort = configJson["setting"]["serialportname"].Val();
                AsApplication.SystemSettingInfo.FormDataBits = (int)configJson["setting"]["dataBits"];
                AsApplication.SystemSettingInfo.FormCodeType = configJson["setting"]["codeEncodingFormat"].Val();
                AsApplication.SystemSettingInfo.PaymentClass = configJson["setting"]["paymentClass"].Val();
                // A null or empty payment class is replaced with "Default", so the stored value is
                // not empty once this point is passed.
                noClass = string.IsNullOrEmpty(AsApplication.SystemSettingInfo.PaymentClass);
                if (noClass)
                {
                    AsApplication.SystemSettingInfo.PaymentClass = "Default";
                }
                // The map is replaced with a new empty one on every call, dropping any entries
                // added earlier.
                AsApplication.SystemSettingInfo.IgnoreNoWordDelayTimeMap = new Dictionary<int, int>();
                AsApplication.SystemSettingInfo.FormMarket_BuyToClassCode = configJson["setting"]["customCode"].Val();
                AsApplication.SystemSettingInfo.FormParity = configJson["setting"]["parity"].Val();
                AsApplication.SystemSettingInfo.FormStopBits = configJson["setting"]["stopBits"].Val();
                AsApplication.SystemSettingInfo.FormPrinterName = configJson["setting"]["printerName"].Val();
                AsApplication.SystemSettingInfo.FormScaleType = configJson["setting"]["scaleType"].Val();
                AsApplication.SystemSettingInfo.FormScanInterval = (int)configJson["setting"]["scanInterval"];
                AsApplication.SystemSettingInfo.ScaleMinWeight = (decimal)configJson["setting"]["minWeight"];
                AsApplication.SystemSettingInfo.ScaleMaxWeight = (decimal)configJson["setting"]["maxWeight"];
                AsApplication.SystemSettingInfo.IsOutPutErrLog = (bool)configJson["setting"]["enableErrlog"];
                AsApplication.SystemSettingInfo.NoWordModel = (bool)configJson["setting"]["noWordModel"];
                AsApplication.SystemSettingInfo.FormAutoStartSocket = (bool)configJson["setting"]["autoSocket"];
                AsApplication.SystemSettingInfo.IgnoreForCodeScan = (bool)configJson["setting"]["ignoreCodeScan"];
                AsApplication.SystemSettingInfo.NoWordExtByPlu = (bool)configJson["setting"]["noWordExtByPlu"];
                AsApplication.SystemSettingInfo.AutoFindInfo = (bool)configJson["setting"]["autoFindInfo"];
                AsApplication.SystemSettingInfo.AutoFirstBuy = (bool)configJson["setting"]["autoFirstAdd"];
                // These seven flags are set to false whatever the JSON contains.
                AsApplication.SystemSettingInfo.NoKeyboardMan = false;
                AsApplication.SystemSettingInfo.AutoClosePop = false;
                AsApplication.SystemSettingInfo.UseEventHubForHidHook = false;
                AsApplication.SystemSettingInfo.SendBarCodeToHost = false;
                AsApplication.SystemSettingInfo.SpeedUp = false;
                AsApplication.SystemSettingInfo.ScaleCodeDelay = false;
                AsApplication.SystemSettingInfo.PrintDirect = false;
                AsApplication.SystemSettingInfo.CustomFormValue = configJson["formValue"].Val();
                AsApplication.SystemSettingInfo.HotKeyFunc = configJson["hotKeyFunc"].Val();
                // The settings are saved, read back, and only then checked, so CheckConfig sees
                // the values as reloaded.
                EllaTecConfig.SaveConfig(EnumAppConfigNodeType.Others);
                EllaTecConfig.Reload();
                sbIdentifier = EllaTecConfig.CheckConfig();
                // A non-empty result means the check found problems; the text is logged and shown,
                // but the saved settings are not rolled back.
                if (sbIdentifier != null && sbIdentifier.Length > 0)
                {
                    tipMessage = "配置检查未通过：" + sbIdentifier.ToString();
                    OperateLog.AddLog(AsApplication.UserInfo.UserId, AsApplication.UserInfo.UserName, EnumMainHandle.EllaTec, PribeVan.SetSessionFilter, tipMessage, sbIdentifier.ToString());
                    TipsHelper.ShowTips(tipMessage);
                }
                // Only the exact text "reset" triggers the update notice, because the comparison
                // is ordinal and case-sensitive.
                if (!string.IsNullOrWhiteSpace(related) && related == "reset")
                {
                    relatedMessage = "配置已更新";
                    OperateLog.AddLog(AsApplication.UserInfo.UserId, AsApplication.UserInfo.UserName, EnumMainHandle.EllaTec, PribeVan.SetSessionFilter, relatedMessage, relatedMessage);
                    TipsHelper.ShowTips(relatedMessage);
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged and the page receives no result or error signal, so
                // partial updates described above stay in place.
                ErrorLog.AddErrorLog(ex, "设置参数");
            }
        }

        /// <summary>
        /// Returns true to script when HomeAction.Invoke completes and false when it throws. A null
        /// or empty argument list, or an empty first string, makes it return without setting any
        /// value.
        /// </summary>
        public void InvokeAction(object sender, Chromium.Remote.Event.CfrV8HandlerExecuteEventArgs e)
        {
            if (e.Arguments == null || e.Arguments.Length == 0 || string.IsNullOrEmpty(e.Arguments[0].StringValue))
            {
                return;
            }
            try
            {
                string value = e.Arguments[0].StringValue;
                HomeAction.Invoke(value);
                e.SetReturnValue(CfrV8Value.CreateBool(true));
            }
            catch (Exception ex)
            {
                // The failing action text is added to the log entry so the failed request can be
                // identified.
                ErrorLog.AddErrorLog(ex, "执行失败：" + e.Arguments[0].StringValue);
                e.SetReturnValue(CfrV8Value.CreateBool(false));
            }
        }
    }

}
