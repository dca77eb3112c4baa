// 018 (EllaTec, forms side): the context-menu handler and the resource events that frmLogin, frmSmsCheck,
// frmSwtVerifyFrm and frmMain subscribe to in their constructors (frmMain.9.cs's wrappers name them:
// HtmlUIForm.ContextMenuHandler, HtmlUIForm.RequestHandler, CfxRequestHandler.OnResourceResponse,
// CfxContextMenuHandler.OnBeforeContextMenu/OnContextMenuCommand). With no page no menu is shown and no
// resource is loaded, so these events are never raised.
using System;

namespace Chromium
{
    public class CfxContextMenuHandler
    {
        public event Event.CfxOnBeforeContextMenuEventHandler OnBeforeContextMenu;
        public event Event.CfxOnContextMenuCommandEventHandler OnContextMenuCommand;
    }
}

namespace Chromium.Event
{
    public delegate void CfxOnResourceResponseEventHandler(object sender, CfxOnResourceResponseEventArgs e);
    public delegate void CfxOnResourceLoadCompleteEventHandler(object sender, CfxOnResourceLoadCompleteEventArgs e);
    public delegate void CfxOnBeforeContextMenuEventHandler(object sender, CfxOnBeforeContextMenuEventArgs e);
    public delegate void CfxOnContextMenuCommandEventHandler(object sender, CfxOnContextMenuCommandEventArgs e);
}
