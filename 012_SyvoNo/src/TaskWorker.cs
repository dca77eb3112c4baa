/*
 * Holds a task's argument list as a settable property.
 */
using System.Collections.Generic;

namespace SyvoNo
{
    class TaskWorker
    {
        public List<string> args { get; set; }
    }
}
