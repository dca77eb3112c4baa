namespace CymeRia.Code.ReportModel
{
    /// <summary>
    /// Source channel of a conversion record. The numbers are fixed codes that may be stored, so
    /// existing values must keep their numbers. The values 12 and 19 are not used.
    /// </summary>
    public enum ChannelType
    {
        None = 0, //不需要匹配
        WXKF = 1, //已有转化源
        WXGZH = 2,//已有转化源
        WXXCX = 3, //已有转化源
        BDXCX = 4, //已有转化源
        TTXCX = 5,//已有转化源
        DYXCX = 6,//已有转化源
        DYKF = 7,//已有转化源
        KYY = 8,//已有转化源
        /// <summary>
        /// The only member whose comment marks it as the value for records that could not be
        /// matched to any source.
        /// </summary>
        WB = 9,//匹配不到的，为注册“未绑定”
        XYXK = 10,//已有转化源
        BDZXY = 11,//已有转化源
        SGZXY = 13,//已有转化源
        SGZXCK = 14,//已有转化源
        TTZXY = 15,//已有转化源
        UCZXCK = 16,//已有转化源
        ZXY360 = 17,//已有转化源
        ZXCK360 = 18,//已有转化源
        TXGG = 20, //已有转化源
        KS =21, //已有转化源
        XHS = 22, //已有转化源
        Bilibili = 23, //已有转化源
        JuLiang = 24, // 已有转化源
 
    }
}
