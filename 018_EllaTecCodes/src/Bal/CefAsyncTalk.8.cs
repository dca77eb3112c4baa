using Chromium;
using Chromium.Remote;
using Chromium.Remote.Event;
using System;
using System.Threading;
using System.Windows.Forms;

namespace EllaTec.Codes.Bal
{
    public partial class CefAsyncTalk : Net.HtmlUI.JSObject
    {
        /// <summary>
        /// Every handler of this shape differs only in the callback it queues; a change to the
        /// guard or the queuing must be repeated in each one to keep them consistent.
        /// </summary>
        private void zK84Y3xUDof(object a, CfrV8HandlerExecuteEventArgs c)
        {
            // Each handler re-reads the arguments from the event, so the same checks apply to
            // every entry point in turn.
            object[] args = (object[])c.Arguments;
            // A call with no arguments, or whose first argument converts to null, is dropped
            // silently and nothing is queued.
            if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
            {
                return;
            }
            // The value is queued as the callback's state, so the work runs on a background thread
            // after this handler has already returned to the script; the page gets no result from
            // this call.
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(Uoq4XchvJZP), ((CfrV8Value)args[0]).StringValue);
        }

        private void G6Z4Yw2o7V4(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])c.Arguments;
            if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
            {
                return;
            }
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(XHP4XfNSqDu), ((CfrV8Value)args[0]).StringValue);
        }

        private void wQL4YqcvYOy(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])c.Arguments;
            if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
            {
                return;
            }
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(mdi4XEfSETn), ((CfrV8Value)args[0]).StringValue);
        }

        private void yTA4YxKAnQo(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])c.Arguments;
            if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
            {
                return;
            }
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(eUA4X9DLTRM), ((CfrV8Value)args[0]).StringValue);
        }

        private void H1i4YW2VAi2(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])c.Arguments;
            if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
            {
                return;
            }
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(p2j4XgpvUGl), ((CfrV8Value)args[0]).StringValue);
        }

        private void RFD4Yy0iX00(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])c.Arguments;
            if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
            {
                return;
            }
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(RHj4XvNHkgP), ((CfrV8Value)args[0]).StringValue);
        }

        private void F0C4YcGL3Od(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])c.Arguments;
            if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
            {
                return;
            }
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(CK34Xnfillx), ((CfrV8Value)args[0]).StringValue);
        }

        private void pwx4YfWZIcN(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])c.Arguments;
            if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
            {
                return;
            }
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(Bwh4Xr8KNil), ((CfrV8Value)args[0]).StringValue);
        }

        private void yF44YEPtXUF(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])c.Arguments;
            if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
            {
                return;
            }
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(ybh4XBZeUhU), ((CfrV8Value)args[0]).StringValue);
        }

        private void oeu4Y9yiOBf(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])c.Arguments;
            if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
            {
                return;
            }
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(qko4X1mUiam), ((CfrV8Value)args[0]).StringValue);
        }

        private void vfB4Ygt6laH(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])c.Arguments;
            if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
            {
                return;
            }
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(uvD4X71MROT), ((CfrV8Value)args[0]).StringValue);
        }

        private void v0m4YvlcW6P(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])c.Arguments;
            if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
            {
                return;
            }
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(okq4XFQKDFW), ((CfrV8Value)args[0]).StringValue);
        }

        private void fgx4Ynjaacd(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])c.Arguments;
            if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
            {
                return;
            }
            // worker stands nowhere: ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(U6B4XMpBIZ3), ((CfrV8Value)args[0]).StringValue);
        }

        private void FNd4YrvKOvL(object a, CfrV8HandlerExecuteEventArgs c)
        {
            CefAsyncTalk.og state = new CefAsyncTalk.og();
            // The state object keeps a reference back to this instance so its method can reach the
            // class once it runs elsewhere.
            state.bkg = this;
            object[] args = (object[])c.Arguments;
            // Unlike the other handlers, this one rejects the first argument through a predicate
            // on its value rather than a null check, so a present but rejected session identifier
            // also ends the call.
            if (args.Length == 0 || string.IsNullOrEmpty(((CfrV8Value)args[0]).StringValue))
            {
                return;
            }
            state.sessionId = (string)((CfrV8Value)args[0]).StringValue;
            state.inputMark = string.Empty;
            // The mark stays optional: with a single argument it keeps the empty string set above,
            // and a second argument replaces it, so the state never carries a null from omission
            // alone.
            if (args.Length > 1)
            {
                // The cast assumes the second argument converts to a string; a value of another
                // type throws here, before anything is handed to the interface.
                state.inputMark = (string)((CfrV8Value)args[1]).StringValue;
            }
            // The session identifier and mark travel in the state object, whose method runs on the
            // user interface thread instead of a pool worker, so it must not block on the
            // background handlers.
            EllaTec.Codes.Pool.AsApplication.MainForm.BeginInvoke(new System.Action(state.bkh));
        }

        /// <summary>
        /// The state that FNd4YrvKOvL hands to the main window's thread: the chat to mark and the
        /// mark text, with the bridge that marks it.
        /// </summary>
        public class og
        {
            public CefAsyncTalk bkg;
            public string sessionId;
            public string inputMark;

            /// <summary>
            /// Runs on the main window's thread; MarkChatAsync moves the request itself to a task.
            /// </summary>
            public void bkh()
            {
                bkg.MarkChatAsync(sessionId, inputMark);
            }
        }
    }
}
