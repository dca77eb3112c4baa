/*
 * Lets Task and Task<TResult> be awaited by giving them GetAwaiter extension methods that wrap
 * each task in an awaiter struct. The await pattern checks IsCompleted, registers the rest of the
 * method through OnCompleted, then calls GetResult. Continuations run on the current
 * synchronization context when there is one, otherwise on the default scheduler. A fault comes out
 * as the first inner exception instead of an AggregateException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace System.Threading.Tasks
{
    /// <summary>
    /// 任务等待扩展
    /// </summary>
    internal static class TaskAwaitExtensions
    {
        /// <summary>
        /// 获取任务的等待器
        /// </summary>
        public static System.Runtime.CompilerServices.TaskAwaiter GetAwaiter(this Task task)
        {
            return new System.Runtime.CompilerServices.TaskAwaiter(task);
        }

        /// <summary>
        /// 获取带返回值任务的等待器
        /// </summary>
        public static System.Runtime.CompilerServices.TaskAwaiter<TResult> GetAwaiter<TResult>(this Task<TResult> task)
        {
            return new System.Runtime.CompilerServices.TaskAwaiter<TResult>(task);
        }

        /// <summary>
        /// 在后台启动任务
        /// </summary>
        public static Task Run(Action action)
        {
            // StartNew without a scheduler argument uses TaskScheduler.Current, so when called
            // inside another task it may not run on the thread pool.
            return Task.Factory.StartNew(action);
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// 任务等待器
    /// </summary>
    internal struct TaskAwaiter : INotifyCompletion
    {
        private readonly Task _task;

        internal TaskAwaiter(Task task)
        {
            _task = task;
        }

        /// <summary>
        /// 有同步上下文时在该上下文继续，否则使用默认调度器
        /// </summary>
        internal static TaskScheduler CurrentScheduler
        {
            get
            {
                // With no context, FromCurrentSynchronizationContext would throw, so the default
                // thread pool scheduler is returned instead.
                if (SynchronizationContext.Current == null)
                    return TaskScheduler.Default;
                return TaskScheduler.FromCurrentSynchronizationContext();
            }
        }

        public bool IsCompleted
        {
            get { return _task.IsCompleted; }
        }

        public void OnCompleted(Action continuation)
        {
            // The continuation runs whether the task succeeded, faulted or was cancelled;
            // GetResult then reports which.
            _task.ContinueWith(delegate { continuation(); }, CurrentScheduler);
        }

        public void GetResult()
        {
            try
            {
                _task.Wait();
            }
            catch (AggregateException ex)
            {
                // Rethrowing only the first inner exception lets code after await catch the
                // original exception type, but this throw resets its stack trace.
                throw ex.InnerExceptions[0];
            }
        }
    }

    /// <summary>
    /// 带返回值的任务等待器
    /// </summary>
    internal struct TaskAwaiter<TResult> : INotifyCompletion
    {
        private readonly Task<TResult> _task;

        internal TaskAwaiter(Task<TResult> task)
        {
            _task = task;
        }

        public bool IsCompleted
        {
            get { return _task.IsCompleted; }
        }

        public void OnCompleted(Action continuation)
        {
            _task.ContinueWith(delegate { continuation(); }, TaskAwaiter.CurrentScheduler);
        }

        public TResult GetResult()
        {
            try
            {
                return _task.Result;
            }
            catch (AggregateException ex)
            {
                throw ex.InnerExceptions[0];
            }
        }
    }
}
