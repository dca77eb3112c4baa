namespace EllaTec.Codes.Model.Enum
{
    /// <summary>
    /// Any source that cannot be mapped uses NotRecognize (9), not 0. Zero is not defined here, so
    /// an unset field falls outside the known values.
    /// </summary>
    public enum EnumByteDanceSourceType
    {
        /// <summary>
        /// 今日头条
        /// </summary>
        TouTiao =1,
        /// <summary>
        /// 抖音搜索
        /// </summary>
        DouYin = 2,
        /// <summary>
        /// 西瓜视频
        /// </summary>
        XiGua =3,

        /// <summary>
        /// 火山视频
        /// </summary>
        HuoShan =4,

        /// <summary>
        /// 不能识别来源
        /// </summary>
        NotRecognize =9,
    }
}
