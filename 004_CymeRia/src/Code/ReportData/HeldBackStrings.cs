// Tables of the code's strings (SQL text, column and parameter names) that the report pieces read from classes
// which are not in the repo: moved out of sight like the hidden strings, so each member answers a placeholder made
// from its name ("#Constants.flux_address_ss"). Nothing is decoded or guessed.
namespace CymeRia.Code.ReportData
{
    public static class ReportDataParameter
    {
        public static class DB
        {
            public static class cc_detail_filed
            {
                public const string POSMEI绑定 = "#ReportDataParameter.DB.cc_detail_filed.POSMEI绑定";
                public const string 买单吧转账 = "#ReportDataParameter.DB.cc_detail_filed.买单吧转账";
                public const string 信用卡还款 = "#ReportDataParameter.DB.cc_detail_filed.信用卡还款";
                public const string 卡转卡 = "#ReportDataParameter.DB.cc_detail_filed.卡转卡";
                public const string 惠买卡转信用卡 = "#ReportDataParameter.DB.cc_detail_filed.惠买卡转信用卡";
                public const string 登录密码修改 = "#ReportDataParameter.DB.cc_detail_filed.登录密码修改";
                public const string 白金卡办理 = "#ReportDataParameter.DB.cc_detail_filed.白金卡办理";
                public const string 账务查询 = "#ReportDataParameter.DB.cc_detail_filed.账务查询";
            }
            public const string detName_BJKBLNum = "#ReportDataParameter.DB.detName_BJKBLNum";
            public const string detName_DLMMNum = "#ReportDataParameter.DB.detName_DLMMNum";
            public const string detName_HMKZXYKNum = "#ReportDataParameter.DB.detName_HMKZXYKNum";
            public const string detName_InfoDate = "#ReportDataParameter.DB.detName_InfoDate";
            public const string detName_InfoDateDetails = "#ReportDataParameter.DB.detName_InfoDateDetails";
            public const string detName_KZKNum = "#ReportDataParameter.DB.detName_KZKNum";
            public const string detName_MDBZZNum = "#ReportDataParameter.DB.detName_MDBZZNum";
            public const string detName_POS = "#ReportDataParameter.DB.detName_POS";
            public const string detName_XYKHKNum = "#ReportDataParameter.DB.detName_XYKHKNum";
            public const string detName_ZWCXNum = "#ReportDataParameter.DB.detName_ZWCXNum";
            public const string detName_operatorName = "#ReportDataParameter.DB.detName_operatorName";
            public const string detName_turneffectDetail = "#ReportDataParameter.DB.detName_turneffectDetail";
            public const string tableName_cc_detail = "#ReportDataParameter.DB.tableName_cc_detail";
        }
        public const string End = "#ReportDataParameter.End";
        public const string Gap = "#ReportDataParameter.Gap";
        public const string Start = "#ReportDataParameter.Start";
    }

    public static class Constants
    {
        public const string CHANGE1 = "#Constants.CHANGE1";
        public const string CHANGE2 = "#Constants.CHANGE2";
        public const string CHANGE3 = "#Constants.CHANGE3";
        public const string DATA_CTIME_FROM = "#Constants.DATA_CTIME_FROM";
        public const string DATA_CTIME_TO = "#Constants.DATA_CTIME_TO";
        public const string DATA_TIME_FROM = "#Constants.DATA_TIME_FROM";
        public const string DATA_TIME_TO = "#Constants.DATA_TIME_TO";
        public const string GetFluxTrafficByDate = "#Constants.GetFluxTrafficByDate";
        public const string GetFluxTrafficByHour = "#Constants.GetFluxTrafficByHour";
        public const string _UTM_ADDRESS = "#Constants._UTM_ADDRESS";
        public const string _UTM_LANDPAGE = "#Constants._UTM_LANDPAGE";
        public const string _UTM_SOURCE = "#Constants._UTM_SOURCE";
        public const string _UTM_SOURCE_TAIL = "#Constants._UTM_SOURCE_TAIL";
        public const string flux_address_ss = "#Constants.flux_address_ss";
        public const string flux_address_ss_tail = "#Constants.flux_address_ss_tail";
        public const string value = "#Constants.value";
        public const string valueDate = "#Constants.valueDate";
    }

    public static class LrConst
    {
        public const string AMOC_Count = "#LrConst.AMOC_Count";
        public const string AMOC_TotalSPCount = "#LrConst.AMOC_TotalSPCount";
        public const string AMOC_User = "#LrConst.AMOC_User";
        public const string DataFlux = "#LrConst.DataFlux";
        public const string DataTime = "#LrConst.DataTime";
        public const string DownBusiness = "#LrConst.DownBusiness";
        public const string LRMBCfgRecordValidTime = "#LrConst.LRMBCfgRecordValidTime";
        public const string OMOC_Count = "#LrConst.OMOC_Count";
        public const string OMOC_User = "#LrConst.OMOC_User";
        public const string RecordCycleEnd = "#LrConst.RecordCycleEnd";
        public const string RecordCycleStart = "#LrConst.RecordCycleStart";
        public const string TurnEffect = "#LrConst.TurnEffect";
        public const string VoiceTime = "#LrConst.VoiceTime";
        public const string cfgRecordValidTime = "#LrConst.cfgRecordValidTime";
    }

