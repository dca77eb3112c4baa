using System;

namespace EllaTec.Codes.Common
{
    /// <summary>
    /// HTTP跟踪数据模型
    /// </summary>
    public class HttpTrackerModel
    {
        /// <summary>
        /// 站点id
        /// </summary>
        public string siteId { get; set; }
        /// <summary>
        /// 监控id
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 公司id
        /// </summary>
        public string cid { get; set; }
        /// <summary>
        /// 站点id
        /// </summary>
        public string sid { get; set; }
        /// <summary>
        /// 运营商名称
        /// </summary>
        public string operatorName { get; set; }
        /// <summary>
        /// Plain backing field; any value is accepted, not only the listed types.
        /// </summary>
        private string _trackerType;
        /// <summary>
        /// 跟踪类型
        /// WEB,APP,JS,API
        /// </summary>
        public string trackerType { get { return _trackerType; } set { _trackerType = value; } }
        private string _url;

        /// <summary>
        /// 访问的地址
        /// </summary>
        public string url
        {
            get { return _url; }
            set
            {
                // The raw value is kept even when it is not an absolute URI; in that case
                // url_host, url_path and url_query keep whatever they held before, so they can
                // describe an earlier address.
                _url = value; Uri uri;
                bool isUrl = Uri.TryCreate(value, UriKind.Absolute, out uri);
                if (!isUrl)
                    return;
                url_host = uri.Host;
                url_path = uri.AbsolutePath;
                url_query = uri.Query;


            }
        }
        /// <summary>
        /// url域名 域名（host）
        /// </summary>
        public string url_host { get; set; }
        /// <summary>
        /// url域名 地址（path）
        /// </summary>
        public string url_path { get; set; }
        /// <summary>
        /// url域名 查询参数（query）
        /// </summary>
        public string url_query { get; set; }
        /// <summary>
        /// 请求数据
        /// </summary>
        public string req { get; set; }
        /// <summary>
        /// 返回的数据
        /// </summary>
        public string resp { get; set; }
        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime req_time { get; set; }
        /// <summary>
        /// 响应时间
        /// </summary>
        public DateTime resp_time { get; set; }
        /// <summary>
        /// 扩展字段1
        /// </summary>
        public string extended_field1 { get; set; }
        /// <summary>
        /// 扩展字段2
        /// </summary>
        public string extended_field2 { get; set; }
        /// <summary>
        /// 扩展字段3
        /// </summary>
        public string extended_field3 { get; set; }
        /// <summary>
        /// 扩展字段4
        /// </summary>
        public string extended_field4 { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public HttpTrackerModel()
        {
            // Both times start at construction, so a record whose response time is never set shows
            // a duration near zero rather than one measured from the minimum date.
            req_time = DateTime.Now;
            resp_time = DateTime.Now;
            // Starts as an empty string rather than null, so readers of the type need no null
            // check.
            trackerType = string.Empty;
        }
    }



}
