namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// ip分布记录类型
    /// </summary>
    public class IpRecord
    {
        /// <summary>
        /// 记录自增id
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 起始ip
        /// </summary>
        public string ip1 { get; set; }
        /// <summary>
        /// 结束ip
        /// </summary>
        public string ip2 { get; set; }
        /// <summary>
        /// 同ip1
        /// </summary>
        public string ipfrom1 { get; set; }
        /// <summary>
        /// 同ip2
        /// </summary>
        public string ipfrom2 { get; set; }
        /// <summary>
        /// 时间戳
        /// </summary>
        public string tick { get; set; }
        /// <summary>
        /// 省份
        /// </summary>
        public string state { get; set; }
        /// <summary>
        /// 语言
        /// </summary>
        public string lng { get; set; }
        /// <summary>
        /// 访客ip从左至右每段点分十进制第1段
        /// </summary>
        public string ip3 { get; set; }
        /// <summary>
        /// 访客ip从左至右每段点分十进制第2段
        /// </summary>
        public string ip4 { get; set; }
        /// <summary>
        /// Shown code gives no meaning for oname; every IpRecord field is kept as a string, so
        /// numeric ordering or comparison of ips or ticks needs explicit parsing first.
        /// </summary>
        public string oname { get; set; }
        /// <summary>
        /// 时间戳
        /// </summary>
        public string itime { get; set; }
        /// <summary>
        /// 访客ip
        /// </summary>
        public string oip { get; set; }
        /// <summary>
        /// 访客ip所属片区
        /// </summary>
        public string oipfrom { get; set; }
    }
}
