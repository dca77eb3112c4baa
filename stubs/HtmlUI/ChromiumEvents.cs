// Stand-in for the ChromiumFX load, request and context-menu types that the parts use. With no page, no request
// is ever made and no menu is shown, so the resource and menu events are never raised.
using System;
using System.Collections.Generic;

namespace Chromium
{
    public class CfxResourceHandler
    {
        public event Event.CfxProcessRequestEventHandler ProcessRequest;
        public event Event.CfxGetResponseHeadersEventHandler GetResponseHeaders;
        public event Event.CfxReadResponseEventHandler ReadResponse;
    }

    public class CfxRequest { public string Url { get; set; } }
    public class CfxResponse { public string MimeType { get; set; } public int Status { get; set; } public string StatusText { get; set; } }
    public class CfxCallback { public void Continue() { } }

    public class CfxRequestHandler
    {
        public event Event.CfxGetResourceHandlerEventHandler GetResourceHandler;
        public event Event.CfxOnResourceResponseEventHandler OnResourceResponse;
        public event Event.CfxOnResourceLoadCompleteEventHandler OnResourceLoadComplete;
    }
}

namespace Chromium.Event
{
    public class CfxOnLoadEndEventArgs : EventArgs
    {
        public CfxFrame Frame { get; internal set; }
        public int HttpStatusCode => 200;
    }
    public delegate void CfxOnLoadEndEventHandler(object sender, CfxOnLoadEndEventArgs e);

    public class CfxGetResourceHandlerEventArgs : EventArgs
    {
        public CfxRequest Request { get; } = new CfxRequest();
        public CfxResourceHandler ReturnValue { get; private set; }
        public void SetReturnValue(CfxResourceHandler value) => ReturnValue = value;
    }
    public delegate void CfxGetResourceHandlerEventHandler(object sender, CfxGetResourceHandlerEventArgs e);

    public class CfxProcessRequestEventArgs : EventArgs
    {
        public CfxCallback Callback { get; } = new CfxCallback();
        public bool ReturnValue { get; private set; }
        public void SetReturnValue(bool value) => ReturnValue = value;
    }
    public delegate void CfxProcessRequestEventHandler(object sender, CfxProcessRequestEventArgs e);

    public class CfxGetResponseHeadersEventArgs : EventArgs
    {
        public CfxResponse Response { get; } = new CfxResponse();
        public long ResponseLength { get; set; }
    }
    public delegate void CfxGetResponseHeadersEventHandler(object sender, CfxGetResponseHeadersEventArgs e);

    public class CfxReadResponseEventArgs : EventArgs
    {
        public IntPtr DataOut { get; set; }
        public int BytesRead { get; set; }
        public bool ReturnValue { get; private set; }
        public void SetReturnValue(bool value) => ReturnValue = value;
    }
    public delegate void CfxReadResponseEventHandler(object sender, CfxReadResponseEventArgs e);
}

namespace Chromium
{
    public enum CfxContextMenuMediaType { None = 0, Image = 1, Video = 2, Audio = 3, File = 4, Plugin = 5 }
    public enum CfxMenuItemType { None = 0, Command = 1, Separator = 4 }

    public class CfxContextMenuParams
    {
        public CfxContextMenuMediaType MediaType { get; set; }
        public string SourceUrl { get; set; } = "";
        public string SelectionText { get; set; } = "";
        public string LinkUrl { get; set; } = "";
        public bool IsEditable { get; set; }
    }

    public class CfxMenuModel
    {
        readonly List<KeyValuePair<int, string>> items = new List<KeyValuePair<int, string>>();
        public int Count => items.Count;
        public bool Clear() { items.Clear(); return true; }
        public bool AddSeparator() { items.Add(new KeyValuePair<int, string>(-1, "")); return true; }
        public bool AddItem(int commandId, string label) { items.Add(new KeyValuePair<int, string>(commandId, label)); return true; }
        public CfxMenuItemType GetTypeAt(int index) => index < 0 || index >= items.Count ? CfxMenuItemType.None : items[index].Key == -1 ? CfxMenuItemType.Separator : CfxMenuItemType.Command;
        public bool RemoveAt(int index) { if (index < 0 || index >= items.Count) return false; items.RemoveAt(index); return true; }
    }
}

namespace Chromium.Event
{
    public class CfxOnBeforeContextMenuEventArgs : EventArgs
    {
        public CfxMenuModel Model { get; } = new CfxMenuModel();
        public CfxContextMenuParams Params { get; } = new CfxContextMenuParams();
    }

    public class CfxOnContextMenuCommandEventArgs : EventArgs
    {
        public int CommandId { get; set; }
        public CfxContextMenuParams Params { get; } = new CfxContextMenuParams();
    }
}
