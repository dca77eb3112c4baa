/*
 * Three builder structs run void, Task and Task<TResult> methods written in async style, and each
 * Start calls the state machine's MoveNext once, synchronously. The Task builders get a
 * TaskCompletionSource in Create, so SetResult or SetException completes the Task that callers
 * read. The void builder rethrows failures instead. Create must come first, because a default
 * struct holds a null source.
 */
using System;
using System.Data.SQLite;
using System.Dynamic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Newtonsoft.Json;
using Net.HtmlUI;
using System.Collections.Concurrent;

namespace AsyncSupport.VoidBuilder {
  struct AsyncVoidMethodBuilder {
    public static AsyncVoidMethodBuilder Create() {
      return new AsyncVoidMethodBuilder();
    }
    public void SetException(Exception exception) {
      // The failure surfaces on the thread that ran MoveNext rather than being stored anywhere.
      throw exception;
    }
    public void SetResult() {
    }
    public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine: PkNWyQnasdF8xHrnJU.RNJln6Z8ERRjLxTV7O {
      stateMachine.MoveNext();
    }
  }
}

namespace AsyncSupport.TaskBuilder {
  struct AsyncTaskMethodBuilder {
    TaskCompletionSource<object> completionSource;
    public Task Task {
      get { return completionSource.Task; }
    }
    public static AsyncTaskMethodBuilder Create() {
      var builder = new AsyncTaskMethodBuilder();
      // Without this step, both Task and SetResult would dereference a null source.
      builder.completionSource = new TaskCompletionSource<object>();
      return builder;
    }
    public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine: PkNWyQnasdF8xHrnJU.RNJln6Z8ERRjLxTV7O {
      stateMachine.MoveNext();
    }
    public void SetResult() {
      // The untyped source carries null, because callers only observe that the task completed.
      completionSource.SetResult(null);
    }
    public void SetException(Exception exception) {
      completionSource.SetException(exception);
    }
  }
}

namespace AsyncSupport.GenericTaskBuilder {
  partial struct AsyncTaskMethodBuilder<TResult> {
    TaskCompletionSource<TResult> completionSource;
    public Task<TResult> Task {
      get { return completionSource.Task; }
    }
    public static AsyncTaskMethodBuilder<TResult> Create() {
      var builder = new AsyncTaskMethodBuilder<TResult>();
      builder.completionSource = new TaskCompletionSource<TResult>();
      return builder;
    }
    public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine: PkNWyQnasdF8xHrnJU.RNJln6Z8ERRjLxTV7O {
      stateMachine.MoveNext();
    }
    public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine) where TAwaiter: SNiigxHVjJypDEZnOH.CeTODOBwp84UKWsAyR where TStateMachine: PkNWyQnasdF8xHrnJU.RNJln6Z8ERRjLxTV7O {
      this.Xq1la4Scb<TAwaiter, TStateMachine>(ref awaiter, ref stateMachine);
    }
    public void SetResult(TResult result) {
      // TaskCompletionSource allows only one completion, so a second SetResult or SetException
      // throws InvalidOperationException.
      completionSource.SetResult(result);
    }
    public void SetException(Exception exception) {
      completionSource.SetException(exception);
    }
  }
}
