// The code reads these named strings (search SQL fragments, JSON keys, paths, page scripts) from holder classes
// that are not in the repo: a table of the code's strings moved out of sight. As with the hidden strings, no value
// is guessed: each member answers a placeholder made from its name, "#Holder.Member" (see README, hidden strings).
namespace HistoryRecord
{
    public static class HistoryColumn
    {
        public static readonly string employmentSourceName = "#HistoryColumn.employmentSourceName";
        public static readonly string proFile = "#HistoryColumn.proFile";
        public static readonly string question = "#HistoryColumn.question";
        public static readonly string welfareSituation = "#HistoryColumn.welfareSituation";
    }

    public static class App
    {
        public static readonly string delimiter = "#App.delimiter";
    }

    public static class Constant
    {
        public static class RadioBtnValue
        {
            public static readonly string Malicious = "#Constant.RadioBtnValue.Malicious";
        }

        public static class SystemMsg
        {
            public static readonly string All = "#Constant.SystemMsg.All";
        }

        public static class Time
        {
            public static readonly string Chinese = "#Constant.Time.Chinese";
            public static readonly string English = "#Constant.Time.English";
        }

        public static readonly string FormatDay = "#Constant.FormatDay";
        public static readonly string GetVtablename = "#Constant.GetVtablename";
        public static readonly string HD_KEPROJECT_ITEMS_URL = "#Constant.HD_KEPROJECT_ITEMS_URL";
        public static readonly string HD_PRODOCT_SEARCH_URL = "#Constant.HD_PRODOCT_SEARCH_URL";
        public static readonly string HD_VERIFY_URL = "#Constant.HD_VERIFY_URL";
    }

    public static class Constants
    {
        public static readonly string Empty_Word = "#Constants.Empty_Word";
        public const string NewCallback = "#Constants.NewCallback";
        public const string OldCallback = "#Constants.OldCallback";
        public const string OnlineLeaveMsg = "#Constants.OnlineLeaveMsg";
        public static readonly string color_area = "#Constants.color_area";
        public static readonly string color_assign = "#Constants.color_assign";
        public static readonly string color_assignContent = "#Constants.color_assignContent";
        public static readonly string color_browser = "#Constants.color_browser";
        public static readonly string color_device = "#Constants.color_device";
        public static readonly string color_firstHref = "#Constants.color_firstHref";
        public static readonly string color_firstSource = "#Constants.color_firstSource";
        public static readonly string color_href = "#Constants.color_href";
        public static readonly string color_kInfo = "#Constants.color_kInfo";
        public static readonly string color_keyword = "#Constants.color_keyword";
        public static readonly string color_lastSource = "#Constants.color_lastSource";
        public static readonly string color_media = "#Constants.color_media";
        public static readonly string color_medium = "#Constants.color_medium";
        public static readonly string color_os = "#Constants.color_os";
        public static readonly string color_realFullHref = "#Constants.color_realFullHref";
        public static readonly string color_referHost = "#Constants.color_referHost";
        public static readonly string color_reportKeyword = "#Constants.color_reportKeyword";
        public static readonly string color_sessionId = "#Constants.color_sessionId";
        public static readonly string color_source = "#Constants.color_source";
        public static readonly string color_sourceType = "#Constants.color_sourceType";
        public static readonly string color_type22 = "#Constants.color_type22";
        public static readonly string color_type23 = "#Constants.color_type23";
        public static readonly string color_type24 = "#Constants.color_type24";
        public static readonly string color_type25 = "#Constants.color_type25";
        public static readonly string color_type26 = "#Constants.color_type26";
        public static readonly string color_type27 = "#Constants.color_type27";
        public static readonly string color_type28 = "#Constants.color_type28";
        public static readonly string color_type29 = "#Constants.color_type29";
        public static readonly string color_type30 = "#Constants.color_type30";
        public static readonly string color_type31 = "#Constants.color_type31";
        public static readonly string color_type32 = "#Constants.color_type32";
        public static readonly string color_type33 = "#Constants.color_type33";
        public static readonly string color_type34 = "#Constants.color_type34";
        public static readonly string color_type35 = "#Constants.color_type35";
        public static readonly string color_type36 = "#Constants.color_type36";
        public static readonly string color_utm_content = "#Constants.color_utm_content";
        public static readonly string color_utm_term = "#Constants.color_utm_term";
    }

