using System;

namespace ZalneZo.Model
{
    /// <summary>
    /// One page view in a visitor's browsing trail. refer and rtitle describe the page the visitor
    /// came from, while url and ptitle describe the page itself. If vtime is never set, it keeps
    /// DateTime.MinValue.
    /// </summary>
    public class TrackInfo

    {

        /// <summary>

        /// pid

        /// </summary>

        public int pid { get; set; }



        /// <summary>

        /// 路线

        /// </summary>

        public string url { get; set; }



        /// <summary>

        /// url来源

        /// </summary>

        public string refer { get; set; }



        /// <summary>

        /// 关键词

        /// </summary>

        public string searchkey { get; set; }



        /// <summary>

        /// 浏览时间

        /// </summary>

        public DateTime vtime { get; set; }

        /// <summary>

        /// 当前的页面标题

        /// </summary>

        public string ptitle { get; set; }

        /// <summary>

        /// refer的页面标题

        /// </summary>

        public string rtitle { get; set; }
    }
}
