/*
 * Before-send event data whose Request has a public setter, so a handler can replace the item.
 */
using Newtonsoft.Json;
using System;
using EllaTec.Codes.Common;

namespace EllaTec.Codes.Queues
{
    public class RequestBeforeSendEventArgs : EventArgs
    {
        public HttpRequestItem Request { get; set; }

        public RequestBeforeSendEventArgs(HttpRequestItem request)
        {
            Request = request;
        }
    }
}
