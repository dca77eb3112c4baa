using System.Threading;
using Chromium.Remote.Event;
using Net.HtmlUI;

namespace EllaTec.Bal
{
    /// <summary>
    /// The page functions of the workers that stand in this class's pieces (CefAsyncTalkTree.4 to .13) with no
    /// handler to reach them. As the handlers of CefAsyncTalkTree.4 do, each passes its first argument (as text,
    /// empty when the page gives none) to its worker on the thread pool; the worker answers the page itself.
    /// </summary>
    public partial class CefAsyncTalkTree : JSObject
    {
        private static string FirstArgument(CfrV8HandlerExecuteEventArgs e)
        {
            return e.Arguments.Length > 0 && e.Arguments[0] != null ? e.Arguments[0].ToString() : "";
        }

        // CefAsyncTalkTree.4.cs
        private void JsSetAllSwtState(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(__setAllSwtState), FirstArgument(e));
        }

        // CefAsyncTalkTree.5.cs
        private void JsLoadTalkTree(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(LoadTalkTree), FirstArgument(e));
        }

        // CefAsyncTalkTree.5.cs
        private void JsLoadOperatorStates(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(LoadOperatorStates), FirstArgument(e));
        }

        // CefAsyncTalkTree.6.cs
        private void JsGetChatTree(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetChatTree), FirstArgument(e));
        }

        // CefAsyncTalkTree.6.cs
        private void JsGetPageChatTree(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetPageChatTree), FirstArgument(e));
        }

        // CefAsyncTalkTree.11.cs
        private void JsSetTransfer(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(SetTransfer), FirstArgument(e));
        }

        // CefAsyncTalkTree.11.cs
        private void JsSetBdtgInviteAgentEvaluation(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(SetBdtgInviteAgentEvaluation), FirstArgument(e));
        }

        // CefAsyncTalkTree.13.cs
        private void JsSearchUnamesMsgs(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(SearchUnamesMsgs), FirstArgument(e));
        }

        // CefAsyncTalkTree.13.cs
        private void JsGetShieldChatList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(GetShieldChatList), FirstArgument(e));
        }

        // CefAsyncTalkTree.13.cs
        private void JsDelShieldChatList(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(DelShieldChatList), FirstArgument(e));
        }

        // CefAsyncTalkTree.13.cs
        private void JsConfigChange(object sender, CfrV8HandlerExecuteEventArgs e)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(ConfigChange), FirstArgument(e));
        }
    }
}
