// Helpers and constants that the code calls and that are not in the repo, written from their callers:
// only the members they use. Values that the code compares with its own strings (task names of
// SystemBackgroundThread, table and column names of its SQL) are taken from that code.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.InteropServices;
using IxreDor.Model.Jsons;
using IxreDor.Model.Jsons.AsycArchiveData;
using IxreDor.Model.Jsons.SetBindInfo;
using IxreDor.Model.Jsons.SetCompanyInfo;
using IxreDor.Model.Jsons.SetParameter;
using IxreDor.Model.Jsons.UpdateCustomerArchive;
using IxreDor.Model.Jsons.UploadImage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxreDor.Common
{
    /// <summary>A job for SystemBackgroundThread: the case name and the page's arguments.</summary>
    public class ModThreadBack
    {
        public string ID { get; set; }
        public string TaskName { get; set; }
        public string Para { get; set; }
        public string Para1 { get; set; }
    }

    /// <summary>The request body of Set_GetAuthMaxTime (frmMain): site and method.</summary>
    public class t<T1, T2>
    {
        public T1 siteid { get; set; }
        public T2 method { get; set; }
        public t(T1 siteid, T2 method) { this.siteid = siteid; this.method = method; }
    }

    /// <summary>Page functions, task names (the dispatcher's cases), tables and frames of ClientVisitBLL.</summary>
    public static class Constant
    {
        public const string OPENCUSTOMSMASSINFO = "CheckInitCustomsMssList";
        public const string ADDCUSTOMSMASSINFO = "CustomsMassSms";
        public const string OPENCLIENTMESSAGE = "CheckInitChatLogMssList";
        public const string OPENCLIENTMESSAGEBYID = "CheckInitChatLogMssListGao";
        public const string OPENCLIENTMESSAGEINFOONE = "CheckInitChatLogGaoMssList";
        public const string GETCLIENTMESSAGESTATISTIC = "GetCommentMainSubUserName";
        public const string ADDBLACKINFO = "AddCommentDataRed";
        public const string OPENINITBLACKINFO = "LoadPageBlack";
        public const string DELBLACKINFO = "DelectBlankPage";
        public const string OPENCUSTOMSMASSSUBDETIAL = "opencustomsmasssubdetial";
        public const string OPENCUSTOMSMASSSENDCOUNT = "opencustomsmasssendcount";
        public const string UPDATECLIENTSTATE = "updateclientstate";
        public const string GETGOUNUMNEW = "getgounumnew";
        public const string GETCUSTOMSMASSTIME = "getcustomsmasstime";
        public const string CUSTOMSMASS = "customsmass";
        public const string CUSTOMSMASSSENDDETIAL = "customsmasssenddetial";
        public const string CLIENTSTABLENAME = "clients";
        public const string LEAVING = "s_leaving";
        public const string ADVICE = "advice";
        public const string MAINFRAME = "mainframe";
    }

    /// <summary>Page functions and callbacks of SetBindInfoBLL and SetDoctorInstruction, and server setting keys.</summary>
    public static class Constants
    {
        public const string initBindInfoFrmName = "initBindInfoFrm";
        public const string setBindInfoName = "setBindInfo";
        public const string deleteBindInfoName = "deleteBindInfo";
        public const string getGuidName = "getGuid";
        public const string addDoctorInfoName = "addDoctorInfo";
        public const string deleteDoctorInfoName = "deleteDoctorInfo";
        public const string updateDoctorInfoName = "updateDoctorInfo";
        public const string initDoctorInstructionFrmName = "initDoctorInstructionFrm";
        public const string goToBindInfoFrmName = "goToBindInfoFrm(";
        public const string callbackBindInfoResultName = "callbackBindInfoResult(";
        public const string callBackBindInfoDataName = "callBackBindInfoData(";
        public const string callBackGuidResultName = "callBackGuidResult(";
        public const string initFrmShowFailedMsgName = "initFrmShowFailedMsg();";
        public const string specialOperationAfterDeleteBindName = "specialOperationAfterDeleteBind();";
        public const string half_EndJsRuleName = ");";
        public const string callBackBindInfoSuccessStr = "success";
        public const string callBackBindInfoFailedStr = "failed";
        public const string callBackDeleteSuccessStr = "success";
        public const string callBackDeleteFailedStr = "failed";
        public const string MtFastClietKey_DoctorInstruction = "DoctorInstruction";
        public const string MtFastClietKey_PromotionIamgUrlAndLinkUrl = "PromotionIamgUrlAndLinkUrl";
    }

    /// <summary>Task names of SetDoctorInstruction: the dispatcher's cases.</summary>
    public static class ModThreadTaskName
    {
        public const string SetDoctorInstruction = "InitDoctorInstruction";
        public const string SetDoctor = "InsertDoctorMessage";
        public const string UpdeteDoctor = "UpDateDoctorMessage";
        public const string DeleteDoctor = "DeleteDoctorMessage";
    }

    /// <summary>Column names of the mass-push tables (ClientVisitBLL).</summary>
    public static class AccessConst
    {
        public const string ID = "id";
        public const string CID = "cid";
        public const string NAME = "name";
        public const string CONTENT = "content";
        public const string CRTIME = "crtime";
        public const string STATE = "state";
        public const string TICKS = "ticks";
        public const string MASSID = "massid";
        public const string ISOPEN = "isopen";
        public const string OPENTIME = "opentime";
        public const string HUIFANGTIME = "huifangtime";
        public const string SENDTIME = "sendtime";
        public const string SENDTOTAL = "sendtotal";
        public const string SENDREMARK = "sendremark";
        public const string LRCIDS = "lrcids";
        public const string WHEREPARA = "wherepara";
    }

    /// <summary>Keys of the server's answers.</summary>
    public static class JsonFieldName
    {
        public const string Result = "result";
        public const string Data = "data";
    }

    /// <summary>Table names that UpdateLocalTempDBStructure checks (the names its own SQL uses).</summary>
    public static class PublicRes
    {
        public const string tbUserInfo = "tbUserInfo";
        public const string tbBackUserInfo = "tbBackUserInfo";
        public const string tbIPAddress = "IP_List";
        public const string tbBackIPAddress = "tbBackIPAddress";
        public const string tbLimitNum = "tbLimitNum";
        public const string tbCount = "tbCount";
        public const string FastAppData = @"\TordeLio\";
    }

    public static class PublicVariable
    {
        public const string tbMessage = "tbMessage";
        public const string tbAnnounce = "tbAnnounce";
    }

    /// <summary>Message name sent to the host when the comment statistics are opened.</summary>
    public static class ToolConst
    {
        public const string GETCLIENTMESSAGESTATISTIC = "GetClientMessageStatistic";
    }

    /// <summary>Keys of the window messages exchanged with the host (the one AppSendParaUtil uses).</summary>
    public static class xzy_Program
    {
        public const string curhost2 = "TORDELIO";
    }

    public static class ConstConfigValue
    {
        public const string QuickAppInfno = "TORDELIO";
    }

    /// <summary>Server paths and hosts: each host is an appSettings key of IxreDor.exe.config, the code's value the default.</summary>
    public static class WebURLHelper
    {
        public const string S_GetReplyInfo = "GetSiteReplyInfo";
    }

    /// <summary>A host that the code names inline: the appSettings key when set, else the code's own value.</summary>
    public static class HostSetting
    {
        public static string Of(string key, string codeValue) => ConfigurationManager.AppSettings[key] ?? codeValue;
    }

    public static class AppInitPara
    {
        public static string LrHomeUrlQuickApp = ConfigurationManager.AppSettings["LrHomeUrlQuickApp"] ?? "https://www.example";
    }

    public static class LrConfig
    {
        public static string LrAuthBaseServerUrl = ConfigurationManager.AppSettings["LrAuthBaseServerUrl"] ?? "https://auth.example/";
    }

    /// <summary>Settings paths of the swt server (SettingManage), formatted with the site number.</summary>
    public static class SystemPara
    {
        public const string Save_URL = "/{0}/savesettings";
        public const string Load_URL = "/{0}/loadsettings";
    }

    /// <summary>Whether the daily debug log is written: only with appSettings DebugLog=1.</summary>
    public static class TimestampHelper
    {
        public static bool IsLoggerActivity() => ConfigurationManager.AppSettings["DebugLog"] == "1";
    }

    public static class OpenBrowser
    {
        public static void BrowserOpen(string url)
        {
            try { Process.Start(url); }
            catch (Exception ex) { ErrorLog.AddDebug("BrowserOpen", ex); }
        }
    }

    /// <summary>The search engine named by a referer address.</summary>
    public static class SystemSearchKey
    {
        public static string GetSearchEngine(string referer)
        {
            var r = (referer ?? "").ToLowerInvariant();
            if (r.Contains("baidu.")) return "baidu";
            if (r.Contains("sogou.")) return "sogou";
            if (r.Contains("so.com") || r.Contains("360.")) return "360";
            if (r.Contains("sm.cn")) return "shenma";
            if (r.Contains("bing.")) return "bing";
            if (r.Contains("google.")) return "google";
            return "";
        }
    }

    public static class ImportFromDLL
    {
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        public static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
    }

    /// <summary>The visitor-profile store that GetChatBLL.GetArchiveData reads.</summary>
    public static class Chat_Database
    {
        public const string CustomerInfoFileName = "Chat_CustomerInfo.db";
        public static class SQLText
        {
            public const string QueryCustomerArchiveInfo = "SELECT * FROM Chat_CustomerInfo WHERE Cid = {0}";
        }
    }

    /// <summary>Posts a changed visitor profile to the server (GetChatBLL.UpdateCustomerArchive).</summary>
    public static class TordeLioRequestHttp
    {
        public static System.Threading.Tasks.Task<string> UpdateCustomerArchive(UpdateCustomerArchiveResponseModel model)
        {
            return System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    // The same update as ServiceHelper.UpdateArchive, for the site signed in.
                    JObject body = JObject.FromObject(model);
                    body["siteid"] = PublicData.Instance.InitData.WebSiteID;
                    return HttpUtil.SendHttpPost(PublicData.Instance.InitData.QuickApp_Server_URL + "Interface/UpdateArchive", body.ToString(Formatting.None));
                }
                catch (Exception ex) { ErrorLog.AddDebug("UpdateCustomerArchive", ex); return ""; }
            });
        }
    }

    /// <summary>
    /// Calls of the quick-app server: each posts its model as JSON to QuickApp_Server_URL + path and reads the
    /// answer; any failure gives null ("" for the calls that answer text), as the callers check.
    /// </summary>
    public static class ServiceHelper
    {
        static string Url(string path) => PublicData.Instance.InitData.QuickApp_Server_URL + path;

        static SetParaResultModel Post(string path, object body)
        {
            try
            {
                string json = body as string ?? JsonConvert.SerializeObject(body);
                return JsonConvert.DeserializeObject<SetParaResultModel>(HttpUtil.SendHttpPost(Url(path), json));
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("ServiceHelper " + path, ex);
                return null;
            }
        }

        public static string GetParameter(string siteid, string[] keys)
        {
            try { return HttpUtil.SendHttpPost(Url("MnSettings/GetParameter"), JsonConvert.SerializeObject(new { siteid, keys })); }
            catch (Exception ex) { ErrorLog.AddDebug("GetParameter", ex); return ""; }
        }

        public static SetParaResultModel SetParameter(SetParameterRquestModel model) => Post("MnSettings/SetParameter", model);

        public static UploadImgResult UploadImg(string fileex, string siteid, string imgBase64)
        {
            try
            {
                var body = new UploadImgRequestModel { siteid = siteid, fileex = fileex, imgbase64 = imgBase64 };
                return JsonConvert.DeserializeObject<UploadImgResult>(HttpUtil.SendHttpPost(Url("system/imgup"), JsonConvert.SerializeObject(body)));
            }
            catch (Exception ex)
            {
                ErrorLog.AddDebug("UploadImg", ex);
                return null;
            }
        }

        public static string OpenClient(OpenClientModel model)
        {
            try { return HttpUtil.SendHttpPost(Url("QuickApp/OpenClient"), JsonConvert.SerializeObject(model)); }
            catch (Exception ex) { ErrorLog.AddDebug("OpenClient", ex); return ""; }
        }

        public static SetParaResultModel UpdateArchive(UpdateCustomerArchiveModel model) => Post("Interface/UpdateArchive", model);
        public static SetParaResultModel AddCustomsMassInfo(string json) => Post("CustomsMassForServer/AddCustomsMassInfo", json);
        public static SetParaResultModel AddBlackMenuInfo(string json) => Post("BlackListForClient/AddBlackListInfo", json);
        public static SetParaResultModel SetDeleteBlackInfoServer(SetIBlackInfoModel model) => Post("BlackListForClient/DeleteBlackListInfo", model);
        public static SetParaResultModel SetParameterReply(SetIReplyInfoModel model) => Post("SetSiteReplyInfo", model);
        public static SetParaResultModel UpdateParameterReply(SetIReplyInfoModel model) => Post("UpdateSiteReplyInfo", model);
        public static SetParaResultModel SetDeleteReplyInfoServer(SetIReplyInfoModel model) => Post("DeleteSiteReplyInfo", model);
        public static SetParaResultModel SetParameterGuess(SetIGuessLikeInfoModel model) => Post("SetSiteGuessLikeInfo", model);
        public static SetParaResultModel SetDeleteGuessLikeInfoServer(SetIGuessLikeInfoModel model) => Post("DeleteSiteGuessLikeInfo", model);
        public static SetParaResultModel SetParameterRed(SetIRedPacketInfoModel model) => Post("dalrenexSetRedInfo", model);
        public static SetParaResultModel SetDeleteRedPacketInfoServer(SetIRedPacketInfoModel model) => Post("dalrenexDeleteRedInfo", model);
        public static SetParaResultModel SetParameterIcon(SetIconInfoModel model) => Post("SetSiteTagInfo", model);
        public static SetParaResultModel UpdateParameterIcon(SetIconInfoModel model) => Post("UpdateSiteTagInfo", model);
        public static SetParaResultModel SetParameterDeleIcon(SetIconInfoModel model) => Post("DeleteSiteTagInfo", model);
    }
}
