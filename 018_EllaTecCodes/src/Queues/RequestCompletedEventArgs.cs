/*
 * Completion event data with the request, a success flag and an exception, all fixed at
 * construction; Error holds whatever the raiser passed.
 */
using Newtonsoft.Json;
using System;

namespace EllaTec.Codes.Queues
{
    public class RequestCompletedEventArgs : EventArgs
    {
        public HttpRequestItem Request { get; private set; }
        public bool Success { get; private set; }
        public Exception Error { get; private set; }

        public RequestCompletedEventArgs(HttpRequestItem request, bool success, Exception error)
        {
            Request = request;
            Success = success;
            Error = error;
        }
    }
}