    /// <summary>The DRAVONIA upload's strings (SwtDataUploadJob: the leave-message form's field names, the attachment marker, log texts).</summary>
    public static class CommonStr
    {
        public static readonly string attachment_parse_conditions = "#CommonStr.attachment_parse_conditions";
        public static readonly string save_msg_excption = "#CommonStr.save_msg_excption";
        public static readonly string guest_name_other = "#CommonStr.guest_name_other";
        public static readonly string telephone_other = "#CommonStr.telephone_other";
        public static readonly string cellphone_other = "#CommonStr.cellphone_other";
        public static readonly string email_other = "#CommonStr.email_other";
        public static readonly string leave_message = "#CommonStr.leave_message";
        public static readonly string save_leavemsg_exception = "#CommonStr.save_leavemsg_exception";
    }

    public static class DBStr
    {
        public static readonly string DBFileName_LeaveMessage = "#DBStr.DBFileName_LeaveMessage";
        public static readonly string DBPwd_LeaveMessage = "#DBStr.DBPwd_LeaveMessage";
        public static readonly string SQL_SelectOne = "#DBStr.SQL_SelectOne";
    }

    public static class HistoryRecordConstString
    {
        public static readonly string KEY_CUSTOMERADDRESS = "#HistoryRecordConstString.KEY_CUSTOMERADDRESS";
        public static readonly string KEY_CUSTOMERAGE = "#HistoryRecordConstString.KEY_CUSTOMERAGE";
        public static readonly string KEY_CUSTOMERCOLORTYPE = "#HistoryRecordConstString.KEY_CUSTOMERCOLORTYPE";
        public static readonly string KEY_CUSTOMEREMAIL = "#HistoryRecordConstString.KEY_CUSTOMEREMAIL";
        public static readonly string KEY_CUSTOMERGUISHUOPERATOR = "#HistoryRecordConstString.KEY_CUSTOMERGUISHUOPERATOR";
        public static readonly string KEY_CUSTOMERMOBILE = "#HistoryRecordConstString.KEY_CUSTOMERMOBILE";
        public static readonly string KEY_CUSTOMERNAME = "#HistoryRecordConstString.KEY_CUSTOMERNAME";
        public static readonly string KEY_CUSTOMEROPERATORID = "#HistoryRecordConstString.KEY_CUSTOMEROPERATORID";
        public static readonly string KEY_CUSTOMERPARAM2 = "#HistoryRecordConstString.KEY_CUSTOMERPARAM2";
        public static readonly string KEY_CUSTOMERQQ = "#HistoryRecordConstString.KEY_CUSTOMERQQ";
        public static readonly string KEY_CUSTOMERREMARK = "#HistoryRecordConstString.KEY_CUSTOMERREMARK";
        public static readonly string KEY_CUSTOMERSEX = "#HistoryRecordConstString.KEY_CUSTOMERSEX";
        public static readonly string KEY_CUSTOMERSOURCE = "#HistoryRecordConstString.KEY_CUSTOMERSOURCE";
        public static readonly string KEY_CUSTOMERTAG = "#HistoryRecordConstString.KEY_CUSTOMERTAG";
        public static readonly string KEY_CUSTOMERVISITORID = "#HistoryRecordConstString.KEY_CUSTOMERVISITORID";
        public static readonly string KEY_CUSTOMERWXCODE = "#HistoryRecordConstString.KEY_CUSTOMERWXCODE";
        public static readonly string KEY_HISTORY_MSG = "#HistoryRecordConstString.KEY_HISTORY_MSG";
        public static readonly string KEY_HISTORY_STATE = "#HistoryRecordConstString.KEY_HISTORY_STATE";
        public static readonly string KEY_OPERATORID = "#HistoryRecordConstString.KEY_OPERATORID";
        public static readonly string KEY_SN = "#HistoryRecordConstString.KEY_SN";
        public static readonly string KEY_WEBSITEID = "#HistoryRecordConstString.KEY_WEBSITEID";
        public static readonly string VALUE_HISTORY_STATE_1 = "#HistoryRecordConstString.VALUE_HISTORY_STATE_1";
    }

    public static class HistoryRecordPath
    {
        public static readonly string HttpLeaveMsg = "#HistoryRecordPath.HttpLeaveMsg";
        public static readonly string HttpNewArchives = "#HistoryRecordPath.HttpNewArchives";
        public static readonly string Httpdelleavemg = "#HistoryRecordPath.Httpdelleavemg";
    }

    public static class LetterConstant
    {
        public static readonly string CloseJs = "#LetterConstant.CloseJs";
        public static readonly string PageSize = "#LetterConstant.PageSize";
        public static readonly string WaitJs = "#LetterConstant.WaitJs";
    }

