using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Chromium.Remote;
using Chromium.Remote.Event;
using Net.HtmlUI;
using EllaTec.Codes.Common;
using EllaTec.Codes.Pool;

namespace EllaTec.Codes.Bal
{
	public partial class CefAsyncTalk : JSObject
	{
		/// <summary>
		/// Each QueueStringArgument handler follows the same pattern: validate the first argument,
		/// turn it into a string and hand it to its own worker. They differ only in the callback
		/// they queue.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueStringArgument1(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			// Length is tested first so args[0] is never indexed on an empty list. With no
			// argument or a null first value, nothing is queued and no return value is set.
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			// The string is made here on the calling thread, so the worker receives an independent
			// string rather than the original script value.
			string data = ((CfrV8Value)args[0]).StringValue.ToString();
			// Queued, not run inline, so the handler returns to the script at once. The worker's
			// outcome is never reported back through this call.
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(yFj4XkaUXvU), data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueStringArgument2(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			string data = ((CfrV8Value)args[0]).StringValue.ToString();
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(pgB4Yeq18Yr), data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueStringArgument3(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			string data = ((CfrV8Value)args[0]).StringValue.ToString();
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(PaX4YjV9l1R), data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueStringArgument4(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			string data = ((CfrV8Value)args[0]).StringValue.ToString();
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(WuC4YHrM2XO), data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueStringArgument5(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			string data = ((CfrV8Value)args[0]).StringValue.ToString();
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(NaZ4YiKiDFh), data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueStringArgument6(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			string data = ((CfrV8Value)args[0]).StringValue.ToString();
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(ySm4YzwrL6w), data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueStringArgument7(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			string data = ((CfrV8Value)args[0]).StringValue.ToString();
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(CBX4XbtRHMn), data);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetOperationType(object a, CfrV8HandlerExecuteEventArgs c)
		{
			// Stays 1 when reading the setting throws, so script callers always get a number.
			int returnValue = 1;
			try
			{
				returnValue = AsApplication.SystemSettingInfo.OperationType;
			}
			catch (Exception exception)
			{
				// The exception is logged and not rethrown, so a settings failure never reaches
				// the script side. The caller only sees the default.
				ErrorLog.AddErrorLog(exception, (string)g29ZaMFKE0gw0UNyYBQI(95290));
			}
			// The result is set after the try block, so it is set on both the success and the
			// failure path.
			c.SetReturnValue(CfrV8Value.CreateInt(returnValue));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void GetSystemSettingInfo(object a, CfrV8HandlerExecuteEventArgs c)
		{
			// There is no try block here. Unlike GetOperationType, an exception while reading or
			// converting the settings propagates out of this handler and no result is set.
			c.SetReturnValue(CfrV8Value.CreateString(Newtonsoft.Json.JsonConvert.SerializeObject(AsApplication.SystemSettingInfo)));
		}

		/// <summary>
		/// Each QueueValueArgument handler follows the same guard as the string handlers, but
		/// passes the first argument's value to its worker as it is, without calling ToString. Its
		/// worker therefore has to handle the value's own type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueValueArgument1(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			// The first argument's value is read again here rather than reused from the null
			// check. The check and the queued object come from two separate calls.
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(S254Xl61V39), ((CfrV8Value)args[0]).StringValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueValueArgument2(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(LCW4XPqV2pD), ((CfrV8Value)args[0]).StringValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueValueArgument3(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(BWM4XS2lG8K), ((CfrV8Value)args[0]).StringValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueValueArgument4(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(FMj4XLrrYo4), ((CfrV8Value)args[0]).StringValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueValueArgument5(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(oOO4X38ZrFE), ((CfrV8Value)args[0]).StringValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueValueArgument6(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(peJ4XwcaPVM), ((CfrV8Value)args[0]).StringValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueValueArgument7(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(wGY4Xq5vf2O), ((CfrV8Value)args[0]).StringValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueValueArgument8(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(Bba4XpLYP2s), ((CfrV8Value)args[0]).StringValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueValueArgument9(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(ddh4XxG2sT6), ((CfrV8Value)args[0]).StringValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueValueArgument10(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(iVm4XW0dLu9), ((CfrV8Value)args[0]).StringValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QueueValueArgument11(object a, CfrV8HandlerExecuteEventArgs c)
		{
			object[] args = (object[])c.Arguments;
			if (args.Length == 0 || ((CfrV8Value)args[0]).StringValue == null)
			{
				return;
			}
			// worker stands nowhere: ThreadPool.QueueUserWorkItem(new WaitCallback(mtJ4XyaJKnM), ((CfrV8Value)args[0]).StringValue);
		}
	}
}
