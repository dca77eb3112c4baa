/*
 * Holds HTTP requests scheduled for later and sends each once its time has come. Callers add items
 * through OnAddRequest, which stores them in a shared list kept sorted by scheduled time. A
 * one-second timer then marks due items as sent under the list lock and hands each one to the
 * thread pool. Sending raises BeforeSend, issues the request, stores the response or error on the
 * item, and raises RequestCompleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Timers;
using System.Threading;
using Timer = System.Timers.Timer;

namespace EllaTec.Codes.Queues
{
	public class HttpRequestQueue : IDisposable
	{
		private readonly List<HttpRequestItem> _queue;
		private int _nextId;
		private readonly Timer _dispatchTimer;

		public event EventHandler<RequestCompletedEventArgs> RequestCompleted;
		public event EventHandler<RequestAddedEventArgs> RequestAdded;

		public HttpRequestQueue()
		{
			_queue = new List<HttpRequestItem>();
			_nextId = 1;
			// Ticks every 1000 ms, so a request goes out up to about a second after its scheduled
			// time; Elapsed fires on a pool thread, which is why the list is locked.
			_dispatchTimer = new Timer(1000);
			_dispatchTimer.Elapsed += (s, e) => ProcessPendingRequests();
			_dispatchTimer.Start();
		}

		public HttpRequestItem OnAddRequest(string method, string url, string content, DateTime scheduledTime, string siteId, string sessionId)
		{
			var queueItem = new HttpRequestItem
			{
				Id = _nextId++,
				SiteId = siteId,
				SessionId = sessionId,
				Method = method,
				Url = url,
				Content = content,
				ScheduledTime = scheduledTime,
				IsSent = false
			};

			lock (_queue)
			{
				_queue.Add(queueItem);
				// Keeps the list in scheduled order for GetAllRequests; dispatch filters by time
				// and does not depend on this order.
				_queue.Sort((x, y) => x.ScheduledTime.CompareTo(y.ScheduledTime));
			}

			RequestAdded?.Invoke(this, new RequestAddedEventArgs(queueItem));
			return queueItem;
		}

		protected virtual void OnBeforeSend(HttpRequestItem request)
		{
			BeforeSend?.Invoke(this, new RequestBeforeSendEventArgs(request));
		}

		public event EventHandler<RequestBeforeSendEventArgs> BeforeSend;

		public List<HttpRequestItem> GetAllRequests()
		{
			lock (_queue)
			{
				return new List<HttpRequestItem>(_queue);
			}
		}

		private void ProcessPendingRequests()
		{
			// Compared against ScheduledTime, so callers must give scheduled times in local time.
			DateTime now = DateTime.Now;
			List<HttpRequestItem> pending;

			lock (_queue)
			{
				// Items flagged on the previous tick are dropped only here, so GetAllRequests can
				// still show them for up to one tick.
				_queue.RemoveAll(r => r.IsSent);

				pending = _queue
					.Where(r => !r.IsSent && r.ScheduledTime <= now)
					.ToList();

				foreach (var request in pending)
				{
					// Flagging inside the lock keeps an overlapping tick from picking up and
					// sending the same item a second time.
					request.IsSent = true;
				}
			}

			foreach (var request in pending)
			{
				ThreadPool.QueueUserWorkItem(_ => SendRequest(request));
			}
		}

		private void SendRequest(HttpRequestItem request)
		{
			try
			{
				OnBeforeSend(request);

				var httpRequest = (HttpWebRequest)WebRequest.Create(request.Url);
				httpRequest.Method = request.Method;
				httpRequest.ContentType = "application/json";
				httpRequest.Timeout = 30000;

				if (!string.IsNullOrEmpty(request.Content))
				{
					byte[] data = Encoding.UTF8.GetBytes(request.Content);
					httpRequest.ContentLength = data.Length;
					using (Stream stream = httpRequest.GetRequestStream())
					{
						stream.Write(data, 0, data.Length);
					}
				}

				using (var response = httpRequest.GetResponse())
				using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
				{
					request.Response = reader.ReadToEnd();
				}

				RequestCompleted?.Invoke(this, new RequestCompletedEventArgs(request, true, null));
			}
			catch (Exception ex)
			{
				// A non-success HTTP status also ends up here, because GetResponse throws a
				// WebException for it.
				request.Error = ex.Message;
				RequestCompleted?.Invoke(this, new RequestCompletedEventArgs(request, false, ex));
			}
		}

		public void Dispose()
		{
			_dispatchTimer?.Stop();
			_dispatchTimer?.Dispose();
		}
	}
}
