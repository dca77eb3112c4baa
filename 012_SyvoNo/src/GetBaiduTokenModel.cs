namespace SyvoNo {
    /// <summary>
    /// 百度获取Token请求参数实体类
    /// </summary>
    public class GetBaiduTokenModel {
        /// <summary>
        /// 授权类型
        /// </summary>
        public string grant_type { get; set; }
        /// <summary>
        /// 应用的API Key
        /// </summary>
        public string client_id { get; set; }
        /// <summary>
        /// 应用的Secret Key
        /// </summary>
        public string client_secret { get; set; }
    }
}
