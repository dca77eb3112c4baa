using System;
using System.Collections;

namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// The settings its callers read and set that the other pieces lack, typed from their use.
    /// </summary>
    public partial class ModSystemSettingInfo
    {
        public bool AutoAwayEnabled { get; set; }
        public bool AutoClosePop { get; set; }
        public bool AutoDownNewSwtHistory { get; set; }
        public bool AutoFindInfo { get; set; }
        public bool AutoFirstBuy { get; set; }
        public bool AutoOffShelvesChat { get; set; }
        public bool AutoSyncData { get; set; }
        public bool ConvKeyWord { get; set; }
        public bool EnableShowSource { get; set; }
        public bool EnableSwtAutoTuoguanRobot { get; set; }
        public bool EnableSystemPromptSound { get; set; }
        public bool EnableSystemTray { get; set; }
        public bool FormAutoStartSocket { get; set; }
        public bool HideRecalledMessage { get; set; }
        public bool HideXRobotQA { get; set; }
        public bool IgnoreForCodeScan { get; set; }
        public bool IsAllowVisitingChat { get; set; }
        public bool IsCommTCPRecord { get; set; }
        public bool IsFilterNullChat { get; set; }
        public bool IsLeavingPhone { get; set; }
        public bool IsLogDepthData { get; set; }
        public bool IsOpenDebug { get; set; }
        public bool IsOpenSessionLock { get; set; }
        public bool IsOpenWaitReplyLimit { get; set; }
        public bool IsOutPutErrLog { get; set; }
        public bool IsQuick { get; set; }
        public bool IsShowSwitchTaskShortcutKeyList { get; set; }
        public bool IsSyncKeepSite { get; set; }
        public bool IsUseQuick { get; set; }
        public bool NoKeyboardMan { get; set; }
        public bool NoWordExtByPlu { get; set; }
        public bool NoWordModel { get; set; }
        public bool Others_IsQuickReplayShowContentWindow { get; set; }
        public bool Others_IsShowSessionToolTip { get; set; }
        public bool PrintDirect { get; set; }
        public bool ScaleCodeDelay { get; set; }
        public bool SendBarCodeToHost { get; set; }
        public bool SpeedUp { get; set; }
        public bool SwtTuoguanBeforeChat { get; set; }
        public bool SystemParaSetting_CHat_New_FirstAddUpLink { get; set; }
        public bool UseEventHubForHidHook { get; set; }
        public bool AutoReplyEnabled { get; set; }
        public bool SoundEnabled { get; set; }
        public bool AntiCapture { get; set; }
        public int IsShowTradeShortcutKeyList { get; set; }
        public int AutoAwayMinutes { get; set; }
        public int DefaultStateTimeoutSeconds { get; set; }
        public int EnableContactCusService { get; set; }
        public int FormBauRate { get; set; }
        public int FormDataBits { get; set; }
        public int FormNoWordDeleay { get; set; }
        public int FormScanInterval { get; set; }
        public int IsAutoHideChat { get; set; }
        public int IsExecuteRefresh { get; set; }
        public int IsFtpSend { get; set; }
        public int LiuShuiHaoSameToZhangHu { get; set; }
        public int MAC_MODE { get; set; }
        public int RemoveEndedChatMinutes { get; set; }
        public int Robot { get; set; }
        public int RobotEnabled { get; set; }
        public int SendFileXj { get; set; }
        public int SendImgXj { get; set; }
        public int SendMask { get; set; }
        public int SendMsgXj { get; set; }
        public int TerminatedProtectSeconds { get; set; }
        public int XiaZaimuLucId { get; set; }
        public int AutoOffShelvesMinutes { get; set; }
        public int DownLrDataTime { get; set; }
        public int SettingDbEffTime { get; set; }
        public int SettingDbEffMode { get; set; }
        public int SettingDbEffType { get; set; }
        public string ApiDesktop { get; set; }
        public string ChatFilterRuleJson { get; set; }
        public string CustomFormValue { get; set; }
        public string DouYinKFMsgFilter { get; set; }
        public string ExitAlert { get; set; }
        public string Fk_BangZhu_Base64 { get; set; }
        public string Fk_FanKui_Base64 { get; set; }
        public string Fk_GongGao_Base64 { get; set; }
        public string Fk_JiaoCheng_Base64 { get; set; }
        public string Fk_TiShi_Base64 { get; set; }
        public string FormCodeType { get; set; }
        public string FormMarket_BuyToClassCode { get; set; }
        public string FormPageAddress { get; set; }
        public string FormPageCcontent { get; set; }
        public string FormParity { get; set; }
        public string FormPrinterName { get; set; }
        public string FormScaleType { get; set; }
        public string FormSerialPort { get; set; }
        public string FormStopBits { get; set; }
        public string Function { get; set; }
        public string GroupSetting { get; set; }
        public string GuestsWaitTimeoutAutoReply { get; set; }
        public string HistoryCookieTimes { get; set; }
        public string HistoryDownPath { get; set; }
        public string HistoryFilePattern { get; set; }
        public string HotKeyFunc { get; set; }
        public string JuLiangMsgFilter { get; set; }
        public string KuaiShouMsgFilter { get; set; }
        public string Name { get; set; }
        public string NewMessageSoundFileName { get; set; }
        public int OperationType { get; set; }
        public string OtherUnDisplayFunList { get; set; }
        public string PaymentClass { get; set; }
        public string QualityCategory { get; set; }
        public int RemoteDesktopInClient { get; set; }
        public string SelectedList { get; set; }
        public string SessionLockStates { get; set; }
        public string SettingDbEffEditPath { get; set; }
        public string SettingDbEffPath { get; set; }
        public string SiteId { get; set; }
        public string SiteSettings { get; set; }
        public string Theme { get; set; }
        public string ThemeColor { get; set; }
        public string TradeDesktop { get; set; }
        public string WaitReplyLimitStates { get; set; }
        public string WeChatMsgFilter { get; set; }
        public string Workshop { get; set; }
        public int SettingDbEffFormula { get; set; }
        public double SettingDbEffAcc { get; set; }
        public int SettingDbEffSpeed { get; set; }
        public double SettingDbEffVelocity { get; set; }
        public decimal ScaleMinWeight { get; set; }
        public decimal ScaleMaxWeight { get; set; }
        public Hashtable SystemParamNameHashtable { get; set; } = new Hashtable();

        /// <summary>
        /// The settings as JSON, for the page's GetSystemSettingCallBack.
        /// </summary>
        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Takes the settings the page sends back (JSON) into this object.
        /// </summary>
        public void Update(string data)
        {
            Newtonsoft.Json.JsonConvert.PopulateObject(data, this);
        }

        /// <summary>
        /// Minutes a chat may wait for a first reply, per state code of WaitReplyLimitStates: "code:minutes,..."
        /// (for example "1:5,6:10").
        /// </summary>
        public string WaitReplyLimitMinutes { get; set; }

        /// <summary>
        /// The wait-for-reply limit in minutes of one state code (ModChatItem.IsShowChat); 0 when none is set.
        /// </summary>
        public int GetWaitReplyLimitMinutes(int stateCode)
        {
            if (string.IsNullOrEmpty(WaitReplyLimitMinutes))
            {
                return 0;
            }
            foreach (string pair in WaitReplyLimitMinutes.Split(','))
            {
                string[] kv = pair.Split(':');
                int code, minutes;
                if (kv.Length == 2 && int.TryParse(kv[0].Trim(), out code) && code == stateCode && int.TryParse(kv[1].Trim(), out minutes))
                {
                    return minutes;
                }
            }
            return 0;
        }

        /// <summary>Forbid replying from another server than the one that received the chat (禁止远程会话).</summary>
        public bool IsForbidRemoteTalking { get; set; }

        /// <summary>Forbid taking more chats than the seat's limit (超出已接待数量不允许预警).</summary>
        public bool IsForbidCapWarning { get; set; }

        /// <summary>The most mobile visitors one seat may serve at once; 0 means no limit (最大已接待手机客户数量).</summary>
        public int MaxMobileChatCount { get; set; }

        /// <summary>The screen-shot hot key (the "ScreenshotHotkey" entry of GlobalParaSetting_HotKeys) as frmMain.2 registers it.</summary>
        public ModHotKeyConfig ScreenShotConfig
        {
            get { return ModHotKeyConfig.FromHotKeys(GlobalParaSetting_HotKeys, "ScreenshotHotkey"); }
        }

        /// <summary>The force-chat hot key (a "ForceChatHotkey" entry of GlobalParaSetting_HotKeys); Add and Key are 0 when there is none.</summary>
        public ModHotKeyConfig ForceChatConfig
        {
            get { return ModHotKeyConfig.FromHotKeys(GlobalParaSetting_HotKeys, "ForceChatHotkey"); }
        }
    }

    /// <summary>One hot key as HotKey.RegisterHotKey takes it: Add = the HotKey.Modifiers bits (1 Alt, 2 Ctrl), Key = the key code.</summary>
    public class ModHotKeyConfig
    {
        public int Add { get; set; }
        public int Key { get; set; }

        /// <summary>The entry named key of the hot-key setting (JSON array of {Key, Alt, Ctrl, Mkey, Mvalue}); zeros when it is missing.</summary>
        public static ModHotKeyConfig FromHotKeys(string hotKeysJson, string key)
        {
            ModHotKeyConfig config = new ModHotKeyConfig();
            try
            {
                foreach (Newtonsoft.Json.Linq.JToken item in Newtonsoft.Json.Linq.JArray.Parse(string.IsNullOrEmpty(hotKeysJson) ? "[]" : hotKeysJson))
                {
                    if ((string)item["Key"] != key)
                    {
                        continue;
                    }
                    config.Add = ((bool?)item["Alt"] == true ? 1 : 0) | ((bool?)item["Ctrl"] == true ? 2 : 0);
                    config.Key = (int?)item["Mvalue"] ?? 0;
                    break;
                }
            }
            catch (Newtonsoft.Json.JsonException)
            {
                // A malformed setting registers no hot key.
            }
            return config;
        }
    }
}
