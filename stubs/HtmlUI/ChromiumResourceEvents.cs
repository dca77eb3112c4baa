// 018 (EllaTec) resource events of the login, main and verify forms. With no page no resource is loaded, so these
// events are never raised; the forms only declare handlers with these argument types.
using System;

namespace Chromium
{
    public enum CfxUrlRequestStatus { Unknown = 0, Success = 1, IoPending = 2, Canceled = 3, Failed = 4 }
}

namespace Chromium.Event
{
    public class CfxOnResourceLoadCompleteEventArgs : EventArgs
    {
        public CfxRequest Request { get; } = new CfxRequest();
        public CfxResponse Response { get; } = new CfxResponse();
        public CfxUrlRequestStatus Status { get; set; }
    }

    public class CfxOnResourceResponseEventArgs : EventArgs
    {
        public CfxRequest Request { get; } = new CfxRequest();
        public CfxResponse Response { get; } = new CfxResponse();
    }
}