    public static class SQLiteConstants
    {
        public static readonly string BuildStringSearchCondition_sousuo_extend = "#SQLiteConstants.BuildStringSearchCondition_sousuo_extend";
        public static readonly string DefaultReportType10 = "#SQLiteConstants.DefaultReportType10";
        public static readonly string DefaultReportType11 = "#SQLiteConstants.DefaultReportType11";
        public static readonly string DefaultReportType12 = "#SQLiteConstants.DefaultReportType12";
        public static readonly string DefaultReportType13 = "#SQLiteConstants.DefaultReportType13";
        public static readonly string DefaultReportType14 = "#SQLiteConstants.DefaultReportType14";
        public static readonly string DefaultReportType15 = "#SQLiteConstants.DefaultReportType15";
        public static readonly string DefaultReportType16 = "#SQLiteConstants.DefaultReportType16";
        public static readonly string DefaultReportType1SubReportType0 = "#SQLiteConstants.DefaultReportType1SubReportType0";
        public static readonly string DefaultReportType1SubReportType10 = "#SQLiteConstants.DefaultReportType1SubReportType10";
        public static readonly string DefaultReportType4 = "#SQLiteConstants.DefaultReportType4";
        public static readonly string DefaultReportType5 = "#SQLiteConstants.DefaultReportType5";
        public static readonly string DefaultReportType6 = "#SQLiteConstants.DefaultReportType6";
        public static readonly string DefaultReportType7 = "#SQLiteConstants.DefaultReportType7";
        public static readonly string DefaultReportType8 = "#SQLiteConstants.DefaultReportType8";
        public static readonly string InitSearchCondition_DistributionServicer = "#SQLiteConstants.InitSearchCondition_DistributionServicer";
        public static readonly string OLMKeySplitters = "#SQLiteConstants.OLMKeySplitters";
        public static readonly string OceanToCondition = "#SQLiteConstants.OceanToCondition";
        public static readonly string SearchMaliciousVisitorConditions_Malicious = "#SQLiteConstants.SearchMaliciousVisitorConditions_Malicious";
        public static readonly string SearchMaliciousVisitorConditions_Normal = "#SQLiteConstants.SearchMaliciousVisitorConditions_Normal";
        public static readonly string ShenmaToCondition = "#SQLiteConstants.ShenmaToCondition";
        public static readonly string StrSearchCondition20 = "#SQLiteConstants.StrSearchCondition20";
        public static readonly string StrSearchCondition22 = "#SQLiteConstants.StrSearchCondition22";
        public static readonly string StrSearchCondition23 = "#SQLiteConstants.StrSearchCondition23";
        public static readonly string StrSearchCondition24 = "#SQLiteConstants.StrSearchCondition24";
        public static readonly string StrSearchCondition27 = "#SQLiteConstants.StrSearchCondition27";
        public static readonly string StrSearchCondition28 = "#SQLiteConstants.StrSearchCondition28";
        public static readonly string StrSearchCondition29 = "#SQLiteConstants.StrSearchCondition29";
        public static readonly string StrSearchCondition30 = "#SQLiteConstants.StrSearchCondition30";
        public static readonly string StrSearchCondition31 = "#SQLiteConstants.StrSearchCondition31";
        public static readonly string StrSearchCondition32 = "#SQLiteConstants.StrSearchCondition32";
        public static readonly string StrSearchCondition33 = "#SQLiteConstants.StrSearchCondition33";
        public static readonly string StrSearchCondition35 = "#SQLiteConstants.StrSearchCondition35";
        public static readonly string StrSearchCondition42 = "#SQLiteConstants.StrSearchCondition42";
        public static readonly string StrSearchCondition43 = "#SQLiteConstants.StrSearchCondition43";
        public static readonly string StrSearchCondition44 = "#SQLiteConstants.StrSearchCondition44";
        public static readonly string StrSearchCondition45 = "#SQLiteConstants.StrSearchCondition45";
        public static readonly string StrSearchCondition46 = "#SQLiteConstants.StrSearchCondition46";
        public static readonly string StrSearchCondition47 = "#SQLiteConstants.StrSearchCondition47";
        public static readonly string StrSearchCondition48 = "#SQLiteConstants.StrSearchCondition48";
        public static readonly string StrSearchCondition49 = "#SQLiteConstants.StrSearchCondition49";
        public static readonly string StrSearchCondition50 = "#SQLiteConstants.StrSearchCondition50";
        public static readonly string StrSearchCondition51 = "#SQLiteConstants.StrSearchCondition51";
        public static readonly string StrSearchCondition52 = "#SQLiteConstants.StrSearchCondition52";
        public static readonly string StrSearchCondition54 = "#SQLiteConstants.StrSearchCondition54";
        public static readonly string StrSearchCondition55 = "#SQLiteConstants.StrSearchCondition55";
        public static readonly string StrSearchCondition56 = "#SQLiteConstants.StrSearchCondition56";
        public static readonly string StrSearchCondition57 = "#SQLiteConstants.StrSearchCondition57";
        public static readonly string StrSearchCondition58 = "#SQLiteConstants.StrSearchCondition58";
        public static readonly string StrSearchCondition59 = "#SQLiteConstants.StrSearchCondition59";
        public static readonly string SubReportType1 = "#SQLiteConstants.SubReportType1";
        public static readonly string SubReportType11 = "#SQLiteConstants.SubReportType11";
        public static readonly string SubReportType13 = "#SQLiteConstants.SubReportType13";
        public static readonly string SubReportType15 = "#SQLiteConstants.SubReportType15";
        public static readonly string SubReportType17 = "#SQLiteConstants.SubReportType17";
        public static readonly string SubReportType21 = "#SQLiteConstants.SubReportType21";
        public static readonly string SubReportType23 = "#SQLiteConstants.SubReportType23";
        public static readonly string SubReportType24 = "#SQLiteConstants.SubReportType24";
        public static readonly string SubReportType25 = "#SQLiteConstants.SubReportType25";
        public static readonly string SubReportType26 = "#SQLiteConstants.SubReportType26";
        public static readonly string SubReportType27 = "#SQLiteConstants.SubReportType27";
        public static readonly string SubReportType28 = "#SQLiteConstants.SubReportType28";
        public static readonly string SubReportType29 = "#SQLiteConstants.SubReportType29";
        public static readonly string SubReportType30 = "#SQLiteConstants.SubReportType30";
        public static readonly string SubReportType31 = "#SQLiteConstants.SubReportType31";
        public static readonly string SubReportType34 = "#SQLiteConstants.SubReportType34";
        public static readonly string SubReportType35 = "#SQLiteConstants.SubReportType35";
        public static readonly string SubReportType38 = "#SQLiteConstants.SubReportType38";
        public static readonly string SubReportType39 = "#SQLiteConstants.SubReportType39";
        public static readonly string SubReportType41 = "#SQLiteConstants.SubReportType41";
        public static readonly string SubReportType43 = "#SQLiteConstants.SubReportType43";
        public static readonly string SubReportType44 = "#SQLiteConstants.SubReportType44";
    }

