/*
 * Event data holding one HttpRequestItem, fixed at construction, for a request-added notice.
 */
using Newtonsoft.Json;
using System;

namespace EllaTec.Codes.Queues
{
    public class RequestAddedEventArgs : EventArgs
    {
        public HttpRequestItem Request { get; private set; }

        public RequestAddedEventArgs(HttpRequestItem request)
        {
            Request = request;
        }
    }
}