    public static class SQLManager
    {
        public const string DeleteSourceVisitorsDayAppSql = "#SQLManager.DeleteSourceVisitorsDayAppSql";
        public const string InitHistorySql = "#SQLManager.InitHistorySql";
        public const string InsertSourceVisitorsDayAppSql = "#SQLManager.InsertSourceVisitorsDayAppSql";
        public const string SelectSourceVisitorsDayAppSql = "#SQLManager.SelectSourceVisitorsDayAppSql";
        public const string SelectSourceVisitorsLastTimeSql = "#SQLManager.SelectSourceVisitorsLastTimeSql";
        public const string UpdateSourceVisitorsDayAppSql = "#SQLManager.UpdateSourceVisitorsDayAppSql";
        public const string fluxBounceCount = "#SQLManager.fluxBounceCount";
        public const string fluxBrowseCount = "#SQLManager.fluxBrowseCount";
        public const string fluxCidGroup = "#SQLManager.fluxCidGroup";
        public const string fluxIPCount = "#SQLManager.fluxIPCount";
        public const string fluxIPGroup = "#SQLManager.fluxIPGroup";
        public const string fluxRecordTime = "#SQLManager.fluxRecordTime";
        public const string fluxVisitorsCount = "#SQLManager.fluxVisitorsCount";
    }

    public static class enumIntegratedDomain
    {
        public const string abAccountCount = "#enumIntegratedDomain.abAccountCount";
        public const string abComputerCount = "#enumIntegratedDomain.abComputerCount";
        public const string abDomainCount = "#enumIntegratedDomain.abDomainCount";
        public const string dt = "#enumIntegratedDomain.dt";
        public const string effectTime = "#enumIntegratedDomain.effectTime";
        public const string losstotalCount = "#enumIntegratedDomain.losstotalCount";
        public const string mainDomain = "#enumIntegratedDomain.mainDomain";
        public const string noDataDomainCount = "#enumIntegratedDomain.noDataDomainCount";
        public const string noDomainName = "#enumIntegratedDomain.noDomainName";
        public const string totalCount = "#enumIntegratedDomain.totalCount";
    }

    public static class ContantTable
    {
        public const string PreParam = "#ContantTable.PreParam";
    }

    public static class ReportConst
    {
        public const string ARGS_DATE_FINISH = "#ReportConst.ARGS_DATE_FINISH";
        public const string ARGS_DATE_START = "#ReportConst.ARGS_DATE_START";
    }

    public static class FlagId
    {
        public const string BATCH_JOB_FLAG_SSDATE_CLF = "#FlagId.BATCH_JOB_FLAG_SSDATE_CLF";
        public const string BATCH_JOB_FLAG_SSH_CLF = "#FlagId.BATCH_JOB_FLAG_SSH_CLF";
    }

    public static class EnumConfigure
    {
        public const string Config_FluxSourceVisitorsLastSync_Day = "#EnumConfigure.Config_FluxSourceVisitorsLastSync_Day";
    }

    public static class ReportCollection
    {
        public const string Msg_ErrorSyncAreaVisitorData = "#ReportCollection.Msg_ErrorSyncAreaVisitorData";
    }

    public static class GlobalDefine
    {
        public const string DbTimeShortFormat = "#GlobalDefine.DbTimeShortFormat";
    }

    public static class DbManage
    {
        public static string GetSqlFromID(string id, string key, string type) => "#DbManage." + id;
        public const string strOperatorInCountFromHistory = "#DbManage.strOperatorInCountFromHistory";
        public const string strOperatorInInsertIntoHistory = "#DbManage.strOperatorInInsertIntoHistory";
        public const string strOperatorInUpdateFromHistory = "#DbManage.strOperatorInUpdateFromHistory";
    }

    public static class Resources
    {
        public static class Strings
        {
            public const string strQueryDbInterfaceException = "#Resources.Strings.strQueryDbInterfaceException";
            public const string strRealTimeDatabaseException = "#Resources.Strings.strRealTimeDatabaseException";
        }
    }

    public static class Handle
    {
        public const string P0201 = "#Handle.P0201";
    }

    public static class Global
    {
        public static string GetServerCommonInfo() => "#Global.GetServerCommonInfo";
    }

