using System;

namespace EllaTec.Codes.Queues
{
    /// <summary>One delayed HTTP request of the HttpRequestQueue.</summary>
    public class HttpRequestItem
    {
        public int Id { get; set; }
        public string SiteId { get; set; }
        public string SessionId { get; set; }
        public string Method { get; set; }
        public string Url { get; set; }
        public string Content { get; set; }
        public DateTime ScheduledTime { get; set; }
        public bool IsSent { get; set; }
        public string Response { get; set; }
        public string Error { get; set; }
    }
}