    public static class _Param
    {
        public static readonly string ChatCategoryGroupList = "#_Param.ChatCategoryGroupList";
        public static readonly string CheckSum = "#_Param.CheckSum";
        public static readonly string ConStr_执行异常_信息 = "#_Param.ConStr_执行异常_信息";
        public static readonly string ConStr_执行结果_失败 = "#_Param.ConStr_执行结果_失败";
        public static readonly string ConStr_执行结果_成功 = "#_Param.ConStr_执行结果_成功";
        public static readonly string Content = "#_Param.Content";
        public static readonly string EnterpriseCode = "#_Param.EnterpriseCode";
        public static readonly string GroupId = "#_Param.GroupId";
        public static readonly string IMSID = "#_Param.IMSID";
        public static readonly string Icid = "#_Param.Icid";
        public static readonly string KeyWord = "#_Param.KeyWord";
        public static readonly string Kind = "#_Param.Kind";
        public static readonly string LSID = "#_Param.LSID";
        public static readonly string MsgText未读消息 = "#_Param.MsgText未读消息";
        public static readonly string Param_当前聊天记录_数据源_搜狗推广 = "#_Param.Param_当前聊天记录_数据源_搜狗推广";
        public static readonly string Referer = "#_Param.Referer";
        public static readonly string SoGouTGChatAreaColor = "#_Param.SoGouTGChatAreaColor";
        public static readonly string SoGouTG_Replace_Str正则表达式 = "#_Param.SoGouTG_Replace_Str正则表达式";
        public static readonly string SoGouTG_searchbingcom_domainName_Str关键字 = "#_Param.SoGouTG_searchbingcom_domainName_Str关键字";
        public static readonly string SoGouTG_searchclksscom_domainName_Str关键字 = "#_Param.SoGouTG_searchclksscom_domainName_Str关键字";
        public static readonly string SoGouTG_searchpclksscom_domainName_Str关键字 = "#_Param.SoGouTG_searchpclksscom_domainName_Str关键字";
        public static readonly string SoGouTG_searchzhizizhcom_domainName_Str关键字 = "#_Param.SoGouTG_searchzhizizhcom_domainName_Str关键字";
        public static readonly string SoGouTG_sogouurl_Str关键字 = "#_Param.SoGouTG_sogouurl_Str关键字";
        public static readonly string SoGouTG_website360cn_domainName_Str关键字 = "#_Param.SoGouTG_website360cn_domainName_Str关键字";
        public static readonly string SoGouTG_www2345com_domainName_Str关键字 = "#_Param.SoGouTG_www2345com_domainName_Str关键字";
        public static readonly string SoGouTG_www6262221_domainName_Str关键字 = "#_Param.SoGouTG_www6262221_domainName_Str关键字";
        public static readonly string SoGouTG_wwwbaiducom_domainName_Str关键字 = "#_Param.SoGouTG_wwwbaiducom_domainName_Str关键字";
        public static readonly string SoGouTG_wwwbaiducomcn_domainName_Str关键字 = "#_Param.SoGouTG_wwwbaiducomcn_domainName_Str关键字";
        public static readonly string SoGouTG_wwwbingcom_domainName_Str关键字 = "#_Param.SoGouTG_wwwbingcom_domainName_Str关键字";
        public static readonly string SoGouTG_wwwcokr_domainName_Str关键字 = "#_Param.SoGouTG_wwwcokr_domainName_Str关键字";
        public static readonly string SoGouTG_wwwd1soso_domainName_Str关键字 = "#_Param.SoGouTG_wwwd1soso_domainName_Str关键字";
        public static readonly string SoGouTG_wwwdagouyicom_domainName_Str关键字 = "#_Param.SoGouTG_wwwdagouyicom_domainName_Str关键字";
        public static readonly string SoGouTG_wwwgooglecom_domainName_Str关键字 = "#_Param.SoGouTG_wwwgooglecom_domainName_Str关键字";
        public static readonly string SoGouTG_wwwgooglecomhk_domainName_Str关键字 = "#_Param.SoGouTG_wwwgooglecomhk_domainName_Str关键字";
        public static readonly string SoGouTG_wwwhaosocom_domainName_Str关键字 = "#_Param.SoGouTG_wwwhaosocom_domainName_Str关键字";
        public static readonly string SoGouTG_wwwlongdisecn_domainName_Str关键字 = "#_Param.SoGouTG_wwwlongdisecn_domainName_Str关键字";
        public static readonly string SoGouTG_wwwmyaolcom_domainName_Str关键字 = "#_Param.SoGouTG_wwwmyaolcom_domainName_Str关键字";
        public static readonly string SoGouTG_wwwpcbcom_domainName_Str关键字 = "#_Param.SoGouTG_wwwpcbcom_domainName_Str关键字";
        public static readonly string SoGouTG_wwwpcinbcom_domainName_Str关键字 = "#_Param.SoGouTG_wwwpcinbcom_domainName_Str关键字";
        public static readonly string SoGouTG_wwwpcvisttop_domainName_Str关键字 = "#_Param.SoGouTG_wwwpcvisttop_domainName_Str关键字";
        public static readonly string SoGouTG_wwwsogoucom_domainName_Str关键字 = "#_Param.SoGouTG_wwwsogoucom_domainName_Str关键字";
        public static readonly string SoGouTG_wwwsogoucomcn_domainName_Str关键字 = "#_Param.SoGouTG_wwwsogoucomcn_domainName_Str关键字";
        public static readonly string SoGouTG_wwwsosoiadpsogoucomcn_domainName_Str关键字 = "#_Param.SoGouTG_wwwsosoiadpsogoucomcn_domainName_Str关键字";
        public static readonly string SoGouTG_wwwyahoocom_domainName_Str关键字 = "#_Param.SoGouTG_wwwyahoocom_domainName_Str关键字";
        public static readonly string SoGouTG_wzsahadocom_domainName_Str关键字 = "#_Param.SoGouTG_wzsahadocom_domainName_Str关键字";
        public static readonly string UserID = "#_Param.UserID";
        public static readonly string Version = "#_Param.Version";
        public static readonly string VisitorLogin = "#_Param.VisitorLogin";
        public static readonly string liStrSpanEnd = "#_Param.liStrSpanEnd";
        public static readonly string 作用范围_聊天记录 = "#_Param.作用范围_聊天记录";
    }

}
