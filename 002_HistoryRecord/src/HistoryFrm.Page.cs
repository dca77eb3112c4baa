using Chromium.Remote.Event;

namespace HistoryRecord
{
    public partial class HistoryFrm
    {
        /// <summary>
        /// Puts the window's handlers and the page objects on the page (nothing in the code did): each handler under its
        /// own name less the CEF_ prefix and the Handler suffix, the search object as "hostFrm", each other page object
        /// under its class name less BLL/JsObject. Then loads the page.
        /// </summary>
        public void RegisterPage()
        {
            GlobalObject.AddFunction("CEFTempVisitRemoveData").Execute += CEF_CEFTempVisitRemoveDataHandler;
            GlobalObject.AddFunction("CEFInitData").Execute += CEF_CEFInitDataHandler;
            GlobalObject.AddFunction("CEFShowLeaveMsg").Execute += CEF_CEFShowLeaveMsgHandler;
            GlobalObject.AddFunction("CEFCheckExportDataAuth").Execute += CEF_CEFCheckExportDataAuthHandler;
            GlobalObject.AddFunction("CEFCheckViewChartAuth").Execute += CEF_CEFCheckViewChartAuthHandler;
            GlobalObject.AddFunction("CEFCheckIsAdmin").Execute += CEF_CEFCheckIsAdminHandler;
            GlobalObject.AddFunction("CEFSaveReportCategory").Execute += CEF_CEFSaveReportCategoryHandler;
            GlobalObject.AddFunction("CEFHistoryRecordReadMessage").Execute += CEF_CEFHistoryRecordReadMessageHandler;
            GlobalObject.AddFunction("GetLeaveMsg").Execute += CEF_GetLeaveMsg;
            GlobalObject.AddFunction("GetSearchWhereSql").Execute += CEF_GetSearchWhereSqlHandler;
            GlobalObject.AddFunction("GetRefreshRemainingTime").Execute += CEF_GetRefreshRemainingTimeHandler;
            GlobalObject.AddFunction("GetSearchWhereSqlForBaiduQuality").Execute += CEF_GetSearchWhereSqlForBaiduQualityHandler;
            GlobalObject.AddFunction("PlayVoice").Execute += CEF_PlayVoiceHandler;
            GlobalObject.AddFunction("SpeechToText").Execute += CEF_SpeechToTextHandler;
            GlobalObject.AddFunction("GetMainGridData").Execute += CEF_GetMainGridDataHandler;
            GlobalObject.AddFunction("GetHiddenTel").Execute += CEF_GetHiddenTelHandler;
            GlobalObject.AddFunction("CheckCanExport").Execute += CEF_CheckCanExportHandler;
            GlobalObject.AddFunction("CEFLRHistoryRecordExportData").Execute += CEF_CEFLRHistoryRecordExportDataHandler;
            GlobalObject.AddFunction("CEFSaveDynamicRowWidth").Execute += CEF_CEFSaveDynamicRowWidthHandler;
            GlobalObject.AddFunction("CEFQueryClientType").Execute += CEF_CEFQueryClientTypeHandler;
            GlobalObject.AddFunction("Pads").Execute += CEF_PadsHandler;
            GlobalObject.AddFunction("GetOpenBrowser").Execute += CEF_GetOpenBrowserHandler;
            GlobalObject.AddFunction("GetSpBiData").Execute += CEF_GetSpBiDataHandler;
            GlobalObject.AddFunction("ClipboardCopy").Execute += CEF_ClipboardCopyHandler;
            GlobalObject.AddFunction("CheckDebugButton").Execute += CEF_CheckDebugButtonHandler;
            new FrmMain.CacheJSObject(this, HttpBll);   // puts "Cache.GetAll" and "Cache.UpdateVisitChat" on the page itself
            GlobalObject.Add("hostFrm", new Bll.JSObject(this, HttpBll));
            GlobalObject.Add("SetCommonReport", new BusinessLogic.HistoryRecord.SetCommonReportBLL(this, HttpBll));
            GlobalObject.Add("SetCustomerReport", new BusinessLogic.HistoryRecord.SetCustomerReportBLL(this, HttpBll));
            GlobalObject.Add("SetChatCategory", new BusinessLogic.HistoryRecord.SetChatCategoryBLL(this, HttpBll));
            GlobalObject.Add("HistoryDetailInfo", new BusinessLogic.HistoryRecord.HistoryDetailInfoBLL(this, HttpBll));
            GlobalObject.Add("LeaveMsgManagement", new Forms.LeaveMsgManagement(this, HttpBll));
            GlobalObject.Add("ExportFrm", new BusinessLogic.ExportFrmBLL(this, HttpBll));
            GlobalObject.Add("SetChatScore", new BusinessLogic.HistoryRecord.SetChatScoreBLL(this, HttpBll));
            GlobalObject.Add("SetCutomerInfo", new BusinessLogic.HistoryRecord.SetCutomerInfoBLL(this, HttpBll));
            GlobalObject.Add("SetBlock", new BusinessLogic.HistoryRecord.SetBlockBLL(this, HttpBll));
            GlobalObject.Add("DeleteHistory", new JsBridge.DeleteHistoryJsObject(this, HttpBll));
            GlobalObject.Add("BaiduNM", new BLL.BaiduNM.BaiduNMBLL(this, HttpBll));
            GlobalObject.Add("TecentTG", new BLL.Tecent.TecentTGBLL(this, HttpBll));
            GlobalObject.Add("HistoryApi", new QmtInterop.HistoryApiJSObject(this, HttpBll));
            GlobalObject.Add("SwtUpload", new DingZhi.DRAVONIA.SwtUploadJSObject(this, HttpBll));
            GlobalObject.Add("BilibiliTG", new BLL.Bilibili.BilibiliTGBLL(this, HttpBll));
            Net.HtmlUI.HtmlUILauncher.RegisterEmbeddedScheme(typeof(HistoryFrm).Assembly, "local", "historyrecord");
            LoadUrl("local://historyrecord/" + Common.PublicData.Instance.HtmlPage);
        }
    }
}
