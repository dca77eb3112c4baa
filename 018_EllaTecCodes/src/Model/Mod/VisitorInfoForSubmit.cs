namespace EllaTec.Codes.Model.Mod
{
    /// <summary>
    /// 提交的访客信息
    /// </summary>
    public class VisitorInfoForSubmit
    {
        /// <summary>
        /// 网站标识
        /// </summary>
        public string siteid { get; set; }

        /// <summary>
        /// 访客唯一标识
        /// </summary>
        public string cid { get; set; }

        /// <summary>
        /// 网页打开时间
        /// </summary>
        public string opentime { get; set; }

        /// <summary>
        /// 访问次数
        /// </summary>
        public int vcounts { get; set; }

        /// <summary>
        /// 上次到访线路
        /// </summary>
        public string lastoname { get; set; }

        /// <summary>
        /// 访客姓名
        /// </summary>
        public string cname { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string cnote { get; set; }

        /// <summary>
        /// 来源网址
        /// </summary>
        public string sourceurl { get; set; }

        /// <summary>
        /// 首次访问网址
        /// </summary>
        public string firsturl { get; set; }

        /// <summary>
        /// 当前访问URL
        /// </summary>
        public string currenturl { get; set; }

        /// <summary>
        /// 当前URL标题
        /// </summary>
        public string currenturltitle { get; set; }

        /// <summary>
        /// IP地址
        /// </summary>
        public string ip { get; set; }

        /// <summary>
        /// IP详细信息
        /// </summary>
        public string ipinfo { get; set; }

        /// <summary>
        /// IP地理位置
        /// </summary>
        public string iplocation { get; set; }

        /// <summary>
        /// 屏幕分辨率
        /// </summary>
        public string resolution { get; set; }

        /// <summary>
        /// 屏幕色彩
        /// </summary>
        public string monitorcolor { get; set; }

        /// <summary>
        /// 经纬度
        /// </summary>
        public string lng { get; set; }

        /// <summary>
        /// 时区信息
        /// </summary>
        public string timezone { get; set; }

        /// <summary>
        /// 操作系统
        /// </summary>
        public string os { get; set; }

        /// <summary>
        /// 浏览器
        /// </summary>
        public string browser { get; set; }

        /// <summary>
        /// 用户代理
        /// </summary>
        public string ua { get; set; }

        /// <summary>
        /// 搜索关键词
        /// </summary>
        public string explain { get; set; }

        /// <summary>
        /// 搜索词
        /// </summary>
        public string searchkey { get; set; }

        /// <summary>
        /// 搜索引擎来源标识
        /// </summary>
        public string searchengine { get; set; }

        /// <summary>
        /// 当前线路名称
        /// </summary>
        public string currentoname { get; set; }
    }
}