    // Names of columns, parameters, procedures and messages that these classes read as their own and no piece holds.
    public partial class AllOperatorData
    {
        private const string DateName = "#AllOperatorData.DateName";
        private const string ModeName = "#AllOperatorData.ModeName";
        private const string OperatorInAllName = "#AllOperatorData.OperatorInAllName";
        private const string OperatorInAllName2 = "#AllOperatorData.OperatorInAllName2";
        private const string OperatorInDXName = "#AllOperatorData.OperatorInDXName";
        private const string OperatorInDXName2 = "#AllOperatorData.OperatorInDXName2";
        private const string OperatorInGWDXName = "#AllOperatorData.OperatorInGWDXName";
        private const string OperatorInGWDXName2 = "#AllOperatorData.OperatorInGWDXName2";
        private const string OperatorInGWLTName = "#AllOperatorData.OperatorInGWLTName";
        private const string OperatorInGWLTName2 = "#AllOperatorData.OperatorInGWLTName2";
        private const string OperatorInGWYDName = "#AllOperatorData.OperatorInGWYDName";
        private const string OperatorInGWYDName2 = "#AllOperatorData.OperatorInGWYDName2";
        private const string OperatorInLTName = "#AllOperatorData.OperatorInLTName";
        private const string OperatorInLTName2 = "#AllOperatorData.OperatorInLTName2";
        private const string OperatorInSyncName = "#AllOperatorData.OperatorInSyncName";
        private const string OperatorInWBName = "#AllOperatorData.OperatorInWBName";
        private const string OperatorInWBName2 = "#AllOperatorData.OperatorInWBName2";
        private const string OperatorInYDName = "#AllOperatorData.OperatorInYDName";
        private const string OperatorInYDName2 = "#AllOperatorData.OperatorInYDName2";
        private const string ProvinceName = "#AllOperatorData.ProvinceName";
    }

    public partial class KeywordData
    {
        private const string DATA_CONTENTCOUNT = "#KeywordData.DATA_CONTENTCOUNT";
        private const string DATA_DURATIONMINUTES = "#KeywordData.DATA_DURATIONMINUTES";
        private const string DATA_EXECUTETIME = "#KeywordData.DATA_EXECUTETIME";
        private const string DATA_INTERACTION_ACTIVEINTERACTION = "#KeywordData.DATA_INTERACTION_ACTIVEINTERACTION";
        private const string DATA_INTERACTION_BLENDEDTEACHING = "#KeywordData.DATA_INTERACTION_BLENDEDTEACHING";
        private const string DATA_INTERACTION_HAS = "#KeywordData.DATA_INTERACTION_HAS";
        private const string DATA_INTERACTION_INNOVATEINTERACTION = "#KeywordData.DATA_INTERACTION_INNOVATEINTERACTION";
        private const string DATA_INTERACTION_NOINTERACTION = "#KeywordData.DATA_INTERACTION_NOINTERACTION";
        private const string DATA_INTERACTION_NONBLENDEDTEACHING = "#KeywordData.DATA_INTERACTION_NONBLENDEDTEACHING";
        private const string DATA_INTERACTION_PASSIVATETINTERACTION = "#KeywordData.DATA_INTERACTION_PASSIVATETINTERACTION";
        private const string DATA_INTERACTION_VALUABLEINTERACTION = "#KeywordData.DATA_INTERACTION_VALUABLEINTERACTION";
        private const string DATA_LIVEMINUTES = "#KeywordData.DATA_LIVEMINUTES";
        private const string DATA_STUDENTCOUNT = "#KeywordData.DATA_STUDENTCOUNT";
        private const string DATA_TEACHERCOUNT = "#KeywordData.DATA_TEACHERCOUNT";
        private const string DATA_TEACHETIME = "#KeywordData.DATA_TEACHETIME";
        private const string DATA_TURNEFFECT = "#KeywordData.DATA_TURNEFFECT";
        private const string DATA_WORDCOUNT = "#KeywordData.DATA_WORDCOUNT";
        private const string SP_AddYKTReportKeywordAnalysisData = "#KeywordData.SP_AddYKTReportKeywordAnalysisData";
        private const string SP_DelYKTReportKeywordAnalysisData = "#KeywordData.SP_DelYKTReportKeywordAnalysisData";
        private const string SP_GetYKTReportKeywordAnalysisExecuteTime = "#KeywordData.SP_GetYKTReportKeywordAnalysisExecuteTime";
        private const string SP_ReadYKTReportKeywordAnalysisData = "#KeywordData.SP_ReadYKTReportKeywordAnalysisData";
        private const string SP_UpdateYKTReportKeywordAnalysisData = "#KeywordData.SP_UpdateYKTReportKeywordAnalysisData";
    }

    public partial class VoiceData
    {
        private static readonly System.Threading.Mutex m_ReadGbLock = new System.Threading.Mutex();
        private static readonly object mylock = new object();
        private const string SyncVoiceSourceDataLogMessage1 = "#VoiceData.SyncVoiceSourceDataLogMessage1";
        private const string SyncVoiceSourceDataLogMessage3 = "#VoiceData.SyncVoiceSourceDataLogMessage3";
        private const string SyncVoiceSourceDataLogName = "#VoiceData.SyncVoiceSourceDataLogName";
        private const string SyncVoiceSourceDataPrepareSql = "#VoiceData.SyncVoiceSourceDataPrepareSql";
    }
}
