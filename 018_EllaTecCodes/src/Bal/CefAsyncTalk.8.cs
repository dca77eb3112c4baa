using Chromium;
using Chromium.Remote.Event;
using System;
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
            object[] args = (object[])pt1fvjFKQqNkS2GXkkUy(c);
            // A call with no arguments, or whose first argument converts to null, is dropped
            // silently and nothing is queued.
            if (args.Length == 0 || YWSPX4FK33TOqDINTPyu(args[0]) == null)
            {
                return;
            }
            // The value is queued as the callback's state, so the work runs on a background thread
            // after this handler has already returned to the script; the page gets no result from
            // this call.
            B2MLDwFJvlfLb3Xdc082(new System.Threading.WaitCallback(Uoq4XchvJZP), YWSPX4FK33TOqDINTPyu(args[0]));
        }

        private void G6Z4Yw2o7V4(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])pt1fvjFKQqNkS2GXkkUy(c);
            if (args.Length == 0 || YWSPX4FK33TOqDINTPyu(args[0]) == null)
            {
                return;
            }
            B2MLDwFJvlfLb3Xdc082(new System.Threading.WaitCallback(XHP4XfNSqDu), YWSPX4FK33TOqDINTPyu(args[0]));
        }

        private void wQL4YqcvYOy(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])pt1fvjFKQqNkS2GXkkUy(c);
            if (args.Length == 0 || YWSPX4FK33TOqDINTPyu(args[0]) == null)
            {
                return;
            }
            B2MLDwFJvlfLb3Xdc082(new System.Threading.WaitCallback(mdi4XEfSETn), YWSPX4FK33TOqDINTPyu(args[0]));
        }

        private void yTA4YxKAnQo(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])pt1fvjFKQqNkS2GXkkUy(c);
            if (args.Length == 0 || YWSPX4FK33TOqDINTPyu(args[0]) == null)
            {
                return;
            }
            B2MLDwFJvlfLb3Xdc082(new System.Threading.WaitCallback(eUA4X9DLTRM), YWSPX4FK33TOqDINTPyu(args[0]));
        }

        private void H1i4YW2VAi2(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])pt1fvjFKQqNkS2GXkkUy(c);
            if (args.Length == 0 || YWSPX4FK33TOqDINTPyu(args[0]) == null)
            {
                return;
            }
            B2MLDwFJvlfLb3Xdc082(new System.Threading.WaitCallback(p2j4XgpvUGl), YWSPX4FK33TOqDINTPyu(args[0]));
        }

        private void RFD4Yy0iX00(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])pt1fvjFKQqNkS2GXkkUy(c);
            if (args.Length == 0 || YWSPX4FK33TOqDINTPyu(args[0]) == null)
            {
                return;
            }
            B2MLDwFJvlfLb3Xdc082(new System.Threading.WaitCallback(RHj4XvNHkgP), YWSPX4FK33TOqDINTPyu(args[0]));
        }

        private void F0C4YcGL3Od(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])pt1fvjFKQqNkS2GXkkUy(c);
            if (args.Length == 0 || YWSPX4FK33TOqDINTPyu(args[0]) == null)
            {
                return;
            }
            B2MLDwFJvlfLb3Xdc082(new System.Threading.WaitCallback(CK34Xnfillx), YWSPX4FK33TOqDINTPyu(args[0]));
        }

        private void pwx4YfWZIcN(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])pt1fvjFKQqNkS2GXkkUy(c);
            if (args.Length == 0 || YWSPX4FK33TOqDINTPyu(args[0]) == null)
            {
                return;
            }
            B2MLDwFJvlfLb3Xdc082(new System.Threading.WaitCallback(Bwh4Xr8KNil), YWSPX4FK33TOqDINTPyu(args[0]));
        }

        private void yF44YEPtXUF(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])pt1fvjFKQqNkS2GXkkUy(c);
            if (args.Length == 0 || YWSPX4FK33TOqDINTPyu(args[0]) == null)
            {
                return;
            }
            B2MLDwFJvlfLb3Xdc082(new System.Threading.WaitCallback(ybh4XBZeUhU), YWSPX4FK33TOqDINTPyu(args[0]));
        }

        private void oeu4Y9yiOBf(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])pt1fvjFKQqNkS2GXkkUy(c);
            if (args.Length == 0 || YWSPX4FK33TOqDINTPyu(args[0]) == null)
            {
                return;
            }
            B2MLDwFJvlfLb3Xdc082(new System.Threading.WaitCallback(qko4X1mUiam), YWSPX4FK33TOqDINTPyu(args[0]));
        }

        private void vfB4Ygt6laH(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])pt1fvjFKQqNkS2GXkkUy(c);
            if (args.Length == 0 || YWSPX4FK33TOqDINTPyu(args[0]) == null)
            {
                return;
            }
            B2MLDwFJvlfLb3Xdc082(new System.Threading.WaitCallback(uvD4X71MROT), YWSPX4FK33TOqDINTPyu(args[0]));
        }

        private void v0m4YvlcW6P(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])pt1fvjFKQqNkS2GXkkUy(c);
            if (args.Length == 0 || YWSPX4FK33TOqDINTPyu(args[0]) == null)
            {
                return;
            }
            B2MLDwFJvlfLb3Xdc082(new System.Threading.WaitCallback(okq4XFQKDFW), YWSPX4FK33TOqDINTPyu(args[0]));
        }

        private void fgx4Ynjaacd(object a, CfrV8HandlerExecuteEventArgs c)
        {
            object[] args = (object[])pt1fvjFKQqNkS2GXkkUy(c);
            if (args.Length == 0 || YWSPX4FK33TOqDINTPyu(args[0]) == null)
            {
                return;
            }
            B2MLDwFJvlfLb3Xdc082(new System.Threading.WaitCallback(U6B4XMpBIZ3), YWSPX4FK33TOqDINTPyu(args[0]));
        }

        private void FNd4YrvKOvL(object a, CfrV8HandlerExecuteEventArgs c)
        {
            CefAsyncTalk.og state = new CefAsyncTalk.og();
            // The state object keeps a reference back to this instance so its method can reach the
            // class once it runs elsewhere.
            state.bkg = this;
            object[] args = (object[])pt1fvjFKQqNkS2GXkkUy(c);
            // Unlike the other handlers, this one rejects the first argument through a predicate
            // on its value rather than a null check, so a present but rejected session identifier
            // also ends the call.
            if (args.Length == 0 || FSQmelFKz38nPY2cAEpb(YWSPX4FK33TOqDINTPyu(args[0])))
            {
                return;
            }
            state.sessionId = (string)YWSPX4FK33TOqDINTPyu(args[0]);
            state.inputMark = string.Empty;
            // The mark stays optional: with a single argument it keeps the empty string set above,
            // and a second argument replaces it, so the state never carries a null from omission
            // alone.
            if (args.Length > 1)
            {
                // The cast assumes the second argument converts to a string; a value of another
                // type throws here, before anything is handed to the interface.
                state.inputMark = (string)YWSPX4FK33TOqDINTPyu(args[1]);
            }
            // The session identifier and mark travel in the state object, whose method runs on the
            // user interface thread instead of a pool worker, so it must not block on the
            // background handlers.
            rdGT5CFJDucDQfW7RQwP(N5TC0tFJXiYtCCO0YKwd(), new System.Action(state.bkh));
        }
    }
}
