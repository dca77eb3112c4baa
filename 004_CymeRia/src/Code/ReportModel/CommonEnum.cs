/*
 * Defines the enumerations for search argument counts, report kinds and time granularity; every
 * member has an explicit integer, so stored numbers keep mapping to the same names only while
 * those values stay unchanged.
 */
namespace CymeRia.Code.ReportModel
{
    public enum SearchType
    {
        /// <summary>
        /// These values are counts, not ordinals: a common search expects 4 arguments, a senior
        /// search 3.
        /// </summary>
        CommonSearchArgCount = 4,
        SeniorSearchArgCount = 3
    }
    public enum ReportType
    {
        Flux = 0,
        Chat = 1,
        Keyword = 2,
        OperatorFirst = 3,
        AllOperator = 4,
        Colligate = 5,
        SeniorKeyword = 6,

        /// <summary>
        /// The SS members repeat the first seven kinds offset by 7, for example Flux 0 becomes
        /// FluxSS 7.
        /// </summary>
        FluxSS = 7,
        ChatSS = 8,
        KeywordSS = 9,
        OperatorFirstSS = 10,
        AllOperatorSS = 11,
        ColligateSS = 12,
        SeniorKeywordSS = 13,
        
        FluxSource = 14,
        FluxDomain = 15,
        FluxArea = 16,
        
        ChatSource=17,
        ChatTalkPage=18,
        ChatArea=19,
        ChatDepartment=20,
        
        OperatorQuality=21,
        OperatorTalkEvaluate=22,
        OperatorTalkMark=23,

        OperatorFirstNew=24,
        OperatorInNew=25,
        
        IntegratedSource=26,
        IntegratedDomain=27,
        IntegratedDepartment=28,
        IntegratedArea=29,
        KeywordAnalysis = 30,

        FluxDay=31,
        FluxTime=32,
        ChatDay=33,
        ChatTime=34,
        IntegratedDay=35,
        IntegratedTime=36,
        VoiceTime=37,
        VoiceDay=38,

        VoiceSource=39,
        VoiceDomain=40,

        // Promotion-quality reports, in the order the worker and the export handle them.
        BaiduQualityDetail=41,
        BaiduQualityDay=42,
        BaiduQualityAccount=43,
        BaiduQualityArea=44,
        BaiduQualityOperatorFirst=45,
        BaiduQualityAllOperator=46
    }
    /// <summary>
    /// Date is 0, so an unassigned TimeType field defaults to Date.
    /// </summary>
    public enum TimeType
    {
        Date=0,
        Hour=1
    }
}
