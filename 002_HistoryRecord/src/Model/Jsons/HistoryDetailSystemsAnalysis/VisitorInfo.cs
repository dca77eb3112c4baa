namespace HistoryRecord.Model.Jsons.HistoryDetailSystemsAnalysis
{
    /// <summary>
    /// 历史详情系统报告
    /// </summary>
    public class VisitorInfo
    {
        /// <summary>
        /// 时间
        /// </summary>
        public string time { get; set; }
        /// <summary>
        /// 接待客服人员名称
        /// </summary>
        public string lngdispalyname { get; set; }
        /// <summary>
        ///监控屏幕
        /// </summary>
        public string monitorDescribe { get; set; }
        /// <summary>
        /// 聊天ID
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 访客ID
        /// </summary>
        public string cid { get; set; }
        /// <summary>
        /// 访客名称
        /// </summary>
        public string cname { get; set; }
        /// <summary>
        /// 聊天备注
        /// </summary>
        public string adminnote { get; set; }
        /// <summary>
        /// 聊天类型
        /// </summary>
        public string chatkind { get; set; }
        /// <summary>
        /// 访客颜色
        /// </summary>
        public string colornames { get; set; }
        /// <summary>
        /// ip
        /// </summary>
        public string ip { get; set; }
        /// <summary>
        /// 操作系统
        /// </summary>
        public string os { get; set; }
        /// <summary>
        /// 分辨率
        /// </summary>
        public string resolution { get; set; }
        /// <summary>
        /// 浏览器
        /// </summary>
        public string browser { get; set; }
        /// <summary>
        /// 第一次访问时间
        /// </summary>
        public string firstvisit { get; set; }
        /// <summary>
        /// 最后一次访问时间
        /// </summary>
        public string lastvisit { get; set; }
        /// <summary>
        /// 访问次数
        /// </summary>
        public string visitcount { get; set; }
        /// <summary>
        /// 浏览页数
        /// </summary>
        public string pvcount { get; set; }
        /// <summary>
        /// 访客评价
        /// </summary>
        public string pingjia { get; set; }
        /// <summary>
        /// 操作者
        /// </summary>
        public string Operator { get; set; }
        /// <summary>
        /// 对话开始方式
        /// </summary>
        public string startkind { get; set; }
        /// <summary>
        /// 对话结束方式
        /// </summary>
        public string endkind { get; set; }
        /// <summary>
        /// 时区
        /// </summary>
        public string timezone { get; set; }
        /// <summary>
        /// 客户端UserAgent
        /// </summary>
        public string useragent { get; set; }
        /// <summary>
        /// IP所在国家
        /// </summary>
        public string ipfrom { get; set; }
        /// <summary>
        /// IP所在城市
        /// </summary>
        public string ipfrom1 { get; set; }
        /// <summary>
        /// 对话说明
        /// </summary>
        public string explain { get; set; }
        /// <summary>
        /// 访客姓名
        /// </summary>
        public string username { get; set; }
        /// <summary>
        /// ipv6
        /// </summary>
        public string ipv6 { get; set; }
    }
}
