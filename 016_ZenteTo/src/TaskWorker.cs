using System.Collections.Generic;

namespace ZenteTo
{
    /// <summary>
    /// One queued page call: the arguments of GetData, as FrmJavaScriptFun queues them.
    /// </summary>
    class TaskWorker
    {
        public List<string> args { get; set; }
    }
}
