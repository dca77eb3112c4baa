/*
 * Data record for one tracked HTTP call, holding site and session identifiers, the request and
 * response bodies and times, and four free extension fields. Setting url also splits it into host,
 * path and query.
 */
using System;

namespace HistoryRecord.Common.Logs
{
    public class HttpTrackerModel
    {
        public string siteId { get; set; }
        public Int64 id { get; set; }
        public string cid { get; set; }
        public string sid { get; set; }
        public string operatorName { get; set; }
        string _url;
        public string url {
            get { return _url; }
            set {
                _url = value;
                Uri uri;
                //分解url
                if(Uri.TryCreate(value, UriKind.Absolute, out uri)){
                    url_host= uri.Host;
                    url_path =uri.AbsolutePath;
                    url_query = uri.Query;
                }
            }
        }
        public string url_host { get; set; }
        public string url_path { get; set; }
        public string url_query { get; set; }
        public string req { get; set; }
        public string resp { get; set; }
        public DateTime req_time { get; set; }
        public DateTime resp_time { get; set; }
        public string extended_field1 { get; set; }
        public string extended_field2 { get; set; }
        public string extended_field3 { get; set; }
        public string extended_field4 { get; set; }
        public HttpTrackerModel() {
            // Both times default to the local time when the object is created.
            req_time = DateTime.Now;
            resp_time = DateTime.Now;
        }

    }
}
